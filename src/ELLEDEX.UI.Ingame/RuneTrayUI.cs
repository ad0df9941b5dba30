/*
 * Dungeon customization screen where players build a four-rune seed by dragging runes from the
 * tray onto seed slots, then save it to progression data. The open event shows it. On show it
 * hides the player HUDs, resets and reloads the saved seed, refreshes the unsaved-changes state
 * and button variants, starts drag-drop input and pushes the UI controller map; hiding undoes each
 * of these. During a drag the handler calls bCanStartDragDrop, which also stores the dragged slot,
 * and bCanDropObject, then reports start, completion or cancel; completion copies the rune into
 * the target. A seed saves only when all slots are filled or all are empty.
 */
using System.Linq;
using ELLEDEX.GenericGameEvents;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.CustomControls;
using ELLEDEX.UI.Core.DragDrop;
using ELLEDEX.Audio;
using ELLEDEX.PlayerProgression;
using LB_Utility.Singletons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using ELLEDEX.InputUtils;
using Selectable = ELLEDEX.UI.Core.CustomControls.Selectable;

namespace ELLEDEX.UI.Ingame
{
    public class RuneTrayUI : UIScreenBase, IDragDropEnvironment
    {
        #region Serialized fields
        [SerializeField]
        private int m_iRePlayer;

        [SerializeField]
        private TextMeshProUGUI m_txtUnsavedChanges;

        /// <summary>
        /// Recoloured together: the pending-changes colour while unsaved, white otherwise.
        /// </summary>
        [SerializeField]
        private Graphic[] m_arUnsavedChangesGraphics;

        [SerializeField]
        private float m_fDragDropIconAlpha = 0.5f;

        /// <summary>
        /// LoadRuneTraySeed reads seed positions 0 to 3 into these slots by index.
        /// </summary>
        [SerializeField]
        private RuneTraySeedSlot[] m_arSeedRuneTrays = new RuneTraySeedSlot[4];

        [SerializeField]
        private RuneTrayRuneSlot[] m_arRuneTraySlots = new RuneTrayRuneSlot[36];

        [SerializeField]
        private UIButton m_saveSeedButtonValidSeed;

        [SerializeField]
        private UIButton m_saveSeedButtonInvalidSeed;

        [SerializeField]
        private UIButton m_leaveButton;

        [SerializeField]
        private UIButton m_leaveNoUnsavedChangesButton;

        [SerializeField]
        private AudioClipData m_sfxInvalidSeedSave;
        #endregion

        #region Private fields
        /// <summary>
        /// Mirrors the last SetUnsavedChangesState call and decides which leave button is shown.
        /// </summary>
        private bool m_bHasUnsavedChanged;

        /// <summary>
        /// Set as a side effect of bCanStartDragDrop, used when the drag starts and stops, and
        /// cleared in OnDragDropStopped.
        /// </summary>
        private RuneTrayRuneSlot m_dragDropSlot;
        #endregion

        #region Monobehaviour
        protected override void Awake()
        {
            base.Awake();

            // Subscribed in Awake rather than on show, so the screen can be opened while hidden.
            OpenDungeonCustomizationGameEvent.s_openDungeonCustomizationEvent += OnOpenDungeonCustomizationEvent;
            SetUnsavedChangesState(false);
        }

        protected override void OnDestroy()
        {
            OpenDungeonCustomizationGameEvent.s_openDungeonCustomizationEvent -= OnOpenDungeonCustomizationEvent;
        }
        #endregion

        #region Helper
        private void SetUnsavedChangesColor(Color _color)
        {
            foreach (Graphic graphic in m_arUnsavedChangesGraphics)
            {
                graphic.color = _color;
            }
        }

        private void EnableUnsavedChangesObjects(bool _bEnable)
        {
            m_txtUnsavedChanges.gameObject.SetActive(_bEnable);
        }
        #endregion

        #region Actions
        private void OnOpenDungeonCustomizationEvent()
        {
            Show();
        }
        #endregion

        #region UIScreenBase
        protected override void OnBeforeShowInternal()
        {
            // The blocker is keyed by this screen; OnHideInternal removes it with the same key.
            IngameHUD.Instance.AddCanvasVisibilityBlocker(IngameHUDCanvasFlags.PlayerHUDs, this);

            Selectable.OnPointerEnteredSelectable += OnPointerEnteredSelectable;
            Selectable.OnPointerExitedSelectable += OnPointerExitedSelectable;

            // Resetting before loading leaves slots empty when no seed is saved or a character
            // finds no match.
            ResetRuneTray();
            LoadRuneTraySeed();
            // Compares the loaded slots with the saved seed, so right after loading this is
            // normally false.
            SetUnsavedChangesState(bHasUnsavedChanges());
            UpdateActiveLeaveButton();
            UpdateActiveSaveButton();

            UpdateSeedRuneColors();

            DragDropHandler.OnDragDropStarted += OnDragDropStarted;

            // Passing this makes the handler route its checks to bCanStartDragDrop and
            // bCanDropObject.
            DragDropHandler.StartUiInputHandling(this, 0f);

            // Paired with the pop in OnHideInternal.
            RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(InputUtils.ControllerMapRuleSet.UI);
        }

