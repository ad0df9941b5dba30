using System.Collections.Generic;
using ELLEDEX.GameState;

namespace ELLEDEX.StatTrackingSystem
{
    /// <summary>
    /// Values of statistics by the stat's name (as the player's progression saves them), and the medals earned with them.
    /// </summary>
    public class StatTrackingData
    {
        public Dictionary<string, int> m_dictStatValues = new Dictionary<string, int>();

        public List<MedalTierData> liEarnedMedalTiers
        {
            get;
        } = new List<MedalTierData>();

        /// <summary>
        /// The stat's value; 0 if it was never counted.
        /// </summary>
        public int iGetStatValue(GameplayStat_SO _statSO)
        {
            return _statSO != null && m_dictStatValues.TryGetValue(_statSO.name, out int iValue) ? iValue : 0;
        }

        public void ModifyStat(GameplayStat_SO _statSO, int _iAmount)
        {
            if (_statSO == null)
            {
                return;
            }
            m_dictStatValues[_statSO.name] = iGetStatValue(_statSO) + _iAmount;
        }

        /// <summary>
        /// Adds every value of _stats to this one's.
        /// </summary>
        public void AddStats(StatTrackingData _stats)
        {
            foreach (KeyValuePair<string, int> statValue in _stats.m_dictStatValues)
            {
                m_dictStatValues.TryGetValue(statValue.Key, out int iValue);
                m_dictStatValues[statValue.Key] = iValue + statValue.Value;
            }
        }
    }
}
