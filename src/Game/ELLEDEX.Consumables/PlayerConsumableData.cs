namespace ELLEDEX.Consumables
{
    /// <summary>
    /// The consumable a player holds; null when the player holds none.
    /// </summary>
    public class PlayerConsumableData
    {
        public Consumable m_consumableInstance;

        /// <summary>
        /// The held consumable's asset data (the held consumable is a copy of its asset).
        /// </summary>
        public Consumable m_consumableSO
        {
            // Returns the held copy itself, so changes through it change the held consumable.
            get { return m_consumableInstance; }
        }

        public bool bConsumableUsable
        {
            // False when nothing is held.
            get { return m_consumableInstance != null && m_consumableInstance.bUsable; }
        }
    }
}
