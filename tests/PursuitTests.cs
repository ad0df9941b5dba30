/*
 * Checks the pursuits shown in the smartphone's pursuits app and at the end of a run. Each
 * pursuit's level and progress arc follow the stat it tracks, and hovering an entry opens a
 * tooltip with its description, level and medal counts. A run that ends in defeat awards the
 * medals its stats reached, and a later session reads that progress back from the same save
 * folder. Stats only count while a run started by seed is tracked.
 */
using ELLEDEX.UI.Ingame;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The pursuits app and the medals: each pursuit's level and arc from the stat it tracks, the tooltips of a
    /// hovered pursuit (with its level and medals' counts) and medal, how far the pursuits got in a run that ended, and
    /// that they go on in the next session.
    /// </summary>
    public class PursuitTests
    {
        private const string c_strEntry = "SmartphoneApps/PursuitsApp/PursuitEntries";
        private const string c_strTooltip = "SmartTooltipUI/GameplayPursuitTooltip/";

        /// <summary>
        /// Opens the phone and then the fourth app shortcut, which leads to the pursuits app.
        /// </summary>
        private static void OpenApp(Session _session)
        {
            _session.Run("press ToggleSmartphone", "press AppShortcut4");
        }

        private static void CloseApp(Session _session)
        {
            // Clears any hover so no tooltip is left over, then presses the phone toggle twice
            // before the next command.
            _session.Run("hover", "press ToggleSmartphone", "press ToggleSmartphone");
        }

        [Fact]
        public void EachPursuitShowsTheLevelAndArcOfTheStatItTracksOnlyWhileARunIsTracked()
        {
            using Session session = new Session();
            session.Run("spawn Hero 5 6", "possess Hero 1");
            // Without a seed no run is tracked, and stat changes are refused.
            Assert.Contains("error: no run is tracked: start one with seed", session.Run("stat DuelsWon 3"));
            // Stat commands add to the run's counts: these give 12 duels and 2 explored rooms.
            session.Run("seed R1", "stat DuelsWon 12", "stat RoomsExplored 2");
            OpenApp(session);
            Assert.Contains("text \"Duelist\"", session.Shown(c_strEntry + "[0]/Name"));
            Assert.Contains("text \"1\"", session.Shown(c_strEntry + "[0]/Level"));
            // The values fit steps of ten duels: 12 is level 1 plus 2 of the next 10, an arc of
            // 0.2. The trailing space keeps 0.2 from matching a longer number such as 0.25.
            Assert.Contains("arc 0.2 ", session.Shown(c_strEntry + "[0]/ProgressCircle"));
            Assert.Contains("text \"Explorer\"", session.Shown(c_strEntry + "[1]/Name"));
            Assert.Contains("text \"0\"", session.Shown(c_strEntry + "[1]/Level"));
            // Two explored rooms leave the Explorer at level 0 with half of its first level done.
            Assert.Contains("arc 0.5 ", session.Shown(c_strEntry + "[1]/ProgressCircle"));
            CloseApp(session);

            // Eight more duels make the Duelist's second level; the Explorer's stat is another.
            session.Run("stat DuelsWon 8");
            OpenApp(session);
            Assert.Contains("text \"2\"", session.Shown(c_strEntry + "[0]/Level"));
            // The total of 20 lands on a level boundary, so the arc starts over at 0, while the
            // Explorer's arc stays at 0.5.
            Assert.Contains("arc 0 ", session.Shown(c_strEntry + "[0]/ProgressCircle"));
            Assert.Contains("arc 0.5 ", session.Shown(c_strEntry + "[1]/ProgressCircle"));
            CloseApp(session);
        }

        [Fact]
        public void TheTooltipOfAHoveredPursuitCountsItsMedalsAndTheEndOfARunAwardsThoseItsStatsReached()
        {
            using Session session = new Session();
            session.Run("spawn Hero 5 6", "possess Hero 1", "seed R1", "floor Crypt", "stat DuelsWon 17");
            OpenApp(session);
            // Hovering the entry's Selectable opens the pursuit tooltip.
            session.Run("hover " + c_strEntry + "[0]/Selectable");
            Assert.Contains("text \"Win the duels of the dungeon.\"", session.Shown(c_strTooltip + "Description"));
            Assert.Contains("text \"Level 1\"", session.Shown(c_strTooltip + "Level"));
            Assert.Contains("text \"1/3\"", session.Shown(c_strTooltip + "Unlocks"));
            // A medal not yet earned is drawn with a grey tint at a third of full alpha and
            // counted x0.
            Assert.Contains("image BronzeDuelistIcon RGBA(0.667, 0.667, 0.667, 0.333)", session.Shown(c_strTooltip + "MedalDisplayTier1/Icon"));
            Assert.Contains("text \"x0\"", session.Shown(c_strTooltip + "MedalDisplayTier1/Amount"));
            Assert.Contains("image SilverDuelistIcon", session.Shown(c_strTooltip + "MedalDisplayTier2/Icon"));
            // The tooltip has no third tier display for this pursuit.
            Assert.Null(session.Shown(c_strTooltip + "MedalDisplayTier3"));
            CloseApp(session);

            // Damage of 10 ends the run in defeat; two seconds later the game over screen lists
            // the medals earned.
            session.Run("damage Hero 10", "wait 2");
            Assert.Contains("image BronzeDuelistIcon", session.Shown("GameOverUI/MedalDisplays[0]/MedalIcon"));
            // 17 duels pass the bronze medal's 5, but no second medal display appears, so silver
            // was not reached.
            Assert.Null(session.Shown("GameOverUI/MedalDisplays[1]"));
            session.Run("hover GameOverUI/MedalDisplays[0]");
            Assert.Contains("text \"Bronze Duelist\"", session.Shown("SmartTooltipUI/MedalTooltip/Title"));
            Assert.Contains("text \"Win 5 duels in a run.\"", session.Shown("SmartTooltipUI/MedalTooltip/Description"));
            session.Run("hover GameOverUI/Elements[0]/Selectable");
            // After the run the bronze icon is drawn at full colour and counted x1, while silver
            // stays at x0.
            Assert.Contains("image BronzeDuelistIcon RGBA(1.000, 1.000, 1.000, 1.000)", session.Shown(c_strTooltip + "MedalDisplayTier1/Icon"));
            Assert.Contains("text \"x1\"", session.Shown(c_strTooltip + "MedalDisplayTier1/Amount"));
            Assert.Contains("text \"x0\"", session.Shown(c_strTooltip + "MedalDisplayTier2/Amount"));
            session.Run("hover");
        }

        [Fact]
        public void APursuitsLevelAndItsMedalsGoOnFromTheLastSession()
        {
            // The first session's save folder is handed to the second, so the second loads its
            // progress from there.
            string strSaveFolder;
            using (Session session = new Session())
            {
                strSaveFolder = session.strSaveFolder;
                // 12 duels and a defeat give level 1 and a bronze medal, which the next session
                // finds in the folder.
                session.Run("spawn Hero 5 6", "possess Hero 1", "seed R1", "floor Crypt", "stat DuelsWon 12", "damage Hero 10", "wait 2");
            }
            using (Session session = new Session(strSaveFolder))
            {
                session.Run("spawn Hero 5 6", "possess Hero 1");
                OpenApp(session);
                // The level comes back from the save, although no stat was set in this session.
                Assert.Contains("text \"1\"", session.Shown(c_strEntry + "[0]/Level"));
                session.Run("hover " + c_strEntry + "[0]/Selectable");
                Assert.Contains("text \"x1\"", session.Shown(c_strTooltip + "MedalDisplayTier1/Amount"));
                session.Run("hover");
            }
        }

        [Fact]
        public void TheEndOfARunShowsOnlyThePursuitsThatProgressedAndTheirArcsGrowOnItsSecondPage()
        {
            using Session session = new Session();
            // Two separate +1 stats sum to 2, the same total that gave an arc of 0.5 in the first
            // test.
            session.Run("spawn Hero 5 6", "possess Hero 1", "seed R1", "floor Crypt", "stat RoomsExplored 1", "stat RoomsExplored 1", "damage Hero 10", "wait 2");
            Assert.Contains("text \"Explorer\"", session.Shown("GameOverUI/Elements[0]/Name"));
            // The first page shows the arc the pursuit had before the run, here 0.
            Assert.Contains("arc 0 ", session.Shown("GameOverUI/Elements[0]/ProgressCircle"));
            // Only the Explorer progressed, so it is the only element; the Duelist, with no duels,
            // is left out.
            Assert.Null(session.Shown("GameOverUI/Elements[1]"));

            session.Run("click GameOverUI/BtnNextPage", "frames 20");
            // Twenty frames into the second page the new arc is partway from 0 to 0.5; two seconds
            // later it has reached 0.5.
            Assert.Matches("arc 0\\.[1-4]\\d* ", session.Shown("GameOverUI/Elements[0]/NewProgressionCircle"));
            session.Run("wait 2");
            Assert.Contains("arc 0.5 ", session.Shown("GameOverUI/Elements[0]/NewProgressionCircle"));
        }
    }
}
