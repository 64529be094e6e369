// Stand-in for the Unity engine: the player loop, Instantiate and Destroy. Not Unity's API; the start calls Frame and Clear.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly List<GameObject> Doomed = new List<GameObject>();

        /// <summary>
        /// One frame: Awake, then Start, for the scripts not yet run, then Update and LateUpdate for
        /// all. Only objects that existed when the frame began take part; destroys happen at its end.
        /// </summary>
        public static void Frame()
        {
            Input.NextFrame();
            var scripts = GameObject.All.Where(o => o.activeInHierarchy).SelectMany(o => o.Components.OfType<MonoBehaviour>()).ToList();
            // Awake runs here, at the start of the first frame an object is active, not when it is
            // created or instantiated as in Unity, so a script added or cloned mid-frame waits for
            // the next Frame.
            foreach (var script in scripts.Where(s => !s.Awoken)) { script.Awoken = true; Call(script, "Awake"); }
            foreach (var script in scripts.Where(s => !s.Started)) { script.Started = true; Call(script, "Start"); }
            foreach (var script in scripts) { Call(script, "Update"); }
            foreach (var script in scripts) { Call(script, "LateUpdate"); }
            foreach (var obj in Doomed.ToList()) { Remove(obj); }
            Doomed.Clear();
        }

        /// <summary>
        /// Destroys every object, so that the next scene starts fresh.
        /// </summary>
        public static void Clear()
        {
            foreach (var obj in GameObject.All.ToList()) { Remove(obj); }
            Doomed.Clear();
            Input.mousePosition = Vector3.zero;
            Input.ButtonHeld = false;
            Input.NextFrame();
        }

        static void Call(MonoBehaviour script, string method)
        {
            try
            {
                script.GetType().GetMethod(method, InstanceMembers, null, Type.EmptyTypes, null)?.Invoke(script, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        internal static void Destroy(GameObject obj) { Doomed.Add(obj); }

        static void Remove(GameObject obj)
        {
            obj.Destroyed = true;
            obj.Components.ForEach(c => c.Destroyed = true);
            GameObject.All.Remove(obj);
            obj.transform.Children.ToList().ForEach(c => Remove(c.gameObject));
            if (obj.transform.parent != null) { obj.transform.parent.Children.Remove(obj.transform); }
        }

        /// <summary>
        /// The fields a clone copies: those of the script or engine component itself.
        /// </summary>
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(InstanceMembers)) { yield return field; }
            }
        }

        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var clone = Copy(original, null, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                // Every field declared on the component's type and its bases short of Component or
                // MonoBehaviour is copied, private unserialized ones included, whereas Unity's
                // Instantiate copies only serialized fields.
                foreach (var field in Fields(pair.Key.GetType())) { field.SetValue(pair.Value, Map(field.GetValue(pair.Key), map)); }
                var renderer = pair.Value as Renderer;
                if (renderer != null && renderer.material != null) { renderer.material = new Material(renderer.material); }
            }
            // The clone is always activated, even from an inactive original; Unity's Instantiate
            // keeps the original's active state.
            clone.SetActive(true);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.Components.Where(c => !(c is Transform)))
            {
                var added = (Component)Activator.CreateInstance(component.GetType());
                added.gameObject = copy;
                added.name = copy.name;
                copy.Components.Add(added);
                map[component] = added;
            }
            foreach (var child in original.transform.Children) { Copy(child.gameObject, copy.transform, map); }
            return copy;
        }

        /// <summary>
        /// References into the original hierarchy, also those of event listeners, point at the clone.
        /// </summary>
        static object Map(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object && map.TryGetValue((Object)value, out mapped)) { return mapped; }
            var unityEvent = value as Events.UnityEvent;
            if (unityEvent != null)
            {
                var copy = new Events.UnityEvent();
                foreach (var listener in unityEvent.Listeners)
                {
                    var target = listener.Target as Object;
                    copy.AddListener(target is object && map.TryGetValue(target, out mapped)
                        ? (Events.UnityAction)Delegate.CreateDelegate(typeof(Events.UnityAction), mapped, listener.Method)
                        : listener);
                }
                return copy;
            }
            var array = value as Array;
            if (array != null)
            {
                array = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++) { array.SetValue(Map(array.GetValue(i), map), i); }
                return array;
            }
            return value;
        }
    }
}
