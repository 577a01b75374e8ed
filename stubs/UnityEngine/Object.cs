// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
// Plain C#: a destroyed object compares equal to null, components run Unity's lifecycle messages in
// Unity's order (see UnityHost), and GameObject.Find / FindWithTag search the active scene objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public string name
        {
            get { Component c = this as Component; return c != null && (object)c.go != null ? c.go.name : objectName; }
            set { Component c = this as Component; if (c != null && (object)c.go != null) c.go.name = value; else objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        /// <summary>As ==: a destroyed object equals null and any other destroyed object.</summary>
        public override bool Equals(object other)
        {
            if (other == null)
            {
                return destroyed;
            }
            return other is Object && this == (Object)other;
        }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        /// <summary>
        /// Gives the short type name, e.g. "Player (GameObject)"; Unity gives the full one, "Player
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if ((object)obj != null && !obj.destroyed)
            {
                UnityHost.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if ((object)obj != null && !obj.destroyed)
            {
                UnityHost.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component)
            {
                go = ((Component)target).go;
            }
            if ((object)go != null)
            {
                // The flag goes on the root of the target's hierarchy even when the target is a
                // child; Unity applies DontDestroyOnLoad only to root objects and their
                // components, and for a child only logs a warning.
                go.transform.Root().gameObject.dontDestroyOnLoad = true;
            }
        }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Clone(original, parent, worldPositionStays);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool isAsset;
        internal bool dontDestroyOnLoad;
        private readonly Transform tr;
        private string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, UnityHost.buildingAssets) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every GameObject gets a RectTransform here, so GetComponent<RectTransform>() finds
            // one on any object; in Unity a new GameObject has a plain Transform.
            tr = new RectTransform();
            tr.go = this;
            components.Add(tr);
            UnityHost.Register(this);
        }

        public Transform transform { get { return tr; } }

        public GameObject gameObject { get { return this; } }

        public string tag { get { return tagName; } set { tagName = value; } }

        public bool activeSelf { get { return activeFlag; } }

        public bool activeInHierarchy
        {
            get { return activeFlag && !destroyed && ((object)tr.parentTransform == null || tr.parentTransform.go.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeFlag = value;
            UnityHost.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            UnityHost.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        /// <summary>As in Unity, the object itself is searched even when inactive; inactive children only with includeInactive.</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] own = destroyed ? new T[0] : GetComponents<T>();
            T[] all = own.Length > 0 ? own : GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (go.destroyed || (!includeInactive && !go.activeInHierarchy))
            {
                return;
            }
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.tr.children.ToArray())
            {
                Collect(child.go, includeInactive, list);
            }
        }

        /// <summary>Finds an active scene object by name, or by a path "a/b" from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in UnityHost.SceneObjects())
                {
                    if ((object)root.tr.parentTransform == null && root.name == parts[0] && root.activeInHierarchy)
                    {
                        Transform t = root.tr.Find(parts[1]);
                        if ((object)t != null && t.go.activeInHierarchy)
                        {
                            return t.go;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in UnityHost.SceneObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub; Unity throws a UnityException for it.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in UnityHost.SceneObjects())
            {
                if (go.tagName == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }

        public Transform transform { get { return go.transform; } }

        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        public T[] GetComponents<T>() { return go.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>
        /// Each object up to the root is searched whether active or not; Unity's
        /// GetComponentInParent&lt;T&gt;() without includeInactive skips inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; (object)t != null; t = t.parentTransform)
            {
                T found = t.go.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;
        internal bool awoken;
        internal bool started;
        internal bool live;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    UnityHost.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && !destroyed && (object)go != null && go.activeInHierarchy; } }

        /// <summary>Engine-side work of a built-in component each frame (an Animator's clock).</summary>
        internal virtual void EngineUpdate() { }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return UnityHost.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            System.Reflection.MethodInfo m = UnityHost.FindMethod(GetType(), methodName);
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            return StartCoroutine((IEnumerator)m.Invoke(this, args));
        }

        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>A running coroutine; a coroutine may yield it to wait for its end.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
}
