namespace ELLEDEX.Entities.Effects
{
    public static class EntityEffectDataEnums
    {
        /// <summary>
        /// How long an effect lasts: for a duration, or as long as what causes it (constant).
        /// </summary>
        public enum DurationType
        {
            Duration,
            Constant
        }
    }
}
