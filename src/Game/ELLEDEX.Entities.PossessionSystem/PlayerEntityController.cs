using System;
using System.Collections.Generic;
using ELLEDEX.Artifacts;
using ELLEDEX.Consumables;
using ELLEDEX.Database;
using ELLEDEX.Entities.SubComponents;
using ELLEDEX.EntityAbilities;
using ELLEDEX.EntityAbilities.Spells;
using ELLEDEX.EntityStatSystem;
using ELLEDEX.PlayerProgression;
using LB_Utility.Unity.EventManager;
using Rewired;
using UnityEngine;

namespace ELLEDEX.Entities.PossessionSystem
{
    /// <summary>
    /// One player's control over the entity it possesses (its cursor, wand and spells), and what the player holds:
    /// artifacts, spells and consumable, resources, companion and unlocked stat upgrades. Abilities are unlocked for all
    /// players.
    /// </summary>
    public class PlayerEntityController
    {
        /// <summary>
        /// Whether a defeated player drops the collectibles it carries.
        /// </summary>
        public static bool s_bDropCollectiblesUponDefeat { get; set; } = true;

        public static event Action<IAbilityGetter, bool> AbilityUnlockedEvent;
        public static event Action<int, EntityDataSheet> OnPlayerCompanionChanged;

        private static readonly List<IAbilityGetter> s_liUnlockedAbilities = new List<IAbilityGetter>();

        public event Action<Entity> OnPossessedEntityChanged;

        private readonly int m_iPlayerId;
        private readonly List<EntityStatMod_SO> m_liUnlockedStatMods = new List<EntityStatMod_SO>();

        /// <summary>
        /// The entity the player controls for a while in place of the one it possesses (e.g. a transformation), null
        /// while it controls its own.
        /// </summary>
        private Entity m_overridePossessedEntity;

        public Entity CurrentPossessedEntity
        {
            get; private set;
        }

        /// <summary>
        /// The entity the player controls now: the override possessed one, else the one it possesses.
        /// </summary>
        public Entity CurrentControlledEntity
        {
            get { return m_overridePossessedEntity != null ? m_overridePossessedEntity : CurrentPossessedEntity; }
        }

        public Player rePlayer
        {
            get { return ReInput.players.GetPlayer(m_iPlayerId); }
        }

        public PlayerArtifactData PlayerArtifactData
        {
            get;
        }

        public PlayerSpellData PlayerSpellData
        {
            get;
        }

        /// <summary>
        /// What handles the player's spells: its spell data, with the presets and the transformation.
        /// </summary>
        public PlayerSpellData SpellHandler
        {
            get { return PlayerSpellData; }
        }

        public PlayerCursorController CursorController
        {
            get;
        }

        public bool bWandActive
        {
            get; private set;
        }

        /// <summary>
        /// The resources, which the players share.
        /// </summary>
        public PlayerResources PlayerResources
        {
            get;
        }

        public EntityDataSheet CompanionDataSheet
        {
            get; private set;
        }

        public PlayerEntityController(int _iPlayerId, PlayerResources _playerResources)
        {
            m_iPlayerId = _iPlayerId;
            PlayerResources = _playerResources;
            PlayerArtifactData = new PlayerArtifactData(_iPlayerId);
            PlayerSpellData = new PlayerSpellData(_iPlayerId);
            CursorController = new PlayerCursorController(this);
        }

        public void PossessEntity(Entity _entity)
        {
            if (CurrentPossessedEntity != null)
            {
                CurrentPossessedEntity.iPlayerId = -1;
            }
            CurrentPossessedEntity = _entity;
            if (_entity != null)
            {
                _entity.iPlayerId = m_iPlayerId;
            }
            OnPossessedEntityChanged?.Invoke(_entity);
            UnityEventManager<PlayerEntityEvent>.Instance.TriggerEvent(new PlayerPossessionEvent
            {
                m_entitySender = _entity,
                m_iRePlayer = m_iPlayerId,
                m_entityController = this
            });
            TriggerHeldConsumableChanged(true);
            if (_entity != null && _entity.bTryGetSubComponent(out EntityAbilityResource resource))
            {
                resource.OnPossessed();
            }
            UnityEventManager<PlayerEntityEvent>.Instance.TriggerEvent(new ActiveSpellPresetChangedEvent
            {
                m_entitySender = _entity,
                m_iRePlayer = m_iPlayerId,
                m_playerSpellData = PlayerSpellData,
                m_bUseOverrideSpellPreset = PlayerSpellData.bTransformed
            });
        }

