using UnityEngine;

namespace ELLEDEX.StatTrackingSystem.EventListener
{
    /// <summary>
    /// The points a pursuit has earned (those of the finished runs are its stat's lifetime value), and the level and
    /// unlocked pieces they make.
    /// </summary>
    public class RuntimePursuitData
    {
        private int m_iPursuitPoints = 0;

        public GameplayPursuit_SO PursuitSO
        {
            get; private set;
        }

        public int iPursuitLevel
        {
            get { return m_iPursuitPoints / PursuitSO.iPointsPerLevel; }
        }

        public int iTotalAssociatedCustomizationPieces
        {
            get { return PursuitSO.iAssociatedCustomizationPieces; }
        }

        public int iUnlockedAssociatedCustomizationPieces
        {
            get { return Mathf.Min(iPursuitLevel, iTotalAssociatedCustomizationPieces); }
        }

        public RuntimePursuitData(GameplayPursuit_SO _pursuitSO)
        {
            PursuitSO = _pursuitSO;
            m_iPursuitPoints = StatTracker.Instance.LifeTimeStats.iGetStatValue(_pursuitSO.TrackedStatSO);
        }

        /// <summary>
        /// How far the pursuit is into its current level, 0 to 1.
        /// </summary>
        public float fGetLevelProgress()
        {
            return (m_iPursuitPoints % PursuitSO.iPointsPerLevel) / (float)PursuitSO.iPointsPerLevel;
        }

        public void AddPoints(int _iPoints)
        {
            m_iPursuitPoints += _iPoints;
        }
    }
}
