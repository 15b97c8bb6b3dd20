// Stand-in for the Unity engine's player loop: the frame loop with simulated time, message dispatch by
// name, coroutines, the deep clone behind Instantiate, deferred destruction and scene loading.
// The start program (host/) drives it with Engine.Step/Run and registers each scene's builder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static List<GameObject> objects = new List<GameObject>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Object> destroyQueue = new List<Object>();
        static List<(Object obj, float at)> delayed = new List<(Object, float)>();
        static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static AsyncOperation pendingLoad;
        static string pendingScene;
        static float fixedAccum;
        static int building;

        /// <summary>True while host creates prefab assets: such objects get no messages and are not in the scene.</summary>
        public static bool BuildingAsset;
        public static bool QuitRequested;
        public static string ActiveScene { get; private set; } = "";
        /// <summary>Hooks run each fixed step after FixedUpdate (physics) and each frame after LateUpdate (tweens).</summary>
        public static event Action FixedStep, LateFrame;

        public static void RegisterScene(string name, Action builder) => builders[name] = builder;

        /// <summary>Forgets every object and clock: a fresh engine, as at the program's start.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToList()) g.destroyed = true;
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); delayed.Clear();
            pendingLoad = null; QuitRequested = false; fixedAccum = 0; ActiveScene = "";
            Time.Reset();
        }

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed).ToList();

        // ---- scenes -------------------------------------------------------------------------------------
        /// <summary>Loads a scene at once: destroys the roots not kept on load, runs its builder, wakes it.</summary>
        public static void LoadScene(string name)
        {
            // The new scene is built before this call returns, whereas Unity's
            // SceneManager.LoadScene completes in the next frame, so callers here see the new
            // scene's objects at once.
            foreach (var g in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad)) DestroyNow(g);
            ActiveScene = name;
            if (!builders.TryGetValue(name, out Action builder)) { Debug.Log("No builder for scene " + name); return; }
            Build(builder);
        }

        /// <summary>Creates objects with their messages held back, then wakes them as a loaded scene.</summary>
        public static void Build(Action builder)
        {
            int first = behaviours.Count;
            building++;
            try { builder(); } finally { building--; }
            // Loaded scenes and instantiated prefabs are deserialized: no serialized array, list or
            // string of theirs is null.
            foreach (var mb in behaviours.Skip(first).ToList()) Cloner.FillEmpty(mb);
            foreach (var mb in behaviours.Skip(first).ToList())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            pendingLoad = new AsyncOperation();
            pendingScene = name;
            return pendingLoad;
        }

        // ---- lifetime -----------------------------------------------------------------------------------
        internal static void Added(Component c)
        {
            GameObject g = c.gameObject;
            if (g.isAsset) return;
            if (!objects.Contains(g)) objects.Add(g);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (building == 0 && g.activeInHierarchy) Wake(mb);
            }
        }

        internal static void Registered(GameObject g) { if (!g.isAsset && !objects.Contains(g)) objects.Add(g); }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Messages.Send(mb, "Awake"); }
            if (!mb.destroyed && mb.enabled && !mb.enabledCalled && mb.gameObject.activeInHierarchy)
            {
                mb.enabledCalled = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (mb.enabledCalled) { mb.enabledCalled = false; Messages.Send(mb, "OnDisable"); }
        }

        static IEnumerable<MonoBehaviour> Tree(GameObject g) =>
            g.components.OfType<MonoBehaviour>().ToList()
                .Concat(g.transform.children.ToList().Where(c => c.gameObject.activeFlag).SelectMany(c => Tree(c.gameObject)));

        internal static void ActivationChanged(GameObject g, bool nowActive)
        {
            if (g.isAsset || building > 0) return;
            foreach (var mb in Tree(g).ToList())
            {
                if (mb.destroyed) continue;
                if (nowActive) Wake(mb);
                else { Sleep(mb); StopCoroutines(mb, null); }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.awoken && !mb.gameObject.isAsset && mb.gameObject.activeInHierarchy)
            {
                if (mb.enabled) Wake(mb); else Sleep(mb);
            }
        }

        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
        internal static void DestroyLater(Object o, float t) => delayed.Add((o, Time.time + t));

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform c in g.transform.children.ToList()) DestroyNow(c.gameObject);
                foreach (var comp in g.components.ToList()) DestroyComponent(comp);
                g.destroyed = true;
                g.transform.parentT?.children.Remove(g.transform);
                objects.Remove(g);
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && !c.gameObject.isAsset)
            {
                Sleep(mb);
                StopCoroutines(mb, null);
                if (mb.awoken) Messages.Send(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- coroutines ---------------------------------------------------------------------------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var co = new Coroutine { owner = owner, method = method };
            if (routine == null) { co.done = true; return co; }
            co.stack.Push(routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner && (method == null || c.method == method)))
                co.stopped = true;
        }

        /// <summary>Runs the coroutine until it yields something that must be waited for.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.done && !co.stopped)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(Unwrap(e)); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                switch (y)
                {
                    case WaitForSeconds w: co.wait = y; co.until = Time.time + w.seconds; return;
                    case CustomYieldInstruction _:
                    case YieldInstruction _: co.wait = y; return;
                    case IEnumerator nested when !(y is CustomYieldInstruction): co.stack.Push(nested); continue;
                    default: co.wait = null; return;   // null, an int: the next frame
                }
            }
        }

        static bool Ready(Coroutine co, string phase)
        {
            switch (co.wait)
            {
                case WaitForSeconds _: return phase == "update" && Time.time >= co.until - 1e-5f;
                case WaitForFixedUpdate _: return phase == "fixed";
                case WaitForEndOfFrame _: return phase == "end";
                case Coroutine c: return phase == "update" && (c.done || c.stopped);
                case AsyncOperation a: return phase == "update" && a.isDone;
                case CustomYieldInstruction c: return phase == "update" && !c.keepWaiting;
                default: return phase == "update";
            }
        }

        static void RunCoroutines(string phase)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.stopped || co.done || co.owner.destroyed || co.startedFrame == Time.frameCount && phase == "update") continue;
                if (!co.owner.gameObject.activeInHierarchy) { co.stopped = true; continue; }
                if (Ready(co, phase)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done || c.stopped || c.owner.destroyed);
        }

        // ---- the frame loop -----------------------------------------------------------------------------
        /// <summary>One frame of 0.02 s of real time; game time advances by that times Time.timeScale.</summary>
        public static void Step()
        {
            // A requested load spends a frame at 0.9 progress before it completes.
            if (pendingLoad != null && pendingLoad.progress < 0.9f) pendingLoad.progress = 0.9f;
            else if (pendingLoad != null)
            {
                var op = pendingLoad; pendingLoad = null;
                LoadScene(pendingScene);
                op.progress = 1f; op.isDone = true;
            }
            Time.Advance();
            foreach (var co in coroutines) co.startedFrame = -1;
            // Objects created by a Start get their own Start in the same frame, before any Update.
            List<MonoBehaviour> pending;
            while ((pending = Live().Where(m => !m.started && m.isActiveAndEnabled).ToList()).Count > 0)
                foreach (var mb in pending)
                {
                    if (mb.destroyed || !mb.isActiveAndEnabled || mb.started) continue;
                    mb.started = true;
                    Messages.Send(mb, "Start");
                }
            fixedAccum += Time.deltaTime;
            while (fixedAccum >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                FixedStep?.Invoke();
                RunCoroutines("fixed");
            }
            Broadcast("Update");
            RunCoroutines("update");
            Broadcast("LateUpdate");
            LateFrame?.Invoke();
            RunCoroutines("end");
            foreach (var d in delayed.Where(d => Time.time >= d.at - 1e-5f).ToList()) { delayed.Remove(d); QueueDestroy(d.obj); }
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList(); destroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        /// <summary>Runs the loop for that many seconds of real (unscaled) time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Time.frameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        static IEnumerable<MonoBehaviour> Live() => behaviours.Where(m => !m.destroyed && !m.gameObject.isAsset);

        static void Broadcast(string message)
        {
            foreach (var mb in Live().ToList())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Messages.Send(mb, message);
        }

        internal static Exception Unwrap(Exception e) => e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
    }

    /// <summary>Finds message methods by name on the runtime type, public or not, inherited or not.</summary>
    public static class Messages
    {
        static Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        public static MethodInfo Find(Type type, string name, int argc)
        {
            if (cache.TryGetValue((type, name, argc), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length >= argc && x.GetParameters().Skip(argc).All(p => p.IsOptional))
                     .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return cache[(type, name, argc)] = m;
        }

        /// <summary>Calls the method if there is one; a coroutine it returns is started. Exceptions are logged.</summary>
        public static void Send(object target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length) ?? (args.Length == 1 ? Find(target.GetType(), name, 0) : null);
            if (m == null) return;
            try
            {
                var ps = m.GetParameters();
                object r = m.Invoke(target, ps.Length == 0 ? null : ps.Select((p, i) => i < args.Length ? args[i] : p.DefaultValue).ToArray());
                // Any message whose method returns an IEnumerator is run as a coroutine, Awake and
                // Update included, whereas Unity runs only some messages, such as Start, that way.
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception e) { Debug.LogException(Engine.Unwrap(e)); }
        }

        internal static object Invoke(object target, string name, object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null) { Debug.LogError("No method " + name + " on " + target.GetType().Name); return null; }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { throw Engine.Unwrap(e); }
        }
    }

    /// <summary>The deep clone behind Instantiate: references inside the tree point at the clones.</summary>
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // Any other Object, such as a ScriptableObject or a Material, comes back as the same
            // instance, whereas Unity's Instantiate returns a copy of it.
            if (src == null) return original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CreateTree(src, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            copy.name = src.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (!copy.isAsset)
                Engine.Build(() => { foreach (var c in map.Values.OfType<Component>()) Engine.Added(c); });
            return map[original];
        }

        static GameObject CreateTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { layer = src.layer, tag = src.tag, activeFlag = src.activeFlag };
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = g;
                g.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cg = CreateTree(child.gameObject, map);
                cg.transform.parentT = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static Assembly stubs = typeof(Object).Assembly;

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (fi.IsNotSerialized || typeof(Delegate).IsAssignableFrom(fi.FieldType)) continue;
                    bool stubField = t.Assembly == stubs;
                    // Readonly fields are not excluded, though Unity does not serialize them, so a
                    // public readonly field is still copied into a clone.
                    if (!stubField && !fi.IsPublic && fi.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!stubField && !Serializable(fi.FieldType)) continue;
                    list.Add(fi);
                }
            return fieldCache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            // Any struct passes, and so does a [Serializable] framework type such as Dictionary,
            // though Unity serializes neither a struct without [Serializable] nor a dictionary.
            // Map then gives the clone the original's dictionary instance.
            return t.IsValueType || t.IsSerializable;
        }

        internal static void FillEmpty(object c)
        {
            foreach (var fi in Fields(c.GetType()))
            {
                if (fi.GetValue(c) != null) continue;
                Type t = fi.FieldType;
                // Only strings, arrays and lists are filled, whereas Unity's deserialization also
                // gives a null field of a [Serializable] class a new instance.
                if (t == typeof(string)) fi.SetValue(c, "");
                else if (t.IsArray) fi.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) fi.SetValue(c, Activator.CreateInstance(t));
            }
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var fi in Fields(from.GetType())) fi.SetValue(to, Map(fi.GetValue(from), map));
        }

        static object Map(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                case Array a:
                    var na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(Map(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(Map(e, map));
                    return nl;
            }
            Type t = v.GetType();
            // A struct is copied as a whole, so an Object reference inside it keeps pointing into
            // the original tree instead of at the clone, unlike Unity's Instantiate for a
            // [Serializable] struct.
            if (t.IsValueType || !t.IsSerializable || t.Assembly == typeof(int).Assembly) return v;
            object copy = Activator.CreateInstance(t, true);
            for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                foreach (var fi in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!fi.IsNotSerialized) fi.SetValue(copy, Map(fi.GetValue(v), map));
            return copy;
        }
    }
}
