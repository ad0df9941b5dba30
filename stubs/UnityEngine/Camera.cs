// Stand-in for UnityEngine.Camera (Unity is not available here): the main camera and where a point of the world lies
// in its viewport, as Unity computes it for a perspective camera, and the view size of an orthographic one. Nothing is
// rendered; the main camera is the first enabled camera tagged MainCamera.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] private float m_fieldOfView = 60f;
        [SerializeField] private float m_orthographicSize = 5f;

        /// <summary>
        /// Half the height an orthographic camera sees, in world units.
        /// </summary>
        public float orthographicSize
        {
            get { return m_orthographicSize; }
            set { m_orthographicSize = value; }
        }

        /// <summary>
        /// The view's width over its height: the screen's.
        /// </summary>
        public float aspect
        {
            get { return Screen.width / (float)Screen.height; }
        }

        public static Camera main
        {
            get
            {
                foreach (GameObject goRoot in Engine.GetRootGameObjects())
                {
                    foreach (Camera camera in goRoot.GetComponentsInChildren<Camera>())
                    {
                        if (camera.isActiveAndEnabled && camera.gameObject.tag == "MainCamera")
                        {
                            return camera;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The point in the viewport: (0, 0) at the screen's lower left, (1, 1) at its upper right; z is the distance in
        /// front of the camera in world units.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 _v3Position)
        {
            Vector3 v3Local = Quaternion.Inverse(transform.rotation) * (_v3Position - transform.position);
            float fTanHalfFov = (float)Math.Tan(m_fieldOfView * 0.5f * Mathf.Deg2Rad);
            float fX = v3Local.x / (v3Local.z * fTanHalfFov * aspect);
            float fY = v3Local.y / (v3Local.z * fTanHalfFov);
            return new Vector3(fX * 0.5f + 0.5f, fY * 0.5f + 0.5f, v3Local.z);
        }
    }
}
