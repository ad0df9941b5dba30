/*
 * Fills a floor map room tooltip with the title text and color, one row per marker type in the
 * room, and a teleport-blocked note. Rows come from a fixed array of entries set up in the prefab.
 * Each marker type is turned into its icon and name through the global map marker constants.
 */
using System.Collections.Generic;
using ELLEDEX.GameConstants;
using ELLEDEX.World;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.SmartTooltips
{
    public class FloorMapRoomSlotTooltip : MonoBehaviour
    {
        [SerializeField] private TMPro.TextMeshProUGUI m_txtRoomName = null;
        [SerializeField] private Image m_imgTitleBackground = null;
        [SerializeField] private RectTransform m_rtRoomContentParent = null;
        [SerializeField] private GameObject m_goTeleportBlockedInfo = null;
        [SerializeField] private FloorMapRoomContentEntry p_roomContentEntry = null;
        [SerializeField] private FloorMapRoomContentEntry[] m_arRoomContentEntries = null;

        internal void SetData(List<MapMarkerType> _liRoomContents, string _strRoomName, Color _titleColor, bool _bTeleportBlocked)
        {
            m_txtRoomName.text = _strRoomName;
            m_imgTitleBackground.color = _titleColor;
            
            // Entries beyond the content count are hidden, and contents beyond the array length
            // get no row. Example: 2 contents with 4 entries shows entries 0 and 1 and hides 2 and
            // 3.
            for (int i = 0; i < m_arRoomContentEntries.Length; i++)
            {
                bool bShouldBeVisible = _liRoomContents.Count > i;
                
                if (bShouldBeVisible)
                {
                    m_arRoomContentEntries[i].SetData(GameConstants.GameConstants.Instance.MapMarkerConstants.GetMapMarkerData(_liRoomContents[i]));
                }

                m_arRoomContentEntries[i].gameObject.SetActive(bShouldBeVisible);
            }
            
            m_goTeleportBlockedInfo.SetActive(_bTeleportBlocked);
        }
    }
}
