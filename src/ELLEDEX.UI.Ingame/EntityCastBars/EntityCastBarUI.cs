/*
 * Keeps one pooled cast bar per entity on a HUD canvas, driven by entity events from the event
 * manager. A bar is created when an entity spawns, or when it starts a cast whose event asks for a
 * bar. Start, update and stop events then drive the bar, and each LateUpdate moves visible bars to
 * the screen position of the entity or its cursor. A destroy event only flags the entry, and the
 * next LateUpdate returns its bar to the pool. ShowCastBars sets a static flag, and a static event
 * passes it to every live instance's canvas.
 */
using System;
using System.Collections.Generic;
using LB_ObjectPooling.Unity;
using LB_Utility.Unity.EventManager;
using ELLEDEX.Entities;
using ELLEDEX.LineOfSight;
using UnityEngine;
namespace ELLEDEX.UI.Ingame.EntityCastBars
{
	public class EntityCastBarUI : IngameHUDCanvas
	{
		/// <summary>
		/// Shared by all instances and false by default, so the canvas stays disabled until
		/// ShowCastBars(true) is called.
		/// </summary>
		public static bool bShowCastBars
		{
			get;
			private set;
		}

		protected override void OnAwake()
		{
			UnityEventManager<EntityEvent>.Instance.AddListener<EntitySpawnedEvent>(this.OnEntitySpawned);
			UnityEventManager<EntityEvent>.Instance.AddListener<EntityStartCastingEvent>(this.OnEntityStartCasting);
			UnityEventManager<EntityEvent>.Instance.AddListener<EntityUpdateCastEvent>(this.OnEntityUpdateCast);
			UnityEventManager<EntityEvent>.Instance.AddListener<EntityStopCastingEvent>(this.OnEntityStopCasting);
			EntityCastBarUI.OnShowCastBarsChanged += this.OnShowCastbarUiChanged;
			PauseMenu.HUDOptionsToggles.s_OnShowCastbarToggleChanged += EntityCastBarUI.ShowCastBars;
			// Applies the current flag at once, so the canvas matches it before any toggle change
			// arrives.
			this.OnShowCastbarUiChanged();
		}

		protected override void OnStart()
		{
			UnityEventManager<EntityEvent>.Instance.AddListener<EntityDestroyedEvent>(this.OnDestroyEntity);
			// The pool must exist before any bar is requested, because GetCastBarDataForEntity
			// spawns from it.
			this.m_objectPool = new LocalUnityObjectPool<EntityCastBar>(this.p_castBarPrefab, this.m_rectTransform);

		}

		private void OnDestroy()
		{
			EntityCastBarUI.OnShowCastBarsChanged -= this.OnShowCastbarUiChanged;
			PauseMenu.HUDOptionsToggles.s_OnShowCastbarToggleChanged -= EntityCastBarUI.ShowCastBars;
			this.m_objectPool.Dispose();
			this.m_objectPool = null;
		}

		/// <summary>
		/// Stores the flag, then notifies every instance subscribed in OnAwake, and each of them
		/// enables or disables its own canvas.
		/// </summary>
		public static void ShowCastBars(bool _bShow)
		{
			EntityCastBarUI.bShowCastBars = _bShow;
			EntityCastBarUI.OnShowCastBarsChanged?.Invoke();
		}

		private void OnShowCastbarUiChanged()
		{
			this.m_canvas.enabled = EntityCastBarUI.bShowCastBars;
		}

		private void LateUpdate()
		{
			this.UpdateCastBars();
		}

		private void UpdateCastBars()
		{
			// Runs backwards because RecycleCastBar removes the current entry from the list; a
			// forward loop would skip the entry after each removal.
			for (int i = this.m_liCastBarDatas.Count - 1; i >= 0; i--)
			{
				if (this.m_liCastBarDatas[i].m_bDestroyed)
				{
					this.RecycleCastBar(this.m_liCastBarDatas[i]);
				}
				else if (this.m_liCastBarDatas[i].m_castBar.bVisible)
				{
					this.UpdateCastBarPosition(this.m_liCastBarDatas[i]);
				}
			}
		}

		private void UpdateCastBarPosition(EntityCastBarData _castBarData)
		{
			// A non-player entity whose line-of-sight object is off screen keeps its bar's last
			// position, while player entities are always repositioned.
			if (!_castBarData.m_entity.bIsPlayerEntity && !LineOfSightManager.Instance.bIsLineOfSightObjectOnScreen(_castBarData.m_entity))
			{
				return;
			}
			Vector2 v2Viewport = Camera.main.WorldToViewportPoint(this.GetTargetTransform(_castBarData.m_entity).position);
			// Viewport coordinates run from 0 to 1 across the camera, and scaling by the rect size
			// turns them into anchored units: viewport (0.5, 0.25) with offset (0, 0.1) on a
			// 1920x1080 rect gives (960, 378).
			Vector2 anchoredPosition = this.m_rectTransform.rect.size * (v2Viewport + this.m_v2ViewportOffset);
			_castBarData.m_castBar.UpdatePosition(anchoredPosition);
		}

