/*
 * Keeps pooled health displays for entities that have an EntityHealth subcomponent, split by a
 * data sheet flag into regular bars that follow entities and boss bars stacked under a separate
 * anchor. A display is created on spawn and wired to OnHealthChanged, and for bosses also to aggro
 * changes. Regular bars are hidden on defeat and shown again on restore. On destroy each display
 * is unwired and returned to its pool. Regular bars sit on a debug canvas unless the entity is a
 * companion, and a count of shown boss bars blocks the minimap canvas while any of them is
 * visible.
 */
using System;
using System.Collections.Generic;
using LB_ObjectPooling.Unity;
using LB_Utility.Unity.EventManager;
using ELLEDEX.Entities;
using ELLEDEX.Entities.SubComponents;
using UnityEngine;
namespace ELLEDEX.UI.Ingame.EntityHealthBars
{
	public class EntityHealthUI : IngameHUDCanvas
	{
		/// <summary>
		/// Setting this updates the debug canvas of every live instance through the static event,
		/// even when the value has not changed.
		/// </summary>
		public static bool bShowDebugHealthBars
		{
			get
			{
				return EntityHealthUI.s_bShowDebugHealthBars;
			}

			set
			{
				EntityHealthUI.s_bShowDebugHealthBars = value;
				EntityHealthUI.OnShowDebugHealthBarsChanged?.Invoke();
			}
		}

		protected override void OnAwake()
		{            
			UnityEventManager<EntityEvent>.Instance.AddListener<EntitySpawnedEvent>(this.OnEntitySpawned);
			UnityEventManager<EntityEvent>.Instance.AddListener<EntityDefeatedEvent>(this.OnEntityDefeated);
			UnityEventManager<EntityEvent>.Instance.AddListener<EntityRestoredEvent>(this.OnEntityRestored);
			UnityEventManager<EntityEvent>.Instance.AddListener<EntityBecameCompanionEvent>(this.OnEntityBecameCompanion);
			// Applies the current flag before subscribing, so the debug canvas starts in the right
			// state.
			this.UpdateDebugCanvasEnabledState();
			EntityHealthUI.OnShowDebugHealthBarsChanged += this.UpdateDebugCanvasEnabledState;
		}        

		protected override void OnStart()
		{
			UnityEventManager<EntityEvent>.Instance.AddListener<EntityDestroyedEvent>(this.OnDestroyEntity);
			// Both pools are created here and must exist before any display is registered.
			this.m_defaultHealthBarObjectPool = new LocalUnityObjectPool<EntityHealthDisplay>(this.p_healthDisplay, this.m_rectTransform);
			this.m_bossHealthBarObjectPool = new LocalUnityObjectPool<EntityBossHealthDisplay>(this.p_bossHealthDisplay, this.m_rtBossHealthDisplayAnchor);
			this.AddVisibilityDependency(this);
		}

		private void OnDestroy()
		{
			UnityEventManager<EntityEvent> entityEventManager = UnityEventManager<EntityEvent>.Instance;
			// The event manager can be null during teardown, so listener removal is skipped then,
			// but the pools are still disposed.
			if (entityEventManager != null)
			{
				entityEventManager.RemoveListener<EntitySpawnedEvent>(this.OnEntitySpawned);
				entityEventManager.RemoveListener<EntityDefeatedEvent>(this.OnEntityDefeated);
				entityEventManager.RemoveListener<EntityRestoredEvent>(this.OnEntityRestored);
				entityEventManager.RemoveListener<EntityBecameCompanionEvent>(this.OnEntityBecameCompanion);
				entityEventManager.RemoveListener<EntityDestroyedEvent>(this.OnDestroyEntity);
			}
			EntityHealthUI.OnShowDebugHealthBarsChanged -= this.UpdateDebugCanvasEnabledState;
			this.m_defaultHealthBarObjectPool.Dispose();
			this.m_defaultHealthBarObjectPool = null;
			this.m_bossHealthBarObjectPool.Dispose();
			this.m_bossHealthBarObjectPool = null;
		}

