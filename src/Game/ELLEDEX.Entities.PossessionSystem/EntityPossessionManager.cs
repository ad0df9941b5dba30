using ELLEDEX.GameState;
using ELLEDEX.InputUtils;
using LB_Utility.Singletons;

namespace ELLEDEX.Entities.PossessionSystem
{
    /// <summary>
    /// Holds the controllers of the two players, through which they take control of entities.
    /// </summary>
    public class EntityPossessionManager : MonoBehaviourSingleton<EntityPossessionManager>
    {
        private readonly PlayerEntityController[] m_arPlayerControllers = { new PlayerEntityController(0), new PlayerEntityController(1) };

        private void Awake()
        {
            CreateInstance();
        }

        public PlayerEntityController GetPlayerController(int _iPlayerIndex)
        {
            return m_arPlayerControllers[_iPlayerIndex];
        }

        public void PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet _eRuleSet)
        {
            RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(_eRuleSet);
        }

        public void PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet _eRuleSet)
        {
            RewiredControllerManager.Instance.PopControllerMapRuleSetAllPlayers(_eRuleSet);
        }

        /// <summary>
        /// Player 2 lets go of its entity and the game is played alone.
        /// </summary>
        public void LeaveCoopMode()
        {
            m_arPlayerControllers[1].PossessEntity(null);
            GameStateManager.SetCoopMode(false);
        }
    }
}
