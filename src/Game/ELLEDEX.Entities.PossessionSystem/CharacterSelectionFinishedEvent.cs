using LB_Utility.Unity.EventManager;
using UnityEngine;

namespace ELLEDEX.Entities.PossessionSystem
{
    /// <summary>
    /// The character selection (m_goSender) is confirmed and the players possess their entities.
    /// </summary>
    public class CharacterSelectionFinishedEvent : GeneralGameEvent
    {
        public GameObject m_goSender;

        public CharacterSelectionFinishedEvent(GameObject _goSender)
        {
            m_goSender = _goSender;
        }
    }
}
