using Rewired;
using UnityEngine;

namespace ELLEDEX.UI.Core
{
    /// <summary>
    /// Turns its target about its up axis with the first player's horizontal camera input while its inputs are enabled.
    /// </summary>
    public class UiTransformRotationHandler : MonoBehaviour
    {
        [SerializeField]
        private float m_fDegreesPerSecond = 180f;

        private Transform m_tTarget = null;
        private bool m_bInputsEnabled = false;

        public void SetTarget(Transform _tTarget)
        {
            m_tTarget = _tTarget;
        }

        public void EnableInputs()
        {
            m_bInputsEnabled = true;
        }

        public void DisableInputs()
        {
            m_bInputsEnabled = false;
        }

        private void Update()
        {
            if (m_bInputsEnabled && m_tTarget != null)
            {
                float fDegrees = ReInput.players.GetPlayer(0).GetAxis(RewiredConsts.Actions.MoveCameraHorizontal) * m_fDegreesPerSecond * Time.unscaledDeltaTime;
                m_tTarget.Rotate(new Vector3(0f, fDegrees, 0f));
            }
        }
    }
}
