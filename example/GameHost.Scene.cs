/*
 * Builds the in-game scene from nothing. First come a [Managers] object carrying the managers, the
 * game constants and the event managers, a coroutine runner when none exists yet, the lighting and
 * the loading screen. Then come the HUD, the pause menu and each feature's parts, built in a fixed
 * order, because later builders look up what earlier ones made: BuildDevTools finds "PauseUI" and
 * fills the floor collection that BuildDungeon reads. Last comes the core scene initializer, which
 * receives the HUD and the pause menu. Buttons throughout are made by AddButton, which adds a
 * Button, wires its click and gives it a text label.
 */
using System;
using System.Reflection;
using ELLEDEX.Audio;
using ELLEDEX.DungeonSystem;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.Environment;
using ELLEDEX.GameConstants;
using ELLEDEX.GameState;
using ELLEDEX.Hub;
using ELLEDEX.Entities.DataConditions;
using ELLEDEX.Entities.Effects.EffectGroup;
using ELLEDEX.InputUtils;
using ELLEDEX.LineOfSight;
using ELLEDEX.LoadingScreenSystem;
using ELLEDEX.SaveLoad;
using ELLEDEX.SceneManagement;
using ELLEDEX.StatTrackingSystem;
using ELLEDEX.StatTrackingSystem.EventListener;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.BuildInfoDisplay;
using ELLEDEX.UI.Ingame;
using ELLEDEX.UI.Ingame.EntityCastBars;
using ELLEDEX.UI.Ingame.EntityHealthBars;
using ELLEDEX.UI.Ingame.EntityKeywords;
using ELLEDEX.UI.Ingame.Interaction;
using ELLEDEX.UI.Ingame.Map;
using ELLEDEX.UI.Ingame.OffscreenIndicator;
using ELLEDEX.UI.Ingame.PauseMenu;
using ELLEDEX.UI.Ingame.PlayerHealth;
using ELLEDEX.UI.Ingame.ScrollingText;
using ELLEDEX.World;
using ELLEDEX.World.Story;
using LB_Utility.Unity.EventManager;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The in-game scene, as the game's scene file holds it.
    /// </summary>
    public sealed partial class GameHost
    {
        private void BuildScene(SceneBuilder _builder)
        {
            _builder.SetCollectionSize(typeof(AbilityConstants), "m_arTiers", 0);
            _builder.SetCollectionSize(typeof(AbilityConstants), "m_arAbilityTypes", 0);
            GameObject goManagers = _builder.Create("[Managers]", null);
            foreach (Type type in new[]
            {
                typeof(UnityEventManager<GeneralGameEvent>), typeof(UnityEventManager<PlayerEntityEvent>), typeof(UnityEventManager<PlayerEvent>),
                typeof(StoryStateHandler), typeof(RewiredControllerManager), typeof(EntityPossessionManager), typeof(UIManager),
                typeof(SaveLoadManager), typeof(StatTracker), typeof(ArenaManager), typeof(UnitySceneManager), typeof(ELLEDEX.GameConstants.GameConstants),
                typeof(UnityEventManager<DungeonEvent>), typeof(UnityEventManager<WorldEvent>), typeof(PlayerMousePointer), typeof(StatTrackingEventListener),
                typeof(GameplaySFXHelper), typeof(AudioManager), typeof(EntityManager), typeof(PlayerEntitySpawner),
                typeof(UnityEventManager<EntityEvent>), typeof(UnityEventManager<EntityEffectGroupEvent>), typeof(LineOfSightManager)
            })
            {
                // Each listed type becomes a component of [Managers]; later builders reach them
                // through Find("[Managers]"), for example the UIManager whose button sound the
                // awards read.
                _builder.Add(goManagers, type);
            }
            DamageConstants damageConstants = goManagers.GetComponent<ELLEDEX.GameConstants.GameConstants>().DamageConstants;
            // One icon per DamageType name, in the enum's declared order, each an empty sprite
            // named after its type.
            SceneBuilder.Set(damageConstants, "m_arDamageTypeIcons", Array.ConvertAll(Enum.GetNames(typeof(EntityDataEnums.DamageType)), _strType => new Sprite { name = _strType + "Icon" }));
            ((Sprite)SceneBuilder.Get(damageConstants, "m_healthSprite")).name = "HealthIcon";
            // The runner is created only when no instance exists, so a runner that is already
            // present is kept and not duplicated.
            if (Coroutiner.Instance == null)
            {
                _builder.Create<Coroutiner>("[Coroutiner]", null);
            }
            _builder.Create<DaytimeManager>("Lighting", null);
            _builder.Create("LoadingScreen", null, typeof(Canvas), typeof(LoadingScreen));

            _builder.SetCollectionSize(typeof(EntityAndProgressionConditionList), "m_liEntityConditions", 0);
            _builder.SetCollectionSize(typeof(EntityAndProgressionConditionList), "m_liProgressionConditions", 0);
            _builder.SetCollectionSize(typeof(EntityDataSheet), "m_liEntityTags", 0);
            // The HUD is built first: the interaction UI is parented under its transform here, and
            // BuildSmartphoneHUD receives it further down.
            IngameHUD ingameHUD = BuildIngameHUD(_builder);
            BuildInteractionUI(_builder, ingameHUD.transform, goManagers.GetComponent<EntityPossessionManager>());
            // The pause menu must exist before BuildDevTools, which finds it by the name "PauseUI"
            // and places its Settings button before "BackToMainMenuButton".
            PauseUI pauseUI = BuildPauseUI(_builder);
            BuildSmartphoneUI(_builder);
            BuildMap(_builder, goManagers.GetComponent<ELLEDEX.GameConstants.GameConstants>());
            BuildCollection(_builder);
            BuildPursuits(_builder);
            BuildAwards(_builder);
            BuildRuneTray(_builder);
            BuildUnlocks(_builder);
            BuildTestScreens(_builder);
            BuildStory(_builder);
            BuildShop(_builder);
            BuildRunEnd(_builder);
            BuildDevTools(_builder);
            // BuildDungeon reads m_floorDataCollection, which only BuildDevTools assigns, so it
            // must stay after BuildDevTools; otherwise the floor lookup would dereference null.
            BuildDungeon(_builder);
            BuildGenerationTest(_builder);
            BuildSmartphoneHUD(_builder, ingameHUD);
            BuildSmartTooltipUI(_builder);
            BuildInfoPopups(_builder);

            _builder.Create<BuildInfoDisplay>("BuildInfoDisplay", null);
            m_tWorld = _builder.Create("World", null).transform;

            _builder.SetCollectionSize(typeof(CoreSceneInitializer), "m_arInitializables", 0);
            CoreSceneInitializer initializer = _builder.Create<CoreSceneInitializer>("[CoreSceneInitializer]", null);
            // Only the HUD and the pause menu are handed to the initializer, in that order.
            SceneBuilder.Set(initializer, "m_arInitializables", new MonoBehaviour[] { ingameHUD, pauseUI });
        }

        /// <summary>
        /// The HUD canvases by flag; a flag without a canvas script of its own gets a plain IngameHUDCanvas.
        /// </summary>
        private static readonly (string, IngameHUDCanvasFlags, Type)[] s_arHudCanvases =
        {
            ("PlayerHUD1", IngameHUDCanvasFlags.PlayerHUD1, typeof(PlayerHUD)),
            ("PlayerHUD2", IngameHUDCanvasFlags.PlayerHUD2, typeof(PlayerHUD)),
            ("MiniMap", IngameHUDCanvasFlags.MiniMap, typeof(MiniMapUI)),
            ("Challenges", IngameHUDCanvasFlags.Challenges, typeof(IngameHUDCanvas)),
            ("Combat", IngameHUDCanvasFlags.Combat, typeof(ScrollingTextUI)),
            ("Interaction", IngameHUDCanvasFlags.Interaction, typeof(InteractionUI)),
            ("PlayerHealth", IngameHUDCanvasFlags.PlayerHealth, typeof(PlayerHealthUI)),
            ("Resources", IngameHUDCanvasFlags.Resources, typeof(PlayerResourceUI)),
            ("StoryObjectives", IngameHUDCanvasFlags.StoryObjectives, typeof(ELLEDEX.UI.Ingame.StoryObjectives.StoryObjectiveUI)),
            ("EntityHealth", IngameHUDCanvasFlags.EntityHealth, typeof(EntityHealthUI)),
            ("CastBars", IngameHUDCanvasFlags.Combat, typeof(EntityCastBarUI)),
            ("Keywords", IngameHUDCanvasFlags.Combat, typeof(EntityKeywordUI)),
            ("OffscreenIndicators", IngameHUDCanvasFlags.None, typeof(OffscreenIndicatorUI)),
        };

        private IngameHUD BuildIngameHUD(SceneBuilder _builder)
        {
            SetPlayerHudSizes(_builder);
            GameObject goHud = _builder.Create("IngameHUD", null, typeof(Canvas));
            // Each entry gets a child object of its own with its script and flag. CastBars and
            // Keywords share the Combat flag, and OffscreenIndicators has None.
            foreach ((string strName, IngameHUDCanvasFlags eFlag, Type type) in s_arHudCanvases)
            {
                GameObject goCanvas = _builder.Create(strName, goHud.transform);
                SceneBuilder.Set(_builder.Add(goCanvas, type), "m_eCanvasFlag", eFlag);
            }
            // Children come back in hierarchy order, so the PlayerHUD1 canvas is built as index 0
            // and PlayerHUD2 as index 1.
            PlayerHUD[] arPlayerHUDs = goHud.GetComponentsInChildren<PlayerHUD>(true);
            for (int i = 0; i < arPlayerHUDs.Length; i++)
            {
                BuildPlayerHUD(_builder, arPlayerHUDs[i], i);
            }
            BuildPlayerResourceUI(goHud.GetComponentInChildren<PlayerResourceUI>(true));
            BuildPlayerManaUI(_builder, goHud.transform);
            BuildEntityCanvases(_builder, goHud.transform);
            PlayerHealthUI playerHealthUI = goHud.GetComponentInChildren<PlayerHealthUI>(true);
            // Player ids here are zero-based, so the second health display is given id 1.
            SceneBuilder.Set(SceneBuilder.Get(playerHealthUI, "m_healthDisplayP2"), "m_iPlayerId", 1);

            DungeonSeedDisplay seedDisplay = _builder.Create<DungeonSeedDisplay>("DungeonSeedDisplay", goHud.transform);
            SceneBuilder.Set(seedDisplay, "m_bPrependSeedText", true);

            _builder.SetCollectionSize(typeof(IngameHUD), "m_arCanvases", 0);
            // IngameHUD is added only after every canvas exists. Its private
            // EditorCacheChildCanvases is then invoked through reflection so that it collects
            // those child canvases. If that method were renamed, GetMethod would return null and
            // Invoke would throw.
            IngameHUD ingameHUD = (IngameHUD)_builder.Add(goHud, typeof(IngameHUD));
            typeof(IngameHUD).GetMethod("EditorCacheChildCanvases", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ingameHUD, null);
            return ingameHUD;
        }

        private PauseUI BuildPauseUI(SceneBuilder _builder)
        {
            _builder.SetCollectionSize(typeof(PauseUI), "m_arCursorCounterMovements", 1);
            PauseUI pauseUI = _builder.Create<PauseUI>("PauseUI", null);
            SceneBuilder.Set(pauseUI, "m_iTogglePauseAction", RewiredConsts.Actions.TogglePause);

            Transform tButtons = ((CanvasGroup)SceneBuilder.Get(pauseUI, "m_canvasGroupPauseButtons")).transform;
            tButtons.gameObject.name = "PauseButtons";
            AddButton(_builder, tButtons, "ContinueButton", "Continue", pauseUI.OnContinue);
            HowToPlayScreen howToPlayScreen = (HowToPlayScreen)SceneBuilder.Get(pauseUI, "m_howToPlayScreen");
            _builder.Create<TextMeshProUGUI>("Text", howToPlayScreen.transform).text = "Move, cast spells, possess your foes.";
            AddButton(_builder, tButtons, "HowToPlayButton", "How to play", () => pauseUI.ShowSubMenu(howToPlayScreen));
            SaveButton saveButton = _builder.Create<SaveButton>("SaveButton", tButtons);
            // This overload puts the Button and its label on the SaveButton's own object instead
            // of creating a new child.
            AddButton(_builder, saveButton.gameObject, "Save", saveButton.SaveGameState);
            // These buttons already exist as pause-menu fields; passing tButtons reparents each of
            // them into the button row after Save.
            AddButton(_builder, (GameObject)SceneBuilder.Get(pauseUI, "m_goAbandonRunButton"), "Abandon run", pauseUI.AbandonRun, tButtons);
            AddButton(_builder, (GameObject)SceneBuilder.Get(pauseUI, "m_goAbortDuelButton"), "Abort duel", pauseUI.AbortArenaDuel, tButtons);
            AddButton(_builder, (GameObject)SceneBuilder.Get(pauseUI, "m_goLeaveCoopModeButton"), "Leave coop", pauseUI.LeaveCoopMode, tButtons);
            ((GameObject)SceneBuilder.Get(pauseUI, "m_goButtonSpacingLeft")).transform.SetParent(tButtons, false);
            // Sibling order follows creation order. If the row held nothing else, "Back to main
            // menu" would be at index 7; BuildDevTools later gives the new Settings button that
            // index, which pushes this button to 8.
            AddButton(_builder, tButtons, "BackToMainMenuButton", "Back to main menu", pauseUI.OnBackToMainMenu);

            Transform tOptions = _builder.Create("Options", pauseUI.transform).transform;
            _builder.Create<ShowIngameUiToggle>("ShowIngameUiToggle", tOptions);
            MuteMusicToggle muteMusicToggle = _builder.Create<MuteMusicToggle>("MuteMusicToggle", tOptions);
            // The mute toggle's mixer is given a single exposed parameter, "BGM_Volume".
            SceneBuilder.Set(SceneBuilder.Get(muteMusicToggle, "m_audioMixer"), "m_arExposedParameters", new[] { "BGM_Volume" });
            _builder.Create<DisableCollectibleLossToggle>("DisableCollectibleLossToggle", tOptions);
            _builder.Create<HUDOptionsToggles>("HUDOptionsToggles", tOptions);
            _builder.Create<TargetingIndicatorToggle>("TargetingIndicatorToggle", tOptions);
            _builder.Create<ShowSeedValue>("SeedValue", pauseUI.transform);
            return pauseUI;
        }

        /// <summary>
        /// A button with a label whose onClick calls _onClick, as wired in the scene.
        /// </summary>
        private static void AddButton(SceneBuilder _builder, Transform _tParent, string _strName, string _strLabel, UnityAction _onClick)
        {
            // Creates a new child object under _tParent, then delegates to the overload that wires
            // an existing object.
            AddButton(_builder, _builder.Create(_strName, _tParent), _strLabel, _onClick);
        }

        private static void AddButton(SceneBuilder _builder, GameObject _goButton, string _strLabel, UnityAction _onClick, Transform _tParent = null)
        {
            if (_tParent != null)
            {
                // worldPositionStays is false, so the object keeps its local position and scale
                // under the new parent.
                _goButton.transform.SetParent(_tParent, false);
            }
            ((Button)_builder.Add(_goButton, typeof(Button))).onClick.AddListener(_onClick);
            _builder.Create<TextMeshProUGUI>("Label", _goButton.transform).text = _strLabel;
        }
    }
}
