using ELLEDEX.Entities;
using UnityEngine;

namespace ELLEDEX.CharacterCreation.Character
{
    /// <summary>
    /// A player character's model shown in the UI, dressed as the configuration it loaded.
    /// </summary>
    public class CustomizableCharacter : MonoBehaviour
    {
        private CharacterConfiguration m_configuration = null;

        public void LoadConfiguration(CharacterConfiguration _configuration)
        {
            m_configuration = _configuration;
        }
    }
}
