/*
 * Fills a faction reputation tooltip: SetData writes name, description and progress into three
 * text labels and tints the name and subtitle backgrounds with the same faction colour.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame
{
    public class FactionReputationTooltip : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_txtFactionName;
        [SerializeField]
        private TextMeshProUGUI m_txtFactionDescription;
        [SerializeField]
        private TextMeshProUGUI m_txtReputationProgress;

        [SerializeField]
        private Image m_imgBgName;
        [SerializeField]
        private Image m_imgBgSubtitle;

        #region Interface

        /// <summary>
        /// The progress arrives as ready-made text and is shown as given; no number formatting
        /// happens here.
        /// </summary>
        public void SetData(string _strFactionName, string _strFactionDescription, string _strReputationProgress, Color _factionColor)
        {
            m_txtFactionName.text = _strFactionName;
            m_txtFactionDescription.text = _strFactionDescription;
            m_txtReputationProgress.text = _strReputationProgress;
            m_imgBgName.color = _factionColor;
            m_imgBgSubtitle.color = _factionColor;
        }

        #endregion
    }
}
