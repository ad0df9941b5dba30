namespace ELLEDEX.DataConditions.GenericDataConditionComparers
{
    /// <summary>
    /// Whether a condition asks for something to be there or not.
    /// </summary>
    public enum HasComparer
    {
        /// <summary>
        /// TutorialInputHintCompletedCondition treats every value other than Has as HasNot.
        /// </summary>
        Has,
        HasNot
    }
}
