using System.Collections.Generic;
using ELLEDEX.GameState;

namespace ELLEDEX.StatTrackingSystem
{
    /// <summary>
    /// Values of statistics by stat, and the medals earned with them.
    /// </summary>
    public class StatTrackingData
    {
        private readonly Dictionary<GameplayStat_SO, int> m_dictStatValues = new Dictionary<GameplayStat_SO, int>();

        public List<MedalTierData> liEarnedMedalTiers
        {
            get;
        } = new List<MedalTierData>();

        /// <summary>
        /// The stat's value; 0 if it was never counted.
        /// </summary>
        public int iGetStatValue(GameplayStat_SO _statSO)
        {
            return _statSO != null && m_dictStatValues.TryGetValue(_statSO, out int iValue) ? iValue : 0;
        }

        public void ModifyStat(GameplayStat_SO _statSO, int _iAmount)
        {
            if (_statSO == null)
            {
                return;
            }
            m_dictStatValues[_statSO] = iGetStatValue(_statSO) + _iAmount;
        }

        /// <summary>
        /// Adds every value of _stats to this one's.
        /// </summary>
        public void AddStats(StatTrackingData _stats)
        {
            foreach (KeyValuePair<GameplayStat_SO, int> statValue in _stats.m_dictStatValues)
            {
                ModifyStat(statValue.Key, statValue.Value);
            }
        }
    }
}
