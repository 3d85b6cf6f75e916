// Stand-in for the Unity engine's built-in components the game uses: camera, box collider and raycast,
// sprite renderer, audio (silent), canvas group, and the blank assets (Sprite, AudioClip). Not Unity.
using System.Linq;

namespace UnityEngine
{
    public record struct Ray(Vector3 origin, Vector3 direction);

    public struct RaycastHit
    {
        public Transform transform;
    }

    /// <summary>Looks straight down: screen point (x, y) is world (x, 0, y).</summary>
    public class Camera : Behaviour
    {
        public static Camera main => Engine.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, transform.position.y, position.y), new Vector3(0, -1, 0));
    }

    public class BoxCollider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public static class Physics
    {
        /// <summary>Hits the active collider whose box covers the ray's point on the ground.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            var collider = Engine.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<BoxCollider>())
                .FirstOrDefault(c => c != null
                    && System.Math.Abs(ray.origin.x - c.transform.position.x) <= c.size.x / 2
                    && System.Math.Abs(ray.origin.z - c.transform.position.z) <= c.size.z / 2);
            hitInfo = new RaycastHit { transform = collider?.transform };
            return collider != null;
        }
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>A blank placeholder: the game's art is not here.</summary>
    public class Sprite : Object { }

    /// <summary>A blank placeholder: no sound plays.</summary>
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        public void PlayOneShot(AudioClip clip)
        {
            // No sound: a one-shot leaves nothing behind to see.
        }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
