using System;
using System.Collections.Generic;
using LB_Utility.Singletons;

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
    /// Keeps which dungeon modifiers are on for the next run.
    /// </summary>
    public class DungeonDifficultyHandler : MonoBehaviourSingleton<DungeonDifficultyHandler>
    {
        private readonly HashSet<DungeonModifier> m_hsActiveModifiers = new HashSet<DungeonModifier>();

        public bool bAllModifiersActive
        {
            get { return m_hsActiveModifiers.Count == Enum.GetValues(typeof(DungeonModifier)).Length; }
        }

        public bool bAnyModifierActive
        {
            get { return m_hsActiveModifiers.Count > 0; }
        }

        public bool bChampionModifierActive
        {
            get { return m_hsActiveModifiers.Contains(DungeonModifier.Champion); }
        }

        public bool bVarietyModifierActive
        {
            get { return m_hsActiveModifiers.Contains(DungeonModifier.Variety); }
        }

        public bool bVolumeModifierActive
        {
            get { return m_hsActiveModifiers.Contains(DungeonModifier.Volume); }
        }

        private void Awake()
        {
            CreateInstance();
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
        /// Turns the modifier on if it is off, else off; returns whether it is on now.
        /// </summary>
        public bool bToggleModifier(DungeonModifier _eModifier)
        {
            SetModifierEnabled(_eModifier, !m_hsActiveModifiers.Contains(_eModifier));
            return m_hsActiveModifiers.Contains(_eModifier);
        }
    }
}
