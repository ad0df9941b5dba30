/*
 * Ties players to their entities through EntityPossessionManager, indexing players by Rewired id
 * from 0 to playerCount - 1. InitPossessPlayerEntities pairs the entities listed in EntityManager
 * with players by index. Companions survive a despawn and respawn through a per-player cache:
 * TryCachePlayerCompanions stores their data sheets, and SpawnPlayerCompanion hands them back and
 * empties each slot. Each PlayerDefeatedEvent rechecks all possessed entities, and once none
 * stands, listeners receive RespawnPlayers, which refills their health.
 */
using System;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.Entities.SubComponents;
using ELLEDEX.SceneManagement;
using LB_Utility.Singletons;
using LB_Utility.Unity.EventManager;
using Rewired;
using UnityEngine;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// Gives the players their entities and companions, and tells when all players are defeated.
    /// </summary>
    public class PlayerEntitySpawner : MonoBehaviourSingleton<PlayerEntitySpawner>
    {
        /// <summary>
        /// Raised when every possessed entity is defeated, with the callback that respawns the players.
        /// </summary>
        public static event Action<UnitySceneManager.SceneOperationFinishedEvent> s_OnAllPlayersDefeatedEvent;

        [SerializeField]
        private CharacterConfiguration m_playerOneCharacterConfig = new CharacterConfiguration();

        [SerializeField]
        private CharacterConfiguration m_playerTwoCharacterConfig = new CharacterConfiguration();

        /// <summary>
        /// One slot per Rewired player, sized once when the spawner is created; every loop below
        /// stays under playerCount, so index i fits while that count is unchanged.
        /// </summary>
        private readonly EntityDataSheet[] m_arCachedCompanions = new EntityDataSheet[ReInput.players.playerCount];

        public CharacterConfiguration PlayerOneCharacterConfig
        {
            get { return m_playerOneCharacterConfig; }
        }

        public CharacterConfiguration PlayerTwoCharacterConfig
        {
            get { return m_playerTwoCharacterConfig; }
        }

        /// <summary>
        /// Whether the players' next respawn plays the special arrival effect.
        /// </summary>
        public bool bUseSpecialPlayerRespawnFx
        {
            get; set;
        }

        private void Awake()
        {
            CreateInstance();
        }

        private void Start()
        {
            UnityEventManager<PlayerEvent>.Instance.AddListener<PlayerDefeatedEvent>(OnPlayerDefeated);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The event manager may already be gone at teardown, hence the null check; clearing
            // the static event drops every subscriber with this spawner.
            UnityEventManager<PlayerEvent>.Instance?.RemoveListener<PlayerDefeatedEvent>(OnPlayerDefeated);
            s_OnAllPlayersDefeatedEvent = null;
        }

        /// <summary>
        /// Player i takes control of the i-th active player entity.
        /// </summary>
        public void InitPossessPlayerEntities()
        {
            EntityManager entityManager = EntityManager.Instance;
            // Pairs only up to the smaller count: with three listed entities and two players,
            // entities 0 and 1 are possessed and entity 2 stays free.
            for (int i = 0; i < entityManager.liActivePlayerEntities.Count && i < ReInput.players.playerCount; i++)
            {
                EntityPossessionManager.Instance.GetPlayerController(i)?.PossessEntity(entityManager.liActivePlayerEntities[i]);
            }
        }

        /// <summary>
        /// Remembers the players' companions, to bring them back with SpawnPlayerCompanion.
        /// </summary>
        public void TryCachePlayerCompanions()
        {
            for (int i = 0; i < ReInput.players.playerCount; i++)
            {
                // Overwrites every slot, so a player without a controller or companion gets null
                // and loses any companion cached earlier.
                m_arCachedCompanions[i] = EntityPossessionManager.Instance.GetPlayerController(i)?.CompanionDataSheet;
            }
        }

        public void DespawnPlayerCompanion()
        {
            for (int i = 0; i < ReInput.players.playerCount; i++)
            {
                EntityPossessionManager.Instance.GetPlayerController(i)?.ReleaseEntityCompanion();
            }
        }

        /// <summary>
        /// Gives the players back the companions cached last.
        /// </summary>
        public void SpawnPlayerCompanion()
        {
            for (int i = 0; i < ReInput.players.playerCount; i++)
            {
                if (m_arCachedCompanions[i] != null)
                {
                    EntityPossessionManager.Instance.GetPlayerController(i)?.SetCompanion(m_arCachedCompanions[i]);
                    // Emptied even when the controller is missing, so a second call spawns nothing
                    // until the companions are cached again.
                    m_arCachedCompanions[i] = null;
                }
            }
        }

        private void OnPlayerDefeated(PlayerDefeatedEvent _event)
        {
            bool bAnyPossessed = false;
            for (int i = 0; i < ReInput.players.playerCount; i++)
            {
                Entity entity = EntityPossessionManager.Instance.GetPlayerController(i)?.CurrentPossessedEntity;
                // Players without a controller or possessed entity count neither way.
                if (entity == null)
                {
                    continue;
                }
                if (!entity.bDefeated)
                {
                    return;
                }
                bAnyPossessed = true;
            }
            // Fires only when at least one possessed entity exists and all are defeated: player 0
            // defeated and player 1 with no entity fires, while player 1 alive returns above.
            if (bAnyPossessed)
            {
                s_OnAllPlayersDefeatedEvent?.Invoke(RespawnPlayers);
            }
        }

        private void RespawnPlayers()
        {
            for (int i = 0; i < ReInput.players.playerCount; i++)
            {
                // The null checks skip players without a controller or possessed entity; every
                // health type is reset.
                EntityPossessionManager.Instance.GetPlayerController(i)?.CurrentPossessedEntity?.ResetEntityHealth(EntityHealth.HealthType.All);
            }
        }
    }
}
