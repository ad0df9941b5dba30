/*
 * Drives a player's in-game smartphone home screen: an app grid, four favourite-app shortcuts,
 * drag-and-drop rearranging of slots, and opening and closing individual app screens. Two
 * instances, one per player id, share static save data. The first instance to load reads player
 * 1's data from the save system and builds player 2's data from it, and only player 1's data is
 * ever written back. Apps whose unlock conditions are not yet met are watched through a static,
 * event-driven condition table. When an app unlocks, both save datas gain it and each player's
 * grid is rebuilt the next time that phone is shown. A static open-player id lets only one player
 * use the phone at a time. Damage, defeat, portals, cutscenes and losing the possessed entity all
 * force the phone and any open app closed.
 */
using LB_Utility.Unity;
using LB_Utility.Unity.EventManager;
using LB_Utility.Unity.ScriptableObjectVariables;
using ELLEDEX.Audio;
using ELLEDEX.DataConditions;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.Entities.SubComponents;
using ELLEDEX.GameState;
using ELLEDEX.GenericGameEvents;
using ELLEDEX.InputUtils;
using ELLEDEX.PlayerProgression.Conditions;
using ELLEDEX.SaveLoad;
using ELLEDEX.StatTrackingSystem;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.DragDrop;
using ELLEDEX.UI.Ingame.InfoPopup;
using ELLEDEX.UI.Ingame.PauseMenu;
using ELLEDEX.UI.Ingame.SmartTooltips;
using ELLEDEX.UI.Miscellaneous.LifetimeStats;
using ELLEDEX.World;
using Rewired;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Selectable = ELLEDEX.UI.Core.CustomControls.Selectable;

namespace ELLEDEX.UI.Ingame.Smartphone
{
    public class SmartphoneUI : UIScreenBase, IDragDropEnvironment
    {


#region Events and Delegates

        /// <summary>
        /// Resolves an app type to its screen data. The static instance below is filled in by
        /// whichever SmartphoneUI wakes first.
        /// </summary>
        internal delegate SmartphoneScreenDataSO      ScreenDataDelegate(SmartphoneApp _eApp);
        /// <summary>
        /// Raised with the save data of the player it belongs to, once that instance has picked its
        /// data and filled its grid.
        /// </summary>
        internal delegate void                        AppSaveDataLoadedEvent(SmartphoneSaveData _saveData, int _iPlayer);
        /// <summary>
        /// Raised when a phone is hidden after its favourite slots were rearranged, so shortcut
        /// users can refresh.
        /// </summary>
        internal delegate void                        FavouriteAppSlotChangedEvent(SmartphoneSaveData _saveData, int _iPlayer);
        /// <summary>
        /// Raised from the static unlock handler with both players' save data after the app was
        /// added to each.
        /// </summary>
        internal delegate void                        SmartphoneAppUnlockedEvent(SmartphoneScreenDataSO _appScreenData, SmartphoneSaveData _saveDataP1, SmartphoneSaveData _saveDataP2);

        internal static event SmartphoneUI.FavouriteAppSlotChangedEvent OnFavouriteAppSlotsChanged;
        internal static event SmartphoneUI.AppSaveDataLoadedEvent OnAppSaveDataLoaded;
        internal static event SmartphoneUI.SmartphoneAppUnlockedEvent OnSmartphoneAppUnlocked;

        internal static event Action<SmartphoneUI> OnSmartphoneUIInitialized;
        public static event Action<SmartphoneUI>   OnSmartphoneOpened;
#endregion
        /// <summary>
        /// Shows the character name of this instance's player, refreshed every time the home screen
        /// opens.
        /// </summary>
        [SerializeField] private TextMeshProUGUI              m_txtCharacterName;
        /// <summary>
        /// Enabled only on player 1's phone, since the lifetime stats always load player 1's
        /// character name.
        /// </summary>
        [SerializeField] private GameObject                   m_goLifetimeStatsBtn;
        [SerializeField] private ColorVariable_SO             m_colorP2;
        [SerializeField] private LifetimeStatsUI              m_lifetimeStatsUI;

        [Header("Apps")]
        [SerializeField] private SmartphoneAppScreen[]        m_arAppScreens;
        [SerializeField] private GridLayoutGroup              m_appGrid;
        /// <summary>
        /// Assigned in the inspector, but nothing here reads it.
        /// </summary>
        [SerializeField] private SmartphoneAppSlot            p_appGridSlot;
        /// <summary>
        /// Home-screen slots in grid order. Each slot's index in this array is written into the
        /// slot and used to look up its app in the save data.
        /// </summary>
        [SerializeField] protected SmartphoneAppSlot[]        m_arAppSlots;
        /// <summary>
        /// Icon alpha applied to a slot while it is being dragged. It is restored if the drag is
        /// cancelled.
        /// </summary>
        [SerializeField, Range(0, 1f)] private float          m_fDragDropIconAlpha = 0.5f;

        /// <summary>
        /// 0 for player 1 and 1 for player 2. It selects the Rewired player, the shared save data,
        /// the border colour and the reload flag.
        /// </summary>
        [SerializeField] private int                          m_iPlayerId;
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iToggleSmartphone;
        /// <summary>
        /// The four shortcut actions map, in order, to favourite indices 0 to 3 in bHandleUiInput.
        /// </summary>
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iAppShortcut1;
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iAppShortcut2;
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iAppShortcut3;
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iAppShortcut4;

        [SerializeField] private UIInputHintDataSO            m_openAppInputDataSO;
        [SerializeField] private UIInputHintDataSO            m_dragAppInputDataSO;