		/// <summary>
		/// In Cursor mode the bar follows the entity's cursor object when it has one and falls back
		/// to the entity otherwise; Entity mode and any other value use the entity.
		/// </summary>
		private Transform GetTargetTransform(Entity _entityTarget)
		{
			switch (this.m_eTargetMode)
			{
				case TargetMode.Entity:
					return _entityTarget.transform;
				case TargetMode.Cursor:
					if (!_entityTarget.EntityCursor)
					{
						return _entityTarget.transform;
					}
					return _entityTarget.EntityCursor.transform;
				default:
					return _entityTarget.transform;
			}
		}

		/// <summary>
		/// Creates the bar on first request and stores it in both the dictionary, for lookup by
		/// entity, and the list, for the update loop. Later calls for the same entity return the
		/// same record, and the result is never null.
		/// </summary>
		private EntityCastBarData GetCastBarDataForEntity(Entity _entity)
		{
			if (!this.m_dictUsedCastBars.ContainsKey(_entity))
			{
				EntityCastBarData entityCastBarData = new EntityCastBarData();
				entityCastBarData.m_entity = _entity;
				entityCastBarData.m_castBar = this.m_objectPool.Spawn(Vector3.zero, Quaternion.identity, base.transform);
				this.m_dictUsedCastBars.Add(_entity, entityCastBarData);
				this.m_liCastBarDatas.Add(entityCastBarData);
			}
			return this.m_dictUsedCastBars[_entity];
		}

		private void OnEntitySpawned(EntitySpawnedEvent _event)
		{
			EntityCastBarData castBarDataForEntity = this.GetCastBarDataForEntity(_event.m_entitySender);
			if (castBarDataForEntity == null)
			{
				return;
			}
			// A newly spawned entity starts with its bar hidden.
			castBarDataForEntity.m_castBar.OnStopCasting();
		}

		private void OnDestroyEntity(EntityDestroyedEvent _event)
		{
			if (this.m_dictUsedCastBars.ContainsKey(_event.m_entitySender))
			{
				this.m_dictUsedCastBars[_event.m_entitySender].m_bDestroyed = true;
			}
		}

		private void OnEntityStopCasting(EntityStopCastingEvent _event)
		{
			if (!_event.m_bShowChargeBar)
			{
				return;
			}
			// Assumes the entity already has an entry, which a spawn or a shown start event
			// creates; for an unknown entity the dictionary indexer throws.
			this.m_dictUsedCastBars[_event.m_entitySender].m_castBar.OnStopCasting();
		}

		private void OnEntityUpdateCast(EntityUpdateCastEvent _event)
		{
			if (!_event.m_bShowChargeBar)
			{
				return;
			}
			this.m_dictUsedCastBars[_event.m_entitySender].m_castBar.UpdateProgress(_event);
		}

		private void OnEntityStartCasting(EntityStartCastingEvent _event)
		{
			if (!_event.m_bShowChargeBar)
			{
				return;
			}
			EntityCastBarData castBarDataForEntity = this.GetCastBarDataForEntity(_event.m_entitySender);
			// Places the bar before showing it, so it is not drawn at a stale position until the
			// next LateUpdate.
			this.UpdateCastBarPosition(castBarDataForEntity);
			castBarDataForEntity.m_castBar.OnStartCasting(_event);
		}

		/// <summary>
		/// Removes the record from both collections before pooling the bar, then clears its
		/// references.
		/// </summary>
		private void RecycleCastBar(EntityCastBarData _castBarData)
		{
			this.m_liCastBarDatas.Remove(_castBarData);
			this.m_dictUsedCastBars.Remove(_castBarData.m_entity);
			_castBarData.m_entity = null;
			this.m_objectPool.Recycle(_castBarData.m_castBar);
			_castBarData.m_castBar = null;
		}

		[SerializeField]
		private EntityCastBar p_castBarPrefab;

		private Dictionary<Entity, EntityCastBarData> m_dictUsedCastBars = new Dictionary<Entity, EntityCastBarData>();

		private List<EntityCastBarData> m_liCastBarDatas = new List<EntityCastBarData>();

		[SerializeField]
		private Vector2 m_v2ViewportOffset;

		[SerializeField]
		private TargetMode m_eTargetMode;

		private static event Action OnShowCastBarsChanged;

		private LocalUnityObjectPool<EntityCastBar> m_objectPool;

		/// <summary>
		/// One record per entity, shared by the dictionary and the list; m_bDestroyed marks it for
		/// recycling in the next update pass.
		/// </summary>
		private class EntityCastBarData
		{
			public Entity m_entity;

			public EntityCastBar m_castBar;

			public bool m_bDestroyed;
		}

		public enum TargetMode
		{
			Entity,
			Cursor
		}
	}
}
