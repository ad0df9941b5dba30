// Stand-in for TextMesh Pro's input field (the package is not available here): the text typed into it, shown by its
// text component, where a character its content type does not allow is refused, and onEndEdit when it is left.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public enum ContentType
        {
            Standard,
            IntegerNumber
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private TMP_Text m_TextComponent;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? "";
                m_TextComponent.text = m_Text;
            }
        }

        /// <summary>
        /// A character typed while the field is selected: an integer takes digits and a leading minus only.
        /// </summary>
        public void Append(char _cInput)
        {
            if (m_ContentType == ContentType.IntegerNumber && !char.IsDigit(_cInput) && !(_cInput == '-' && m_Text.Length == 0))
            {
                return;
            }
            text = m_Text + _cInput;
        }

        /// <summary>
        /// The field is left: its listeners get the text.
        /// </summary>
        public void DeactivateInputField()
        {
            m_OnEndEdit.Invoke(m_Text);
        }
    }
}
