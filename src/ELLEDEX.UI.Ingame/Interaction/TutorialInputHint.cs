/*
 * Shows at most one tutorial input hint at a time, chosen from serialized hint assets by story
 * state, combat state and each hint's show and hide condition lists. InitializeRelevantInputHints
 * hides the object, collects the hints that are relevant to the current or a later story state,
 * and initializes their show conditions. OnUpdate then either advances the active hint's hide
 * conditions or the show conditions of the waiting hints, and activates the first waiting hint
 * whose conditions are met. A hint that is hidden or replaced is marked complete in
 * ProgressionSaveData. While a hint is active, controller and layout events refresh the glyphs,
 * and DisposeData tears everything down so initialization can run again.
 */
#nullable enable
using System.Collections.Generic;
using ELLEDEX.Entities;
using ELLEDEX.Entities.DataConditions;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.GameState;
using ELLEDEX.InputUtils;
using ELLEDEX.Loca;
using ELLEDEX.PlayerProgression;
using ELLEDEX.World.Story;
using NullSave;
using Rewired;
using UnityEngine;
using UnityEngine.Localization.Components;

namespace ELLEDEX.UI.Ingame.Interaction {
    /// <summary>
    /// Component to show input hints during the game. Handles switching between keyboard and controller input and disabling of the object if not required.
    /// Should disable itself when there are no more valid input hints.
    /// </summary>
    public class TutorialInputHint : MonoBehaviour {
        /// <summary>
        /// Every hint this component can show. DisposeData and InitializeRelevantInputHints
        /// dereference it without a null check.
        /// </summary>
        [SerializeField] private TutorialInputHintData_SO[]? m_arDataObjects;

        /// <summary>
        /// Glyph slots, filled in order from the active hint's actions.
        /// </summary>
        [SerializeField] private ReIconedImageAction[] m_arInputGlyphs = null!;
        [SerializeField] private LocalizeStringEvent m_localizedString = null!;

        /// <summary>
        /// Hints still waiting to be shown. An activated hint is removed, so it cannot show again
        /// until the next initialization.
        /// </summary>
        private List<TutorialInputHintData_SO>? m_liRelevantInputHints;
        /// <summary>
        /// Every condition list currently initialized, kept so DisposeData can dispose them. On
        /// activation, a hint's show list is swapped for its hide list.
        /// </summary>
        private List<EntityAndProgressionConditionList>? m_liInitializedConditionLists;
        private TutorialInputHintData_SO? m_activeInputHintSO;

        /// <summary>
        /// Passing null first completes and disposes any active hint, which records it in
        /// ProgressionSaveData, and unsubscribes the input events.
        /// </summary>
        internal void DisposeData() {
            SetActiveInputHint(_inputHintSO: null, _playerEntity: null);

            // don't set null just dispose so we can re-initialize.
            foreach (TutorialInputHintData_SO inputHint in m_arDataObjects!) {
                inputHint.ShowConditions.ResetConditionData();
                inputHint.HideConditions.ResetConditionData();
            }

            if (m_liInitializedConditionLists != null) {
                foreach (EntityAndProgressionConditionList initializedConditionList in m_liInitializedConditionLists) {
                    initializedConditionList.DisposeConditions();
                }
                m_liInitializedConditionLists = null;
            }
            m_liRelevantInputHints = null;
        }

        internal void InitializeRelevantInputHints() {
            // The object stays hidden until SetActiveInputHint activates a hint.
            this.gameObject.SetActive(false);

            if (!GameStateManager.bStoryEnabled) {
                return;
            }

            // The player entity may be null here, and it is passed to the condition lists as it
            // is.
            Entity? playerEntity = EntityPossessionManager.Instance?.GetPlayerController(
                _iPlayerIndex: 0
            )?.CurrentControlledEntity;

            for (int i = 0; i < m_arDataObjects!.Length; i++) {
                TutorialInputHintData_SO inputHintSO = m_arDataObjects[i];
                // Hints for earlier story states are skipped, and hints for later states are kept
                // so they can show once the story advances.
                if (inputHintSO == null || !inputHintSO.bIsRelevantNowOrWillBe()) {
                    continue;
                }

                m_liRelevantInputHints ??= new List<TutorialInputHintData_SO>();
                m_liRelevantInputHints.Add(inputHintSO);

                inputHintSO.ShowConditions.InitializeConditions(playerEntity);

                m_liInitializedConditionLists ??= new List<EntityAndProgressionConditionList>();
                m_liInitializedConditionLists.Add(inputHintSO.ShowConditions);
            }
        }

