using System;
using UnityEngine;

namespace ELLEDEX.GameConstants
{
    /// <summary>
    /// How a kind of map marker is shown: icon, name, and which marker is listed first (the lowest priority).
    /// </summary>
    [Serializable]
    public class MapMarkerData
    {
        [SerializeField]
        private MapMarkerType m_eMarkerType = MapMarkerType.Undiscovered;

        [SerializeField]
        private Sprite m_mapIcon = null;

        [SerializeField]
        private string m_strDisplayName = string.Empty;

        [SerializeField]
        private int m_iRenderPriority = 0;

        public MapMarkerType eMarkerType
        {
            get { return m_eMarkerType; }
        }

        public Sprite MapIcon
        {
            get { return m_mapIcon; }
        }

        public string strDisplayName
        {
            get { return m_strDisplayName; }
        }

        public int iRenderPriority
        {
            get { return m_iRenderPriority; }
        }
    }
}
