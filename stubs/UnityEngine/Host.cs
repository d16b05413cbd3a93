// Stand-in for the Unity engine's player loop, clock, input and application (UnityEngine).
// Host is this stand-in's own: the program playing the host's part (example/) calls Host.Frame once a
// frame and sets the input between frames. No rendering, no editor.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(GameObject obj, float at)> pendingDestroys = new List<(GameObject, float)>();
        internal static int frameCount;

        /// <summary>Drops every object of the running scene, as loading a scene does; the clock and input start again.</summary>
        public static void NewScene()
        {
            objects.ForEach(o => o.components.Append<Object>(o).ToList().ForEach(d => d.destroyed = true));
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            Physics.overlaps.Clear();
            Time.time = 0;
            Input.Clear();
            Application.quitRequested = false;
        }

        /// <summary>One frame: Start, triggers, Update, coroutines, LateUpdate, end-of-frame coroutines, due Destroys.</summary>
        public static void Frame()
        {
            Broadcast("Start");
            Physics.CheckTriggers();
            Broadcast("Update");
            ResumeCoroutines(false);
            Broadcast("LateUpdate");
            ResumeCoroutines(true);
            foreach (var due in pendingDestroys.Where(p => p.at <= Time.time + 1e-4f).ToList())
            {
                pendingDestroys.Remove(due);
                DestroyNow(due.obj);
            }
            frameCount++;
            Time.time += Time.deltaTime;
            Input.Clear(false);
        }

        /// <summary>Enabled behaviours of active objects: Start for those not yet started, the rest for the others.</summary>
        static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy && behaviour.started == (message != "Start"))
                {
                    behaviour.started = true;
                    Send(behaviour, message);
                }
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                coroutine.Resume(endOfFrame);
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>OnDestroy on its behaviours first, then the children still under it.</summary>
        static void DestroyNow(GameObject obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>())
            {
                Send(behaviour, "OnDestroy");
            }
            foreach (Transform child in obj.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            obj.destroyed = true;
            obj.components.ForEach(c => c.destroyed = true);
            obj.transform.parent = null;
            objects.Remove(obj);
            behaviours.RemoveAll(b => b.gameObject == obj);
        }

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls an engine message by name, private ones too; an exception is logged and the frame goes on.</summary>
        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(behaviour, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException ex)
            {
                LogException(ex.InnerException);
            }
        }

        internal static void LogException(Exception ex) => Console.Error.WriteLine(ex);
    }

    public static class Time
    {
        /// <summary>The fixed step of a frame, set by the host.</summary>
        public static float deltaTime = 1 / 60f;
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    /// <summary>The host presses, releases and moves the pointer between frames; Down and Up hold for that one frame.</summary>
    public static class Input
    {
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static void SetMouseButton(int button, bool pressed)
        {
            if (held[button] != pressed)
            {
                held[button] = pressed;
                (pressed ? down : up)[button] = true;
            }
        }

        public static void PressKey(KeyCode key) => keysDown.Add(key);

        internal static void Clear(bool releaseAll = true)
        {
            Array.Clear(down);
            Array.Clear(up);
            keysDown.Clear();
            if (releaseAll)
            {
                Array.Clear(held);
            }
        }
    }

    public static class Application
    {
        /// <summary>Set once the game asks to end; the host's loop stops.</summary>
        public static bool quitRequested { get; internal set; }

        public static void Quit() => quitRequested = true;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Debug
    {
        /// <summary>One line on standard output: the first line of what the message says.</summary>
        public static void Log(object message) => Console.WriteLine(message?.ToString().Split('\n')[0]);
    }
}
