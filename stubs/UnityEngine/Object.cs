// Stand-in for UnityEngine.Object (Unity engine core): Unity's "fake null", Instantiate (prefab-style clone), Destroy, Find*.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        public virtual string name { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
        public override int GetHashCode() => m_id;
        public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().Name})";

        // Destroy happens at the end of the frame (Unity); with a delay, after that much game time.
        public static void Destroy(Object obj, float t = 0f) { if (obj) Engine.ScheduleDestroy(obj, t); }
        /// <summary>
        /// A component or child object marks its root in this stub, where Unity applies
        /// DontDestroyOnLoad only to root objects and ignores others with a warning.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.m_dontDestroy = true;
        }

        // Like Unity, Find* sees objects (and components of objects) active in a scene only.
        public static T FindFirstObjectByType<T>() where T : Object => All<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => All<T>().ToArray();
        static IEnumerable<T> All<T>() where T : Object
        {
            foreach (var go in Engine.s_objects.ToArray())
                if (go.activeInHierarchy && !go.isAsset)
                    if (go is T g) yield return g; else foreach (var c in go.m_components.ToArray()) if (c is T t) yield return t;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, default);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, false, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            var rt = root.transform;
            if (parent) rt.SetParentRaw(parent, worldStays);
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot; }
            Engine.Activate(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, m_activeSelf = src.m_activeSelf };
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            if (st is RectTransform srt) { var r = go.ReplaceTransform<RectTransform>(); r.sizeDelta = srt.sizeDelta; t = r; }
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            map[st] = t;
            foreach (var c in src.m_components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in st.m_children) CloneTree(child.gameObject, map).transform.SetParentRaw(t, false);
            return go;
        }

        // Unity copies serialized fields: public or [SerializeField] ones (stand-in components: all fields) of serializable types.
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new();
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_fields.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!fi.IsInitOnly && (fi.Attributes & FieldAttributes.NotSerialized) == 0 && (fi.IsPublic || fi.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly) && Copyable(fi.FieldType))
                        list.Add(fi);
            return s_fields[type] = list.ToArray();
        }

        static bool Copyable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && t.GetArrayRank() == 1 && Copyable(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0]))
            || (t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType);

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var fi in SerializedFields(src.GetType())) fi.SetValue(dst, CopyValue(fi.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                // A null field stays null in the clone, including a field of a serializable class,
                // where Unity's serializer would fill it with a new instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string or ValueType: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return na;
                case IList l:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(CopyValue(e, map, depth));
                    return nl;
                default:
                    if (depth > 10) return null;
                    // The copy takes the value's runtime type, so a subclass instance stays a
                    // subclass, where Unity's serializer (without SerializeReference) stores such
                    // fields as their declared type.
                    var n = Activator.CreateInstance(v.GetType(), true);
                    CopyFields(v, n, map, depth + 1);
                    return n;
            }
        }
    }
}
