using System;
using LB_Utility.Singletons;

namespace ELLEDEX.Hub
{
    /// <summary>
    /// The arena of the hub, where the player fights duels; tells when a duel starts and ends.
    /// </summary>
    public class ArenaManager : MonoBehaviourSingleton<ArenaManager>
    {
        public static event Action<bool> s_arenaCombatActiveEvent;

        private bool m_bCombatActive = false;

        private void Awake()
        {
            CreateInstance();
        }

        public void StartEncounter()
        {
            SetCombatActive(true);
        }

        public void AbortEncounter()
        {
            SetCombatActive(false);
        }

        private void SetCombatActive(bool _bActive)
        {
            if (m_bCombatActive == _bActive)
            {
                return;
            }
            m_bCombatActive = _bActive;
            s_arenaCombatActiveEvent?.Invoke(_bActive);
        }
    }
}
