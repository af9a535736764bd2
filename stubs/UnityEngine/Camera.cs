// Stand-in for UnityEngine.Camera: orthographic projection over the whole screen; Camera.main by the "MainCamera" tag.
using UnityStandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float m_Aspect = -1f;
        public float orthographicSize { get; set; } = 5f;
        /// <summary>
        /// With no aspect set, this always uses Screen, even with a targetTexture; Unity uses the
        /// render target's size.
        /// </summary>
        public float aspect { get => m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; set => m_Aspect = value; }
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// Does nothing here; Unity renders the camera on the spot.
        /// </summary>
        public void Render() { }

        public static Camera main
        {
            get
            {
                foreach (var cam in Lifecycle.LiveObjects<Camera>(false))
                    if (cam.enabled && cam.CompareTag("MainCamera")) return cam;
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = 2f * orthographicSize, w = h * aspect;
            return new Vector3(v.x / w + 0.5f, v.y / h + 0.5f, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = 2f * orthographicSize, w = h * aspect;
            return transform.position + transform.rotation * new Vector3((position.x - 0.5f) * w, (position.y - 0.5f) * h, position.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        internal Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
    }
}
