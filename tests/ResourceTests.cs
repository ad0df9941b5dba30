/*
 * Checks the resource counters on the in-game HUD. Gaining or spending updates the amount and
 * shows a change indicator that later fades, and spending is limited to what is held. Which
 * counters show depends on the game state, an unlocked milestone and whether a story is playing.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// The player resources on the HUD.
    /// </summary>
    public class ResourceTests
    {
        /// <summary>
        /// Path of the Experience counter; its amount and change indicator are appended to it.
        /// </summary>
        private const string c_strExperience = "IngameHUD/Resources/Experience/";

        [Fact]
        public void AChangeShowsTheAmountAndAnIndicatorThatFadesAndSpendingMoreThanHeldIsRefused()
        {
            using Session session = new Session();
            Assert.Contains("text \"0\"", session.Shown(c_strExperience + "Amount"));

            session.Run("gain Experience 40");
            Assert.Contains("text \"40\"", session.Shown(c_strExperience + "Amount"));
            Assert.Contains("text \"+40\"", session.Shown(c_strExperience + "ExperienceChangedIndicator/ChangedAmount"));
            session.Run("wait 5");
            // Five seconds are enough for the change indicator to fade out fully.
            Assert.Contains("alpha 0", session.Shown(c_strExperience + "ExperienceChangedIndicator"));

            // The refused spend leaves the amount at 40.
            Assert.Contains("error: the players hold only 40 Experience", session.Run("spend Experience 50"));
            // Two spends in a row show one combined change: 15 and 5 give -20 on the indicator,
            // and 40 - 20 leaves 20.
            session.Run("spend Experience 15", "spend Experience 5");
            Assert.Contains("text \"20\"", session.Shown(c_strExperience + "Amount"));
            Assert.Contains("text \"-20\"", session.Shown(c_strExperience + "ExperienceChangedIndicator/ChangedAmount"));
        }

        [Fact]
        public void CreditShowsOnceItsMilestoneIsUnlockedCurrencyInAShopAndAStoryHidesThemUnlessItShowsThem()
        {
            using Session session = new Session();
            // Credit gained without its milestone stays hidden, even after entering the dungeon
            // state.
            session.Run("gain Credit 7", "state Dungeon");
            Assert.Null(session.Shown("IngameHUD/Resources/Credit"));
            // Re-entering the dungeon state after the milestone makes Credit appear with the 7
            // already held.
            session.Run("milestone CreditMilestone", "state Dungeon");
            Assert.Contains("text \"7\"", session.Shown("IngameHUD/Resources/Credit/Amount"));
            Assert.Null(session.Shown("IngameHUD/Resources/Currency"));

            // In the shop, Currency shows and Credit is hidden.
            session.Run("state Shop", "gain Currency 12");
            Assert.Contains("text \"12\"", session.Shown("IngameHUD/Resources/Currency/Amount"));
            Assert.Null(session.Shown("IngameHUD/Resources/Credit"));

            session.Run("story Intro");
            Assert.False(session.bCanvasOn("IngameHUD/Resources"));
            // A story hides the resource canvas unless it is started with the resources argument.
            session.Run("story off", "story Outro resources");
            Assert.True(session.bCanvasOn("IngameHUD/Resources"));
        }
    }
}
