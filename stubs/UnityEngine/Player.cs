// Stand-in for the engine's player loop, and the host API that the example and the tests drive:
// scene builders, frames, typed input and the screen as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {
    // Anything that shows a line on the text screen (Text, Image, the web view); null shows nothing.
    public interface IScreenLine {
        string ScreenLine { get; }
    }

    public static class Player {
        public static float deltaTime = 0.05f;
        public static Action<string> Print = Console.WriteLine;
        public static bool quit;
        public static int errors;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<Object> doomed = new List<Object>();
        internal static string nextLevel;
        internal static bool building;
        internal static int frame;
        internal static double now;
        static bool _loaded, _closed;
        static Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        public static void Register(string scene, Action builder) { _scenes[scene] = builder; }

        // A prefab is a built tree kept out of the scene; only its clones live.
        public static void Prefab(GameObject go) {
            go.asset = true;
            foreach (Transform t in go.transform) Prefab(t.gameObject);
        }

        // Loads the scene and runs its first frame.
        public static void Load(string scene) {
            nextLevel = scene;
            EndFrame();
            Settle();
        }

        public static void Step(int frames = 1) {
            for (int i = 0; i < frames && !quit; i++) Frame();
            Settle();
        }

        public static void Wait(float seconds) { Step((int)Math.Ceiling(seconds / deltaTime - 1e-4)); }

        public static bool Click(string name) {
            var go = Find(name);
            if (go == null || go.GetComponentsInParents<CanvasGroup>().Any(g => !g.interactable)) return false;
            Input.Press(true);
            Frame(() => {
                for (var t = go.transform; t != null; t = t.parent) {
                    var button = t.GetComponent<Button>();
                    var handlers = t.gameObject.comps.OfType<IPointerClickHandler>().Where(h => ((Behaviour)h).isActiveAndEnabled).ToList();
                    if (button != null && button.isActiveAndEnabled && button.interactable) button.onClick.Invoke();
                    foreach (var h in handlers) h.OnPointerClick(new PointerEventData());
                    if (button != null || handlers.Count > 0) break;
                }
            });
            Settle();
            return true;
        }

        public static void Tap() {
            Input.Press(false);
            Step();
        }

        public static void Touch() {
            Input.touches.Add(new Touch { phase = TouchPhase.Began });
            Step();
        }

        public static void Key(KeyCode key) {
            Input.keys.Add(key);
            Step();
        }

        // Closes the game as the engine does: OnApplicationQuit to every live behaviour, then every
        // object destroyed, the loaded scene's before the ones kept across scenes.
        public static void Close() {
            if (_closed) return;
            _closed = true;
            foreach (var b in objects.SelectMany(o => o.comps).OfType<Behaviour>().Where(b => b.live).ToList()) Call(b, "OnApplicationQuit");
            foreach (var go in objects.Where(o => o.transform.parent == null).OrderBy(o => o.keep).ToList()) Kill(go);
        }

        public static GameObject Find(string name) { return GameObject.Find(name); }

        public static List<string> Screen() {
            var lines = new List<string>();
            foreach (var go in objects.ToList()) {
                if (!go.activeInHierarchy || go.GetComponentsInParents<CanvasGroup>().Any(g => g.alpha <= 0f)) continue;
                foreach (var s in go.comps.OfType<IScreenLine>()) {
                    if (((Behaviour)s).enabled && s.ScreenLine != null) lines.Add(s.ScreenLine);
                }
            }
            return lines;
        }

        public static void Reset() {
            Close();
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            nextLevel = null;
            quit = _loaded = _closed = false;
            errors = 0;
            Input.Clear();
        }

        static IEnumerable<T> GetComponentsInParents<T>(this GameObject go) {
            for (var t = go.transform; t != null; t = t.parent) {
                var c = t.GetComponent<T>();
                if (c != null) yield return c;
            }
        }

        // A level loaded at the end of a frame is drawn only after the next frame has run its Start.
        static void Settle() {
            while (_loaded && !quit) Frame();
        }

        // One frame: Start, the event system's clicks, Update, coroutines, LateUpdate, then the
        // destroys and the level load that the frame asked for; a quit closes the game after it.
        static void Frame(Action events = null) {
            _loaded = false;
            frame++;
            now += deltaTime;
            var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.comps).OfType<Behaviour>().Where(b => b.live).ToList();
            foreach (var b in live) {
                if (b.live && !b.started) {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            if (events != null) events();
            foreach (var b in live) if (b.live && b.started) Call(b, "Update");
            foreach (var c in routines.ToList()) {
                if (!c.done && c.owner && c.owner.gameObject.activeInHierarchy && c.Ready) c.Run();
            }
            routines.RemoveAll(c => c.done || !c.owner);
            foreach (var b in live) if (b.live && b.started) Call(b, "LateUpdate");
            EndFrame();
            Input.Clear();
            if (quit) Close();
        }

        static void EndFrame() {
            while (doomed.Count > 0) {
                var list = doomed.ToList();
                doomed.Clear();
                foreach (var o in list) {
                    if (o is GameObject) Kill((GameObject)o);
                    else if (o) Kill((Component)o);
                }
            }
            if (nextLevel == null) return;
            string level = nextLevel;
            nextLevel = null;
            _loaded = true;
            foreach (var go in objects.Where(o => o.transform.parent == null && !o.keep).ToList()) Kill(go);
            Application.loadedLevelName = level;
            Print("level: " + level);
            Action build;
            if (!_scenes.TryGetValue(level, out build)) return;
            int first = objects.Count;
            building = true;
            try {
                build();
            } finally {
                building = false;
            }
            foreach (var go in objects.Skip(first).Where(o => o.transform.parent == null).ToList()) Activate(go);
        }

        static void Kill(GameObject go) {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Deactivate(go);
            foreach (var t in go.transform.children.ToList()) Kill(t.gameObject);
            foreach (var c in go.comps.ToList()) Kill(c);
            go.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            objects.Remove(go);
        }

        static void Kill(Component c) {
            var b = c as Behaviour;
            if (b != null) {
                if (b.live) Disable(b);
                StopRoutines(b);
                if (b.awoken) Call(b, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.comps.Remove(c);
        }

        internal static void Activate(GameObject go) {
            if (building || !go.activeInHierarchy) return;
            foreach (var c in go.comps.ToList()) {
                if (go.activeInHierarchy) Wake(c);
            }
            foreach (var t in go.transform.children.ToList()) Activate(t.gameObject);
        }

        internal static void Wake(Component c) {
            var b = c as Behaviour;
            if (b == null || b.destroyed) return;
            if (!b.awoken) {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.live && b.gameObject.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b) {
            b.live = true;
            Call(b, "OnEnable");
        }

        internal static void Disable(Behaviour b) {
            b.live = false;
            Call(b, "OnDisable");
        }

        internal static void Deactivate(GameObject go) {
            foreach (var b in go.comps.OfType<Behaviour>().ToList()) {
                if (b.live) Disable(b);
                StopRoutines(b);
            }
            foreach (var t in go.transform.children.ToList()) Deactivate(t.gameObject);
        }

        internal static void StopRoutines(Behaviour b) {
            foreach (var c in routines) if (c.owner == b) c.done = true;
        }

        internal static MethodInfo Method(Type type, string name) {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (!_methods.TryGetValue(key, out m)) {
                for (var t = type; m == null && t != null; t = t.BaseType) {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                _methods[key] = m;
            }
            return m;
        }

        static void Call(Behaviour b, string name) {
            var m = Method(b.GetType(), name);
            if (m == null) return;
            try {
                // Any message returning an IEnumerator is started as a coroutine here, Awake,
                // OnEnable and Update included. Unity runs only some messages that way, Start
                // among them, and does not allow Update to be one.
                var r = m.Invoke(b, null) as IEnumerator;
                if (r != null) ((MonoBehaviour)b).StartCoroutine(r);
            } catch (TargetInvocationException e) {
                Debug.LogError(e.InnerException.ToString());
                errors++;
            }
        }

        // Copies a whole object tree: components and their fields, with references into the tree
        // pointed at the copies.
        internal static Object Clone(Object original, Vector3? position) {
            var root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            var copy = CloneTree(root, map);
            copy.name = root.name + "(Clone)";
            copy.self = root.self;
            if (position.HasValue) copy.transform.position = position.Value;
            foreach (var pair in map.ToList()) {
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            Activate(copy);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject go, Dictionary<object, object> map) {
            var copy = new GameObject(go.name) { self = go.self };
            map[go] = copy;
            map[go.transform] = copy.transform;
            foreach (var c in go.comps.Skip(1)) {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.comps.Add(cc);
                map[c] = cc;
            }
            foreach (var t in go.transform.children) CloneTree(t.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map) {
            for (var t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType) {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (t == typeof(Transform) && (f.Name == "_parent" || f.Name == "children")) continue;
                    // Every instance field is copied here, private and non-serialized ones and
                    // delegates too. Unity's Instantiate copies only serialized fields and leaves
                    // the rest at their initial values.
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object v, Dictionary<object, object> map) {
            object m;
            if (v == null) return null;
            if (map.TryGetValue(v, out m)) return m;
            var d = v as Delegate;
            if (d != null && d.Target != null && map.ContainsKey(d.Target)) return Delegate.CreateDelegate(d.GetType(), map[d.Target], d.Method);
            var e = v as Events.UnityEvent;
            if (e != null) {
                var ce = (Events.UnityEvent)Activator.CreateInstance(e.GetType());
                // Listeners added in code are carried into the clone's event here. Unity's
                // Instantiate keeps only the persistent listeners set in the inspector.
                foreach (var a in e.calls) ce.AddListener((Events.UnityAction)Remap(a, map));
                return ce;
            }
            var arr = v as Array;
            if (arr != null && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType())) {
                var ca = (Array)arr.Clone();
                for (int i = 0; i < ca.Length; i++) ca.SetValue(Remap(ca.GetValue(i), map), i);
                return ca;
            }
            return v;
        }
    }
}
