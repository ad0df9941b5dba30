namespace ELLEDEX.Entities.PossessionSystem
{
    /// <summary>
    /// A player's cursor: it aims with the entity the player possesses, through that entity's targeting trigger.
    /// </summary>
    public class PlayerCursorController
    {
        private readonly PlayerEntityController m_playerEntityController;

        public PlayerCursorController(PlayerEntityController _playerEntityController)
        {
            m_playerEntityController = _playerEntityController;
        }

        /// <summary>
        /// The targeting trigger of the possessed entity, null while the player possesses none.
        /// </summary>
        public PlayerTargetingTrigger TargetingTrigger
        {
            get
            {
                Entity entity = m_playerEntityController.CurrentPossessedEntity;
                return entity == null ? null : entity.GetComponentInChildren<PlayerTargetingTrigger>(true);
            }
        }
    }
}
