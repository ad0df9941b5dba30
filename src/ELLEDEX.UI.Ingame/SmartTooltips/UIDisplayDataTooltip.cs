/*
 * Fills a tooltip's title, subtitle, description and extra-text fields, either from plain strings
 * or from a UIDisplayDataContainer_SO whose localized Name, SubDescription and Description fill
 * the first three.
 */
using UnityEngine;
using TMPro;
using LB_Utility.Unity;

namespace ELLEDEX.UI.Ingame.SmartTooltips
{
    public class UIDisplayDataTooltip : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_txtTitle = default;
        [SerializeField] private TextMeshProUGUI m_txtSubtitle = default;
        [SerializeField] private TextMeshProUGUI m_txtDescription = default;
        [SerializeField] private TextMeshProUGUI m_txtAdditional = default;

        /// <summary>
        /// Localized text is resolved at call time and passed to the string overload; a null
        /// container throws on the first member access.
        /// </summary>
        internal void SetData(UIDisplayDataContainer_SO _uiDisplayDataSO, string _strAdditionalText) =>
            SetData(_uiDisplayDataSO.Name.strGetLocalizedText(), _uiDisplayDataSO.SubDescription.strGetLocalizedText(), _uiDisplayDataSO.Description.strGetLocalizedText(), _strAdditionalText);

        /// <summary>
        /// All four fields are overwritten, so passing null or empty extra text clears whatever a
        /// previous show left there.
        /// </summary>
        internal void SetData(string _strTitle, string _strSubtitle, string _strDescription, string _strAdditionalText)
        {
            m_txtTitle.text = _strTitle;
            m_txtSubtitle.text = _strSubtitle;
            m_txtDescription.text = _strDescription;
            m_txtAdditional.text = _strAdditionalText;
        }
    }
}
