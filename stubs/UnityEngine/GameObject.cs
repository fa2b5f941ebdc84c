// Stand-in for UnityEngine.GameObject (Unity engine core): components, active state, tags, messages, prefab assets.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new();
        internal bool m_activeSelf = true, m_dontDestroy, m_assetRoot;
        internal Transform m_transform;
        internal int m_sceneHandle;
        /// <summary>
        /// Any string can be assigned as a tag in this stub, where Unity throws for a tag that is
        /// not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
            Engine.Activate(this);
        }
        internal GameObject(string name, bool raw)
        {
            this.name = name;
            m_transform = new Transform();
            Attach(m_transform);
            m_sceneHandle = SceneManager.s_active.handle;
            Engine.s_objects.Add(this);
        }

        // A prefab asset: outside every scene, no lifecycle, not found by Find*; Instantiate makes a live copy.
        public static GameObject CreateAsset(string name) => new GameObject(name, true) { m_assetRoot = true };

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public Scene scene => new Scene(m_sceneHandle);
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && !m_destroyed && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy);
        internal bool isAsset => m_transform.root.gameObject.m_assetRoot;
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Engine.Activate(this);
        }

        internal void Attach(Component c) { c.m_gameObject = this; m_components.Add(c); }

        internal T ReplaceTransform<T>() where T : Transform, new()
        {
            if (m_transform is T done) return done;
            var t = new T { m_gameObject = this, localPosition = m_transform.localPosition, localRotation = m_transform.localRotation, localScale = m_transform.localScale };
            t.m_parent = m_transform.m_parent;
            if (t.m_parent != null) t.m_parent.m_children[t.m_parent.m_children.IndexOf(m_transform)] = t;
            t.m_children.AddRange(m_transform.m_children);
            foreach (var c in t.m_children) c.m_parent = t;
            m_components[m_components.IndexOf(m_transform)] = t;
            m_transform = t;
            return t;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// No DisallowMultipleComponent check is made in this stub, so a second instance of such a
        /// type is attached anyway, where Unity refuses to add it.
        /// </summary>
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return ReplaceTransform<RectTransform>();
            if (type == typeof(Transform)) return m_transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in r.types) if (GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Behaviour b) b.UpdateState();
            return c;
        }

        public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type t) => m_components.FirstOrDefault(t.IsInstanceOfType);
        public T[] GetComponents<T>() => m_components.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            Collect(this, includeInactive, r);
            return r.ToArray();
        }
        static void Collect<T>(GameObject go, bool inactive, List<T> r)
        {
            if (!inactive && !go.activeInHierarchy) return;
            r.AddRange(go.m_components.OfType<T>());
            foreach (var c in go.m_transform.m_children.ToArray()) Collect(c.gameObject, inactive, r);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = m_transform; t != null; t = t.m_parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T c && c != null) return c;
            return default;
        }

        public static GameObject FindGameObjectWithTag(string tag) => Engine.s_objects.ToArray().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy && !g.isAsset);
    }
}
