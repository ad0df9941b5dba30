using LB_Utility.Unity.EventManager;

namespace ELLEDEX.Entities.PossessionSystem
{
    /// <summary>
    /// One player's control over the entity it possesses.
    /// </summary>
    public class PlayerEntityController
    {
        /// <summary>
        /// Whether a defeated player drops the collectibles it carries.
        /// </summary>
        public static bool s_bDropCollectiblesUponDefeat { get; set; } = true;

        private readonly int m_iPlayerId;

        public Entity CurrentPossessedEntity
        {
            get; private set;
        }

        public PlayerEntityController(int _iPlayerId)
        {
            m_iPlayerId = _iPlayerId;
        }

        public void PossessEntity(Entity _entity)
        {
            CurrentPossessedEntity = _entity;
            UnityEventManager<PlayerEntityEvent>.Instance.TriggerEvent(new PlayerPossessionEvent
            {
                m_entitySender = _entity,
                m_iRePlayer = m_iPlayerId
            });
        }
    }
}
