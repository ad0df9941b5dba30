using ELLEDEX.CharacterCreation.Character;
using UnityEngine;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// The data of one body type a player character can have.
    /// </summary>
    public class BodyTypeData : ScriptableObject
    {
        [SerializeField]
        private BodyType m_eBodyType = BodyType.BodyTypeA;

        public BodyType eBodyType
        {
            get { return m_eBodyType; }
        }
    }
}
