// Stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_IsAsset;
        [NonSerialized] internal bool m_DontDestroyOnLoad;
        [NonSerialized] private Transform m_Transform;

        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            SetTransform(rect ? new RectTransform() : new Transform());
            Engine.Register(this);
            if (components != null)
                foreach (Type t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform { get { return m_Transform; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed) return false;
                Transform p = m_Transform.parent;
                return p == null ? !m_IsAsset : p.gameObject.activeInHierarchy;
            }
        }

        internal void SetTransform(Transform t)
        {
            if (m_Transform != null) m_Components.Remove(m_Transform);
            m_Transform = t;
            t.m_GameObject = this;
            m_Components.Insert(0, t);
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            Engine.ChangeActivation(this, () => m_ActiveSelf = value);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            if (componentType == typeof(RectTransform) || componentType == typeof(Transform))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                    m_Transform.ReplaceWith(new RectTransform());
                return m_Transform;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.AwakeAndEnable();
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) Engine.RegisterBehaviour(mb);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { var l = new List<T>(); Collect(this, l, false, true); return l.ToArray(); }
        public T[] GetComponentsInChildren<T>() { var l = new List<T>(); Collect(this, l, true, false); return l.ToArray(); }

        private static void Collect<T>(GameObject go, List<T> list, bool recurse, bool includeInactive)
        {
            if (!includeInactive && recurse && !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components) if (c is T t) list.Add(t);
            if (recurse) foreach (Transform child in go.m_Transform.m_Children.ToArray()) Collect(child.gameObject, list, true, includeInactive);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (name.IndexOf('/') < 0) { if (go.name == name) return go; continue; }
                string p = Engine.PathOf(go);
                if (name.StartsWith("/") ? p == name.Substring(1) : (p == name || p.EndsWith("/" + name))) return go;
            }
            return null;
        }

        internal override void DestroyNow() { Engine.DestroyGameObject(this); }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject != null ? m_GameObject.transform : null; } }
        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }

        internal override void DestroyNow() { Engine.DestroyComponent(this); }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        /// <summary>
        /// enabled has no setter in this stub, unlike Unity, where setting it on a MonoBehaviour
        /// calls OnEnable or OnDisable; here m_Enabled keeps its serialized value.
        /// </summary>
        public bool enabled { get { return m_Enabled; } }
        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_OnEnabled, m_Started;

        internal void AwakeAndEnable()
        {
            if (m_Destroyed) return;
            if (!m_Awoken)
            {
                m_Awoken = true;
                OnEngineAwake();
                Engine.SendMessage(this, "Awake");
            }
            if (!m_OnEnabled && enabled && !m_Destroyed && gameObject.activeInHierarchy)
            {
                m_OnEnabled = true;
                OnEngineEnable();
                Engine.SendMessage(this, "OnEnable");
            }
        }

        internal void DisableIfEnabled()
        {
            if (!m_OnEnabled) return;
            m_OnEnabled = false;
            Engine.SendMessage(this, "OnDisable");
            OnEngineDisable();
        }

        // Engine-side hooks for the stand-in's own behaviours (EventSystem, NetworkManager ...).
        internal virtual void OnEngineAwake() { }
        internal virtual void OnEngineEnable() { }
        internal virtual void OnEngineDisable() { }
        internal virtual void OnEngineDestroy() { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            so.name = "";
            Engine.SendMessage(so, "Awake");
            Engine.SendMessage(so, "OnEnable");
            return so;
        }
    }
}
