namespace ELLEDEX.Entities
{
    /// <summary>
    /// Enums of the entities' data.
    /// </summary>
    public static class EntityDataEnums
    {
        /// <summary>
        /// The tier of an ability; it rises with the artifacts a player holds for it.
        /// </summary>
        public enum Tier
        {
            Common,
            Uncommon,
            Rare,
            Legendary
        }

        /// <summary>
        /// The kind of damage a hit deals.
        /// </summary>
        public enum DamageType
        {
            Physical,
            Fire,
            Frost
        }
    }
}
