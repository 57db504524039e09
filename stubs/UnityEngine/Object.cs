// Stand-in for the Unity engine: objects, components and the game object hierarchy.
// Plain and without rendering; only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }
        internal bool destroyed;
        internal bool destroyPending;

        static bool alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static implicit operator bool(Object o) { return alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (!alive(a)) return !alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && !alive(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        /// <summary>Destroyed at the end of the frame (then OnDestroy), as Unity does.</summary>
        public static void Destroy(Object obj)
        {
            if (!alive(obj) || obj.destroyPending) return;
            obj.destroyPending = true;
            PlayerLoop.pendingDestroy.Add(obj);
        }

        /// <summary>One scene only: nothing to keep across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null, false); }
        /// <summary>
        /// The rotation argument is ignored.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Clone(original, null, false, position);
        }
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return Cloner.Clone(original, parent, instantiateInWorldSpace, null);
        }
    }

    public class ScriptableObject : Object { }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awoken, enableCalled, started;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (gameObject == null || !gameObject.activeInHierarchy || !awoken) return;
                if (value) Lifecycle.Enable(this); else Lifecycle.Disable(this);
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && gameObject != null && gameObject.activeInHierarchy && !destroyed; } }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal static readonly List<GameObject> all = new List<GameObject>();
        private bool active = true;
        public Transform transform { get; private set; }
        public string tag = "Untagged";
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            all.Add(this);
            foreach (var t in types) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = activeInHierarchy;
            active = value;
            Lifecycle.HierarchyChanged(this, before);
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default(T); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (var go in transform.Subtree())
                if (includeInactive || go.activeInHierarchy) list.AddRange(go.components.OfType<T>());
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Cloner.FillDefaults(c);
            components.Add(c);
            if (c is MonoBehaviour mb) PlayerLoop.behaviours.Add(mb);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            if (activeInHierarchy && c is Behaviour b) Lifecycle.Activate(b);
            return c;
        }

        /// <summary>Calls the named method (any visibility) on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no behaviour has is skipped silently, unlike Unity's default
            // SendMessage, which logs an error when there is no receiver.
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed) Lifecycle.Message(mb, methodName, value);
        }

        /// <summary>
        /// Any string is accepted as a tag, and an unknown one gives null, unlike Unity, which
        /// throws for a tag not defined in the project.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            return all.FirstOrDefault(g => !g.destroyed && g.tag == tag && g.activeInHierarchy);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return all.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
        }
        public static GameObject Find(string name)
        {
            return all.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && (g.name == name || g.transform.Path().EndsWith("/" + name)));
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>World position: the parents' positions added up (no rotation or scale in the stand-in).</summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            var before = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) position = world;
            Lifecycle.HierarchyChanged(gameObject, before);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        /// <summary>
        /// Root objects always report index 0 and ignore SetSiblingIndex, unlike Unity, where roots
        /// keep their order in the scene.
        /// </summary>
        public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            var list = parentTransform.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void Translate(float x, float y, float z) { localPosition += new Vector3(x, y, z); }
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return gameObject;
            foreach (var c in children.ToArray())
                foreach (var g in c.Subtree()) yield return g;
        }
        internal string Path() { return parentTransform == null ? "/" + name : parentTransform.Path() + "/" + name; }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    /// <summary>Deep copy of a hierarchy for Instantiate: serialized fields copied, references inside remapped.</summary>
    static class Cloner
    {
        /// <summary>A serialized object: its parameterless constructor, or none (as Unity does for classes without one).</summary>
        internal static object New(Type type)
        {
            return type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        public static T Clone<T>(T original, Transform parent, bool worldStays, Vector3? position) where T : Object
        {
            GameObject source = original is GameObject g ? g : original is Component c ? c.gameObject : null;
            if (source == null) return (T)CopyValue(original, new Dictionary<object, object>(), true);
            var map = new Dictionary<object, object>();
            var copy = CloneTree(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            copy.transform.localPosition = position ?? source.transform.localPosition;
            if (parent != null)
            {
                parent.children.Add(copy.transform);
                typeof(Transform).GetField("parentTransform", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(copy.transform, parent);
                if (position.HasValue || worldStays) copy.transform.position = position ?? source.transform.position;
            }
            copy.name = source.name + "(Clone)";
            Lifecycle.HierarchyChanged(copy, false);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            typeof(GameObject).GetField("active", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(go, false);
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rt) ((RectTransform)go.transform).sizeDelta = rt.sizeDelta;
            foreach (var comp in source.components)
            {
                if (comp is Transform) continue;
                var c = (Component)Activator.CreateInstance(comp.GetType(), true);
                c.gameObject = go;
                go.components.Add(c);
                if (c is MonoBehaviour mb) PlayerLoop.behaviours.Add(mb);
                if (c is Behaviour b && !((Behaviour)comp).enabled) b.enabled = false;
                map[comp] = c;
            }
            foreach (var child in source.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                go.transform.children.Add(cc.transform);
                typeof(Transform).GetField("parentTransform", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(cc.transform, go.transform);
            }
            typeof(GameObject).GetField("active", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(go, source.activeSelf);
            return go;
        }

        /// <summary>
        /// A scene's components come from the serializer: serialized events, lists, arrays and
        /// [Serializable] objects are never null there.
        /// </summary>
        internal static void FillDefaults(Component c)
        {
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || f.GetValue(c) != null) continue;
                    var type = f.FieldType;
                    // Besides arrays and lists, any type marked [Serializable] is created here,
                    // Dictionary included, although Unity's serializer leaves dictionaries out.
                    if (type.IsArray) f.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
                    else if (!type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && type != typeof(string)
                        && (type.IsSerializable || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))))
                        f.SetValue(c, New(type));
                }
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map, false));
        }

        /// <summary>Unity's rule: public or [SerializeField], not [NonSerialized]; engine components keep all their state.</summary>
        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType.Namespace != null && f.DeclaringType.Namespace.StartsWith("UnityEngine")) return true;
            // Public or marked readonly fields count as serialized here, whereas Unity does not
            // serialize readonly fields.
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static object CopyValue(object value, Dictionary<object, object> map, bool top)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object uo && !top) return map.TryGetValue(uo, out var mapped) ? mapped : value;
            if (value is Delegate) return null;
            // A copied event starts with no listeners, unlike Unity, which copies the persistent
            // listeners set in the Inspector.
            if (value is Events.UnityEventBase) return Activator.CreateInstance(value.GetType(), true);
            var type = value.GetType();
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, false), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(CopyValue(item, map, false));
                return copy;
            }
            if (!top && !type.IsSerializable) return value;
            var obj = Cloner.New(type);
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(obj, CopyValue(f.GetValue(value), map, false));
            return obj;
        }
    }
}
