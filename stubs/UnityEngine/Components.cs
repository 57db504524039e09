// Stand-in for the Unity engine: sprites, renderers, camera, animator, 2D physics, audio and attributes.
// Nothing is drawn or heard; each keeps the state the game's scripts read back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A blank placeholder image of one unit square, known by its name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
        public Bounds bounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true after a clip would have ended, and only Stop clears it, unlike
        /// Unity, where a clip that does not loop stops playing at its end.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot) { }
    }

    public class Renderer : Behaviour { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    /// <summary>An orthographic camera: viewport (0..1) to world and back around its position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// The aspect stays 9:16 until it is set, unlike Unity, where it follows the screen or the
        /// target texture.
        /// </summary>
        public float aspect = 9f / 16f;
        public Color backgroundColor;
        public static Camera main
        {
            get
            {
                var go = GameObject.FindWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var p = transform.position;
            return new Vector3((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2 * orthographicSize) + 0.5f, w.z - p.z);
        }
    }

    /// <summary>
    /// Keeps its parameters and fires the animation events the host gave it: a method name sent to
    /// the object some seconds after a trigger is set or a bool takes a value.
    /// </summary>
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        readonly List<(int param, object value, string method, float delay)> events = new List<(int, object, string, float)>();
        public float speed = 1;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (var ch in name) h = (h ^ ch) * 16777619;
                names[h] = name;
                return h;
            }
        }

        /// <summary>Host: when the parameter is triggered (or set to the bool), send the method after delay seconds.</summary>
        public void AddEvent(string parameter, string method, float delay, bool value = true)
        {
            events.Add((StringToHash(parameter), value, method, delay));
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        /// <summary>
        /// The trigger is cleared as soon as its events are queued, unlike Unity, which keeps it
        /// set until a transition uses it or ResetTrigger is called.
        /// </summary>
        public void SetTrigger(int id) { parameters[id] = true; Fire(id, true); parameters.Remove(id); }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value)
        {
            var before = GetBool(id);
            parameters[id] = value;
            if (before != value) Fire(id, value);
        }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return parameters.TryGetValue(id, out var v) && v is bool b && b; }

        void Fire(int id, object value)
        {
            if (!isActiveAndEnabled) return;
            foreach (var e in events.Where(e => e.param == id && e.value.Equals(value)))
                PlayerLoop.timers.Add(new PlayerLoop.Timer { at = Time.time + e.delay / speed, target = this, method = e.method });
        }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    /// <summary>Gravity and box overlap only: a dynamic body falls until its box meets another box.</summary>
    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float gravityScale = 1;
        readonly HashSet<Collider2D> touching = new HashSet<Collider2D>();

        /// <summary>
        /// The force is scaled by the 1/30 s frame and mass is ignored, whereas Unity divides by
        /// mass and applies the force over its physics step.
        /// </summary>
        public void AddForce(Vector2 force) { velocity += force * PlayerLoop.FrameSeconds; }

        internal static void StepAll(float dt)
        {
            foreach (var body in GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody2D>()).ToArray())
                body.Step(dt);
        }

        void Step(float dt)
        {
            // Kinematic bodies stay still even with a velocity, unlike Unity, which moves them by
            // it.
            if (bodyType != RigidbodyType2D.Dynamic) return;
            velocity.y -= 9.81f * gravityScale * dt;
            transform.position += (Vector3)(velocity * dt);
            var mine = gameObject.GetComponent<BoxCollider2D>();
            if (mine == null || mine.isTrigger) return;
            var now = new HashSet<Collider2D>();
            foreach (var other in GameObject.all.Where(g => g != gameObject && g.activeInHierarchy).SelectMany(g => g.GetComponents<BoxCollider2D>()))
            {
                if (other.isTrigger || !mine.Overlaps(other)) continue;
                now.Add(other);
                var top = other.bounds.max.y + mine.bounds.extents.y - mine.offset.y;
                if (transform.position.y < top) transform.position = new Vector3(transform.position.x, top, transform.position.z);
                if (velocity.y < 0) velocity = Vector2.zero;
                if (!touching.Contains(other))
                {
                    // Only OnCollisionEnter2D is sent, with no Stay, Exit or trigger messages as
                    // in Unity.
                    gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject, collider = other });
                    other.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = gameObject, collider = mine });
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
        public Bounds bounds
        {
            get
            {
                var s = transform.localScale;
                return new Bounds(transform.position + (Vector3)offset, new Vector3(size.x * s.x, size.y * s.y, 0));
            }
        }
        internal bool Overlaps(BoxCollider2D o)
        {
            Bounds a = bounds, b = o.bounds;
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Collider2D collider { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute() { }
        public SpaceAttribute(float height) { }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type type) { m_Type0 = type; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
