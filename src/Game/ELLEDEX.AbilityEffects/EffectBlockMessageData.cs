namespace ELLEDEX.AbilityEffects
{
    /// <summary>
    /// What the scrolling text shows when an effect is blocked by a condition that is not met.
    /// </summary>
    public class EffectBlockMessageData
    {
        public string m_strText;
    }
}
