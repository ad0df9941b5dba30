using ELLEDEX.DataConditions;

namespace ELLEDEX.PlayerProgression.Conditions
{
    /// <summary>
    /// A condition on the player's progression.
    /// </summary>
    public interface IProgressionMilestoneDataCondition : IDataCondition<PlayerProgressionConditionMockClass>
    {
    }
}