        /// <summary>
        /// Points at one of the two static save datas, chosen in LoadSmartphoneData by player id.
        /// </summary>
        private SmartphoneSaveData                            m_smartphoneSaveData;
        /// <summary>
        /// App type to screen, built in Start from m_arAppScreens. Entries with a null screen or
        /// null screen data are skipped, and for a duplicate app type the later screen wins.
        /// </summary>
        private Dictionary<SmartphoneApp, SmartphoneAppScreen> m_dictAppScreenMap;

        private Player                                        m_rePlayer;
        /// <summary>
        /// The app screen currently showing, or null while on the home screen or with the phone
        /// closed.
        /// </summary>
        private SmartphoneAppScreen                           m_openSmartphoneApp;

        private SmartphoneAppSlot                             m_dragDropSlot;
        /// <summary>
        /// The slot under the pointer, which drives the tooltip and is the target of the open-app
        /// input.
        /// </summary>
        private SmartphoneAppSlot                             m_selectedSlot;

        private PlayerEntityController                        m_playerEntityController;
        private Entity                                        m_possessedEntity;
        /// <summary>
        /// Set by favourite-slot drops and cleared on hide, so OnFavouriteAppSlotsChanged fires at
        /// most once per home-screen session.
        /// </summary>
        private bool                                          m_bFavouriteSlotsChanged;

        public int                                            iPlayerId => m_iPlayerId;

        private static SmartphoneSaveData                     s_smartphoneSaveDataP1;
        private static SmartphoneSaveData                     s_smartphoneSaveDataP2;
        /// <summary>
        /// Unlock condition lists of apps that were locked at load time, keyed to their screen
        /// data. An entry is removed and disposed once its conditions are met.
        /// </summary>
        private static Dictionary<GenericDataConditionList<IProgressionMilestoneDataCondition, PlayerProgressionConditionMockClass>, SmartphoneScreenDataSO> s_dictLockedAppScreens;
        /// <summary>
        /// Tells a player's phone to rebuild its grid on next show after an app unlocked while it
        /// may have been closed.
        /// </summary>
        private static bool                                   s_bReloadAppsP1;
        private static bool                                   s_bReloadAppsP2;

        public static SmartphoneSaveData SmartphoneSaveDataP1 => s_smartphoneSaveDataP1;

        internal static ScreenDataDelegate GetSmartphoneScreenDataDelegate;


        public bool bOpenedAppFromShortcut { get; private set; }
        /// <summary>
        /// The player whose phone or app is open, or -1 when none is. bHandleUiInput refuses input
        /// from the other player while this is set.
        /// </summary>
        public static int iOpenSmartphonePlayerId { get; private set; } = -1;
        /// <summary>
        /// When set, the phone ignores app, toggle and shortcut handling and only lets the toggle
        /// input dismiss an active info popup.
        /// </summary>
        public static bool bOnlyHandleDismissInfoPopupInput { get; set; }


#region Mono Behaviour

        /// <summary>
        /// Removes every subscription this instance made, then resets all shared static state.
        /// Destroying either player's phone therefore clears the data, events and locked-app
        /// watchers for both.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            StartCutsceneGameEvent.OnStartCutscene -= OnStartCutscene;
            UnityEventManager<PlayerEvent>.Instance?.RemoveListener<PlayerDefeatedEvent>(OnPlayerDefeated);
            UnityEventManager<WorldEvent>.Instance?.RemoveListener<PortalEnteredEvent>(OnPlayerEnteredPortal);
            // Only one of these two subscriptions is live at a time. If no controller was found,
            // this instance is still waiting on the controller-created event.
            if (m_playerEntityController != null)
            {
                m_playerEntityController.OnPossessedEntityChanged -= OnPossessedEntityChanged;
                m_playerEntityController = null;
            }
            else if (EntityPossessionManager.Instance != null)
            {
                EntityPossessionManager.Instance.OnPlayerEntityControllerCreated -= OnPlayerEntityControllerCreated;
            }
            if (m_possessedEntity != null)
            {
                m_possessedEntity.SubComponent<EntityHealth>().OnBeforeTakeDamage -= OnBeforeEntityTakeDamage;
            }

            // Clearing the static events drops every external subscriber, so listeners have to
            // subscribe again if a new phone is created.
            OnFavouriteAppSlotsChanged = null;
            OnAppSaveDataLoaded     = null;

            s_smartphoneSaveDataP1 = null;
            s_smartphoneSaveDataP2 = null;
            s_bReloadAppsP1        = false;
            s_bReloadAppsP2        = false;
            iOpenSmartphonePlayerId = -1;
            OnSmartphoneAppUnlocked = null;
            GetSmartphoneScreenDataDelegate = null;
            OnSmartphoneUIInitialized       = null;
            OnSmartphoneOpened      = null;
            // Watchers still pending are switched off and disposed so their condition callbacks
            // cannot reach the cleared static data.
            if (s_dictLockedAppScreens != null)
            {
                foreach (KeyValuePair<GenericDataConditionList<IProgressionMilestoneDataCondition, PlayerProgressionConditionMockClass>, SmartphoneScreenDataSO> kvp in s_dictLockedAppScreens)
                {
                    kvp.Key.DisableEventBasedConditionStateChange();
                    kvp.Key.Dispose();
                }
                s_dictLockedAppScreens = null;
            }
        }

        /// <summary>
        /// Binds the Rewired player for this id. It also installs the shared screen-data lookup if
        /// no other instance has done so yet.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            m_rePlayer       = ReInput.players.GetPlayer(m_iPlayerId);
            m_goLifetimeStatsBtn.SetActive(m_iPlayerId == 0);

