using System;
using UnityEngine;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// How a player made its character (its body type, ...), from which its entity is spawned.
    /// </summary>
    [Serializable]
    public class CharacterConfiguration
    {
        [SerializeField]
        private BodyTypeData m_bodyTypeData = null;

        public BodyTypeData BodyTypeData
        {
            get { return m_bodyTypeData; }
        }
    }
}
