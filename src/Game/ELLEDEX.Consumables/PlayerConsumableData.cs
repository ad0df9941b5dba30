namespace ELLEDEX.Consumables
{
    /// <summary>
    /// The consumable a player holds; null when the player holds none.
    /// </summary>
    public class PlayerConsumableData
    {
        public Consumable m_consumableInstance;
    }
}