            if (GetSmartphoneScreenDataDelegate == null)
            {
                // The lambda reads the app map of the instance that installed it. That map is only
                // built in Start, so the lookup works only after that instance's Start.
                GetSmartphoneScreenDataDelegate = _eAppType =>
                {
                    m_dictAppScreenMap.TryGetValue(_eAppType, out SmartphoneAppScreen screen);
                    return screen?.SmartphoneScreenDataSO;
                };
            }
        }

        /// <summary>
        /// The app map must exist before the save data is loaded, because LoadAppGrid resolves each
        /// slot's app through it.
        /// </summary>
        private void Start()
        {
            InitializeAppScreens();
            LoadSmartphoneData();
            UnityEventManager<PlayerEvent>.Instance.AddListener<PlayerDefeatedEvent>(OnPlayerDefeated);
            UnityEventManager<WorldEvent>.Instance.AddListener<PortalEnteredEvent>(OnPlayerEnteredPortal);

            // The player's controller may not exist yet. In that case the instance subscribes to
            // its creation and binds it in OnPlayerEntityControllerCreated.
            m_playerEntityController = EntityPossessionManager.Instance.GetPlayerController(m_iPlayerId);
            if (m_playerEntityController != null)
            {
                m_playerEntityController.OnPossessedEntityChanged += OnPossessedEntityChanged;
            }
            else
            {
                EntityPossessionManager.Instance.OnPlayerEntityControllerCreated += OnPlayerEntityControllerCreated;
            }
            StartCutsceneGameEvent.OnStartCutscene += OnStartCutscene;

            OnSmartphoneUIInitialized?.Invoke(this);
        }

        private void InitializeAppScreens()
        {
            m_dictAppScreenMap = new Dictionary<SmartphoneApp, SmartphoneAppScreen>();
            foreach (SmartphoneAppScreen appScreen in m_arAppScreens)
            {
                if (appScreen == null || appScreen.SmartphoneScreenDataSO == null)
                {
                    continue;
                }
                m_dictAppScreenMap[appScreen.SmartphoneScreenDataSO.eAppType] = appScreen;
            }
        }

        /// <summary>
        /// The static null check makes only the first instance load from disk and validate unlocks.
        /// Player 2's data is then built from player 1's, so both start with the same unlocked apps
        /// and favourites.
        /// </summary>
        private void LoadSmartphoneData()
        {
            if (s_smartphoneSaveDataP1 == null)
            {
                s_smartphoneSaveDataP1 = SaveLoadManager.Instance.LoadProgressionDataWithKey<SmartphoneSaveData>("SmartphoneData", new SmartphoneSaveData());
                ValidateUnlockedApps();

                s_smartphoneSaveDataP2 = new SmartphoneSaveData(s_smartphoneSaveDataP1);
            }

            // Save data must be chosen before the slots are indexed and the grid is filled, since
            // LoadAppGrid reads it.
            m_smartphoneSaveData = m_iPlayerId == 0 ? s_smartphoneSaveDataP1 : s_smartphoneSaveDataP2;

            InitializeAppSlots();
            LoadAppGrid();

            OnAppSaveDataLoaded?.Invoke(m_smartphoneSaveData, m_iPlayerId);
        }

        /// <summary>
        /// Reconciles player 1's loaded data with each app's unlock conditions. Apps with no
        /// conditions, or whose conditions are met, are added to the unlocked list, using their
        /// default favourite flag. Any other app is removed from the unlocked list and from every
        /// favourite slot holding it, then watched for a later unlock.
        /// </summary>
        private void ValidateUnlockedApps()
        {
            for (int i = 0; i < m_arAppScreens.Length; ++i)
            {
                SmartphoneScreenDataSO appScreenData = m_arAppScreens[i].SmartphoneScreenDataSO;
                // A null condition list means the app is always available.
                if (appScreenData.UnlockConditionList == null || appScreenData.UnlockConditionList.bCheckProgressionConditions())
                {
                    s_smartphoneSaveDataP1.TryAddUnlockedApp(appScreenData.eAppType, appScreenData.bIsFavoriteByDefault);
                    continue;
                }

                s_smartphoneSaveDataP1.m_liUnlockedApps.Remove(appScreenData.eAppType);
                for (int iFavouriteApp = 0; iFavouriteApp < s_smartphoneSaveDataP1.m_arFavouriteApps.Length; ++iFavouriteApp)
                {
                    if (s_smartphoneSaveDataP1.m_arFavouriteApps[iFavouriteApp] == appScreenData.eAppType)
                    {
                        // A favourite pointing at a locked app is emptied rather than left holding
                        // it.
                        s_smartphoneSaveDataP1.m_arFavouriteApps[iFavouriteApp] = SmartphoneApp.None;
                    }
                }
                // Registers OnAppUnlockConditionsChanged as the callback. The list is also the
                // dictionary key, so the handler can find which app it unlocks.
                appScreenData.UnlockConditionList.bInitializeConditionsEventBased(ProgressionMilestoneDataConditionList.s_mockCheckTarget, OnAppUnlockConditionsChanged);
                s_dictLockedAppScreens ??= new Dictionary<GenericDataConditionList<IProgressionMilestoneDataCondition, PlayerProgressionConditionMockClass>, SmartphoneScreenDataSO>();
                s_dictLockedAppScreens[appScreenData.UnlockConditionList] = appScreenData;
            }
        }

        /// <summary>
        /// Called by a watched condition list when its state changes. It ignores changes to "not
        /// met" and lists no longer in the table, so each app unlocks at most once. The app is
        /// added to both players' data and saved under player 1, and both reload flags are raised,
        /// so each grid rebuilds on its next show instead of immediately.
        /// </summary>
        private static void OnAppUnlockConditionsChanged(GenericDataConditionList<IProgressionMilestoneDataCondition, PlayerProgressionConditionMockClass> _conditionList, bool _bConditionsMet)
        {
            if (!_bConditionsMet || !s_dictLockedAppScreens.TryGetValue(_conditionList, out SmartphoneScreenDataSO appScreenData))
            {
                return;
            }

            // The entry is removed and the watcher disposed before the unlock is applied, so a
            // later change event for the same list returns early.
            s_dictLockedAppScreens.Remove(_conditionList);
            _conditionList.DisableEventBasedConditionStateChange();
            _conditionList.Dispose();

            s_smartphoneSaveDataP1.TryAddUnlockedApp(appScreenData.eAppType, appScreenData.bIsFavoriteByDefault);
            s_smartphoneSaveDataP2.TryAddUnlockedApp(appScreenData.eAppType, appScreenData.bIsFavoriteByDefault);
            OnSmartphoneAppUnlocked?.Invoke(appScreenData, s_smartphoneSaveDataP1, s_smartphoneSaveDataP2);

            SaveLoadManager.Instance.SaveProgressionData("SmartphoneData", s_smartphoneSaveDataP1);

            s_bReloadAppsP1 = true;
            s_bReloadAppsP2 = true;

            DebugHelper.Log($"Unlocked Smartphone App {appScreenData.eAppType}.", LogPrefix.Smartphone);
        }

        /// <summary>
        /// Stamps each slot with its array index, which the drag-drop handlers use as the save-data
        /// index. Player 2's slots also get the player 2 border colour.
        /// </summary>
        private void InitializeAppSlots()
        {
            for (int i = 0; i < m_arAppSlots.Length; ++i)
            {
                SmartphoneAppSlot appSlot = m_arAppSlots[i];
                appSlot.m_iSlotIndex = i;

                if (m_iPlayerId == 1)
                {
                    appSlot.SetBorderColor(m_colorP2.RuntimeValue);
                }
            }
        }

        /// <summary>
        /// Fills every slot from the save data by position. A slot whose app has no mapped screen
        /// gets null screen data.
        /// </summary>
        private void LoadAppGrid()
        {
            for (int i = 0; i < m_arAppSlots.Length; ++i)
            {
                SmartphoneApp app = m_smartphoneSaveData.GetAppBySlotIndex(i);
                SmartphoneScreenDataSO appScreen = GetSmartphoneScreenData(app);
                m_arAppSlots[i].SetData(appScreen);
            }
        }

        /// <summary>
        /// Returns null when the app type has no screen in the map, including SmartphoneApp.None
        /// unless a screen is registered for it.
        /// </summary>
        internal SmartphoneScreenDataSO GetSmartphoneScreenData(SmartphoneApp _eAppType) => GetSmartphoneScreen(_eAppType)?.SmartphoneScreenDataSO;

        internal SmartphoneAppScreen    GetSmartphoneScreen(SmartphoneApp _eAppType)
        {
            m_dictAppScreenMap.TryGetValue(_eAppType, out SmartphoneAppScreen screen);
            return screen;
        }

        /// <summary>
        /// Returns null both when no screen exists for the type and when the screen is not a T.
        /// </summary>
        internal T                      GetSmartphoneScreen<T>(SmartphoneApp _eAppType) where T : SmartphoneAppScreen
        {
            m_dictAppScreenMap.TryGetValue(_eAppType, out SmartphoneAppScreen screen);
            return screen as T;
        }

