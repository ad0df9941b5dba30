namespace ELLEDEX.DataConditions
{
    /// <summary>
    /// A condition that is met or not for a check target.
    /// </summary>
    public interface IDataCondition<TTarget>
    {
        bool bGetConditionMetState(TTarget _checkTarget);
    }
}
