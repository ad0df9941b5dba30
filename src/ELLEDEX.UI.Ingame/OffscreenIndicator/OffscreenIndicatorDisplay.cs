/*
 * Places a HUD marker at the screen position of a world point and, when off-screen mode is on and
 * the point leaves the configured viewport bounds, pins the marker to the edge of those bounds and
 * shows an arrow rotated toward the point. The owning UI calls UpdatePosition every frame with the
 * canvas size and bounds. SetIndicatorState switches off-screen mode.
 */
using LB_Utility.Unity.Extensions;
using UnityEngine;


namespace ELLEDEX.UI.Ingame.OffscreenIndicator
{
    public class OffscreenIndicatorDisplay : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_rectTransform = null;

        [SerializeField]
        private RectTransform m_rtOffscreenIndicator = null;

        public bool bUseOffscreenIndicator
        {
            get;
            private set;
        }

        public void SetIndicatorState(bool _bEnable)
        {
            bUseOffscreenIndicator = _bEnable;
            // The arrow is hidden whatever the new state is, and the next UpdatePosition decides
            // whether to show it again.
            m_rtOffscreenIndicator.gameObject.SetActive(false);
        }

        internal void UpdatePosition(Vector3 _v3WorldPosition, Vector2 _v2ScreenSize, Vector4 _v4OnScreenBounds)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            Vector2 v2ViewportPoint = Camera.main.WorldToViewportPoint(_v3WorldPosition);
            // The bounds vector holds the x range in x and y and the y range in z and w, matching
            // how the clamps below read it.
            bool bOffscreen = bUseOffscreenIndicator && !v2ViewportPoint.bIsWithinBounds(_v4OnScreenBounds.x, _v4OnScreenBounds.y, _v4OnScreenBounds.z, _v4OnScreenBounds.w);
            if (bOffscreen)
            {
                v2ViewportPoint = v2ViewportPoint.ClampX(_v4OnScreenBounds.x, _v4OnScreenBounds.y);
                v2ViewportPoint = v2ViewportPoint.ClampY(_v4OnScreenBounds.z, _v4OnScreenBounds.w);

                // The direction is measured from the viewport centre (0.5, 0.5). For example, a
                // point clamped to (1, 0.5) gives (1, 0), SignedAngle from up is -90, and the
                // arrow turns -90 degrees about z.
                Vector2 v2CanvasPointDir = new Vector2(v2ViewportPoint.x - 0.5f, v2ViewportPoint.y - 0.5f).normalized;
                m_rtOffscreenIndicator.localRotation = Quaternion.AngleAxis(Vector2.SignedAngle(Vector2.up, v2CanvasPointDir), Vector3.forward);
            }
            m_rtOffscreenIndicator.gameObject.SetActive(bOffscreen);

            // Viewport coordinates from 0 to 1 are scaled by the canvas size. For example, (0.25,
            // 0.5) on a 1920x1080 rect gives (480, 540).
            m_rectTransform.anchoredPosition = _v2ScreenSize * v2ViewportPoint;
        }

    }
}