#endregion


#region UI Show / Hide

        /// <summary>
        /// Marks this player as the phone's user, hooks pointer hover and drag-drop for the grid,
        /// hides the HUD and switches all players to the in-game menu controller rules. The grid is
        /// rebuilt only if an unlock happened since it was last filled, and that player's reload
        /// flag is then cleared.
        /// </summary>
        protected override void OnShowInternal()
        {
            iOpenSmartphonePlayerId   = m_iPlayerId;
            UIAudio.PlayOneShot(IngameUIAudioConstants.SfxOpenSmartphone);
            Selectable.OnPointerEnteredSelectable += OnPointerEnteredSelectable;
            Selectable.OnPointerExitedSelectable  += OnPointerExitedSelectable;

            DragDropHandler.OnDragDropStarted     += OnDragDropStarted;
            DragDropHandler.OnDragDropCanceled    += OnDragDropCanceled;
            DragDropHandler.OnDragDropCompleted   += OnDragDropCompleted;
            // The hold duration of the drag input hint becomes the press time needed to start
            // dragging a slot.
            DragDropHandler.StartUiInputHandling(this, m_dragAppInputDataSO.fGetHoldInputDuration());

            IngameHUD.Instance.AddCanvasVisibilityBlocker(IngameHUDCanvasFlags.All, this);
            RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.Menu_InGame, false);
            m_txtCharacterName.text = SaveLoadManager.strGetPlayerCharacterName(m_iPlayerId);

            bool bReloadApps = m_iPlayerId == 0 ? s_bReloadAppsP1 : s_bReloadAppsP2;
            if (bReloadApps)
            {
                LoadAppGrid();
                if (m_iPlayerId == 0)
                {
                    s_bReloadAppsP1 = false;
                }
                else
                {
                    s_bReloadAppsP2 = false;
                }
            }
            OnSmartphoneOpened?.Invoke(this);

            DebugHelper.Log("Show Smartphone Home Screen.", LogPrefix.SmartphoneNavigation);
        }

        /// <summary>
        /// Reverses OnShowInternal in the opposite direction. It also clears the hovered slot and
        /// tooltip, announces favourite changes made during this session, and saves if this is
        /// player 1. Player 2's changes are never written to disk.
        /// </summary>
        protected override void OnHideInternal()
        {
            Selectable.OnPointerEnteredSelectable -= OnPointerEnteredSelectable;
            Selectable.OnPointerExitedSelectable  -= OnPointerExitedSelectable;

            RewiredControllerManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.Menu_InGame);
            DragDropHandler.StopUiInputHandling();
            DragDropHandler.OnDragDropStarted   -= OnDragDropStarted;
            DragDropHandler.OnDragDropCanceled  -= OnDragDropCanceled;
            DragDropHandler.OnDragDropCompleted -= OnDragDropCompleted;

            // Passing null clears the hovered slot, which hides the smart tooltip.
            OnPointerExitedSelectable(null);
            IngameHUD.Instance.RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.All, this);
            // Cleared here because OpenApp and lifetime stats call Hide. Each caller that keeps
            // the phone in use sets the id again afterwards.
            iOpenSmartphonePlayerId   = -1;

            if (m_bFavouriteSlotsChanged)
            {
                m_bFavouriteSlotsChanged = false;
                OnFavouriteAppSlotsChanged?.Invoke(m_smartphoneSaveData, m_iPlayerId);
            }
            if (m_iPlayerId == 0)
            {
                SaveLoadManager.Instance.SaveProgressionData("SmartphoneData", m_smartphoneSaveData);
            }

            DebugHelper.Log("Hide Smartphone Home Screen.", LogPrefix.SmartphoneNavigation);
        }

