/*
 * Checks the dungeon entrance's modifier warning and the dungeon selection screen. It reads their
 * UI state through Session and captures what the generation logs when a run starts. strGenerated
 * hooks Unity's Application.logMessageReceived for the given commands and keeps the last message
 * starting with "[Dungeon]". Tests compare that report's seed, floors, layout, lighting,
 * challenges and modifiers with what the screens had chosen.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The dungeon entrance's modifier warning, which shows the unlocked modifiers active or inactive and starts the
    /// run with the active ones; the dungeon selection, which hands the floor, layout, challenges, modifiers and
    /// seed chosen to the dungeon's generation.
    /// </summary>
    public class DungeonTests
    {
        private const string c_strWarning = "DungeonModifierWarningUI/";
        private const string c_strSelection = "DungeonSelectionUI/";

        /// <summary>
        /// What the dungeon's generation was asked while the lines ran, as its stand-in logs it; null when no run started.
        /// </summary>
        private static string strGenerated(Session _session, params string[] _arLines)
        {
            // Starts null, so commands that log no "[Dungeon]" line return null, as the Back
            // button test expects.
            string strReport = null;
            // A message without the prefix keeps the previous report. A later "[Dungeon]" line
            // therefore replaces an earlier one, and the last one wins.
            Application.LogCallback onLog = (_strCondition, _strStackTrace, _eType) => strReport = _strCondition.StartsWith("[Dungeon]") ? _strCondition : strReport;
            Application.logMessageReceived += onLog;
            try
            {
                _session.Run(_arLines);
            }
            finally
            {
                // Unhooking in finally means a failing command does not leave the handler attached
                // for later tests.
                Application.logMessageReceived -= onLog;
            }
            return strReport;
        }

        [Fact]
        public void UnlockedModifiersShowActiveOrInactiveAndTheRunStartsWithTheActiveOnes()
        {
            using Session session = new Session();
            // Variety and Volume are unlocked and only Volume is switched on. Champion and Final
            // stay locked, so their displays are absent.
            session.Run("milestone VarietyModifierMilestone", "milestone VolumeModifierMilestone", "modifier Volume on", "enterdungeon");
            // An inactive modifier's icon is at half alpha, while the active one's has no alpha
            // entry.
            Assert.Contains("alpha 0.5", session.Shown(c_strWarning + "VarietyModifierDisplay/Icon"));
            Assert.Contains("text \"Inactive\"", session.Shown(c_strWarning + "VarietyModifierDisplay/ActiveState"));
            Assert.DoesNotContain("alpha", session.Shown(c_strWarning + "VolumeModifierDisplay/Icon"));
            Assert.Contains("text \"Active\"", session.Shown(c_strWarning + "VolumeModifierDisplay/ActiveState"));
            Assert.Null(session.Shown(c_strWarning + "ChampionModifierDisplay"));
            Assert.Null(session.Shown(c_strWarning + "FinalModifierDisplay"));

            // Starting the run closes the warning and reports only the active modifier, Volume.
            Assert.Contains("modifiers Volume;", strGenerated(session, "click " + c_strWarning + "StartRunButton"));
            Assert.False(session.bCanvasOn("DungeonModifierWarningUI"));
        }

        [Fact]
        public void TheFinalModifierNeedsAllThreeUnlockedActivateAllTurnsOnTheUnlockedOnesAndBackStartsNoRun()
        {
            using Session session = new Session();
            session.Run("milestone VarietyModifierMilestone", "milestone ChampionModifierMilestone");
            // A modifier that is still locked cannot be switched on and the command answers with
            // an error.
            Assert.Contains("error: the Volume modifier is locked", session.Run("modifier Volume on"));
            // Activate All turns on both unlocked modifiers, Variety and Champion. Volume stays
            // locked, and so does Final, which needs all three.
            session.Run("enterdungeon", "click " + c_strWarning + "ActivateAllButton", "enterdungeon");
            Assert.Contains("text \"Active\"", session.Shown(c_strWarning + "VarietyModifierDisplay/ActiveState"));
            Assert.Contains("text \"Active\"", session.Shown(c_strWarning + "ChampionModifierDisplay/ActiveState"));
            Assert.Null(session.Shown(c_strWarning + "VolumeModifierDisplay"));
            Assert.Null(session.Shown(c_strWarning + "FinalModifierDisplay"));
            // Back closes the warning without any "[Dungeon]" report, so no run starts.
            Assert.Null(strGenerated(session, "click " + c_strWarning + "BackButton"));
            Assert.False(session.bCanvasOn("DungeonModifierWarningUI"));

            // Unlocking Volume, the third modifier, makes the Final display appear, starting
            // inactive. A second Activate All turns it on too.
            session.Run("milestone VolumeModifierMilestone", "enterdungeon");
            Assert.Contains("text \"Inactive\"", session.Shown(c_strWarning + "FinalModifierDisplay/ActiveState"));
            session.Run("click " + c_strWarning + "ActivateAllButton", "enterdungeon", "hover " + c_strWarning + "FinalModifierDisplay/Selectable");
            Assert.Contains("text \"Active\"", session.Shown(c_strWarning + "FinalModifierDisplay/ActiveState"));
            Assert.Contains("text \"Unlock all three modifiers\"", session.Shown("SmartTooltipUI/ModifierTooltip/Description"));
        }

        [Fact]
        public void TheSelectionLoadsTheChosenFloorLayoutChallengeAndSeed()
        {
            using Session session = new Session();
            // Floor 1 is Catacombs, and layout 2 and lighting 4 show as Catacombs_Test and
            // Catacombs_Lighting_Night. Challenge 1 shows in the report as Untouched, and CATA7 is
            // typed as the seed.
            session.Run("dungeonselection", "choose " + c_strSelection + "FloordataSelectionDropDown 1", "choose " + c_strSelection + "FloorLayoutSelectionDropDown 2",
                "choose " + c_strSelection + "FloorLightingSelectionDropDown 4",
                "choose " + c_strSelection + "FloorCombatChallengesSelectionDropDown 1", "type " + c_strSelection + "SeedInput CATA7");
            Assert.Contains("text \"Catacombs_Test\"", session.Shown(c_strSelection + "FloorLayoutSelectionDropDown/Label"));
            Assert.Contains("text \"Catacombs_Lighting_Night\"", session.Shown(c_strSelection + "FloorLightingSelectionDropDown/Label"));

            string strReport = strGenerated(session, "click " + c_strSelection + "LoadButton");
            // The unchosen second challenge slot is reported as random.
            Assert.Contains("Seed 'CATA7', floors Catacombs, layout Catacombs_Test, lighting Catacombs_Lighting_Night, challenges Untouched / random", strReport);
            Assert.False(session.bCanvasOn("DungeonSelectionUI"));
            // The run holds only the chosen floor, so asking for Crypt fails.
            Assert.Contains("error: the run has no floor Crypt", session.Run("floor Crypt"));
            session.Run("floor Catacombs", "press TogglePause");
            Assert.Contains("text \"Current Seed:CATA7\"", session.Shown("PauseUI/SeedValue/CurrentSeedText"));
        }

        [Fact]
        public void AnEmptySeedForcesNoneAFloorWithoutChallengesForcesNoneAndBossRushHidesTheLayouts()
        {
            using Session session = new Session();
            // The Volume modifier is active before the screen opens. A challenge is chosen on
            // floor 1, then the floor is switched to 2 (Sanctum).
            session.Run("milestone VolumeModifierMilestone", "modifier Volume on", "dungeonselection", "type " + c_strSelection + "SeedInput CATA7",
                "choose " + c_strSelection + "FloordataSelectionDropDown 1", "choose " + c_strSelection + "FloorCombatChallengesSelectionDropDown 1",
                "choose " + c_strSelection + "FloordataSelectionDropDown 2");
            // Sanctum offers no challenges, so the challenge label empties and the report later
            // says random / random.
            Assert.Contains("text \"\"", session.Shown(c_strSelection + "FloorCombatChallengesSelectionDropDown/Label"));
            // The screen's modifier toggle starts from the modifier activated beforehand.
            Assert.Contains("toggle on", session.Shown(c_strSelection + "VolumeModifierToggle"));
            // Boss rush hides the layout dropdown and shows the artifact set toggle. Turning it
            // off restores both.
            session.Run("click " + c_strSelection + "EnableBossRushToggle");
            Assert.Null(session.Shown(c_strSelection + "FloorLayoutSelectionDropDown"));
            Assert.NotNull(session.Shown(c_strSelection + "GetArtifactSetToggle"));
            session.Run("click " + c_strSelection + "EnableBossRushToggle");
            Assert.NotNull(session.Shown(c_strSelection + "FloorLayoutSelectionDropDown"));
            Assert.Null(session.Shown(c_strSelection + "GetArtifactSetToggle"));
            Assert.Contains("Seed 'CATA7', floors Sanctum, layout random, lighting random, challenges random / random, modifiers Volume;",
                strGenerated(session, "click " + c_strSelection + "LoadButton"));

            // Reopening the screen keeps the seed typed last time.
            session.Run("dungeonselection");
            Assert.Contains("text \"CATA7\"", session.Shown(c_strSelection + "SeedInput/Text"));
            // Typing nothing clears the seed, and the report carries an empty seed rather than the
            // earlier CATA7.
            session.Run("type " + c_strSelection + "SeedInput");
            Assert.StartsWith("[Dungeon] Seed '', floors Sanctum,", strGenerated(session, "click " + c_strSelection + "LoadButton"));
        }
    }
}
