/*
 * Fills a faction reward tooltip from plain values. The four text fields take the name, subtitle,
 * description and collection state as given. The faction color tints both the title and subtitle
 * backgrounds, and a separate color tints the collection-state image. Nothing is hidden or
 * toggled, so empty strings simply show as empty fields.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.SmartTooltips
{
    public class FactionRewardTooltip : MonoBehaviour
    {
        [SerializeField] private Image m_imgTitleBackground = null;
        [SerializeField] private Image m_imgSubtitleBackground = null;
        [SerializeField] private Image m_imgCollectionState = null;
        
        [SerializeField] private TextMeshProUGUI m_txtName = null;
        [SerializeField] private TextMeshProUGUI m_txtSubtitle = null;
        [SerializeField] private TextMeshProUGUI m_txtDescription = null;
        [SerializeField] private TextMeshProUGUI m_txtCollectionState = null;

        public void SetData(string _strName, string _strSubtitle, string _strDescription, string _strCollectionState, Color _factionColor, Color _collectionStateColor)
        {
            m_txtName.text = _strName;
            m_txtSubtitle.text = _strSubtitle;
            m_txtDescription.text = _strDescription;
            m_txtCollectionState.text = _strCollectionState;

            m_imgTitleBackground.color = _factionColor;
            m_imgSubtitleBackground.color = _factionColor;
            m_imgCollectionState.color = _collectionStateColor;
        }
    }
}
