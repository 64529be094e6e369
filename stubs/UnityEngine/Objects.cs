// Stand-in for the Unity engine: objects, components and the transform hierarchy.
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 660, 661
namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool Destroyed;

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.Destroyed; }

        /// <summary>
        /// A destroyed object compares equal to null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only GameObjects can be cloned here; passing a component throws
            // InvalidCastException, whereas Unity clones the component's whole object and returns
            // the copy's matching component.
            return (T)(Object)Engine.Clone((GameObject)(Object)original, position, rotation);
        }

        /// <summary>
        /// Only GameObjects can be destroyed here; a component throws InvalidCastException, while
        /// Unity removes just that component.
        /// </summary>
        public static void Destroy(Object obj) { Engine.Destroy((GameObject)obj); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class MonoBehaviour : Component
    {
        internal bool Awoken, Started;
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> Components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            All.Add(this);
        }

        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            // Unity's deserialisation leaves no UnityEvent null.
            foreach (var field in Engine.Fields(typeof(T)))
            {
                if (field.FieldType == typeof(Events.UnityEvent) && field.GetValue(component) == null)
                {
                    field.SetValue(component, new Events.UnityEvent());
                }
            }
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>() { return Components.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// This object first, then its children depth first.
        /// </summary>
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        /// <summary>
        /// Inactive children are included, unlike Unity's default, which skips inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return Components.OfType<T>().Concat(transform.Children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array here; Unity throws for a tag not defined in
            // the tag manager.
            return All.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
        }
    }

    public class Transform : Component
    {
        Transform Parent;
        internal readonly List<Transform> Children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get { return Parent == null ? localPosition : Parent.position + Parent.rotation * localPosition; }
            set { localPosition = Parent == null ? value : Quaternion.Inverse(Parent.rotation) * (value - Parent.position); }
        }

        public Quaternion rotation
        {
            get { return Parent == null ? localRotation : Parent.rotation * localRotation; }
            set { localRotation = Parent == null ? value : Quaternion.Inverse(Parent.rotation) * value; }
        }

        /// <summary>
        /// Setting it keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get { return Parent; }
            set
            {
                var worldPosition = position;
                var worldRotation = rotation;
                if (Parent != null) { Parent.Children.Remove(this); }
                Parent = value;
                if (value != null) { value.Children.Add(this); }
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
    }
}
