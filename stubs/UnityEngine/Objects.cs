// Stand-in for the Unity engine (UnityEngine): objects, components, transforms and MonoBehaviour messages,
// only the members the game calls. Written from the game's calls; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int NextId;
        internal int Id = ++NextId;
        internal void NewId() => Id = ++NextId;
        internal bool Destroyed;
        string ownName = "";
        public virtual string name { get => ownName; set => ownName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.Destroyed, bn = b is null || b.Destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && Destroyed;
        public override int GetHashCode() => Id;
        public override string ToString() => name + " (" + GetType().Name + ")";

        // Takes effect at the end of the frame.
        public static void Destroy(Object o)
        {
            if (!(o is null) && !o.Destroyed) Host.PendingDestroy.Add(o);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            // In Unity, DontDestroyOnLoad only works on a root object and warns for a child. Here
            // a child or a component marks its whole root hierarchy as persistent.
            if (go != null) go.transform.root.gameObject.Persistent = true;
        }

        // Copies the hierarchy and its components; references inside the copy point into the copy.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var made = new List<Component>();
            GameObject copy = CopyTree(source, map, made);
            foreach (Component c in made)
                for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) is Object v && map.TryGetValue(v, out Object to))
                            f.SetValue(c, to);
            copy.transform.SetParent(parent, false);
            return original is GameObject ? copy as T : (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<Component> made)
        {
            // The copy keeps the source's name as it is, while Unity's Instantiate adds "(Clone)"
            // to the name of the top object.
            var go = new GameObject(src.name, src.transform.MemberwiseCopy());
            go.tag = src.tag;
            go.ActiveSelf = src.ActiveSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.Components.Skip(1))
            {
                Component k = c.Copy();
                map[c] = k;
                made.Add(k);
                go.Attach(k);
            }
            foreach (Transform child in src.transform.Children)
            {
                Transform t = CopyTree(child.gameObject, map, made).transform;
                t.Parent = go.transform;
                go.transform.Children.Add(t);
            }
            return go;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool ActiveSelf = true;
        internal bool Persistent;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components) : this(name, new Transform())
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, Transform tr)
        {
            this.name = name;
            transform = tr;
            Attach(tr);
            Host.Objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => ActiveSelf;
        public bool activeInHierarchy => ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (ActiveSelf == value) return;
            ActiveSelf = value;
            if (value) Host.Wake(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            Components.Add(c);
            if (c is MonoBehaviour b) Host.Behaviours.Add(b);
            Host.AllComponents.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) SwapTransform(new RectTransform());
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour b && activeInHierarchy) Host.Wake(b);
            return c;
        }

        void SwapTransform(Transform next)
        {
            Transform old = transform;
            next.CopyPlacement(old);
            Transform parent = old.parent;
            if (parent != null) parent.Children[parent.Children.IndexOf(old)] = next;
            next.Parent = parent;
            foreach (Transform child in old.Children) { child.Parent = next; next.Children.Add(child); }
            Components[0] = next;
            next.gameObject = this;
            old.Destroyed = true;
            transform = next;
            Host.AllComponents.Add(next);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in Components) if (c is T t && !c.Destroyed) return t;
            return default;
        }

        /// <summary>
        /// In Unity, this overload leaves out inactive objects. Here Collect walks every child
        /// whatever its active state, and keeps disabled behaviours too.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> list)
        {
            foreach (Component c in go.Components) if (c is T t && !c.Destroyed) list.Add(t);
            foreach (Transform child in go.transform.Children) Collect(child.gameObject, list);
        }

        // Active objects only; a name with '/' is a path from a root.
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                GameObject go = Host.Find(name.TrimStart('/'));
                return go != null && go.activeInHierarchy ? go : null;
            }
            return Host.Objects.FirstOrDefault(o => !o.Destroyed && o.name == name && o.activeInHierarchy);
        }

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Host.Objects.FirstOrDefault(o => !o.Destroyed && o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual Component Copy()
        {
            var c = (Component)MemberwiseClone();
            c.NewId();
            return c;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled here only changes the flag; Unity would also send OnEnable or OnDisable.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class Coroutine
    {
        internal IEnumerator Routine;
        internal MonoBehaviour Owner;
        internal float ResumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken, Started;

        internal override Component Copy()
        {
            var c = (MonoBehaviour)base.Copy();
            c.Awoken = c.Started = false;
            return c;
        }

        // Runs at once up to its first yield, then after each frame's Updates.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { Routine = routine, Owner = this };
            if (Host.Step(co)) Host.Coroutines.Add(co);
            return co;
        }
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform Parent;
        internal List<Transform> Children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        /// <summary>
        /// Rotation here is one angle about z, where Unity keeps a full 3D rotation. eulerAngles
        /// always reads 0 for x and y, and its setter ignores them.
        /// </summary>
        float angle;

        internal Transform MemberwiseCopy()
        {
            var t = (Transform)MemberwiseClone();
            t.Parent = null;
            t.Children = new List<Transform>();
            t.NewId();
            return t;
        }
        internal void CopyPlacement(Transform o) { localPosition = o.localPosition; localScale = o.localScale; angle = o.angle; }

        float WorldAngle => angle + (Parent == null ? 0 : Parent.WorldAngle);
        static Vector3 Rotate(Vector3 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
        public Vector3 lossyScale
        {
            get
            {
                if (Parent == null) return localScale;
                Vector3 p = Parent.lossyScale;
                return new Vector3(localScale.x * p.x, localScale.y * p.y, localScale.z * p.z);
            }
        }
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            return position + Rotate(new Vector3(p.x * s.x, p.y * s.y, p.z * s.z), WorldAngle);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, v = Rotate(p - position, -WorldAngle);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public Vector3 position
        {
            get => Parent == null ? localPosition : Parent.TransformPoint(localPosition);
            set => localPosition = Parent == null ? value : Parent.InverseTransformPoint(value);
        }
        static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
        public Vector3 eulerAngles
        {
            get => new Vector3(0, 0, Wrap(WorldAngle));
            set => angle = value.z - (Parent == null ? 0 : Parent.WorldAngle);
        }
        public Vector3 up
        {
            get => Rotate(Vector3.up, WorldAngle);
            set => eulerAngles = new Vector3(0, 0, Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg);
        }
        public Vector3 right => Rotate(Vector3.right, WorldAngle);

        public Transform parent { get => Parent; set => SetParent(value, true); }
        public Transform root => Parent == null ? this : Parent.root;
        public int childCount => Children.Count;
        public Transform GetChild(int index) => Children[index];

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            float world = WorldAngle;
            Parent?.Children.Remove(this);
            Parent = p;
            p?.Children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                eulerAngles = new Vector3(0, 0, world);
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            if (gameObject.activeInHierarchy) Host.Wake(gameObject);
        }

        // A child's name, or a path of names; inactive children too.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.Children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void Translate(Vector3 v, Space space = Space.Self) =>
            position += space == Space.World ? v : Rotate(v, WorldAngle);

        public IEnumerator GetEnumerator() => Children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// anchoredPosition here is simply localPosition's x and y. rect is centred on the origin
        /// with sizeDelta as its size. Unity measures both against the anchors and pivot, so
        /// stretched anchors change them there but not here.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class Sprite : Object { }
}
