/*
 * Checks the rune tray, where four runes dragged onto the seed slots are saved and then loaded
 * back on later visits and in later sessions. The portal uses the saved seed to start the run.
 * Fewer than four runes are refused, and unsaved changes, Clear and leaving without saving all
 * keep the saved seed. Character selection is also checked: holding the rotate input turns the
 * character, a toggle switches its body type, and holding confirm long enough hands it to player
 * 1, while letting go early resets the progress.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rune tray, whose four seed runes are saved as the seed of the next run; the character selection,
    /// which turns the new character, toggles its body type and hands it to the player once confirm is held.
    /// </summary>
    public class RuneTrayTests
    {
        private const string c_strTray = "RuneTrayUI/";
        private const string c_strProgress = "CharacterSelection/Menu/ConfirmHoldProgress";

        /// <summary>
        /// Drags the i-th character's rune onto slot i + 1, so "HEX7" fills slots 1 to 4 with H, E,
        /// X and 7, and a shorter string leaves the later slots empty.
        /// </summary>
        private static void DragSeed(Session _session, string _strRunes)
        {
            for (int i = 0; i < _strRunes.Length; i++)
            {
                _session.Run("drag " + c_strTray + "Runes/" + _strRunes[i] + " " + c_strTray + "Seed/Slot" + (i + 1));
            }
        }

        [Fact]
        public void FourRunesDraggedOntoTheSeedAreSavedLoadedBackAndStartTheNextRun()
        {
            using Session session = new Session();
            // The runetray command opens the tray; it is run again after leaving to see what was
            // saved.
            session.Run("runetray");
            DragSeed(session, "HEX7");
            // Saving, leaving with nothing unsaved and reopening shows the saved runes in their
            // slots.
            session.Run("click " + c_strTray + "SaveSeedButtonValidSeed", "click " + c_strTray + "LeaveNoUnsavedChangesButton", "runetray");
            Assert.Contains("image RuneHIcon", session.Shown(c_strTray + "Seed/Slot1/RuneIcon"));
            Assert.Contains("image Rune7Icon", session.Shown(c_strTray + "Seed/Slot4/RuneIcon"));
            // The portal starts a run with the saved seed, and the pause menu shows that seed.
            session.Run("press UICancel", "portal", "press TogglePause");
            Assert.Contains("text \"Current Seed:HEX7\"", session.Shown("PauseUI/SeedValue/CurrentSeedText"));
        }

        [Fact]
        public void FewerThanFourRunesAreRefusedAndClearedOrUnsavedChangesKeepTheSavedSeed()
        {
            string strSaveFolder;
            using (Session session = new Session())
            {
                strSaveFolder = session.strSaveFolder;
                // With the tray closed the save button cannot be clicked, and without a saved seed
                // the portal refuses.
                Assert.Contains("error: nothing at SaveSeedButtonValidSeed that can be clicked", session.Run("click " + c_strTray + "SaveSeedButtonValidSeed"));
                Assert.Contains("error: no seed saved in the rune tray", session.Run("portal"));
                session.Run("runetray");
                DragSeed(session, "ABC");
                // With three runes only the invalid-seed save button exists, and the changes count
                // as unsaved.
                Assert.Null(session.Shown(c_strTray + "SaveSeedButtonValidSeed"));
                Assert.NotNull(session.Shown(c_strTray + "UnsavedChanges"));
                session.Run("click " + c_strTray + "SaveSeedButtonInvalidSeed");
                // Saving an invalid seed animates only the empty slot 4, not the filled slot 3.
                Assert.Contains("animation playing", session.Shown(c_strTray + "Seed/Slot4/AnimInvalidSeed"));
                Assert.DoesNotContain("animation playing", session.Shown(c_strTray + "Seed/Slot3/AnimInvalidSeed"));
                // Leaving without saving drops the three runes; when the tray is reopened, slot 1
                // shows the ? of an empty slot.
                session.Run("click " + c_strTray + "LeaveButton", "runetray");
                Assert.Contains("text \"?\"", session.Shown(c_strTray + "Seed/Slot1/SeedRune"));

                DragSeed(session, "WXYZ");
                // After saving, Clear empties the slots but keeps the saved seed; the cleared
                // slots count as an unsaved change, so the plain leave button shows.
                session.Run("click " + c_strTray + "SaveSeedButtonValidSeed", "click " + c_strTray + "ClearButton");
                Assert.Contains("text \"?\"", session.Shown(c_strTray + "Seed/Slot1/SeedRune"));
                Assert.NotNull(session.Shown(c_strTray + "LeaveButton"));
                // the saved runes dragged back: nothing is unsaved, four runes can be saved
                DragSeed(session, "WXYZ");
                Assert.Null(session.Shown(c_strTray + "UnsavedChanges"));
                Assert.NotNull(session.Shown(c_strTray + "LeaveNoUnsavedChangesButton"));
                Assert.NotNull(session.Shown(c_strTray + "SaveSeedButtonValidSeed"));
                // Clearing and then leaving brings back the saved W in slot 1 on reopening, so
                // leaving discards the clear.
                session.Run("click " + c_strTray + "ClearButton");
                session.Run("click " + c_strTray + "LeaveButton", "runetray");
                Assert.Contains("image RuneWIcon", session.Shown(c_strTray + "Seed/Slot1/RuneIcon"));
                Assert.Null(session.Shown(c_strTray + "UnsavedChanges"));
                session.Run("press UICancel");
            }
            // A new session over the same folder loads the saved seed.
            using (Session session = new Session(strSaveFolder))
            {
                session.Run("runetray");
                Assert.Contains("image RuneZIcon", session.Shown(c_strTray + "Seed/Slot4/RuneIcon"));
                session.Run("press UICancel");
            }
        }

        [Fact]
        public void TheCharacterTurnsTogglesItsBodyTypeAndIsPossessedOnceConfirmIsHeldToTheEnd()
        {
            using Session session = new Session();
            // The character command places Hero for selection; two frames let it settle facing 180
            // degrees.
            session.Run("character Hero 5 6", "frames 2");
            Assert.Contains("Hero faces 180 degrees", session.Run("facing Hero"));
            // Holding the rotate input for one second turns the character from 180 to 270 degrees.
            session.Run("hold RotateCharacter 1");
            Assert.Contains("Hero faces 270 degrees", session.Run("facing Hero"));
            session.Run("press ToggleCharacterGender");
            Assert.NotNull(session.Shown("CharacterSelection/FemaleVisual"));
            Assert.Null(session.Shown("CharacterSelection/MaleVisual"));
            // A 1.5 second hold completes the confirm: the selection menu closes and player 1's
            // health display appears.
            session.Run("hold ConfirmSelection 1.5");
            Assert.Null(session.Shown("CharacterSelection/Menu"));
            Assert.NotNull(session.Shown("IngameHUD/PlayerHealth/HealthDisplayP1"));
        }

        [Fact]
        public void ConfirmLetGoEarlyResetsAndAChosenCharacterIsNotChosenAgain()
        {
            using Session session = new Session();
            // Toggling twice returns to the male visual.
            session.Run("character Hero 5 6", "frames 2", "press ToggleCharacterGender", "press ToggleCharacterGender");
            Assert.NotNull(session.Shown("CharacterSelection/MaleVisual"));
            session.Run("keydown ConfirmSelection", "wait 0.5");
            // After half a second of holding, the progress fill is at 0.53.
            Assert.Contains("fill 0.53", session.Shown(c_strProgress));
            session.Run("keyup ConfirmSelection", "frames 1");
            // Releasing resets the progress to 0 within a frame, and no character is handed over.
            Assert.EndsWith("fill 0]", session.Shown(c_strProgress));
            Assert.Null(session.Shown("IngameHUD/PlayerHealth/HealthDisplayP1"));
            session.Run("hold ConfirmSelection 1.5");
            // Once player 1 has a character, starting another selection is refused.
            Assert.Contains("error: player 1 has a character already", session.Run("character Imp 3 3"));
        }
    }
}
