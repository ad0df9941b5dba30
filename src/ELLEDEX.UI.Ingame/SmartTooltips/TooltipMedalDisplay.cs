/*
 * Shows a medal icon with an "x<amount>" count, and draws both in dimmed colors when the amount is
 * not positive.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

namespace ELLEDEX.UI.Ingame.SmartTooltips
{
    public class TooltipMedalDisplay : MonoBehaviour
    {
        [SerializeField] private Image m_imgIcon = default;
        [SerializeField] private TextMeshProUGUI m_txtAmount = default;

        /// <summary>
        /// The default is a light grey at about one-third opacity (170/255 per channel, 85/255
        /// alpha). Both defaults can be overridden in the inspector.
        /// </summary>
        [SerializeField] private Color m_zeroAmountIconColor = new Color(170f / 255f, 170f / 255f, 170f / 255f, 85f / 255f);
        [SerializeField] private Color m_zeroAmountTextColor = new Color(170f / 255f, 170f / 255f, 170f / 255f, 85f / 255f);

        internal void SetIconAndAmount(Sprite _icon, int _iAmount)
        {
            m_imgIcon.sprite = _icon;
            // For example, 3 becomes "x3".
            m_txtAmount.text = string.Format("x{0}", _iAmount);

            // Only amounts above zero get white; zero and negative amounts both use the dimmed
            // colors.
            m_imgIcon.color = _iAmount > 0 ? Color.white : m_zeroAmountIconColor;
            m_txtAmount.color = _iAmount > 0 ? Color.white : m_zeroAmountTextColor;
        }
    }
}
