using System;
using System.Collections.Generic;
using ELLEDEX.PlayerProgression;
using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.DungeonSystem
{
    /// <summary>
    /// The modifiers that make a dungeon run harder.
    /// </summary>
    public enum DungeonModifier
    {
        Champion,
        Variety,
        Volume
    }

    /// <summary>
    /// Keeps which dungeon modifiers are on for the next run; a modifier is unlocked by its progression milestone.
    /// </summary>
    public class DungeonDifficultyHandler : MonoBehaviourSingleton<DungeonDifficultyHandler>
    {
        [SerializeField]
        private ProgressionMilestoneBase_SO m_varietyUnlockMilestone = null;

        [SerializeField]
        private ProgressionMilestoneBase_SO m_volumeUnlockMilestone = null;

        [SerializeField]
        private ProgressionMilestoneBase_SO m_championUnlockMilestone = null;

        private readonly HashSet<DungeonModifier> m_hsActiveModifiers = new HashSet<DungeonModifier>();

        public bool bAllModifiersActive
        {
            get { return m_hsActiveModifiers.Count == Enum.GetValues(typeof(DungeonModifier)).Length; }
        }

        public bool bAnyModifierActive
        {
            get { return m_hsActiveModifiers.Count > 0; }
        }

        public bool bVarietyModifierActive
        {
            get { return m_hsActiveModifiers.Contains(DungeonModifier.Variety); }
        }

        public bool bVolumeModifierActive
        {
            get { return m_hsActiveModifiers.Contains(DungeonModifier.Volume); }
        }

        public bool bChampionModifierActive
        {
            get { return m_hsActiveModifiers.Contains(DungeonModifier.Champion); }
        }

        private void Awake()
        {
            CreateInstance();
        }

        /// <summary>
        /// Whether the player has unlocked the modifier's milestone.
        /// </summary>
        public bool bIsModifierUnlocked(DungeonModifier _eModifier)
        {
            ProgressionMilestoneBase_SO milestoneSO = _eModifier switch
            {
                DungeonModifier.Variety => m_varietyUnlockMilestone,
                DungeonModifier.Volume => m_volumeUnlockMilestone,
                _ => m_championUnlockMilestone
            };
            return ProgressionSaveData.bIsProgressionMilestoneUnlocked(milestoneSO);
        }

        public void SetModifierEnabled(DungeonModifier _eModifier, bool _bEnabled)
        {
            if (_bEnabled)
            {
                m_hsActiveModifiers.Add(_eModifier);
            }
            else
            {
                m_hsActiveModifiers.Remove(_eModifier);
            }
        }

        /// <summary>
        /// Turns on every modifier the player has unlocked.
        /// </summary>
        public void EnableAllUnlockedModifiers()
        {
            foreach (DungeonModifier eModifier in Enum.GetValues(typeof(DungeonModifier)))
            {
                if (bIsModifierUnlocked(eModifier))
                {
                    m_hsActiveModifiers.Add(eModifier);
                }
            }
        }

        /// <summary>
        /// Turns the modifier on if it is off, else off; returns whether it is on now.
        /// </summary>
        public bool bToggleModifier(DungeonModifier _eModifier)
        {
            SetModifierEnabled(_eModifier, !m_hsActiveModifiers.Contains(_eModifier));
            return m_hsActiveModifiers.Contains(_eModifier);
        }
    }
}
