using System.Collections.Generic;
using UnityEngine;

namespace ELLEDEX.EntityAbilities
{
    /// <summary>
    /// A list of abilities, e.g. the spells the players can learn.
    /// </summary>
    public class AbilityContainer : ScriptableObject
    {
        [SerializeField]
        private List<SpellAbility> m_liAbilities = new List<SpellAbility>();

        public List<SpellAbility> liAbilities
        {
            get { return m_liAbilities; }
        }
    }
}
