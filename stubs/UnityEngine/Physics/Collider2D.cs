// Stand-in for UnityEngine.Collider2D and its shapes (Unity engine): hold their shape; Physics2D tests their world bounds.
using System;

namespace UnityEngine
{
    // World axis-aligned box of a 2D collider (rotation is not taken into account).
    internal struct Box2
    {
        public float MinX, MinY, MaxX, MaxY;

        public Box2(float minX, float minY, float maxX, float maxY)
        {
            MinX = minX; MinY = minY; MaxX = maxX; MaxY = maxY;
        }

        public Vector2 Center { get { return new Vector2((MinX + MaxX) * 0.5f, (MinY + MaxY) * 0.5f); } }

        public bool Contains(Vector2 p)
        {
            return p.x >= MinX && p.x <= MaxX && p.y >= MinY && p.y <= MaxY;
        }

        // Touching edges count as overlapping.
        public bool Overlaps(Box2 o)
        {
            return MinX <= o.MaxX && o.MinX <= MaxX && MinY <= o.MaxY && o.MinY <= MaxY;
        }
    }

    public class Collider2D : Behaviour
    {
        private bool _isTrigger;
        private Vector2 _offset;
        private PhysicsMaterial2D _sharedMaterial;

        public bool isTrigger
        {
            get { return _isTrigger; }
            set { _isTrigger = value; }
        }

        public Vector2 offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        public PhysicsMaterial2D sharedMaterial
        {
            get { return _sharedMaterial; }
            set { _sharedMaterial = value; }
        }

        // Unity's test is contact-based; here it is "both live and their world bounds overlap,
        // and their layers / the pair are not set to ignore each other".
        public bool IsTouching(Collider2D collider)
        {
            if (collider == null || ReferenceEquals(collider, this) || !IsLive || !collider.IsLive)
            {
                return false;
            }
            if (!Physics2D.LayersCollide(gameObject.layer, collider.gameObject.layer)
                || Physics2D.GetIgnoreCollision(this, collider))
            {
                return false;
            }
            return WorldBox.Overlaps(collider.WorldBox);
        }

        public bool OverlapPoint(Vector2 point)
        {
            return IsLive && WorldBox.Contains(point);
        }

        // Enabled, alive and on an active object.
        internal bool IsLive
        {
            get { return this != null && enabled && gameObject.activeInHierarchy; }
        }

        // The Rigidbody2D this collider moves with: on its own object or a parent.
        internal Rigidbody2D Body
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        // Shape in local space (before the transform's scale), offset included.
        internal virtual Box2 LocalBox
        {
            get { return new Box2(_offset.x, _offset.y, _offset.x, _offset.y); }
        }

        internal virtual Box2 WorldBox
        {
            get { return ToWorld(LocalBox); }
        }

        // Scales a local box by lossyScale (sign-aware) and moves it to transform.position.
        internal Box2 ToWorld(Box2 local)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Vector3 p = t.position;
            float x0 = local.MinX * s.x, x1 = local.MaxX * s.x;
            float y0 = local.MinY * s.y, y1 = local.MaxY * s.y;
            return new Box2(p.x + Math.Min(x0, x1), p.y + Math.Min(y0, y1),
                            p.x + Math.Max(x0, x1), p.y + Math.Max(y0, y1));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        private Vector2 _size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return _size; }
            set { _size = value; }
        }

        internal override Box2 LocalBox
        {
            get
            {
                float hx = Math.Abs(_size.x) * 0.5f, hy = Math.Abs(_size.y) * 0.5f;
                return new Box2(offset.x - hx, offset.y - hy, offset.x + hx, offset.y + hy);
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        private float _radius = 0.5f;

        public float radius
        {
            get { return _radius; }
            set { _radius = value; }
        }

        // The radius scales by the larger axis scale, as in Unity; the box stays square.
        internal override Box2 WorldBox
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 p = transform.position;
                float r = Math.Abs(_radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
                float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
                return new Box2(cx - r, cy - r, cx + r, cy + r);
            }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        // Added from code with no sprite: a unit square around the origin.
        private Vector2[] _points =
        {
            new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f)
        };

        // Like Unity, reading gives a copy and assigning copies in.
        public Vector2[] points
        {
            get { return (Vector2[])_points.Clone(); }
            set { _points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        internal override Box2 LocalBox
        {
            get
            {
                if (_points.Length == 0)
                {
                    return base.LocalBox;
                }
                float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
                foreach (Vector2 p in _points)
                {
                    minX = Math.Min(minX, p.x); maxX = Math.Max(maxX, p.x);
                    minY = Math.Min(minY, p.y); maxY = Math.Max(maxY, p.y);
                }
                return new Box2(minX + offset.x, minY + offset.y, maxX + offset.x, maxY + offset.y);
            }
        }
    }

    public class PhysicsMaterial2D : Object
    {
        private float _friction = 0.4f;

        public float friction
        {
            get { return _friction; }
            set { _friction = value; }
        }
    }
}
