using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core.CustomControls
{
    /// <summary>
    /// A button of the game's UI with a tooltip: a text of its own, shown while the pointer is over the button.
    /// </summary>
    public class UIButton : Button
    {
        [SerializeField]
        private TextMeshProUGUI m_txtTooltip;

        protected override void Awake()
        {
            base.Awake();
            m_txtTooltip.gameObject.SetActive(false);
        }

        public void SetTooltip(string _strTooltip)
        {
            m_txtTooltip.text = _strTooltip;
        }

        public override void OnPointerEnter(PointerEventData _eventData)
        {
            base.OnPointerEnter(_eventData);
            m_txtTooltip.gameObject.SetActive(true);
        }

        public override void OnPointerExit(PointerEventData _eventData)
        {
            base.OnPointerExit(_eventData);
            m_txtTooltip.gameObject.SetActive(false);
        }
    }
}
