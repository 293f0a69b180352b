// Stand-in for UnityEngine.Transform (Unity engine): hierarchy and local TRS; world values composed through the parents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
        Rot m_LocalRotation = Rot.Identity;
        Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, null) == false && p.m_Destroyed)
            {
                p = null;
            }
            if (ReferenceEquals(p, m_Parent))
            {
                return;
            }
            for (Transform t = p; !ReferenceEquals(t, null); t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make a transform a child of itself or of its own children.");
                    return;
                }
            }
            Vector3 worldPos = position;
            Rot worldRot = WorldRot;
            Vector3 worldScale = lossyScale;
            bool wasActive = m_GameObject.activeInHierarchy;
            if (!ReferenceEquals(m_Parent, null))
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = p;
            if (!ReferenceEquals(p, null))
            {
                p.m_Children.Add(this);
            }
            if (worldPositionStays)
            {
                WorldRot = worldRot;
                position = worldPos;
                Vector3 ps = ReferenceEquals(p, null) ? new Vector3(1f, 1f, 1f) : p.lossyScale;
                m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            if (wasActive != m_GameObject.activeInHierarchy)
            {
                m_GameObject.RefreshTree();
            }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!ReferenceEquals(t.m_Parent, null))
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
            {
                // Throws ArgumentOutOfRangeException, whereas Unity throws UnityException with
                // this message, so catch blocks written for one type behave differently with the
                // other.
                throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            }
            return m_Children[index];
        }

        // Direct child by name, or a "a/b" path below this transform; inactive children count.
        public Transform Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform c in t.m_Children)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (ReferenceEquals(next, null))
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(m_Children).GetEnumerator();
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation.ToQuaternion(); }
            set { m_LocalRotation = Rot.FromQuaternion(value); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.ToEuler(); }
            set { m_LocalRotation = Rot.FromEuler(value); }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(m_Parent, null) ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = ReferenceEquals(m_Parent, null) ? value : m_Parent.InverseTransformPoint(value); }
        }

        internal Rot WorldRot
        {
            get { return ReferenceEquals(m_Parent, null) ? m_LocalRotation : m_Parent.WorldRot * m_LocalRotation; }
            set { m_LocalRotation = ReferenceEquals(m_Parent, null) ? value : m_Parent.WorldRot.Inverse() * value; }
        }

        public Quaternion rotation
        {
            get { return WorldRot.ToQuaternion(); }
            set { WorldRot = Rot.FromQuaternion(value); }
        }

        public Vector3 eulerAngles
        {
            get { return WorldRot.ToEuler(); }
            set { WorldRot = Rot.FromEuler(value); }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (ReferenceEquals(m_Parent, null))
                {
                    return m_LocalScale;
                }
                Vector3 p = m_Parent.lossyScale;
                // Multiplies the scales axis by axis and ignores rotation; Unity derives
                // lossyScale from the full world matrix, so under a rotated parent with
                // non-uniform scale the two results differ.
                return new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 scaled = new Vector3(point.x * m_LocalScale.x, point.y * m_LocalScale.y, point.z * m_LocalScale.z);
            Vector3 r = m_LocalRotation.Rotate(scaled);
            Vector3 v = new Vector3(r.x + m_LocalPosition.x, r.y + m_LocalPosition.y, r.z + m_LocalPosition.z);
            return ReferenceEquals(m_Parent, null) ? v : m_Parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 v = ReferenceEquals(m_Parent, null) ? point : m_Parent.InverseTransformPoint(point);
            v = new Vector3(v.x - m_LocalPosition.x, v.y - m_LocalPosition.y, v.z - m_LocalPosition.z);
            v = m_LocalRotation.Inverse().Rotate(v);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }

        // Moves along this transform's own axes (Space.Self).
        public void Translate(Vector3 translation)
        {
            Vector3 d = WorldRot.Rotate(translation);
            Vector3 p = position;
            position = new Vector3(p.x + d.x, p.y + d.y, p.z + d.z);
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }

    // Rotation kept as a unit quaternion of our own; exchanged with UnityEngine.Quaternion through Euler angles
    // (Unity's convention: Z first, then X, then Y).
    internal struct Rot
    {
        public double X, Y, Z, W;

        public static readonly Rot Identity = new Rot { W = 1.0 };

        public static Rot operator *(Rot a, Rot b)
        {
            return new Rot
            {
                W = a.W * b.W - a.X * b.X - a.Y * b.Y - a.Z * b.Z,
                X = a.W * b.X + a.X * b.W + a.Y * b.Z - a.Z * b.Y,
                Y = a.W * b.Y - a.X * b.Z + a.Y * b.W + a.Z * b.X,
                Z = a.W * b.Z + a.X * b.Y - a.Y * b.X + a.Z * b.W
            };
        }

        public Rot Inverse()
        {
            return new Rot { X = -X, Y = -Y, Z = -Z, W = W };
        }

        public bool IsIdentity
        {
            get { return X == 0.0 && Y == 0.0 && Z == 0.0; }
        }

        public Vector3 Rotate(Vector3 v)
        {
            if (IsIdentity)
            {
                return v;
            }
            double tx = 2.0 * (Y * v.z - Z * v.y);
            double ty = 2.0 * (Z * v.x - X * v.z);
            double tz = 2.0 * (X * v.y - Y * v.x);
            return new Vector3(
                (float)(v.x + W * tx + (Y * tz - Z * ty)),
                (float)(v.y + W * ty + (Z * tx - X * tz)),
                (float)(v.z + W * tz + (X * ty - Y * tx)));
        }

        public static Rot FromEuler(Vector3 e)
        {
            const double half = Math.PI / 360.0;
            Rot qx = new Rot { X = Math.Sin(e.x * half), W = Math.Cos(e.x * half) };
            Rot qy = new Rot { Y = Math.Sin(e.y * half), W = Math.Cos(e.y * half) };
            Rot qz = new Rot { Z = Math.Sin(e.z * half), W = Math.Cos(e.z * half) };
            return (qy * qx * qz).Normalized();
        }

        public Vector3 ToEuler()
        {
            double sx = 2.0 * (W * X - Y * Z);
            double x, y, z;
            if (Math.Abs(sx) < 0.999999)
            {
                x = Math.Asin(sx);
                y = Math.Atan2(2.0 * (X * Z + W * Y), 1.0 - 2.0 * (X * X + Y * Y));
                z = Math.Atan2(2.0 * (X * Y + W * Z), 1.0 - 2.0 * (X * X + Z * Z));
            }
            else
            {
                x = Math.Sign(sx) * Math.PI / 2.0;
                y = Math.Atan2(-2.0 * (X * Z - W * Y), 1.0 - 2.0 * (Y * Y + Z * Z));
                z = 0.0;
            }
            return new Vector3(Deg(x), Deg(y), Deg(z));
        }

        static float Deg(double rad)
        {
            double d = rad * 180.0 / Math.PI;
            d %= 360.0;
            if (d < 0.0)
            {
                d += 360.0;
            }
            float f = (float)d;
            return f >= 360f ? 0f : f;
        }

        Rot Normalized()
        {
            double n = Math.Sqrt(X * X + Y * Y + Z * Z + W * W);
            return n == 0.0 ? Identity : new Rot { X = X / n, Y = Y / n, Z = Z / n, W = W / n };
        }

        public Quaternion ToQuaternion()
        {
            return IsIdentity ? Quaternion.identity : Quaternion.Euler(ToEuler());
        }

        public static Rot FromQuaternion(Quaternion q)
        {
            return FromEuler(q.eulerAngles);
        }
    }
}
