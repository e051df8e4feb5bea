// Stand-in for Unity's engine (UnityEngine): objects, components and behaviours with Unity's life cycle,
// written from how the game calls them. No renderer and no physics simulation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_bDestroyed;
        public string name;

        public Object() { name = GetType().Name; }
        internal Object Copy() { return (Object)MemberwiseClone(); }

        // Unity's rule: a destroyed object compares equal to null.
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_bDestroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a)) return IsNull(b);
            return !IsNull(b) && ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && m_bDestroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Host.Destroy(obj); }
        public static void Destroy(Object obj, float t) { Host.Destroy(obj, t); }
        public static void DontDestroyOnLoad(Object obj)
        {
            // Only the keep-on-load flag is set here.
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.m_bKeepOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return go.Clone(null);
            if (original is Component c) return c.gameObject.Clone(null).GetComponent(c.GetType());
            Object copy = original.Copy();
            copy.name = original.name + "(Clone)";
            return copy;
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object o = Instantiate(original);
            Transform t = (o as GameObject)?.transform ?? (o as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }
        public static T FindObjectOfType<T>() where T : Object { return FindAll<T>().FirstOrDefault(); }
        internal static IEnumerable<T> FindAll<T>() where T : Object
        {
            return Host.LiveObjects().SelectMany(g => g.m_components.Where(c => !c.m_bDestroyed)).OfType<T>();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_bActive = true;
        internal bool m_bKeepOnLoad;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            m_components.Add(new Transform { m_go = this, name = name });
            Host.Register(this);
        }

        public Transform transform { get { return (Transform)m_components[0]; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_bActive; } }
        public bool activeInHierarchy { get { return m_bActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (m_bActive == value) return;
            m_bActive = value;
            foreach (Behaviour b in AllBehaviours().ToList())
            {
                if (!b.m_bAwoken && b.gameObject.activeInHierarchy) Host.EnsureAwake(b);
                else b.Refresh();
            }
        }
        public void SetActiveRecursively(bool value)
        {
            foreach (Transform t in transform.SelfAndDescendants()) t.gameObject.SetActive(value);
        }

        IEnumerable<Behaviour> AllBehaviours()
        {
            return transform.SelfAndDescendants().SelectMany(t => t.gameObject.m_components).OfType<Behaviour>();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className)
        {
            Type t = Host.FindType(className);
            if (t == null) { Debug.LogError("AddComponent: no class " + className); return null; }
            return AddComponent(t);
        }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_go = this;
            c.name = name;
            m_components.Add(c);
            Host.Attach(c);
            return c;
        }

        public T GetComponent<T>() where T : class { return m_components.Where(c => !c.m_bDestroyed).OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return m_components.FirstOrDefault(c => !c.m_bDestroyed && type.IsInstanceOfType(c)); }
        public Component GetComponent(string className) { return m_components.FirstOrDefault(c => !c.m_bDestroyed && c.GetType().Name == className); }
        public T GetComponentInChildren<T>() where T : class
        {
            return transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy)
                .Select(t => t.gameObject.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
        {
            return transform.SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.m_components.Where(c => !c.m_bDestroyed).OfType<T>()).ToArray();
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split('/');
                GameObject root = Find(parts[0]);
                Transform t = root == null ? null : root.transform.Find(string.Join("/", parts.Skip(1)));
                return t == null ? null : t.gameObject;
            }
            return Host.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>A GameObject that is an asset, not in the scene: only its copies are.</summary>
        internal static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            Host.Unregister(go);
            return go;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            // Every primitive gets a BoxCollider in this stub, unlike Unity, which gives a sphere
            // a SphereCollider, a capsule or cylinder a CapsuleCollider, and a plane or quad a
            // MeshCollider.
            go.AddComponent<BoxCollider>();
            return go;
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name + (parent == null ? "(Clone)" : ""));
            copy.layer = layer; copy.tag = tag; copy.m_bActive = m_bActive;
            copy.transform.CopyFrom(transform);
            foreach (Component c in m_components.Skip(1).Where(c => !c.m_bDestroyed))
            {
                Component n = (Component)c.Copy();
                n.m_go = copy;
                if (n is Behaviour b) b.ResetLifeCycle();
                copy.m_components.Add(n);
                Host.Attach(n);
            }
            foreach (Transform child in transform.m_children.ToList())
                child.gameObject.Clone(copy.transform).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject m_go;
        public GameObject gameObject { get { return m_go; } }
        public Transform transform { get { return m_go == null ? null : m_go.transform; } }
        public string tag { get { return m_go.tag; } set { m_go.tag = value; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public T GetComponent<T>() where T : class { return m_go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_go.GetComponent(type); }
        public Component GetComponent(string className) { return m_go.GetComponent(className); }
        public T GetComponentInChildren<T>() where T : class { return m_go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class { return m_go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool m_bEnabled = true;
        internal bool m_bAwoken, m_bStarted;
        /// <summary>OnEnable was called last, not OnDisable.</summary>
        internal bool m_bLive;
        public bool enabled
        {
            get { return m_bEnabled; }
            set
            {
                m_bEnabled = value;
                if (m_bAwoken) Refresh();
            }
        }
        public bool isActiveAndEnabled { get { return m_bEnabled && m_go != null && m_go.activeInHierarchy && !m_bDestroyed; } }
        internal void ResetLifeCycle() { m_bAwoken = false; m_bStarted = false; m_bLive = false; }

        /// <summary>OnEnable when it becomes enabled and active, OnDisable when it stops being so.</summary>
        internal void Refresh()
        {
            if (isActiveAndEnabled == m_bLive) return;
            m_bLive = !m_bLive;
            Host.Call(this, m_bLive ? "OnEnable" : "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Host.FindMethod(GetType(), methodName);
            object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Host.StartCoroutine(this, (IEnumerator)r, methodName);
        }
        /// <summary>Stops the coroutines started by this name.</summary>
        public void StopCoroutine(string methodName) { Host.StopCoroutine(this, methodName); }

        public void Invoke(string methodName, float time) { Host.Schedule(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.Schedule(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Host.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }

    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return m_parent; } set { SetParent(value); } }
        /// <summary>
        /// With worldPositionStays true, only the world position is restored after reparenting,
        /// unlike Unity, which also keeps world rotation and scale, so here the child takes on the
        /// new parent's rotation and scale.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = p;
            if (p != null) p.m_children.Add(this);
            if (worldPositionStays) position = world;
        }
        public int childCount { get { return m_children.Count; } }
        public IEnumerator GetEnumerator() { return m_children.ToList().GetEnumerator(); }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.position + m_parent.rotation * Vector3.Scale(m_parent.lossyScale, localPosition); }
            set
            {
                if (m_parent == null) { localPosition = value; return; }
                Vector3 d = Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
                Vector3 s = m_parent.lossyScale;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        public Vector3 lossyScale { get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
        /// <summary>
        /// worldUp is ignored in this stub, unlike Unity, which uses it to roll the object;
        /// LookRotation builds the turn from yaw and pitch with zero roll, so the result is always
        /// upright against the world y axis.
        /// </summary>
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position); }
        /// <summary>
        /// worldUp is ignored here as well, unlike Unity, so the rotation comes from LookRotation
        /// with zero roll.
        /// </summary>
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { LookAt(worldPosition); }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.m_children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in m_children.ToList())
                foreach (Transform d in c.SelfAndDescendants()) yield return d;
        }
        internal void CopyFrom(Transform t) { localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale; }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { internal bool m_bDone; internal Coroutine() { } }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_fSeconds;
        public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// progress is only 0 or 1 in this stub, unlike Unity, which reports fractional progress
        /// while the operation is loading.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
