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

    /// <summary>
    /// The mana of m_entitySender changed from m_iManaBeforeChange to m_iManaValue (of m_iMaxMana).
    /// </summary>
    public class EntityManaChangedEvent : EntityEvent
    {
        public int m_iManaValue;
        public int m_iManaBeforeChange;
        public int m_iMaxMana;
    }
}