		private void UpdateDebugCanvasEnabledState()
		{
			// Disabling this canvas hides every regular bar that is not a companion's, without
			// deactivating the bars.
			this.m_canvasDebug.enabled = EntityHealthUI.s_bShowDebugHealthBars;
		}

		private void LateUpdate()
		{
			this.UpdateHealthDisplayPositions();
		}

		private void OnEntitySpawned(EntitySpawnedEvent _event)
		{
			EntityHealth entityHealth;
			// Entities without an EntityHealth subcomponent get no display.
			if (!_event.m_entitySender.bTryGetSubComponent(out entityHealth))
			{
				return;
			}
			this.RegisterEntityHealthDisplay(entityHealth);
		}

		private void OnEntityDefeated(EntityDefeatedEvent _event)
		{
			EntityHealthDisplay entityHealthDisplay;
			// Only regular bars are looked up here, so defeat and restore never hide or show a
			// boss bar.
			if (this.bTryGetDefaultHealthDisplay(_event.m_entitySender, out entityHealthDisplay))
			{
				entityHealthDisplay.gameObject.SetActive(false);
			}
		}

		private void OnEntityRestored(EntityRestoredEvent _event)
		{
			EntityHealthDisplay entityHealthDisplay;
			if (this.bTryGetDefaultHealthDisplay(_event.m_entitySender, out entityHealthDisplay))
			{
				entityHealthDisplay.gameObject.SetActive(true);
			}
		}

		private void OnDestroyEntity(EntityDestroyedEvent _event)
		{
			EntityHealth entityHealth;
			if (!_event.m_entitySender.bTryGetSubComponent(out entityHealth))
			{
				return;
			}
			// Uses the same data sheet flag as RegisterEntityHealthDisplay, so the display goes
			// back to the pool it came from.
			if (_event.m_entitySender.DataSheet.bBossHealth)
			{
				this.RecycleBossEntityHealthDisplay(entityHealth);
				return;
			}
			this.RecycleDefaultEntityHealthDisplay(entityHealth);
		}

		private void RegisterEntityHealthDisplay(EntityHealth _entityHealth)
		{
			if (_entityHealth.Entity.DataSheet.bBossHealth)
			{
				this.RegisterBossEntityHealth(_entityHealth);
				return;
			}
			this.RegisterDefaultEntityHealth(_entityHealth);
		}

		private void OnEntityBecameCompanion(EntityBecameCompanionEvent _event)
		{
			EntityHealth entityHealth;
			EntityHealthDisplay display;
			// Only an existing regular bar is moved; a boss bar or an unregistered entity is
			// ignored.
			if (!_event.m_entitySender.bTryGetSubComponent(out entityHealth) ||
			    !m_dictEntityHealthDisplays.TryGetValue(entityHealth, out display))
			{
				return;
			}

			display.m_bIsCompanionHealthBar = true;
			// Reparents the bar onto the default canvas while keeping its world position. The flag
			// keeps it repositioned even when debug bars are hidden.
			display.transform.SetParent(m_canvasDefault.transform, true);
		}

		private void RegisterDefaultEntityHealth(EntityHealth _entityHealth)
		{
			// A repeated spawn event for the same health component is ignored.
			if (this.m_dictEntityHealthDisplays.ContainsKey(_entityHealth))
			{
				return;
			}
			// Companions go on the default canvas and all others on the debug canvas, which is
			// enabled only while debug bars are shown.
			Transform parent = _entityHealth.Entity.DataSheetInstance.bIsCompanion ? this.m_canvasDefault.transform : this.m_canvasDebug.transform;
			EntityHealthDisplay entityHealthDisplay = this.m_defaultHealthBarObjectPool.Spawn(Vector3.zero, Quaternion.identity, parent);
			entityHealthDisplay.Initialize(this.m_fDisplayBaseWidth, this.m_fDisplayWidthMultiplier, _entityHealth.Entity, _entityHealth.Entity.DataSheetInstance);
			this.m_dictEntityHealthDisplays.Add(_entityHealth, entityHealthDisplay);
			_entityHealth.OnHealthChanged += entityHealthDisplay.OnEntityHealthChanged;
		}

