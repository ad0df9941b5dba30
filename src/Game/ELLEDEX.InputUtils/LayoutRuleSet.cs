namespace ELLEDEX.InputUtils
{
    /// <summary>
    /// The layouts of keyboard and mouse: the default one, or moving with the mouse.
    /// </summary>
    public enum LayoutRuleSet
    {
        MK_DEFAULT,
        MK_MOUSE_MOVEMENT
    }
}
