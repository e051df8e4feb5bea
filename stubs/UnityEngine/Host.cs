// Stand-in for Unity's engine: the player loop that Unity runs for a game. The host program (stubs/Player)
// and the tests drive it frame by frame: Awake/OnEnable on add, Start before the first Update, then
// Update, coroutines and invokes, LateUpdate, OnGUI; destruction at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public IEnumerator root;
            public string name;
            public object wait;
            public float waitUntil;
            public Coroutine handle = new Coroutine();
            public int frame;
        }

        class Invocation { public MonoBehaviour owner; public string method; public float at; public float repeat; }

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Routine> s_routines = new List<Routine>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        /// <summary>The frame step in seconds.</summary>
        public static float FrameStep = 1f / 30f;
        public static int FrameCount { get; private set; }
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        internal static void Register(GameObject go) { s_objects.Add(go); }
        internal static void Unregister(GameObject go) { s_objects.Remove(go); }
        internal static IEnumerable<GameObject> LiveObjects() { return s_objects.Where(g => !g.m_bDestroyed).ToList(); }

        internal static Type FindType(string name)
        {
            lock (s_types)
            {
                if (s_types.TryGetValue(name, out Type t)) return t;
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    t = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);
                    if (t != null) break;
                }
                s_types[name] = t;
                return t;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>Calls a message method by name, as Unity does; an IEnumerator result runs as a coroutine.</summary>
        internal static void Call(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return;
            object r;
            try
            {
                r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return;
            }
            if (r is IEnumerator e2 && c is MonoBehaviour mb) StartCoroutine(mb, e2);
        }

        internal static void Attach(Component c)
        {
            if (c is Behaviour b && c.gameObject.activeInHierarchy) EnsureAwake(b);
        }

        internal static void EnsureAwake(Behaviour b)
        {
            if (b.m_bAwoken) return;
            b.m_bAwoken = true;
            Call(b, "Awake");
            b.Refresh();
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name = null)
        {
            Routine r = new Routine { owner = owner, root = routine, name = name };
            r.stack.Push(routine);
            s_routines.Add(r);
            Step(r);
            return r.handle;
        }

        static void Finish(Routine r)
        {
            r.handle.m_bDone = true;
            s_routines.Remove(r);
        }

        static bool Waiting(Routine r)
        {
            switch (r.wait)
            {
                case null: return false;
                case WaitForSeconds _: return Time.time < r.waitUntil;
                case Coroutine c: return !c.m_bDone;
                case WWW w: return !w.isDone;
                case AsyncOperation op: return !op.isDone;
                // Any other yielded value, such as WaitForEndOfFrame, just resumes on a later
                // frame; Unity resumes WaitForEndOfFrame in the same frame after rendering.
                default: return false;
            }
        }

        static void Step(Routine r)
        {
            while (true)
            {
                // Only destruction of the owner stops a routine here; Unity also stops it when the
                // owner's GameObject is deactivated.
                if (r.owner.m_bDestroyed || r.stack.Count == 0) { Finish(r); return; }
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(r); return; }
                if (!more) { r.stack.Pop(); if (r.stack.Count == 0) { Finish(r); return; } continue; }
                object cur = top.Current;
                if (cur is IEnumerator nested) { r.stack.Push(nested); continue; }
                r.wait = cur;
                r.frame = FrameCount;
                if (cur is WaitForSeconds ws) r.waitUntil = Time.time + ws.m_fSeconds;
                return;
            }
        }

        // ---------------------------------------------------------------- invoke
        internal static void Schedule(MonoBehaviour owner, string method, float delay, float repeat)
        {
            s_invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
        }
        internal static void StopCoroutine(MonoBehaviour owner, string name)
        {
            foreach (Routine r in s_routines.Where(r => r.owner == (object)owner && r.name == name).ToList()) Finish(r);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        // ---------------------------------------------------------------- destroy
        internal static void Destroy(Object obj, float delay = 0)
        {
            if (!ReferenceEquals(obj, null)) s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_bDestroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_components.ToList()) DestroyNow(c);
                go.transform.SetParent(null, false);
                go.m_bDestroyed = true;
                s_objects.Remove(go);
                return;
            }
            if (obj is Behaviour b)
            {
                if (b.m_bLive) { b.m_bLive = false; Call(b, "OnDisable"); }
                if (b.m_bAwoken) Call(b, "OnDestroy");
            }
            obj.m_bDestroyed = true;
            if (obj is Component comp && !(obj is Transform)) comp.gameObject.m_components.RemoveAll(c => ReferenceEquals(c, comp));
            s_routines.RemoveAll(r => r.owner == (object)obj);
            s_invokes.RemoveAll(i => i.owner == (object)obj);
        }

        // ---------------------------------------------------------------- frames
        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return LiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.m_components.OfType<MonoBehaviour>().ToList())
                .Where(b => b.isActiveAndEnabled).ToList();
        }

        /// <summary>Runs one frame: Start, Update, coroutines and invokes, LateUpdate, OnGUI, destruction.</summary>
        public static void Frame()
        {
            // deltaTime is always the fixed step, and time advances by it whatever real time
            // passed, unlike Unity's measured frame times.
            Time.deltaTime = FrameStep;
            Time.time += FrameStep;
            FrameCount++;
            WWW.TakeAnswers();

            foreach (MonoBehaviour b in Behaviours().Where(b => !b.m_bStarted))
            {
                b.m_bStarted = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in Behaviours()) if (b.isActiveAndEnabled) Call(b, "Update");

            foreach (Invocation i in s_invokes.Where(i => i.at <= Time.time).ToList())
            {
                if (i.repeat > 0) i.at += i.repeat; else s_invokes.Remove(i);
                if (!i.owner.m_bDestroyed) Call(i.owner, i.method);
            }
            foreach (Routine r in s_routines.ToList())
            {
                if (!s_routines.Contains(r)) continue;
                if (r.frame == FrameCount || Waiting(r)) continue;
                Step(r);
            }
            foreach (MonoBehaviour b in Behaviours()) if (b.isActiveAndEnabled) Call(b, "LateUpdate");

            GUI.BeginPass();
            // Each behaviour's OnGUI runs once a frame here; Unity calls it once per GUI event, at
            // least for layout and repaint.
            foreach (MonoBehaviour b in Behaviours()) if (b.isActiveAndEnabled) Call(b, "OnGUI");
            GUI.EndPass();

            foreach (var d in s_destroyQueue.Where(d => d.Value <= Time.time).ToList())
            {
                s_destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
            Input.EndFrame();
        }

        /// <summary>Called with a level's name when it has been loaded: scenes are not here, so whoever
        /// needs a scene's objects (a test) builds them then.</summary>
        public static Action<string> LevelLoaded;

        /// <summary>A level load without scenes: keeps only the objects under DontDestroyOnLoad.</summary>
        internal static void LoadLevel(string name, bool additive = false)
        {
            if (!additive)
                foreach (GameObject g in LiveObjects().Where(g => g.transform.parent == null && !g.m_bKeepOnLoad)) DestroyNow(g);
            Application.loadedLevelName = name;
            if (LevelLoaded != null) LevelLoaded(name);
        }

        /// <summary>What Unity does on exit: OnApplicationPause(true), OnApplicationQuit, then every object destroyed.</summary>
        public static void Shutdown()
        {
            foreach (MonoBehaviour b in Behaviours()) Call(b, "OnApplicationPause", true);
            foreach (MonoBehaviour b in Behaviours()) Call(b, "OnApplicationQuit");
            foreach (GameObject g in LiveObjects().Where(g => g.transform.parent == null)) DestroyNow(g);
        }

        /// <summary>Sends OnApplicationPause(paused) to every behaviour, as the platform does on pause and resume.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in Behaviours()) Call(b, "OnApplicationPause", paused);
        }

        /// <summary>Forgets every object, routine, timer and logged exception, and resets time: a fresh player.</summary>
        public static void Reset()
        {
            foreach (GameObject g in LiveObjects()) g.m_bDestroyed = true;
            s_objects.Clear(); s_routines.Clear(); s_invokes.Clear(); s_destroyQueue.Clear();
            Time.time = 0; FrameCount = 0; QuitRequested = false;
            Application.loadedLevelName = string.Empty;
            LevelLoaded = null;
            lock (Debug.Exceptions) Debug.Exceptions.Clear();
        }
    }
}
