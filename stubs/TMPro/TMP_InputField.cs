// Stand-in for TextMesh Pro's input field (the package is not available here): its text, shown by its text component
// and cut to its character limit; selected it sends onSelect and takes input, where a character its content type does
// not allow is refused; typing sends onValueChanged, and ending the input (DeactivateInputField, as Enter does) sends
// onEndEdit. The start's `type` types into it.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, ISelectHandler
    {
        /// <summary>
        /// Only two content types here; TextMesh Pro also has others, such as DecimalNumber and
        /// Password.
        /// </summary>
        public enum ContentType
        {
            Standard,
            IntegerNumber
        }

        [Serializable]
        public class SelectionEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] private TMP_Text m_TextComponent;
        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        private bool m_bAllowInput;

        public SelectionEvent onSelect = new SelectionEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
        }

        /// <summary>
        /// The most characters the text takes; 0 for no limit.
        /// </summary>
        public int characterLimit
        {
            // There is no setter here, unlike TextMesh Pro's characterLimit.
            get { return m_CharacterLimit; }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                string strText = value ?? "";
                strText = m_CharacterLimit > 0 && strText.Length > m_CharacterLimit ? strText.Substring(0, m_CharacterLimit) : strText;
                if (strText == m_Text)
                {
                    return;
                }
                m_Text = strText;
                if (m_TextComponent != null)
                {
                    m_TextComponent.text = m_Text;
                }
                onValueChanged.Invoke(m_Text);
            }
        }

        public void OnSelect(BaseEventData _eventData)
        {
            onSelect.Invoke(m_Text);
            m_bAllowInput = true;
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

        public void DeactivateInputField()
        {
            if (!m_bAllowInput)
            {
                return;
            }
            m_bAllowInput = false;
            m_OnEndEdit.Invoke(m_Text);
        }
    }
}
