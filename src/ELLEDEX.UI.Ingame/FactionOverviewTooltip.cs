/*
 * Fills a faction tooltip: SetData writes the name and description into two text labels, tints the
 * name and subtitle backgrounds with one faction colour, and swaps the crest sprite.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame
{
    public class FactionOverviewTooltip : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_txtFactionName;
        [SerializeField]
        private TextMeshProUGUI m_txtFactionDescription;

        [SerializeField]
        private Image m_imgBgName;
        [SerializeField]
        private Image m_imgBgSubtitle;

        [SerializeField]
        private Image m_imgFactionCrest;

        #region Interface

        /// <summary>
        /// Every field is overwritten on each call, so nothing from a previously shown faction
        /// stays visible.
        /// </summary>
        public void SetData(string _strFactionName, string _strFactionDescription, Color _factionColor, Sprite _factionCrest)
        {
            m_txtFactionName.text = _strFactionName;
            m_txtFactionDescription.text = _strFactionDescription;
            m_imgBgName.color = _factionColor;
            m_imgBgSubtitle.color = _factionColor;
            m_imgFactionCrest.sprite = _factionCrest;
        }

        #endregion
    }
}
