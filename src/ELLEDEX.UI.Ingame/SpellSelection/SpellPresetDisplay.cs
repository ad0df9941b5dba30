/*
 * Shows one player's in-game spell bar (two action slots, an extra-spell slot, a consumable slot)
 * and a carousel of extra-spell icons around the extra slot. Global player events and
 * ability-handler callbacks all end in GetSlotForType and SetAbilityInSlot, which also keep a
 * reverse map from ability to slot so recovery updates reach the right slot. The extra-spell
 * carousel is an array of Images that is rotated in place on each switch, animated from the old to
 * the new anchor positions, and then faded to resting alphas by a delayed coroutine. Awake must
 * capture the icon anchors and sizes before any rotation, because every later reset and lerp reads
 * those captured values by index.
 */
using LB_Utility.Maths;
using LB_Utility.Singletons;
using LB_Utility.Unity.EventManager;
using LB_Utility.Unity.Extensions;
using ELLEDEX.Audio;
using ELLEDEX.EntityAbilities;
using ELLEDEX.EntityAbilities.Spells;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.Entities.SubComponents;
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.SpellSelection
{
    public class SpellPresetDisplay : MonoBehaviour
    {
        #region SerializeFields
        /// <summary>
        /// Rewired player id; every event handler returns early when the event's player id differs
        /// from this value.
        /// </summary>
        [SerializeField]
        private int m_iPlayerId;

        [SerializeField]
        private CanvasGroup m_canvasGroupTargetLockInputHint;

        /// <summary>
        /// Order matters: GetSlotForType reads index 0 as Slot1, 1 as Slot2, 2 as the extra-spell
        /// slot and 3 as the consumable slot.
        /// </summary>
        [SerializeField]
        private SpellPresetSlot[] m_arSpellSlots;

        [SerializeField]
        private GameObject m_goNextExtraSpellInputHint;

        [SerializeField]
        private GameObject m_goPreviousExtraSpellInputHint;

        /// <summary>
        /// Carousel icons by display position; the array is reordered at runtime by
        /// WildcardSlotsSwitchIndices, so an index names a position, not a fixed Image.
        /// </summary>
        [SerializeField]
        private Image[] m_arExtraSpellIcons;

        /// <summary>
        /// Resting alpha per carousel position, reached at the end of both the position lerp and
        /// the delayed fade.
        /// </summary>
        [SerializeField]
        private float[] m_arExtraSpellAlphaValues;

        [SerializeField]
        private float m_fWildcardSlotLerpTime = 0.1f;

        /// <summary>
        /// Alpha given to the inner carousel positions when a change starts; the delayed fade then
        /// moves each position from this value to its resting alpha.
        /// </summary>
        [SerializeField]
        private float[] m_arExtraSpellLerpStartAlphaValues;

        [SerializeField]
        private float m_fExtraSpellIconFadeTime = 1f;

        [Tooltip("Delay starts after position lerping is completed.")]
        [SerializeField]
        private float m_fExtraSpellIconFadeDelay = 2f;

        [SerializeField]
        private Image m_imgExtraSpellBackground;
        #endregion

        #region PrivateFields
        /// <summary>
        /// Anchor positions and sizes per carousel position, captured once in
        /// InitializeExtraSpellValues; lerps and resets read them by position index.
        /// </summary>
        private Vector2[] m_arExtraSpellAnchorPositions;
        private Vector2[] m_arExtraSpellIconSizes;

        /// <summary>
        /// Only one slot is tracked as casting; TryClearCurrentlyCastingSlot switches it off and
        /// forgets it.
        /// </summary>
        private SpellPresetSlot m_currentlyCastingSlot;
        private PlayerEntityController m_playerEntityController;
        private EntityAbilityHandler m_entityAbilityHandler;
        // Preset data.
        private int m_iActivePreset;
        /// <summary>
        /// Compared by reference with preset objects in events to decide whether an update concerns
        /// the preset on screen; it may also hold the override preset.
        /// </summary>
        private SpellSelectionPreset m_activePreset;
        // Coroutines.
        private IEnumerator m_coroLerpWildcardSlots;
        private IEnumerator m_coroFadeOuterExtraSpellSlots;
        // Indices for wildcard spell visualization.
        private int m_iUsedExtraSpellSlots = 1; // Min = 1, max = amount of extra spell slots.
        /// <summary>
        /// True only while more than one unignored extra spell exists; it gates the next/previous
        /// input hints.
        /// </summary>
        private bool m_bCanSwitchExtraSpells;

        /// <summary>
        /// Reverse map from ability to the slot showing it, filled by SetAbilityInSlot and
        /// UpdateExtraSpellSlot so OnAbilityStateMachineSpellRecoveryUpdate can find a slot from an
        /// ability.
        /// </summary>
        private Dictionary<IAbilityGetter, SpellPresetSlot> m_dictSpellsInSlots = new Dictionary<IAbilityGetter, SpellPresetSlot>();

        private PlayerSpellData m_playerSpellData;
        #endregion

        #region Constants
        /// <summary>
        /// Carousel position of the current extra spell; position i shows the spell at offset i - 2
        /// from the active one.
        /// </summary>
        private const int c_iMiddleExtraSpellSlot = 2;
        #endregion

        /// <summary>
        /// Subscribes to player events and the editor callback, then captures carousel geometry
        /// before any event can move an icon.
        /// </summary>
        private void Awake()
        {
            UnityEventManager<PlayerEntityEvent>.Instance.AddListener<PlayerPossessionEvent>(OnPlayerEntityPossessed);
            UnityEventManager<PlayerEntityEvent>.Instance.AddListener<ActiveSpellPresetChangedEvent>(OnActiveSpellPresetChanged);
            UnityEventManager<PlayerEntityEvent>.Instance.AddListener<PlayerUnlockedSpellEvent>(OnPlayerUnlockedSpell);
            UnityEventManager<PlayerEntityEvent>.Instance.AddListener<PlayerHeldConsumableChangedEvent>(OnPlayerHeldConsumableChanged);
            UnityEventManager<PlayerEntityEvent>.Instance.AddListener<PlayerHeldConsumableUsableStateChangedEvent>(OnPlayerHeldConsumableUsableStateChanged);
            UnityEventManager<PlayerEntityEvent>.Instance.AddListener<PlayerActiveWildcardSpellChangedEvent>(OnActiveExtraSpellChanged);
            UnityEventManager<PlayerEntityEvent>.Instance.AddListener<PlayerTargetingDataChangedEvent>(OnPlayerTargetingDataChanged);
            SpellPresetEditor.OnSpellPresetEditingFinished += OnSpellPresetEditingFinished;

            InitializeExtraSpellValues();
        }

        /// <summary>
        /// Undoes every subscription made in Awake and in the possession handlers; the
        /// null-conditional calls skip removal when the event manager instance is null.
        /// </summary>
        private void OnDestroy()
        {
            UnityEventManager<PlayerEntityEvent>.Instance?.RemoveListener<PlayerPossessionEvent>(OnPlayerEntityPossessed);
            UnityEventManager<PlayerEntityEvent>.Instance?.RemoveListener<ActiveSpellPresetChangedEvent>(OnActiveSpellPresetChanged);
            UnityEventManager<PlayerEntityEvent>.Instance?.RemoveListener<PlayerUnlockedSpellEvent>(OnPlayerUnlockedSpell);
            UnityEventManager<PlayerEntityEvent>.Instance?.RemoveListener<PlayerHeldConsumableChangedEvent>(OnPlayerHeldConsumableChanged);
            UnityEventManager<PlayerEntityEvent>.Instance?.RemoveListener<PlayerHeldConsumableUsableStateChangedEvent>(OnPlayerHeldConsumableUsableStateChanged);
            UnityEventManager<PlayerEntityEvent>.Instance?.RemoveListener<PlayerActiveWildcardSpellChangedEvent>(OnActiveExtraSpellChanged);
            UnityEventManager<PlayerEntityEvent>.Instance?.RemoveListener<PlayerTargetingDataChangedEvent>(OnPlayerTargetingDataChanged);
            SpellPresetEditor.OnSpellPresetEditingFinished -= OnSpellPresetEditingFinished;

            if (m_playerEntityController != null)
            {
                m_playerEntityController.OnPossessedEntityChanged -= OnPlayerPossessedEntityChanged;
                m_playerEntityController = null;
            }

            if (m_entityAbilityHandler != null)
            {
                m_entityAbilityHandler.OnStartedCastSequence -= OnStartedCastSequence;
                m_entityAbilityHandler.OnBeforeCastSequenceFinished -= OnBeforeCastSequenceFinished;
                m_entityAbilityHandler.OnSpellRecoveryUpdate -= OnAbilityStateMachineSpellRecoveryUpdate;
                m_entityAbilityHandler = null;
            }
        }

        /// <summary>
        /// Dims the target-lock hint to 0.333 alpha while a hard lock is active and shows it at
        /// full alpha otherwise.
        /// </summary>
        private void OnPlayerTargetingDataChanged(PlayerTargetingDataChangedEvent _event)
        {
            if (_event.m_iRePlayer != m_iPlayerId || m_canvasGroupTargetLockInputHint == null)
            {
                return;
            }

            m_canvasGroupTargetLockInputHint.alpha = _event.m_targetingData.bHardLock ? 0.333f : 1f;
        }

        /// <summary>
        /// Fills consumable and extra-spell UI from the controller's spell data, then binds to the
        /// possessed entity's ability handler.
        /// </summary>
        private void OnPlayerEntityPossessed(PlayerPossessionEvent _event)
        {
            if (_event.m_iRePlayer != m_iPlayerId)
            {
                return;
            }

            SetConsumableSlotAbility(_event.m_entityController.PlayerSpellData.m_consumableData.m_consumableInstance);
            OnExtraSpellListChanged(_event.m_entityController.PlayerSpellData);
            OnPlayerPossessedEntityChanged(_event.m_entitySender);

            // Subscribes to the controller only the first time; later body changes arrive through
            // OnPossessedEntityChanged instead of this event.
            if (m_playerEntityController == null)
            {
                m_playerEntityController = _event.m_entityController;
                m_playerEntityController.OnPossessedEntityChanged += OnPlayerPossessedEntityChanged;
            }
        }

        /// <summary>
        /// Moves cast and recovery subscriptions from the old entity's ability handler to the new
        /// one.
        /// </summary>
        private void OnPlayerPossessedEntityChanged(Entity _possessedEntity)
        {
            // Same entity as the bound handler means nothing to rebind, which also keeps a handler
            // from being subscribed twice.
            if (_possessedEntity == m_entityAbilityHandler?.Entity)
            {
                return;
            }

            if (m_entityAbilityHandler != null)
            {
                // Unsubscribe from previous ability handler.
                m_entityAbilityHandler.OnStartedCastSequence -= OnStartedCastSequence;
                m_entityAbilityHandler.OnBeforeCastSequenceFinished -= OnBeforeCastSequenceFinished;
                m_entityAbilityHandler.OnSpellRecoveryUpdate -= OnAbilityStateMachineSpellRecoveryUpdate;

                // Once unsubscribed the old handler can no longer report the end of its cast, so
                // any casting highlight is cleared here.
                TryClearCurrentlyCastingSlot();
            }

            m_entityAbilityHandler = null;

            // If the entity is null or has no ability handler, no cast or recovery callbacks are
            // bound.
            if (_possessedEntity != null && _possessedEntity.bTryGetSubComponent(out m_entityAbilityHandler))
            {
                // Subscribe to new ability handler.
                m_entityAbilityHandler.OnStartedCastSequence += OnStartedCastSequence;
                m_entityAbilityHandler.OnBeforeCastSequenceFinished += OnBeforeCastSequenceFinished;

                m_entityAbilityHandler.OnSpellRecoveryUpdate += OnAbilityStateMachineSpellRecoveryUpdate;
            }
        }

        /// <summary>
        /// Rebuilds the slots for the newly active preset; an override preset hides the carousel
        /// instead of animating it.
        /// </summary>
        private void OnActiveSpellPresetChanged(ActiveSpellPresetChangedEvent _event)
        {
            if (_event.m_iRePlayer != m_iPlayerId)
            {
                return;
            }

            // A fade from an earlier change is stopped so it does not overwrite the alphas set
            // below.
            this.StopCoroutine(ref m_coroFadeOuterExtraSpellSlots);

            PlayerSpellData playerSpellData = _event.m_playerSpellData;

            if (_event.m_bTriggeredByPlayerInput)
            {
                UIAudio.PlayOneShot(IngameUIAudioConstants.SfxSwitchSpellPreset);
            }

            if (_event.m_bUseOverrideSpellPreset)
            {
                UpdateSpellSlotsFromPreset(playerSpellData.m_overrideSpellPreset);
                EnableSwitchExtraSpellInputHints(false);

                // Zeroes every used carousel position except the middle one, since switching is
                // not offered on an override preset.
                SetExtraSpellIconAlphas(0f, c_iMiddleExtraSpellSlot);

                return;
            }

            m_iActivePreset = playerSpellData.m_iActiveSpellPreset;
            UpdateSpellSlotsFromPreset(playerSpellData.m_arPresets[m_iActivePreset]);
            EnableSwitchExtraSpellInputHints(m_bCanSwitchExtraSpells);
            // Same order as after a carousel switch: inner icons jump to their start alphas, then
            // the delayed fade brings them back to resting alphas.
            SetExtraSpellLerpStartAlphaValues();
            FadeOutExtraSpellSlotsAfterChange();
        }

        private void EnableSwitchExtraSpellInputHints(bool _bEnable)
        {
            m_goNextExtraSpellInputHint.SetActive(_bEnable);
            m_goPreviousExtraSpellInputHint.SetActive(_bEnable);
        }

        /// <summary>
        /// Highlights the slot matching the cast's slot type; unknown types map to null and are
        /// ignored by SetSlotCastingState.
        /// </summary>
        private void OnStartedCastSequence(AbilityUsageData _abilityUsageData)
        {
            SetSlotCastingState(GetSlotForType(_abilityUsageData.eSlotType));
        }

        private void SetSlotCastingState(SpellPresetSlot _slot)
        {
            if (_slot == null)
            {
                return;
            }

            _slot.OnCastingStateChanged(true);

            m_currentlyCastingSlot = _slot;
        }

        private void OnBeforeCastSequenceFinished(EntityAbilityHandler.FinishUsingAbilityMode _eFinishAbilityMode, AbilityUsageData _abilityUsageData)
        {
            TryClearCurrentlyCastingSlot();
        }

        private void TryClearCurrentlyCastingSlot()
        {
            if (m_currentlyCastingSlot == null)
            {
                return;
            }

            m_currentlyCastingSlot.OnCastingStateChanged(false);

            m_currentlyCastingSlot = null;
        }

        /// <summary>
        /// Refreshes only when the displayed preset is the same object as the active preset in the
        /// event, so an override preset on screen is left alone.
        /// </summary>
        private void OnPlayerUnlockedSpell(PlayerUnlockedSpellEvent _event)
        {
            if (_event.m_iRePlayer != m_iPlayerId || m_activePreset != _event.m_arSpellPresets[m_iActivePreset])
            {
                return;
            }

            UpdateSpellSlotsFromPreset(_event.m_arSpellPresets[m_iActivePreset]);
            OnExtraSpellListChanged(_event.m_spellData);
        }

        /// <summary>
        /// Writes all four slots from one preset; the middle carousel icon is hidden when the
        /// preset has no extra spell and fully shown otherwise.
        /// </summary>
        private void UpdateSpellSlotsFromPreset(SpellSelectionPreset _preset)
        {
            m_activePreset = _preset;

            SetAbilityInSlot(SpellSelectionPreset.SpellSlot.Slot1, _preset.GetSpell(SpellSelectionPreset.SpellSlot.Slot1));
            SetAbilityInSlot(SpellSelectionPreset.SpellSlot.Slot2, _preset.GetSpell(SpellSelectionPreset.SpellSlot.Slot2));

            SetConsumableSlotAbility(_preset.GetSpell(SpellSelectionPreset.SpellSlot.Consumable));

            IAbilityGetter extraSpellGetter = _preset.GetSpell(SpellSelectionPreset.SpellSlot.ExtraSpell);
            SetAbilityInSlot(SpellSelectionPreset.SpellSlot.ExtraSpell, extraSpellGetter);
            SetExtraSpellIconAlpha(extraSpellGetter == null? 0f : 1f, c_iMiddleExtraSpellSlot);
        }

        /// <summary>
        /// Ignores consumable changes that belong to a preset other than the active one.
        /// </summary>
        private void OnPlayerHeldConsumableChanged(PlayerHeldConsumableChangedEvent _event)
        {
            if (m_iPlayerId != _event.m_iRePlayer || !_event.m_bIsInActiveSpellPreset)
            {
                return;
            }

            SetConsumableSlotAbility(_event.m_consumable);
        }

        /// <summary>
        /// Usable consumables show their first ability's icon at full alpha, unusable ones the
        /// dedicated unusable icon at alpha 0.5.
        /// </summary>
        private void OnPlayerHeldConsumableUsableStateChanged(PlayerHeldConsumableUsableStateChangedEvent _event)
        {
            if (m_iPlayerId != _event.m_iRePlayer)
            {
                return;
            }

            SpellPresetSlot consumableSlot = GetSlotForType(SpellSelectionPreset.SpellSlot.Consumable);

            bool bConsumableIsUsable = _event.m_consumableData.bConsumableUsable;
            consumableSlot.SetSpellIcon(bConsumableIsUsable ?
                                        _event.m_consumableData.m_consumableSO.GetAbilityBase(0).GetIcon() :
                                        _event.m_consumableData.m_consumableSO.UnusableConsumableIcon);
            consumableSlot.CanvasGroup.alpha = bConsumableIsUsable ? 1f : 0.5f;
        }

        /// <summary>
        /// A null ability leaves the icon as SetSpell left it and dims the slot to 0.5; a usable
        /// one shows its own icon at 1.
        /// </summary>
        private void SetConsumableSlotAbility(IAbilityGetter _IAbility)
        {
            SpellPresetSlot consumableSlot = GetSlotForType(SpellSelectionPreset.SpellSlot.Consumable);

            SetAbilityInSlot(consumableSlot, _IAbility);

            if (_IAbility != null)
            {
                consumableSlot.SetSpellIcon(_IAbility.GetIcon());
            }

            consumableSlot.CanvasGroup.alpha = _IAbility != null && _IAbility.bIsAbilityUsable ? 1f : 0.5f;
        }

        private void SetAbilityInSlot(SpellSelectionPreset.SpellSlot _eSlot, IAbilityGetter _IAbilityGetter)
        {
            SpellPresetSlot spellSlot = GetSlotForType(_eSlot);

            SetAbilityInSlot(spellSlot, _IAbilityGetter);
        }

        /// <summary>
        /// Before assigning, drops the map entry for the slot's old ability, but only if that entry
        /// still points to this slot, so an ability now shown elsewhere keeps its mapping.
        /// </summary>
        private void SetAbilityInSlot(SpellPresetSlot _slot, IAbilityGetter _IAbilityGetter)
        {
            if (_slot == null)
            {
                return;
            }

            if (_slot.IAbilityGetter != null && m_dictSpellsInSlots.TryGetValue(_slot.IAbilityGetter, out SpellPresetSlot spellPresetSlot) && spellPresetSlot == _slot)
            {
                m_dictSpellsInSlots.Remove(_slot.IAbilityGetter);
            }

            _slot.SetSpell(_IAbilityGetter);

            // If one ability ends up in two slots, the last slot assigned wins the map entry and
            // receives its recovery updates.
            if (_IAbilityGetter != null)
            {
                m_dictSpellsInSlots[_IAbilityGetter] = _slot;
            }
        }

        /// <summary>
        /// Maps a preset slot type to its UI slot; any other value yields null, which callers such
        /// as SetSlotCastingState and SetAbilityInSlot treat as no slot.
        /// </summary>
        private SpellPresetSlot GetSlotForType(SpellSelectionPreset.SpellSlot _eSlotType)
        {
            switch (_eSlotType)
            {
                case SpellSelectionPreset.SpellSlot.Slot1: return m_arSpellSlots[0];
                case SpellSelectionPreset.SpellSlot.Slot2: return m_arSpellSlots[1];
                case SpellSelectionPreset.SpellSlot.ExtraSpell: return m_arSpellSlots[2];
                case SpellSelectionPreset.SpellSlot.Consumable: return m_arSpellSlots[3];

                default: return null;
            }
        }

        #region Spell Editing
        /// <summary>
        /// Applies edits made in the spell preset editor for this player once editing finishes.
        /// </summary>
        private void OnSpellPresetEditingFinished(Rewired.Player _rePlayer, PlayerSpellData _playerSpellData, bool _bActionSpellsChanged, bool _bExtraSpellsChanged)
        {
            if (_rePlayer.id != m_iPlayerId)
            {
                return;
            }

            PlayerEntityController playerController = EntityPossessionManager.Instance.GetPlayerController(_rePlayer.id);

            if (playerController.SpellHandler.bTransformed)
            {
                return; // UI should be deactivated anyway while the player is transformed.
            }

            // Reference comparison: slot changes are only drawn if the edited preset is the one
            // currently displayed.
            bool bUpdatedPresetIsActive = m_activePreset == _playerSpellData.m_playerSpellPreset;

            if (_bActionSpellsChanged && bUpdatedPresetIsActive)
            {
                UpdateSpellSlotsFromPreset(_playerSpellData.m_playerSpellPreset);
            }

            if (_bExtraSpellsChanged)
            {
                // Positions are restored first because the carousel is rebuilt for the position
                // indices and a previous lerp could have left icons displaced.
                ResetExtraSpellSlotPositions();
                OnExtraSpellListChanged(_playerSpellData);
            }
        }

        #endregion

        #region Cast Ability Recovery
        /// <summary>
        /// Lists are parallel: entry i of the times list belongs to ability i; progress is Item1 /
        /// Item2, so 0.5 and 2.0 give 0.25.
        /// </summary>
        private void OnAbilityStateMachineSpellRecoveryUpdate(System.Collections.Generic.List<ELLEDEX.EntityAbilities.IAbilityGetter> _liSpellsInRecovery, System.Collections.Generic.List<(float, float)> _liSpellRecoveryEnterTimes)
        {
            for (int i = 0; i < _liSpellsInRecovery.Count; i++)
            {
                // Abilities not shown in any slot find no entry and are skipped.
                m_dictSpellsInSlots.TryGetValue(_liSpellsInRecovery[i], out SpellPresetSlot presetSlot);

                if (presetSlot != null)
                {
                    presetSlot.SetRecoveryProgress(_liSpellRecoveryEnterTimes[i].Item1 / _liSpellRecoveryEnterTimes[i].Item2);
                }
            }
        }
        #endregion

        #region ExtraSpell
        /// <summary>
        /// Must run before any carousel movement, since the captured anchors and sizes are the
        /// targets for every later lerp and reset.
        /// </summary>
        private void InitializeExtraSpellValues()
        {
            //the middle extra spell icon is moved to the same parent as the extra spell slot so we can animate it independently
            int iStaticExtraSpellIconSiblingIndex = m_arExtraSpellIcons[3].rectTransform.GetSiblingIndex();
            m_arExtraSpellIcons[c_iMiddleExtraSpellSlot].rectTransform.SetParent(GetSlotForType(SpellSelectionPreset.SpellSlot.ExtraSpell).RectTransform.parent);
            m_arExtraSpellIcons[c_iMiddleExtraSpellSlot].rectTransform.SetSiblingIndex(iStaticExtraSpellIconSiblingIndex);

            // Reparenting happens first, so the middle icon's captured anchor is expressed
            // relative to its new parent.
            m_arExtraSpellAnchorPositions = new Vector2[m_arExtraSpellIcons.Length];
            m_arExtraSpellIconSizes = new Vector2[m_arExtraSpellIcons.Length];

            for (int i = 0; i < m_arExtraSpellIcons.Length; i++)
            {
                m_arExtraSpellAnchorPositions[i] = m_arExtraSpellIcons[i].rectTransform.anchoredPosition;
                m_arExtraSpellIconSizes[i] = m_arExtraSpellIcons[i].rectTransform.rect.size;
            }
        }

        /// <summary>
        /// Puts whichever Image now sits at each position back onto that position's captured
        /// anchor; sizes are not restored here.
        /// </summary>
        private void ResetExtraSpellSlotPositions()
        {
            for (int i = 0; i < m_arExtraSpellIcons.Length; i++)
            {
                m_arExtraSpellIcons[i].rectTransform.anchoredPosition = m_arExtraSpellAnchorPositions[i];
            }
        }

        /// <summary>
        /// Rebuilds the carousel from the player's unignored extra spells and stores that data for
        /// later use.
        /// </summary>
        private void OnExtraSpellListChanged(PlayerSpellData _playerSpellData)
        {
            m_playerSpellData = _playerSpellData;

            int iUnignoredExtraSpells = _playerSpellData.m_unignoredExtraSpellList.Count;

            m_bCanSwitchExtraSpells = iUnignoredExtraSpells > 1;
            EnableSwitchExtraSpellInputHints(m_bCanSwitchExtraSpells);

            // The full carousel is used only with two or more unignored spells, otherwise only one
            // position; e.g. 3 spells with 5 icons gives 5, 1 spell gives 1.
            m_iUsedExtraSpellSlots = iUnignoredExtraSpells > 1 ? m_arExtraSpellIcons.Length : 1;

            UpdateExtraSpellIcons(_playerSpellData, iUnignoredExtraSpells);

            // The carousel background is shown only when more than one position is in use.
            m_imgExtraSpellBackground.canvasRenderer.SetAlpha(m_iUsedExtraSpellSlots > 1 ? 1 : 0);

            UpdateExtraSpellSlot(_playerSpellData);

            // With a single position nothing rotates, so a pending fade is stopped and icon 0 is
            // hidden instead of faded.
            if (m_iUsedExtraSpellSlots > 1)
            {
                SetExtraSpellLerpStartAlphaValues();
                FadeOutExtraSpellSlotsAfterChange();
            }
            else if (m_coroFadeOuterExtraSpellSlots != null)
            {
                this.StopCoroutine(ref m_coroFadeOuterExtraSpellSlots);
                SetExtraSpellIconAlpha(0f, 0);
                SetExtraSpellIconAlpha(0f, m_iUsedExtraSpellSlots - 1);
            }
        }

        /// <summary>
        /// Gives each visible position the icon of the spell at offset i - 2 from the active one;
        /// e.g. active 2 of 5 spells shows spells 0 to 4 at positions 0 to 4.
        /// </summary>
        private void UpdateExtraSpellIcons(PlayerSpellData _playerSpellData, int _iUnignoredExtraSpells)
        {
            bool bExtraSpellActive = _iUnignoredExtraSpells > 0;

            for (int i = 0; i < m_arExtraSpellIcons.Length; i++)
            {
                // With only one position in use, just the middle icon is filled; with no unignored
                // spells every icon is hidden.
                if (bExtraSpellActive && ((i == c_iMiddleExtraSpellSlot) || m_iUsedExtraSpellSlots > 1))
                {
                    int iCalculatedIndex = _playerSpellData.m_iActiveExtraSpell;
                    // The offset is applied with ModifyZeroBasedIndex against the spell count, so
                    // the result is used as an index into the unignored list.
                    iCalculatedIndex.ModifyZeroBasedIndex(i - c_iMiddleExtraSpellSlot, _iUnignoredExtraSpells);
                    m_arExtraSpellIcons[i].sprite = _playerSpellData.m_unignoredExtraSpellList[iCalculatedIndex].m_spell.GetIcon();
                    SetExtraSpellIconAlpha(m_arExtraSpellAlphaValues[i], i);
                }
                else
                {
                    SetExtraSpellIconAlpha(0f, i);
                }
            }
        }

        /// <summary>
        /// Switches the active extra spell either instantly for setup calls or through the animated
        /// carousel rotation.
        /// </summary>
        private void OnActiveExtraSpellChanged(PlayerActiveWildcardSpellChangedEvent _event)
        {
            if (m_iPlayerId != _event.m_iRePlayer)
            {
                return;
            }

            UIAudio.PlayOneShot(IngameUIAudioConstants.SfxSwitchActiveWildcardSpell);

            if (_event.m_bInstantUiUpdate)
            {
                // Positions are reset because an instant rebuild skips the lerp that would
                // otherwise bring icons to their anchors.
                ResetExtraSpellSlotPositions();
                OnExtraSpellListChanged(_event.m_spellData);

                // UpdateExtraSpellIcons gives the middle icon its resting alpha; here it is forced
                // to fully opaque.
                SetExtraSpellIconAlpha(1f, c_iMiddleExtraSpellSlot);

                return; // We don't want to lerp if it's only an Setup/Transform call
            }

            // The lerp rotates the icon array before UpdateExtraSpellSlot reads the middle icon,
            // so the slot receives the Image now at the centre.
            LerpWildcardSlots(_event);
            UpdateExtraSpellSlot(_event.m_spellData);
        }

        /// <summary>
        /// Same reverse-map bookkeeping as SetAbilityInSlot, but the new ability is read back from
        /// the slot after UpdateExtraSpell, since that call decides what the slot holds.
        /// </summary>
        private void UpdateExtraSpellSlot(PlayerSpellData _playerSpellData)
        {
            SpellPresetSlot extraSpellSlot = GetSlotForType(SpellSelectionPreset.SpellSlot.ExtraSpell);

            if (extraSpellSlot.IAbilityGetter != null && m_dictSpellsInSlots.TryGetValue(extraSpellSlot.IAbilityGetter, out SpellPresetSlot spellPresetSlot) && spellPresetSlot == extraSpellSlot)
            {
                m_dictSpellsInSlots.Remove(extraSpellSlot.IAbilityGetter);
            }

            extraSpellSlot.UpdateExtraSpell(m_arExtraSpellIcons[c_iMiddleExtraSpellSlot], _playerSpellData.m_playerSpellPreset.GetSpell(SpellSelectionPreset.SpellSlot.ExtraSpell));

            if (extraSpellSlot.IAbilityGetter != null)
            {
                m_dictSpellsInSlots[extraSpellSlot.IAbilityGetter] = extraSpellSlot;
            }
        }

        /// <summary>
        /// Before rotating, the icon that will wrap to the opposite edge gets the sprite of the
        /// spell that newly comes into view there.
        /// </summary>
        private void LerpWildcardSlots(PlayerActiveWildcardSpellChangedEvent _event)
        {
            // Scroll direction is negated so it matches the direction the icons move in the array.
            int iDir = -_event.m_iScrollDirection;

            int iUnignoredExtraSpells = _event.m_spellData.m_unignoredExtraSpellList.Count;

            if (iDir < 0)
            {
                // Moving toward lower indices, icon 0 wraps to the last position and so shows the
                // spell at offset +used/2; with 5 positions and active spell 1 that is spell 3.
                int iCalculatedIndex = _event.m_spellData.m_iActiveExtraSpell;
                iCalculatedIndex.ModifyZeroBasedIndex(m_iUsedExtraSpellSlots / 2, iUnignoredExtraSpells);
                m_arExtraSpellIcons[0].sprite = _event.m_spellData.m_unignoredExtraSpellList[iCalculatedIndex].m_spell.GetIcon();
            }
            else if (iDir > 0)
            {
                int iCalculatedIndex = _event.m_spellData.m_iActiveExtraSpell;
                // Unary minus binds before the division, so 5 positions give an offset of -2; the
                // last icon wraps to position 0.
                iCalculatedIndex.ModifyZeroBasedIndex(-m_iUsedExtraSpellSlots / 2, iUnignoredExtraSpells);
                m_arExtraSpellIcons[m_iUsedExtraSpellSlots - 1].sprite = _event.m_spellData.m_unignoredExtraSpellList[iCalculatedIndex].m_spell.GetIcon();
            }

            WildcardSlotsSwitchIndices(iDir);

            this.StartCoroutine(ref m_coroLerpWildcardSlots, coroLerpWildcardSlotsToAnchors(iDir), true);
        }

        /// <summary>
        /// Rotates the Image references through the used positions by one step in the given
        /// direction, carrying each Image to the next index in a single chain.
        /// </summary>
        private void WildcardSlotsSwitchIndices(int _iDirection)
        {
            if (m_iUsedExtraSpellSlots <= 1)
            {
                return;
            }

            //switch indices [0, 1, 2, 3, 4] -> [4, 0, 1, 2, 3]
            int iIndex = 0;
            int iStart = 0;
            Image pieceBackup = m_arExtraSpellIcons[iStart];
            // The chain visits each used position exactly once, since it starts at 0 and moves one
            // step each time for m_iUsedExtraSpellSlots steps.
            while (iIndex < m_iUsedExtraSpellSlots)
            {
                int iTargetIndex = iStart;
                iTargetIndex.ModifyZeroBasedIndex(_iDirection, m_iUsedExtraSpellSlots);
                Image piece = m_arExtraSpellIcons[iTargetIndex];
                m_arExtraSpellIcons[iTargetIndex] = pieceBackup;
                pieceBackup = piece;
                ++iIndex;
                iStart = iTargetIndex;
            }
        }

        /// <summary>
        /// Animates each rotated icon from the anchor and size of its former position to those of
        /// its new position, then starts the delayed fade.
        /// </summary>
        private IEnumerator coroLerpWildcardSlotsToAnchors(int _iDirection)
        {
            // A fade still running from an earlier change would fight the alphas set during this
            // lerp, so it is stopped first.
            this.StopCoroutine(ref m_coroFadeOuterExtraSpellSlots);
            SetExtraSpellLerpStartAlphaValues();

            float fElepsedTime = 0f;
            while (fElepsedTime < m_fWildcardSlotLerpTime)
            {
                fElepsedTime += Time.deltaTime;
                // Progress can pass 1 on the last frame; Unity's Lerp clamps it, so icons land
                // exactly on their targets, e.g. 0.12 of 0.1 seconds still ends at 1.
                float fLerpProgress = fElepsedTime / m_fWildcardSlotLerpTime;
                for (int i = 0; i < m_iUsedExtraSpellSlots; i++)
                {
                    int iDirectionValue = i;
                    // Recovers the position the Image came from by stepping back against the
                    // rotation direction.
                    iDirectionValue.ModifyZeroBasedIndex(-_iDirection, m_iUsedExtraSpellSlots);
                    var extraSpellSlot = m_arExtraSpellIcons[i];
                    extraSpellSlot.rectTransform.anchoredPosition = Vector2.Lerp(m_arExtraSpellAnchorPositions[iDirectionValue], m_arExtraSpellAnchorPositions[i], fLerpProgress);
                    extraSpellSlot.rectTransform.sizeDelta = Vector2.Lerp(m_arExtraSpellIconSizes[iDirectionValue], m_arExtraSpellIconSizes[i], fLerpProgress);
                    // Only the two edge positions cross-fade, because one of them holds the icon
                    // that wrapped around from the opposite side.
                    if (i == 0 || i == m_iUsedExtraSpellSlots - 1)
                    {
                        float fOldAlpha = m_arExtraSpellAlphaValues[iDirectionValue];
                        float fNewAlpha = m_arExtraSpellAlphaValues[i];
                        float fFadedAlpha = Mathf.Lerp(fOldAlpha, fNewAlpha, fLerpProgress);
                        extraSpellSlot.canvasRenderer.SetAlpha(fFadedAlpha);
                    }
                }
                yield return null;
            }

            // The fade delay therefore starts only after the position lerp has finished.
            FadeOutExtraSpellSlotsAfterChange();
        }
        #endregion

        #region ExtraSpellIconFading
        /// <summary>
        /// Sets only the inner positions, 1 to used-2 (1 to 3 with 5 icons); the edges keep their
        /// alpha and nothing is set when one position is used.
        /// </summary>
        private void SetExtraSpellLerpStartAlphaValues()
        {
            for (int i = 1; i < m_iUsedExtraSpellSlots - 1; i++)
            {
                m_arExtraSpellIcons[i].canvasRenderer.SetAlpha(m_arExtraSpellLerpStartAlphaValues[i]);
            }
        }

        /// <summary>
        /// Always passes direction 0, so each position fades from its own start alpha to its own
        /// resting alpha.
        /// </summary>
        private void FadeOutExtraSpellSlotsAfterChange()
        {
            this.StartCoroutine(ref m_coroFadeOuterExtraSpellSlots, coroFadeExtraSpellSlotsAfterChange(m_fExtraSpellIconFadeDelay, 0), true);
        }

        /// <summary>
        /// Waits for the delay, then lerps each used position's alpha from its start value toward
        /// its resting value over the fade time.
        /// </summary>
        private IEnumerator coroFadeExtraSpellSlotsAfterChange(float _fDelay, int _iDirection)
        {
            float fElepsedTime = 0f;

            while (fElepsedTime < _fDelay)
            {
                fElepsedTime += Time.deltaTime;
                yield return null;
            }

            fElepsedTime = 0f;

            while (fElepsedTime < m_fExtraSpellIconFadeTime)
            {
                fElepsedTime += Time.deltaTime;
                float fLerpProgress = fElepsedTime / m_fExtraSpellIconFadeTime;
                for (int i = 0; i < m_iUsedExtraSpellSlots; i++)
                {
                    int iDirectionValue = i;
                    iDirectionValue.ModifyZeroBasedIndex(-_iDirection, m_iUsedExtraSpellSlots);
                    float fOldAlpha = m_arExtraSpellLerpStartAlphaValues[iDirectionValue];
                    float fNewAlpha = m_arExtraSpellAlphaValues[i];
                    float fFadedAlpha = Mathf.Lerp(fOldAlpha, fNewAlpha, fLerpProgress);
                    SetExtraSpellIconAlpha(fFadedAlpha, i);
                }

                yield return null;
            }
        }

        /// <summary>
        /// Scales each used position's resting alpha by the factor, skipping one position; a factor
        /// of 0 hides all but the skipped one.
        /// </summary>
        private void SetExtraSpellIconAlphas(float _fRelativeAlpha, int _iSkipIndex = c_iMiddleExtraSpellSlot)
        {
            for (int i = 0; i < m_iUsedExtraSpellSlots; i++)
            {
                if (i != _iSkipIndex)
                {
                    SetExtraSpellIconAlpha(_fRelativeAlpha * m_arExtraSpellAlphaValues[i], i);
                }
            }
        }

        /// <summary>
        /// Alpha is set on the canvas renderer, so it overrides the Image colour's alpha without
        /// changing it.
        /// </summary>
        private void SetExtraSpellIconAlpha(float _fAlpha, int _iIndex)
        {
            m_arExtraSpellIcons[_iIndex].canvasRenderer.SetAlpha(_fAlpha);
        }
        #endregion
    }
}