        /// <summary>
        /// The player takes control of _entity for a while without giving up the entity it possesses; null gives the
        /// control back to that entity.
        /// </summary>
        public void OverridePossessEntity(Entity _entity)
        {
            if (m_overridePossessedEntity != null)
            {
                m_overridePossessedEntity.iPlayerId = -1;
            }
            m_overridePossessedEntity = _entity;
            if (_entity != null)
            {
                _entity.iPlayerId = m_iPlayerId;
            }
            UnityEventManager<PlayerEntityEvent>.Instance.TriggerEvent(new PlayerOverridePossessionEvent
            {
                m_entitySender = CurrentControlledEntity,
                m_iRePlayer = m_iPlayerId
            });
        }

        /// <summary>
        /// The player draws (_bActive) or puts away its wand.
        /// </summary>
        public void SetWandActive(bool _bActive)
        {
            if (bWandActive == _bActive)
            {
                return;
            }
            bWandActive = _bActive;
            UnityEventManager<PlayerEntityEvent>.Instance.TriggerEvent(new PlayerToggleWandEvent
            {
                m_entitySender = CurrentPossessedEntity,
                m_iRePlayer = m_iPlayerId,
                m_bWandActive = _bActive
            });
        }

        #region Abilities

        /// <summary>
        /// The possessed entity casts the spell in the slot of the preset in use; false when there is no entity or
        /// spell, or the entity cannot cast it now.
        /// </summary>
        public bool bTryCastSpell(SpellSelectionPreset.SpellSlot _eSlot)
        {
            SpellSelectionPreset preset = PlayerSpellData.m_overrideSpellPreset ?? PlayerSpellData.m_playerSpellPreset;
            IAbilityGetter spell = preset.GetSpell(_eSlot);
            return spell != null && CurrentPossessedEntity != null && CurrentPossessedEntity.bTryGetSubComponent(out EntityAbilityHandler abilityHandler)
                && abilityHandler.bTryUseAbility(new AbilityUsageData(_eSlot, spell));
        }

        /// <summary>
        /// Unlocks _ability for all players; _bShowInfoPopup tells the UI to announce it.
        /// </summary>
        public static void UnlockAbility(IAbilityGetter _ability, bool _bShowInfoPopup)
        {
            if (s_liUnlockedAbilities.Contains(_ability))
            {
                return;
            }
            s_liUnlockedAbilities.Add(_ability);
            AbilityUnlockedEvent?.Invoke(_ability, _bShowInfoPopup);
        }

        /// <summary>
        /// A developer tool sets which abilities are unlocked; returns those unlocked before.
        /// </summary>
        public static List<IAbilityGetter> DebugSetUnlockedAbilities(List<IAbilityGetter> _liAbilities)
        {
            List<IAbilityGetter> liUnlockedBefore = new List<IAbilityGetter>(s_liUnlockedAbilities);
            s_liUnlockedAbilities.Clear();
            s_liUnlockedAbilities.AddRange(_liAbilities);
            return liUnlockedBefore;
        }

        public static bool bIsAbilityUnlocked(ScriptableObjectDatabaseEntryReference<SpellAbility> _abilityRef)
        {
            return s_liUnlockedAbilities.Exists(_ability => _ability.strGuid == _abilityRef.strGuid);
        }