        internal void OnUpdate(float _fDeltaTime) {
            Entity? playerEntity = EntityPossessionManager.Instance?.GetPlayerController(
                _iPlayerIndex: 0
            )?.CurrentControlledEntity;
            if (playerEntity == null) {
                return;
            }

            if (m_activeInputHintSO != null) {
                UpdateActiveInputHint(_fDeltaTime, playerEntity);
            }

            // If UpdateActiveInputHint has just hidden the active hint, the field is null again,
            // so the search for the next hint runs in the same frame.
            if (m_liRelevantInputHints == null || m_activeInputHintSO != null) {
                return;
            }

            UpdateInactiveRelevantInputHints(_fDeltaTime, playerEntity);
        }

        private void UpdateActiveInputHint(float _fDeltaTime, Entity playerEntity) {
            m_activeInputHintSO!.HideConditions.OnUpdate(_fDeltaTime, playerEntity);
            // Hiding goes through SetActiveInputHint(null), which also marks the hint as
            // completed.
            if (m_activeInputHintSO.bShouldHide(playerEntity)) {
                SetActiveInputHint(_inputHintSO: null, playerEntity);
            } else if (m_activeInputHintSO.bHideInCombat) {
                bool bPlayerInCombat = EntityManager.Instance.bPlayerInCombat;
                // The object is toggled only on a mismatch. For example, a visible hint is hidden
                // once the player enters combat and shown again once combat ends.
                if (this.gameObject.activeSelf == bPlayerInCombat) {
                    this.gameObject.SetActive(!bPlayerInCombat);
                }
            }
        }

        private void UpdateInactiveRelevantInputHints(float _fDeltaTime, Entity playerEntity) {
            int iRelevantInputHintsCount = m_liRelevantInputHints!.Count;
            // The count is read once, which holds because the loop breaks right after
            // SetActiveInputHint removes an entry.
            for (int i = 0; i < iRelevantInputHintsCount; i++) {
                TutorialInputHintData_SO inputHintSO = m_liRelevantInputHints[i];

                if (!bCanShowInputHint(inputHintSO)) {
                    continue;
                }

                // Show conditions advance only while the hint may show, so they pause during
                // loading screens, in other story states, and in combat for combat-hidden hints.
                inputHintSO.ShowConditions.OnUpdate(_fDeltaTime, playerEntity);
                if (inputHintSO.bShouldShow(playerEntity)) {
                    SetActiveInputHint(inputHintSO, playerEntity);
                    // The first matching hint in list order wins.
                    break;
                }
            }
        }

        private bool bCanShowInputHint(TutorialInputHintData_SO _inputHintSO) {
            if (LoadingScreenSystem.LoadingScreen.bLoadingScreenVisible) {
                return false;
            }

            // This is an exact match, so a hint kept for a later story state waits until that
            // state is reached.
            if (StoryStateHandler.ActiveStoryState.eStoryState != _inputHintSO.eRelevantInStoryState) {
                return false;
            }

            if (_inputHintSO.bHideInCombat && EntityManager.Instance.bPlayerInCombat) {
                return false;
            }

            return true;
        }

