using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.Entities.SubComponents;
using UnityEngine;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// A creature of the world; its parts are EntitySubComponents and its current values stand in its DataSheetInstance.
    /// </summary>
    public class Entity : MonoBehaviour
    {
        [SerializeField]
        private Transform m_tVisualCenterAnchor = null;

        private EntityDataSheetInstance m_dataSheetInstance = null;

        public EntityDataSheetInstance DataSheetInstance
        {
            get { return m_dataSheetInstance ??= new EntityDataSheetInstance(); }
        }

        /// <summary>
        /// The id of the player possessing this entity, -1 while no player does.
        /// </summary>
        public int iPlayerId
        {
            get; internal set;
        } = -1;

        /// <summary>
        /// The controller of the player possessing this entity, null while no player does.
        /// </summary>
        public PlayerEntityController PlayerEntityController
        {
            get { return iPlayerId < 0 ? null : EntityPossessionManager.Instance.GetPlayerController(iPlayerId); }
        }

        /// <summary>
        /// The point the camera looks at when it focuses on this entity.
        /// </summary>
        public Transform tVisualCenterAnchor
        {
            get { return m_tVisualCenterAnchor; }
        }

        public bool bDefeated
        {
            get
            {
                EntityHealth health = SubComponent<EntityHealth>();
                return health != null && health.bDefeated;
            }
        }

        public T SubComponent<T>() where T : EntitySubComponent
        {
            return GetComponentInChildren<T>(true);
        }

        public bool bTryGetSubComponent<T>(out T _subComponent) where T : EntitySubComponent
        {
            _subComponent = SubComponent<T>();
            return _subComponent != null;
        }

        public void ResetEntityHealth(EntityHealth.HealthType _eHealthType)
        {
            SubComponent<EntityHealth>().ResetHealth(_eHealthType);
        }
    }
}
