// Stand-in for the Unity engine (UnityEngine): objects, the object tree, components and behaviours.
// Own code, only the members the game and host/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        [NonSerialized] internal readonly int id = ++_nextId;
        [NonSerialized] internal bool destroyed;
        public virtual string name { get; set; }

        public int GetInstanceID() { return id; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>
        /// Deep-copies the hierarchy of a GameObject or of a component's GameObject; the copy is a scene root and
        /// the Awake of its active behaviours runs before this returns.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Cloner.Clone(src, map);
            copy.name = src.name + "(Clone)";
            Engine.Awaken(copy);
            return (T)map[original];
        }

        /// <summary>
        /// The components of type T on active objects, in the order the objects were made.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject go in Engine.objects) {
                if (go.activeInHierarchy) list.AddRange(go.GetComponents<T>());
            }
            return list.ToArray();
        }

        /// <summary>
        /// Destroy works at once here: a destroyed object compares equal to null, and a GameObject
        /// leaves the scene list, as soon as this returns. In Unity, the object lives until the end
        /// of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) {
                go.Kill();
            } else if (obj is Component c) {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            go.transform.root.gameObject.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true, asset, keep;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get {
                if (!active || destroyed) return false;
                Transform p = transform._parent;
                return p == null ? !asset : p.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Turning an object off here only clears the flag, so no OnDisable reaches its behaviours,
        /// unlike in Unity, which calls OnDisable on each active behaviour.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value) Engine.Awaken(this);
        }

        public bool CompareTag(string t) { return tag == t; }

        internal void Attach(Component c)
        {
            c._go = this;
            if (c is Transform && components.Count > 0) components[0] = c; else components.Add(c);
            if (c is MonoBehaviour m) Engine.behaviours.Add(m);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.Become(new RectTransform());
                return transform;
            }
            if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) && !(transform is RectTransform)) {
                transform.Become(new RectTransform());
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour m && !Engine.building && activeInHierarchy) Engine.Awake(m);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) {
                if (c is T t) return t;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components) {
                if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.active) return;
            foreach (Component c in go.components) {
                if (c is T t) list.Add(t);
            }
            foreach (Transform child in go.transform.children) Collect(child.gameObject, list, includeInactive);
        }

        /// <summary>
        /// "A/B/C" finds the active root A, then B/C under it even when inactive; "X" finds an active object.
        /// </summary>
        public static GameObject Find(string path)
        {
            path = path.TrimStart('/');
            int slash = path.IndexOf('/');
            foreach (GameObject go in Engine.objects) {
                if (!go.activeInHierarchy) continue;
                if (slash < 0) {
                    if (go.name == path) return go;
                } else if (go.transform._parent == null && go.name == path.Substring(0, slash)) {
                    Transform t = go.transform.Find(path.Substring(slash + 1));
                    if (t != null) return t.gameObject;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects) {
                if (go.tag == tag && go.activeInHierarchy) return go;
            }
            return null;
        }

        internal void Kill()
        {
            if (destroyed) return;
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Kill();
            Transform p = transform._parent;
            if (p != null && !p.destroyed) p.children.Remove(transform);
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _go;
        public GameObject gameObject { get { return _go; } }
        public Transform transform { get { return _go.transform; } }
        public string tag { get { return _go.tag; } set { _go.tag = value; } }
        public override string name { get { return _go.name; } set { _go.name = value; } }
        public bool CompareTag(string t) { return _go.tag == t; }
        public T GetComponent<T>() { return _go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _go.GetComponent(type); }
        public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool _enabled = true;
        /// <summary>
        /// Setting enabled here only stores the flag, unlike in Unity, which calls OnEnable or
        /// OnDisable when the value changes on an active object.
        /// </summary>
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public bool isActiveAndEnabled { get { return _enabled && !destroyed && _go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine); }
        public void StopAllCoroutines() { Engine.routines.RemoveAll(r => r.owner == this); }
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
        public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => i.owner == this && i.method == methodName); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public void Translate(Vector3 translation) { position += rotation * translation; }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }

        public Transform root { get { return _parent == null ? this : _parent.root; } }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) {
                position = pos;
                rotation = rot;
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        /// <summary>
        /// A child by name or by a path of names, active or not.
        /// </summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/')) {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>
        /// Puts another transform in this one's place (a RectTransform when a UI component is added).
        /// </summary>
        internal void Become(Transform other)
        {
            other.localPosition = localPosition;
            other.localRotation = localRotation;
            other.localScale = localScale;
            other._parent = _parent;
            other.children = children;
            foreach (Transform c in children) c._parent = other;
            if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = other;
            _go.Attach(other);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
    }

    /// <summary>
    /// Instantiate's deep copy: each copied component gets the fields Unity serializes (public or [SerializeField],
    /// every field of engine types); references inside the copied hierarchy point at the copies.
    /// </summary>
    static class Cloner
    {
        static readonly object Skip = new object();

        public static GameObject Clone(GameObject src, Dictionary<object, object> map)
        {
            var pairs = new List<Component>();
            GameObject copy = Structure(src, null, map, pairs);
            foreach (Component c in pairs) CopyFields(c, (Component)map[c], map);
            return copy;
        }

        static GameObject Structure(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            if (src.transform is RectTransform) go.transform.Become(new RectTransform());
            map[src] = go;
            if (parent != null) {
                go.transform._parent = parent;
                parent.children.Add(go.transform);
            }
            foreach (Component c in src.components) {
                Component d = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform)) go.Attach(d);
                map[c] = d;
                pairs.Add(c);
            }
            foreach (Transform child in src.transform.children) Structure(child.gameObject, go.transform, map, pairs);
            return go;
        }

        static bool IsEngine(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
                bool engine = IsEngine(t) || t.IsDefined(typeof(CompilerGeneratedAttribute), false);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly && !engine) continue;
                    if (!engine && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || typeof(Delegate).IsAssignableFrom(f.FieldType))) continue;
                    object v = Copy(f.GetValue(src), map);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object || map.ContainsKey(v)) return map.TryGetValue(v, out object m) ? m : v;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a) {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map), i);
                return r;
            }
            if (v is Delegate d) return Remap(d, map);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var l = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) l.Add(Copy(e, map));
                return l;
            }
            bool closure = t.IsDefined(typeof(CompilerGeneratedAttribute), false);
            if (closure || IsEngine(t) || (t.Attributes & TypeAttributes.Serializable) != 0 && !(t.Namespace ?? "").StartsWith("System")) {
                object r = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = r;
                CopyFields(v, r, map);
                return r;
            }
            return Skip;
        }

        /// <summary>
        /// A listener on a copied component, or a lambda over one, is pointed at the copy.
        /// </summary>
        static Delegate Remap(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList()) {
                object target = part.Target, nt = target;
                if (target is Object || target != null && target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false)) {
                    nt = Copy(target, map);
                }
                result = Delegate.Combine(result, nt == target ? part : Delegate.CreateDelegate(part.GetType(), nt, part.Method));
            }
            return result;
        }
    }
}
