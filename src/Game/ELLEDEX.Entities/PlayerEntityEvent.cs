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
    /// A player took control of m_entitySender.
    /// </summary>
    public class PlayerPossessionEvent : PlayerEntityEvent
    {
    }
}