        protected override void OnHideInternal()
        {
            Selectable.OnPointerEnteredSelectable -= OnPointerEnteredSelectable;
            Selectable.OnPointerExitedSelectable -= OnPointerExitedSelectable;

            DragDropHandler.StopUiInputHandling();
            DragDropHandler.OnDragDropStarted -= OnDragDropStarted;

            IngameHUD.Instance.RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.PlayerHUDs, this);

            RewiredControllerManager.Instance.PopControllerMapRuleSetAllPlayers(InputUtils.ControllerMapRuleSet.UI);
        }
        #endregion

        #region Pointer events
        private void OnPointerEnteredSelectable(Selectable _selectable)
        {
        }

        private void OnPointerExitedSelectable(Selectable _selectable)
        {
        }
        #endregion

        #region RuneTray methods
        public void LoadRuneTraySeed()
        {
            // A null or empty saved seed leaves the slots in their reset state.
            string strSeed = ProgressionSaveData.GetRuneTraySeed();
            if (string.IsNullOrEmpty(strSeed))
            {
                return;
            }
            // Assumes the runetray has a fixed length of 36 and the seedtray a fixed with of 4;
            for (int i = 0; i < m_arRuneTraySlots.Length; ++i)
            {
                // Each tray slot is tested against all four positions. Its character is
                // uppercased, and SaveSeed stores the seed uppercased, so tray 'b' matches saved
                // 'B'. If two tray slots share a character, the later one wins.
                if(Char.ToUpper(m_arRuneTraySlots[i].SeedChar) == strSeed[0])
                {
                    m_arSeedRuneTrays[0].SetRuneSlotData(m_arRuneTraySlots[i]);
                }
                if (Char.ToUpper(m_arRuneTraySlots[i].SeedChar) == strSeed[1])
                {
                    m_arSeedRuneTrays[1].SetRuneSlotData(m_arRuneTraySlots[i]);
                }
                if (Char.ToUpper(m_arRuneTraySlots[i].SeedChar) == strSeed[2])
                {
                    m_arSeedRuneTrays[2].SetRuneSlotData(m_arRuneTraySlots[i]);
                }
                if (Char.ToUpper(m_arRuneTraySlots[i].SeedChar) == strSeed[3])
                {
                    m_arSeedRuneTrays[3].SetRuneSlotData(m_arRuneTraySlots[i]);
                }
            }
        }

        public void ResetRuneTray()
        {
            for (int i = 0; i < m_arSeedRuneTrays.Length; ++i)
            {
                m_arSeedRuneTrays[i].ResetRuneSlot();
            }
            UpdateSeedRuneColors();
        }

        public void SaveSeed()
        {
            // With all slots empty the seed stays "", so saving stores an empty seed. Example: A,
            // 7, Q, C gives "A7QC".
            string seed = string.Empty;
            if (!bCanSaveSeed())
            {
                OnTrySaveInvalidSeed();
                return;
            }

            if (bSeedHasFourChars())
            {
                for (int i = 0; i < m_arSeedRuneTrays.Length; ++i)
                {
                    seed += m_arSeedRuneTrays[i].SeedChar;
                }
            }
            ProgressionSaveData.SaveRuneTraySeed(seed.ToUpper());

            SetUnsavedChangesState(false);
            UpdateActiveLeaveButton();
        }

        private void OnTrySaveInvalidSeed()
        {
            UIAudio.PlayOneShot(m_sfxInvalidSeedSave);
            // Plays the sound once, and each empty slot plays its invalid animation.
            for (int i = 0; i < m_arSeedRuneTrays.Length; ++i)
            {
                m_arSeedRuneTrays[i].PlayAnimation();
            }
        }

        private bool bSeedHasFourChars()
        {
            return m_arSeedRuneTrays.All(x => x.SeedChar != '\0');
        }

        private bool bSeedIsInDefaultState()
        {
            return m_arSeedRuneTrays.All(x => x.SeedChar == '\0');
        }

        private bool bCanSaveSeed()
        {
            // Partial seeds with one to three runes cannot be saved.
            return bSeedHasFourChars() || bSeedIsInDefaultState();
        }

        public void LeaveWithoutSaving()
        {
            // Only the flag is cleared; the slots are rebuilt from the saved seed on the next
            // show.
            SetUnsavedChangesState(false);
            Hide();
        }

