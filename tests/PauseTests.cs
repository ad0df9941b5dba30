/*
 * Tests the pause menu through text commands and a few direct calls. It covers opening and closing
 * the menu and what that does to the HUD, time scale, cursor and controller rule sets. It checks
 * which buttons show for the game state, coop, arena and saved progression, and saving
 * Progression.json so a later session reads it. It also covers the music mute toggle, the return
 * to the main menu, sub menus, and how rule set pushes and pops stack.
 */
using System.IO;
using ELLEDEX.GameState;
using ELLEDEX.InputUtils;
using ELLEDEX.UI.Core;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The pause menu.
    /// </summary>
    public class PauseTests
    {
        /// <summary>
        /// Prefix of the pause menu's buttons.
        /// </summary>
        private const string c_strButtons = "PauseUI/PauseButtons/";

        [Fact]
        public void ThePauseActionOpensTheMenuAndCancelClosesIt()
        {
            using Session session = new Session();
            // Opening the menu turns the HUD off, sets the paused flag, stops time, switches to
            // the Menu rule set and shows the cursor.
            session.Run("press TogglePause");
            Assert.True(session.bCanvasOn("PauseUI"));
            Assert.False(session.bCanvasOn("IngameHUD"));
            Assert.True(GameStateManager.bGamePaused);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(ControllerMapRuleSet.Menu, RewiredControllerManager.Instance.GetActiveRuleSet(1));
            Assert.True(Cursor.visible);

            // Cancel undoes each of these.
            session.Run("press UICancel");
            Assert.False(session.bCanvasOn("PauseUI"));
            Assert.True(session.bCanvasOn("IngameHUD"));
            Assert.False(GameStateManager.bGamePaused);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(ControllerMapRuleSet.Gameplay, RewiredControllerManager.Instance.GetActiveRuleSet(0));

            // player 2 pauses too; cancel does nothing while the menu is closed
            session.Run("press TogglePause 2");
            Assert.True(session.bCanvasOn("PauseUI"));
            // Continue closes the menu. The cancel after it finds the menu closed and does not
            // reopen it.
            session.Run("click PauseUI/PauseButtons/ContinueButton", "press UICancel");
            Assert.False(session.bCanvasOn("PauseUI"));
        }

        [Fact]
        public void TheButtonsFollowTheStateCoopAndArenaCombat()
        {
            using Session session = new Session();
            // In a dungeon in coop the menu offers leaving coop, with its spacer, and no duel
            // abort.
            session.Run("state Dungeon", "coop on", "press TogglePause");
            Assert.NotNull(session.Shown(c_strButtons + "LeaveCoopModeButton"));
            Assert.NotNull(session.Shown(c_strButtons + "ButtonSpacingLeft"));
            Assert.Null(session.Shown(c_strButtons + "AbortDuelButton"));

            // Arena combat swaps the coop button for the duel abort, which closes the menu when
            // clicked.
            session.Run("arena on");
            Assert.NotNull(session.Shown(c_strButtons + "AbortDuelButton"));
            Assert.Null(session.Shown(c_strButtons + "LeaveCoopModeButton"));
            session.Run("click " + c_strButtons + "AbortDuelButton");
            Assert.False(session.bCanvasOn("PauseUI"));

            // After the abort, the reopened menu shows no abort but offers leaving coop again.
            session.Run("press TogglePause");
            Assert.Null(session.Shown(c_strButtons + "AbortDuelButton"));
            // Leaving coop clears the coop flag, and the reopened menu drops both the button and
            // its spacer.
            session.Run("click " + c_strButtons + "LeaveCoopModeButton");
            Assert.False(GameStateManager.bPlayingCoop);
            session.Run("press TogglePause");
            Assert.Null(session.Shown(c_strButtons + "LeaveCoopModeButton"));
            Assert.Null(session.Shown(c_strButtons + "ButtonSpacingLeft"));

            // A seed brings the abandon button and the seed text. Abandoning sets the state to
            // leaving the dungeon and closes the menu.
            session.Run("seed XY12");
            Assert.NotNull(session.Shown(c_strButtons + "AbandonRunButton"));
            Assert.Contains("Current Seed:XY12", session.Shown("PauseUI/SeedValue/CurrentSeedText"));
            session.Run("click " + c_strButtons + "AbandonRunButton");
            Assert.Equal(GameStateManager.GameState.LeavingDungeon, GameStateManager.eGameState);
            Assert.False(session.bCanvasOn("PauseUI"));
        }

        [Fact]
        public void SaveWritesTheProgressionThatANewLoadReadsBack()
        {
            // The folder outlives the first session so that the second one can load from it.
            string strSaveFolder;
            using (Session session = new Session())
            {
                strSaveFolder = session.strSaveFolder;
                session.Run("newgame story", "seed AAAA", "press TogglePause");
                // In a new story run the abandon button is hidden. After the saved milestone is
                // loaded, the second session shows it.
                Assert.Null(session.Shown(c_strButtons + "AbandonRunButton"));

                // Save writes the milestone into Progression.json in the session's save folder.
                session.Run("milestone TutorialCompletedMilestone", "click " + c_strButtons + "SaveButton");
                Assert.Contains("TutorialCompletedMilestone", File.ReadAllText(Path.Combine(strSaveFolder, "Progression.json")));
            }

            using (Session session = new Session(strSaveFolder))
            {
                session.Run("newgame story", "seed BBBB", "press TogglePause");
                Assert.NotNull(session.Shown(c_strButtons + "AbandonRunButton"));
            }
        }

        [Fact]
        public void TheMuteToggleSilencesTheMusicAndGivesItsVolumeBack()
        {
            using Session session = new Session();
            // Reads the toggle's m_audioMixer field so the mixer's BGM_Volume parameter can be
            // checked directly.
            AudioMixer mixer = (AudioMixer)Example.SceneBuilder.Get(Example.GameHost.Find("PauseUI/Options/MuteMusicToggle").GetComponent<ELLEDEX.UI.Ingame.PauseMenu.MuteMusicToggle>(), "m_audioMixer");
            session.Run("press TogglePause", "click PauseUI/Options/MuteMusicToggle");
            mixer.GetFloat("BGM_Volume", out float fVolume);
            // -80 dB is the lowest level a Unity mixer takes, so the music is silenced. The second
            // click sets it back to 0 dB.
            Assert.Equal(-80f, fVolume);
            session.Run("click PauseUI/Options/MuteMusicToggle");
            mixer.GetFloat("BGM_Volume", out fVolume);
            Assert.Equal(0f, fVolume);
        }

        [Fact]
        public void BackToTheMainMenuSavesFadesAndLeavesTheIngameScene()
        {
            using Session session = new Session();
            session.Run("milestone Hub1", "press TogglePause", "click " + c_strButtons + "BackToMainMenuButton");
            // Right after the click the loading screen has not yet reached full alpha; one second
            // later it has.
            Assert.DoesNotContain("alpha 1", session.Shown("LoadingScreen"));
            session.Run("wait 1");
            // After the fade the whole shown scene is only the Coroutiner and the loading screen.
            // Trim and the carriage-return removal let the comparison pass with either line
            // ending.
            Assert.Equal("[Coroutiner]\nLoadingScreen [canvas on; alpha 1]", session.Host.Show().Trim().Replace("\r", ""));
            Assert.Equal(GameStateManager.GameState.MainMenu, GameStateManager.eGameState);
            // The milestone reached before leaving is in the saved file.
            Assert.Contains("Hub1", File.ReadAllText(Path.Combine(session.strSaveFolder, "Progression.json")));
        }

        [Fact]
        public void ASubMenuHoldsThePauseMenuUntilCancelClosesIt()
        {
            using Session session = new Session();
            // Opening a sub menu sets the static flag for an open UI screen and fades the pause
            // buttons to alpha 0.
            session.Run("press TogglePause", "click " + c_strButtons + "HowToPlayButton");
            Assert.True(session.bCanvasOn("PauseUI/HowToPlayScreen"));
            Assert.True(UIScreenBase.s_bAnyUiActive);
            Assert.Contains("alpha 0", session.Shown("PauseUI/PauseButtons"));

            // the pause action is ignored while the sub menu is open; cancel closes only the sub menu
            session.Run("press TogglePause");
            Assert.True(session.bCanvasOn("PauseUI/HowToPlayScreen"));
            session.Run("press UICancel");
            Assert.False(session.bCanvasOn("PauseUI/HowToPlayScreen"));
            // Closing only the sub menu leaves the pause menu on, clears the flag and brings the
            // buttons back to full alpha.
            Assert.True(session.bCanvasOn("PauseUI"));
            Assert.False(UIScreenBase.s_bAnyUiActive);
            Assert.Contains("alpha 1", session.Shown("PauseUI/PauseButtons"));

            // Run goes on past errors and returns their messages together. The closed screen can't
            // be clicked and Jump is refused as an action. Once cancel has closed the pause menu,
            // its Save button can't be clicked either.
            string strOutput = session.Run("click PauseUI/HowToPlayScreen", "press Jump", "press UICancel", "click " + c_strButtons + "SaveButton");
            Assert.Contains("error: nothing at HowToPlayScreen that can be clicked", strOutput);
            Assert.Contains("error: 'Jump' is not an action", strOutput);
            Assert.Contains("error: nothing at SaveButton that can be clicked", strOutput);
        }

        [Fact]
        public void ARuleSetPopTakesItsOwnLastPushAway()
        {
            using Session session = new Session();
            RewiredControllerManager manager = RewiredControllerManager.Instance;
            // Pushes Menu, then Empty, for all players. Each pop below names the rule set it takes
            // away.
            manager.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.Menu);
            manager.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.Empty);
            // Popping Menu removes the Menu push from below the top, so Empty stays active.
            manager.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.Menu);
            Assert.Equal(ControllerMapRuleSet.Empty, manager.GetActiveRuleSet(0));
            // A second Menu pop finds no Menu push left and changes nothing, so index 1 also still
            // has Empty.
            manager.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.Menu);
            Assert.Equal(ControllerMapRuleSet.Empty, manager.GetActiveRuleSet(1));
            // Popping Empty puts the Gameplay rule set in force again.
            manager.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.Empty);
            Assert.Equal(ControllerMapRuleSet.Gameplay, manager.GetActiveRuleSet(0));
        }
    }
}
