/*
 * Runs a smartphone-app screen where one player rearranges the active spell preset across action
 * spell slots, a first extra-spell slot, a paged extra-spell grid and a consumable slot. Opening
 * the screen loads spell, artifact and consumable data into the slots and subscribes to
 * pointer-hover and drag-drop events. Closing it unsubscribes and raises
 * OnSpellPresetEditingFinished with flags saying whether action or extra spells changed. Hovering
 * a slot caches its artifacts and shows a tooltip whose input hints match the hold-to-confirm
 * actions that bHandleUiInput accepts. A completed drag-drop is routed by source and target slot
 * kind, swaps spells in the player data and then redraws the affected slots.
 */
using ELLEDEX.Database;
using ELLEDEX.EntityAbilities;
using ELLEDEX.EntityAbilities.Spells;
using ELLEDEX.InputUtils;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.DragDrop;
using ELLEDEX.UI.Ingame.Smartphone;
using ELLEDEX.UI.Ingame.SmartTooltips;
using Rewired;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ELLEDEX.Artifacts;
using ELLEDEX.Audio;
using ELLEDEX.Consumables;
using ELLEDEX.Entities.PossessionSystem;
using Selectable = ELLEDEX.UI.Core.CustomControls.Selectable;

namespace ELLEDEX.UI.Ingame.SpellSelection {
    public class SpellPresetEditor : SmartphoneAppScreen, IDragDropEnvironment {

        /// <summary>
        /// Listeners get the player, the edited spell data and one changed flag each for action
        /// spells and extra spells, so they can react only to the part that was edited.
        /// </summary>
        public delegate void SpellPresetEditingFinishedEvent ( Player _rePlayer, PlayerSpellData _playerSpellData, bool _bActionSpellsChanged, bool _bExtraSpellsChanged );



        // EVENTS -------------------------------------------------------------------------------------------------------------------

        public static event SpellPresetEditingFinishedEvent OnSpellPresetEditingFinished;



        // PRIVATE SERIALIZED FIELDS ------------------------------------------------------------------------------------------------

        [SerializeField] GameObject m_goDropAllArtifactsButton = null;
        /// <summary>
        /// Player id used both for the Rewired player lookup and for the possession manager's
        /// player controller.
        /// </summary>
        [SerializeField] int m_iRePlayer = 0;
        /// <summary>
        /// Icon alpha given to the dragged slot while a drag is in progress, so the player can see
        /// which slot is being moved.
        /// </summary>
        [SerializeField] float m_fDragDropIconAlpha = 0.5f;
        [SerializeField] UIInputHintDataSO m_ignoreExtraSpellInputSO = null;
        [SerializeField] UIInputHintDataSO m_unignoreExtraSpellInputSO = null;
        [SerializeField] UIInputHintDataSO m_pickUpSpellInputSO = null;
        [SerializeField] UIInputHintDataSO m_dropArtifactsInputSO = null;
        [SerializeField] UIInputHintDataSO m_switchArtifactPageInputSO = null;
        [SerializeField] UIInputHintDataSO m_dropConsumableInputSO = null;
        /// <summary>
        /// Array order sets each action slot's index in Awake, and that index is the preset
        /// position read in LoadPresetSpells and swapped in SwapActionSpells.
        /// </summary>
        [SerializeField] SpellPresetEditorSlot[] m_arActionSpellSlots = null;
        [SerializeField] SpellPresetEditorSlot m_consumableSlot = null;
        /// <summary>
        /// The single extra slot beside the action spells; extra slots with index 0 always map to
        /// extra spell index 0, whatever page the grid shows.
        /// </summary>
        [SerializeField] SpellPresetEditorSlot m_firstExtraSpellSlot = null;
        [SerializeField] ExtraSpellsListDisplay m_extraSpellListDisplay = null;
        [SerializeField] ScriptableObjectDatabaseEntryReference<SpellAbility> m_reclaimSpell = default;
        [SerializeField] ArtifactImprintInspector m_artifactImprintInspector = default;
        [SerializeField] ScriptableObjectDatabaseEntryReference<SpellAbility> m_partnerSpell = null;
        [SerializeField] CompanionInspector m_companionInspector = null;



        // PRIVATE FIELDS -----------------------------------------------------------------------------------------------------------

        Player m_rePlayer = null;

        /// <summary>
        /// Fetched lazily on the first show and kept afterwards, so later openings reuse the same
        /// spell data object.
        /// </summary>
        PlayerSpellData m_playerSpellData = null;
        /// <summary>
        /// Both change flags are reset on every show and reported when the screen hides.
        /// </summary>
        bool m_bActionSpellsChanged = false;
        bool m_bExtraSpellsChanged = false;
        /// <summary>
        /// Grid page shown when a drag began; the dragged extra slot's spell index is computed from
        /// this page because the player may page the grid before dropping.
        /// </summary>
        int m_iExtraSpellPageOnDragDropStart = 0;
        SpellPresetEditorSlot m_dragDropSlot = null;
        /// <summary>
        /// Spell held by the dragged slot at drag start; bCanDropObject compares against it to
        /// decide whether dropping onto the same slot object means anything.
        /// </summary>
        IAbilityGetter m_dragDropStartSpell = null;

