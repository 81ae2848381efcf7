// Stand-in for the Unity engine here: the player loop (Engine, not a Unity type), time, input,
// cursor, camera, meshes and debug output. Not Unity's code; there is no renderer, so nothing is
// drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        const float FrameTime = 1f / 60, FixedTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static double time, fixedDue;

        // A new scene: no objects, time 0, no keys held, default gravity and cursor.
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            time = fixedDue = 0;
            Time.frameCount = 0;
            Time.time = Time.deltaTime = 0;
            Input.held = Input.last = new HashSet<KeyCode>();
            Input.mouse = Vector2.zero;
            Physics.gravity = new Vector3(0, -9.81f, 0);
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        // One frame with these keys held and this mouse move: Awake and Start for new behaviours, the
        // fixed steps that the frame's time owes (FixedUpdate, then physics), Update, coroutines,
        // LateUpdate.
        public static void Frame(IEnumerable<KeyCode> keys, Vector2 mouse)
        {
            Input.last = Input.held;
            Input.held = new HashSet<KeyCode>(keys);
            Input.mouse = mouse;
            List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            List<MonoBehaviour> fresh = behaviours.Where(b => !b.awoken).ToList();
            foreach (MonoBehaviour b in fresh) { b.awoken = true; b.Awake_?.Invoke(); }
            // A behaviour that is disabled on its first frame never gets Start here, even once
            // enabled, whereas Unity calls Start on its first enabled frame.
            foreach (MonoBehaviour b in fresh) if (b.enabled) b.Start_?.Invoke();

            Time.frameCount++;
            time += FrameTime;
            Time.time = (float)time;
            Time.deltaTime = FixedTime;
            while (fixedDue + FixedTime <= time + 1e-9)
            {
                fixedDue += FixedTime;
                foreach (MonoBehaviour b in behaviours) if (b.enabled) b.FixedUpdate_?.Invoke();
                Physics.Step(FixedTime);
            }
            Time.deltaTime = FrameTime;

            foreach (MonoBehaviour b in behaviours) if (b.enabled) b.Update_?.Invoke();
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.frame < Time.frameCount && time + 1e-6 >= c.until) c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour b in behaviours) if (b.enabled) b.LateUpdate_?.Invoke();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None, Space, A, D, E, N, Q, R, S, W, LeftShift, LeftControl, LeftAlt }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();
        internal static Vector2 mouse;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
        /// <summary>
        /// Every axis except Mouse X and Mouse Y reads 0 here, whereas Unity's default Horizontal
        /// and Vertical axes follow the keys.
        /// </summary>
        public static float GetAxis(string axis) => axis == "Mouse X" ? mouse.x : axis == "Mouse Y" ? mouse.y : 0;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public struct Color
    {
        public float r, g, b;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        /// <summary>
        /// This draws nothing, whereas Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        /// <summary>
        /// This returns the first Camera whatever its tag or enabled state, unlike Unity, which
        /// looks for an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.SelectMany(o => o.components.OfType<Camera>()).FirstOrDefault();
    }

    public class Renderer : Component { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];

        // Each vertex gets the normalised sum of the faces that use it.
        public void RecalculateNormals()
        {
            normals = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 face = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                normals[a] += face; normals[b] += face; normals[c] += face;
            }
            for (int i = 0; i < normals.Length; i++) normals[i] = normals[i].normalized;
        }
    }
}
