using ELLEDEX.Achievements;
using ELLEDEX.GameState;
using ELLEDEX.SaveLoad;
using ELLEDEX.StatTrackingSystem.EventListener;
using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.StatTrackingSystem
{
    /// <summary>
    /// Counts the statistics of a run while it is tracked and awards the medals whose stat reaches their value;
    /// a finished run adds its statistics and medals to the lifetime statistics, kept in the player's progression.
    /// </summary>
    public class StatTracker : MonoBehaviourSingleton<StatTracker>
    {
        public const string c_strLifeTimeStatsKey = "LifeTimeStats";

        [SerializeField]
        private MedalTierData[] m_arMedalTiers = new MedalTierData[0];

        private bool m_bTracking = false;
        private StatTrackingData m_lifeTimeStats = null;

        /// <summary>
        /// The statistics of all finished runs, loaded from the player's progression when first asked for.
        /// </summary>
        public StatTrackingData LifeTimeStats
        {
            get { return m_lifeTimeStats ??= SaveLoadManager.Instance.LoadProgressionDataWithKey(c_strLifeTimeStatsKey, new StatTrackingData()); }
        }

        /// <summary>
        /// The statistics of the run being tracked; null when no run is.
        /// </summary>
        public StatTrackingData RuntimeStats
        {
            get; private set;
        }

        private void Awake()
        {
            CreateInstance();
        }

        public void StartTracking()
        {
            RuntimeStats = new StatTrackingData();
            StatTrackingEventListener.liProgressedPursuits.Clear();
            m_bTracking = true;
        }

        public void StopTracking()
        {
            m_bTracking = false;
        }

        /// <summary>
        /// Adds _iAmount to the stat of the tracked run and to the pursuits that track it; medals of that stat whose
        /// value is reached are earned.
        /// </summary>
        public void ModifyStat(GameplayStat_SO _statSO, int _iAmount)
        {
            if (!m_bTracking || RuntimeStats == null)
            {
                return;
            }
            RuntimeStats.ModifyStat(_statSO, _iAmount);
            StatTrackingEventListener.Instance.AddPursuitPoints(_statSO, _iAmount);
            AchievementUnlocker.OnStatModified(_statSO, LifeTimeStats.iGetStatValue(_statSO) + RuntimeStats.iGetStatValue(_statSO));

            foreach (MedalTierData medalTier in m_arMedalTiers)
            {
                if (medalTier.StatSO == _statSO && !RuntimeStats.liEarnedMedalTiers.Contains(medalTier)
                    && RuntimeStats.iGetStatValue(_statSO) >= medalTier.iRequiredValue)
                {
                    RuntimeStats.liEarnedMedalTiers.Add(medalTier);
                }
            }
        }

        /// <summary>
        /// Ends the tracked run: its statistics go to the lifetime statistics, and its medals too unless it was aborted;
        /// the lifetime statistics are kept in the player's progression.
        /// </summary>
        public void FinishTrackingProcess(bool _bRunAborted)
        {
            m_bTracking = false;
            if (RuntimeStats == null)
            {
                return;
            }
            LifeTimeStats.AddStats(RuntimeStats);
            if (!_bRunAborted)
            {
                foreach (MedalTierData medalTier in RuntimeStats.liEarnedMedalTiers)
                {
                    LifeTimeStats.ModifyStat(medalTier.TierEarnedAmountStatSO, 1);
                }
            }
            SaveLoadManager.Instance.SaveProgressionData(c_strLifeTimeStatsKey, LifeTimeStats);
            RuntimeStats = null;
        }

        /// <summary>
        /// Forgets the lifetime statistics, so that the next access loads them from the player's progression again.
        /// </summary>
        public void DisposeLifetimeStats()
        {
            m_lifeTimeStats = null;
        }
    }
}
