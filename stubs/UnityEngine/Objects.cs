// Stand-in for the Unity engine's object model (not the engine): Object, GameObject, Component,
// Behaviour, MonoBehaviour and Transform, with the look-ups src/ calls and what the start needs to
// build a scene in code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// GameObjects and components are listed in EngineLoop as they are made, and the Find, child
    /// and parent look-ups skip any object that is inactive itself or through a parent.
    /// </summary>
    public class Object
    {
        public string name;

        public static implicit operator bool(Object o) => o is not null;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => EngineLoop.objects
            .Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws for a tag that is not defined
        /// in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            EngineLoop.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
                EngineLoop.Awaken();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            EngineLoop.components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();

        public bool CompareTag(string tag) => this.tag == tag;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (var child in t.children)
                Collect(child, found);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.activeInHierarchy ? t.GetComponent<T>() : default;
                if (found != null)
                    return found;
            }
            return default;
        }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    /// <summary>
    /// Positions add up the parents' positions, each local offset scaled by its parent's scale;
    /// rotations are about z.
    /// </summary>
    public sealed class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Setting it keeps the local values.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            // The parent's rotation is not applied to the offset, unlike Unity, so a rotated
            // parent places its children as if it were unrotated.
            get => parent == null ? localPosition : parent.position + Vector3.Scale(localPosition, parent.lossyScale);
            set
            {
                if (parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 offset = value - parent.position, scale = parent.lossyScale;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// This moves along world axes, while Unity's Translate(Vector3) moves along the object's
        /// own axes by default.
        /// </summary>
        public void Translate(Vector3 translation) => position += translation;
    }
}
