// Stand-in for the Unity engine's object model: objects, game objects, components, transforms and
// behaviours with their life cycle and coroutines. Player.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        string _name;
        public virtual string name { get { return _name; } set { _name = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object && this == (Object)o; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Player.Clone(original, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            // Rotation is ignored, while Unity applies it to the copy.
            return (T)Player.Clone(original, position);
        }
        public static void Destroy(Object obj) { if (obj) Player.doomed.Add(obj); }
        public static void DontDestroyOnLoad(Object obj) {
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.keep = true;
        }
    }

    public sealed class GameObject : Object {
        internal List<Component> comps = new List<Component>();
        internal bool self = true, asset, keep;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name = "New Game Object") {
            this.name = name;
            // Every game object gets a RectTransform here, where Unity gives a plain Transform
            // unless the object is UI.
            transform = new RectTransform { gameObject = this };
            comps.Add(transform);
            Player.objects.Add(this);
        }

        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy {
            get { return self && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            if (self == value) return;
            self = value;
            if (value) Player.Activate(this);
            else Player.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            comps.Add(c);
            if (!Player.building && activeInHierarchy) Player.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return comps.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return comps.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool inactive, List<T> list) {
            if (!inactive && !go.activeInHierarchy) return;
            list.AddRange(go.comps.Where(c => !c.destroyed).OfType<T>());
            foreach (var t in go.transform.children) Collect(t.gameObject, inactive, list);
        }

        public static GameObject Find(string name) {
            return Player.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        // The engine's old shortcut properties.
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
    }

    // World positions are the sum of local positions up the parents; rotation and scale are kept only.
    public class Transform : Component, IEnumerable {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays) {
            var world = position;
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) position = world;
        }
        public Vector3 position {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        /// <summary>
        /// Matches only a direct child's exact name; Unity's Transform.Find also follows
        /// slash-separated paths.
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component {
        internal bool awoken, live, started;
        bool _enabled = true;
        public bool enabled {
            get { return _enabled; }
            set {
                if (_enabled == value) return;
                _enabled = value;
                if (value && awoken && gameObject.activeInHierarchy) Player.Enable(this);
                else if (!value && live) Player.Disable(this);
            }
        }
        public bool isActiveAndEnabled { get { return live && !destroyed; } }
    }

    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(IEnumerator routine) {
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            Player.routines.Add(c);
            c.Run();
            return c;
        }
        public Coroutine StartCoroutine(string methodName) {
            return StartCoroutine((IEnumerator)Player.Method(GetType(), methodName).Invoke(this, null));
        }
        public void StopAllCoroutines() { Player.StopRoutines(this); }
    }

    public class ScriptableObject : Object { }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    // An enumerator that keeps a coroutine waiting while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class AsyncOperation : CustomYieldInstruction {
        /// <summary>
        /// Always done and never waits; Unity's operation reports done only once its work ends.
        /// </summary>
        public bool isDone { get { return true; } }
        public override bool keepWaiting { get { return false; } }
    }

    // One running coroutine: a stack of nested enumerators and what its top one waits for.
    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Coroutine waitFor;
        internal double resumeAt;
        internal int frame;

        internal bool Ready {
            get { return frame < Player.frame && Player.now + 1e-6 >= resumeAt && (waitFor == null || waitFor.done); }
        }

        internal void Run() {
            waitFor = null;
            while (!done && stack.Count > 0) {
                var top = stack.Peek();
                bool more;
                try {
                    more = top.MoveNext();
                } catch (Exception e) {
                    Debug.LogError(e.ToString());
                    Player.errors++;
                    done = true;
                    return;
                }
                if (!more) {
                    stack.Pop();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator) {
                    stack.Push((IEnumerator)y);
                    continue;
                }
                if (y is Coroutine && ((Coroutine)y).done) continue;
                waitFor = y as Coroutine;
                frame = Player.frame;
                resumeAt = y is WaitForSeconds ? Player.now + ((WaitForSeconds)y).seconds : 0;
                return;
            }
            done = true;
            foreach (var c in Player.routines.ToList()) if (c.waitFor == this && !c.done) c.Run();
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    /// <summary>
    /// The header text is dropped; in Unity it labels fields in the Inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menu, int order = 0) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}
