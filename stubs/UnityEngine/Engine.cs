// Stand-in for UnityEngine (the engine): the frame loop, object lifecycle, scenes, physics and mouse
// messages. The player program drives it; nothing here draws anything.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Marks a static method that builds the scene of that name.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class SceneAttribute : Attribute
    {
        public string Name;
        public SceneAttribute(string name) { Name = name; }
    }

    /// <summary>Marks a static method that builds and returns the prefab of that Resources path.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class PrefabAttribute : Attribute
    {
        public string Path;
        public PrefabAttribute(string path) { Path = path; }
    }

    public static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float time; }

        public static TextWriter Output = Console.Out;
        public static bool QuitRequested;
        public static int frame;
        internal static List<GameObject> roots = new List<GameObject>();
        static List<Component> all = new List<Component>();
        static List<Component> pendingWake = new List<Component>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static List<AsyncOperation> loads = new List<AsyncOperation>();
        static Dictionary<string, MethodInfo> scenes = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        static Dictionary<string, MethodInfo> prefabBuilders = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static HashSet<long> overlaps = new HashSet<long>();
        static Collider mouseOver;
        static float fixedAccumulator;
        internal static bool Building, BuildingAsset;

        public static void Print(string line) { Output.WriteLine(line); }

        /// <summary>Finds the scene and prefab builders of the game's assembly.</summary>
        public static void Boot(Assembly game)
        {
            foreach (var t in game.GetTypes())
                foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var s = m.GetCustomAttribute<SceneAttribute>();
                    if (s != null) scenes[s.Name] = m;
                    var p = m.GetCustomAttribute<PrefabAttribute>();
                    if (p != null) prefabBuilders[p.Path] = m;
                }
        }

        /// <summary>Destroys everything and sets time, input and screen back to a fresh start.</summary>
        public static void Reset()
        {
            foreach (var g in roots.ToList()) DestroyNow(g);
            roots.Clear(); all.Clear(); pendingWake.Clear(); coroutines.Clear(); invokes.Clear();
            destroys.Clear(); loads.Clear(); prefabs.Clear(); overlaps.Clear();
            mouseOver = null; fixedAccumulator = 0; frame = 0; QuitRequested = false;
            Time.Reset(); Input.Reset(); Screen.Reset(); Application.loadedLevelName = "";
            DG.Tweening.DOTween.Clear();
        }

        internal static IEnumerable<Component> AllComponents() { return all.Where(c => !c.destroyed && !c.go.isAsset); }

        // ---- building and lifecycle ----

        public static void LoadScene(string name, bool additive)
        {
            MethodInfo builder;
            if (!scenes.TryGetValue(name, out builder)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
            if (!additive)
            {
                foreach (var g in roots.ToList()) if (!g.keep) DestroyNow(g);
                Application.loadedLevelName = name;
            }
            Print("scene: " + name);
            Building = true;
            try { builder.Invoke(null, null); }
            finally { Building = false; }
            var wake = pendingWake.ToList();
            pendingWake.Clear();
            WakeAll(wake);
        }

        /// <summary>Wakes, in order, the components that are still asleep and on active objects.</summary>
        static void WakeAll(List<Component> components)
        {
            foreach (var c in components)
                if (!c.awoken && !c.destroyed && c.go.activeInHierarchy) Wake(c);
        }

        internal static GameObject Prefab(string path)
        {
            GameObject p;
            if (prefabs.TryGetValue(path, out p)) return p;
            MethodInfo m;
            if (!prefabBuilders.TryGetValue(path, out m)) return null;
            p = Asset(() => (GameObject)m.Invoke(null, null));
            prefabs[path] = p;
            return p;
        }

        /// <summary>Builds an asset, such as a pool's prefab: its components never wake.</summary>
        public static GameObject Asset(Func<GameObject> build)
        {
            bool was = BuildingAsset;
            BuildingAsset = true;
            try { return build(); }
            finally { BuildingAsset = was; }
        }

        internal static void Added(Component c)
        {
            all.Add(c);
            if (c.go.isAsset) return;
            // While a scene or clone is being built, Awake and OnEnable wait until the build ends;
            // Unity's AddComponent and Instantiate run them before they return.
            if (Building) pendingWake.Add(c);
            else if (c.go.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            c.awoken = true;
            Call(c, "Awake", null);
            if (c.IsEnabled && !c.destroyed && c.go.activeInHierarchy) Enable(c);
        }

        internal static void Enable(Component c) { Call(c, "OnEnable", null); }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (g.isAsset || Building) return;
            foreach (var o in Affected(g).ToList())
            {
                foreach (var c in o.components.ToList())
                {
                    if (c.destroyed) continue;
                    if (nowActive)
                    {
                        if (!o.activeInHierarchy) continue;
                        if (!c.awoken) Wake(c);
                        else if (c.IsEnabled) Enable(c);
                    }
                    else if (c.awoken)
                    {
                        if (c.IsEnabled) Call(c, "OnDisable", null);
                        if (c is MonoBehaviour mb) StopCoroutines(mb, r => true);
                    }
                }
            }
        }

        /// <summary>The object and the descendants whose own active flags let the change reach them.</summary>
        static IEnumerable<GameObject> Affected(GameObject g)
        {
            yield return g;
            foreach (var ch in g.transform.children.ToList())
                if (ch.go.activeSelfValue)
                    foreach (var o in Affected(ch.go)) yield return o;
        }

        internal static bool Runs(Component c) { return !c.destroyed && c.awoken && c.IsEnabled && c.go.activeInHierarchy && !c.go.isAsset; }

        // ---- reflection calls ----

        internal static MethodInfo FindMethod(Type t, string name, int argCount)
        {
            string key = t.FullName + "|" + name + "|" + argCount;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (var tt = t; tt != null && m == null; tt = tt.BaseType)
                m = tt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                      .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
            methods[key] = m;
            return m;
        }

        /// <summary>Calls a method by name, with the argument where it takes one, or with none.</summary>
        internal static bool Call(Component c, string name, object arg)
        {
            MethodInfo m = null;
            if (arg != null)
            {
                m = FindMethod(c.GetType(), name, 1);
                if (m != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) m = null;
            }
            object[] args = null;
            if (m != null) args = new[] { arg };
            else
            {
                m = FindMethod(c.GetType(), name, 0);
                if (m == null && arg == null)
                {
                    m = FindMethod(c.GetType(), name, 1);
                    if (m != null) args = new object[] { null };
                }
            }
            if (m == null) return false;
            try
            {
                var r = m.Invoke(c, args);
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException); }
            return true;
        }

        static void Report(Exception ex)
        {
            Print(ex.GetType().Name + ": " + ex.Message);
            if (Environment.GetEnvironmentVariable("GAME_TRACE") != null) Print(ex.StackTrace);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, methodName = name };
            co.stack.Push(routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static bool Ready(Coroutine co)
        {
            var w = co.waitFor;
            if (w == null) return frame > co.frame;
            if (w is WaitForSeconds) return Time.time >= co.resumeTime;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Coroutine other) return other.done;
            return frame > co.frame;
        }

        static void Step(Coroutine co)
        {
            try
            {
                while (co.stack.Count > 0)
                {
                    var e = co.stack.Peek();
                    if (!e.MoveNext()) { co.stack.Pop(); continue; }
                    var y = e.Current;
                    if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                    co.waitFor = y;
                    co.frame = frame;
                    if (y is WaitForSeconds ws) co.resumeTime = Time.time + ws.seconds;
                    return;
                }
            }
            catch (Exception ex) { Report(ex); }
            co.done = true;
        }

        // ---- destroy and instantiate ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null) return;
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy && !g.isAsset) ActiveChanged(g, false);
                foreach (var o in g.Subtree(true).ToList())
                {
                    foreach (var c in o.components) { if (c.awoken) Call(c, "OnDestroy", null); c.destroyed = true; }
                    o.destroyed = true;
                    if (o.transform.parentValue == null) roots.Remove(o);
                }
                if (g.transform.parentValue != null) g.transform.parentValue.children.Remove(g.transform);
            }
            else if (obj is Component c)
            {
                // Destroying a single component calls only OnDisable here; Unity also calls
                // OnDestroy on it when it was awake.
                if (c is Behaviour b && b.enabled && c.awoken && c.go.activeInHierarchy) Call(c, "OnDisable", null);
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
            coroutines.RemoveAll(co => co.owner.destroyed);
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool building = Building;
            Building = true;
            GameObject copy;
            try
            {
                copy = CopyTree(src, map);
                copy.transform.localPosition = src.transform.position;
                copy.transform.localRotation = src.transform.rotation;
                copy.transform.localScale = src.transform.lossyScale;
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
                copy.name = src.name + "(Clone)";
                foreach (var kv in map)
                    if (kv.Key is Component sc) Serialization.Copy(sc, (Component)kv.Value, map);
            }
            finally { Building = building; }
            var wake = map.Values.OfType<Component>().OrderBy(c => c.id).ToList();
            if (Building) pendingWake.AddRange(wake);
            else WakeAll(wake);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeSelfValue = src.activeSelfValue };
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.CopyFrom(src.transform);
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(g);
                g.components.Add(n);
                map[c] = n;
                all.Add(n);
            }
            foreach (var ch in src.transform.children)
            {
                var cg = CopyTree(ch.gameObject, map);
                cg.transform.SetParent(g.transform, false);
            }
            return g;
        }

        // ---- scenes ----

        internal static AsyncOperation QueueLoad(string name, bool additive)
        {
            var op = new AsyncOperation { scene = name, additive = additive, allowFrame = frame };
            loads.Add(op);
            return op;
        }

        // ---- the frame ----

        /// <summary>True when the next frame runs exactly one fixed step.</summary>
        public static bool NextFrameHasOneFixedStep()
        {
            float acc = fixedAccumulator + Time.NextDelta + 1e-6f;
            return acc >= Time.fixedDeltaTime && acc < 2 * Time.fixedDeltaTime;
        }

        public static void Frame()
        {
            frame++;
            Time.Advance();
            Input.BeginFrame();
            foreach (var op in loads.ToList())
                if (op.allowSceneActivation && op.allowFrame < frame)
                {
                    loads.Remove(op);
                    LoadScene(op.scene, op.additive);
                    op.isDone = true;
                }
            for (int guard = 0; guard < 10; guard++)
            {
                var starting = all.Where(c => !c.started && Runs(c)).ToList();
                if (starting.Count == 0) break;
                foreach (var c in starting) if (!c.started && Runs(c)) { c.started = true; Call(c, "Start", null); }
            }
            fixedAccumulator += Time.deltaTime;
            // Fixed steps per frame have no cap here, unlike Unity, which limits the catch-up by
            // Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Each("FixedUpdate");
                Physics();
                Time.inFixedStep = false;
            }
            MouseMessages();
            Each("Update");
            foreach (var co in coroutines.ToList())
                if (!co.done && Ready(co) && !co.owner.destroyed) { Step(co); if (co.done) coroutines.Remove(co); }
            foreach (var inv in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
            {
                invokes.Remove(inv);
                if (!inv.owner.destroyed) Call(inv.owner, inv.method, null);
            }
            DG.Tweening.DOTween.Tick(Time.deltaTime);
            Each("LateUpdate");
            foreach (var d in destroys.Where(d => d.Value <= Time.time + 1e-6f).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            all.RemoveAll(c => c.destroyed);
        }

        static void Each(string method)
        {
            foreach (var c in all.ToList())
                if (c.started && Runs(c) && FindMethod(c.GetType(), method, 0) != null) Call(c, method, null);
        }

        // ---- physics ----

        static readonly string[] triggerMessages = { "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit" };

        static bool HandlesTriggers(GameObject g)
        {
            return g.components.Any(c => c is MonoBehaviour && FindMethod(c.GetType(), "OnTriggerEnter", 1) != null);
        }

        static List<BoxCollider> LiveColliders()
        {
            return all.OfType<BoxCollider>().Where(b => !b.destroyed && b.enabled && !b.go.isAsset && b.go.activeInHierarchy).ToList();
        }

        static bool IsAncestor(Transform a, Transform b)
        {
            for (var t = b.parentValue; t != null; t = t.parentValue) if (t == (object)a) return true;
            return false;
        }

        static void Physics()
        {
            // Only box colliders take part, as axis-aligned boxes that ignore rotation; a pair is
            // tested only when one side has an OnTriggerEnter method, and trigger messages go out
            // with no need for isTrigger or a Rigidbody, unlike Unity.
            var cols = LiveColliders();
            var handlers = cols.Where(c => HandlesTriggers(c.go)).ToList();
            var bounds = cols.ToDictionary(c => c, c => { Vector3 mn, mx; c.Bounds(out mn, out mx); return new[] { mn, mx }; });
            var now = new HashSet<long>();
            var events = new List<Tuple<int, BoxCollider, BoxCollider>>();
            foreach (var a in handlers)
                foreach (var b in cols)
                {
                    if (a == (object)b || a.go == (object)b.go) continue;
                    bool bHandles = handlers.Contains(b);
                    if (bHandles && b.id < a.id) continue;
                    if (IsAncestor(a.transform, b.transform) || IsAncestor(b.transform, a.transform)) continue;
                    long key = Math.Min(a.id, b.id) * 100000000L + Math.Max(a.id, b.id);
                    var ba = bounds[a]; var bb = bounds[b];
                    bool hit = ba[0].x < bb[1].x && ba[1].x > bb[0].x && ba[0].y < bb[1].y && ba[1].y > bb[0].y && ba[0].z < bb[1].z && ba[1].z > bb[0].z;
                    if (hit) { now.Add(key); events.Add(Tuple.Create(overlaps.Contains(key) ? 1 : 0, a, b)); }
                    else if (overlaps.Contains(key)) events.Add(Tuple.Create(2, a, b));
                }
            overlaps = now;
            foreach (var e in events)
            {
                e.Item2.go.SendMessage(triggerMessages[e.Item1], e.Item3);
                e.Item3.go.SendMessage(triggerMessages[e.Item1], e.Item2);
            }
        }

        /// <summary>The frontmost enabled collider under a screen point (smallest front z).</summary>
        public static BoxCollider ColliderAt(Vector3 screenPoint)
        {
            var cam = Camera.main;
            if (cam == null) return null;
            var p = cam.ScreenToWorldPoint(screenPoint);
            BoxCollider best = null;
            float bestZ = float.MaxValue;
            foreach (var c in LiveColliders())
            {
                Vector3 mn, mx;
                c.Bounds(out mn, out mx);
                // No ray is cast as in Unity: any box whose x and y range holds the point counts,
                // whatever the camera's depth.
                if (p.x >= mn.x && p.x <= mx.x && p.y >= mn.y && p.y <= mx.y && mn.z < bestZ) { best = c; bestZ = mn.z; }
            }
            return best;
        }

        static void MouseMessages()
        {
            var c = ColliderAt(Input.mousePosition);
            if (c != mouseOver)
            {
                if (mouseOver) mouseOver.go.SendMessage("OnMouseExit");
                mouseOver = c;
                if (c) c.go.SendMessage("OnMouseEnter");
            }
            if (c) c.go.SendMessage("OnMouseOver");
        }

        // ---- finding objects ----

        static IEnumerable<GameObject> Hierarchy()
        {
            return roots.ToList().SelectMany(r => r.Subtree(false));
        }

        /// <summary>An object by name or by a path of names joined by '/', with '#2' for the second match.</summary>
        public static GameObject FindObject(string spec)
        {
            int nth = 1;
            int hash = spec.LastIndexOf('#');
            if (hash > 0 && int.TryParse(spec.Substring(hash + 1), out nth)) spec = spec.Substring(0, hash); else nth = 1;
            var parts = spec.Split('/');
            foreach (var g in Hierarchy())
            {
                if (g.name != parts[parts.Length - 1]) continue;
                var t = g.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parentValue;
                    ok = t != null && t.go.name == parts[i];
                }
                if (ok && --nth == 0) return g;
            }
            return null;
        }

        /// <summary>The screen point of an object: its collider's centre, or its position.</summary>
        public static Vector3 ScreenPointOf(GameObject g)
        {
            var box = g.GetComponent<BoxCollider>();
            Vector3 p = g.transform.position;
            if (box != null) { Vector3 mn, mx; box.Bounds(out mn, out mx); p = (mn + mx) / 2; }
            var cam = Camera.main;
            return cam != null ? cam.WorldToScreenPoint(p) : new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, 0);
        }

        // ---- the screen ----

        static bool Visible(GameObject g)
        {
            var r = g.GetComponent<Renderer>();
            if ((r == null || !r.enabled) && g.GetComponent<UI.InputField>() == null) return false;
            var s = g.transform.lossyScale;
            if (Math.Abs(s.x) < 1e-4 || Math.Abs(s.y) < 1e-4) return false;
            if ((g.transform.rotation * Vector3.forward).z <= 1e-3) return false;
            var sr = g.GetComponent<SpriteRenderer>();
            if (sr != null && sr.color.a <= 0.001f) return false;
            var sp = g.GetComponent<tk2dBaseSprite>();
            if (sp != null && sp.color.a <= 0.001f) return false;
            var tm = g.GetComponent<TMPro.TextMeshPro>();
            if (tm != null && tm.Alpha <= 0.001f) return false;
            return true;
        }

        /// <summary>The visible objects, top to bottom and left to right.</summary>
        public static List<string> ScreenLines()
        {
            var lines = new List<string> { "screen: " + Application.loadedLevelName };
            var shown = Hierarchy().Where(Visible).Select(g => new { g, p = g.transform.position })
                .OrderByDescending(x => Math.Round(x.p.y)).ThenBy(x => x.p.x).ThenBy(x => x.g.id).ToList();
            foreach (var x in shown)
            {
                string text = x.g.GetComponent<TMPro.TextMeshPro>()?.VisibleText ?? x.g.GetComponent<UI.InputField>()?.text
                    ?? x.g.GetComponent<tk2dBaseSprite>()?.CurrentSprite.name ?? x.g.GetComponent<SpriteRenderer>()?.sprite?.name;
                string line = "  " + x.g.name + (string.IsNullOrEmpty(text) ? "" : ": " + text);
                var item = x.g.GetComponent<tk2dUIItem>();
                if (item != null && item.TakesClicks) line += " [click]";
                lines.Add(line);
            }
            return lines;
        }
    }
}
