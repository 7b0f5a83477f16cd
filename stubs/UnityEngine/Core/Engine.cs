// Stand-in for Unity's engine API (UnityEngine): the player loop, messages, object life cycle and Instantiate (host-facing: Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;
#pragma warning disable SYSLIB0050

namespace UnityEngine {
    public static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        class InvokeEntry { public MonoBehaviour owner; public string method; public float time, repeat; public bool dead; }
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        public static bool QuitRequested { get; internal set; }
        public static bool InStep { get; private set; }

        // ---- host API ----
        public static GameObject NewPrefab(string name) { var g = new GameObject(name, false) { isPrefabAsset = true }; objects.Add(g); return g; }
        public static GameObject NewPrefab(string name, Transform parent) {
            if (parent == null) return NewPrefab(name);
            var g = new GameObject(name, false); objects.Add(g);
            g.tr.parentTr = parent; parent.children.Add(g.tr);
            return g;
        }

        public static void Step(float deltaTime) {
            InStep = true;
            try {
                Time.Advance(deltaTime);
                objects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
                var list = behaviours.ToArray();
                foreach (var b in list) if (b.enabledState && !b.started && !b.destroyed) { b.started = true; SendMessage(b, "Start"); }
                while (Time.NextFixedStep()) {
                    Time.inFixedTimeStep = true;
                    foreach (var b in list) if (b.enabledState && b.started) SendMessage(b, "FixedUpdate");
                    Time.inFixedTimeStep = false;
                    Coroutines.Resume(Coroutines.Phase.Fixed);
                }
                Collider2D.CheckTriggers();
                foreach (var b in list) if (b.enabledState && b.started) SendMessage(b, "Update");
                RunInvokes();
                Coroutines.Resume(Coroutines.Phase.Normal);
                foreach (var b in list) if (b.enabledState && b.started) SendMessage(b, "LateUpdate");
                Coroutines.Resume(Coroutines.Phase.EndOfFrame);
                // Queued destroys are carried out only here, after the end-of-frame coroutines
                // have run, whereas Unity finishes delayed destruction before rendering and so
                // ahead of WaitForEndOfFrame.
                RunDestroyQueue();
                SceneManager.RunPendingLoads();
            } finally { InStep = false; }
        }