#endregion


#region Smartphone App Slots

        /// <summary>
        /// Tracks the slot under the pointer. A selectable without a SmartphoneAppSlot yields null,
        /// which hides the tooltip just as leaving a slot does.
        /// </summary>
        private void OnPointerEnteredSelectable(Selectable _selectable)
        {
            SmartphoneAppSlot slot = _selectable.GetComponent<SmartphoneAppSlot>();
            if (slot == m_selectedSlot)
            {
                return;
            }

            m_selectedSlot = slot;
            OnSelectedSlotChanged();
        }

        /// <summary>
        /// Shows name, description and the open and drag hints for a hovered slot holding an app.
        /// An empty slot or no slot hides the tooltip.
        /// </summary>
        private void OnSelectedSlotChanged()
        {
            if (m_selectedSlot != null && m_selectedSlot.eSmartphoneApp != SmartphoneApp.None)
            {
                SmartphoneScreenDataSO screenData = GetSmartphoneScreenData(m_selectedSlot.eSmartphoneApp);
                SmartTooltipUI.Instance.ShowSmartphoneAppTooltip(screenData.strGetName(), screenData.strGetDescription(), m_openAppInputDataSO, m_dragAppInputDataSO);
            }
            else
            {
                SmartTooltipUI.Instance.Hide();
            }
        }

        private void OnPointerExitedSelectable(Selectable _selectable)
        {
            m_selectedSlot = null;
            OnSelectedSlotChanged();
        }

#endregion


        /// <summary>
        /// Late binding for when Start found no controller. It ignores controllers of the other
        /// player and unsubscribes once its own arrives, so it binds only once.
        /// </summary>
        private void OnPlayerEntityControllerCreated(PlayerEntityController _playerEntityController)
        {
            if (_playerEntityController.rePlayer.id != m_iPlayerId)
            {
                return;
            }

            m_playerEntityController = _playerEntityController;
            m_playerEntityController.OnPossessedEntityChanged += OnPossessedEntityChanged;
            EntityPossessionManager.Instance.OnPlayerEntityControllerCreated -= OnPlayerEntityControllerCreated;
        }


