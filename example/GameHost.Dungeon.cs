using System;
using System.Linq;
using ELLEDEX.DungeonSystem;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.PlayerProgression;
using ELLEDEX.SceneManagement;
using ELLEDEX.TaskSystem;
using ELLEDEX.UI.Ingame;
using ELLEDEX.UI.Ingame.Dungeon;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The dungeon's entrance as the scene holds it: the modifier warning it raises (each modifier unlocked by its
    /// milestone), the dungeon selection of the network tests with the game's floors, and the event system that keeps
    /// the selected input field; the commands that enter the dungeon, switch a modifier, open the selection, choose a
    /// dropdown's option and type into an input field.
    /// </summary>
    public sealed partial class GameHost
    {
        /// <summary>
        /// The modifiers of the warning (the final one is on when all are) with what unlocks them.
        /// </summary>
        private static readonly (string, string)[] s_arModifiers =
        {
            ("Variety", "Defeat the Crypt's guardian"), ("Volume", "Defeat the Catacombs' guardian"),
            ("Champion", "Defeat the Sanctum's guardian"), ("Final", "Unlock all three modifiers"),
        };

        /// <summary>
        /// The game's floors: random and forcable layouts, combat and exploration challenges; each floor has its own
        /// lighting scenes (one a daytime).
        /// </summary>
        private static readonly (string, string[], string[], string[], string[])[] s_arFloors =
        {
            ("Crypt", new[] { "Crypt_Hall", "Crypt_Vault" }, new[] { "Crypt_Test" }, new[] { "Untouched", "Swift" }, new[] { "Secrets" }),
            ("Catacombs", new[] { "Catacombs_Ring" }, new[] { "Catacombs_Test" }, new[] { "Untouched" }, new[] { "Relics" }),
            ("Sanctum", new[] { "Sanctum_Nave" }, new string[0], null, null),
        };

        private void BuildDungeon(SceneBuilder _builder)
        {
            _builder.Add(Find("[Managers]"), typeof(RandomSeedManager));
            // The "type" command selects its field through EventSystem.current, which this object
            // provides.
            _builder.Create<EventSystem>("EventSystem", null);
            DungeonDifficultyHandler difficultyHandler = Find("[Managers]").GetComponent<DungeonDifficultyHandler>();
            foreach (DungeonModifier eModifier in Enum.GetValues<DungeonModifier>())
            {
                // The field name is the value lower-cased inside "m_…UnlockMilestone". The item is
                // the value as written plus "ModifierMilestone", the name the "modifier" command
                // reports for a locked one.
                SceneBuilder.Set(difficultyHandler, "m_" + eModifier.ToString().ToLowerInvariant() + "UnlockMilestone", Item<ProgressionMilestoneBase_SO>(eModifier + "ModifierMilestone"));
            }
            // The hub's entrance (scene content) takes the players in with the forced seed, else the rune tray's.
            EnterDungeonGameEvent.s_enterDungeonEvent = (_goInvoker, _goTarget) => DungeonGenerationManager.GenerateDungeon(
                RandomSeedManager.s_bForcingSeed ? RandomSeedManager.Instance.strCurrentVisualSeed : ProgressionSaveData.GetRuneTraySeed());

            // The warning: a display for each modifier with its icon and its state, hovered for its tooltip; its buttons.
            DungeonModifierWarningUI warningUI = _builder.Create<DungeonModifierWarningUI>("DungeonModifierWarningUI", null);
            // The GraphicRaycaster lets the pointer reach the warning's displays and buttons.
            warningUI.gameObject.AddComponent<GraphicRaycaster>();
            SetTexts(warningUI, ("m_activeModifierText", "Active"), ("m_inactiveModifierText", "Inactive"));
            foreach ((string strModifier, string strUnlock) in s_arModifiers)
            {
                // A modifier's name, lower-cased, picks its display: "Final" gives
                // "m_finalModifierDisplay".
                DungeonModifierDisplay display = (DungeonModifierDisplay)SceneBuilder.Get(warningUI, "m_" + strModifier.ToLowerInvariant() + "ModifierDisplay");
                ((Image)SceneBuilder.Get(display, "m_imgIcon")).sprite = new Sprite { name = strModifier + "Icon" };
                SetTexts(display, ("m_modifierName", strModifier), ("m_milestoneDescription", strUnlock));
            }
            AddButton(_builder, warningUI.transform, "BackButton", "Back", warningUI.OnBackButtonClicked);
            AddButton(_builder, warningUI.transform, "ActivateAllButton", "Activate all", warningUI.OnActivateAllButtonClicked);
            AddButton(_builder, warningUI.transform, "StartRunButton", "Start run", warningUI.OnStartRunButtonClicked);

            // The selection: its dropdowns with their captions, the seed's field, the game's floors, its buttons.
            DungeonSelectionUI selectionUI = _builder.Create<DungeonSelectionUI>("DungeonSelectionUI", null);
            selectionUI.gameObject.AddComponent<GraphicRaycaster>();
            foreach (TMP_Dropdown dropdown in selectionUI.GetComponentsInChildren<TMP_Dropdown>(true))
            {
                SceneBuilder.Set(dropdown, "m_CaptionText", _builder.Create<TextMeshProUGUI>("Label", dropdown.transform));
            }
            TMP_InputField seedInput = (TMP_InputField)SceneBuilder.Get(selectionUI, "m_seedInput");
            SceneBuilder.Set(seedInput, "m_TextComponent", _builder.Create<TextMeshProUGUI>("Text", seedInput.transform));
            // The seed can have at most 8 characters.
            SceneBuilder.Set(seedInput, "m_CharacterLimit", 8);
            foreach ((string strFloor, string[] arRandomLayouts, string[] arForcableLayouts, string[] arCombat, string[] arExploration) in s_arFloors)
            {
                // Each name here must be one of s_arBenchmarkFloors, whose floors BuildDevTools
                // made.
                DungeonFloorData floorData = m_floorDataCollection.liDungeonFloorData.Find(_floorData => _floorData.strFloorName == strFloor);
                // Layout lists must not be null, since Array.ConvertAll throws on null. An empty
                // list, like Sanctum's forcable one, gives no scenes.
                SceneBuilder.Set(floorData, "m_arRandomLayoutScenes", Scenes(_builder, arRandomLayouts));
                SceneBuilder.Set(floorData, "m_arForcableLayoutScenes", Scenes(_builder, arForcableLayouts));
                // A null challenge list, as Sanctum has, leaves the floor with a null pool.
                SceneBuilder.Set(floorData.CombatChallenges, "m_challengePool", ChallengePool(arCombat));
                SceneBuilder.Set(floorData.ExplorationChallenges, "m_challengePool", ChallengePool(arExploration));
            }
            SceneBuilder.Set(SceneBuilder.Get(selectionUI, "m_floorDataCollectionReference"), "m_Asset", m_floorDataCollection);
            AddButton(_builder, selectionUI.transform, "LoadButton", "Load", selectionUI.LoadDungeonCoreScene);
            AddButton(_builder, selectionUI.transform, "CloseButton", "Close", selectionUI.HideCanvas);
        }

        /// <summary>
        /// References to scenes, each holding its content (kept under [Prefabs]) and its name.
        /// </summary>
        private static AssetReferenceSceneAsset[] Scenes(SceneBuilder _builder, string[] _arScenes)
        {
            return Array.ConvertAll(_arScenes, _strScene => SceneRef(_strScene, _builder.Create(_strScene, Find("[Prefabs]").transform)));
        }

        private DungeonFloorChallengePool ChallengePool(string[] _arTasks)
        {
            // Null means the floor has no pool at all, while an empty array gives a pool without
            // challenges.
            if (_arTasks == null)
            {
                return null;
            }
            DungeonFloorChallengePool challengePool = ScriptableObject.CreateInstance<DungeonFloorChallengePool>();
            foreach (string strTask in _arTasks)
            {
                DungeonFloorChallengePool.FloorChallenge challenge = new DungeonFloorChallengePool.FloorChallenge();
                SceneBuilder.Set(challenge, "m_task", Item<TaskBase_SO>(strTask));
                challengePool.liFloorChallenges.Add(challenge);
            }
            return challengePool;
        }

        private void RegisterDungeonCommands()
        {
            // The warning comes first. Its confirmation fires the same entrance event as the hub,
            // with no invoker or target.
            m_dictCommands["enterdungeon"] = _ar => World(() => EnterDungeonGameEvent.ShowDungeonModifierWarning(() => EnterDungeonGameEvent.s_enterDungeonEvent(null, null)));
            m_dictCommands["modifier"] = _ar => World(() =>
            {
                DungeonModifier eModifier = eArg<DungeonModifier>(_ar, 1);
                // A locked modifier is refused and its milestone named, rather than switched.
                if (!DungeonDifficultyHandler.Instance.bIsModifierUnlocked(eModifier))
                {
                    throw new CommandException("the " + eModifier + " modifier is locked: its milestone is " + eModifier + "ModifierMilestone");
                }
                DungeonDifficultyHandler.Instance.SetModifierEnabled(eModifier, bOnOff(_ar, 2));
            });
            // Nothing happens while no selection UI has set the opener.
            m_dictCommands["dungeonselection"] = _ar => World(() => DungeonSelectionUI.s_oOpenDungeonSelectionUI?.Invoke(iPlayerArg(_ar, 1)));
            m_dictCommands["choose"] = _ar =>
            {
                TMP_Dropdown dropdown = Reached<TMP_Dropdown>(strArg(_ar, 1));
                int iIndex = iArg(_ar, 2);
                // The error lists each option by index and text, e.g. "0 A, 1 B".
                if (iIndex >= dropdown.options.Count)
                {
                    throw new CommandException("'" + _ar[2] + "' is not one of " + string.Join(", ", dropdown.options.Select((_option, _i) => _i + " " + _option.text)));
                }
                // Assigning the value runs the dropdown's onValueChanged, as a player's choice
                // would.
                World(() => dropdown.value = iIndex);
            };
            m_dictCommands["type"] = _ar =>
            {
                TMP_InputField inputField = Reached<TMP_InputField>(strArg(_ar, 1));
                World(() =>
                {
                    // The field is selected first, so it takes the characters as the focused
                    // field.
                    EventSystem.current.SetSelectedGameObject(inputField.gameObject);
                    inputField.text = "";
                    // The arguments after the path are joined with single spaces, so "type Path ab
                    // cd" enters "ab cd" one character at a time.
                    foreach (char cInput in string.Join(" ", _ar.Skip(2)))
                    {
                        inputField.Append(cInput);
                    }
                    // Deactivating ends editing, as leaving the field would.
                    inputField.DeactivateInputField();
                });
            };
        }

        /// <summary>
        /// The Selectable of type T at the path that the pointer can reach and use.
        /// </summary>
        private static T Reached<T>(string _strPath) where T : Selectable
        {
            T selectable = Find(_strPath).GetComponent<T>();
            // A control counts only if it exists, is active and enabled, is interactable, and the
            // pointer reaches it.
            if (selectable == null || !selectable.isActiveAndEnabled || !selectable.IsInteractable() || !bReachedByPointer(selectable.gameObject))
            {
                throw new CommandException("no " + typeof(T).Name + " to use at " + _strPath);
            }
            return selectable;
        }
    }
}