        public static void Reset() {
            // objects made while others are destroyed (a script that reaches for a singleton in OnDisable) go too
            while (objects.Any(g => !g.destroyed && g.tr.parentTr == null))
                foreach (var g in objects.ToArray()) if (!g.destroyed && g.tr.parentTr == null) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); destroyQueue.Clear(); invokes.Clear();
            Coroutines.Clear();
            Collider2D.ResetTriggers();
            SceneManager.ResetAll();
            Resources.Clear();
            Time.ResetAll();
            Application.ResetDataDir();
            PlayerPrefs.Unload();
            Localization.Settings.LocalizationSettings.Reset();
            QuitRequested = false;
        }

        public static void SetFocus(bool focused) {
            Application.SetFocus(focused);
            foreach (var b in behaviours.ToArray()) if (!b.destroyed && b.enabledState) SendMessage(b, "OnApplicationFocus", focused, true);
        }

        public static void Quit() {
            if (QuitRequested) return;
            QuitRequested = true;
            // This only sends OnApplicationQuit; in Unity, quitting also disables and destroys
            // every object, which sends OnDisable and OnDestroy.
            foreach (var b in behaviours.ToArray()) if (!b.destroyed && b.awoken) SendMessage(b, "OnApplicationQuit");
        }

        // ---- registration and life cycle ----
        internal static void Register(GameObject go) { objects.Add(go); go.sceneData = SceneManager.SceneForNewObjects; }

        internal static bool IsPrefabPart(GameObject go) {
            for (var t = go.tr; t != null; t = t.parentTr) if (t.gameObject.isPrefabAsset) return true;
            return false;
        }
        internal static bool IsLiveActive(GameObject go) => !go.destroyed && !go.dying && go.activeInHierarchy && !IsPrefabPart(go);

        internal static Component AddComponent(GameObject go, Type type) {
            if (type == typeof(RectTransform)) { go.UseRectTransform(); return go.tr; }
            if (type == typeof(Transform)) return go.tr;
            // A destroyed GameObject gives a logged error and null in this stub, whereas Unity
            // throws a MissingReferenceException.
            if (go.destroyed) { Debug.LogError("Cannot add a component to a destroyed GameObject"); return null; }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && go.GetComponent(req) == null) AddComponent(go, req);
            var c = CreateRaw(go, type);
            if (IsLiveActive(go)) {
                c.awoken = true;
                SendMessage(c, "Awake");
                if (c is Behaviour b) RefreshEnabled(b);
            }
            return c;
        }
        internal static Component CreateRaw(GameObject go, Type type) {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            if (c is Behaviour b) behaviours.Add(b);
            return c;
        }

        internal static void RefreshEnabled(Behaviour b) {
            bool want = !b.destroyed && b.awoken && b.enabled && IsLiveActive(b.gameObject);
            if (want == b.enabledState) return;
            b.enabledState = want;
            SendMessage(b, want ? "OnEnable" : "OnDisable");
        }

        internal static void HierarchyActiveChanged(GameObject go, bool wasLiveActive) {
            bool now = IsLiveActive(go);
            if (now && !wasLiveActive) Activate(go);
            else if (!now && wasLiveActive) Deactivate(go);
        }
        static void Activate(GameObject root) {
            foreach (var g in root.Descendants(false).ToArray()) {
                foreach (var c in g.components.ToArray()) {
                    if (c.destroyed || !IsLiveActive(g)) continue;
                    if (!c.awoken) { c.awoken = true; SendMessage(c, "Awake"); }
                    if (c is Behaviour b) RefreshEnabled(b);
                }
            }
        }
        static void Deactivate(GameObject root) {
            foreach (var g in root.Descendants(true).ToArray()) {
                if (IsLiveActive(g)) continue;
                foreach (var c in g.components.ToArray()) {
                    if (c is Behaviour b) RefreshEnabled(b);
                    if (c is MonoBehaviour mb) Coroutines.Stop(mb, x => true);
                }
            }
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object obj, float t) {
            if ((object)obj == null || obj.destroyed) return;
            destroyQueue.Add((obj, Time.time + Math.Max(0f, t)));
        }
        static void RunDestroyQueue() {
            for (int guard = 0; guard < 100; guard++) {
                var due = destroyQueue.Where(d => d.time <= Time.time).ToList();
                if (due.Count == 0) return;
                destroyQueue.RemoveAll(d => d.time <= Time.time);
                foreach (var d in due) DestroyNow(d.obj);
            }
        }
        internal static void DestroyNow(Object obj) {
            if ((object)obj == null || obj.destroyed || obj is GameObject { dying: true }) return;
            switch (obj) {
                case GameObject go: DestroyTree(go); break;
                case Transform t: Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead."); break;
                case Component c:
                    DisableComponent(c);
                    if (c.awoken) SendMessage(c, "OnDestroy");
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    SendMessage(obj, "OnDisable");
                    SendMessage(obj, "OnDestroy");
                    obj.destroyed = true;
                    break;
            }
        }
        static void DisableComponent(Component c) {
            if (c is Behaviour b && b.enabledState) { b.enabledState = false; SendMessage(b, "OnDisable"); }
            if (c is MonoBehaviour mb) { Coroutines.Stop(mb, x => true); CancelInvoke(mb, null); }
        }
        static void DestroyTree(GameObject go) {
            var all = go.Descendants(true).ToArray();
            foreach (var g in all) g.dying = true;
            foreach (var g in all) foreach (var c in g.components.ToArray()) DisableComponent(c);
            foreach (var g in all)
                foreach (var c in g.components.ToArray()) {
                    if (c.awoken) SendMessage(c, "OnDestroy");
                    c.destroyed = true;
                }
            foreach (var g in all) g.destroyed = true;
            go.tr.parentTr?.children.Remove(go.tr);
            go.tr.parentTr = null;
        }

        internal static void DontDestroyOnLoad(Object target) {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.tr.parentTr != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.sceneData = SceneManager.DontDestroyScene;
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, int argCount = 0) {
            var key = (type, name, argCount);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType) {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == argCount);
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }
        internal static bool SendMessage(Object target, string name, object arg = null, bool withArg = false) {
            var m = FindMethod(target.GetType(), name, withArg ? 1 : 0);
            if (m == null && withArg && arg == null) m = FindMethod(target.GetType(), name, 0);
            if (m == null) return false;
            Call(target, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            return true;
        }
        internal static object Call(Object target, MethodInfo m, object[] args) {
            try {
                var r = m.Invoke(target, args);
                // Any message method that returns IEnumerator is started as a coroutine here,
                // Awake included, while Unity does not run Awake as a coroutine.
                if (r is IEnumerator e && target is MonoBehaviour mb && m.ReturnType == typeof(IEnumerator)) { mb.StartCoroutine(e); return null; }
                return r;
            } catch (TargetInvocationException ex) {
                Debug.LogException(ex.InnerException ?? ex, target);
            } catch (ArgumentException ex) {
                Debug.LogException(ex, target);
            }
            return null;
        }
        internal static void SendMessageTo(GameObject[] gos, string name, object value, SendMessageOptions options) {
            bool any = false;
            foreach (var g in gos)
                foreach (var c in g.components.ToArray()) {
                    if (c.destroyed || !(c is MonoBehaviour)) continue;
                    if (SendMessage(c, name, value, value != null)) any = true;
                }
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {name} has no receiver!");
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + Math.Max(0f, time), repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner, string method) {
            foreach (var e in invokes) if (e.owner == (object)owner && (method == null || e.method == method)) e.dead = true;
            invokes.RemoveAll(e => e.dead);
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method) => invokes.Any(e => !e.dead && e.owner == (object)owner && (method == null || e.method == method));
        static void RunInvokes() {
            foreach (var e in invokes.ToArray()) {
                if (e.dead || e.time > Time.time) continue;
                if (e.owner.destroyed) { e.dead = true; continue; }
                if (e.repeat > 0f) e.time += e.repeat; else e.dead = true;
                if (!SendMessage(e.owner, e.method)) Debug.LogError($"Trying to Invoke method: {e.owner.GetType().Name}.{e.method} couldn't be called.");
            }
            invokes.RemoveAll(e => e.dead);
        }

        // ---- queries ----
        internal static IEnumerable<GameObject> SceneObjects(bool includeInactive) =>
            objects.Where(g => !g.destroyed && (includeInactive || g.activeInHierarchy) && !IsPrefabPart(g));
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive) {
            foreach (var g in SceneObjects(includeInactive).ToArray()) {
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
        internal static GameObject FindGameObject(string path) {
            if (string.IsNullOrEmpty(path)) return null;
            bool rooted = path.StartsWith("/");
            var parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            foreach (var g in SceneObjects(false)) {
                var t = g.tr; bool ok = true;
                for (int i = parts.Length - 1; i >= 0; i--) {
                    if (t == null || t.gameObject.name != parts[i]) { ok = false; break; }
                    t = t.parentTr;
                }
                if (ok && (!rooted || t == null)) return g;
            }
            return null;
        }
        internal static int RootIndex(GameObject go) => objects.Where(g => !g.destroyed && g.tr.parentTr == null && g.sceneData == go.sceneData).ToList().IndexOf(go);

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldStays, bool setPose, Vector3 pos, Quaternion rot) {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is GameObject || original is Component) {
                var srcRoot = original as GameObject ?? ((Component)original).gameObject;
                var pairs = new List<(Component src, Component dst)>();
                var copyRoot = CopyTree(srcRoot, map, pairs);
                foreach (var (src, dst) in pairs) CopyFields(src, dst, map, true);
                copyRoot.name = srcRoot.name + "(Clone)";
                copyRoot.sceneData = SceneManager.SceneForNewObjects;
                var t = copyRoot.tr;
                if (parent != null) {
                    var sp = srcRoot.tr;
                    if (worldStays && !setPose) { var wp = sp.position; var wr = sp.rotation; t.parentTr = parent; parent.children.Add(t); t.position = wp; t.rotation = wr; }
                    else { t.parentTr = parent; parent.children.Add(t); }
                } else if (!setPose) {
                    var sp = srcRoot.tr;
                    t.localPosition = sp.position; t.localRotation = sp.rotation;
                }
                if (setPose) { t.position = pos; t.rotation = rot; }
                if (IsLiveActive(copyRoot)) Activate(copyRoot);
                return (Object)map[original];
            }
            var copy = (Object)NewInstance(original.GetType());
            map[original] = copy;
            CopyFields(original, copy, map, true);
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject) { SendMessage(copy, "Awake"); SendMessage(copy, "OnEnable"); }
            return copy;
        }
        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs) {
            var dst = new GameObject(src.name, false) { activeFlag = src.activeFlag, layer = src.layer, tag = src.tag, isStatic = src.isStatic };
            objects.Add(dst);
            dst.hideFlags = src.hideFlags;
            if (src.tr is RectTransform) dst.UseRectTransform();
            dst.tr.CopyLocal(src.tr);
            map[src] = dst; map[src.tr] = dst.tr;
            foreach (var c in src.components) {
                if (c.destroyed || c is Transform) continue;
                var d = CreateRaw(dst, c.GetType());
                // a copy keeps its original's enabled flag, as Unity serializes it
                if (c is Behaviour sb) ((Behaviour)d).enabledFlag = sb.enabledFlag;
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (var ch in src.tr.children) {
                if (ch.destroyed) continue;
                var cc = CopyTree(ch.gameObject, map, pairs);
                cc.tr.parentTr = dst.tr; dst.tr.children.Add(cc.tr);
            }
            return dst;
        }
        static object NewInstance(Type t) {
            if (t.IsValueType) return Activator.CreateInstance(t);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) { try { return ctor.Invoke(null); } catch (TargetInvocationException) { } }
            return RuntimeHelpers.GetUninitializedObject(t);
        }
        static readonly HashSet<Type> coreTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(GameObject), typeof(Transform), typeof(RectTransform), typeof(ScriptableObject), typeof(object) };
        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool stopAtCore) {
            for (var t = src.GetType(); t != null && !(stopAtCore ? coreTypes.Contains(t) : t == typeof(object)); t = t.BaseType) {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    var v = f.GetValue(src);
                    if (v is Delegate || IsUnserializedCollection(v)) continue;
                    try { f.SetValue(dst, CopyValue(v, map)); } catch (FieldAccessException) { }
                }
            }
        }
        static bool IsUnserializedCollection(object v) {
            if (v == null || v is Array || v is string) return false;
            var t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return false;
            return v is IDictionary || (t.Namespace?.StartsWith("System.Collections") ?? false);
        }
        static Delegate RebindDelegate(Delegate d, Dictionary<object, object> map) {
            Delegate result = null;
            foreach (var one in d.GetInvocationList()) {
                var r = one;
                if (one.Target is Object o && map.TryGetValue(o, out var mapped) && !one.Method.IsStatic)
                    try { r = Delegate.CreateDelegate(one.GetType(), mapped, one.Method); } catch (ArgumentException) { }
                result = Delegate.Combine(result, r);
            }
            return result;
        }
        static object CopyValue(object v, Dictionary<object, object> map) {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            var t = v.GetType();
            if (v is Delegate del) return RebindDelegate(del, map);
            if (t.IsPrimitive || t.IsEnum || v is string || v is Type) return v;
            if (t.IsValueType) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a) {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var src = (IList)v;
                var nl = (IList)Activator.CreateInstance(t, src.Count);
                map[v] = nl;
                foreach (var e in src) nl.Add(CopyValue(e, map));
                return nl;
            }
            bool serializableUserClass = (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !(t.Namespace?.StartsWith("System") ?? false) && t.Assembly != typeof(object).Assembly;
            if (serializableUserClass) {
                var n = NewInstance(t);
                map[v] = n;
                CopyFields(v, n, map, false);
                return n;
            }
            return v;
        }
    }
}
