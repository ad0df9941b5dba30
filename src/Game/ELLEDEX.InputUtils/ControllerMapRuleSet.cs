namespace ELLEDEX.InputUtils
{
    /// <summary>
    /// The sets of controller maps that can be active for a player.
    /// </summary>
    public enum ControllerMapRuleSet
    {
        Gameplay,
        Menu,
        Empty,
        UI,
        UIMenu,
        Menu_InGame,
        MenuShortcuts,
        Ingame_UI_Element,
        INTERACTABLE_MENU,
        EntityAbilitySelection,
        Weapon_InGame,
        Dialogue,
        DialogueOnly,
        FullPlayerControlExcludeCameraRotation,
        FlowInput,
        KeyboardMouse,
        Quest,
        Smartphone,
        GameplayRule_ButtonsOnly,
        OnlyMenu,
        CreditsUi,
        MenuAccess
    }
}
