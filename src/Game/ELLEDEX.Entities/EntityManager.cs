using System;
using System.Collections.Generic;
using LB_Utility.Singletons;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// Keeps the active player entities, whether the players are in combat, and whether the entities' AI agents run.
    /// </summary>
    public class EntityManager : MonoBehaviourSingleton<EntityManager>
    {
        public static event Action<bool> OnPlayerCombatStateChanged;

        public List<Entity> liActivePlayerEntities
        {
            get;
        } = new List<Entity>();

        public bool bPlayerInCombat
        {
            get; private set;
        }

        public bool bAgentsEnabled
        {
            get; private set;
        } = true;

        private void Awake()
        {
            CreateInstance();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            OnPlayerCombatStateChanged = null;
        }

        public void AddActivePlayerEntity(Entity _entity)
        {
            liActivePlayerEntities.Add(_entity);
        }

        public void SetPlayerInCombat(bool _bInCombat)
        {
            if (bPlayerInCombat == _bInCombat)
            {
                return;
            }
            bPlayerInCombat = _bInCombat;
            OnPlayerCombatStateChanged?.Invoke(_bInCombat);
        }

        public void DisableAgents()
        {
            bAgentsEnabled = false;
        }

        public void EnableAgents()
        {
            bAgentsEnabled = true;
        }

        /// <summary>
        /// Every entity of the world that is not a player's character goes (_destroyData tells why).
        /// </summary>
        public void DespawnAllActiveNonPlayerEntities(EntityDestroyData _destroyData)
        {
            foreach (Entity entity in FindObjectsOfType<Entity>())
            {
                if (!entity.bIsPlayerEntity)
                {
                    Destroy(entity.gameObject);
                }
            }
        }
    }
}
