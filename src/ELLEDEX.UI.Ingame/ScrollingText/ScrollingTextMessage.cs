/*
 * Shows one pooled floating text message over a world position. The spawner fills its text and
 * icon, then PlayAnimation stores the pool, screen rect and world anchor and starts the animation.
 * From then on Update re-projects the anchor into canvas space every frame and sends the message
 * back to its pool once the animation has stopped.
 */
namespace ELLEDEX.UI.Ingame.ScrollingText
{
    using LB_ObjectPooling.Unity;
    using ELLEDEX.GameConstants;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ScrollingTextMessage : MonoBehaviour
    {
        [SerializeField] RectTransform m_rectTransform;
        [SerializeField] TextMeshProUGUI m_text;
        [SerializeField] Image m_imgIcon;
        [SerializeField] Animation m_animation;

        /// <summary>
        /// Keeps Update idle until PlayAnimation runs, and again after Recycle while the object
        /// sits in the pool.
        /// </summary>
        bool m_bStartedPlaying = false;
        Vector3 m_v3InitialWorldPosition;
        Transform m_tFollowTarget;
        Rect m_screenRect;
        UnityObjectPool m_unityObjectPool;

        public RectTransform RectTransform { get { return m_rectTransform; } }

        private void Update()
        {
            if (!m_bStartedPlaying)
            {
                return;
            }

            // The viewport point runs from 0 to 1, so scaling by the rect size gives canvas units,
            // e.g. (0.5, 0.25) in a 1920x1080 rect gives (960, 270). When the follow target is
            // gone, the stored starting position is used.
            Vector2 v2NewAnchoredPosition = Camera.main.WorldToViewportPoint((m_tFollowTarget != null) ? m_tFollowTarget.position : m_v3InitialWorldPosition) * m_screenRect.size;
            // Lifts the message by its own height so it sits above the anchor.
            v2NewAnchoredPosition.y += m_rectTransform.sizeDelta.y;
            m_rectTransform.anchoredPosition = v2NewAnchoredPosition;
            if (!m_animation.isPlaying)
            {
                Recycle();
            }
        }

        private void Recycle()
        {
            m_unityObjectPool.Recycle(this);
            // The pool and flag are cleared so a recycled message does nothing until the next
            // PlayAnimation.
            m_unityObjectPool = null;
            m_bStartedPlaying = false;
        }
        
        public void PlayAnimation(UnityObjectPool _unityObjectPool, Transform _tFollowTarget, Rect _screenRect, bool _bOnlyUseInitialWorldPosition = false)
        {
            if (_bOnlyUseInitialWorldPosition)
            {
                m_v3InitialWorldPosition = _tFollowTarget.transform.position;
            }
            else
            {
                m_v3InitialWorldPosition = _tFollowTarget.transform.position;
                m_tFollowTarget = _tFollowTarget;
            }
            m_screenRect = _screenRect;
            m_unityObjectPool = _unityObjectPool;
            m_animation.Play();
            m_bStartedPlaying = true;
        }

        public void SetText(string _strText)
        {
            if (m_text != null)
            {
                m_text.text = _strText;
            }
        }

        public void SetTextAndIcon(string _strText, Sprite _icon)
        {
            SetText(_strText);
            if (m_imgIcon != null)
            {
                m_imgIcon.sprite = _icon;
            }
        }

        public void SetScale(float _fScale)
        {
            // Only enlarges; the spawner resets the RectTransform scale to one first, so a value
            // of 1 or below leaves the normal size.
            if (_fScale > 1.0f)
            {
                transform.localScale = Vector3.one * _fScale;
            }
        }
    }
}
