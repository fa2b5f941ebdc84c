// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine core): lifecycle messages found by name, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.m_transform;
        public override string name { get => m_gameObject?.name; set { if (m_gameObject != null) m_gameObject.name = value; } }
        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
        public bool CompareTag(string t) => m_gameObject.CompareTag(t);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true, m_awoken, m_on;
        public bool enabled { get => m_enabled; set { if (m_enabled == value) return; m_enabled = value; UpdateState(); } }

        // Brings the lifecycle in line with the state: Awake once when first live, OnEnable/OnDisable on changes.
        internal void UpdateState()
        {
            var go = m_gameObject;
            bool live = !m_destroyed && go != null && go.activeInHierarchy && !go.isAsset;
            if (live && !m_awoken) { m_awoken = true; Engine.Register(this); CallMessage("Awake"); live = !m_destroyed && go.activeInHierarchy && !go.isAsset; }
            if (!live && this is MonoBehaviour mb) mb.StopAllCoroutines();
            bool want = live && m_enabled;
            if (want == m_on) return;
            m_on = want;
            CallMessage(want ? "OnEnable" : "OnDisable");
        }

        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(Behaviour); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.ContainsGenericParameters) { m = mi; break; }
            return s_methods[(type, name)] = m;
        }

        internal bool HasMessage(string name) => FindMethod(GetType(), name) != null;

        // Calls a message by name; exceptions are logged and swallowed (Unity); an IEnumerator result runs as a coroutine.
        internal void CallMessage(string name, object arg = null)
        {
            var m = FindMethod(GetType(), name);
            if (m == null) return;
            try
            {
                var r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && this is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;
        internal readonly List<Coroutine> m_coroutines = new();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy || m_destroyed)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            m_coroutines.Add(c);
            Engine.s_coroutines.Add(c);
            c.Advance();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_owner == this) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in m_coroutines.ToArray()) if (c.m_stack.Contains(routine)) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in m_coroutines.ToArray()) c.Stop(); }
    }
}
