// Stand-in for Unity's engine core (UnityEngine): objects, components, the scene hierarchy and the
// messages Unity sends to MonoBehaviours. It is not Unity; it does what the scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object o) { return o is Object u ? this == u : (o == null && !this); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object o)
        {
            // Destroying a component queues its whole GameObject here, whereas Unity removes only
            // that component. Any other kind of Object is left alone here, whereas Unity's Destroy
            // also accepts other Unity objects.
            if (o is GameObject go) Scene.QueueDestroy(go);
            else if (o is Component c) Scene.QueueDestroy(c.gameObject);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go) go.m_persistent = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = Cloner.Clone(source, parent);
            if (original is GameObject) return copy as T;
            return copy.GetComponent(original.GetType()) as T;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_active = true;
        [NonSerialized] internal bool m_asset;
        [NonSerialized] internal bool m_persistent;
        [NonSerialized] Transform m_transform;

        public GameObject(string name) : this(name, false, false) { }

        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)), false)
        {
            foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        internal GameObject(string name, bool rect, bool asset)
        {
            this.name = name;
            m_asset = asset;
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.gameObject = this;
            m_components.Add(m_transform);
            Scene.UpdateRoot(this);
        }

        public Transform transform { get { return m_transform; } }

        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_active || m_destroyed) return false;
                Transform p = m_transform.m_parent;
                return p == null ? !m_asset : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = activeInHierarchy;
            m_active = value;
            bool now = activeInHierarchy;
            if (was != now) Scene.ActivationChanged(this, now);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Scene.Register(mb);
                if (activeInHierarchy) Scene.Activate(mb);
            }
            return c;
        }

        public T GetComponent<T>() { return m_components.OfType<T>().FirstOrDefault(); }

        public Component GetComponent(Type type) { return m_components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.m_active) return;
            list.AddRange(go.m_components.OfType<T>());
            foreach (Transform child in go.transform.m_children.ToArray()) Collect(child.gameObject, includeInactive, list);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (MonoBehaviour mb in m_components.OfType<MonoBehaviour>().ToArray())
            {
                if (Messages.Call(mb, methodName, value)) received = true;
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>The first active object of that name in the scene, depth first.</summary>
        public static GameObject Find(string name)
        {
            // A name containing '/' is compared whole here, so a path finds nothing unless an
            // object is named exactly that; Unity's GameObject.Find treats such a name as a path
            // down the hierarchy.
            foreach (GameObject go in Scene.ActiveObjects())
            {
                if (go.name == name) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } internal set { m_gameObject = value; } }

        public Transform transform { get { return m_gameObject.transform; } }

        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return m_parent; } set { SetParent(value); } }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        /// <summary>
        /// worldPositionStays is ignored and localPosition and localScale are kept as they were;
        /// with true, Unity instead changes the local values so that the world position, rotation
        /// and scale stay the same.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = parent;
            if (parent != null) parent.m_children.Add(this);
            Scene.UpdateRoot(go);
            bool now = go.activeInHierarchy;
            if (was != now) Scene.ActivationChanged(go, now);
        }

        /// <summary>A direct child of that name, active or not; "a/b" walks down.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.m_children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector3 anchoredPosition3D;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// enabled is a plain field here, so turning it on or off sends neither OnEnable nor
        /// OnDisable, which Unity sends when a behaviour's enabled property changes on an active
        /// object. Turning it off does stop Start and Update.
        /// </summary>
        public bool enabled = true;

        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken;
        [NonSerialized] internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Loop.StartCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time) { Loop.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Loop.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke(string methodName) { Loop.CancelInvoke(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>Finds and calls Unity's messages by name, whatever their visibility.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (s_cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
                if (found != null) break;
            }
            s_cache[key] = found;
            return found;
        }

        /// <summary>Calls the message when the behaviour has it; an exception is logged, as in Unity.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
        {
            hasArg |= arg != null;
            MethodInfo m = Find(mb.GetType(), name, hasArg ? 1 : 0) ?? Find(mb.GetType(), name, hasArg ? 0 : 1);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
            Guard(() => m.Invoke(mb, args));
            return true;
        }

        static object Convert(object arg, Type type)
        {
            if (arg == null || type.IsInstanceOfType(arg)) return arg ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>The loaded scene: its root objects, the live behaviours and what is to be destroyed.</summary>
    internal static class Scene
    {
        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
        static readonly List<GameObject> s_destroy = new List<GameObject>();

        internal static void UpdateRoot(GameObject go)
        {
            bool root = !go.m_asset && !go.m_destroyed && go.transform.m_parent == null;
            if (root && !s_roots.Contains(go)) s_roots.Add(go);
            else if (!root) s_roots.Remove(go);
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            foreach (GameObject root in s_roots.ToArray())
            {
                foreach (GameObject go in Walk(root, false)) yield return go;
            }
        }

        internal static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.m_active) yield break;
            yield return go;
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                foreach (GameObject g in Walk(child.gameObject, includeInactive)) yield return g;
            }
        }

        internal static void Register(MonoBehaviour mb) { s_behaviours.Add(mb); }

        /// <summary>Awake once, then OnEnable; Start waits for the next frame.</summary>
        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Messages.Call(mb, "Awake");
            }
            if (mb.m_destroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Messages.Call(mb, "OnEnable");
            if (!mb.m_started && !s_pendingStart.Contains(mb)) s_pendingStart.Add(mb);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            // The object itself, whose own flag has just turned off when it is deactivated, and
            // the active objects below it.
            foreach (GameObject g in go.transform.m_children.SelectMany(c => Walk(c.gameObject, false)).Prepend(go).ToArray())
            {
                foreach (MonoBehaviour mb in g.m_components.OfType<MonoBehaviour>().ToArray())
                {
                    if (active) Activate(mb);
                    else if (mb.m_awoken && mb.enabled) Messages.Call(mb, "OnDisable");
                }
            }
            if (!active) Loop.StopInactiveCoroutines();
        }

        internal static void QueueDestroy(GameObject go)
        {
            if (go && !s_destroy.Contains(go)) s_destroy.Add(go);
        }

        internal static void FlushDestroyed()
        {
            while (s_destroy.Count > 0)
            {
                GameObject go = s_destroy[0];
                s_destroy.RemoveAt(0);
                if (go) DestroyNow(go);
            }
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                go.SetActive(false);
            }
            foreach (GameObject g in Walk(go, true).ToArray())
            {
                foreach (MonoBehaviour mb in g.m_components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.m_awoken) Messages.Call(mb, "OnDestroy");
                    s_behaviours.Remove(mb);
                }
                foreach (Component c in g.m_components) c.m_destroyed = true;
                g.m_destroyed = true;
                s_roots.Remove(g);
            }
            Transform parent = go.transform.m_parent;
            if (parent != null) parent.m_children.Remove(go.transform);
            go.transform.m_parent = null;
        }
    }
}
