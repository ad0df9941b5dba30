using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.CameraSystem.Ingame
{
    /// <summary>
    /// The ingame camera rig; the camera hangs below the parent that follows the players.
    /// </summary>
    public class CameraController : MonoBehaviourSingleton<CameraController>
    {
        [SerializeField]
        private Transform m_tCameraParent = null;

        [SerializeField]
        private Camera m_camera = null;

        public Camera Camera
        {
            get { return m_camera; }
        }

        public Transform tCameraParent
        {
            get { return m_tCameraParent; }
        }

        private void Awake()
        {
            CreateInstance();
        }
    }
}
