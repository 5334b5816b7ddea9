// Stands in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, Transform,
// RectTransform): a plain hierarchy with Unity's null for destroyed objects; the lifecycle lives in EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) { EngineLoop.Destroy(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // Unity accepts only root objects or components on them and warns otherwise; here any
            // object marks the root of its hierarchy to be kept.
            go.transform.root.gameObject.keep = true;
        }
        public static Object Instantiate(Object original) { return Views.Instantiate(original); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool live, keep, m_Active = true;
        internal System.Text.Json.JsonElement? spec;   // the view it was built from, for Instantiate
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components)
                AddComponent(t);
        }
        internal GameObject(string name, bool live)
        {
            this.name = name;
            // Unity gives most objects a plain Transform; here every object, UI or not, gets a
            // RectTransform.
            transform = new RectTransform();
            Attach(transform);
            if (live)
            {
                this.live = true;
                EngineLoop.rootList.Add(this);
            }
        }

        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy { get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (m_Active == value)
                return;
            bool before = activeInHierarchy;
            m_Active = value;
            if (live && before != activeInHierarchy)
                EngineLoop.Propagate(this, !before);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray(); }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        internal Component GetComponent(Type t) { return components.Find(c => t.IsInstanceOfType(c)); }
        internal Component GetComponentInChildren(Type t, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return null;
            Component found = GetComponent(t);
            for (int i = 0; found == null && i < transform.childCount; i++)
                found = transform.GetChild(i).gameObject.GetComponentInChildren(t, includeInactive);
            return found;
        }

        /// <summary>Adds a component; on a live, active object it gets Awake and OnEnable at once, as in Unity.</summary>
        internal Component AddComponent(Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t))
                return transform;
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null)
                    AddComponent(r.type);
            Component c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            if (live && activeInHierarchy && c is MonoBehaviour mb)
                EngineLoop.Activate(mb);
            return c;
        }
        void Attach(Component c)
        {
            c.m_GameObject = this;
            components.Add(c);
            c.Attached();
        }

        /// <summary>The first active object with the tag, among the live ones.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that no object defines simply gives null in this stub, whereas Unity throws
            // for a tag that is not defined.
            foreach (GameObject root in EngineLoop.roots)
            {
                GameObject found = FindTag(root, tag);
                if (found != null)
                    return found;
            }
            return null;
        }
        static GameObject FindTag(GameObject go, string tag)
        {
            if (!go.m_Active)
                return null;
            if (go.tag == tag)
                return go;
            foreach (Transform child in go.transform.children)
            {
                GameObject found = FindTag(child.gameObject, tag);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)m_GameObject.GetComponentInChildren(typeof(T), includeInactive); }
        internal virtual void Attached() { }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && gameObject.live && gameObject.activeInHierarchy)
                {
                    if (value)
                        EngineLoop.Activate(mb);
                    else
                        EngineLoop.Disable(mb);
                }
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && gameObject.live && gameObject.activeInHierarchy; } }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }
        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        internal Vector3 m_LocalPosition, m_LocalScale = Vector3.one;
        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 position
        {
            // Sums parent positions only: unlike Unity, a parent's rotation and scale affect
            // neither this getter nor the setter.
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        /// <summary>
        /// Unity's one-argument SetParent keeps the world position by changing the local one; here
        /// the local position stays, so position shifts with the new parent.
        /// </summary>
        public void SetParent(Transform p) { SetParent(p, true); }
        /// <summary>No world space here, so the local values stay either way.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent)
                return;
            GameObject go = gameObject;
            bool before = go.activeInHierarchy;
            if (m_Parent != null)
                m_Parent.children.Remove(this);
            else
                EngineLoop.rootList.Remove(go);
            m_Parent = p;
            if (p != null)
                p.children.Add(this);
            else if (go.live)
                EngineLoop.rootList.Add(go);
            if (go.live && before != go.activeInHierarchy)
                EngineLoop.Propagate(go, !before);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        /// <summary>
        /// Root objects report 0 and ignore reordering here, while Unity keeps an order among a
        /// scene's roots.
        /// </summary>
        public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null)
                return;
            m_Parent.children.Remove(this);
            m_Parent.children.Insert(Math.Clamp(index, 0, m_Parent.children.Count), this);
        }

        /// <summary>A child by name, or a descendant by a slash path; inactive ones too.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    /// <summary>Every object's transform is one. Its rect is its sizeDelta around the pivot (a view may give "sizeDelta").</summary>
    public sealed class RectTransform : Transform
    {
        internal Vector2 m_SizeDelta;
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 anchorMin { get; set; } = new Vector2(.5f, .5f);
        public Vector2 anchorMax { get; set; } = new Vector2(.5f, .5f);
        /// <summary>
        /// Stored alone: unlike Unity, setting anchors or offsets leaves sizeDelta and
        /// anchoredPosition unchanged, and the other way round.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(.5f, .5f);
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        /// <summary>
        /// Unity adds the parent's rect times the anchor span to sizeDelta; here anchors play no
        /// part.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
    }
}
