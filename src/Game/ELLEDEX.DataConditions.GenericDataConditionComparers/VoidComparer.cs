namespace ELLEDEX.DataConditions.GenericDataConditionComparers
{
    /// <summary>
    /// The comparer (or compare value) of a condition that compares nothing: it is met or not by itself.
    /// </summary>
    public enum VoidComparer
    {
        /// <summary>
        /// The only value, so a condition using it has nothing to choose.
        /// </summary>
        None
    }
}
