using System.Collections.Generic;
using ELLEDEX.GameState;
using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.StatTrackingSystem.EventListener
{
    /// <summary>
    /// Keeps the pursuits' progress, earned from the stats they track, and which pursuits progressed in the current run.
    /// </summary>
    public class StatTrackingEventListener : MonoBehaviourSingleton<StatTrackingEventListener>
    {
        [SerializeField]
        private GameplayPursuit_SO[] m_arPursuitSOs = new GameplayPursuit_SO[0];

        /// <summary>
        /// The pursuits that earned points in the current run, in the order they first did.
        /// </summary>
        public static List<PursuitProgressionData> liProgressedPursuits
        {
            get;
        } = new List<PursuitProgressionData>();

        public RuntimePursuitData[] arRuntimePursuitData
        {
            get; private set;
        }

        private void Awake()
        {
            CreateInstance();
            arRuntimePursuitData = new RuntimePursuitData[m_arPursuitSOs.Length];
            for (int i = 0; i < m_arPursuitSOs.Length; i++)
            {
                arRuntimePursuitData[i] = new RuntimePursuitData(m_arPursuitSOs[i]);
            }
        }

        /// <summary>
        /// The pursuits that track the stat earn its amount as points in the current run.
        /// </summary>
        public void AddPursuitPoints(GameplayStat_SO _statSO, int _iPoints)
        {
            foreach (RuntimePursuitData runtimePursuitData in arRuntimePursuitData)
            {
                if (runtimePursuitData.PursuitSO.TrackedStatSO != _statSO)
                {
                    continue;
                }
                PursuitProgressionData progressionData = liProgressedPursuits.Find(_data => _data.m_runtimePursuitData == runtimePursuitData);
                if (progressionData == null)
                {
                    progressionData = new PursuitProgressionData
                    {
                        m_runtimePursuitData = runtimePursuitData,
                        m_iLevelBefore = runtimePursuitData.iPursuitLevel,
                        m_fLevelProgressBefore = runtimePursuitData.fGetLevelProgress()
                    };
                    liProgressedPursuits.Add(progressionData);
                }

                runtimePursuitData.AddPoints(_iPoints);
                progressionData.m_iLevelAfter = runtimePursuitData.iPursuitLevel;
                progressionData.m_fLevelProgressAfter = runtimePursuitData.fGetLevelProgress();
            }
        }
    }
}
