// The engine stand-in's frame loop and the host's side of it (scenes, prefabs, input, one frame,
// quit). Not Unity: a plain loop that runs the game's scripts as Unity would, without drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        internal static bool buildingAsset, loading;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly List<SceneOperation> sceneLoads = new List<SceneOperation>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Assembly stubAssembly = typeof(EngineHost).Assembly;

        /// <summary>Every exception a script threw; the loop logs it and goes on, as Unity does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal class Pending { public MonoBehaviour target; public string method; public float at; }
        internal class SceneOperation : AsyncOperation { public string scene; }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            buildingAsset = true;
            try { prefabs[path] = build(); }
            finally { buildingAsset = false; }
        }

        public static IEnumerable<Transform> Roots { get { return roots.Where(r => r.gameObject); } }

        /// <summary>Destroys every scene object and builds the named scene, as a scene load does.</summary>
        public static void LoadScene(string name)
        {
            foreach (var r in roots.ToList()) DestroyNow(r.gameObject);
            roots.Clear();
            loading = true;
            try { scenes[name](); }
            finally { loading = false; }
            foreach (var r in roots.ToList()) RegisterTree(r);
            foreach (var r in roots.ToList()) if (r.gameObject.activeInHierarchy) OnActiveChanged(r.gameObject, true);
        }

        /// <summary>Clears the whole engine: scene objects, coroutines, tweens, time and input.</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToList()) DestroyNow(r.gameObject);
            roots.Clear(); components.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
            nextFrame.Clear(); sceneLoads.Clear(); contacts.Clear(); Exceptions.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            Time.timeScale = 1f; Time.time = 0f;
            Input.held = Input.wasHeld = false;
            GUILayout.labels.Clear();
        }

        public static void SetInput(bool held, Vector2 position)
        {
            Input.held = held;
            Input.mousePosition = position;
        }

        public static void Quit()
        {
            CallAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>One frame: starts, fixed update and physics, update, coroutines, tweens, late update,
        /// GUI and image effects, end of frame, destruction and a pending scene switch.</summary>
        public static void Step()
        {
            // Each frame advances by the fixed Time.frameTime scaled by timeScale, whereas Unity's
            // deltaTime comes from the real time the frame took.
            Time.deltaTime = Time.frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.NewFrame();
            var due = nextFrame.ToList();
            nextFrame.Clear();
            foreach (var a in due) a();
            RunStarts();
            // FixedUpdate and the physics step run exactly once per frame here, whereas Unity runs
            // them zero or more times per frame on its fixed timestep.
            CallAll("FixedUpdate");
            PhysicsStep();
            CallAll("Update");
            foreach (var p in invokes.Where(p => Time.time >= p.at).ToList())
            {
                invokes.Remove(p);
                if (p.target) Call(p.target, p.method);
            }
            ResumeCoroutines(false);
            DG.Tweening.DOTween.Tick(Time.deltaTime);
            foreach (var c in components.ToList())
                if (c && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) c.EngineTick();
            CallAll("LateUpdate");
            GUILayout.labels.Clear();
            // OnGUI is called once per frame here, whereas Unity calls it several times a frame,
            // once for each GUI event such as layout and repaint.
            CallAll("OnGUI");
            foreach (var cam in components.OfType<Camera>().Where(c => c && c.isActiveAndEnabled).ToList())
                foreach (var mb in cam.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (mb.isActiveAndEnabled) Call(mb, "OnRenderImage", new RenderTexture(), cam.targetTexture ?? new RenderTexture());
            ResumeCoroutines(true);
            foreach (var o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            // A scene loads in the background a quarter of the way a frame; with activation held its
            // progress stops at 0.9, as the engine's does.
            foreach (var op in sceneLoads) op.progress = Math.Min(0.9f, op.progress + 0.25f);
            foreach (var op in sceneLoads.Where(o => o.allowSceneActivation && o.progress >= 0.9f).ToList())
            {
                sceneLoads.Remove(op);
                LoadScene(op.scene);
                op.progress = 1f;
                op.done = true;
            }
            components.RemoveAll(c => c.destroyed);
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

        internal static void RegisterTree(Transform t)
        {
            foreach (var c in t.gameObject.components) Register(c);
            foreach (var child in t.children) RegisterTree(child);
        }

        internal static void Register(Component c) { if (!components.Contains(c)) components.Add(c); }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b is MonoBehaviour) Call(b, "OnApplicationPause", false);
            }
            if (b.enabled && !b.enableCalled && b.gameObject.activeInHierarchy && !b.destroyed)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void SetEnabledState(Behaviour b, bool on)
        {
            if (on) Wake(b);
            else if (b.enableCalled)
            {
                b.enableCalled = false;
                Call(b, "OnDisable");
            }
        }

        internal static void OnActiveChanged(GameObject go, bool nowActive)
        {
            if (loading || go.isAsset) return;
            if (!go.activeSelf && nowActive) return;
            foreach (var c in go.components.ToList())
            {
                if (nowActive) Wake(c);
                else if (c is Behaviour b) SetEnabledState(b, false);
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) OnActiveChanged(child.gameObject, nowActive);
        }

        /// <summary>
        /// No OnDestroy message is sent when an object or script is destroyed here, whereas Unity
        /// calls OnDestroy on scripts of a destroyed object that had been active.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) OnActiveChanged(go, false);
                MarkDestroyed(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go.transform);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b) SetEnabledState(b, false);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var b in components.OfType<MonoBehaviour>().ToList())
                {
                    if (b.destroyed || b.started || !b.awoken || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    any = true;
                    Call(b, "Start");
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Call(b, message);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                    continue;
                }
                bool ready = endOfFrame ? co.waitingFor is WaitForEndOfFrame
                    : co.waitingFor == null || (co.waitingFor is AsyncOperation op && op.isDone);
                if (ready) Advance(co);
            }
        }

        internal static void Advance(Coroutine co)
        {
            try
            {
                if (co.routine.MoveNext()) co.waitingFor = co.routine.Current;
                else co.done = true;
            }
            catch (Exception e)
            {
                co.done = true;
                Report(e);
            }
        }

        static void PhysicsStep()
        {
            var live = components.OfType<Collider2D>().Where(c => c && c.isActiveAndEnabled).ToList();
            var moving = live.Where(c => c.attachedRigidbody != null && !c.attachedRigidbody.isKinematic).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in moving)
                foreach (var b in live)
                {
                    if (a == b || (a.attachedRigidbody == b.attachedRigidbody)) continue;
                    var key = a.serial < b.serial ? (a, b) : (b, a);
                    if (now.Contains(key) || !a.Overlaps(b)) continue;
                    now.Add(key);
                    if (contacts.Contains(key)) continue;
                    // Only OnTriggerEnter2D is sent when an overlap begins; Unity also sends
                    // OnTriggerStay2D and OnTriggerExit2D, and collision messages for non-trigger
                    // contacts.
                    SendTrigger(a, b);
                    SendTrigger(b, a);
                }
            contacts = now;
        }

        static void SendTrigger(Collider2D self, Collider2D other)
        {
            SendMessage(self.gameObject, "OnTriggerEnter2D", other);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) SendMessage(body.gameObject, "OnTriggerEnter2D", other);
        }

        /// <summary>Calls the named method on every script of the object, as SendMessage does.</summary>
        internal static void SendMessage(GameObject go, string method, params object[] args)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (mb && mb.isActiveAndEnabled) Call(mb, method, args);
        }

        internal static void Call(Behaviour target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name, args.Length);
            if (m == null) return;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.WriteLine("[Exception] " + e);
        }

        static MethodInfo Find(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t.Assembly != stubAssembly && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            methods[(type, name)] = found;
            return found;
        }
    }

    /// <summary>Instantiate: copies a hierarchy with its components and serialized fields, pointing
    /// references and event listeners that lie inside the copied hierarchy at their copies.</summary>
    static class Cloner
    {
        public static T Clone<T>(T original) where T : Object
        {
            var rootGo = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasLoading = EngineHost.loading;
            EngineHost.loading = true;
            GameObject copy;
            try
            {
                copy = CopyObjects(rootGo, null, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            }
            finally { EngineHost.loading = wasLoading; }
            EngineHost.RegisterTree(copy.transform);
            if (copy.activeInHierarchy) EngineHost.OnActiveChanged(copy, true);
            return (T)map[original];
        }

        static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            map[src] = go;
            map[src.transform] = go.transform;
            if (!src.activeSelf) go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = go;
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in src.transform.children) CopyObjects(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(dst, Map(f.GetValue(src), map));
        }

        static bool Serialized(FieldInfo f)
        {
            if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType.Assembly == typeof(Cloner).Assembly) return true;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            var t = f.FieldType.IsArray ? f.FieldType.GetElementType()
                : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0]
                : f.FieldType;
            // A field whose type is a custom [Serializable] class or struct is not copied here, so
            // the clone keeps what its constructor set, whereas Unity copies such fields.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || typeof(UnityEventBase).IsAssignableFrom(t) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        internal static object Map(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Map(a.GetValue(i), map), i);
                    return arr;
                case System.Collections.IList list when value.GetType().IsGenericType:
                    var copy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(Map(item, map));
                    return copy;
                case UnityEventBase e: return e.CloneFor(map);
                case Delegate d:
                    object target = d.Target;
                    if (target is Object) target = Map(target, map);
                    else if (target != null && target.GetType().Assembly != typeof(Cloner).Assembly)
                    {
                        var closure = Activator.CreateInstance(target.GetType(), true);
                        foreach (var f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                            f.SetValue(closure, Map(f.GetValue(target), map));
                        target = closure;
                    }
                    return target == d.Target ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method);
                default: return value;
            }
        }
    }
}