#region Player Events

        private void OnPlayerDefeated(PlayerDefeatedEvent _event) => CloseAll();

        private void OnPlayerEnteredPortal(PortalEnteredEvent _event) => CloseAll();

        /// <summary>
        /// Moves the damage hook from the old entity to the new one, so any hit on the current
        /// entity closes the phone. Losing the entity entirely (null) closes the phone at once.
        /// </summary>
        private void OnPossessedEntityChanged(Entity _possessedEntity)
        {
            if (m_possessedEntity != null)
            {
                m_possessedEntity.SubComponent<EntityHealth>().OnBeforeTakeDamage -= OnBeforeEntityTakeDamage;
            }

            m_possessedEntity = _possessedEntity;
            if (m_possessedEntity != null)
            {
                m_possessedEntity.SubComponent<EntityHealth>().OnBeforeTakeDamage += OnBeforeEntityTakeDamage;
            }
            else
            {
                CloseAll();
            }
        }

        private void OnBeforeEntityTakeDamage(EntityTakeDamageEvent _takeDamageEvent) => CloseAll();

        /// <summary>
        /// Closes the open app first, then lifetime stats, then the home screen. The open-player id
        /// is reset last because closing an app does not clear it.
        /// </summary>
        internal void CloseAll()
        {
            if (m_openSmartphoneApp != null)
            {
                CloseOpenedApp();
            }
            if (m_lifetimeStatsUI != null && m_lifetimeStatsUI.bVisible)
            {
                m_lifetimeStatsUI.Hide();
            }
            Hide();
            iOpenSmartphonePlayerId = -1;
        }

        /// <summary>
        /// Closes the home screen with the close sound. Hiding also clears the open-player id and
        /// saves player 1's data.
        /// </summary>
        public override void MenuBack()
        {
            UIAudio.PlayOneShot(IngameUIAudioConstants.SfxCloseSmartphone);
            Hide();
        }

        public void OnPauseButtonClicked()
        {
            MenuBack();
            PauseUI.Instance.TogglePauseExternal();
        }

        /// <summary>
        /// Swaps the home screen for lifetime stats. Hide removes the HUD blocker, so it is added
        /// again at once to keep the HUD hidden while stats show. The stats always use player 1's
        /// character name.
        /// </summary>
        public void OnLifetimeStatsButtonClicked()
        {
            if (m_lifetimeStatsUI == null)
            {
                return;
            }
            Hide();

            IngameHUD.Instance.AddCanvasVisibilityBlocker(IngameHUDCanvasFlags.All, this);
            m_lifetimeStatsUI.LoadStatValues(StatTracker.Instance.LifeTimeStats, SaveLoadManager.strGetPlayerCharacterName(0));
            m_lifetimeStatsUI.OnHide += OnHideLifetimeStats;
            m_lifetimeStatsUI.Show();

            UnityEventManager<GeneralGameEvent>.Instance.TriggerEvent(new PlayerLifetimeStatsEvent(true));
        }

        /// <summary>
        /// Runs once per stats opening: it unsubscribes itself, lifts the HUD blocker it added and
        /// returns to the home screen.
        /// </summary>
        private void OnHideLifetimeStats()
        {
            IngameHUD.Instance.RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.All, this);
            m_lifetimeStatsUI.OnHide -= OnHideLifetimeStats;
            Show();

            UnityEventManager<GeneralGameEvent>.Instance.TriggerEvent(new PlayerLifetimeStatsEvent(false));
        }

        private void OnStartCutscene() => CloseAll();

        /// <summary>
        /// Input runs through an ordered chain, and each step can consume it. The chain checks
        /// whether this player may act, then gives the open app a turn, then the toggle, then the
        /// four shortcuts, and finally the open-app input on the hovered slot. Each earlier check
        /// blocks the later ones. For example, a defeated possessed entity or the other player's
        /// open phone makes the whole call return false.
        /// </summary>
        public override bool bHandleUiInput(Player _reUiPlayer)
        {
            // Player 2 is only allowed to use the smartphone in coop
            if (m_iPlayerId == 1 && !GameStateManager.bPlayingCoop)
            {
                return false;
            }

            // Player is only allowed to open it after the other player closed the Smartphone
            if (iOpenSmartphonePlayerId >= 0 && iOpenSmartphonePlayerId != m_iPlayerId)
            {
                return false;
            }

            if (DragDropHandler.bDragDropActive)
            {
                return false;
            }

            if (m_playerEntityController != null && m_playerEntityController.CurrentPossessedEntity != null && m_playerEntityController.CurrentPossessedEntity.bDefeated)
            {
                return false;
            }

            // Check input for active app
            if (!bOnlyHandleDismissInfoPopupInput && bHandleActiveAppInput(_reUiPlayer))
            {
                return true;
            }

            ControllerMapRuleSet activeRuleSet = RewiredControllerManager.Instance.GetActiveRuleSet(m_iPlayerId);

            // Check input for toggling smartphone
            if (bInputDown(m_iToggleSmartphone, bVisible, _reUiPlayer))
            {
                // An active info popup takes the toggle press to dismiss itself, even in the
                // weapon rule set.
                if (bTryDismissInfoPopUp())
                {
                    return true;
                }
                if (bOnlyHandleDismissInfoPopupInput || activeRuleSet == ControllerMapRuleSet.Weapon_InGame)
                {
                    return false;
                }
                if (bVisible)
                {
                    MenuBack();
                }
                else
                {
                    Show();
                }
                return true;
            }

            // With the weapon controller rules active, shortcuts and home-screen input are left to
            // gameplay.
            if (bOnlyHandleDismissInfoPopupInput || activeRuleSet == ControllerMapRuleSet.Weapon_InGame)
            {
                return false;
            }

            // Check for shortcut input
            if (bTryHandleAppShortcutInput(m_iAppShortcut1, 0, _reUiPlayer)) return true;
            if (bTryHandleAppShortcutInput(m_iAppShortcut2, 1, _reUiPlayer)) return true;
            if (bTryHandleAppShortcutInput(m_iAppShortcut3, 2, _reUiPlayer)) return true;
            if (bTryHandleAppShortcutInput(m_iAppShortcut4, 3, _reUiPlayer)) return true;

            // Check for if home screen is open
            if (!bVisible)
            {
                return false;
            }
            if (m_openSmartphoneApp == null)
            {
                if (m_selectedSlot != null && m_selectedSlot.eSmartphoneApp != SmartphoneApp.None)
                {
                    // Short press release, so that holding the same input can start a drag instead
                    // of opening the app.
                    if (m_rePlayer.GetButtonShortPressUp((int)m_openAppInputDataSO) || (_reUiPlayer != null && _reUiPlayer.GetButtonShortPressUp((int)m_openAppInputDataSO)))
                    {
                        OpenApp(m_selectedSlot.eSmartphoneApp, false);
                        return true;
                    }
                }
            }
            return base.bHandleUiInput(_reUiPlayer);
        }

        /// <summary>
        /// The open app gets the input first. Then cancel closes the app, and the toggle hides the
        /// app directly, without the app's MenuBack or the close-app sound, and returns to the home
        /// screen.
        /// </summary>
        private bool bHandleActiveAppInput(Player _reUiPlayer)
        {
            if (m_openSmartphoneApp == null)
            {
                return false;
            }
            if (m_openSmartphoneApp.bHandleUiInput(_reUiPlayer))
            {
                return true;
            }
            if (UIManager.Instance.bCancelInputDown())
            {
                OnCancelInput();
                return true;
            }
            if (bInputDown(m_iToggleSmartphone, true, _reUiPlayer))
            {
                m_openSmartphoneApp.Hide();
                m_openSmartphoneApp = null;
                Show();
                return true;
            }
            return false;
        }

        /// <summary>
        /// An app opened from a shortcut closes straight back to gameplay and releases the phone.
        /// One opened from the grid returns to the home screen.
        /// </summary>
        internal void OnCancelInput()
        {
            CloseOpenedApp();
            if (bOpenedAppFromShortcut)
            {
                iOpenSmartphonePlayerId = -1;
            }
            else
            {
                Show();
            }
        }

        /// <summary>
        /// Handles one shortcut. The UI player's input counts only while the phone or an app is
        /// showing. An info popup consumes the press first. Pressing the shortcut of the app
        /// already open closes it and releases the phone; any other mapped favourite opens,
        /// replacing the current app. A favourite with no screen returns false.
        /// </summary>
        private bool bTryHandleAppShortcutInput(int _iInputAction, int _iAppIndex, Player _reUiPlayer)
        {
            if (bInputDown(_iInputAction, bVisible || m_openSmartphoneApp != null, _reUiPlayer))
            {
                if (bTryDismissInfoPopUp())
                {
                    return true;
                }
                if (m_smartphoneSaveData.m_arFavouriteApps[_iAppIndex] == SmartphoneApp.None)
                {
                    return false;
                }
                SmartphoneAppScreen appScreen = GetSmartphoneScreen(m_smartphoneSaveData.m_arFavouriteApps[_iAppIndex]);
                if (appScreen != null)
                {
                    if (appScreen != m_openSmartphoneApp)
                    {
                        OpenApp(appScreen, true);
                    }
                    else
                    {
                        CloseOpenedApp();
                        iOpenSmartphonePlayerId = -1;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The own player's press always counts. The UI player's press counts only when allowed and
        /// when a UI player exists.
        /// </summary>
        private bool bInputDown(int _iInputAction, bool _bAcceptUiPlayerInput, Player _reUiPlayer) => m_rePlayer.GetButtonDown(_iInputAction) || (_bAcceptUiPlayerInput&& _reUiPlayer != null && _reUiPlayer.GetButtonDown(_iInputAction));

        /// <summary>
        /// Dismisses an info popup only while it is in its Active state, and reports that the input
        /// was consumed.
        /// </summary>
        private bool bTryDismissInfoPopUp()
        {
            if (InfoPopUpBase.Active != null && InfoPopUpBase.Active.eCurrentState == InfoPopUpBase.State.Active)
            {
                InfoPopUpBase.Active.DismissExternal();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Expects the Collection app's screen to be a CollectionAppScreen. The category is set
        /// before the screen is shown, so it can open on that category.
        /// </summary>
        public void OpenCollectionWithCategory(bool _bFromShortcut, CollectionCategory_SO _categorySO)
        {
            CollectionAppScreen collectionAppScreen = GetSmartphoneScreen(SmartphoneApp.Collection) as CollectionAppScreen;
            collectionAppScreen.SetAutoOpenCategory(_categorySO);
            OpenApp(collectionAppScreen, _bFromShortcut);
        }

        public void OpenApp(SmartphoneApp _eApp, bool _bFromShortcut) => OpenApp(GetSmartphoneScreen(_eApp), _bFromShortcut);

        /// <summary>
        /// Hide runs first and resets the open-player id, so the id is set again afterwards to keep
        /// the other player locked out while the app shows. A previously open app is hidden without
        /// MenuBack before the new one replaces it.
        /// </summary>
        public void OpenApp(SmartphoneAppScreen _smartphoneAppScreen, bool _bFromShortcut)
        {
            bOpenedAppFromShortcut       = _bFromShortcut;
            Hide();

            iOpenSmartphonePlayerId      = m_iPlayerId;
            if (m_openSmartphoneApp != null)
            {
                m_openSmartphoneApp.Hide();
            }

            UIAudio.PlayOneShot(IngameUIAudioConstants.SfxOpenSmartphoneApp);
            m_openSmartphoneApp = _smartphoneAppScreen;
            m_openSmartphoneApp.SmartphoneShow(this);

            DebugHelper.Log($"Open Smartphone App {m_openSmartphoneApp.SmartphoneScreenDataSO.eAppType}.", LogPrefix.SmartphoneNavigation);
        }

        /// <summary>
        /// Needs an open app, and every caller checks for one first or knows one exists. It goes
        /// through the app's own MenuBack, then forgets it.
        /// </summary>
        private void CloseOpenedApp()
        {
            DebugHelper.Log($"Close Smartphone App {m_openSmartphoneApp.SmartphoneScreenDataSO.eAppType}.", LogPrefix.SmartphoneNavigation);
            UIAudio.PlayOneShot(IngameUIAudioConstants.SfxCloseSmartphoneApp);
            m_openSmartphoneApp.MenuBack();
            m_openSmartphoneApp = null;
        }
#endregion


#region Drag and Drop

        /// <summary>
        /// Only slots holding an app can be dragged. Empty slots and non-slot objects are rejected.
        /// </summary>
        public bool bCanStartDragDrop(IDragDropObject _targetDragObject)
        {
            SmartphoneAppSlot slot = _targetDragObject as SmartphoneAppSlot;
            return slot != null && slot.eSmartphoneApp != SmartphoneApp.None;
        }

        /// <summary>
        /// Any other slot, empty or favourite, is a valid drop target. Dropping on the origin slot
        /// is refused.
        /// </summary>
        public bool bCanDropObject(IDragDropObject _activeDragDropObject, IDragDropObject _targetObject)
        {
            return _activeDragDropObject != _targetObject && _targetObject as SmartphoneAppSlot != null;
        }

        /// <summary>
        /// The drag handler only starts drags accepted by bCanStartDragDrop, so the object is a
        /// slot here.
        /// </summary>
        private void OnDragDropStarted(IDragDropObject _dragDropObject)
        {
            m_dragDropSlot = _dragDropObject as SmartphoneAppSlot;
            m_dragDropSlot.SetIconAlpha(m_fDragDropIconAlpha);
        }

        private void OnDragDropCanceled(IDragDropObject _dragDropObject, IDragDropObject _targetObject)
        {
            m_dragDropSlot.RevertIconAlpha();
            OnDragDropStopped();
        }

        /// <summary>
        /// Routes the drop by the kinds of slot involved, updates the save data and redraws both
        /// slots. The tooltip is refreshed afterwards because the hovered slot may now hold another
        /// app.
        /// </summary>
        private void OnDragDropCompleted(IDragDropObject _dragDropObject, IDragDropObject _targetObject)
        {
            OnDragDropStopped();

            SmartphoneAppSlot dragSlot = _dragDropObject as SmartphoneAppSlot;
            if (dragSlot == null)
            {
                return;
            }
            SmartphoneAppSlot targetSlot = _targetObject as SmartphoneAppSlot;
            if (targetSlot == null)
            {
                return;
            }

            if (dragSlot.bIsFavouriteSlot)
            {
                if (targetSlot.bIsFavouriteSlot)
                {
                    OnFavouriteAppDroppedOnFavouriteSlot(dragSlot, targetSlot);
                }
                else
                {
                    OnFavouriteAppDroppedOnNormalSlot(dragSlot, targetSlot);
                }
            }
            else if (targetSlot.bIsFavouriteSlot)
            {
                OnNormalAppDroppedOnFavouriteSlot(dragSlot, targetSlot);
            }
            else
            {
                OnNormalAppDroppedOnNormalSlot(dragSlot, targetSlot);
            }
            OnSelectedSlotChanged();
        }

        /// <summary>
        /// Favourite slot indices serve as positions in m_arFavouriteApps, so swapping by slot
        /// index swaps the two favourites.
        /// </summary>
        private void OnFavouriteAppDroppedOnFavouriteSlot(SmartphoneAppSlot _dragSlot, SmartphoneAppSlot _targetSlot)
        {
            m_smartphoneSaveData.SwapFavouriteApps(_dragSlot.m_iSlotIndex, _targetSlot.m_iSlotIndex);
            UpdateFavouriteAppSlot(_dragSlot);
            UpdateFavouriteAppSlot(_targetSlot);
            m_bFavouriteSlotsChanged = true;
        }

        private void OnFavouriteAppDroppedOnNormalSlot(SmartphoneAppSlot _dragFavouriteSlot, SmartphoneAppSlot _targetNormalSlot)
        {
            // SwapNormalWithFavouriteApp takes the normal slot index first in both cross-kind
            // drops, whichever side was dragged.
            m_smartphoneSaveData.SwapNormalWithFavouriteApp(_targetNormalSlot.m_iSlotIndex, _dragFavouriteSlot.m_iSlotIndex);
            UpdateFavouriteAppSlot(_dragFavouriteSlot);
            UpdateNormalAppSlot(_targetNormalSlot);
            m_bFavouriteSlotsChanged = true;
        }

        private void OnNormalAppDroppedOnFavouriteSlot(SmartphoneAppSlot _dragNormalSlot, SmartphoneAppSlot _targetFavouriteSlot)
        {
            m_smartphoneSaveData.SwapNormalWithFavouriteApp(_dragNormalSlot.m_iSlotIndex, _targetFavouriteSlot.m_iSlotIndex);
            UpdateFavouriteAppSlot(_targetFavouriteSlot);
            UpdateNormalAppSlot(_dragNormalSlot);
            m_bFavouriteSlotsChanged = true;
        }

        /// <summary>
        /// Only reorders the normal apps, so m_bFavouriteSlotsChanged stays unset and no shortcut
        /// refresh is announced.
        /// </summary>
        private void OnNormalAppDroppedOnNormalSlot(SmartphoneAppSlot _dragSlot, SmartphoneAppSlot _targetSlot)
        {
            m_smartphoneSaveData.SwapNormalApps(_dragSlot.m_iSlotIndex, _targetSlot.m_iSlotIndex);
            UpdateNormalAppSlot(_targetSlot);
            UpdateNormalAppSlot(_dragSlot);
        }

        private void OnDragDropStopped()
        {
            m_dragDropSlot = null;
        }

        /// <summary>
        /// Redraws a favourite slot from the favourite array at the slot's own index.
        /// </summary>
        private void UpdateFavouriteAppSlot(SmartphoneAppSlot _appSlot)
        {
            SmartphoneApp curApp = m_smartphoneSaveData.m_arFavouriteApps[_appSlot.m_iSlotIndex];
            SmartphoneScreenDataSO screenData = GetSmartphoneScreenData(curApp);
            m_arAppSlots[_appSlot.m_iSlotIndex].SetData(screenData);
        }

        /// <summary>
        /// Normal slots go through iGetNormalAppSaveIndex to reach their position in the
        /// unlocked-app list, since slot indices and list positions do not match directly.
        /// </summary>
        private void UpdateNormalAppSlot(SmartphoneAppSlot _appSlot)
        {
            SmartphoneApp curApp = m_smartphoneSaveData.m_liUnlockedApps[m_smartphoneSaveData.iGetNormalAppSaveIndex(_appSlot.m_iSlotIndex)];
            SmartphoneScreenDataSO screenData = GetSmartphoneScreenData(curApp);
            m_arAppSlots[_appSlot.m_iSlotIndex].SetData(screenData);
        }
#endregion
    }
}
