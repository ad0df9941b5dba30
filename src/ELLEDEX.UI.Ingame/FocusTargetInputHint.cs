/*
 * Places a UI hint over a world-space target by converting the target's position to viewport
 * coordinates, scaling it by a rect size from the caller and adding a vertical offset. The hint is
 * shown only while a target is assigned. Disable turns it off for good, because nothing clears
 * m_bDisabled afterwards.
 */
using UnityEngine;


namespace ELLEDEX.UI.Ingame
{
    public class FocusTargetInputHint : MonoBehaviour
    {

        // Instanced Variables =====================================================================

        [SerializeField] private RectTransform m_rectTransform = default;

        private Transform m_tFollowTarget;

        private bool m_bDisabled;

        // MonoBehaviour Methods ===================================================================

        private void Awake()
        {
            gameObject.SetActive(false);
        }

        // Instance Methods  =====================================================================

        internal void OnUpdate(Vector2 _v2RectSize, float _fYOffset)
        {
            if (m_bDisabled || m_tFollowTarget == null)
            {
                return;
            }

            // Viewport coordinates run from 0 to 1 across the camera. A target at viewport (0.5,
            // 0.25) with size (1920, 1080) and offset 50 lands at (960, 320).
            m_rectTransform.anchoredPosition =
                (Vector2)Camera.main.WorldToViewportPoint(m_tFollowTarget.position)
                * _v2RectSize + Vector2.up * _fYOffset;
        }

        internal void OnPlayerTargetingDataChanged(Transform _tFollowTarget)
        {
            if (m_bDisabled)
            {
                return;
            }

            m_tFollowTarget = _tFollowTarget;

            gameObject.SetActive(m_tFollowTarget != null);
        }

        internal void Disable()
        {
            m_bDisabled = true;

            gameObject.SetActive(false);
        }
    }
}