        private bool bHasUnsavedChanges()
        {
            string strSeed = ProgressionSaveData.GetRuneTraySeed();
            bool bSeedExists = strSeed.Length > 0;
            for (int i = 0; i < m_arSeedRuneTrays.Length; i++)
            {
                if(bSeedExists)
                {
                    // With a saved seed, a slot counts as changed when its character differs from
                    // the same position.
                    if (m_arSeedRuneTrays[i].SeedChar != strSeed[i])
                    {
                        return true;
                    }
                }
                else
                {
                    // With no saved seed, any filled slot counts as a change.
                    if (m_arSeedRuneTrays[i].SeedChar != '\0')
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void ClearTray()
        {
            // An already empty tray returns early, leaving state and buttons unchanged.
            if(bSeedIsInDefaultState())
            {
                return;
            }

            ResetRuneTray();
            SetUnsavedChangesState(bHasUnsavedChanges());
            UpdateSeedRuneColors();
            UpdateActiveSaveButton();
            UpdateActiveLeaveButton();
        }

        private void SetUnsavedChangesState(bool _bEnable)
        {
            m_bHasUnsavedChanged = _bEnable;
            SetUnsavedChangesColor(_bEnable ? UIManager.UIConstants.PendingChangesColor : Color.white);
            EnableUnsavedChangesObjects(_bEnable);
        }

        private void UpdateActiveLeaveButton()
        {
            // Exactly one of the two leave buttons is active.
            m_leaveButton.gameObject.SetActive(m_bHasUnsavedChanged);
            m_leaveNoUnsavedChangesButton.gameObject.SetActive(!m_bHasUnsavedChanged);
        }

        private void UpdateActiveSaveButton()
        {
            bool bCanSave = bCanSaveSeed();
            // Exactly one save button variant is active, chosen by the same rule SaveSeed uses.
            m_saveSeedButtonValidSeed.gameObject.SetActive(bCanSave);
            m_saveSeedButtonInvalidSeed.gameObject.SetActive(!bCanSave);
        }

        private void UpdateSeedRuneColors()
        {
        }
        #endregion

        #region Drag Drop
        private void OnDragDropStarted(IDragDropObject _IDragDropObject)
        {
            // Completion and cancel handlers are attached per drag and removed in
            // OnDragDropStopped, so they fire only for drags this screen started.
            DragDropHandler.OnDragDropCanceled += OnDragDropCanceled;
            DragDropHandler.OnDragDropCompleted += OnDragDropCompleted;

            // m_dragDropSlot was set by bCanStartDragDrop just before the drag began.
            m_dragDropSlot.SetIconAlpha(m_fDragDropIconAlpha);
        }

        private void OnDragDropStopped()
        {
            DragDropHandler.OnDragDropCanceled -= OnDragDropCanceled;
            DragDropHandler.OnDragDropCompleted -= OnDragDropCompleted;
            m_dragDropSlot.RevertIconAlphaToPreDragDropValue();
            m_dragDropSlot = null;
        }

        private void OnDragDropCanceled(IDragDropObject _dragDropObject, IDragDropObject _targetObject)
        {
            m_dragDropSlot.RevertIconAlphaToPreDragDropValue();
            OnDragDropStopped();
        }

        private void OnDragDropCompleted(IDragDropObject _dragDropObject, IDragDropObject _targetObject)
        {
            // Stopping first restores the icon alpha and clears m_dragDropSlot before the drop is
            // applied from the event arguments.
            OnDragDropStopped();

            RuneTrayRuneSlot dragRuneTraySlot = _dragDropObject as RuneTrayRuneSlot;
            if(dragRuneTraySlot == null)
            {
                return;
            }

            RuneTrayRuneSlot targetRuneTraySlot = _targetObject as RuneTrayRuneSlot;
            if (targetRuneTraySlot == null)
            {
                return;
            }
            // The target can be any rune slot; plain tray slots ignore SetRuneSlotData and seed
            // slots copy the rune while the source keeps it.
            OnRuneSlotDraggedOnSeedSlot(dragRuneTraySlot, targetRuneTraySlot);
        }

        private void OnRuneSlotDraggedOnSeedSlot(RuneTrayRuneSlot _dragRuneTraySlot, RuneTrayRuneSlot _targetRuneTraySlot)
        {
            _targetRuneTraySlot.SetRuneSlotData(_dragRuneTraySlot);
            UpdateSeedRuneColors();

            SetUnsavedChangesState(bHasUnsavedChanges());
            UpdateActiveLeaveButton();
            UpdateActiveSaveButton();
        }


        public bool bCanStartDragDrop(IDragDropObject _targetDragDropObject)
        {
            if (_targetDragDropObject == null)
            {
                return false;
            }

            // Stores the candidate slot in a field; OnDragDropStarted relies on it.
            m_dragDropSlot = _targetDragDropObject as RuneTrayRuneSlot;
            if (m_dragDropSlot == null)
            {
                return false;
            }

            return m_dragDropSlot.bCanStartDragDrop;
        }

        public bool bCanDropObject(IDragDropObject _activeDragDropObject, IDragDropObject _targetObject)
        {
            RuneTrayRuneSlot targetObject = _targetObject as RuneTrayRuneSlot;
            if(targetObject == null)
            {
                return false;
            }
            // A slot cannot be dropped onto itself, and the target's own flag decides the rest.
            return _activeDragDropObject != _targetObject && targetObject.bCanDropObject;
        }
        #endregion
    }
}
