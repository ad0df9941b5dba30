using System;
using ELLEDEX.GameState;
using UnityEngine;

namespace ELLEDEX.StatTrackingSystem
{
    /// <summary>
    /// A medal of a run, earned when its stat reaches its required value; how often it was earned is a stat of its own.
    /// </summary>
    [Serializable]
    public class MedalTierData
    {
        [SerializeField]
        private string m_strName = string.Empty;

        [SerializeField]
        private string m_strDescription = string.Empty;

        [SerializeField]
        private Sprite m_icon = null;

        [SerializeField]
        private GameplayStat_SO m_statSO = null;

        [SerializeField]
        private int m_iRequiredValue = 1;

        [SerializeField]
        private GameplayStat_SO m_tierEarnedAmountStatSO = null;

        public Sprite Icon
        {
            get { return m_icon; }
        }

        public GameplayStat_SO StatSO
        {
            get { return m_statSO; }
        }

        public int iRequiredValue
        {
            get { return m_iRequiredValue; }
        }

        /// <summary>
        /// The lifetime stat that counts how often the medal was earned.
        /// </summary>
        public GameplayStat_SO TierEarnedAmountStatSO
        {
            get { return m_tierEarnedAmountStatSO; }
        }

        public string strGetName()
        {
            return m_strName;
        }

        public string strGetDescription()
        {
            return m_strDescription;
        }
    }
}
