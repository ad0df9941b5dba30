using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ELLEDEX.DialogueSystem;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.GameState;
using ELLEDEX.SaveLoad;
using ELLEDEX.UI.Ingame;
using ELLEDEX.UI.Ingame.EntityCastBars;
using ELLEDEX.UI.Ingame.EntityHealthBars;
using ELLEDEX.UI.Ingame.EntityKeywords;
using ELLEDEX.UI.Ingame.ScrollingText;
using ELLEDEX.World.Story;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh start of the in-game scene, driven by the start's commands. The game's static state is set back to a
    /// new game's first, through the game's own calls.
    /// </summary>
    public sealed class Session : IDisposable
    {
        /// <summary>
        /// Collects what the host prints. Run clears it first, so each call returns only its own
        /// lines.
        /// </summary>
        private readonly StringWriter m_writer = new StringWriter();

        public GameHost Host { get; }

        public string strSaveFolder { get; }

        public Session(string _strSaveFolder = null)
        {
            // By default every session gets a folder of its own. Passing an earlier session's
            // folder loads what that session saved.
            strSaveFolder = _strSaveFolder ?? Path.Combine(Path.GetTempPath(), "elledex-tests", Guid.NewGuid().ToString("N"));
            // This goes before the resets below, so that the game calls they make reach no
            // listener left from the previous session.
            ClearStaticEvents();
            SaveLoadManager.RemoveProgressionFromCache();
            GameStateManager.bGameStartedInMenu = false;
            GameStateManager.bStoryEnabled = false;
            DialogueHandler.SetIsInDialogue(false);
            TutorialHandler.SetTutorialState(false);
            StoryStateHandler.SetActiveStorySequence(null);
            GameStateManager.SetCoopMode(false);
            GameStateManager.SetGameState(GameStateManager.GameState.MainMenu);
            EntityHealthUI.bShowDebugHealthBars = false;
            EntityCastBarUI.ShowCastBars(false);
            EntityKeywordUI.EnableKeywordUI(false);
            // Session fixes these options for every test. A test that changes one must set it back
            // itself, as ShopTests does.
            ELLEDEX.UI.Ingame.PauseMenu.HUDOptionsToggles.s_bShowKeywordsMessages = ELLEDEX.UI.Ingame.PauseMenu.HUDOptionsToggles.s_bShowCastbarMessages = false;
            ScrollingTextUI.s_bShowDamageNumbers = true;
            ScrollingTextUI.s_bShowKeywordMessages = false;
            ScrollingTextUI.s_bShowConditionMessages = false;
            PlayerResourceUI.s_bRunEndingScreenActive = false;
            RandomSeedManager.s_bForcingSeed = false;
            DungeonGenerationManager.DungeonClock.Stop();
            DungeonGenerationManager.s_bOnlyLoadBlockoutEnvironment = DungeonGenerationManager.s_bDontLoadEncounterScene = false;
            DungeonGenerationManager.s_bDontLoadRoomProps = DungeonGenerationManager.s_bDontSpawnEnemies = DungeonGenerationManager.s_bEnableBossRush = false;
            GameStateManager.s_bCheatsEnabled = false;
            IngameHUD.SetDebugVisualState(true);
            DialogueUI.s_bAutoSkipDialogues = false;
            for (int i = 0; i < Rewired.ReInput.players.playerCount; i++)
            {
                Rewired.ReInput.players.GetPlayer(i).SetLastActiveController(Rewired.ControllerType.Keyboard);
            }
            // The pause is toggled, not set, so the call is made only when the game is paused.
            if (GameStateManager.bGamePaused)
            {
                GameStateManager.ToggleGamePause();
            }
            // The host is created last, once all static state is back to a new game's.
            Host = new GameHost(m_writer, strSaveFolder);
        }

        /// <summary>
        /// A new start of the program has no listeners on the game's static events yet (a screen left open when the
        /// last session ended still listens).
        /// </summary>
        private static void ClearStaticEvents()
        {
            foreach (Type type in typeof(GameStateManager).Assembly.GetTypes())
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Readonly fields cannot be written through reflection, and the static fields
                    // of an open generic type have no storage to set.
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && !type.ContainsGenericParameters)
                    {
                        field.SetValue(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the lines and returns what they printed.
        /// </summary>
        public string Run(params string[] _arLines)
        {
            m_writer.GetStringBuilder().Clear();
            foreach (string strLine in _arLines)
            {
                Host.Execute(strLine);
            }
            return m_writer.ToString();
        }

        /// <summary>
        /// The line that `show` prints for the object at the path, or null when it is not shown.
        /// </summary>
        public string Shown(string _strPath)
        {
            // Only the exact path, or the path followed by " [", matches.
            // "GameOverUI/MedalDisplays[1]" therefore does not match a line of one of its
            // children. The first match wins.
            return Host.Show().Split('\n').Select(_str => _str.TrimEnd('\r')).FirstOrDefault(_str => _str == _strPath || _str.StartsWith(_strPath + " ["));
        }

        public bool bCanvasOn(string _strPath)
        {
            string strLine = Shown(_strPath);
            return strLine != null && strLine.Contains("canvas on");
        }

        /// <summary>
        /// How many lines of `show` below the path match the pattern.
        /// </summary>
        public int iCount(string _strPath, string _strPattern)
        {
            // The pattern is a regular expression, so brackets, parentheses and dots in names must
            // be escaped.
            return Host.Show(_strPath).Split('\n').Count(_str => Regex.IsMatch(_str, _strPattern));
        }

        public void Dispose()
        {
            // A test fails on any logged error, even if all of its asserts passed.
            Assert.Empty(Host.liLoggedErrors);
            Host.Dispose();
        }
    }
}
