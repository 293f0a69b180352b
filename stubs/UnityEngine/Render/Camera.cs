// Stand-in for UnityEngine.Camera (Unity engine): renders nothing; converts between world, screen and rays with the camera's transform, Screen's size and a perspective or orthographic projection.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float NearClipPlane = 0.3f;

        float m_FieldOfView = 60f;
        float m_OrthographicSize = 5f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // Unity's default for a new camera is perspective; the NGUI camera sets it true.
        public bool orthographic { get; set; }

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        float Aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        // Half the visible height (y) at view depth z.
        float HalfHeightAt(float z)
        {
            if (orthographic)
            {
                return m_OrthographicSize;
            }
            return z * (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        Vector3 ToView(Vector3 world)
        {
            return Quaternion.Inverse(transform.rotation) * (world - transform.position);
        }

        Vector3 FromView(Vector3 view)
        {
            return transform.rotation * view + transform.position;
        }

        // x, y in pixels; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = ToView(position);
            float halfH = HalfHeightAt(v.z);
            float halfW = halfH * Aspect;
            float sx = (v.x / halfW + 1f) * 0.5f * Screen.width;
            float sy = (v.y / halfH + 1f) * 0.5f * Screen.height;
            return new Vector3(sx, sy, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeightAt(position.z);
            float halfW = halfH * Aspect;
            float nx = Screen.width > 0 ? position.x / Screen.width * 2f - 1f : 0f;
            float ny = Screen.height > 0 ? position.y / Screen.height * 2f - 1f : 0f;
            return FromView(new Vector3(nx * halfW, ny * halfH, position.z));
        }

        // The ray starts on the near plane; it runs from the camera's eye (perspective) or along
        // the view direction (orthographic).
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane));
            Vector3 direction = orthographic
                ? transform.rotation * Vector3.forward
                : (near - transform.position);
            return new Ray(near, direction.normalized);
        }
    }
}
