// Stand-in for the Unity engine: MonoBehaviour messages, coroutines and the player loop the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs the routine up to its first yield now, the rest in the player loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(IEnumerator routine) { coroutines.RemoveAll(c => c.root == routine); }
        public void StopCoroutine(Coroutine routine) { coroutines.Remove(routine); }
        public void StopAllCoroutines() { coroutines.Clear(); }
        public void Invoke(string methodName, float time)
        {
            // When the timer comes due, the method is sent by SendMessage to every MonoBehaviour
            // on the object, whereas Unity's Invoke calls it on this behaviour only.
            PlayerLoop.timers.Add(new PlayerLoop.Timer { at = Time.time + time, target = this, method = methodName });
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly MonoBehaviour owner;
        float waitUntil = -1;
        Coroutine waitingOn;
        internal bool endOfFrame, done;
        // a routine that yields goes on in a later frame, as in Unity
        internal int yieldFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }

        /// <summary>Moves the routine on until it yields something not yet over.</summary>
        internal void Step()
        {
            yieldFrame = PlayerLoop.frame;
            while (!done)
            {
                if (waitUntil >= 0) { if (Time.time + 1e-4f < waitUntil) return; waitUntil = -1; }
                if (waitingOn != null) { if (!waitingOn.done) return; waitingOn = null; }
                var top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; owner.coroutines.Remove(this); }
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w: waitUntil = Time.time + w.seconds; return;
                    case Coroutine c: waitingOn = c; continue;
                    case IEnumerator e: stack.Push(e); continue;
                    case WaitForEndOfFrame _: endOfFrame = true; return;
                    default: return;
                }
            }
        }
    }

    /// <summary>Awake, OnEnable/OnDisable, Start and other messages, found by name as Unity does.</summary>
    static class Lifecycle
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
            return cache[(type, name)] = m;
        }

        internal static object Message(Behaviour b, string name, object arg = null)
        {
            var m = Find(b.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                // The exception leaves the frame unfinished, unlike Unity, which logs an exception
                // thrown from a message and goes on with the other behaviours.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }

        internal static void Activate(Behaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Message(b, "Awake"); }
            if (b.enabled && !b.enableCalled && b.gameObject.activeInHierarchy) Enable(b);
        }
        internal static void Enable(Behaviour b) { b.enableCalled = true; Message(b, "OnEnable"); }
        internal static void Disable(Behaviour b) { b.enableCalled = false; Message(b, "OnDisable"); }

        /// <summary>Awake/OnEnable or OnDisable down the subtree when its activeInHierarchy changed.</summary>
        internal static void HierarchyChanged(GameObject go, bool before)
        {
            var now = go.activeInHierarchy;
            if (now == before) return;
            foreach (var g in go.transform.Subtree())
            {
                foreach (var b in g.components.OfType<Behaviour>().ToArray())
                {
                    if (now) Activate(b);
                    else if (b.enableCalled && !g.activeInHierarchy)
                    {
                        Disable(b);
                        if (b is MonoBehaviour mb) mb.coroutines.Clear();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The player loop, driven by the host: one Frame() = Start for new behaviours, Update,
    /// coroutines and timers, end-of-frame coroutines, then deferred Destroy.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal class Timer { public float at; public Component target; public string method; public Action action; }
        internal static readonly List<Timer> timers = new List<Timer>();
        public const float FrameSeconds = 1f / 30f;
        internal static int frame;

        public static void Frame(float deltaTime = FrameSeconds)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += Time.deltaTime;
            RunStarts();
            foreach (var b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled) Lifecycle.Message(b, "Update");
            // Physics runs once per frame, after Update, with the frame's deltaTime, unlike Unity,
            // whose fixed-step physics runs before Update.
            Rigidbody2D.StepAll(Time.deltaTime);
            foreach (var b in behaviours.ToArray())
                foreach (var c in b.coroutines.ToArray())
                    if (!c.endOfFrame && c.yieldFrame < frame && b.coroutines.Contains(c)) c.Step();
            foreach (var t in timers.Where(t => t.at <= Time.time + 1e-4f).ToArray())
            {
                timers.Remove(t);
                if (t.action != null) t.action();
                else if (t.target && t.target.gameObject.activeInHierarchy) t.target.SendMessage(t.method);
            }
            foreach (var b in behaviours.ToArray())
                foreach (var c in b.coroutines.Where(c => c.endOfFrame).ToArray())
                {
                    c.endOfFrame = false;
                    c.Step();
                }
            Input.keysDown.Clear();
            DestroyPending();
        }

        /// <summary>For the stand-ins of outside services: an answer that comes later in game time.</summary>
        public static void Schedule(float seconds, Action action)
        {
            timers.Add(new Timer { at = Time.time + seconds, action = action });
        }

        /// <summary>Runs frames for the given seconds of real time.</summary>
        public static void Wait(float seconds)
        {
            var frames = Mathf.CeilToInt(seconds / FrameSeconds - 1e-3f);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>OnApplicationPause(bool) to every active behaviour.</summary>
        public static void Pause(bool isPause)
        {
            foreach (var b in behaviours.ToArray())
                if (b.isActiveAndEnabled) Lifecycle.Message(b, "OnApplicationPause", isPause);
        }

        /// <summary>Ends the scene: everything is destroyed and time starts over (the host's next scene).</summary>
        public static void Reset()
        {
            // Objects kept with DontDestroyOnLoad are destroyed too, unlike in a Unity scene load.
            foreach (var go in GameObject.all.ToArray()) if (!go.destroyed) Object.Destroy(go);
            DestroyPending();
            GameObject.all.Clear();
            behaviours.Clear();
            timers.Clear();
            Input.keysDown.Clear();
            // Time.time restarts at zero, unlike Unity, where it keeps counting across scene
            // loads.
            Time.time = 0;
            Resources.UnloadUnusedAssets();
        }

        static void RunStarts()
        {
            while (true)
            {
                var ready = behaviours.Where(b => !b.started && b.awoken && b.isActiveAndEnabled).ToArray();
                if (ready.Length == 0) return;
                foreach (var b in ready)
                {
                    if (b.started || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    if (Lifecycle.Message(b, "Start") is IEnumerator e) b.StartCoroutine(e);
                }
            }
        }

        internal static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var obj in list) DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var wasActive = go.activeInHierarchy;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                var subtree = go.transform.Subtree().ToArray();
                foreach (var g in subtree)
                    foreach (var b in g.components.OfType<Behaviour>())
                        if (wasActive && b.enableCalled) Lifecycle.Disable(b);
                foreach (var g in subtree)
                {
                    foreach (var c in g.components.ToArray()) DestroyComponent(c);
                    g.destroyed = true;
                    GameObject.all.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enableCalled) Lifecycle.Disable(b);
                c.gameObject.components.Remove(c);
                DestroyComponent(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.coroutines.Clear();
                behaviours.Remove(mb);
                if (mb.awoken) Lifecycle.Message(mb, "OnDestroy");
            }
            c.destroyed = true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>Host: the key goes down during the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
    }
}
