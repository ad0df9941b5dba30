/*
 * Keeps a label's colour in step with a toggle. Awake subscribes to the toggle's value changes and
 * colours the label for the first time, and OnDestroy unsubscribes. SetIsOnWithoutNotify, which
 * the toggle does not report, recolours the label itself.
 */
using ELLEDEX.Loca;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.InputUtils
{
    /// <summary>
    /// A toggle with a text label whose colour shows whether the toggle is on.
    /// </summary>
    public class ColoredTextToggle : MonoBehaviour
    {
        [SerializeField]
        private Toggle m_toggle = null;

        [SerializeField]
        private TextMeshProUGUI m_txtLabel = null;

        [SerializeField]
        private Color m_colorOn = Color.white;

        [SerializeField]
        private Color m_colorOff = Color.gray;

        public Toggle Toggle
        {
            get { return m_toggle; }
        }

        private void Awake()
        {
            m_toggle.onValueChanged.AddListener(OnToggleValueChanged);
            // No change event has fired yet, so this gives the label the colour of the starting
            // value.
            UpdateTextColor();
        }

        private void OnDestroy()
        {
            m_toggle.onValueChanged.RemoveListener(OnToggleValueChanged);
        }

        public void SetToggleText(string _strText)
        {
            m_txtLabel.text = _strText;
        }

        public void SetToggleText(CustomLocalizedString _text)
        {
            m_txtLabel.text = _text.strGetLocalizedText();
        }

        public void SetIsOnWithoutNotify(bool _bIsOn)
        {
            m_toggle.SetIsOnWithoutNotify(_bIsOn);
            // The toggle raises no onValueChanged here, so the listener would not recolour and the
            // label would keep the old colour.
            UpdateTextColor();
        }

        /// <summary>
        /// Tells the toggle's listeners its current value, as if it had just changed.
        /// </summary>
        public void InvokeToggleValueChanged()
        {
            // Fires with the unchanged isOn, so every listener, OnToggleValueChanged among them,
            // runs again.
            m_toggle.onValueChanged.Invoke(m_toggle.isOn);
        }

        private void OnToggleValueChanged(bool _bIsOn)
        {
            UpdateTextColor();
        }

        private void UpdateTextColor()
        {
            // For example, isOn true gives m_colorOn, which is white unless the inspector sets it.
            m_txtLabel.color = m_toggle.isOn ? m_colorOn : m_colorOff;
        }
    }
}
