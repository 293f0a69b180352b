// Stand-in for UnityEngine.Physics2D, RaycastHit2D, Collision2D, ContactPoint2D (Unity engine): a plain fixed step
// (gravity, drag, push-out of overlapping boxes, trigger/collision messages) and ray/line queries against world bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        private Collider2D _collider;
        private Vector2 _point;
        private Vector2 _normal;
        private float _distance;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance)
        {
            _collider = collider;
            _point = point;
            _normal = normal;
            _distance = distance;
        }

        public Collider2D collider { get { return _collider; } }
        public Vector2 point { get { return _point; } }
        public float distance { get { return _distance; } }
        public Transform transform { get { return _collider != null ? _collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit._collider != null;
        }
    }

    public struct ContactPoint2D
    {
        private Vector2 _normal;

        internal ContactPoint2D(Vector2 normal)
        {
            _normal = normal;
        }

        // Points from the other collider toward the receiving one (e.g. up when landing on ground).
        public Vector2 normal { get { return _normal; } }
    }

    public class Collision2D
    {
        private readonly Collider2D _collider;
        private readonly GameObject _gameObject;
        private readonly ContactPoint2D[] _contacts;

        internal Collision2D(Collider2D other, GameObject otherObject, ContactPoint2D[] contacts)
        {
            _collider = other;
            _gameObject = otherObject;
            _contacts = contacts;
        }

        public Collider2D collider { get { return _collider; } }
        public GameObject gameObject { get { return _gameObject; } }
        public ContactPoint2D[] contacts { get { return _contacts; } }
    }

    public static class Physics2D
    {
        private static readonly bool[,] s_IgnoreLayers = new bool[32, 32];
        private static Dictionary<(int, int), Contact> s_Contacts = new Dictionary<(int, int), Contact>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.AfterFixedUpdate += Step;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            CheckLayer(layer1);
            CheckLayer(layer2);
            s_IgnoreLayers[layer1, layer2] = ignore;
            s_IgnoreLayers[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            CheckLayer(layer1);
            CheckLayer(layer2);
            return s_IgnoreLayers[layer1, layer2];
        }

        // Nothing in the game sets a pair of colliders to ignore each other, so no pair is ignored.
        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            return false;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            if (direction.sqrMagnitude == 0f)
            {
                return default(RaycastHit2D);
            }
            return Cast(origin, direction.normalized, distance, layerMask);
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            Vector2 d = end - start;
            float len = d.magnitude;
            return Cast(start, len > 0f ? d / len : Vector2.zero, len, layerMask);
        }

        // A 3D ray against 2D colliders, each lying in the plane z = its transform's z.
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance, int layerMask)
        {
            Vector3 o = ray.origin;
            Vector3 d = ray.direction;
            RaycastHit2D best = default(RaycastHit2D);
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in QueryColliders(layerMask))
            {
                float z = c.transform.position.z;
                float t;
                if (Math.Abs(d.z) < 1e-8f)
                {
                    if (Math.Abs(o.z - z) > 1e-5f)
                    {
                        continue;
                    }
                    t = 0f;
                }
                else
                {
                    t = (z - o.z) / d.z;
                }
                if (t < 0f || t > distance || t >= bestT)
                {
                    continue;
                }
                Vector2 p = new Vector2(o.x + d.x * t, o.y + d.y * t);
                if (c.WorldBox.Contains(p))
                {
                    bestT = t;
                    best = new RaycastHit2D(c, p, new Vector2(0f, 0f), t);
                }
            }
            return best;
        }

        internal static bool LayersCollide(int layer1, int layer2)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
            {
                return true;
            }
            return !s_IgnoreLayers[layer1, layer2];
        }

        private static void CheckLayer(int layer)
        {
            if (layer < 0 || layer > 31)
            {
                throw new ArgumentOutOfRangeException("layer", "Layer numbers must be between 0 and 31.");
            }
        }

        private static (int, int) Key(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        private static List<Collider2D> QueryColliders(int layerMask)
        {
            var list = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c == null || !c.IsLive)
                {
                    continue;
                }
                int layer = c.gameObject.layer;
                if (layer < 0 || layer > 31 || (layerMask & (1 << layer)) == 0)
                {
                    continue;
                }
                list.Add(c);
            }
            return list;
        }

        // Nearest hit of a ray (unit direction, or zero for a point test) against collider boxes.
        // A ray starting inside a box hits it at distance 0, as with queriesStartInColliders.
        private static RaycastHit2D Cast(Vector2 origin, Vector2 dir, float distance, int layerMask)
        {
            RaycastHit2D best = default(RaycastHit2D);
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in QueryColliders(layerMask))
            {
                float t;
                Vector2 n;
                // Circles and polygons are tested here as their axis-aligned bounding boxes, so a
                // ray can hit the corner of a circle's box; Unity tests the real shape and the
                // collider's rotation.
                if (RayBox(origin, dir, distance, c.WorldBox, out t, out n) && t < bestT)
                {
                    bestT = t;
                    best = new RaycastHit2D(c, origin + dir * t, n, t);
                }
            }
            return best;
        }

        private static bool RayBox(Vector2 o, Vector2 d, float maxDist, Box2 b, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = -d;
            if (b.Contains(o))
            {
                return true;
            }
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            Vector2 nMin = Vector2.zero;
            if (!Slab(o.x, d.x, b.MinX, b.MaxX, ref tMin, ref tMax, ref nMin, true)
                || !Slab(o.y, d.y, b.MinY, b.MaxY, ref tMin, ref tMax, ref nMin, false))
            {
                return false;
            }
            if (tMin < 0f || tMin > tMax || tMin > maxDist)
            {
                return false;
            }
            t = tMin;
            normal = nMin;
            return true;
        }

        private static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax, ref Vector2 nMin, bool isX)
        {
            if (Math.Abs(d) < 1e-12f)
            {
                return o >= min && o <= max;
            }
            float t1 = (min - o) / d, t2 = (max - o) / d;
            float sign = -1f;
            if (t1 > t2)
            {
                float tmp = t1; t1 = t2; t2 = tmp;
                sign = 1f;
            }
            if (t1 > tMin)
            {
                tMin = t1;
                nMin = isX ? new Vector2(sign, 0f) : new Vector2(0f, sign);
            }
            if (t2 < tMax)
            {
                tMax = t2;
            }
            return true;
        }

        // ---- the fixed step ----

        private sealed class Entry
        {
            public Collider2D Collider;
            public Rigidbody2D Body;
            public Box2 Box;
        }

        private sealed class Contact
        {
            public Collider2D A, B;
            public GameObject GoA, GoB, BodyGoA, BodyGoB;
            public bool Trigger;
            public Vector2 NormalA;
        }

        /// <summary>
        /// Each overlapping pair is pushed apart once per step, in the order pairs are found,
        /// without the repeated solver passes Unity runs, so bodies pressed together by several
        /// others can stay partly overlapped.
        /// </summary>
        private static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (rb != null && rb.gameObject.activeInHierarchy)
                {
                    rb.Integrate(dt);
                }
            }

            var entries = new List<Entry>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c != null && c.IsLive)
                {
                    Rigidbody2D body = c.Body;
                    entries.Add(new Entry { Collider = c, Body = body != null ? body : null, Box = c.WorldBox });
                }
            }
            entries.Sort((x, y) => x.Box.MinX.CompareTo(y.Box.MinX));

            var current = new Dictionary<(int, int), Contact>();
            for (int i = 0; i < entries.Count; i++)
            {
                Entry a = entries[i];
                for (int j = i + 1; j < entries.Count && entries[j].Box.MinX <= a.Box.MaxX; j++)
                {
                    Entry b = entries[j];
                    if (!a.Box.Overlaps(b.Box) || ReferenceEquals(a.Collider.gameObject, b.Collider.gameObject))
                    {
                        continue;
                    }
                    if (a.Body != null && ReferenceEquals(a.Body, b.Body))
                    {
                        continue;
                    }
                    if (!LayersCollide(a.Collider.gameObject.layer, b.Collider.gameObject.layer))
                    {
                        continue;
                    }
                    bool trigger = a.Collider.isTrigger || b.Collider.isTrigger;
                    // Unity reports a pair only when a Rigidbody2D takes part; collisions need a dynamic one.
                    if (trigger ? (a.Body == null && b.Body == null)
                                : !((a.Body != null && a.Body.IsDynamic) || (b.Body != null && b.Body.IsDynamic)))
                    {
                        continue;
                    }
                    // A is the collider with the smaller instance id, so a pair keeps one key.
                    Entry p = a, q = b;
                    if (p.Collider.GetInstanceID() > q.Collider.GetInstanceID())
                    {
                        p = b;
                        q = a;
                    }
                    var contact = new Contact
                    {
                        A = p.Collider,
                        B = q.Collider,
                        GoA = p.Collider.gameObject,
                        GoB = q.Collider.gameObject,
                        BodyGoA = p.Body != null ? p.Body.gameObject : null,
                        BodyGoB = q.Body != null ? q.Body.gameObject : null,
                        Trigger = trigger
                    };
                    if (!trigger)
                    {
                        contact.NormalA = Resolve(p, q);
                    }
                    current[Key(p.Collider, q.Collider)] = contact;
                }
            }

            Dictionary<(int, int), Contact> previous = s_Contacts;
            s_Contacts = current;
            foreach (KeyValuePair<(int, int), Contact> kv in previous)
            {
                Contact now;
                if (!current.TryGetValue(kv.Key, out now) || now.Trigger != kv.Value.Trigger)
                {
                    Deliver(kv.Value, "Exit");
                }
            }
            foreach (KeyValuePair<(int, int), Contact> kv in current)
            {
                Contact before;
                bool stay = previous.TryGetValue(kv.Key, out before) && before.Trigger == kv.Value.Trigger;
                Deliver(kv.Value, stay ? "Stay" : "Enter");
            }
        }

        // Pushes the dynamic side(s) out along the axis of least overlap; returns the normal for A.
        private static Vector2 Resolve(Entry a, Entry b)
        {
            // Overlap is measured between axis-aligned world boxes, and the push-out changes only
            // position and inward velocity; Unity collides the real shapes and also applies
            // friction and bounce, so a PhysicsMaterial2D's friction has no effect in this stub.
            Box2 ba = a.Collider.WorldBox, bb = b.Collider.WorldBox;
            float ox = Math.Min(ba.MaxX, bb.MaxX) - Math.Max(ba.MinX, bb.MinX);
            float oy = Math.Min(ba.MaxY, bb.MaxY) - Math.Max(ba.MinY, bb.MinY);
            Vector2 ca = ba.Center, cb = bb.Center;
            Vector2 n;
            float depth;
            if (ox < oy)
            {
                n = ca.x < cb.x ? new Vector2(-1f, 0f) : new Vector2(1f, 0f);
                depth = ox;
            }
            else
            {
                n = ca.y < cb.y ? new Vector2(0f, -1f) : new Vector2(0f, 1f);
                depth = oy;
            }
            if (depth < 0f)
            {
                depth = 0f;
            }
            bool da = a.Body != null && a.Body.IsDynamic;
            bool db = b.Body != null && b.Body.IsDynamic;
            if (da && db)
            {
                a.Body.PushOut(n * (depth * 0.5f), n);
                b.Body.PushOut(-n * (depth * 0.5f), -n);
            }
            else if (da)
            {
                a.Body.PushOut(n * depth, n);
            }
            else if (db)
            {
                b.Body.PushOut(-n * depth, -n);
            }
            return n;
        }

        private static void Deliver(Contact c, string phase)
        {
            if (c.Trigger)
            {
                string msg = "OnTrigger" + phase + "2D";
                SendTo(c.GoA, c.BodyGoA, msg, c.B);
                SendTo(c.GoB, c.BodyGoB, msg, c.A);
            }
            else
            {
                string msg = "OnCollision" + phase + "2D";
                // Each Collision2D here carries a single contact that holds only a normal; Unity
                // fills its contacts with the actual contact points, their positions and
                // separations.
                SendTo(c.GoA, c.BodyGoA, msg, new Collision2D(c.B, c.GoB, new[] { new ContactPoint2D(c.NormalA) }));
                SendTo(c.GoB, c.BodyGoB, msg, new Collision2D(c.A, c.GoA, new[] { new ContactPoint2D(-c.NormalA) }));
            }
        }

        // To the collider's object, and to its Rigidbody2D's object when that is another one.
        private static void SendTo(GameObject go, GameObject bodyGo, string message, object arg)
        {
            Send(go, message, arg);
            if (bodyGo != null && !ReferenceEquals(bodyGo, go))
            {
                Send(bodyGo, message, arg);
            }
        }

        private static void Send(GameObject go, string message, object arg)
        {
            if (go == null)
            {
                return;
            }
            try
            {
                go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
            catch (Exception e)
            {
                // As in Unity, an exception in one receiver is logged and the step goes on.
                Debug.LogError(e.ToString());
            }
        }
    }
}
