// Stand-in for UnityEngine.Rigidbody2D (Unity engine): holds state; moved by Physics2D's fixed step.
using System;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = 3,
        FreezeAll = 7
    }

    public sealed class Rigidbody2D : Component
    {
        private Vector2 _velocity;
        private Vector2 _force;
        private bool _asleep;
        private float _mass = 1f;
        private float _drag;
        private float _angularDrag = 0.05f;
        private float _gravityScale = 1f;
        private bool _isKinematic;
        private RigidbodyConstraints2D _constraints;

        public Vector2 velocity
        {
            get { return _velocity; }
            set { _velocity = value; _asleep = false; }
        }

        public float mass
        {
            get { return _mass; }
            set { _mass = value; }
        }

        public float drag
        {
            get { return _drag; }
            set { _drag = value; }
        }

        public float angularDrag
        {
            get { return _angularDrag; }
            set { _angularDrag = value; }
        }

        public float gravityScale
        {
            get { return _gravityScale; }
            set { _gravityScale = value; }
        }

        public bool isKinematic
        {
            get { return _isKinematic; }
            set { _isKinematic = value; }
        }

        public RigidbodyConstraints2D constraints
        {
            get { return _constraints; }
            set { _constraints = value; }
        }

        public Vector2 position
        {
            get { return transform.position; }
        }

        // Force is applied over the next fixed step; Impulse changes velocity at once.
        public void AddForce(Vector2 force)
        {
            AddForce(force, ForceMode2D.Force);
        }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (_isKinematic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                _velocity += force / EffectiveMass;
            }
            else
            {
                _force += force;
            }
            _asleep = false;
        }

        // A sleeping body is not moved until woken (WakeUp, a force, or a new velocity).
        public void Sleep()
        {
            // In this stub a body sleeps only when Sleep is called; Unity also puts a body to
            // sleep on its own once it comes to rest.
            _asleep = true;
        }

        public void WakeUp()
        {
            _asleep = false;
        }

        internal bool IsDynamic
        {
            get { return !_isKinematic; }
        }

        private float EffectiveMass
        {
            get { return _mass > 0.0001f ? _mass : 0.0001f; }
        }

        // One fixed step: gravity and forces (dynamic only), drag, constraints, then move.
        internal void Integrate(float dt)
        {
            if (_asleep)
            {
                _force = Vector2.zero;
                return;
            }
            if (!_isKinematic)
            {
                _velocity += Physics2D.gravity * (_gravityScale * dt) + _force * (dt / EffectiveMass);
                if (_drag > 0f)
                {
                    _velocity *= 1f / (1f + dt * _drag);
                }
            }
            _force = Vector2.zero;
            if ((_constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                _velocity.x = 0f;
            }
            if ((_constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                _velocity.y = 0f;
            }
            if (_velocity.x != 0f || _velocity.y != 0f)
            {
                Vector3 p = transform.position;
                transform.position = new Vector3(p.x + _velocity.x * dt, p.y + _velocity.y * dt, p.z);
            }
        }

        // Contact resolution: move out of another collider and stop moving into it.
        internal void PushOut(Vector2 delta, Vector2 normal)
        {
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + delta.x, p.y + delta.y, p.z);
            float into = Vector2.Dot(_velocity, normal);
            if (into < 0f)
            {
                _velocity -= normal * into;
            }
        }
    }
}
