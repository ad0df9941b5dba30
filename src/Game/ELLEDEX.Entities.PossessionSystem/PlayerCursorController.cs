using ELLEDEX.UI.Ingame;
using LB_Utility.Unity.EventManager;

namespace ELLEDEX.Entities.PossessionSystem
{
    /// <summary>
    /// A player's cursor: it aims with the entity the player controls, through that entity's targeting trigger, and
    /// targets an entity (PlayerTargetingDataChangedEvent), which the player's target indicator follows.
    /// </summary>
    public class PlayerCursorController
    {
        /// <summary>
        /// A developer setting: every ability lets the player look around while it is cast.
        /// </summary>
        public static bool s_bAllAbilitiesUnlockLookDirection { get; set; }

        private readonly PlayerEntityController m_playerEntityController;

        public PlayerCursorController(PlayerEntityController _playerEntityController)
        {
            m_playerEntityController = _playerEntityController;
        }

        /// <summary>
        /// The targeting trigger of the entity the player controls, null while it controls none.
        /// </summary>
        public PlayerTargetingTrigger TargetingTrigger
        {
            get
            {
                Entity entity = m_playerEntityController.CurrentControlledEntity;
                return entity == null ? null : entity.GetComponentInChildren<PlayerTargetingTrigger>(true);
            }
        }

        public PlayerTargetingData TargetingData
        {
            get;
        } = new PlayerTargetingData();

        /// <summary>
        /// The player's target indicator on the HUD, if the scene has one.
        /// </summary>
        public UITargetIndicator TargetIndicator
        {
            get; internal set;
        }

        /// <summary>
        /// Targets _target (null: looks freely), locked hard when the player locks it (_bManualHardLock).
        /// </summary>
        public void SetTarget(Entity _target, bool _bManualHardLock)
        {
            TargetingData.CurrentTarget = _target;
            TargetingData.bManualHardLock = _target != null && _bManualHardLock;
            TargetingData.eTargetingState = _target == null ? PlayerTargetingData.TargetingState.FreeLook
                : _bManualHardLock ? PlayerTargetingData.TargetingState.HardLockOn : PlayerTargetingData.TargetingState.SoftLockOn;
            TargetIndicator?.SetFollowTarget(_target?.tVisualCenterAnchor, TargetingData.bHardLock, _bManualHardLock);
            UnityEventManager<PlayerEntityEvent>.Instance.TriggerEvent(new PlayerTargetingDataChangedEvent
            {
                m_entitySender = m_playerEntityController.CurrentPossessedEntity,
                m_iRePlayer = m_playerEntityController.rePlayer.id,
                m_targetingData = TargetingData
            });
        }
    }
}
