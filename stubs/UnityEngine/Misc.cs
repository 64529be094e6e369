// Stand-in for the Unity engine: input, time, logging, rendering data, events and UI widgets. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public enum CursorMode { Auto }

    public static class Input
    {
        static bool Held, WasHeld;

        /// <summary>
        /// Set by the start.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// Set by the start: whether the left button is held from the next frame on.
        /// </summary>
        public static bool ButtonHeld;

        internal static void NextFrame()
        {
            WasHeld = Held;
            Held = ButtonHeld;
        }

        /// <summary>
        /// Only button 0 is modelled; other buttons always read false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && Held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Held && !WasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !Held && WasHeld; }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 1/60 second each frame, where Unity measures the real frame time.
        /// </summary>
        public static float deltaTime { get { return 1f / 60; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string name) { this.name = name; }

        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Renderer : Component
    {
        public Material material;
        public bool enabled = true;
        public int sortingOrder;
        public Rendering.ShadowCastingMode shadowCastingMode;
        public bool receiveShadows, allowOcclusionWhenDynamic;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] Positions = new Vector3[0];
        public float startWidth, endWidth;
        public bool useWorldSpace;

        public int positionCount
        {
            get { return Positions.Length; }
            set { Array.Resize(ref Positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { Positions[index] = position; }
        public Vector3 GetPosition(int index) { return Positions[index]; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        internal readonly List<UnityAction> Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { Listeners.Add(call); }

        public void Invoke()
        {
            foreach (var listener in Listeners.ToArray()) { listener(); }
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        float Value;
        public float minValue, maxValue = 1;

        /// <summary>
        /// Kept within minValue..maxValue.
        /// </summary>
        public float value
        {
            get { return Value; }
            set { Value = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }
}
