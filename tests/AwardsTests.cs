/*
 * Drives the awards app through scripted sessions. A stat reached in a run unlocks awards with
 * popups, and the app pages through categories and sub-categories with tooltips. Holding submit
 * while paused collects an unlocked award's reward once. That reward stays collected in a later
 * session that loads the same save folder.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// The awards app: awards unlocked by the game's stats, their popups, tooltips and pages, and their rewards.
    /// </summary>
    public class AwardsTests
    {
        private const string c_strGrid = "SmartphoneApps/AwardsApp/AwardGrid/";
        private const string c_strTooltip = "SmartTooltipUI/AchievementTooltip/";

        private static void OpenAwards(Session _session)
        {
            // Slot 4 of the smartphone is the awards app; the game is put in the Paused state
            // first, which collecting rewards needs, as the last test shows.
            _session.Run("state Paused", "press ToggleSmartphone", "hover SmartphoneUI/AppSlots[4]", "press UISubmit");
        }

        /// <summary>
        /// Three foes defeated in a run unlock FirstBlood and Slayer; back in the hub the app is opened.
        /// </summary>
        private static void UnlockAndOpenAwards(Session _session)
        {
            // Three foes defeated reaches FirstBlood and Slayer but not Brawler, which asks for
            // ten; newgame then brings the player back to the hub.
            _session.Run("milestone AwardsMilestone", "seed R1", "stat FoesDefeated 3", "newgame");
            OpenAwards(_session);
        }

        private static void Hover(Session _session, int _iDisplay)
        {
            // The index counts elements on the shown page: on the second page of the first Combat
            // sub-category, index 0 is Slayer.
            _session.Run("hover", "hover " + c_strGrid + "Elements[" + _iDisplay + "]/Selectable");
        }

        [Fact]
        public void AStatOfTheRunUnlocksItsAwardsWithTheirPopupsAndTheAppTellsThemFromTheLockedOnes()
        {
            using Session session = new Session();
            // Each award gets its own popup, one at a time: FirstBlood shows after the first wait,
            // and Slayer only after the second.
            session.Run("milestone AwardsMilestone", "seed R1", "stat FoesDefeated 3", "wait 16");
            Assert.Contains("text \"FirstBlood\"", session.Shown("InfoPopups/AchievementInfoPopup/AchievementName"));
            session.Run("wait 16");
            Assert.Contains("text \"Slayer\"", session.Shown("InfoPopups/AchievementInfoPopup/AchievementName"));

            session.Run("newgame");
            OpenAwards(session);
            Assert.Contains("text \"Combat\"", session.Shown("SmartphoneApps/AwardsApp/CollectionTitle"));
            // The tints are the stub Color's ToString: white for an unlocked award, gray 0.5 for
            // the locked Brawler.
            Assert.Contains("image FirstBloodIcon RGBA(1.000, 1.000, 1.000, 1.000)", session.Shown(c_strGrid + "Elements[0]/AwardIcon"));
            // The reward animation plays on the unlocked FirstBlood and is absent on the locked
            // Brawler.
            Assert.Contains("animation playing", session.Shown(c_strGrid + "Elements[0]/RewardAnimation"));
            Assert.Contains("image BrawlerIcon RGBA(0.500, 0.500, 0.500, 1.000)", session.Shown(c_strGrid + "Elements[1]/AwardIcon"));
            Assert.DoesNotContain("animation", session.Shown(c_strGrid + "Elements[1]/RewardAnimation"));
            Assert.NotNull(session.Shown(c_strGrid + "Pages"));

            session.Run("hover SmartphoneApps/AwardsApp/SubCategoryGrid/Elements[0]/Toggle");
            // The sub-category holds three awards over two pages, FirstBlood and Brawler and then
            // Slayer, and two of them are unlocked.
            Assert.Contains("\"2/3 awards unlocked\"", session.Shown(c_strTooltip + "Description"));
            Hover(session, 1);
            Assert.Contains("\"Brawler\"", session.Shown(c_strTooltip + "Name"));
            Assert.Contains("\"Reach 10 foes defeated\"", session.Shown(c_strTooltip + "Description"));
            // Only an unlocked award's tooltip shows the unlocked part.
            Assert.Null(session.Shown(c_strTooltip + "UnlockedParent"));
            Hover(session, 0);
            Assert.Contains("\"FirstBlood\"", session.Shown(c_strTooltip + "Name"));
            Assert.NotNull(session.Shown(c_strTooltip + "UnlockedParent"));

            // a sub-category of one page, and the next category
            session.Run("click SmartphoneApps/AwardsApp/SubCategoryGrid/Elements[1]/Toggle");
            Assert.Contains("image SpellcasterIcon", session.Shown(c_strGrid + "Elements[0]/AwardIcon"));
            // A sub-category that fits on one page shows no page switcher.
            Assert.Null(session.Shown(c_strGrid + "Pages"));
            session.Run("press UISwitchRightPrimary");
            Assert.Contains("text \"Exploration\"", session.Shown("SmartphoneApps/AwardsApp/CollectionTitle"));

            // a sub-category with an empty entry: its pages are still shown and switched, the empty entry left out
            Assert.NotNull(session.Shown(c_strGrid + "Pages"));
            session.Run("press UISwitchRightSecondary");
            Assert.Contains("image CartographerIcon", session.Shown(c_strGrid + "Elements[0]/AwardIcon"));
            session.Run("press UISwitchLeftSecondary");
            Assert.Contains("image CuriousIcon", session.Shown(c_strGrid + "Elements[0]/AwardIcon"));
            Assert.Null(session.Shown(c_strGrid + "Elements[1]"));
            // Switching right from Exploration comes back to Combat.
            session.Run("press UISwitchRightPrimary");
            Assert.Contains("text \"Combat\"", session.Shown("SmartphoneApps/AwardsApp/CollectionTitle"));
        }

        [Fact]
        public void AnAwardOnPage2IsHoveredAndCollectedAsItselfAndStaysCollectedInTheNextSession()
        {
            string strSaveFolder;
            using (Session session = new Session())
            {
                // The folder is kept so the second session loads the progress this one saves.
                strSaveFolder = session.strSaveFolder;
                UnlockAndOpenAwards(session);
                session.Run("press UISwitchRightSecondary");
                Hover(session, 0);
                Assert.Contains("\"Slayer\"", session.Shown(c_strTooltip + "Name"));
                Assert.Contains("\"Hold to collect\"", session.Shown("SmartTooltipUI/InputHintTooltip/InputHints[0]/Action"));
                // Holding submit on the hovered Slayer collects its reward, GoldenCrown, which a
                // customization piece popup announces.
                session.Run("hold UISubmit 1", "frames 2");
                Assert.Contains("image SlayerIcon", session.Shown(c_strGrid + "Elements[0]/AwardIcon"));
                Assert.Contains("image CollectedRewardIcon", session.Shown(c_strGrid + "Elements[0]/Reward"));
                Assert.Contains("text \"GoldenCrown\"", session.Shown("InfoPopups/CustomizationPieceInfoPopUp/PieceName"));
                session.Run("press UISwitchLeftSecondary");
                // FirstBlood on page 1 still offers RedScarf, so only the hovered award was
                // collected.
                Assert.Contains("image RedScarfIcon", session.Shown(c_strGrid + "Elements[0]/Reward"));
            }
            using (Session session = new Session(strSaveFolder))
            {
                OpenAwards(session);
                Assert.Contains("image FirstBloodIcon RGBA(1.000, 1.000, 1.000, 1.000)", session.Shown(c_strGrid + "Elements[0]/AwardIcon"));
                session.Run("press UISwitchRightSecondary");
                Assert.Contains("image CollectedRewardIcon", session.Shown(c_strGrid + "Elements[0]/Reward"));
                Hover(session, 0);
                // A collected award offers no hold hint any more.
                Assert.Null(session.Shown("SmartTooltipUI/InputHintTooltip"));
            }
        }

        [Fact]
        public void ARewardIsCollectedOnlyOnceFromAnUnlockedAwardWhileTheGameIsPaused()
        {
            using Session session = new Session();
            UnlockAndOpenAwards(session);

            // Index 1 is the locked Brawler: holding submit collects nothing and no hint is shown.
            Hover(session, 1);
            session.Run("hold UISubmit 1");
            Assert.Null(session.Shown("SmartTooltipUI/InputHintTooltip"));
            Assert.Contains("image IronHelmetIcon", session.Shown(c_strGrid + "Elements[1]/Reward"));

            session.Run("state Hub");
            Hover(session, 0);
            // In the hub the hold is refused and the tooltip shows the collection restriction.
            session.Run("hold UISubmit 1");
            Assert.NotNull(session.Shown(c_strTooltip + "CollectionRestrictionParent"));
            Assert.Contains("image RedScarfIcon", session.Shown(c_strGrid + "Elements[0]/Reward"));

            session.Run("state Paused");
            Hover(session, 0);
            // Paused again, the same hold collects RedScarf, and the restriction and the hint are
            // gone.
            session.Run("hold UISubmit 1");
            Assert.Contains("image CollectedRewardIcon", session.Shown(c_strGrid + "Elements[0]/Reward"));
            Assert.Null(session.Shown(c_strTooltip + "CollectionRestrictionParent"));
            Assert.Null(session.Shown("SmartTooltipUI/InputHintTooltip"));
        }
    }
}