		private void UpdateHealthDisplayPositions()
		{
			foreach (KeyValuePair<EntityHealth, EntityHealthDisplay> keyValuePair in this.m_dictEntityHealthDisplays)
			{
				// Only bars that can be seen are moved: all of them while debug bars are shown,
				// otherwise just companion bars.
				if (EntityHealthUI.s_bShowDebugHealthBars ||
				    keyValuePair.Value.m_bIsCompanionHealthBar)
				{
					this.UpdateHealthDisplayPosition(keyValuePair.Value, keyValuePair.Key);
				}
			}
		}

		private void UpdateHealthDisplayPosition(EntityHealthDisplay _healthDisplay, EntityHealth _entityTarget)
		{
			_healthDisplay.UpdatePosition(_entityTarget.tHealthDisplayAnchor.position, this.m_rectTransform.rect.size);
		}

		/// <summary>
		/// Searches only the regular displays and returns false with a null output when the entity
		/// has no EntityHealth or no regular bar.
		/// </summary>
		private bool bTryGetDefaultHealthDisplay(Entity _entity, out EntityHealthDisplay o_healthDisplay)
		{
			EntityHealth entityHealth;
			if (_entity.bTryGetSubComponent(out entityHealth))
			{
				return this.m_dictEntityHealthDisplays.TryGetValue(entityHealth, out o_healthDisplay);
			}
			o_healthDisplay = null;
			return false;
		}

		private void RecycleDefaultEntityHealthDisplay(EntityHealth entityHealth)
		{
			EntityHealthDisplay entityHealthDisplay;
			if (!this.m_dictEntityHealthDisplays.TryGetValue(entityHealth, out entityHealthDisplay))
			{
				return;
			}
			// Unsubscribes before recycling, so a pooled display no longer receives this entity's
			// health changes.
			entityHealth.OnHealthChanged -= entityHealthDisplay.OnEntityHealthChanged;
			this.m_defaultHealthBarObjectPool.Recycle(entityHealthDisplay);
			this.m_dictEntityHealthDisplays.Remove(entityHealth);
		}

		private void RegisterBossEntityHealth(EntityHealth _entityHealth)
		{
			if (this.m_dictEntityBossHealthDisplays.ContainsKey(_entityHealth))
			{
				return;
			}
			EntityBossHealthDisplay entityBossHealthDisplay = this.m_bossHealthBarObjectPool.Spawn(Vector3.zero, Quaternion.identity, this.m_rtBossHealthDisplayAnchor);
			// Puts the newest boss bar after the others under the anchor.
			entityBossHealthDisplay.transform.SetAsLastSibling();
			entityBossHealthDisplay.InitializeHealthBar(_entityHealth);
			this.m_dictEntityBossHealthDisplays.Add(_entityHealth, entityBossHealthDisplay);
			_entityHealth.OnHealthChanged += entityBossHealthDisplay.OnEntityHealthChanged;
			EntityAIAgent entityAIAgent;
			if (_entityHealth.Entity.bTryGetSubComponent(out entityAIAgent))
			{
				entityAIAgent.OnAggroStateChanged += entityBossHealthDisplay.OnEntityAggroStateChanged;
			}
			// The bar is deactivated before OnEnabledStateChanged is subscribed, so this initial
			// hide does not touch the shown-boss count.
			entityBossHealthDisplay.gameObject.SetActive(false);
			entityBossHealthDisplay.OnEnabledStateChanged += this.BossHealthDisplayOnEnabledStateChanged;
		}

