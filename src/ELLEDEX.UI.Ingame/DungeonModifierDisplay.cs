/*
 * Shows one dungeon modifier as an icon with a state text, and shows the shared SmartTooltipUI
 * tooltip while the pointer is over its selectable. The name and milestone description are
 * localized when the pointer enters, so the tooltip uses the current language; leaving hides the
 * tooltip.
 */
using ELLEDEX.Loca;
using ELLEDEX.UI.Ingame.SmartTooltips;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame
{
    public class DungeonModifierDisplay : MonoBehaviour
    {
        [SerializeField]
        private Selectable               m_selectable;

        [SerializeField]
        private Image                    m_imgIcon;

        [SerializeField]
        private TextMeshProUGUI          m_txtActiveState;

        [SerializeField]
        private CustomLocalizedString    m_modifierName;

        [SerializeField]
        private CustomLocalizedString    m_milestoneDescription;

        private void Awake()
        {
            m_selectable.OnPointerEntered += OnPointerEntered;
            m_selectable.OnPointerExited += OnPointerExited;
        }

        private void OnPointerEntered()
        {
            SmartTooltipUI.Instance.ShowModifierTooltip(m_modifierName.strGetLocalizedText(), m_milestoneDescription.strGetLocalizedText());
        }

        private void OnPointerExited()
        {
            SmartTooltipUI.Instance.Hide();
        }

        public void SetVisualParameters(float _fIconAlpha, string _strActiveState)
        {
            // Setting the CanvasRenderer alpha fades the icon without changing the Image color.
            m_imgIcon.canvasRenderer.SetAlpha(_fIconAlpha);
            m_txtActiveState.text = _strActiveState;
        }
    }
}
