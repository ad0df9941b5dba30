/*
 * A toggle for one achievement sub-category in the app's grid, showing a title and a progress
 * fill. Pointer enter and exit and toggle value changes are rebroadcast through static events that
 * carry this display or its iIndex, so one subscriber handles every instance without wiring each
 * one. The grid sets iIndex when the display spawns and fills its data through SetSubCategoryData.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.AchievementApp
{
    public class AchievementAppSubCategoryDisplay : MonoBehaviour
    {
        internal delegate void AwardSubCategoryPointerEvent(
            AchievementAppSubCategoryDisplay _awardSubCategoryDisplay, bool _bPointerEntered);
        internal static event AwardSubCategoryPointerEvent OnAwardSubCategoryPointerChanged = null;

        internal delegate void SubCategoryToggleValueChangedEvent(bool _bValue, int _iIndex);
        /// <summary>
        /// This is a static delegate field rather than an event, though subscribers still add and
        /// remove handlers with += and -=.
        /// </summary>
        internal static SubCategoryToggleValueChangedEvent OnSubCategoryToggleValueChanged = null;
        
        [SerializeField]
        private Toggle m_toggle = null;
        internal Toggle Toggle
        {
            get { return m_toggle; }
        }

        [SerializeField]
        private CanvasGroup m_canvasGroupAll = null;

        [SerializeField]
        private Image m_imgUnlockedProgress = null;

        [SerializeField]
        private TextMeshProUGUI m_txtTitle = null;

        // My index.
        internal int iIndex { get; set; }


        private void Awake()
        {
            // Listen to pointer events.
            m_toggle.OnPointerEntered += OnPointerEnteredToggle;
            m_toggle.OnPointerExited += OnPointerExitedToggle;

            m_toggle.onValueChanged.AddListener(OnToggleValueChanged);
        }
        private void OnDestroy()
        {
            // The serialized reference may already be gone, or never assigned, when the object is
            // torn down.
            if (m_toggle != null)
            {
                // Tooltip stuff.
                m_toggle.OnPointerEntered -= OnPointerEnteredToggle;
                m_toggle.OnPointerExited -= OnPointerExitedToggle;

                m_toggle.onValueChanged.RemoveListener(OnToggleValueChanged);
            }
        }

        internal void SetSubCategoryData(
            string _strName, float _fAlpha, float _fDiscoveryProgress, Color _progressColor)
        {
            m_txtTitle.text = _strName;
            m_imgUnlockedProgress.color = _progressColor;

            m_canvasGroupAll.alpha = _fAlpha;

            SetProgress(_fDiscoveryProgress);

            m_canvasGroupAll.blocksRaycasts = true;
            m_canvasGroupAll.alpha = _fAlpha;
        }
        
        private void SetProgress(float _fUnlockProgress)
        {
            // Only the right anchor moves: a progress of 0.4 puts the fill's right edge at 40% of
            // its parent's width, and the vertical anchors are kept.
            m_imgUnlockedProgress.rectTransform.anchorMax = new Vector2(
                _fUnlockProgress, m_imgUnlockedProgress.rectTransform.anchorMax.y);
        }

        private void OnToggleValueChanged(bool _bValue)
        {
            // Reports iIndex rather than the toggle, because the screen uses it to index its
            // loaded sub-categories.
            OnSubCategoryToggleValueChanged?.Invoke(_bValue, iIndex);
        }

        private void OnPointerEnteredToggle()
        {
            OnAwardSubCategoryPointerChanged?.Invoke(this, true);
        }
        private void OnPointerExitedToggle()
        {
            OnAwardSubCategoryPointerChanged?.Invoke(this, false);
        }
    }
}
