/*
 * One row in a floor map room tooltip: SetData copies the icon sprite and display name from a map
 * marker's data into an image and a text label.
 */
using ELLEDEX.GameConstants;
using ELLEDEX.World;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.SmartTooltips
{
    public class FloorMapRoomContentEntry : MonoBehaviour
    {
        [SerializeField] private Image m_imgIcon = null;
        [SerializeField] private TextMeshProUGUI m_txtName = null;

        internal void SetData(MapMarkerData _mapMarkerData)
        {
            m_imgIcon.sprite = _mapMarkerData.MapIcon;
            m_txtName.text = _mapMarkerData.strDisplayName;
        }
    }
}
