// Stand-in for the Unity engine's player loop (not the engine): loads a scene built in code, runs
// Awake, Start, FixedUpdate with a plain physics step, and Update, and holds Time, Input, the
// scene manager and the inspector's attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// The start's scenes: each builds its objects in code and fills their fields.
        /// </summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string sceneName { get; private set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static bool loading, inFrame;
        static string pendingScene;
        static float unsimulated;

        internal static void LoadScene(string name)
        {
            if (inFrame)
            {
                pendingScene = name;
                return;
            }
            Action build = scenes[name];
            objects.Clear();
            components.Clear();
            unsimulated = 0;
            sceneName = name;
            loading = true;
            build();
            loading = false;
            Awaken();
        }

        /// <summary>
        /// Runs Awake on the components of active objects that have not had it, in creation order.
        /// </summary>
        internal static void Awaken()
        {
            if (loading)
                return;
            foreach (var mb in Live(false).Where(mb => !mb.awoken))
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
        }

        public static void Frame(float dt = 1 / 60f)
        {
            inFrame = true;
            foreach (var mb in Live(true).Where(mb => !mb.started))
            {
                mb.started = true;
                Call(mb, "Start");
            }
            Time.deltaTime = Time.fixedDeltaTime;
            for (unsimulated += dt; unsimulated >= Time.fixedDeltaTime - 1e-5f; unsimulated -= Time.fixedDeltaTime)
            {
                foreach (var mb in Live(true).Where(mb => mb.started))
                    Call(mb, "FixedUpdate");
                foreach (var body in Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.simulated))
                    body.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            foreach (var mb in Live(true).Where(mb => mb.started))
                Call(mb, "Update");
            Rewired.ReInput.players.EndFrame();
            inFrame = false;
            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadScene(next);
            }
        }

        static MonoBehaviour[] Live(bool enabledOnly) => components.OfType<MonoBehaviour>()
            .Where(mb => mb.gameObject.activeInHierarchy && (mb.enabled || !enabledOnly)).ToArray();

        static void Call(MonoBehaviour mb, string method)
        {
            for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }

        /// <summary>
        /// Fills a serialized field, as the inspector does.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new ArgumentException($"{target.GetType().Name} has no field {field}");
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = fixedDeltaTime;
        /// <summary>
        /// Fixed at 0.02 seconds with no setter in this stub, unlike Unity, where fixedDeltaTime
        /// starts at 0.02 but can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Input
    {
        /// <summary>
        /// Set by the start for each frame.
        /// </summary>
        public static bool anyKeyDown { get; set; }
    }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class SpaceAttribute : Attribute { }

    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped in this stub, unlike Unity, whose HeaderAttribute keeps it in
        /// its header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped in this stub, unlike Unity, whose RangeAttribute keeps them in
        /// its min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Asked during a frame, the load happens when the frame ends.
        /// </summary>
        public static void LoadScene(string sceneName) => EngineLoop.LoadScene(sceneName);
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAs : Attribute
    {
        /// <summary>
        /// The old name is dropped in this stub, unlike Unity, where FormerlySerializedAs keeps it
        /// in its oldName property.
        /// </summary>
        public FormerlySerializedAs(string oldName) { }
    }
}
