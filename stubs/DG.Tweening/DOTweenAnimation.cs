// Stand-in for DOTweenAnimation of the DOTween package (not available here): a tween set in the scene that moves its
// RectTransform target's anchored position to endValueV3 (DOTween's Move) or fades its CanvasGroup target's alpha to
// endValueFloat (Fade), evenly over duration seconds of game time, from the value the target had when it woke.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public Component target;
        public float duration = 1f;
        public Vector3 endValueV3;
        public float endValueFloat;

        private Vector2 m_v2StartPosition;
        private float m_fStartAlpha;
        private float m_fTime;
        private bool m_bPlaying;

        private void Awake()
        {
            if (target is RectTransform rtTarget)
            {
                m_v2StartPosition = rtTarget.anchoredPosition;
            }
            else if (target is CanvasGroup canvasGroup)
            {
                m_fStartAlpha = canvasGroup.alpha;
            }
        }

        /// <summary>
        /// Back to the start value, and plays from there.
        /// </summary>
        public void DORestart()
        {
            m_fTime = 0f;
            m_bPlaying = true;
            Apply();
        }

        public void DOPause()
        {
            m_bPlaying = false;
        }

        private void Update()
        {
            if (m_bPlaying)
            {
                m_fTime += Time.deltaTime;
                m_bPlaying = m_fTime < duration;
                Apply();
            }
        }

        private void Apply()
        {
            float t = m_fTime / duration;
            if (target is RectTransform rtTarget)
            {
                rtTarget.anchoredPosition = Vector2.Lerp(m_v2StartPosition, endValueV3, t);
            }
            else if (target is CanvasGroup canvasGroup)
            {
                canvasGroup.alpha = Mathf.Lerp(m_fStartAlpha, endValueFloat, t);
            }
        }
    }
}
