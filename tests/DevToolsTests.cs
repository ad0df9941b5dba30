/*
 * Exercises the benchmark room screen and the developer settings page through Session commands.
 * The benchmarkroom command opens the screen and choose picks dropdown indices. EnterRoom then
 * loads the choice, after which the tests look for the scenes' root objects and ask where the hero
 * stands. The settings tests first check that the developer page is absent without cheats. They
 * then start a game with NewGameWithCheats, open the pause settings with OpenSettings and flip
 * toggles. Two UICancel presses back out of the settings and the pause menu before the HUD is
 * read.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// The benchmark room (a floor's room and a lighting chosen in its dropdowns, whose scenes entering
    /// loads, the player at its start) and the developer settings (a sub-menu of the pause menu's settings, offered only
    /// with the cheats on, whose toggles write the flags the HUD's screens read).
    /// </summary>
    public class DevToolsTests
    {
        private const string c_strRooms = "BenchmarkRoomUI/FloorRoomsSelectionDropDown";
        private const string c_strLighting = "BenchmarkRoomUI/FloorLightingSelectionDropDown";
        /// <summary>
        /// Ends in a slash so toggle names can be appended, as in c_strPage +
        /// "ShowCastBarsToggle/Toggle".
        /// </summary>
        private const string c_strPage = "PauseUI/GameSettingsMenu/DevSettings/Page/";

        private static void EnterRoom(Session _session)
        {
            // The one-second wait gives the room's scenes time to load before the callers look for
            // their objects.
            _session.Run("click BenchmarkRoomUI/EnterRoomButton", "wait 1");
        }

        private static void OpenSettings(Session _session)
        {
            // The pause menu has to be open before its settings button can be clicked.
            _session.Run("press TogglePause", "click PauseUI/PauseButtons/SettingsButton");
        }

        /// <summary>
        /// The development switch, then a game started from the main menu (its how-to-play screen closed).
        /// </summary>
        private static void NewGameWithCheats(Session _session)
        {
            _session.Run("cheats on", "newgame", "press UICancel");
        }

        [Fact]
        public void EnteringTheChosenRoomLoadsItsScenesAndPutsThePlayerAtItsStart()
        {
            using Session session = new Session();
            // A hero for player 1 is created first so there is someone to place at the room's
            // start. Floor index 1 with room index 3 yields the CatacombsVault caption.
            session.Run("hero Hero 5 6 1", "benchmarkroom", "choose BenchmarkRoomUI/FloordataSelectionDropDown 1", "choose " + c_strRooms + " 3");
            Assert.Contains("text \"CatacombsVault\"", session.Shown(c_strRooms + "/Caption"));
            EnterRoom(session);
            Assert.False(session.bCanvasOn("BenchmarkRoomUI"));
            // Entering loads separate scenes for the room: a static one holding the StartAnchor,
            // the challenge props and the audio.
            Assert.NotNull(session.Shown("CatacombsVault_Static/StartAnchor"));
            Assert.NotNull(session.Shown("CatacombsVault_ChallengeProps"));
            Assert.NotNull(session.Shown("CatacombsVault_Audio"));
            // The hero is moved to the room's start position.
            Assert.Contains("Hero stands at 36, 0, 200", session.Run("where Hero"));
        }

        [Fact]
        public void TheRoomsFollowTheFloorAndARoomEnteredReplacesTheLastWithTheScenesItHas()
        {
            using Session session = new Session();
            // Floor index 2 lists five Sanctum rooms. Index 5 is refused with the valid list, so
            // room indices run from 0 to 4.
            session.Run("hero Hero 5 6 1", "benchmarkroom", "choose BenchmarkRoomUI/FloordataSelectionDropDown 2", "choose " + c_strRooms + " 4");
            Assert.Contains("error: '5' is not one of 0 SanctumEntry, 1 SanctumHall, 2 SanctumShrine, 3 SanctumVault, 4 SanctumGate",
                session.Run("choose " + c_strRooms + " 5"));
            // Changing the floor rebuilds the room list and the caption falls back to the first
            // room of the new floor.
            session.Run("choose BenchmarkRoomUI/FloordataSelectionDropDown 0");
            Assert.Contains("text \"CryptEntry\"", session.Shown(c_strRooms + "/Caption"));
            session.Run("choose " + c_strRooms + " 3");
            EnterRoom(session);

            // the vault's challenge comes before its shop; the entry has no encounter, so no props; the sound skipped
            Assert.NotNull(session.Shown("CryptVault_ChallengeProps"));
            Assert.Null(session.Shown("CryptVault_ShopProps"));
            // Reopening the screen after entering the vault shows CryptEntry again, so the room
            // choice does not carry over.
            session.Run("benchmarkroom");
            Assert.Contains("text \"CryptEntry\"", session.Shown(c_strRooms + "/Caption"));
            // With the audio scene skipped, entering loads no audio scene for the room.
            session.Run("click BenchmarkRoomUI/SkipAudioSceneLoad");
            EnterRoom(session);
            Assert.NotNull(session.Shown("CryptEntry_Static"));
            // A null root searches all objects. The regex matches entry props, entry audio and
            // anything from the vault, so zero means the vault's scenes were unloaded and the
            // entry brought in only its static scene.
            Assert.Equal(0, session.iCount(null, "^Crypt(Entry_.*Props|Entry_Audio|Vault)"));
            Assert.Contains("Hero stands at 0, 0, 100", session.Run("where Hero"));

            // closed, the screen lets go of its data and offers it anew when opened again
            session.Run("benchmarkroom", "choose BenchmarkRoomUI/FloordataSelectionDropDown 1", "click BenchmarkRoomUI/CloseButton", "benchmarkroom");
            Assert.Contains("text \"Crypt\"", session.Shown("BenchmarkRoomUI/FloordataSelectionDropDown/Caption"));
        }

        [Fact]
        public void TheChosenLightingIsLoadedEachTimeAndTheScreenOpensAgainWithNone()
        {
            using Session session = new Session();
            // in the dungeon the minimap's clock tells the daytime loaded
            session.Run("state Dungeon");
            // Running twice shows that the dropdown reopens at "None (Random)" and that the same
            // choice loads the lighting again on the second entry.
            for (int i = 0; i < 2; i++)
            {
                session.Run("benchmarkroom");
                Assert.Contains("text \"None (Random)\"", session.Shown(c_strLighting + "/Caption"));
                // Index 4 is the lighting the clock then reports as Night.
                session.Run("choose " + c_strLighting + " 4");
                EnterRoom(session);
                Assert.Contains("text \"Night\"", session.Shown("IngameHUD/MiniMap/Clock"));
            }
        }

        [Fact]
        public void TheDeveloperSettingsShowOnlyWithCheatsAndTheirTogglesChangeTheHud()
        {
            using Session session = new Session();
            // Without cheats the settings menu still opens, only without the DevSettings tab.
            OpenSettings(session);
            Assert.True(session.bCanvasOn("PauseUI/GameSettingsMenu"));
            Assert.Null(session.Shown("PauseUI/GameSettingsMenu/DevSettings"));
            session.Run("press UICancel", "press UICancel");
            // The cheats command accepts only on or off and returns an error for anything else.
            Assert.Contains("error: cheats takes on or off", session.Run("cheats yes"));

            NewGameWithCheats(session);
            OpenSettings(session);
            Assert.Contains("text \"Developer\"", session.Shown("PauseUI/GameSettingsMenu/DevSettings/TabToggle/Label"));
            // The cast bars toggle starts off before it is clicked.
            Assert.Contains("toggle off", session.Shown(c_strPage + "ShowCastBarsToggle/Toggle"));
            // Turning off ShowIngameUi takes the whole HUD canvas off. The CastBars canvas still
            // reports canvas on, having been switched by the other toggle.
            session.Run("click " + c_strPage + "ShowCastBarsToggle/Toggle", "click " + c_strPage + "ShowIngameUiToggle/Toggle", "press UICancel", "press UICancel");
            Assert.False(session.bCanvasOn("IngameHUD"));
            Assert.Contains("IngameHUD/CastBars [canvas on]", session.Run("show IngameHUD/CastBars"));
        }

        [Fact]
        public void TheTogglesStartAtTheirFlagsAndTheScreensThatReadAFlagFollowIt()
        {
            using Session session = new Session();
            // The health bars option is turned on in the pause options before the game starts.
            session.Run("press TogglePause", "click PauseUI/Options/HUDOptionsToggles/HealthBarsToggle", "press UICancel");
            NewGameWithCheats(session);
            session.Run("spawn Hero 5 6", "possess Hero 1");
            OpenSettings(session);
            // The developer page's health bars toggle opens already on, reading the same flag the
            // pause option set.
            Assert.Contains("toggle on", session.Shown(c_strPage + "ShowHealthBarsToggle/Toggle"));
            session.Run("click " + c_strPage + "ShowHealthBarsToggle/Toggle", "click " + c_strPage + "AutoSkipDialoguesToggle/Toggle", "press UICancel", "press UICancel");
            // Turning the developer toggle off takes the debug canvas of entity health bars off,
            // and the HUD follows the flag at once.
            Assert.False(session.bCanvasOn("IngameHUD/EntityHealth/DebugCanvas"));

            // the dialogue goes on by itself to its end
            session.Run("talk Owl", "frames 10");
            Assert.False(session.bCanvasOn("DialogueUI"));
        }
    }
}
