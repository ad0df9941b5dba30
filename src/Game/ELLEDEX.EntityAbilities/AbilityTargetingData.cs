using System;
using UnityEngine;

namespace ELLEDEX.EntityAbilities
{
    /// <summary>
    /// How an ability takes its target: aimed by the player's cursor, or at the target the player has.
    /// </summary>
    [Serializable]
    public class AbilityTargetingData
    {
        /// <summary>
        /// When true, the target indicator follows the entity cursor while the ability is cast.
        /// </summary>
        [SerializeField]
        private bool m_bIsAimed = false;

        public bool bIsAimed
        {
            get { return m_bIsAimed; }
        }
    }
}
