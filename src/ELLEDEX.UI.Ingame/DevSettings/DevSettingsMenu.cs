/*
 * A developer settings page that exists only while cheats are enabled. Each toggle is bound to a
 * callback and starts from the current value of the static flag or state it drives, so the page
 * mirrors settings held by other systems. Most callbacks write one static field, while a few call
 * methods, broadcast to several systems or reset the audio configuration. m_bInitialized marks the
 * end of setup, so the audio toggle acts only on later changes.
 */
using ELLEDEX.DialogueSystem;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.SaveLoad;
using ELLEDEX.UI.Core.BuildInfoDisplay;
using ELLEDEX.UI.Core.GameSettings;
using ELLEDEX.UI.Ingame.EntityCastBars;
using ELLEDEX.UI.Ingame.EntityHealthBars;
using ELLEDEX.UI.Ingame.EntityKeywords;
using ELLEDEX.UI.Ingame.ScrollingText;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.DevSettings
{
    public class DevSettingsMenu : GameSettingsSubMenu
    {
        /// <summary>
        /// Only this class sets it, through its toggle; other code can only read it.
        /// </summary>
        public static bool bShowTargetingPenaltyUi { get; private set; }


        [SerializeField] private GameSettingToggleControl m_showIngameUiToggle = null;
        [SerializeField] private GameSettingToggleControl m_showTargetingPenaltyUiToggle = null;
        [SerializeField] private GameSettingToggleControl m_hideTargetingLinesToggle = null;
        [SerializeField] private GameSettingToggleControl m_dropCollectiblesOnDefeatToggle = null;
        [SerializeField] private GameSettingToggleControl m_preciseTargetingToggle = null;
        [SerializeField] private GameSettingToggleControl m_alwaysUnlockLookDirectionToggle = null;
        [SerializeField] private GameSettingToggleControl m_staticSoftLockLoSTargetLossToggle = null;
        [SerializeField] private GameSettingToggleControl m_saveHubArtifactsToggle = null;
        [SerializeField] private GameSettingToggleControl m_showDamageNumbersToggle = null;
        [SerializeField] private GameSettingToggleControl m_showHealthBarsToggle = null;
        [SerializeField] private GameSettingToggleControl m_showKeywordMessagesToggle = null;
        [SerializeField] private GameSettingToggleControl m_showConditionMessagesToggle = null;
        [SerializeField] private GameSettingToggleControl m_showKeywordIconsToggle = null;
        [SerializeField] private GameSettingToggleControl m_showCastBarsToggle = null;
        [SerializeField] private GameSettingToggleControl m_autoSkipDialoguesToggle = null;
        [SerializeField] private GameSettingToggleControl m_fivePointOneSurroundSoundToggle = null;
        [SerializeField] private GameSettingToggleControl m_disableDialogueTransitionsToggle = null;


        //|---------------------------------------------------------------------------------------|
        //| Private Variables                                                                     |
        //|---------------------------------------------------------------------------------------|

        private bool m_bInitialized = false;


        //|===========================================================================================================|
        //| ABSTRACT METHOD OVERRIDES																				  |
        //|===========================================================================================================|
        public override bool bInitializeMenu(ToggleGroup _toggleGroup, System.Action<GameSettingsSubMenu> _toggleValueChangedAction)
        {
            // Without cheats the page hides itself and returns false before the base
            // initialization runs.
            if (!GameState.GameStateManager.s_bCheatsEnabled)
            {
                gameObject.SetActive(false);
                return false;
            }

            // With cheats on, setup is left to the base menu, which receives the toggle group and
            // the change callback.
            return base.bInitializeMenu(_toggleGroup, _toggleValueChangedAction);
        }

        /// <summary>
        /// Each call pairs a control with its setter and a starting value read from the live state,
        /// so the toggles show what is currently in effect.
        /// </summary>
        protected override void InitializeSettingControls()
        {
            // The ingame UI toggle always starts on instead of reading a current state.
            InitializeSettingControl<bool>(m_showIngameUiToggle, ShowIngameUI, true);
            InitializeSettingControl<bool>(m_showTargetingPenaltyUiToggle, ShowTargetingPenaltyUi, bShowTargetingPenaltyUi);
            InitializeSettingControl<bool>(m_hideTargetingLinesToggle, HidePlayerTargetingLines, PlayerTargetingLine.s_bDebugHideIndicator);
            InitializeSettingControl<bool>(m_dropCollectiblesOnDefeatToggle, SetCollectibleDropOnDefeat, PlayerEntityController.s_bDropCollectiblesUponDefeat);
            InitializeSettingControl<bool>(m_preciseTargetingToggle, EnablePreciseTargeting, PlayerTargetingTrigger.s_bEnablePreciseTargeting);
            InitializeSettingControl<bool>(m_alwaysUnlockLookDirectionToggle, UnlockLookDirectionWhileCasting, PlayerCursorController.s_bAllAbilitiesUnlockLookDirection);
            InitializeSettingControl<bool>(m_staticSoftLockLoSTargetLossToggle, EnableLoSTargetLossInStaticSoftLock, PlayerTargetingTrigger.s_bEnableLoSTargetLossInStaticSoftLock);
            InitializeSettingControl<bool>(m_saveHubArtifactsToggle, EnableHubArtifactsSaving, SaveLoadManager.s_bSaveAndKeepArtifactsInHub);
            InitializeSettingControl<bool>(m_showDamageNumbersToggle, ShowDamageNumbers, ScrollingTextUI.s_bShowDamageNumbers);
            InitializeSettingControl<bool>(m_showHealthBarsToggle, ShowHealthBars, EntityHealthUI.bShowDebugHealthBars);
            InitializeSettingControl<bool>(m_showKeywordMessagesToggle, ShowKeywordMessages, ScrollingTextUI.s_bShowKeywordMessages);
            InitializeSettingControl<bool>(m_showConditionMessagesToggle, ShowConditionMessages, ScrollingTextUI.s_bShowConditionMessages);
            InitializeSettingControl<bool>(m_showKeywordIconsToggle, ShowKeywordIcons, EntityKeywordUI.bShowKeywordIcons);
            InitializeSettingControl<bool>(m_showCastBarsToggle, ShowCastBars, EntityCastBarUI.bShowCastBars);
            InitializeSettingControl<bool>(m_autoSkipDialoguesToggle, AutoSkipDialogues, DialogueUI.s_bAutoSkipDialogues);
            // Surround sound always starts off, whatever the current speaker mode is.
            InitializeSettingControl<bool>(m_fivePointOneSurroundSoundToggle, EnableFivePointOneSurroundSound, false);
            // This toggle disables what the flag enables, so its starting value is the inverted
            // flag, matching the inversion in DisableDialogueTransitions.
            InitializeSettingControl<bool>(m_disableDialogueTransitionsToggle, DisableDialogueTransitions, !DialogueHandler.s_bEnableDialogueCameraTransitions);

            // Set only after every control has been bound, and from that point on
            // EnableFivePointOneSurroundSound starts to act.
            m_bInitialized = true;
        }

        /// <summary>
        /// Turning the ingame UI on or off reaches four places: the HUD debug state, the ground
        /// marker event, the targeting trigger event and the build info display.
        /// </summary>
        private void ShowIngameUI(bool _bValue)
        {
            IngameHUD.SetDebugVisualState(_bValue);
            PlayerGroundMarker.IngameUIToggledEvent?.Invoke(_bValue);
            PlayerTargetingTrigger.OnIngameUIToggled?.Invoke(_bValue);
            BuildInfoDisplay.Instance.SetActiveExternal(_bValue);
        }
        
        private void ShowTargetingPenaltyUi(bool _bValue)
        {
            // Only stored here, for readers of the static property.
            bShowTargetingPenaltyUi = _bValue;
        }

        private void HidePlayerTargetingLines(bool _bValue)
        {
            PlayerTargetingLine.s_bDebugHideIndicator = _bValue;
        }

        private void SetCollectibleDropOnDefeat(bool _bValue)
        {
            PlayerEntityController.s_bDropCollectiblesUponDefeat = _bValue;
        }

        private void EnablePreciseTargeting(bool _bValue)
        {
            PlayerTargetingTrigger.s_bEnablePreciseTargeting = _bValue;
        }

        private void UnlockLookDirectionWhileCasting(bool _bValue)
        {
            PlayerCursorController.s_bAllAbilitiesUnlockLookDirection = _bValue;
        }

        private void EnableLoSTargetLossInStaticSoftLock(bool _bValue)
        {
            PlayerTargetingTrigger.s_bEnableLoSTargetLossInStaticSoftLock = _bValue;
        }
        
        private void EnableHubArtifactsSaving(bool _bValue)
        {
            SaveLoadManager.s_bSaveAndKeepArtifactsInHub = _bValue;
        }

        private void ShowDamageNumbers(bool _bValue)
        {
            ScrollingTextUI.s_bShowDamageNumbers = _bValue;
        }

        private void ShowHealthBars(bool _bValue)
        {
            EntityHealthUI.bShowDebugHealthBars = _bValue;
        }

        private void ShowKeywordMessages(bool _bValue)
        {
            ScrollingTextUI.s_bShowKeywordMessages = _bValue;
        }

        private void ShowConditionMessages(bool _bValue)
        {
            ScrollingTextUI.s_bShowConditionMessages = _bValue;
        }

        private void ShowKeywordIcons(bool _bValue)
        {
            // Keyword icons and cast bars go through methods on their UI classes instead of a
            // direct field write.
            EntityKeywordUI.EnableKeywordUI(_bValue);
        }

        private void ShowCastBars(bool _bValue)
        {
            EntityCastBarUI.ShowCastBars(_bValue);
        }

        private void AutoSkipDialogues(bool _bValue)
        {
            DialogueUI.s_bAutoSkipDialogues = _bValue;
        }

        private void EnableFivePointOneSurroundSound(bool _bValue)
        {
            // Calls that arrive before setup has finished are ignored, so only changes made
            // afterwards reset the audio configuration.
            if (!m_bInitialized)
                return;

            // The current configuration is fetched, only its speaker mode is switched between 5.1
            // and stereo, and AudioSettings.Reset applies it by reinitializing audio output.
            AudioConfiguration config = AudioSettings.GetConfiguration();
            config.speakerMode = _bValue ? AudioSpeakerMode.Mode5point1 : AudioSpeakerMode.Stereo;
            AudioSettings.Reset(config);
        }

        private void DisableDialogueTransitions(bool _bValue)
        {
            // Stores the inverse: checking the toggle turns dialogue camera transitions off.
            DialogueHandler.s_bEnableDialogueCameraTransitions = !_bValue;
        }
    }
}
