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
    }
}
