namespace ELLEDEX.Entities
{
    /// <summary>
    /// Base of the events about an entity (m_entitySender).
    /// </summary>
    public class EntityEvent
    {
        public Entity m_entitySender;
    }

    /// <summary>
    /// m_entitySender is about to take m_fDamage.
    /// </summary>
    public class EntityTakeDamageEvent : EntityEvent
    {
        public float m_fDamage;
    }
}
