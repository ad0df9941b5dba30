/*
 * Drives one indicator per player slot. When a player entity spawns, its visual-centre transform
 * is stored as the follow target at the index of its player number. All indicators are enabled
 * once a player with index 1 or higher spawns, and they are disabled again when coop mode ends, at
 * which point the second target is forgotten. In LateUpdate each enabled indicator is given its
 * target position, this canvas's rect size and the shared bounds.
 */
using LB_Utility.Singletons;
using LB_Utility.Unity.Extensions;
using LB_Utility.Unity.EventManager;
using ELLEDEX.Entities;
using ELLEDEX.GameState;
using UnityEngine;


namespace ELLEDEX.UI.Ingame.OffscreenIndicator
{
    public class OffscreenIndicatorUI : IngameHUDCanvas
    {
        [SerializeField]
        private OffscreenIndicatorDisplay[] m_arOffscreenIndicator = new OffscreenIndicatorDisplay[2];

        [SerializeField]
        private Vector4 m_v4OnScreenBoundsXY = new Vector4(0, 1, 0, 1);

        /// <summary>
        /// RegisterIndicatorFollowTarget uses the player number directly as the index, so it has to
        /// be 0 or 1 for this two-slot array.
        /// </summary>
        private Transform[] m_arIndicatorFollowTargets = new Transform[2];

        protected override void OnAwake()
        {
            GameStateManager.OnCoopModeChanged += OnCoopModeChanged;
            UnityEventManager<EntityEvent>.Instance.AddListener<EntitySpawnedEvent>(OnEntitySpawned);

            AddVisibilityDependency(this);
        }

        private void LateUpdate()
        {
            for (int i = 0; i < m_arOffscreenIndicator.Length; ++i)
            {
                OffscreenIndicatorDisplay offscreenIndicator = m_arOffscreenIndicator[i];
                // Disabled slots are skipped, so their follow target, which may still be null, is
                // never read.
                if (!offscreenIndicator.bUseOffscreenIndicator)
                {
                    continue;
                }

                offscreenIndicator.UpdatePosition(m_arIndicatorFollowTargets[i].position, m_rectTransform.rect.size, m_v4OnScreenBoundsXY);
            }
        }

        private void OnDestroy()
        {
            GameStateManager.OnCoopModeChanged -= OnCoopModeChanged;

            // The event manager instance may already be gone during teardown, hence the null check
            // before removing the listener.
            if (UnityEventManager<EntityEvent>.Instance != null)
            {
                UnityEventManager<EntityEvent>.Instance.RemoveListener<EntitySpawnedEvent>(OnEntitySpawned);
            }
        }

        private void OnEntitySpawned(EntitySpawnedEvent _event)
        {
            if (!_event.m_entitySender.bIsPlayerEntity)
            {
                return;
            }

            RegisterIndicatorFollowTarget(_event);
            // The first player (index 0) only registers its target. The indicators are switched on
            // only when a later player joins.
            if (_event.m_iRewiredPlayer >= 1)
            {
                EnableIndicators(true);
            }
        }

        private void OnCoopModeChanged(bool _bCoopMode)
        {
            if (_bCoopMode)
            {
                return;
            }

            EnableIndicators(false);
            // The indicators were just disabled, so LateUpdate no longer reads this cleared slot.
            m_arIndicatorFollowTargets[1] = null;
        }

        private void RegisterIndicatorFollowTarget(EntitySpawnedEvent _event)
        {
            Transform tFollowTarget = _event.m_entitySender.tVisualCenterAnchor;
            m_arIndicatorFollowTargets[_event.m_iRewiredPlayer] = tFollowTarget;
        }

        private void EnableIndicators(bool _bEnable)
        {
            for (int i = 0; i < m_arOffscreenIndicator.Length; i++)
            {
                m_arOffscreenIndicator[i].SetIndicatorState(_bEnable);
            }
        }
    }
}
