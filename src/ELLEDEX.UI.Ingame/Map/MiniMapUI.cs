/*
 * Fills the minimap's floor-name and clock text. The floor name comes from dungeon-floor-entered
 * events and from hub room changes. The clock shows the dungeon clock every frame while it runs;
 * on daytime or game-state changes in the Dungeon state it shows the active daytime name instead.
 * While a tutorial is active the component registers itself as a visibility blocker. OnStart
 * subscribes to these sources and replays the current hub room and tutorial state, and OnDestroy
 * unsubscribes them.
 */
using LB_Utility.Unity.EventManager;
using ELLEDEX.DungeonSystem;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.Environment;
using ELLEDEX.GameState;
using ELLEDEX.Hub;
using ELLEDEX.World;
using TMPro;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.Map
{
    public class MiniMapUI : IngameHUDCanvas
    {
        #region Serialized Fields

        [SerializeField]
        private TextMeshProUGUI m_txtFloorName;

        [SerializeField]
        private TextMeshProUGUI m_txtClock;

        #endregion

        #region Unity Methods

        protected override void OnStart()
        {
            base.OnStart();

            UnityEventManager<DungeonEvent>.Instance.AddListener<DungeonFloorEnteredEvent>(OnDungeonFloorEntered);

            HubFloorLayout.OnActiveHubRoomChanged += OnActiveHubRoomChanged;

            // The current room is replayed because the change event may already have fired before
            // this subscription was made.
            if (HubFloorLayout.ActiveHubRoom != null)
            {
                OnActiveHubRoomChanged(HubFloorLayout.ActiveHubRoom);
            }

            GameStateManager.OnTutorialStateChanged += OnTutorialStateChanged;

            // The same catch-up applies to a tutorial that is already running at start.
            if (GameStateManager.bInTutorial)
            {
                OnTutorialStateChanged(true);
            }

            GameStateManager.OnGameStateChanged += OnGameStateChanged;

            DaytimeManager.s_onDaytimeChangedEvent += TryUpdateDaytime;
            
            // Sets the initial clock text, which only happens in the Dungeon state.
            TryUpdateDaytime();
        }

        private void OnDestroy()
        {
            GameStateManager.OnTutorialStateChanged -= OnTutorialStateChanged;
            GameStateManager.OnGameStateChanged -= OnGameStateChanged;

            DaytimeManager.s_onDaytimeChangedEvent -= TryUpdateDaytime;

            HubFloorLayout.OnActiveHubRoomChanged -= OnActiveHubRoomChanged;

            // The event manager instance may already be gone during teardown, so the listener is
            // removed only while the instance exists.
            if (UnityEventManager<DungeonEvent>.Instance != null)
            {
                UnityEventManager<DungeonEvent>.Instance.RemoveListener<DungeonFloorEnteredEvent>(OnDungeonFloorEntered);
            }
        }

        private void Update()
        {
            if (DungeonGenerationManager.DungeonClock.bIsRunning)
            {
                // This runs every frame while the dungeon clock runs, so it overwrites any daytime
                // name that TryUpdateDaytime wrote.
                m_txtClock.text = DungeonGenerationManager.DungeonClock.ToString();
            }
        }

        #endregion

        #region Set Data Methods

        private void OnDungeonFloorEntered(DungeonFloorEnteredEvent _event)
        {
            // A null or empty floor name leaves the previous text in place.
            if (!string.IsNullOrEmpty(_event.m_strEnteredFloor))
            {
                m_txtFloorName.text = _event.m_strEnteredFloor;
            }
        }

        private void OnActiveHubRoomChanged(HubRoom _room)
        {
            if (_room == null)
            {
                return;
            }

            m_txtFloorName.text = _room.RoomDisplayData.strName;
        }

        private void OnGameStateChanged(GameStateManager.GameState _eGameState)
        {
            TryUpdateDaytime();
        }

        private void TryUpdateDaytime()
        {
            // Outside the Dungeon state the clock text is left unchanged.
            if (GameStateManager.eGameState != GameStateManager.GameState.Dungeon)
            {
                return;
            }

            m_txtClock.text = DaytimeManager.Instance.strGetActiveDaytimeName();
        }

        #endregion

        #region Other Methods

        private void OnTutorialStateChanged(bool _bInTutorial)
        {
            if (_bInTutorial)
            {
                // The component passes itself as the blocker, so leaving the tutorial removes the
                // same blocker it added.
                AddVisibilityBlocker(this);
            }
            else
            {
                RemoveVisibilityBlocker(this);
            }
        }

        #endregion
    }
}