        /// <summary>
        /// The tier of an ability rises with the artifacts this player holds for it.
        /// </summary>
        public EntityDataEnums.Tier eGetAbilityTier(string _strGuid, IAbilityGetter _ability)
        {
            int iArtifacts = PlayerArtifactData.iGetArtifactAmountForAbility(_ability, true);
            return (EntityDataEnums.Tier)Mathf.Min(iArtifacts, (int)EntityDataEnums.Tier.Legendary);
        }

        #endregion

        #region Artifacts and consumable

        public void DropArtifacts(List<IAbilityArtifact> _liArtifacts)
        {
            PlayerArtifactData.RemoveArtifacts(_liArtifacts, ArtifactChangeSource.Dropped);
        }

        public void DropAllArtifacts()
        {
            DropArtifacts(new List<IAbilityArtifact>(PlayerArtifactData.m_liActiveArtifacts));
        }

        public void SetConsumable(Consumable _consumable)
        {
            PlayerSpellData.SetConsumable(_consumable);
            TriggerHeldConsumableChanged(false);
        }

        public void DropConsumable()
        {
            SetConsumable(null);
        }

        /// <summary>
        /// The held consumable can (or can no longer) be used where the player is.
        /// </summary>
        public void SetHeldConsumableUsable(bool _bUsable)
        {
            PlayerSpellData.m_consumableData.m_consumableInstance.SetUsable(_bUsable);
            UnityEventManager<PlayerEntityEvent>.Instance.TriggerEvent(new PlayerHeldConsumableUsableStateChangedEvent
            {
                m_entitySender = CurrentPossessedEntity,
                m_iRePlayer = m_iPlayerId,
                m_consumableData = PlayerSpellData.m_consumableData
            });
        }

        private void TriggerHeldConsumableChanged(bool _bOnPossession)
        {
            UnityEventManager<PlayerEntityEvent>.Instance.TriggerEvent(new PlayerHeldConsumableChangedEvent
            {
                m_entitySender = CurrentPossessedEntity,
                m_iRePlayer = m_iPlayerId,
                m_consumable = PlayerSpellData.m_consumableData.m_consumableInstance,
                m_bOnPossession = _bOnPossession,
                m_bIsInActiveSpellPreset = !PlayerSpellData.bTransformed
            });
        }

        #endregion

        #region Resources

        /// <summary>
        /// Changes a resource of the players by _iAmount.
        /// </summary>
        public static void ModifyResource(PlayerResources.ResourceType _eResourceType, int _iAmount)
        {
            EntityPossessionManager.Instance.GetPlayerController(0).PlayerResources.ModifyResource(_eResourceType, _iAmount);
        }

        public void ResetNonPersistentResources()
        {
            PlayerResources.ResetNonPersistentResources();
        }

        #endregion

        #region Companion and stat upgrades

        /// <summary>
        /// An entity of the world becomes the player's companion and fights at its side.
        /// </summary>
        public void SetEntityCompanion(Entity _entity)
        {
            _entity.DataSheetInstance.bIsCompanion = true;
            UnityEventManager<EntityEvent>.Instance.TriggerEvent(new EntityBecameCompanionEvent { m_entitySender = _entity });
            SetCompanion(_entity.DataSheet);
        }

        public void SetCompanion(EntityDataSheet _companionDataSheet)
        {
            CompanionDataSheet = _companionDataSheet;
            OnPlayerCompanionChanged?.Invoke(m_iPlayerId, _companionDataSheet);
        }

        public void ReleaseEntityCompanion()
        {
            SetCompanion(null);
        }

        public void UnlockStatMod(EntityStatMod_SO _statMod)
        {
            m_liUnlockedStatMods.Add(_statMod);
            UnityEventManager<PlayerEvent>.Instance.TriggerEvent(new PlayerUnlockedStatModEvent
            {
                m_iPlayerId = m_iPlayerId,
                m_statMod = _statMod
            });
        }

        #endregion

        /// <summary>
        /// Forgets the unlocked abilities and the static listeners when the game's scene goes.
        /// </summary>
        internal static void ClearStatics()
        {
            s_liUnlockedAbilities.Clear();
            AbilityUnlockedEvent = null;
            OnPlayerCompanionChanged = null;
        }
    }
}
