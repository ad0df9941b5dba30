namespace ELLEDEX.PlayerProgression.Conditions
{
    /// <summary>
    /// The check target of progression conditions: progression belongs to no entity, so they are checked against this
    /// stand-in (ProgressionMilestoneDataConditionList.s_mockCheckTarget).
    /// </summary>
    public class PlayerProgressionConditionMockClass
    {
    }
}
