using ELLEDEX.EntityStatSystem;

namespace ELLEDEX.Entities.PossessionSystem
{
    /// <summary>
    /// Base of the events about a player, sent through UnityEventManager&lt;PlayerEvent&gt;.
    /// </summary>
    public class PlayerEvent
    {
    }

    /// <summary>
    /// A player opened (m_bPaused) or closed the pause menu.
    /// </summary>
    public class PlayerTogglePauseMenuEvent : PlayerEvent
    {
        public int m_iPlayerId;
        public bool m_bPaused;

        public PlayerTogglePauseMenuEvent(int _iPlayerId)
        {
            m_iPlayerId = _iPlayerId;
        }
    }

    /// <summary>
    /// The game goes back to the main menu.
    /// </summary>
    public class BackToMainMenuEvent : PlayerEvent
    {
    }

    /// <summary>
    /// The entity of player m_iPlayerId lost all its health.
    /// </summary>
    public class PlayerDefeatedEvent : PlayerEvent
    {
        public int m_iPlayerId;

        public PlayerDefeatedEvent(int _iPlayerId)
        {
            m_iPlayerId = _iPlayerId;
        }
    }

    /// <summary>
    /// Player m_iPlayerId unlocked the stat upgrade m_statMod.
    /// </summary>
    public class PlayerUnlockedStatModEvent : PlayerEvent
    {
        public int m_iPlayerId;
        public EntityStatMod_SO m_statMod;
    }
}
