// Stand-in for the Unity engine (UnityEngine): a plain physics step (axis-aligned boxes, no
// gravity, no contact response) with Unity's trigger and collision messages. Written for this project.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public bool isKinematic;
    }

    public class Collider : Component
    {
        internal bool enabledFlag = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
        internal virtual void GetBox(out Vector3 min, out Vector3 max)
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            Vector3 h = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) * 0.5f;
            min = p - h; max = p + h;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center = Vector3.zero;
        internal override void GetBox(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(s, center);
            Vector3 e = Vector3.Scale(s, size) * 0.5f;
            Vector3 h = new Vector3(Mathf.Abs(e.x), Mathf.Abs(e.y), Mathf.Abs(e.z));
            min = c - h; max = c + h;
        }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { touching.Clear(); }

        static bool Live(Collider c) { return !c.destroyed && c.enabledFlag && c.gameObject.activeInHierarchy; }

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Runtime.FindAll(typeof(Rigidbody)))
            {
                if (rb.isKinematic) continue;
                rb.transform.position += rb.velocity * dt;
                float w = rb.angularVelocity.magnitude;
                if (w > 1e-6f) rb.transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.angularVelocity / w) * rb.transform.rotation;
                rb.velocity *= Mathf.Clamp01(1f - rb.drag * dt);
                rb.angularVelocity *= Mathf.Clamp01(1f - rb.angularDrag * dt);
            }

            var cols = new List<Collider>();
            foreach (Collider c in Runtime.FindAll(typeof(Collider))) if (c.enabledFlag) cols.Add(c);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Any attached Rigidbody counts here, even a kinematic one. Unity sends
                    // collision messages only when at least one of the two has a non-kinematic
                    // Rigidbody, though triggers still fire with a kinematic one.
                    if (ra == null && rb == null) continue;
                    if (ra != null && (object)ra == rb) continue;
                    if (!Overlap(a, b)) continue;
                    var key = a.instanceId < b.instanceId ? (a, b) : (b, a);
                    now.Add(key);
                }
            // Only OnCollisionEnter is sent for solid contacts. OnCollisionStay and
            // OnCollisionExit, which Unity also sends, never come from this step.
            foreach (var pair in now)
            {
                bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
                bool fresh = !touching.Contains(pair);
                if (!Live(pair.Item1) || !Live(pair.Item2)) continue;
                if (trigger) Send(pair.Item1, pair.Item2, fresh ? "OnTriggerEnter" : "OnTriggerStay");
                else if (fresh) SendCollision(pair.Item1, pair.Item2);
            }
            foreach (var pair in touching)
            {
                if (now.Contains(pair)) continue;
                if (!Live(pair.Item1) || !Live(pair.Item2)) continue;
                if (pair.Item1.isTrigger || pair.Item2.isTrigger) Send(pair.Item1, pair.Item2, "OnTriggerExit");
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static bool Overlap(Collider a, Collider b)
        {
            a.GetBox(out Vector3 amin, out Vector3 amax);
            b.GetBox(out Vector3 bmin, out Vector3 bmax);
            return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
        }

        static IEnumerable<MonoBehaviour> Receivers(Collider c)
        {
            var seen = new List<GameObject> { c.gameObject };
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject) seen.Add(rb.gameObject);
            foreach (GameObject go in seen)
                foreach (Component comp in go.components.ToArray())
                    if (comp is MonoBehaviour mb && !mb.destroyed) yield return mb;
        }

        static void Send(Collider a, Collider b, string message)
        {
            foreach (MonoBehaviour mb in new List<MonoBehaviour>(Receivers(a))) if (Live(a) || message == "OnTriggerExit") Runtime.Call(mb, message, b);
            foreach (MonoBehaviour mb in new List<MonoBehaviour>(Receivers(b))) if (Live(b) || message == "OnTriggerExit") Runtime.Call(mb, message, a);
        }

        static void SendCollision(Collider a, Collider b)
        {
            foreach (MonoBehaviour mb in new List<MonoBehaviour>(Receivers(a)))
                Runtime.Call(mb, "OnCollisionEnter", new Collision { collider = b });
            foreach (MonoBehaviour mb in new List<MonoBehaviour>(Receivers(b)))
                Runtime.Call(mb, "OnCollisionEnter", new Collision { collider = a });
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            Vector3 d = direction.normalized;
            foreach (Collider c in Runtime.FindAll(typeof(Collider)))
            {
                if (!c.enabledFlag) continue;
                c.GetBox(out Vector3 min, out Vector3 max);
                if (Inside(origin, min, max)) continue;
                if (Segment(origin, d, maxDistance, min, max)) return true;
            }
            return false;
        }

        static bool Inside(Vector3 p, Vector3 min, Vector3 max)
        {
            return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
        }

        static bool Segment(Vector3 o, Vector3 d, float len, Vector3 min, Vector3 max)
        {
            float t0 = 0, t1 = len;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int k = 0; k < 3; k++)
            {
                if (Mathf.Abs(ds[k]) < 1e-8f)
                {
                    if (os[k] < mins[k] || os[k] > maxs[k]) return false;
                    continue;
                }
                float a = (mins[k] - os[k]) / ds[k], b = (maxs[k] - os[k]) / ds[k];
                if (a > b) { float t = a; a = b; b = t; }
                t0 = Mathf.Max(t0, a); t1 = Mathf.Min(t1, b);
                if (t0 > t1) return false;
            }
            return true;
        }
    }
}
