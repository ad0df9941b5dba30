/*
 * Shows a warning screen before a dungeon run, opened when the enter-dungeon game event fires with
 * a callback that starts the run. While the screen is open it hides the player HUD and switches
 * every player's controller map to UI. On opening it shows each unlocked dungeon modifier as
 * active or inactive. Each of the three buttons hides the screen, but only the start-run button
 * calls the stored callback first; hiding restores the HUD and controller maps and clears the
 * callback.
 */
using System;
using ELLEDEX.DungeonSystem;
using ELLEDEX.InputUtils;
using ELLEDEX.Loca;
using ELLEDEX.UI.Core;
using UnityEngine;
namespace ELLEDEX.UI.Ingame.Dungeon;

public class DungeonModifierWarningUI : UIScreenBase
{
    [SerializeField]
    private CustomLocalizedString m_activeModifierText;

    [SerializeField]
    private CustomLocalizedString m_inactiveModifierText;

    [Space(10f)]
    [SerializeField]
    private DungeonModifierDisplay m_varietyModifierDisplay;

    [SerializeField]
    private DungeonModifierDisplay m_volumeModifierDisplay;

    [SerializeField]
    private DungeonModifierDisplay m_championModifierDisplay;

    [SerializeField]
    private DungeonModifierDisplay m_finalModifierDisplay;

    /// <summary>
    /// Alpha for unlocked but inactive modifier icons; active icons use full alpha of 1.
    /// </summary>
    [SerializeField]
    [Range(0f, 1f)]
    private float m_fDisabledModifierIconAlpha = 0.5f;

    /// <summary>
    /// Set each time the event fires and cleared on hide, so a callback from an earlier showing
    /// cannot run later.
    /// </summary>
    private Action m_enterDungeonCallback;

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Undoes the subscription made in Awake, so the event no longer calls this destroyed
        // screen.
        EnterDungeonGameEvent.OnShowDungeonModifierWarning -= OnShowDungeonModifierWarning;
    }

    protected override void Awake()
    {
        base.Awake();
        EnterDungeonGameEvent.OnShowDungeonModifierWarning += OnShowDungeonModifierWarning;
    }

    private void OnShowDungeonModifierWarning(Action _enterDungeonCallback)
    {
        m_enterDungeonCallback = _enterDungeonCallback;
        Show();
    }

    protected override void OnShowInternal()
    {
        IngameHUD.Instance.AddCanvasVisibilityBlocker(IngameHUDCanvasFlags.PlayerHUDs, this);
        // Popped again in OnHideInternal, so every Show needs a matching Hide to restore the
        // controllers.
        RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.UI, false);
        UpdateModifierDisplays();
    }

    private void UpdateModifierDisplays()
    {
        bool bVarietyUnlocked = DungeonDifficultyHandler.Instance.bIsModifierUnlocked(DungeonModifier.Variety);
        UpdateModifierDisplay(m_varietyModifierDisplay, bVarietyUnlocked, DungeonDifficultyHandler.Instance.bVarietyModifierActive);
        bool bVolumeUnlocked = DungeonDifficultyHandler.Instance.bIsModifierUnlocked(DungeonModifier.Volume);
        UpdateModifierDisplay(m_volumeModifierDisplay, bVolumeUnlocked, DungeonDifficultyHandler.Instance.bVolumeModifierActive);
        bool bChampionUnlocked = DungeonDifficultyHandler.Instance.bIsModifierUnlocked(DungeonModifier.Champion);
        UpdateModifierDisplay(m_championModifierDisplay, bChampionUnlocked, DungeonDifficultyHandler.Instance.bChampionModifierActive);
        // The final display counts as unlocked only when all three others are; with Variety and
        // Volume unlocked but Champion locked, the final display is hidden.
        bool bFinalUnlocked = bVarietyUnlocked && bVolumeUnlocked && bChampionUnlocked;
        UpdateModifierDisplay(m_finalModifierDisplay, bFinalUnlocked, DungeonDifficultyHandler.Instance.bAllModifiersActive);
    }

    private void UpdateModifierDisplay(DungeonModifierDisplay _display, bool _bUnlocked, bool _bEnabled)
    {
        // Locked modifiers are hidden entirely rather than dimmed.
        if (!_bUnlocked)
        {
            _display.gameObject.SetActive(false);
            return;
        }
        float fAlpha = (_bEnabled ? 1f : m_fDisabledModifierIconAlpha);
        string strText = (_bEnabled ? m_activeModifierText.strGetLocalizedText() : m_inactiveModifierText.strGetLocalizedText());
        _display.SetVisualParameters(fAlpha, strText);
        _display.gameObject.SetActive(true);
    }

    protected override void OnHideInternal()
    {
        base.OnHideInternal();
        IngameHUD.Instance.RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.PlayerHUDs, this);
        RewiredControllerManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.UI);
        m_enterDungeonCallback = null;
    }

    public void OnBackButtonClicked()
    {
        Hide();
    }

    public void OnActivateAllButtonClicked()
    {
        DungeonDifficultyHandler.Instance.EnableAllUnlockedModifiers();
        Hide();
    }

    public void OnStartRunButtonClicked()
    {
        // If no callback was stored, the button only closes the screen.
        m_enterDungeonCallback?.Invoke();
        // Hide runs after the invoke because OnHideInternal clears the callback.
        Hide();
    }
}
