namespace ELLEDEX.InputUtils
{
    /// <summary>
    /// The sets of controller maps that can be active for a player.
    /// </summary>
    public enum ControllerMapRuleSet
    {
        Gameplay,
        Menu,
        Empty
    }
}
