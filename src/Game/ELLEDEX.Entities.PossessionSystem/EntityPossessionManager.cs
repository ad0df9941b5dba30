using System;
using ELLEDEX.GameState;
using ELLEDEX.Hub;
using ELLEDEX.InputUtils;
using ELLEDEX.PlayerProgression;
using ELLEDEX.UI.Ingame;
using ELLEDEX.World;
using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.Entities.PossessionSystem
{
    /// <summary>
    /// Holds the controllers of the two players, through which they take control of entities, and hands each player's
    /// cursor its target indicator, which follows the entity the player possesses.
    /// </summary>
    public class EntityPossessionManager : MonoBehaviourSingleton<EntityPossessionManager>
    {
        public event Action<PlayerEntityController> OnPlayerEntityControllerCreated;

        [SerializeField]
        private GameObject p_goTeleportArrivalFx = null;

        [SerializeField]
        private GameObject p_goSpecialTeleportArrivalFx = null;

        [SerializeField]
        private UITargetIndicator[] m_arTargetIndicators = new UITargetIndicator[0];

        private readonly PlayerEntityController[] m_arPlayerControllers = new PlayerEntityController[2];

        private int m_iOpenInteractiveUIs = 0;
        private bool m_bArenaCombatActive = false;

        /// <summary>
        /// Whether the players cannot teleport now: not during a duel.
        /// </summary>
        public bool bHasTeleportBlocker
        {
            get { return m_bArenaCombatActive; }
        }

        /// <summary>
        /// Whether an interactive UI (a shop, ...) is open, during which the players' entities are not controlled.
        /// </summary>
        public bool bInteractiveUIOpen
        {
            get { return m_iOpenInteractiveUIs > 0; }
        }

        private void Awake()
        {
            CreateInstance();
            ArenaManager.s_arenaCombatActiveEvent += OnArenaCombatActiveChanged;
            PlayerResources playerResources = new PlayerResources();
            for (int i = 0; i < m_arPlayerControllers.Length; i++)
            {
                m_arPlayerControllers[i] = new PlayerEntityController(i, playerResources);
                if (i < m_arTargetIndicators.Length)
                {
                    UITargetIndicator targetIndicator = m_arTargetIndicators[i];
                    m_arPlayerControllers[i].CursorController.TargetIndicator = targetIndicator;
                    m_arPlayerControllers[i].OnPossessedEntityChanged += targetIndicator.SetOwnerEntity;
                }
                OnPlayerEntityControllerCreated?.Invoke(m_arPlayerControllers[i]);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ArenaManager.s_arenaCombatActiveEvent -= OnArenaCombatActiveChanged;
            PlayerEntityController.ClearStatics();
        }

        private void LateUpdate()
        {
            foreach (UITargetIndicator targetIndicator in m_arTargetIndicators)
            {
                targetIndicator.OnUpdate(Camera.main);
            }
        }

        private void OnArenaCombatActiveChanged(bool _bActive)
        {
            m_bArenaCombatActive = _bActive;
        }

        /// <summary>
        /// The controller of the player; none for the second player, who plays only in coop.
        /// </summary>
        public PlayerEntityController GetPlayerController(int _iPlayerIndex)
        {
            return _iPlayerIndex == 0 || GameStateManager.bPlayingCoop ? m_arPlayerControllers[_iPlayerIndex] : null;
        }

        public void PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet _eRuleSet, bool _bBlockFunctionalityCategory = false, bool toggleAllPlayers = false)
        {
            RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(_eRuleSet);
        }

        public void PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet _eRuleSet)
        {
            RewiredControllerManager.Instance.PopControllerMapRuleSetAllPlayers(_eRuleSet);
        }

        public void OnInteractiveUIOpened()
        {
            m_iOpenInteractiveUIs++;
        }

        public void OnInteractiveUIClosed()
        {
            m_iOpenInteractiveUIs = Mathf.Max(0, m_iOpenInteractiveUIs - 1);
        }

        /// <summary>
        /// Shows the arrival effect at each possessed entity: the usual one, or the special one (!_bDefaultFx).
        /// </summary>
        public void PlayPlayerTeleportArrivalFx(bool _bDefaultFx)
        {
            GameObject goFx = _bDefaultFx ? p_goTeleportArrivalFx : p_goSpecialTeleportArrivalFx;
            foreach (PlayerEntityController controller in m_arPlayerControllers)
            {
                if (controller.CurrentPossessedEntity != null)
                {
                    Instantiate(goFx, controller.CurrentPossessedEntity.transform).SetActive(true);
                }
            }
        }

        /// <summary>
        /// Puts the entities the players possess where the data says, facing its way, at once (no effects, no loading
        /// screen). Companions follow their players as data only here, so their places are not needed.
        /// </summary>
        public void TeleportPlayersNoTransition(WorldTeleportationData _teleportationData)
        {
            Vector3[] arPositions = { _teleportationData.m_v3TeleportPosP1, _teleportationData.m_v3TeleportPosP2 };
            Quaternion[] arRotations = { _teleportationData.m_qTeleportRotationP1, _teleportationData.m_qTeleportRotationP2 };
            for (int i = 0; i < arPositions.Length; i++)
            {
                Entity entity = GetPlayerController(i)?.CurrentPossessedEntity;
                if (entity != null)
                {
                    entity.transform.position = arPositions[i];
                    entity.transform.rotation = arRotations[i];
                }
            }
        }

        /// <summary>
        /// Player 2 lets go of its entity and the game is played alone.
        /// </summary>
        public void LeaveCoopMode()
        {
            m_arPlayerControllers[1].PossessEntity(null);
            GameStateManager.SetCoopMode(false);
        }
    }
}
