using System;
using ELLEDEX.GameState;
using ELLEDEX.StatTrackingSystem;
using ELLEDEX.UI.Core;
using TMPro;
using UnityEngine;

namespace ELLEDEX.UI.Miscellaneous.LifetimeStats
{
    /// <summary>
    /// The screen with a player's lifetime statistics, one text a stat.
    /// </summary>
    public class LifetimeStatsUI : UIScreenBase
    {
        [Serializable]
        public class StatEntry
        {
            public GameplayStat_SO m_statSO;
            public TextMeshProUGUI m_txtValue;
        }

        [SerializeField]
        private TextMeshProUGUI m_txtPlayerName = null;

        [SerializeField]
        private StatEntry[] m_arStatEntries = new StatEntry[0];

        /// <summary>
        /// Shows the values of _stats with the name of the player they belong to.
        /// </summary>
        public void LoadStatValues(StatTrackingData _stats, string _strPlayerName)
        {
            m_txtPlayerName.text = _strPlayerName;
            foreach (StatEntry statEntry in m_arStatEntries)
            {
                statEntry.m_txtValue.text = _stats.iGetStatValue(statEntry.m_statSO).ToString();
            }
        }
    }
}
