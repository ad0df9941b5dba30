/*
 * Shows one effect keyword as two images that share a sprite. Only the untinted image's fill
 * tracks elapsed duration, so the tinted copy stays whole.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.EntityKeywords
{
    public class EntityKeywordDisplay : MonoBehaviour
    {
        [SerializeField] private Image m_imgIconTinted = default;
        [SerializeField] private Image m_imgIcon = default;

        public void Show(Sprite _keywordIcon)
        {
            m_imgIconTinted.sprite = _keywordIcon;
            m_imgIcon.sprite = _keywordIcon;

            UpdateRelativeKeywordDuration(0f);
            gameObject.SetActive(true);
        }

        public void UpdateRelativeKeywordDuration(float _fRelativeDuration)
        {
            // Relative duration 0.25 leaves a fill of 0.75. Show resets it to a full fill.
            m_imgIcon.fillAmount = 1f - _fRelativeDuration;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
