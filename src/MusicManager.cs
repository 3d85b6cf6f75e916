/*
 * Keeps one lasting music player whose fades run as a coroutine, lerping the volume from its
 * current level to a target over fadeTime seconds of game time. Fading in restarts the narrative
 * clip from silence; fading out stops playback once the volume reaches zero.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the narrative music. Each fade stops the one still running and starts from the current volume.
/// </summary>
public class MusicManager : MonoBehaviour
{
    public static MusicManager Instance;
    public AudioSource audioSource;
    public AudioClip narrativeMusic;
    public float fadeTime = 1f;
    public float maxVolume = 1f;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void FadeInNarrativeMusic()
    {
        StopAllCoroutines();
        audioSource.clip = narrativeMusic;
        audioSource.volume = 0f;
        audioSource.Play();
        StartCoroutine(FadeVolume(maxVolume, false));
    }

    public void FadeOutMusic()
    {
        StopAllCoroutines();
        StartCoroutine(FadeVolume(0f, true));
    }

    IEnumerator FadeVolume(float targetVolume, bool stopAtEnd)
    {
        float startVolume = audioSource.volume;
        float t = 0f;
        while (t < fadeTime)
        {
            // t grows before the lerp, so with fadeTime 1 and 0.05-second frames the first frame
            // is already 5% of the way there.
            t += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(startVolume, targetVolume, t / fadeTime);
            yield return null;
        }
        // Snaps to the exact target after the last step.
        audioSource.volume = targetVolume;
        if (stopAtEnd)
        {
            audioSource.Stop();
        }
    }
}
