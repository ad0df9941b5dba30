/*
 * Shows a medal's title and description by copying the two given strings straight into two text
 * fields, with no formatting or visibility changes.
 */
using TMPro;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.SmartTooltips
{
    public class MedalTooltip : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_txtTitle = null;
        [SerializeField] private TextMeshProUGUI m_txtDescription = null;

        internal void SetData(string _strTitle, string _strDescription)
        {
            m_txtTitle.text = _strTitle;
            m_txtDescription.text = _strDescription;
        }
    }
}
