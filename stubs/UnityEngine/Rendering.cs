// Stand-in for the Unity engine's drawing parts (not a renderer): sprites, lines, the animator,
// gizmos, the cursor and the debug log keep what is set on them and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Renderer fields, line positions and Animator parameters hold what is written so that later
    /// reads return it, and Gizmos and Debug.DrawLine do nothing.
    /// </summary>
    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color;
        public Vector2 size = new Vector2(1, 1);
    }

    public class LineRenderer : Behaviour
    {
        Vector3[] positions = new Vector3[0];

        public float startWidth, endWidth;

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPositions(Vector3[] positions) => Array.Copy(positions, this.positions, Math.Min(positions.Length, positionCount));

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetTrigger(string name) => parameters[name] = true;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
    }

    public class MaterialPropertyBlock { }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public static class Debug
    {
        /// <summary>
        /// This writes to standard error rather than to Unity's console.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }
}
