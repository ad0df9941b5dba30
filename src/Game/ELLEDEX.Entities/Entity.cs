using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.Entities.SubComponents;
using LB_Utility.Unity.EventManager;
using UnityEngine;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// A creature of the world, made from its DataSheet; its parts are EntitySubComponents and its current values stand
    /// in its DataSheetInstance. It tells when it is spawned (on its first frame) and destroyed.
    /// </summary>
    [RequireComponent(typeof(EntityAnimation))]
    public class Entity : MonoBehaviour
    {
        [SerializeField]
        private EntityDataSheet m_dataSheet = null;

        [SerializeField]
        private Transform m_tVisualCenterAnchor = null;

        [SerializeField]
        private Transform m_tKeywordListAnchor = null;

        [SerializeField]
        private EntityCursor m_entityCursor = null;

        private EntityDataSheetInstance m_dataSheetInstance = null;

        public EntityDataSheet DataSheet
        {
            get { return m_dataSheet; }
        }

        public EntityDataSheetInstance DataSheetInstance
        {
            get { return m_dataSheetInstance ??= new EntityDataSheetInstance(m_dataSheet); }
        }

        /// <summary>
        /// Whether the entity is a player's character (one of EntityManager's active player entities).
        /// </summary>
        public bool bIsPlayerEntity
        {
            get { return EntityManager.Instance.liActivePlayerEntities.Contains(this); }
        }

        public Transform tKeywordListAnchor
        {
            get { return m_tKeywordListAnchor; }
        }

        public EntityCursor EntityCursor
        {
            get { return m_entityCursor; }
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

        private void Start()
        {
            int iRewiredPlayer = EntityManager.Instance.liActivePlayerEntities.IndexOf(this);
            UnityEventManager<EntityEvent>.Instance.TriggerEvent(new BeforeEntitySpawnedEvent { m_entitySender = this, m_iRewiredPlayer = iRewiredPlayer });
            UnityEventManager<EntityEvent>.Instance.TriggerEvent(new EntitySpawnedEvent { m_entitySender = this, m_iRewiredPlayer = iRewiredPlayer });
        }

        private void OnDestroy()
        {
            UnityEventManager<EntityEvent>.Instance?.TriggerEvent(new EntityDestroyedEvent { m_entitySender = this });
        }

        public float fGetRelativeHealth()
        {
            return DataSheetInstance.fMaxHealth > 0f ? DataSheetInstance.fHealth / DataSheetInstance.fMaxHealth : 0f;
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
