// Stand-in for UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems and UnityEngine.UIElements,
// TextMeshPro (TMPro) and Shapes: plain components holding what the game sets, nothing drawn. Not the real packages.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var call in calls.ToList()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0) { foreach (var call in calls.ToList()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    /// <summary>Keeps which UI object the pointer is on, and tells the handlers it enters and leaves.</summary>
    public static class EventSystem
    {
        internal static GameObject over;

        /// <summary>Moves the pointer onto a UI object, or off the UI with null. Enter and exit reach the object and its parents.</summary>
        public static void MovePointerOnto(GameObject target)
        {
            var left = Chain(over);
            var entered = Chain(target);
            foreach (var handler in left.Except(entered).SelectMany(go => go.components.OfType<IPointerExitHandler>()))
                handler.OnPointerExit(new PointerEventData());
            foreach (var handler in entered.Except(left).SelectMany(go => go.components.OfType<IPointerEnterHandler>()))
                handler.OnPointerEnter(new PointerEventData());
            over = target;
        }

        static List<GameObject> Chain(GameObject go)
        {
            var chain = new List<GameObject>();
            for (var t = go ? go.transform : null; t != null; t = t.parent) chain.Add(t.gameObject);
            return chain;
        }
    }
}

namespace UnityEngine.UIElements
{
    /// <summary>The game's scripts import this namespace and call nothing in it.</summary>
    public static class Unused { }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public float alpha = 1f;
    }
}

namespace Shapes
{
    public class Polyline : Behaviour
    {
        public List<Vector3> points = new List<Vector3>();
        public void SetPoints(List<Vector3> points, List<Color> colors) => this.points = new List<Vector3>(points);
        public void AddPoint(Vector3 point) => points.Add(point);
    }

    public class Rectangle : Behaviour { }
}