        private void SetActiveInputHint(TutorialInputHintData_SO? _inputHintSO, Entity? _playerEntity) {
            if (m_activeInputHintSO != null) {
                RewiredControllerManager.OnActiveLayoutRuleSetChanged -= OnActiveLayoutRuleSetChanged;
                RewiredControllerManager.Instance.OnJoystickInputActiveChanged -= OnJoystickInputActiveChanged;
                CompleteAndDisposeActiveInputHint();
            }

            // The object is hidden first, so a null argument leaves it inactive. A new hint
            // reactivates it after its glyphs are set.
            this.gameObject.SetActive(false);
            m_activeInputHintSO = _inputHintSO;
            if (m_activeInputHintSO != null) {
                // Get rid of this reference.
                m_liRelevantInputHints!.Remove(m_activeInputHintSO);

                // Swap Conditions
                m_activeInputHintSO.ShowConditions.DisposeConditions();
                // Hide conditions are initialized only now, so they start tracking from the moment
                // the hint appears.
                m_activeInputHintSO.HideConditions.InitializeConditions(_playerEntity);
                m_liInitializedConditionLists ??= new List<EntityAndProgressionConditionList>();
                m_liInitializedConditionLists!.Remove(m_activeInputHintSO.ShowConditions);
                m_liInitializedConditionLists.Add(m_activeInputHintSO.HideConditions);

                UpdateInputDisplay();
                this.gameObject.SetActive(true);
                RewiredControllerManager.OnActiveLayoutRuleSetChanged += OnActiveLayoutRuleSetChanged;
                RewiredControllerManager.Instance.OnJoystickInputActiveChanged += OnJoystickInputActiveChanged;
            }
        }

        private void CompleteAndDisposeActiveInputHint() {
            if (m_activeInputHintSO == null) {
                return;
            }
            // The hint is recorded as completed by guid before its hide conditions are disposed.
            ProgressionSaveData.CompleteTutorialInputHint(m_activeInputHintSO.strGuid);
            m_activeInputHintSO.HideConditions.DisposeConditions();
            if (m_liInitializedConditionLists != null) {
                m_liInitializedConditionLists.Remove(m_activeInputHintSO.HideConditions);
            }
            m_activeInputHintSO = null;
        }

        private void OnJoystickInputActiveChanged(ControllerType _eLastActiveControllerType, int _iPlayerId) {
            if (_iPlayerId != 0) { return; }

            this.UpdateInputDisplay();
        }

        private void OnActiveLayoutRuleSetChanged(int _iPlayer , LayoutRuleSet _eLayoutRuleSetType) {
            if (_iPlayer != 0) { return; }

            this.UpdateInputDisplay();
        }

        private void UpdateInputDisplay() {
            // Controller input uses the joystick actions. Otherwise MK_DEFAULT picks the default
            // keyboard-and-mouse set, and any other layout picks the mouse-movement set.
            if (RewiredControllerManager.Instance.bJoystickInput(_iPlayer: 0)) {
                SetInputData(
                    m_activeInputHintSO!.InputText,
                    m_activeInputHintSO.arJoystickInputs
                );
            }
            else {
                var eLayoutRuleSet = RewiredControllerManager.Instance.eGetActiveLayout(_iPlayer:0);

                SetInputData(
                    m_activeInputHintSO!.InputText,
                    eLayoutRuleSet == LayoutRuleSet.MK_DEFAULT
                        ? m_activeInputHintSO.arMkDefaultInputs
                        : m_activeInputHintSO.arMkMouseMovementInputs
                );
            }
        }

        private void SetInputData(CustomLocalizedString _inputText, params TutorialInputHintData_SO.RewiredActionModifierPair[] _arInputActions) {

            for (int i = 0; i < m_arInputGlyphs.Length; i++) {
                ReIconedImageAction inputGlyph = m_arInputGlyphs[i];
                // For example, with three slots and two actions, slots 0 and 1 get actions and
                // slot 2's parent object is hidden.
                bool bActionAssigned = _arInputActions.Length > i;
                if (bActionAssigned) {
                    TutorialInputHintData_SO.RewiredActionModifierPair action = _arInputActions[i];
                    inputGlyph.SetAction(
                        action.m_iActionId, action.m_eModifiers
                    );
                }
                inputGlyph.transform.parent.gameObject.SetActive(bActionAssigned);
            }
            m_localizedString.StringReference = _inputText.LocalizedString;
        }
    }
}
