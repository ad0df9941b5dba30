/*
 * Holds a text label and an image and sets their text and sprite from the values passed in;
 * SetData sets both, icon first, and changes nothing else.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.SpellSelection
{
    public class IconTextPair : UIBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_text;
        [SerializeField]
        private Image m_image;

        public void SetData(string _strText, Sprite _icon)
        {
            SetIcon(_icon);
            SetText(_strText);
        }

        public void SetText(string _strText)
        {
            m_text.text = _strText;
        }

        public void SetIcon(Sprite _icon)
        {
            m_image.sprite = _icon;
        }
    }
}
