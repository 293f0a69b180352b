// Stand-in for UnityEngine.Physics, RaycastHit, Collider, BoxCollider, SphereCollider (Unity engine):
// colliders hold their state; Physics.Raycast tests a ray against their world boxes (rotation ignored).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        // Local box (center, half extents) before the transform's scale.
        internal virtual void GetLocalBox(out Vector3 center, out Vector3 half)
        {
            center = Vector3.zero;
            half = Vector3.zero;
        }
    }

    public class BoxCollider : Collider
    {
        // Not set by the game's code; other stand-ins (e.g. NGUI) may size it.
        internal Vector3 Center = Vector3.zero;
        internal Vector3 Size = Vector3.one;

        internal override void GetLocalBox(out Vector3 center, out Vector3 half)
        {
            center = Center;
            half = new Vector3(Math.Abs(Size.x) * 0.5f, Math.Abs(Size.y) * 0.5f, Math.Abs(Size.z) * 0.5f);
        }
    }

    public class SphereCollider : Collider
    {
        internal Vector3 Center = Vector3.zero;
        internal float Radius = 0.5f;

        internal override void GetLocalBox(out Vector3 center, out Vector3 half)
        {
            center = Center;
            half = new Vector3(Math.Abs(Radius), Math.Abs(Radius), Math.Abs(Radius));
        }
    }

    public struct RaycastHit
    {
        private Collider _collider;

        internal RaycastHit(Collider collider)
        {
            _collider = collider;
        }

        public Collider collider { get { return _collider; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 o = ray.origin;
            Vector3 d = ray.direction;
            float best = float.PositiveInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy)
                {
                    continue;
                }
                int layer = c.gameObject.layer;
                if (layer < 0 || layer > 31 || (layerMask & (1 << layer)) == 0)
                {
                    continue;
                }
                Vector3 lc, lh;
                c.GetLocalBox(out lc, out lh);
                Vector3 s = c.transform.lossyScale;
                Vector3 p = c.transform.position;
                float[] min = new float[3], max = new float[3];
                for (int k = 0; k < 3; k++)
                {
                    float center = p[k] + lc[k] * s[k];
                    float half = Math.Abs(lh[k] * s[k]);
                    if (c is SphereCollider)
                    {
                        // A sphere becomes the cube around it, and every box stays axis-aligned
                        // whatever the rotation, so a ray can hit corners that Unity's real shapes
                        // would miss.
                        half = Math.Abs(lh[k]) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                    }
                    min[k] = center - half;
                    max[k] = center + half;
                }
                // Because tMin starts at 0, a ray whose origin lies inside a collider hits it at
                // distance 0, while Unity's Physics.Raycast does not report a collider the ray
                // starts inside.
                float tMin = 0f, tMax = maxDistance;
                bool miss = false;
                for (int k = 0; k < 3 && !miss; k++)
                {
                    if (Math.Abs(d[k]) < 1e-12f)
                    {
                        miss = o[k] < min[k] || o[k] > max[k];
                        continue;
                    }
                    float t1 = (min[k] - o[k]) / d[k], t2 = (max[k] - o[k]) / d[k];
                    if (t1 > t2)
                    {
                        float tmp = t1; t1 = t2; t2 = tmp;
                    }
                    tMin = Math.Max(tMin, t1);
                    tMax = Math.Min(tMax, t2);
                    miss = tMin > tMax;
                }
                if (!miss && tMin < best)
                {
                    best = tMin;
                    hitInfo = new RaycastHit(c);
                }
            }
            return hitInfo.collider != null;
        }
    }
}
