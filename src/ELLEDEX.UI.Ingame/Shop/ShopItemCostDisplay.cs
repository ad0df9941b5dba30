/*
 * Shows a shop item's cost in one of three forms on shared widgets: text only, text with a
 * currency icon, or one or two currency icons with no text. Each SetCost overload first hides the
 * text and both icons through DisableAll, then turns on only the pieces its form uses, so widgets
 * from an earlier call never stay visible.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.Shop
{
    public class ShopItemCostDisplay : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_txtCostAmount = null;
        [SerializeField]
        private Image m_imgResourceIcon = null;
        [SerializeField]
        private Image m_imgExtraResourceIcon = null;

        private void DisableAll()
        {
            m_txtCostAmount.gameObject.SetActive(false);
            m_imgResourceIcon.gameObject.SetActive(false);
            m_imgExtraResourceIcon.gameObject.SetActive(false);
        }

        public void SetCost(string _strCostAmount, Color _textColor)
        {
            DisableAll();
            m_txtCostAmount.text = _strCostAmount;
            m_txtCostAmount.color = _textColor;
            m_txtCostAmount.gameObject.SetActive(true);
        }

        public void SetCost(string _strCostAmount, Color _textColor, Sprite _currencySprite)
        {
            DisableAll();
            m_txtCostAmount.text = _strCostAmount;
            m_txtCostAmount.color = _textColor;
            m_imgResourceIcon.sprite = _currencySprite;
            m_txtCostAmount.gameObject.SetActive(true);
            m_imgResourceIcon.gameObject.SetActive(true);
        }

        /// <summary>
        /// Icon-only form: the cost number is never shown as text and only decides whether the
        /// second icon appears.
        /// </summary>
        public void SetCost(Sprite _currencySprite, int _iCost)
        {
            DisableAll();
            // Integer division: a cost of 3 gives 1, so one icon shows; a cost of 4 gives 2, which
            // is greater than 1, so both show. Any cost of 4 or more shows the extra icon.
            bool extraCost = (_iCost / 2) > 1;
            if (extraCost)
            {
                m_imgExtraResourceIcon.sprite = _currencySprite;
            }
            // When extraCost is false the extra icon keeps its previous sprite, but it is hidden
            // on the next line.
            m_imgResourceIcon.sprite = _currencySprite;
            m_imgResourceIcon.gameObject.SetActive(true);
            m_imgExtraResourceIcon.gameObject.SetActive(extraCost);
        }
    }
}
