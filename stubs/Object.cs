// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform, MonoBehaviour):
// not Unity, only the members the game's scripts and the start call, with the semantics they rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null and is false as a bool.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object obj)
        {
            // One scene, loaded once at a time: there is no later load to survive.
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            var root = original as GameObject ?? ((Component)(Object)original).gameObject;
            return Instantiate(original, root.transform.position, root.transform.rotation);
        }

        /// <summary>
        /// Copies the original's GameObject with its components' field values and its children.
        /// References into the copied hierarchy point at the copy; each UnityEvent gets its own instance.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var root = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            var copy = CopyTree(root, null, copies);
            // Only the root is moved: children keep the world positions that CopyTree copied. In
            // Unity, an instantiated hierarchy moves with its root.
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var component in copies.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(component);
                        if (value is Object reference && copies.TryGetValue(reference, out var mapped))
                            field.SetValue(component, mapped);
                        else if (value is UnityEvent || value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(UnityEvent<>))
                            field.SetValue(component, Activator.CreateInstance(value.GetType()));
                    }
                }
            }
            Engine.Wake(copy);
            return (T)copies[original];
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            // Every copy keeps the original's name, the root included; Unity names the
            // instantiated root with " (Clone)" added.
            var copy = new GameObject(original.name);
            copy.activeSelf = original.activeSelf;
            copy.transform.SetParent(parent);
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                // The clone copies every field, private and unserialized ones too, and shares any
                // list or other reference it holds with the original. Unity's Instantiate copies
                // only serialized fields, deep-copying serialized lists, and leaves the others at
                // their defaults.
                var clone = (Component)component.MemberwiseClone();
                if (clone is MonoBehaviour behaviour)
                    behaviour.awoken = behaviour.started = false;
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (var child in original.transform.children)
                CopyTree(child.gameObject, copy.transform, copies);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(required.type.IsInstanceOfType))
                    AddComponent(required.type);
            }
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Engine.Wake(this);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            void Collect(GameObject go)
            {
                if (!includeInactive && !go.activeInHierarchy) return;
                found.AddRange(go.components.OfType<T>());
                foreach (var child in go.transform.children) Collect(child.gameObject);
            }
            Collect(gameObject);
            return found.ToArray();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        /// <summary>
        /// Each transform stores its own world position, so moving a parent leaves its children
        /// where they are; in Unity, children follow their parent.
        /// </summary>
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform has no parent here, so this throws; Unity reorders root objects
            // among the scene's roots.
            parent.children.Remove(this);
            parent.children.Insert(index, this);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Changing this calls nothing; Unity calls OnEnable or OnDisable on the behaviour.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);
    }

    public class ScriptableObject : Object { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenu : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
