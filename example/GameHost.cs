/*
 * Runs the in-game scene from code and drives it through text commands. The constructor hooks
 * Unity's log, sets the save folder, fills m_dictCommands and loads the scene, in that order.
 * Execute splits a line into words, looks up the first word and calls its action with all the
 * words. Any CommandException becomes an "error:" line on m_writer. World commands act and then
 * advance one frame of c_fFrameTime, and Show prints the active object tree as it would be drawn.
 * m_builder and m_tWorld are shared with the other partial files, which build the scene and create
 * entities.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using ELLEDEX.DialogueSystem;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.Hub;
using ELLEDEX.PlayerProgression;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.Entities.Effects.EffectGroup;
using ELLEDEX.Entities.SubComponents;
using ELLEDEX.EntityAbilities;
using ELLEDEX.Interactables;
using ELLEDEX.Loca;
using ELLEDEX.GameState;
using ELLEDEX.UI.Ingame;
using ELLEDEX.World.Story;
using LB_Utility.Unity;
using LB_Utility.Unity.EventManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The in-game scene with Unity's part done in code: builds the scene, runs the game's initialisation and the
    /// player loop, and carries out commands, one a line.
    /// </summary>
    public sealed partial class GameHost : IDisposable
    {
        /// <summary>
        /// One frame is 1/30 s. For example, "wait 0.05" gives 0.05 / 0.0333 = 1.5, rounded up to 2
        /// frames.
        /// </summary>
        public const float c_fFrameTime = 1f / 30f;

        /// <summary>
        /// Receives the echoed commands, the error lines and Show's output.
        /// </summary>
        private readonly TextWriter m_writer;
        /// <summary>
        /// Maps a command's first word to its action. The action receives every word, with word 0
        /// being the command name.
        /// </summary>
        private readonly Dictionary<string, Action<string[]>> m_dictCommands = new Dictionary<string, Action<string[]>>();
        private readonly List<string> m_liLoggedErrors = new List<string>();
        /// <summary>
        /// Replaced on every LoadScene and kept so Spawn can add objects after the scene is built.
        /// </summary>
        private SceneBuilder m_builder;
        private Transform m_tWorld;

        /// <summary>
        /// Starts the in-game scene; the player's files are kept in _strSaveFolder (Application.persistentDataPath).
        /// </summary>
        public GameHost(TextWriter _writer, string _strSaveFolder)
        {
            m_writer = _writer;
            // The log is hooked before the scene is loaded, so errors logged while building are
            // collected too.
            Application.logMessageReceived += OnLogMessageReceived;
            Engine.SetPersistentDataPath(_strSaveFolder);
            // Commands are registered before loading; none of them runs until Execute is called.
            RegisterCommands();
            LoadScene();
        }

        /// <summary>
        /// Loads the in-game scene anew, as when the game is started from the main menu.
        /// </summary>
        private void LoadScene()
        {
            // Any previous scene is unloaded first. This lets newgame call LoadScene again on a
            // live scene.
            Engine.UnloadScene();
            Engine.BeginLoad();
            try
            {
                // A fresh builder is made for each load, so nothing is carried over from the
                // previous scene.
                m_builder = new SceneBuilder();
                BuildScene(m_builder);
            }
            finally
            {
                // EndLoad runs even when BuildScene throws, so the load is always closed.
                Engine.EndLoad();
            }
            // One frame runs after loading so the new scene has been stepped before the first
            // command.
            Engine.Frame(c_fFrameTime);
        }

        /// <summary>
        /// Errors and exceptions that the game logged.
        /// </summary>
        public IReadOnlyList<string> liLoggedErrors
        {
            get { return m_liLoggedErrors; }
        }

        public void Dispose()
        {
            // The engine quits before the log handler is removed, so errors logged while quitting
            // are still recorded.
            Engine.Quit();
            Application.logMessageReceived -= OnLogMessageReceived;
        }

        private void OnLogMessageReceived(string _strCondition, string _strStackTrace, LogType _eType)
        {
            // Warnings and ordinary logs are ignored. Only the message is kept, not the stack
            // trace.
            if (_eType == LogType.Error || _eType == LogType.Exception)
            {
                m_liLoggedErrors.Add(_strCondition);
            }
        }

        #region Commands

        public void Run(TextReader _reader)
        {
            string strLine;
            // Reads until the reader returns null at its end.
            while ((strLine = _reader.ReadLine()) != null)
            {
                Execute(strLine);
            }
        }

        /// <summary>
        /// Carries out one command line; a bad command prints why and changes nothing else.
        /// </summary>
        public void Execute(string _strLine)
        {
            string strLine = _strLine.Trim();
            // Blank lines and lines starting with # are skipped without being echoed.
            if (strLine.Length == 0 || strLine.StartsWith("#"))
            {
                return;
            }
            m_writer.WriteLine("> " + strLine);
            // A null separator splits on whitespace. The line is non-empty after trimming, so word
            // 0 always exists.
            string[] arWords = strLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Names are matched case-sensitively by the dictionary's default comparer, so "Show"
            // is unknown.
            if (!m_dictCommands.TryGetValue(arWords[0], out Action<string[]> command))
            {
                m_writer.WriteLine("error: unknown command '" + arWords[0] + "'");
                return;
            }
            try
            {
                // Only CommandException is caught here; any other exception goes up to the caller.
                command(arWords);
            }
            catch (CommandException exception)
            {
                m_writer.WriteLine("error: " + exception.Message);
            }
        }

        /// <summary>
        /// Marks an error in the command itself, which Execute prints instead of rethrowing.
        /// </summary>
        private sealed class CommandException : Exception
        {
            public CommandException(string _strMessage) : base(_strMessage)
            {
            }
        }

        private void RegisterCommands()
        {
            m_dictCommands["frames"] = _ar => RunFrames(iArg(_ar, 1));
            // "wait SECONDS" becomes a frame count rounded up, so any positive wait runs at least
            // one frame.
            m_dictCommands["wait"] = _ar => RunFrames((int)Math.Ceiling(fArg(_ar, 1) / c_fFrameTime));
            m_dictCommands["show"] = _ar => m_writer.Write(Show(_ar.Length > 1 ? _ar[1] : null));
            m_dictCommands["click"] = _ar => World(() => Click(Find(strArg(_ar, 1))));
            // toggle shares click's delegate, and Click flips a Toggle itself.
            m_dictCommands["toggle"] = m_dictCommands["click"];
            // "press ACTION [PLAYER]" holds for one frame and releases for one, so it takes two
            // frames in all.
            m_dictCommands["press"] = _ar => Press(iActionArg(_ar, 1), iPlayerArg(_ar, 2), 1);
            // For hold, the seconds come before the player, so the player is word 3.
            m_dictCommands["hold"] = _ar => Press(iActionArg(_ar, 1), iPlayerArg(_ar, 3), (int)Math.Ceiling(fArg(_ar, 2) / c_fFrameTime));
            // keydown leaves the button held until a matching keyup, across any frames run in
            // between.
            m_dictCommands["keydown"] = _ar => World(() => Rewired.ReInput.players.GetPlayer(iPlayerArg(_ar, 2)).SetButton(iActionArg(_ar, 1), true));
            m_dictCommands["keyup"] = _ar => World(() => Rewired.ReInput.players.GetPlayer(iPlayerArg(_ar, 2)).SetButton(iActionArg(_ar, 1), false));
            // Only "newgame story" turns the story on; any other second word or none starts
            // without it.
            m_dictCommands["newgame"] = _ar => NewGame(_ar.Length > 1 && _ar[1] == "story");
            m_dictCommands["state"] = _ar => World(() => GameStateManager.SetGameState(eArg<GameStateManager.GameState>(_ar, 1)));
            m_dictCommands["coop"] = _ar => World(() => GameStateManager.SetCoopMode(bOnOff(_ar, 1)));
            m_dictCommands["dialogue"] = _ar => World(() => DialogueHandler.SetIsInDialogue(bOnOff(_ar, 1)));
            m_dictCommands["tutorial"] = _ar => World(() => Tutorial(strArg(_ar, 1)));
            // A word other than add or remove throws inside the switch, before any event is
            // triggered.
            m_dictCommands["hudblocker"] = _ar => World(() => UnityEventManager<GeneralGameEvent>.Instance.TriggerEvent(new IngameHudVisibilityBlockerEvent(strArg(_ar, 1) switch
            {
                "add" => true,
                "remove" => false,
                _ => throw new CommandException("hudblocker takes add or remove")
            })));
            m_dictCommands["story"] = _ar => World(() => Story(_ar));
            // "spawn NAME HEALTH MAXHEALTH [SHIELD]". The shield is 0 when left out.
            m_dictCommands["spawn"] = _ar => World(() => Spawn(strArg(_ar, 1), fArg(_ar, 2), fArg(_ar, 3), _ar.Length > 4 ? fArg(_ar, 4) : 0f));
            m_dictCommands["possess"] = _ar => World(() => Player(_ar, 2).PossessEntity(FindEntity(strArg(_ar, 1))));
            // The damage type is matched ignoring case and is Physical when not given.
            m_dictCommands["damage"] = _ar => World(() => FindEntity(strArg(_ar, 1)).SubComponent<EntityHealth>().TakeDamage(fArg(_ar, 2),
                _ar.Length > 3 ? eArg<EntityDataEnums.DamageType>(_ar, 3) : EntityDataEnums.DamageType.Physical));
            m_dictCommands["heal"] = _ar => World(() => FindEntity(strArg(_ar, 1)).SubComponent<EntityHealth>().Heal(fArg(_ar, 2)));
            m_dictCommands["shield"] = _ar => World(() => FindEntity(strArg(_ar, 1)).SubComponent<EntityHealth>().AddShield(fArg(_ar, 2)));
            m_dictCommands["arena"] = _ar => World(() =>
            {
                if (bOnOff(_ar, 1))
                {
                    ArenaManager.Instance.StartEncounter();
                }
                else
                {
                    ArenaManager.Instance.AbortEncounter();
                }
            });
            m_dictCommands["seed"] = _ar => World(() => DungeonGenerationManager.GenerateDungeon(strArg(_ar, 1)));
            m_dictCommands["milestone"] = _ar => World(() => ProgressionSaveData.bUnlockProgressionMilestone(Item<ProgressionMilestoneBase_SO>(strArg(_ar, 1))));
            // Each partial file adds its own commands. A later registration under the same key
            // replaces an earlier one.
            RegisterSmartphoneCommands();
            RegisterPlayerHudCommands();
            RegisterEntityCommands();
            RegisterInteractionCommands();
            RegisterMapCommands();
            RegisterPursuitsCommands();
            RegisterRuneTrayCommands();
            RegisterUnlocksCommands();
            RegisterTestScreensCommands();
            RegisterStoryCommands();
            RegisterShopCommands();
            RegisterRunEndCommands();
            RegisterDevToolsCommands();
            RegisterDungeonCommands();
            RegisterGenerationTestCommands();
            // maxhealth is registered last, so it replaces any earlier command of that name.
            m_dictCommands["maxhealth"] = _ar => World(() => FindEntity(strArg(_ar, 1)).SubComponent<EntityHealth>().SetMaxHealth(fArg(_ar, 2)));
        }

        private static void RunFrames(int _iFrames)
        {
            // A count of 0 runs no frame.
            for (int i = 0; i < _iFrames; i++)
            {
                Engine.Frame(c_fFrameTime);
            }
        }

        /// <summary>
        /// A command of the world happens during a frame, which then runs to its end.
        /// </summary>
        private static void World(Action _action)
        {
            // If the action throws, the frame is not run and the exception goes on to Execute.
            _action();
            Engine.Frame(c_fFrameTime);
        }

        /// <summary>
        /// Holds the button of an action for some frames and lets it go for a frame.
        /// </summary>
        private static void Press(int _iActionId, int _iPlayer, int _iFrames)
        {
            Rewired.Player player = Rewired.ReInput.players.GetPlayer(_iPlayer);
            player.SetButton(_iActionId, true);
            RunFrames(_iFrames);
            player.SetButton(_iActionId, false);
            // A release frame is run so the game sees the button go up before the next command.
            RunFrames(1);
        }

        /// <summary>
        /// Clicks a Button or Toggle as the pointer would: it must be seen, reached by a raycaster and interactable.
        /// </summary>
        private static void Click(GameObject _go)
        {
            Selectable selectable = _go.GetComponent<Selectable>();
            // The checks fail in order: no Selectable, inactive or disabled, not interactable, or
            // not reachable by a pointer.
            if (selectable == null || !selectable.isActiveAndEnabled || !selectable.IsInteractable() || !bReachedByPointer(_go))
            {
                throw new CommandException("nothing at " + _go.name + " that can be clicked");
            }
            if (selectable is Toggle toggle)
            {
                // Setting isOn flips the toggle as a click would, which raises its onValueChanged.
                toggle.isOn = !toggle.isOn;
            }
            else if (selectable is Button button)
            {
                button.onClick.Invoke();
            }
        }

        /// <summary>
        /// Walks from the object up to the root. Any disabled Canvas, or any CanvasGroup with alpha
        /// 0 or blocksRaycasts off, blocks the click. There must also be an enabled
        /// GraphicRaycaster on the object or one of its ancestors.
        /// </summary>
        private static bool bReachedByPointer(GameObject _go)
        {
            bool bRaycaster = false;
            if (!_go.activeInHierarchy)
            {
                return false;
            }
            for (Transform t = _go.transform; t != null; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                CanvasGroup canvasGroup = t.GetComponent<CanvasGroup>();
                if ((canvas != null && !canvas.enabled) || (canvasGroup != null && (canvasGroup.alpha <= 0f || !canvasGroup.blocksRaycasts)))
                {
                    return false;
                }
                GraphicRaycaster raycaster = t.GetComponent<GraphicRaycaster>();
                // A raycaster above a blocking level never counts, because the blocking level
                // returns before the walk gets there.
                bRaycaster |= raycaster != null && raycaster.enabled;
            }
            return bRaycaster;
        }

        /// <summary>
        /// The main menu starts the game anew (with the story or not): the in-game scene is loaded again.
        /// </summary>
        private void NewGame(bool _bStory)
        {
            // These flags are set before LoadScene, so the new scene is built with them.
            GameStateManager.bGameStartedInMenu = true;
            GameStateManager.bStoryEnabled = _bStory;
            GameStateManager.SetGameState(GameStateManager.GameState.PlayingCampaign);
            LoadScene();
        }

        /// <summary>
        /// on and off share one call; anything else gives the list of valid steps.
        /// </summary>
        private static void Tutorial(string _strStep)
        {
            switch (_strStep)
            {
                case "on":
                case "off":
                    TutorialHandler.SetTutorialState(_strStep == "on");
                    break;
                case "firstspell":
                    TutorialHandler.AcquireFirstSpell();
                    break;
                case "exitroom":
                    TutorialHandler.EnterTutorialExitRoom();
                    break;
                default:
                    throw new CommandException("tutorial takes on, off, firstspell or exitroom");
            }
        }

        private static void Story(string[] _arWords)
        {
            // "story off" clears the active sequence.
            if (strArg(_arWords, 1) == "off")
            {
                StoryStateHandler.SetActiveStorySequence(null);
                return;
            }
            // A new sequence asset named after the argument is made here, not the one BuildStory
            // set up. Its objectives stay empty.
            StorySequence_SO storySequenceSO = ScriptableObject.CreateInstance<StorySequence_SO>();
            storySequenceSO.name = _arWords[1];
            // Player resources are shown only when the third word is "resources".
            SceneBuilder.Set(storySequenceSO, "m_bShowPlayerResources", _arWords.Length > 2 && _arWords[2] == "resources");
            StoryStateHandler.SetActiveStorySequence(storySequenceSO);
        }

        /// <summary>
        /// An entity comes into the world at its origin, as a prefab would be instantiated; _configure sets what its
        /// kind of prefab holds before it wakes.
        /// </summary>
        private Entity Spawn(string _strName, float _fHealth, float _fMaxHealth, float _fShield, Action<GameObject> _configure = null)
        {
            // Names must be unique under the world, because FindEntity returns the first child
            // with that name.
            if (m_tWorld.Find(_strName) != null)
            {
                throw new CommandException("an entity named " + _strName + " is already there");
            }
            // Everything, including _configure, runs between BeginLoad and EndLoad. This matches
            // the summary's "before it wakes".
            Engine.BeginLoad();
            try
            {
                GameObject goEntity = m_builder.Create(_strName, m_tWorld, typeof(Entity));
                EntityHealth entityHealth = (EntityHealth)m_builder.Add(goEntity, typeof(EntityHealth));
                m_builder.Add(goEntity, typeof(EntityAbilityResource));
                m_builder.Add(goEntity, typeof(EntityAbilityHandler));
                m_builder.Add(goEntity, typeof(EntityEffectGroupHandler));
                // The interaction component is linked to the FirstInteractionMilestone asset.
                SceneBuilder.Set(m_builder.Add(goEntity, typeof(EntityInteractionComponent)), "m_firstInteractionMilestoneSO", Item<ProgressionMilestoneBase_SO>("FirstInteractionMilestone"));
                // Maximum, start and shield health come straight from the spawn arguments, e.g.
                // "spawn Rat 5 10" starts at 5 of 10.
                SceneBuilder.Set(entityHealth, "m_fMaxHealth", _fMaxHealth);
                SceneBuilder.Set(entityHealth, "m_fStartHealth", _fHealth);
                SceneBuilder.Set(entityHealth, "m_fStartShieldHealth", _fShield);
                // The display data is reached through the data sheet's UI display reference and
                // its m_Asset field.
                UIDisplayDataContainer_SO displayData = (UIDisplayDataContainer_SO)SceneBuilder.Get(SceneBuilder.Get(SceneBuilder.Get(goEntity.GetComponent<Entity>(), "m_dataSheet"), "m_uiDisplayDataRef"), "m_Asset");
                SceneBuilder.Set(displayData, "m_name", new CustomLocalizedString(_strName));
                // The icon is renamed so Show's image lines name the entity, e.g. "RatIcon".
                displayData.Icon.name = _strName + "Icon";
                m_builder.Create("GroundMarker", goEntity.transform, typeof(PlayerGroundMarker));
                m_builder.Create("TargetingTrigger", goEntity.transform, typeof(PlayerTargetingTrigger));
                _configure?.Invoke(goEntity);
                return goEntity.GetComponent<Entity>();
            }
            finally
            {
                Engine.EndLoad();
            }
        }

        #endregion

        #region Arguments and lookups

        private static string strArg(string[] _arWords, int _iIndex)
        {
            // A missing word gives "NAME needs more arguments", where NAME is the command word.
            if (_arWords.Length <= _iIndex)
            {
                throw new CommandException(_arWords[0] + " needs more arguments");
            }
            return _arWords[_iIndex];
        }

        private static float fArg(string[] _arWords, int _iIndex)
        {
            // Uses the invariant culture, so "1.5" parses in any locale and "1,5" is rejected.
            if (!float.TryParse(strArg(_arWords, _iIndex), NumberStyles.Float, CultureInfo.InvariantCulture, out float fValue))
            {
                throw new CommandException("'" + _arWords[_iIndex] + "' is not a number");
            }
            return fValue;
        }

        private static int iArg(string[] _arWords, int _iIndex)
        {
            // Negative numbers are rejected too, e.g. "-3" is not a count.
            if (!int.TryParse(strArg(_arWords, _iIndex), NumberStyles.Integer, CultureInfo.InvariantCulture, out int iValue) || iValue < 0)
            {
                throw new CommandException("'" + _arWords[_iIndex] + "' is not a count");
            }
            return iValue;
        }

        /// <summary>
        /// An action by its name in RewiredConsts.Actions.
        /// </summary>
        private static int iActionArg(string[] _arWords, int _iIndex)
        {
            // The lookup ignores case, so "uisubmit" finds UISubmit.
            FieldInfo field = typeof(RewiredConsts.Actions).GetField(strArg(_arWords, _iIndex), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (field == null)
            {
                throw new CommandException("'" + _arWords[_iIndex] + "' is not an action");
            }
            return (int)field.GetValue(null);
        }

        /// <summary>
        /// Player 1 or 2 (default 1) as the game's zero-based player index.
        /// </summary>
        private static int iPlayerArg(string[] _arWords, int _iIndex)
        {
            // A missing player argument means player 1. Only 1 and 2 are allowed, and they return
            // 0 and 1.
            int iPlayer = _arWords.Length > _iIndex ? iArg(_arWords, _iIndex) : 1;
            if (iPlayer != 1 && iPlayer != 2)
            {
                throw new CommandException("player is 1 or 2");
            }
            return iPlayer - 1;
        }

        private static bool bOnOff(string[] _arWords, int _iIndex)
        {
            return strArg(_arWords, _iIndex) switch
            {
                "on" => true,
                "off" => false,
                _ => throw new CommandException(_arWords[0] + " takes on or off")
            };
        }

        private static T eArg<T>(string[] _arWords, int _iIndex) where T : struct, Enum
        {
            // The enum name is matched ignoring case. The error lists every name of the enum.
            if (!Enum.TryParse(strArg(_arWords, _iIndex), true, out T eValue))
            {
                throw new CommandException("'" + _arWords[_iIndex] + "' is not one of " + string.Join(", ", Enum.GetNames(typeof(T))));
            }
            return eValue;
        }

        private Entity FindEntity(string _strName)
        {
            // Transform.Find with a plain name searches only direct children of the world.
            Transform tEntity = m_tWorld.Find(_strName);
            Entity entity = tEntity == null ? null : tEntity.GetComponent<Entity>();
            if (entity == null)
            {
                throw new CommandException("no entity named " + _strName);
            }
            return entity;
        }

        /// <summary>
        /// The object at a path of names from a root of the scene, e.g. IngameHUD/PlayerHealth; a name NAME[N] that no
        /// object has is the Nth (from 0) of the objects named NAME there.
        /// </summary>
        public static GameObject Find(string _strPath)
        {
            // Matching starts at the scene roots; each path segment then searches the children of
            // the previous match.
            IEnumerable<Transform> siblings = Array.ConvertAll(Engine.GetRootGameObjects(), _go => _go.transform);
            Transform found = null;
            foreach (string strName in _strPath.Split('/'))
            {
                Match match = Regex.Match(strName, @"^(.+)\[(\d+)\]$");
                // An exact name wins first. Otherwise "Tabs[1]" means the second object named Tabs
                // at that level.
                found = siblings.FirstOrDefault(_t => _t.name == strName)
                    ?? (match.Success ? siblings.Where(_t => _t.name == match.Groups[1].Value).ElementAtOrDefault(int.Parse(match.Groups[2].Value)) : null);
                if (found == null)
                {
                    throw new CommandException("nothing at " + _strPath);
                }
                // The next segment searches the children of the object just found.
                siblings = found.Cast<Transform>();
            }
            return found.gameObject;
        }

        #endregion

        #region Show

        /// <summary>
        /// The active objects below a path (or the whole scene) as they would be seen: one line an object with its path
        /// and what it shows. Below a disabled Canvas nothing is drawn, so nothing is listed.
        /// </summary>
        public string Show(string _strPath = null)
        {
            StringBuilder builder = new StringBuilder();
            if (_strPath == null)
            {
                // Without a path, every root is listed by its own name.
                foreach (GameObject goRoot in Engine.GetRootGameObjects())
                {
                    ShowObject(goRoot, goRoot.name, builder);
                }
            }
            else
            {
                ShowObject(Find(_strPath), _strPath, builder);
                // Nothing was written only when the object is inactive in the hierarchy.
                if (builder.Length == 0)
                {
                    builder.AppendLine(_strPath + " (not shown)");
                }
            }
            return builder.ToString();
        }

        private static void ShowObject(GameObject _go, string _strPath, StringBuilder _builder)
        {
            // An inactive object is not listed, and neither are its children.
            if (!_go.activeInHierarchy)
            {
                return;
            }
            List<string> liParts = new List<string>();
            bool bDrawn = true;
            // Components are checked in order, and each adds at most one part through the first
            // case it matches.
            foreach (Component component in _go.GetComponents<Component>())
            {
                switch (component)
                {
                    case Canvas canvas:
                        liParts.Add(canvas.enabled ? "canvas on" : "canvas off");
                        // A disabled Canvas hides the children, but the object's own line is still
                        // printed.
                        bDrawn = canvas.enabled;
                        break;
                    case CanvasGroup canvasGroup:
                        liParts.Add("alpha " + canvasGroup.alpha.ToString("0.##", CultureInfo.InvariantCulture));
                        bDrawn &= canvasGroup.alpha > 0f;
                        break;
                    case Button button:
                        liParts.Add(button.IsInteractable() ? "button" : "button, not interactable");
                        break;
                    case TMP_Text text:
                        // "typed N" appears while a text is only partly revealed, e.g. "typed 5"
                        // for 5 of 12 characters.
                        liParts.Add("text \"" + text.text + "\"" + (text.maxVisibleCharacters < text.text.Length ? " typed " + text.maxVisibleCharacters : ""));
                        break;
                    case Image image:
                        liParts.Add("image " + (image.sprite == null ? "no sprite" : image.sprite.name) + " " + image.color + " fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture)
                            + (image.canvasRenderer.GetAlpha() == 1f ? "" : " alpha " + image.canvasRenderer.GetAlpha().ToString("0.##", CultureInfo.InvariantCulture)));
                        break;
                    case UnityEngine.UI.Extensions.UICircle circle:
                        liParts.Add("circle arc " + ((float)SceneBuilder.Get(circle, "m_arc")).ToString("0.##", CultureInfo.InvariantCulture) + " progress "
                            + ((float)SceneBuilder.Get(circle, "m_progress")).ToString("0.##", CultureInfo.InvariantCulture) + " " + circle.ProgressColor);
                        break;
                    case Toggle toggle:
                        liParts.Add(toggle.isOn ? "toggle on" : "toggle off");
                        break;
                    case RectTransform rectTransform:
                        // A position is shown only when it is not at 0, 0.
                        if (rectTransform.anchoredPosition.x != 0f || rectTransform.anchoredPosition.y != 0f)
                        {
                            liParts.Add("at " + rectTransform.anchoredPosition.x.ToString("0.#", CultureInfo.InvariantCulture) + ", " + rectTransform.anchoredPosition.y.ToString("0.#", CultureInfo.InvariantCulture));
                        }
                        // Only the x scale is checked and printed.
                        if (rectTransform.localScale.x != 1f)
                        {
                            liParts.Add("scale " + rectTransform.localScale.x.ToString("0.##", CultureInfo.InvariantCulture));
                        }
                        // A size is shown only for point anchors, where min equals max, and only
                        // when it is not 100 x 100.
                        if (rectTransform.anchorMin.x == rectTransform.anchorMax.x && rectTransform.anchorMin.y == rectTransform.anchorMax.y
                            && (rectTransform.sizeDelta.x != 100f || rectTransform.sizeDelta.y != 100f))
                        {
                            liParts.Add("size " + rectTransform.sizeDelta.x.ToString("0.#", CultureInfo.InvariantCulture) + " x " + rectTransform.sizeDelta.y.ToString("0.#", CultureInfo.InvariantCulture));
                        }
                        break;
                    // An Animation is listed only while it is playing.
                    case Animation animation when animation.isPlaying:
                        liParts.Add("animation playing");
                        break;
                }
            }
            _builder.Append(_strPath);
            if (liParts.Count > 0)
            {
                _builder.Append(" [").Append(string.Join("; ", liParts)).Append(']');
            }
            _builder.AppendLine();
            // Children are skipped when a Canvas or a zero alpha stops this object from being
            // drawn.
            if (!bDrawn)
            {
                return;
            }
            foreach (Transform child in _go.transform)
            {
                ShowObject(child.gameObject, _strPath + "/" + child.name, _builder);
            }
        }

        #endregion
    }
}
