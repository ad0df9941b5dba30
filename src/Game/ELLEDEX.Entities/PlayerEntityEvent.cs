using ELLEDEX.Consumables;
using ELLEDEX.Entities.PossessionSystem;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// Base of the events about the entity of one player, sent through UnityEventManager&lt;PlayerEntityEvent&gt;.
    /// </summary>
    public class PlayerEntityEvent
    {
        public Entity m_entitySender;
        public int m_iRePlayer;
    }

    /// <summary>
    /// The player of m_entityController took control of m_entitySender.
    /// </summary>
    public class PlayerPossessionEvent : PlayerEntityEvent
    {
        public PlayerEntityController m_entityController;
    }

    /// <summary>
    /// The consumable the player holds changed to m_consumable (null: none); m_bOnPossession when it comes with a possession.
    /// </summary>
    public class PlayerHeldConsumableChangedEvent : PlayerEntityEvent
    {
        public Consumable m_consumable;
        public bool m_bOnPossession;
    }
}
