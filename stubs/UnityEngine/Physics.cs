// Stand-in for Unity's physics module (UnityEngine.Physics, LayerMask, Collider kinds, Rigidbody, Collision, RaycastHit).
// Kept plain: a sphere/capsule collider is a sphere of radius 0.5 * its largest lossy scale, a box is an axis-aligned box of
// half-extents 0.5 * lossy scale, centred on the transform. Physics.Simulate lets bodies fall onto what is below them and reports overlaps that begin or end.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };

        // No project settings here: a user layer name gets the next free slot (8..31) the first time it is asked for.
        public static int NameToLayer(string name)
        {
            int i = s_names.IndexOf(name);
            if (i < 0 && !string.IsNullOrEmpty(name) && s_names.Count < 32) { s_names.Add(name); i = s_names.Count - 1; }
            return i;
        }
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal bool IsBox => this is BoxCollider;
        internal Vector3 Center => transform.position;
        internal Vector3 HalfExtents { get { var s = transform.lossyScale; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) * 0.5f; } }
        internal float Radius { get { var h = HalfExtents; return Mathf.Max(h.x, Mathf.Max(h.y, h.z)); } }

        // The point of this collider nearest to p (p itself when inside).
        internal Vector3 Closest(Vector3 p)
        {
            Vector3 c = Center;
            if (!IsBox) { var d = p - c; return d.magnitude <= Radius ? p : c + d.normalized * Radius; }
            var h = HalfExtents;
            return new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
        }

        // The top of this collider straight under/over p, when p is above that top; else null.
        internal float? Top(Vector3 p)
        {
            Vector3 c = Center, d = new Vector3(p.x - c.x, 0, p.z - c.z), h = HalfExtents;
            float? top = IsBox ? (Mathf.Abs(d.x) <= h.x && Mathf.Abs(d.z) <= h.z ? c.y + h.y : (float?)null)
                : d.magnitude <= Radius ? c.y + (float)System.Math.Sqrt(Radius * Radius - d.sqrMagnitude) : null;
            return top <= p.y ? top : null;
        }

        internal static bool Overlap(Collider a, Collider b)
        {
            if (a.IsBox && b.IsBox)
            {
                Vector3 d = a.Center - b.Center, h = a.HalfExtents + b.HalfExtents;
                return Mathf.Abs(d.x) < h.x && Mathf.Abs(d.y) < h.y && Mathf.Abs(d.z) < h.z;
            }
            if (a.IsBox) (a, b) = (b, a);
            return (b.Closest(a.Center) - a.Center).magnitude < a.Radius;
        }

    }

    public class SphereCollider : Collider { }
    public class CapsuleCollider : Collider { }
    public class BoxCollider : Collider { }

    public class Rigidbody : Component
    {
        public bool isKinematic, freezeRotation;
        public Vector3 linearVelocity, angularVelocity;
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public class Collision
    {
        public Collision(Collider other) { collider = other; }
        public Collider collider { get; }
        public Transform transform => collider.attachedRigidbody ? collider.attachedRigidbody.transform : collider.transform;
        public GameObject gameObject => transform.gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Transform transform => collider.attachedRigidbody ? collider.attachedRigidbody.transform : collider.transform;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> s_contacts = new HashSet<(Collider, Collider)>();

        // Colliders whose sphere swept from origin along direction (up to maxDistance) touches them, on the mask's layers.
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            direction = direction.normalized;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & 1 << c.gameObject.layer) == 0) continue;
                var q = origin + direction * Mathf.Clamp(Vector3.Dot(c.Center - origin, direction), 0, maxDistance);
                var p = c.Closest(q);
                if ((p - q).magnitude <= radius) hits.Add(new RaycastHit { collider = c, point = p });
            }
            return hits.ToArray();
        }

        // One fixed step: bodies move by their velocity, then overlaps that begin or end are reported, as Unity's messages,
        // to the MonoBehaviours of each collider's object and of its Rigidbody's object (both still live). A pair needs a Rigidbody.
        public static void Simulate(float step)
        {
            var cols = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
            var bodies = cols.Select(c => c.attachedRigidbody).ToArray();
            foreach (var rb in bodies.Distinct())
            {
                if (!rb || rb.isKinematic) continue;
                // gravity, kept plain: a body's solid collider falls onto the highest solid collider below it (none: it stays)
                int s = -1;
                for (int k = 0; k < cols.Length && s < 0; k++) if (!cols[k].isTrigger && bodies[k] == rb) s = k;
                float? floor = null;
                for (int j = 0; s >= 0 && j < cols.Length; j++)
                    if (!cols[j].isTrigger && bodies[j] != rb && cols[j].Top(cols[s].Center) is float top && !(top <= floor)) floor = top;
                if (floor != null) rb.linearVelocity += new Vector3(0, -9.81f * step, 0);
                if (rb.linearVelocity != Vector3.zero) rb.transform.position += rb.linearVelocity * step;
                float below = floor != null ? floor.Value - (cols[s].Center.y - (cols[s].IsBox ? cols[s].HalfExtents.y : cols[s].Radius)) : 0;
                if (below > 0) { rb.transform.position += Vector3.up * below; rb.linearVelocity = new Vector3(rb.linearVelocity.x, 0, rb.linearVelocity.z); }
            }
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                    if ((bodies[i] || bodies[j]) && bodies[i] != bodies[j] && Collider.Overlap(cols[i], cols[j]))
                        now.Add(s_contacts.Contains((cols[j], cols[i])) ? (cols[j], cols[i]) : (cols[i], cols[j]));
            var old = s_contacts;
            s_contacts = now;
            foreach (var (a, b) in now) if (!old.Contains((a, b))) Report(a, b, "Enter");
            foreach (var (a, b) in old) if (!now.Contains((a, b))) Report(a, b, "Exit");
        }

        static bool Live(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy;

        static void Report(Collider a, Collider b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Send(a, b, trigger ? "OnTrigger" + phase : "OnCollision" + phase, trigger);
            Send(b, a, trigger ? "OnTrigger" + phase : "OnCollision" + phase, trigger);
        }

        static void Send(Collider self, Collider other, string message, bool trigger)
        {
            if (!Live(self) || !Live(other)) return; // a callback may have switched either off meanwhile
            object arg = trigger ? other : new Collision(other);
            var rb = self.attachedRigidbody;
            var targets = rb && rb.gameObject != self.gameObject ? new[] { self.gameObject, rb.gameObject } : new[] { self.gameObject };
            foreach (var go in targets)
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (mb) mb.CallMessage(message, arg);
        }
    }
}