		private void RecycleBossEntityHealthDisplay(EntityHealth entityHealth)
		{
			EntityBossHealthDisplay entityBossHealthDisplay;
			if (!this.m_dictEntityBossHealthDisplays.TryGetValue(entityHealth, out entityBossHealthDisplay))
			{
				return;
			}
			entityHealth.OnHealthChanged -= entityBossHealthDisplay.OnEntityHealthChanged;
			EntityAIAgent entityAIAgent;
			if (entityHealth.Entity.bTryGetSubComponent(out entityAIAgent))
			{
				entityAIAgent.OnAggroStateChanged -= entityBossHealthDisplay.OnEntityAggroStateChanged;
			}
			// Read before recycling, so it records whether the bar was shown while the entity
			// lived.
			bool bWasShown = entityBossHealthDisplay.gameObject.activeSelf;
			this.m_bossHealthBarObjectPool.Recycle(entityBossHealthDisplay);
			this.m_dictEntityBossHealthDisplays.Remove(entityHealth);
			entityBossHealthDisplay.OnEnabledStateChanged -= this.BossHealthDisplayOnEnabledStateChanged;
			if (bWasShown)
			{
				this.BossHealthDisplayOnEnabledStateChanged(false);
			}
		}

		/// <summary>
		/// Counts shown boss bars. The first bar shown adds the minimap blocker and the last bar
		/// hidden removes it: two shown bosses give a count of 2 with one blocker, and hiding both
		/// brings the count to 0 and removes the blocker. A hide at zero is ignored, so the count
		/// never goes negative.
		/// </summary>
		private void BossHealthDisplayOnEnabledStateChanged(bool _bEnabled)
		{
			if (_bEnabled)
			{
				this.m_iActiveBossHealthDisplays++;
				if (this.m_iActiveBossHealthDisplays == 1)
				{
					IngameHUD.Instance.AddCanvasVisibilityBlocker(IngameHUDCanvasFlags.MiniMap, this);
					return;
				}
			}
			else if (this.m_iActiveBossHealthDisplays > 0)
			{
				this.m_iActiveBossHealthDisplays--;
				if (this.m_iActiveBossHealthDisplays == 0)
				{
					IngameHUD.Instance.RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.MiniMap, this);
				}
			}
		}

		[SerializeField]
		private float m_fDisplayBaseWidth = 50f;

		[SerializeField]
		private float m_fDisplayWidthMultiplier = 0.2f;

		[SerializeField]
		private Canvas m_canvasDefault;

		[SerializeField]
		private Canvas m_canvasDebug;

		[SerializeField]
		private EntityHealthDisplay p_healthDisplay;

		/// <summary>
		/// Regular displays keyed by health component; every LateUpdate walks this dictionary.
		/// </summary>
		private Dictionary<EntityHealth, EntityHealthDisplay> m_dictEntityHealthDisplays = new Dictionary<EntityHealth, EntityHealthDisplay>();

		private LocalUnityObjectPool<EntityHealthDisplay> m_defaultHealthBarObjectPool;

		[SerializeField]
		private EntityBossHealthDisplay p_bossHealthDisplay;

		[SerializeField]
		private RectTransform m_rtBossHealthDisplayAnchor;

		/// <summary>
		/// Boss displays, kept apart from regular ones and not repositioned by this class.
		/// </summary>
		private Dictionary<EntityHealth, EntityBossHealthDisplay> m_dictEntityBossHealthDisplays = new Dictionary<EntityHealth, EntityBossHealthDisplay>();

		private LocalUnityObjectPool<EntityBossHealthDisplay> m_bossHealthBarObjectPool;

		private int m_iActiveBossHealthDisplays;

		private static event Action OnShowDebugHealthBarsChanged;

		/// <summary>
		/// Backing field that instances read directly; it defaults to false, so debug bars start
		/// hidden.
		/// </summary>
		private static bool s_bShowDebugHealthBars;
	}
}
