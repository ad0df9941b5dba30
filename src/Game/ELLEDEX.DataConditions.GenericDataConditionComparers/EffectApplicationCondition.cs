namespace ELLEDEX.DataConditions.GenericDataConditionComparers
{
    /// <summary>
    /// When an effect checks its conditions: as it is applied, or for as long as it stays applied.
    /// </summary>
    public enum EffectApplicationCondition
    {
        OnApplication,
        WhileApplied
    }
}
