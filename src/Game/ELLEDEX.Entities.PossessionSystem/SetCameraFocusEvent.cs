using LB_Utility.Unity.EventManager;
using UnityEngine;

namespace ELLEDEX.Entities.PossessionSystem
{
    /// <summary>
    /// m_goSender asks the camera to focus on m_tFocusTarget (null: back to the player) with the given smoothing and field of view.
    /// </summary>
    public class SetCameraFocusEvent : GeneralGameEvent
    {
        public GameObject m_goSender;
        public Transform m_tFocusTarget;
        public float m_fCameraSmoothTime;
        public float m_fFieldOfView;
        public float m_fZoomSmoothTime;

        public SetCameraFocusEvent(GameObject _goSender, Transform _tFocusTarget, float _fCameraSmoothTime, float _fFieldOfView, float _fZoomSmoothTime)
        {
            m_goSender = _goSender;
            m_tFocusTarget = _tFocusTarget;
            m_fCameraSmoothTime = _fCameraSmoothTime;
            m_fFieldOfView = _fFieldOfView;
            m_fZoomSmoothTime = _fZoomSmoothTime;
        }
    }
}
