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
    }
}