        PlayerArtifactData m_playerArtifactData = null;
        SpellPresetEditorSlot m_selectedSlot = null;
        /// <summary>
        /// Cached ignored state of the hovered extra spell; picks between the ignore and unignore
        /// hint and sound.
        /// </summary>
        bool m_bSelectedExtraSpellIgnored = false;
        /// <summary>
        /// Seconds the current hold action's button has been held, compared with the hint's hold
        /// duration.
        /// </summary>
        float m_fHoldInputTime = 0.0f;
        bool m_bHandlingHoldInput = false;
        /// <summary>
        /// At most one of these three flags is set at a time; it records which action the current
        /// hold will run.
        /// </summary>
        bool m_bHandleIgnoreExtraSpellInput = false;
        bool m_bHandleDropArtifactsInput = false;
        bool m_bHandleDropConsumableInput = false;
        /// <summary>
        /// Artifacts attached to the hovered slot's ability, or null when no slot, no ability or
        /// the consumable slot is hovered.
        /// </summary>
        List<IAbilityArtifact> m_liArtifactsForSelectedAbilitySlot = null;
        bool m_bMultipleArtifactPages = false;
        SpellSelectionPreset m_spellPreset = null;
        /// <summary>
        /// Both unlock flags are only re-checked while false, so once true they stay true for this
        /// screen's lifetime.
        /// </summary>
        bool m_bReclaimSpellUnlocked = false;
        bool m_bPartnerSpellUnlocked = false;



        // STATIC METHODS -----------------------------------------------------------------------------------------------------------

        private static void ClearStatics () {

            // The static event outlives this instance, so every subscriber is dropped when the
            // screen is destroyed.
            OnSpellPresetEditingFinished = null;
        }



        // MONOBEHAVIOUR METHODS ----------------------------------------------------------------------------------------------------

        protected override void OnDestroy () {

            base.OnDestroy();
            ClearStatics();
        }



        // UI METHODS ---------------------------------------------------------------------------------------------------------------

        protected override void Awake () {

            base.Awake();

            // Indices must be set before any load or swap, since both address preset spells by
            // slot index.
            SetSpellSlotIndices();

            m_rePlayer = ReInput.players.GetPlayer(m_iRePlayer);

            // Both inspectors are bound to the same player id as this screen.
            m_artifactImprintInspector.SetPlayer(m_iRePlayer);
            m_companionInspector.SetPlayer(m_iRePlayer);
        }

        void SetSpellSlotIndices () {

            for ( int iSlot = 0; iSlot < m_arActionSpellSlots.Length; ++iSlot ) {

                m_arActionSpellSlots[iSlot].m_iSlotIndex = iSlot;
            }
        }

        // Called when this UI-Object is opened.
        protected override void OnBeforeShowInternal () {

            // The spell data is taken from the player controller of this screen's player through
            // the possession manager.
            if ( m_playerSpellData == null ) {

                EntityPossessionManager posessionManager = EntityPossessionManager.Instance;
                m_playerSpellData = posessionManager.GetPlayerController(m_iRePlayer).PlayerSpellData;
            }

            // The active preset is re-read on every show, so a preset switched while the screen
            // was closed is edited the next time it opens.
            m_spellPreset = m_playerSpellData.m_arPresets[m_playerSpellData.m_iActiveSpellPreset];

            // Hides all in-game HUD canvases while the editor is open; OnHideInternal removes the
            // same blocker with the same owner.
            IngameHUD.Instance.AddCanvasVisibilityBlocker(IngameHUDCanvasFlags.All, this);

            m_bActionSpellsChanged = false;
            m_bExtraSpellsChanged = false;

            Selectable.OnPointerEnteredSelectable += OnPointerEnteredSelectable;
            Selectable.OnPointerExitedSelectable += OnPointerExitedSelectable;

            // Slots are filled before drag-drop input handling starts, so no drag can begin on an
            // unloaded slot.
            LoadSpells();

            DragDropHandler.OnDragDropStarted += OnDragDropStarted;
            DragDropHandler.StartUiInputHandling(this, 0.0f);

            // Pushed on show and popped on hide; the two calls must stay paired or the rule-set
            // stack goes out of balance.
            RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.EntityAbilitySelection);
        }

        // Called when this UI-Object is closed.
        protected override void OnHideInternal () {

            Selectable.OnPointerEnteredSelectable -= OnPointerEnteredSelectable;
            Selectable.OnPointerExitedSelectable -= OnPointerExitedSelectable;

            DragDropHandler.StopUiInputHandling();
            DragDropHandler.OnDragDropStarted -= OnDragDropStarted;

            SmartTooltipUI.Instance.Hide();
            IngameHUD.Instance.RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.All, this);

            // Raised after all unsubscriptions and the tooltip hide, carrying the change flags
            // gathered since the last show.
            OnSpellPresetEditingFinished?.Invoke(m_rePlayer, m_playerSpellData, m_bActionSpellsChanged, m_bExtraSpellsChanged);

            RewiredControllerManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.EntityAbilitySelection);
        }



        // INTERACTION METHODS ------------------------------------------------------------------------------------------------------

        void OnPointerEnteredSelectable ( Selectable _selectable ) {

            // Hovering anything without a SpellPresetEditorSlot leaves the selection null and
            // shows no tooltip.
            m_selectedSlot = _selectable.GetComponent<SpellPresetEditorSlot>();

            if ( m_selectedSlot != null ) {

                OnSelectedSlotChanged();
            }
        }

        void OnSelectedSlotChanged () {

            bool bSlotIsExtraSpellSlot = m_selectedSlot != null && m_selectedSlot.bIsExtraSpellSlot;
            // The Count check avoids indexing an empty extra spell list; otherwise the hovered
            // slot is mapped to its list index on the current grid page.
            m_bSelectedExtraSpellIgnored = bSlotIsExtraSpellSlot && m_playerSpellData.m_extraSpellList.Count > 0
                && m_playerSpellData.m_extraSpellList[iGetExtraSpellIndexForSlot(m_selectedSlot, m_extraSpellListDisplay.iCurrentGridPage)].m_bIsIgnored;

            // Artifacts must be cached before the tooltip is shown, because the spell tooltip
            // reads the cached list to choose its hints and page count.
            CacheHeldArtifactsForSelectedSpellSlot();
            TryShowSmartTooltip();
        }

        void CacheHeldArtifactsForSelectedSpellSlot () {

            // Consumables carry no artifacts, so the cache is cleared for them just as for empty
            // slots.
            if ( m_selectedSlot == null || m_selectedSlot.IAbilityGetter == null || m_selectedSlot.bIsConsumableSlot ) {

                m_liArtifactsForSelectedAbilitySlot = null;
                m_bMultipleArtifactPages = false;
                return;
            }

            m_playerArtifactData.bTryGetArtifactsForAbility(m_selectedSlot.IAbilityGetter, out m_liArtifactsForSelectedAbilitySlot);
        }

        void OnPointerExitedSelectable ( Selectable _selectable ) {

            // Only hides the tooltip when a slot was selected, so leaving other selectables does
            // not touch it.
            if ( m_selectedSlot != null ) {

                m_selectedSlot = null;
                SmartTooltipUI.Instance.Hide();
            }

            // Leaving a slot always cancels a hold in progress, so a held action can never apply
            // to a slot that is no longer hovered.
            StopHandleHoldInput();
        }

        void TryShowSmartTooltip () {

            if ( m_selectedSlot == null || m_selectedSlot.IAbilityGetter == null ) {

                return;
            }

            if ( m_selectedSlot.bIsConsumableSlot ) {

                // Consumable tooltips carry only the drop-consumable hint, matching the only hold
                // action bHandleUiInput accepts on that slot.
                SmartTooltipUI.Instance.Show(m_selectedSlot.IAbilityGetter as Consumable, m_dropConsumableInputSO);
            }
            else {

                ShowSpellTooltip();
            }

            // The hover sound plays only when a tooltip was actually shown.
            UIManager.PlaySelectableHoverSFX();
        }

        void ShowSpellTooltip () {

            bool bSlotHasArtifacts = m_liArtifactsForSelectedAbilitySlot != null && m_liArtifactsForSelectedAbilitySlot.Count > 0;
            // Paging is only needed when the artifacts exceed what one tooltip can display; for
            // example 7 artifacts with a limit of 5 need two pages, while 5 fit on one.
            m_bMultipleArtifactPages = bSlotHasArtifacts && m_liArtifactsForSelectedAbilitySlot.Count > 
                SmartTooltipUI.Instance.iMaxArtifactsDisplayed;

            ShowTooltipsForSelectedSlot(bSlotHasArtifacts);
        }

        void ShowTooltipsForSelectedSlot ( bool _bHasArtifacts ) {

            if ( _bHasArtifacts ) {

                ShowTooltipsForSlotWithArtifacts();
            }
            else {

                ShowTooltipsForSlotWithoutArtifacts();
            }
        }

        void ShowTooltipsForSlotWithArtifacts () {

            // The page-switch hint is offered only when there is more than one page, matching the
            // guard on the page-switch input.
            if ( m_bMultipleArtifactPages ) {

                SmartTooltipUI.Instance.Show(m_selectedSlot.IAbilityGetter, m_liArtifactsForSelectedAbilitySlot,
                    m_pickUpSpellInputSO, m_dropArtifactsInputSO, m_switchArtifactPageInputSO);
            }
            else {

                SmartTooltipUI.Instance.Show(m_selectedSlot.IAbilityGetter, m_liArtifactsForSelectedAbilitySlot,
                   m_pickUpSpellInputSO, m_dropArtifactsInputSO);
            }
        }

        void ShowTooltipsForSlotWithoutArtifacts () {

            // Grid extra slots, that is extra slots with an index other than 0, get an ignore or
            // unignore hint chosen by the cached ignored state; the first extra slot and action
            // slots get only the pick-up hint.
            if ( m_selectedSlot.bIsExtraSpellSlot && m_selectedSlot.m_iSlotIndex != 0 ) {

                SmartTooltipUI.Instance.Show(m_selectedSlot.IAbilityGetter, m_liArtifactsForSelectedAbilitySlot,
                    m_pickUpSpellInputSO, m_bSelectedExtraSpellIgnored ? m_unignoreExtraSpellInputSO : m_ignoreExtraSpellInputSO);
            }
            else {

                SmartTooltipUI.Instance.Show(m_selectedSlot.IAbilityGetter, m_liArtifactsForSelectedAbilitySlot, m_pickUpSpellInputSO);
            }
        }

        /// <summary>
        /// Returns true, if this UI handles the Input.
        /// </summary>
        public override bool bHandleUiInput ( Player _reUiPlayer ) {

            // While dragging, input is left to the drag-drop handler so this screen does not start
            // holds or page switches mid-drag.
            if ( DragDropHandler.bDragDropActive ) {

                return false;
            }

            // A new hold can only begin when none is running and the hovered slot holds something;
            // the branches are checked in order, so a consumable slot only listens for the
            // drop-consumable button.
            if ( !m_bHandlingHoldInput && m_selectedSlot != null && m_selectedSlot.IAbilityGetter != null ) {

                if ( m_selectedSlot.bIsConsumableSlot ) {

                    if ( _reUiPlayer.GetButtonDown((int)m_dropConsumableInputSO) ) {

                        m_bHandleDropConsumableInput = true;
                        StartHandleHoldInput();
                    }
                }
                else if ( _reUiPlayer.GetButtonDown((int)m_ignoreExtraSpellInputSO) && m_selectedSlot.bIsExtraSpellSlot
                    && m_selectedSlot.m_iSlotIndex != 0 ) {

                    m_bHandleIgnoreExtraSpellInput = true;
                    StartHandleHoldInput();
                }
                else if ( _reUiPlayer.GetButtonDown((int)m_dropArtifactsInputSO) && m_liArtifactsForSelectedAbilitySlot != null
                    && m_liArtifactsForSelectedAbilitySlot.Count > 0 ) {

                    m_bHandleDropArtifactsInput = true;
                    StartHandleHoldInput();
                }
            }

            // While a hold runs, the input is consumed every frame, even on the frame the action
            // fires or the hold is cancelled.
            if ( m_bHandlingHoldInput ) {

                if ( m_bHandleDropConsumableInput ) {

                    // bHandleHoldInput returns true only on the frame the hold completes, so the
                    // action runs once per full hold.
                    if ( bHandleHoldInput(_reUiPlayer, m_dropConsumableInputSO) ) {

                        DropConsumable();
                    }

                    return true;
                }
                else if ( m_bHandleIgnoreExtraSpellInput ) {

                    if ( bHandleHoldInput(_reUiPlayer, m_ignoreExtraSpellInputSO) ) {

                        bTryToggleIgnoreCurrentExtraSpell();
                    }

                    return true;
                }
                else if ( m_bHandleDropArtifactsInput ) {

                    if ( bHandleHoldInput(_reUiPlayer, m_dropArtifactsInputSO) ) {

                        TryDropArtifactsForCurrentSpellSlot();
                    }

                    return true;
                }

                return true;
            }

            // Page switching is available only when the hovered slot has more artifacts than one
            // tooltip page holds.
            if ( _reUiPlayer.GetButtonDown((int)m_switchArtifactPageInputSO) && m_bMultipleArtifactPages && !m_bHandlingHoldInput ) {

                SmartTooltipUI.Instance.IncreaseArtifactPage(m_liArtifactsForSelectedAbilitySlot);
                return true;
            }

            // All other input falls through to the base screen handling.
            return base.bHandleUiInput(_reUiPlayer);
        }

        void StartHandleHoldInput () {

            // Restarting the timer at zero makes each hold measure its full duration from the
            // button press.
            m_fHoldInputTime = 0.0f;
            m_bHandlingHoldInput = true;

            UIManager.StartButtonHoldSFX();
        }

        bool bHandleHoldInput ( Player _rePlayer, UIInputHintDataSO _inputDataSO ) {

            // Releasing the button or losing the hovered slot cancels the hold and resets its
            // progress and sound.
            if ( m_selectedSlot == null || !_rePlayer.GetButton((int)_inputDataSO) ) {

                StopHandleHoldInput();
                return false;
            }

            m_fHoldInputTime += Time.deltaTime;

            float fDuration = _inputDataSO.fGetHoldInputDuration();

            // Progress is elapsed over required time; for example 0.3 s held of a 1.2 s duration
            // shows 0.25.
            SmartTooltipUI.Instance.SetInputHintHoldProgress(m_fHoldInputTime / fDuration);

            if ( m_fHoldInputTime >= fDuration ) {

                // Stopping before returning true clears the action flags, so the completed action
                // is not repeated on the next frame while the button stays down.
                StopHandleHoldInput();

                return true;
            }

            return false;
        }

        void StopHandleHoldInput () {

            // Guard keeps the hold sound and progress reset from running again when no hold is
            // active, as on every pointer exit.
            if ( !m_bHandlingHoldInput ) {

                return;
            }

            m_bHandleDropArtifactsInput = false;
            m_bHandleIgnoreExtraSpellInput = false;
            m_bHandleDropConsumableInput = false;
            m_bHandlingHoldInput = false;

            // Reset progress so the next hint starts empty.
            SmartTooltipUI.Instance.SetInputHintHoldProgress(0.0f);
            UIManager.StopButtonHoldSFX();
        }

        bool bTryToggleIgnoreCurrentExtraSpell () {

            // The first extra slot cannot be ignored, matching the tooltip, which offers no ignore
            // hint there.
            if ( m_selectedSlot == null || !m_selectedSlot.bIsExtraSpellSlot || m_selectedSlot.m_iSlotIndex == 0 ) {

                return false;
            }

            int iExtraSpellIndex = iGetExtraSpellIndexForSlot(m_selectedSlot, m_extraSpellListDisplay.iCurrentGridPage);
            ExtraSpellData extraSpellData = m_playerSpellData.m_extraSpellList[iExtraSpellIndex];

            // Toggle ignored state.
            extraSpellData.m_bIsIgnored = !extraSpellData.m_bIsIgnored;

            // The unignored list is rebuilt from the full list after the flag flips, so the
            // first-extra-slot logic reading that list sees the change.
            m_playerSpellData.UpdateUnignoredExtraSpellListAfterChange();
            m_extraSpellListDisplay.OnSlotIgnoredStateChanged(m_selectedSlot, iExtraSpellIndex, extraSpellData.m_bIsIgnored);

            m_bExtraSpellsChanged = true;

            UIAudio.PlayOneShot(extraSpellData.m_bIsIgnored ? IngameUIAudioConstants.SfxPresetEditorIgnoreSpell
                : IngameUIAudioConstants.SfxPresetEditorUnignoreSpell);

            // Re-reading the selection refreshes the cached ignored state and swaps the tooltip
            // hint between ignore and unignore.
            OnSelectedSlotChanged();

            return true;
        }

        /// <summary>
        /// Callback executed from UI button.
        /// </summary>
        public void OnClickDropAllArtifactsButton () {

            // After dropping, the button is re-evaluated and every artifact counter shown by
            // action, first extra and grid slots is zeroed to match.
            EntityPossessionManager.Instance.GetPlayerController(m_rePlayer.id).DropAllArtifacts();

            UpdateDropAllArtifactsButtonActiveState();

            for ( int iSlot = 0; iSlot < m_arActionSpellSlots.Length; ++iSlot ) {

                m_arActionSpellSlots[iSlot].SetArtifactAmount(0);
            }

            m_firstExtraSpellSlot.SetArtifactAmount(0);
            m_extraSpellListDisplay.ResetArtifactAmounts();
        }

        void TryDropArtifactsForCurrentSpellSlot () {

            // Nothing to drop when no slot is hovered or its cached artifact list is empty.
            if ( m_selectedSlot == null || m_liArtifactsForSelectedAbilitySlot == null || m_liArtifactsForSelectedAbilitySlot.Count == 0 ) {

                return;
            }

            // A new list copies the cached artifacts, so the Clear below empties only the cache
            // and not the list handed to DropArtifacts.
            EntityPossessionManager.Instance.GetPlayerController(m_rePlayer.id).DropArtifacts(
                new List<IAbilityArtifact>(m_liArtifactsForSelectedAbilitySlot));

            // Update selected slot artifact amount.
            m_selectedSlot.SetArtifactAmount(0);

            // The cache is emptied so the tooltip refresh that follows sees no artifacts and stops
            // offering the drop-artifacts hint.
            m_liArtifactsForSelectedAbilitySlot.Clear();

            // Update tooltip.
            OnSelectedSlotChanged();

            // The drop-all button hides once no active artifacts remain.
            UpdateDropAllArtifactsButtonActiveState();
        }

        void DropConsumable () {

            // Only acts on a hovered, non-empty consumable slot.
            if ( m_selectedSlot == null || m_selectedSlot.IAbilityGetter == null || !m_selectedSlot.bIsConsumableSlot ) {

                return;
            }

            EntityPossessionManager.Instance.GetPlayerController(m_rePlayer.id).DropConsumable();

            // The slot is emptied and the tooltip hidden, since the consumable is gone from the
            // player.
            m_selectedSlot.SetSpell(null);

            SmartTooltipUI.Instance.Hide();
        }



        // LOADING DATA METHODS -----------------------------------------------------------------------------------------------------

        void LoadSpells () {

            // Any exception is logged and the remaining loads in this block are skipped, while the
            // screen itself still opens.
            try {

                PlayerEntityController playerCtrl = EntityPossessionManager.Instance
                    .GetPlayerController(m_rePlayer.id);

                // Assigned first because every later load step reads the artifact data.
                m_playerArtifactData = playerCtrl.PlayerArtifactData;

                LoadImprintedArtifact();
                LoadPresetSpells();
                LoadConsumable();
                LoadExtraSpells();

                UpdateDropAllArtifactsButtonActiveState();

                LoadCompanion(playerCtrl);
            }
            catch (Exception e) {

                Debug.LogException(e);
            }
        }

        void LoadCompanion ( PlayerEntityController _playerEntityController ) {

            // Check if spell was unlocked since last opening.
            if ( !m_bPartnerSpellUnlocked ) {

                // The companion inspector is shown only once the partner spell is unlocked.
                m_bPartnerSpellUnlocked = PlayerEntityController.bIsAbilityUnlocked(m_partnerSpell);
            }

            m_companionInspector.gameObject.SetActive(m_bPartnerSpellUnlocked);
        }

        void LoadImprintedArtifact () {

            // Check if spell was unlocked since last opening.
            if ( !m_bReclaimSpellUnlocked ) {

                m_bReclaimSpellUnlocked = PlayerEntityController.bIsAbilityUnlocked(m_reclaimSpell);
            }

            // The inspector gets fresh artifact data on every load even while hidden, so it is
            // current once the reclaim spell unlocks.
            m_artifactImprintInspector.SetData(m_playerArtifactData);
            m_artifactImprintInspector.gameObject.SetActive(m_bReclaimSpellUnlocked);
        }

        void UpdateDropAllArtifactsButtonActiveState () {

            // The drop-all button is visible only while the player has at least one active
            // artifact.
            m_goDropAllArtifactsButton.SetActive(m_playerArtifactData.m_liActiveArtifacts.Count > 0);
        }

        void LoadPresetSpells () {

            for ( int iSpell = 0; iSpell < m_arActionSpellSlots.Length; ++iSpell ) {

                // Each action slot shows the preset's spell at the same index with its artifact
                // count, at full opacity.
                m_arActionSpellSlots[iSpell].SetActionSpellData(m_spellPreset.GetSpell(iSpell), m_playerArtifactData, 1.0f);
            }
        }

        void LoadConsumable () {

            PlayerConsumableData consumableData = m_playerSpellData.m_consumableData;

            // An empty consumable slot gets a null spell.
            m_consumableSlot.SetSpell(consumableData.m_consumableInstance);

            bool bUsable = consumableData.m_consumableInstance != null && consumableData.m_consumableInstance.bUsable;

            // Usable consumables show their normal icon and unusable ones their unusable icon; the
            // null-conditional gives a null icon when no consumable is held.
            m_consumableSlot.SetSpellIcon(bUsable
                ? consumableData.m_consumableInstance.GetIcon()
                : consumableData.m_consumableInstance?.UnusableConsumableIcon);

            // Both unusable and empty consumable slots are drawn at half opacity.
            m_consumableSlot.SetIconAlpha(bUsable ? 1.0f : 0.5f);
        }

        void LoadExtraSpells () {

            // Load spell of first unignored extra spell into first spell slot next to the action spells.
            IAbilityGetter firstUnignoredExtraSpell = m_playerSpellData.m_unignoredExtraSpellList.Count > 0
                ? m_playerSpellData.m_unignoredExtraSpellList[0].m_spell
                : null;

            // With no unignored extra spell the first extra slot is loaded with null.
            m_firstExtraSpellSlot.SetActionSpellData(firstUnignoredExtraSpell, m_playerArtifactData, 1.0f);

            // The grid loads the full extra spell list, ignored spells included.
            m_extraSpellListDisplay.LoadSpells(m_playerSpellData, m_playerArtifactData);
        }



        // DRAG-DROP SPELL METHODS --------------------------------------------------------------------------------------------------

        void OnDragDropStarted ( IDragDropObject _IDragDropObject ) {

            // Cancel and complete handlers are subscribed only for the length of one drag and
            // removed in OnDragDropStopped.
            DragDropHandler.OnDragDropCanceled += OnDragDropCanceled;
            DragDropHandler.OnDragDropCompleted += OnDragDropCompleted;

            m_iExtraSpellPageOnDragDropStart = m_extraSpellListDisplay.iCurrentGridPage;
            // bCanStartDragDrop only lets slots start a drag, so the cast result is used without a
            // null check.
            m_dragDropSlot = _IDragDropObject as SpellPresetEditorSlot;

            // Special case: if the drag-drop object is an extra spell slot, then set up a special page change callback.
            if ( m_dragDropSlot.bIsExtraSpellSlot ) {

                // If the user changes the page while this object is being dragged, then the buffered drag-drop state will apply for
                // all slots on the new page, which is not desired. Instead, we revert the alpha of all slots to make the drag-drop state
                // invisible. When the user returns to the page before any drag-drop, we reapply the drag-drop state again.
                m_extraSpellListDisplay.OnPageChanged += OnExtraSpellListPageChangedWhileExtraSpellDragDrop;
            }

            m_dragDropStartSpell = m_dragDropSlot.IAbilityGetter;
            // Dimming the dragged slot marks it as picked up; cancelling restores its pre-drag
            // alpha.
            m_dragDropSlot.SetIconAlpha(m_fDragDropIconAlpha);
        }

        void OnExtraSpellListPageChangedWhileExtraSpellDragDrop () {

            // Only the starting page shows the dragged slot's spell, so the dim alpha is reapplied
            // just when the grid returns there.
            if ( m_iExtraSpellPageOnDragDropStart == m_extraSpellListDisplay.iCurrentGridPage ) {

                m_dragDropSlot.SetIconAlpha(m_fDragDropIconAlpha);
            }
        }

        void OnDragDropStopped () {

            DragDropHandler.OnDragDropCanceled -= OnDragDropCanceled;
            DragDropHandler.OnDragDropCompleted -= OnDragDropCompleted;

            m_extraSpellListDisplay.OnPageChanged -= OnExtraSpellListPageChangedWhileExtraSpellDragDrop;

            // Cleared last, after every handler that reads it has been detached.
            m_dragDropSlot = null;
        }

        void OnDragDropCanceled ( IDragDropObject _dragDropObject, IDragDropObject _targetObject ) {

            // The alpha is reverted before OnDragDropStopped, which nulls the slot reference this
            // call needs.
            m_dragDropSlot.RevertIconAlphaToPreDragDropValue();
            OnDragDropStopped();
        }

        void OnDragDropCompleted ( IDragDropObject _dragDropObject, IDragDropObject _targetObject ) {

            // Handlers are detached first, so the early returns below still leave no stale
            // subscriptions.
            OnDragDropStopped();

            SpellPresetEditorSlot dragSlot = _dragDropObject as SpellPresetEditorSlot;

            // Should never happen.
            if ( dragSlot == null ) {

                return;
            }

            SpellPresetEditorSlot targetSlot = _targetObject as SpellPresetEditorSlot;

            // Should never happen.
            if ( targetSlot == null ) {

                return;
            }

            // Routes by source kind and target kind into one of four swap cases; each updates the
            // data first and then the affected slots.
            if ( dragSlot.bIsExtraSpellSlot ) {

                if ( targetSlot.bIsExtraSpellSlot ) {

                    OnExtraSpellDraggedOnExtraSpellSlot(dragSlot, targetSlot);
                }
                else {

                    OnExtraSpellDraggedOnActionSpellSlot(dragSlot, targetSlot);
                }
            }
            else {

                if ( targetSlot.bIsExtraSpellSlot ) {

                    OnActionSpellDraggedOnExtraSpellSlot(dragSlot, targetSlot);
                }
                else {

                    OnActionSpellDraggedOnActionSpellSlot(dragSlot, targetSlot);
                }
            }

            // Refreshes the hovered slot's cached artifacts and tooltip, since its spell may have
            // just changed.
            OnSelectedSlotChanged();
        }

        void OnActionSpellDraggedOnActionSpellSlot ( SpellPresetEditorSlot _dragActionSpellSlot, SpellPresetEditorSlot _targetActionSpellSlot ) {

            // The preset is swapped first; the UI swap then reads the slots' current spells, which
            // still show the pre-swap state.
            m_spellPreset.SwapActionSpells(_dragActionSpellSlot.m_iSlotIndex, _targetActionSpellSlot.m_iSlotIndex);

            // The target's spell is saved before it is overwritten; without it both slots would
            // end up showing the dragged spell.
            IAbilityGetter targetSpell = _targetActionSpellSlot.IAbilityGetter;

            _targetActionSpellSlot.SetActionSpellData(_dragActionSpellSlot.IAbilityGetter, m_playerArtifactData, 1.0f);
            _dragActionSpellSlot.SetActionSpellData(targetSpell, m_playerArtifactData, 1.0f);

            m_bActionSpellsChanged = true;
        }

        void OnActionSpellDraggedOnExtraSpellSlot ( SpellPresetEditorSlot _dragActionSpellSlot, SpellPresetEditorSlot _targetExtraSpellSlot ) {

            // Swap spells.
            int iExtraSpellIndex = iGetExtraSpellIndexForSlot(_targetExtraSpellSlot, m_extraSpellListDisplay.iCurrentGridPage);
            m_playerSpellData.SwapActionAndExtraSpell(_dragActionSpellSlot.m_iSlotIndex, iExtraSpellIndex);

            // Update UI
            _dragActionSpellSlot.SetActionSpellData(_targetExtraSpellSlot.IAbilityGetter, m_playerArtifactData, 1.0f);

            if ( _targetExtraSpellSlot.m_iSlotIndex == 0 ) {

                // After the swap the extra list entry at this index holds the former action spell;
                // slot 0 is drawn like an action slot, grid slots through the list display.
                _targetExtraSpellSlot.SetActionSpellData(m_playerSpellData.m_extraSpellList[iExtraSpellIndex].m_spell, m_playerArtifactData, 1.0f);
            }
            else {

                m_extraSpellListDisplay.SetExtraSpellSlotData(_targetExtraSpellSlot, m_playerSpellData.m_extraSpellList[iExtraSpellIndex], iExtraSpellIndex);
            }

            m_bActionSpellsChanged = true;
            m_bExtraSpellsChanged = true;
        }

        void OnExtraSpellDraggedOnExtraSpellSlot ( SpellPresetEditorSlot _dragExtraSpellSlot, SpellPresetEditorSlot _targetExtraSpellSlot ) {

            // The dragged slot's index uses the page at drag start and the target's uses the
            // current page; for example with 8 spells per page, a drag from page 0 slot 2 (index
            // 2) dropped on page 1 slot 3 swaps indices 2 and 11.
            int iDragExtraSpellIndex = iGetExtraSpellIndexForSlot(_dragExtraSpellSlot, m_iExtraSpellPageOnDragDropStart);
            int iTargetExtraSpellIndex = iGetExtraSpellIndexForSlot(_targetExtraSpellSlot, m_extraSpellListDisplay.iCurrentGridPage);

            if ( _targetExtraSpellSlot.m_iSlotIndex == 0 ) {

                // A spell moved into the first extra slot is un-ignored before the swap, so after
                // the swap the entry at index 0 is never ignored.
                m_playerSpellData.m_extraSpellList[iDragExtraSpellIndex].m_bIsIgnored = false;
            }

            m_playerSpellData.SwapExtraSpells(iDragExtraSpellIndex, iTargetExtraSpellIndex);

            if ( _targetExtraSpellSlot.m_iSlotIndex == 0 ) {

                _targetExtraSpellSlot.SetActionSpellData(m_playerSpellData.m_extraSpellList[iTargetExtraSpellIndex].m_spell, m_playerArtifactData, 1.0f);
            }
            else {

                m_extraSpellListDisplay.SetExtraSpellSlotData(_targetExtraSpellSlot, m_playerSpellData.m_extraSpellList[iTargetExtraSpellIndex], iTargetExtraSpellIndex);
            }

            // A grid slot is redrawn only if its page is still shown; otherwise that slot object
            // now displays another page's spell and must keep it.
            if ( _dragExtraSpellSlot.m_iSlotIndex == 0 ) {

                _dragExtraSpellSlot.SetActionSpellData(m_playerSpellData.m_extraSpellList[iDragExtraSpellIndex].m_spell, m_playerArtifactData, 1.0f);
            }
            else if ( m_iExtraSpellPageOnDragDropStart == m_extraSpellListDisplay.iCurrentGridPage ) {

                m_extraSpellListDisplay.SetExtraSpellSlotData(_dragExtraSpellSlot, m_playerSpellData.m_extraSpellList[iDragExtraSpellIndex], iDragExtraSpellIndex);
            }

            m_bExtraSpellsChanged = true;
        }

        void OnExtraSpellDraggedOnActionSpellSlot ( SpellPresetEditorSlot _dragExtraSpellSlot, SpellPresetEditorSlot _targetActionSpellSlot ) {

            // The dragged extra slot may belong to a page no longer shown, so its index uses the
            // page stored at drag start.
            int dragSpellIndex = iGetExtraSpellIndexForSlot(_dragExtraSpellSlot, m_iExtraSpellPageOnDragDropStart);

            // The target action slot receives the dragged spell directly from the source slot,
            // which has not been redrawn yet.
            m_playerSpellData.SwapActionAndExtraSpell(_targetActionSpellSlot.m_iSlotIndex, dragSpellIndex);

            _targetActionSpellSlot.SetActionSpellData(_dragExtraSpellSlot.IAbilityGetter, m_playerArtifactData, 1.0f);

            if ( _dragExtraSpellSlot.m_iSlotIndex == 0 ) {

                _dragExtraSpellSlot.SetActionSpellData(m_playerSpellData.m_extraSpellList[dragSpellIndex].m_spell, m_playerArtifactData, 1.0f);
            }
            else if ( m_iExtraSpellPageOnDragDropStart == m_extraSpellListDisplay.iCurrentGridPage ) {

                m_extraSpellListDisplay.SetExtraSpellSlotData(_dragExtraSpellSlot, m_playerSpellData.m_extraSpellList[dragSpellIndex], dragSpellIndex);
            }

            m_bActionSpellsChanged = true;
            m_bExtraSpellsChanged = true;
        }

        /// <summary>
        /// Slot index 0 always maps to list index 0; other slots map to page times spells-per-page
        /// plus slot index, for example page 2 with 8 per page and slot 3 gives 19.
        /// </summary>
        int iGetExtraSpellIndexForSlot ( SpellPresetEditorSlot _slot, int _iExtraSpellGridPage ) {

            return _slot.m_iSlotIndex == 0 ? 0 : _iExtraSpellGridPage * m_extraSpellListDisplay.iSpellsPerPage + _slot.m_iSlotIndex;
        }

        #region IDragDropEnvironment interface

        /// <summary>
        /// A null object cannot start a drag.
        /// </summary>
        public bool bCanStartDragDrop ( IDragDropObject _targetDragDropObject ) {

            if ( _targetDragDropObject == null ) {

                return false;
            }

            SpellPresetEditorSlot targetSlot = _targetDragDropObject as SpellPresetEditorSlot;

            // Should never happen.
            if ( targetSlot == null ) {

                return false;
            }

            // Consumable must not be dragged&dropped.
            return !targetSlot.bIsConsumableSlot;
        }

        public bool bCanDropObject ( IDragDropObject _activeDragDropObject, IDragDropObject _targetObject ) {

            SpellPresetEditorSlot targetSlot = _targetObject as SpellPresetEditorSlot;

            // Should never happen.
            if ( targetSlot == null || targetSlot.bIsConsumableSlot ) {

                return false;
            }

            // A drop on another slot is accepted; a drop back on the dragged slot object is
            // accepted only when it now shows a different spell than at drag start, as after
            // paging the grid.
            return _activeDragDropObject != _targetObject || m_dragDropStartSpell != targetSlot.IAbilityGetter;
        }

        #endregion
    }
}
