/*
 * Keeps one keyword list on screen for each spawned entity and routes effect-group events to that
 * entity's list. Entities are added by the spawn listener registered in OnAwake and removed by the
 * destroy listener registered in OnStart. AddEntity relies on the list and icon pools that OnStart
 * creates. Every LateUpdate, each list is shown or hidden according to visibility and moved to the
 * viewport position of its entity's anchor. A static flag, set through EnableKeywordUI from the
 * pause menu toggle, enables or disables the canvas of every live instance through a static event.
 */
using System;
using System.Collections.Generic;
using LB_ObjectPooling.Unity;
using LB_Utility.Unity.EventManager;
using ELLEDEX.Entities;
using ELLEDEX.Entities.Effects;
using ELLEDEX.Entities.Effects.EffectGroup;
using ELLEDEX.LineOfSight;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.EntityKeywords
{
    public class EntityKeywordUI : IngameHUDCanvas
    {
        [SerializeField] private EntityKeywordList p_keywordListPrefab = default;
        [SerializeField] private EntityKeywordDisplay p_keywordDisplay = default;

        /// <summary>
        /// Holds entries only for entities that were seen spawning. Effect events for any other
        /// entity are filtered out in bHandleEffectGroup.
        /// </summary>
        private Dictionary<Entity, EntityKeywordList> m_dictActiveKeywordLists = new Dictionary<Entity, EntityKeywordList>();

        private LocalUnityObjectPool<EntityKeywordList> m_listObjectPool = null;
        private LocalUnityObjectPool<EntityKeywordDisplay> m_displayObjectPool = null;

        /// <summary>
        /// Static, so the setting is shared by all instances. It defaults to false, so the canvas
        /// starts disabled until it is toggled on.
        /// </summary>
        public static bool bShowKeywordIcons { get; private set; }

        /// <summary>
        /// Lets the static setter reach each live instance's canvas. Each instance unsubscribes in
        /// OnDestroy.
        /// </summary>
        private static event Action OnShowKeywordIconsChanged;


        protected override void OnAwake()
        {
            UnityEventManager<EntityEvent>.Instance.AddListener<BeforeEntitySpawnedEvent>(OnEntitySpawned);
            UnityEventManager<EntityEffectGroupEvent>.Instance.AddListener<EntityEffectGroupAppliedEvent>(OnEntityEffectGroupApplied);
            UnityEventManager<EntityEffectGroupEvent>.Instance.AddListener<EntityEffectGroupRemovedEvent>(OnEntityEffectGroupRemoved);
            UnityEventManager<EntityEffectGroupEvent>.Instance.AddListener<EntityEffectGroupUpdatedEvent>(OnEntityEffectGroupUpdated);

            OnShowKeywordIconsChanged += OnShowKeywordUiChanged;
            PauseMenu.HUDOptionsToggles.s_OnShowKeywordToggleChanged += EnableKeywordUI;
            // Applies the current flag at once, so a new canvas matches the last toggle state.
            OnShowKeywordUiChanged();
        }

        protected override void OnStart()
        {
            UnityEventManager<EntityEvent>.Instance.AddListener<EntityDestroyedEvent>(OnDestroyEntity);

            // Both pools parent their objects under this canvas's rect transform. The icon pool is
            // handed to every list in AddEntity.
            m_listObjectPool = new LocalUnityObjectPool<EntityKeywordList>(p_keywordListPrefab, m_rectTransform);
            m_displayObjectPool = new LocalUnityObjectPool<EntityKeywordDisplay>(p_keywordDisplay, m_rectTransform);
        }


        public static void EnableKeywordUI(bool _bEnable)
        {
            bShowKeywordIcons = _bEnable;
            OnShowKeywordIconsChanged?.Invoke();
        }

        private void OnShowKeywordUiChanged()
        {
            m_canvas.enabled = bShowKeywordIcons;
        }

        private void LateUpdate()
        {
            UpdateKeywordListPositions();
        }

        
        private void UpdateKeywordListPositions()
        {
            foreach(var item in m_dictActiveKeywordLists)
            {
                UpdateKeywordListPosition(item.Value, item.Key);
            }
        }

        private void UpdateKeywordListPosition(EntityKeywordList _keywordList, Entity _entityTarget)
        {
            // Without a main camera there is no projection, so each list keeps its last position
            // and visibility.
            if(UnityEngine.Camera.main == null)
            {
                return;
            }

            // Player entities always count as on screen. Other entities are checked with the
            // line-of-sight manager.
            bool bIsOnScreen = _entityTarget.bIsPlayerEntity || LineOfSightManager.Instance.bIsLineOfSightObjectOnScreen(_entityTarget);

            // SetActive is called only on a change. A list that was just hidden returns before
            // positioning, while a list that was just shown falls through and is placed in the
            // same frame.
            if(bIsOnScreen != _keywordList.gameObject.activeSelf)
            {
                _keywordList.gameObject.SetActive(bIsOnScreen);

                if(!bIsOnScreen)
                {
                    return;
                }
            }

            var v2Viewport = UnityEngine.Camera.main.WorldToViewportPoint(_entityTarget.tKeywordListAnchor.position);
            // Viewport (0.5, 0.9) with a canvas rect of 1600x900 gives (800, 810).
            var v2Position = m_rectTransform.rect.size * v2Viewport;

            _keywordList.UpdatePosition(v2Position);
        }


        private void AddEntity(Entity _entity)
        {
            var newKeywordList = m_listObjectPool.Spawn(Vector3.zero, Quaternion.identity, transform);
            newKeywordList.Initialize(m_displayObjectPool);

            m_dictActiveKeywordLists.Add(_entity, newKeywordList);

            // Sets visibility and position immediately instead of waiting for the next LateUpdate.
            UpdateKeywordListPosition(newKeywordList, _entity);
        }

        private void OnEntitySpawned(EntitySpawnedEvent _event)
        {
            AddEntity(_event.m_entitySender);
        }

        private void OnDestroyEntity(EntityDestroyedEvent _event)
        {
            if(m_dictActiveKeywordLists.TryGetValue(_event.m_entitySender, out var keywordListValue))
            {
                // Unity's overloaded null comparison skips a list that has already been destroyed,
                // but its key is still removed below.
                if(keywordListValue != null)
                {
                    // The list's icons go back to the icon pool before the list returns to its own
                    // pool.
                    keywordListValue.OnRecycle();
                    m_listObjectPool.Recycle(keywordListValue);
                }
                m_dictActiveKeywordLists.Remove(_event.m_entitySender);
            }
        }

        private void OnEntityEffectGroupApplied(EntityEffectGroupAppliedEvent _event)
        {
            if(!bHandleEffectGroup(_event.m_effectGroupInstance))
            {
                return;
            }

            // bHandleEffectGroup has already confirmed the target's key exists, so this indexer
            // and the ones below won't throw a missing-key error.
            m_dictActiveKeywordLists[_event.m_effectGroupInstance.EntityTarget].OnEffectGroupApplied(_event.m_effectGroupInstance);
        }

        private void OnEntityEffectGroupUpdated(EntityEffectGroupUpdatedEvent _event)
        {
            if(!bHandleEffectGroup(_event.m_effectGroupInstance))
            {
                return;
            }

            m_dictActiveKeywordLists[_event.m_effectGroupInstance.EntityTarget].OnEffectGroupUpdated(_event.m_effectGroupInstance);
        }

        private void OnEntityEffectGroupRemoved(EntityEffectGroupRemovedEvent _event)
        {
            if(!bHandleEffectGroup(_event.m_effectGroupInstance))
            {
                return;
            }

            m_dictActiveKeywordLists[_event.m_effectGroupInstance.EntityTarget].OnEffectGroupRemoved(_event.m_effectGroupInstance);
        }

        private bool bHandleEffectGroup(EntityEffectGroup _effectGroup)
        {
            if(_effectGroup.EntityTarget == null)
            {
                return false;
            }

            try
            {
                // Constant-duration groups and groups flagged as hidden get no icon. The same test
                // runs for apply, update and remove, so a group filtered out on apply is ignored
                // afterwards too.
                return m_dictActiveKeywordLists.ContainsKey(_effectGroup.EntityTarget) && _effectGroup.eDurationType != EntityEffectDataEnums.DurationType.Constant && !_effectGroup.bHideInUi;
            }
            catch (Exception e)
            {
                // Any exception raised while reading the group is logged and the event is dropped
                // instead of propagating out of the handler.
                Debug.LogError(e);
                return false;
            }
        }

        private void OnDestroy()
        {
            OnShowKeywordIconsChanged -= OnShowKeywordUiChanged;
            PauseMenu.HUDOptionsToggles.s_OnShowKeywordToggleChanged -= EnableKeywordUI;

            // The lists only drop their reference to the icon pool in their own OnDestroy.
            // Disposing here is what releases the pools.
            m_listObjectPool.Dispose();
            m_listObjectPool = null;
            m_displayObjectPool.Dispose();
            m_displayObjectPool = null;

            // The event managers can be null at this point, so listener removal is guarded.
            if(UnityEventManager<EntityEvent>.Instance != null)
            {
                UnityEventManager<EntityEvent>.Instance.RemoveListener<EntityDestroyedEvent>(OnDestroyEntity);
                UnityEventManager<EntityEvent>.Instance.RemoveListener<BeforeEntitySpawnedEvent>(OnEntitySpawned);
            }

            if(UnityEventManager<EntityEffectGroupEvent>.Instance != null)
            {
                UnityEventManager<EntityEffectGroupEvent>.Instance.RemoveListener<EntityEffectGroupAppliedEvent>(OnEntityEffectGroupApplied);
                UnityEventManager<EntityEffectGroupEvent>.Instance.RemoveListener<EntityEffectGroupRemovedEvent>(OnEntityEffectGroupRemoved);
                UnityEventManager<EntityEffectGroupEvent>.Instance.RemoveListener<EntityEffectGroupUpdatedEvent>(OnEntityEffectGroupUpdated);
            }
        }
    }
}
