using System;
using UnityEngine;

namespace ELLEDEX.GameConstants
{
    /// <summary>
    /// The map markers, one entry a kind.
    /// </summary>
    public class MapMarkerConstants : ScriptableObject
    {
        [SerializeField]
        private MapMarkerData[] m_arMapMarkerData = new MapMarkerData[0];

        /// <summary>
        /// The entry of the marker type, or null if it has none.
        /// </summary>
        public MapMarkerData GetMapMarkerData(MapMarkerType _eMarkerType)
        {
            return Array.Find(m_arMapMarkerData, _data => _data != null && _data.eMarkerType == _eMarkerType);
        }
    }
}
