/*
 * Drives the phone's collection and factions apps through a scripted Session. Each test starts a
 * fresh session, grants milestones, opens the phone with key presses, and then checks the text,
 * images and alpha reported for UI paths. It also checks the tooltips that hovering brings up. The
 * path constants are prefixes that get joined with child names. strHover and strRewardTooltip pair
 * a hover with a read, so the tooltip is looked up only after the pointer has moved. Where state
 * has to change mid-test, the tests close the phone, grant milestones and open the app again
 * before reading.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// The collection app (categories, sub-categories, items in pages, their tooltips, schoolmates) and
    /// the factions app (reputation, rewards, the way to the faction's collection).
    /// </summary>
    public class CollectionTests
    {
        private const string c_strApp = "SmartphoneApps/CollectionApp/";
        private const string c_strTooltip = "SmartTooltipUI/CollectionSmartTooltip/";
        /// <summary>
        /// The prefix ends in an open bracket, so callers append the faction index and the closing
        /// bracket. For example, c_strFaction + "0]/RewardDisplays[0]" addresses the first
        /// faction's first reward.
        /// </summary>
        private const string c_strFaction = "SmartphoneApps/FactionsApp/FactionDisplays[";

        /// <summary>
        /// Returns the description of _strShown, read after the pointer has moved onto _strPath, so
        /// any tooltip that the hover opens is already present.
        /// </summary>
        private static string strHover(Session _session, string _strPath, string _strShown)
        {
            _session.Run("hover " + _strPath);
            return _session.Shown(_strShown);
        }

        /// <summary>
        /// The tooltip of the Owls' first reward.
        /// </summary>
        private static string strRewardTooltip(Session _session)
        {
            _session.Run("hover " + c_strFaction + "0]/RewardDisplays[0]/Selectable");
            // Reads through Host.Show rather than Shown. The callers look for a child entry such
            // as CollectionState [text "Locked"] inside the returned dump.
            return _session.Host.Show("SmartTooltipUI/FactionRewardTooltip");
        }

        /// <summary>
        /// From the phone's home screen.
        /// </summary>
        private static void OpenFactions(Session _session)
        {
            // AppSlots[4] holds the factions app. Every caller runs this straight after a
            // ToggleSmartphone press.
            _session.Run("hover SmartphoneUI/AppSlots[4]", "press UISubmit");
        }

        [Fact]
        public void TheCollectionShowsACategorysItemsCollectedOrNotInPagesWithTheirTooltips()
        {
            using Session session = new Session();
            // The Imp and Slime milestones mark those items as collected. AppShortcut3 opens the
            // collection app without going through the app slots.
            session.Run("milestone Imp", "milestone Slime", "press ToggleSmartphone", "press AppShortcut3");
            Assert.Contains("text \"Owls\"", session.Shown(c_strApp + "CollectionTitle"));
            Assert.Contains("text \"Ravens\"", session.Shown(c_strApp + "CategoryToggles/Categories[1]/Label"));
            Assert.Contains("text \"Schoolmates\"", session.Shown(c_strApp + "SubCategoryGrid/Elements[1]/Title"));
            // A collected item draws its icon at full colour (RGBA starting 1.000) and shows its
            // CollectedIcon. An uncollected one, like the Wisp, is tinted to 0.500 and its
            // CollectedIcon sits at alpha 0.
            Assert.Contains("image ImpIcon RGBA(1.000", session.Shown(c_strApp + "ItemGrid/Items[0]/ItemIcon"));
            Assert.DoesNotContain("alpha 0", session.Shown(c_strApp + "ItemGrid/Items[0]/CollectedIcon"));
            Assert.Contains("image WispIcon RGBA(0.500", session.Shown(c_strApp + "ItemGrid/Items[1]/ItemIcon"));
            Assert.Contains("alpha 0", session.Shown(c_strApp + "ItemGrid/Items[1]/CollectedIcon"));

            Assert.Contains("\"Collected\"", strHover(session, c_strApp + "ItemGrid/Items[0]/Selectable", c_strTooltip + "CollectionState"));
            Assert.Contains("\"Not collected yet\"", strHover(session, c_strApp + "ItemGrid/Items[1]/Selectable", c_strTooltip + "CollectionState"));
            // The title is read from the tooltip still open after hovering the second item, so it
            // names the Wisp.
            Assert.Contains("\"Wisp\"", session.Shown(c_strTooltip + "Title"));
            // Hovering the sub-category toggle turns the same tooltip into a category summary.
            // That summary carries counts and a reputation line instead of a collection state.
            session.Run("hover " + c_strApp + "SubCategoryGrid/Elements[0]/Toggle");
            Assert.Contains("\"Creatures\"", session.Shown(c_strTooltip + "Title"));
            Assert.Contains("\"5/5 discovered\n2 collected\"", session.Host.Show(c_strTooltip + "Description"));
            Assert.Contains("\"Collecting these earns Owls reputation\"", session.Shown(c_strTooltip + "ReputationInfo"));

            // The secondary switch pages the item grid. The next page holds only the Slime, so
            // Items[1] is absent and Shown returns null.
            session.Run("press UISwitchRightSecondary");
            Assert.Contains("image SlimeIcon RGBA(1.000", session.Shown(c_strApp + "ItemGrid/Items[0]/ItemIcon"));
            Assert.Null(session.Shown(c_strApp + "ItemGrid/Items[1]"));
        }

        [Fact]
        public void ASchoolmateTellsOfItsFactionUntilKnownAndAOnePageGridAndACategoryInTheWorksAreRefused()
        {
            using Session session = new Session();
            // No milestones are granted here, so the schoolmate in sub-category 1 (the Schoolmates
            // one) is still unmet.
            session.Run("press ToggleSmartphone", "press AppShortcut3", "click " + c_strApp + "SubCategoryGrid/Elements[1]/Toggle");
            Assert.Contains("\"Earn the Owls' trust to meet Thorn\"", strHover(session, c_strApp + "ItemGrid/Items[0]/Selectable", c_strTooltip + "OptionalInfo"));
            // The optional info parent is present only while there is something to tell. It is
            // gone again once the Owls1 and Thorn milestones are granted.
            Assert.NotNull(session.Shown(c_strTooltip + "OptionalInfoParent"));
            // This sub-category fits on one page, so the page key leaves Items[0] on Thorn instead
            // of moving.
            session.Run("press UISwitchRightSecondary");
            Assert.Contains("image ThornIcon", session.Shown(c_strApp + "ItemGrid/Items[0]/ItemIcon"));

            // The primary switch changes category, from Owls to Ravens.
            session.Run("press UISwitchRightPrimary");
            Assert.Contains("\"Ravens\"", session.Shown(c_strApp + "CollectionTitle"));
            // No third category toggle is shown, and a click on it is refused with an error rather
            // than opening anything.
            Assert.Null(session.Shown(c_strApp + "CategoryToggles/Categories[2]"));
            Assert.Contains("error: nothing at Toggle that can be clicked", session.Run("click " + c_strApp + "CategoryToggles/Categories[2]/Toggle"));
            // A second press from Ravens lands on Owls again, so the category switch wraps around
            // after the last toggle.
            session.Run("press UISwitchRightPrimary");
            Assert.Contains("\"Owls\"", session.Shown(c_strApp + "CollectionTitle"));

            // After the milestones, the toggle is clicked and the item hovered again so the
            // tooltip is rebuilt with the new state. Thorn now counts as collected and the faction
            // hint is gone.
            session.Run("milestone Owls1", "milestone Thorn", "click " + c_strApp + "SubCategoryGrid/Elements[1]/Toggle", "hover " + c_strApp + "ItemGrid/Items[0]/Selectable");
            Assert.Null(session.Shown(c_strTooltip + "OptionalInfoParent"));
            Assert.Contains("\"Collected\"", session.Shown(c_strTooltip + "CollectionState"));
        }

        [Fact]
        public void TheFactionsShowTheirReputationAndRewardsAndSubmitOverOneOpensItsCategory()
        {
            using Session session = new Session();
            // FactionsMilestone makes the factions app openable, and two frames pass before the
            // phone is toggled. The Owls and Ravens milestones plus Mask are granted while the
            // phone is open, then it is closed.
            session.Run("milestone FactionsMilestone", "frames 2", "press ToggleSmartphone", "milestone Owls1", "milestone Owls2", "milestone Ravens1", "milestone Ravens2", "milestone Mask", "press ToggleSmartphone");
            OpenFactions(session);
            // Owls' first reward shows its PendingReward with no alpha entry. Their second reward,
            // not yet reached, has a half-alpha background.
            Assert.DoesNotContain("alpha", session.Shown(c_strFaction + "0]/RewardDisplays[0]/PendingReward"));
            Assert.Contains("alpha 0.5", session.Shown(c_strFaction + "0]/RewardDisplays[1]/Background"));
            // With both Ravens milestones the Ravens display gains a Completed child, and their
            // first reward hides its PendingReward at alpha 0. Owls, at 2/3, have no Completed
            // child.
            Assert.Null(session.Shown(c_strFaction + "0]/ReputationDisplay/Completed"));
            Assert.NotNull(session.Shown(c_strFaction + "1]/ReputationDisplay/Completed"));
            Assert.Contains("alpha 0", session.Shown(c_strFaction + "1]/RewardDisplays[0]/PendingReward"));
            Assert.Contains("\"2/3 reputation\"", strHover(session, c_strFaction + "0]/ReputationInfoSelectable", "SmartTooltipUI/FactionReputationTooltip/ReputationProgress"));
            // While the reputation info is hovered, the input hint tooltip labels the submit
            // action "Open collection".
            Assert.Contains("\"Open collection\"", session.Shown("SmartTooltipUI/InputHintTooltip/InputHints[0]/Action"));
            Assert.Contains("\"Ravens\"", strHover(session, c_strFaction + "1]/OverviewSelectable", "SmartTooltipUI/FactionOverviewTooltip/FactionName"));

            // Submitting over the Ravens' reputation info switches canvases: the factions app goes
            // off and the collection opens on the Ravens' category. UICancel brings the factions
            // app back.
            session.Run("hover " + c_strFaction + "1]/ReputationInfoSelectable", "press UISubmit");
            Assert.False(session.bCanvasOn("SmartphoneApps/FactionsApp"));
            Assert.Contains("\"Ravens\"", session.Shown(c_strApp + "CollectionTitle"));
            session.Run("press UICancel");
            Assert.True(session.bCanvasOn("SmartphoneApps/FactionsApp"));
            // The OpenCollectionButton opens the collection as well, without choosing a category
            // first.
            session.Run("click SmartphoneApps/FactionsApp/OpenCollectionButton");
            Assert.True(session.bCanvasOn("SmartphoneApps/CollectionApp"));
        }

        [Fact]
        public void TheLockedAppAndSubmitOverARewardOpenNothingAndARewardIsLockedThenUnlockedThenCollected()
        {
            using Session session = new Session();
            // Without FactionsMilestone, submitting on the slot leaves the factions canvas off.
            // The faction selectables cannot be hovered either.
            session.Run("press ToggleSmartphone", "hover SmartphoneUI/AppSlots[4]", "press UISubmit");
            Assert.False(session.bCanvasOn("SmartphoneApps/FactionsApp"));
            Assert.Contains("error: the pointer cannot reach", session.Run("hover " + c_strFaction + "0]/ReputationInfoSelectable"));

            // The phone is closed and the milestone granted, then two frames pass. The phone is
            // toggled twice before OpenFactions runs.
            session.Run("press ToggleSmartphone", "milestone FactionsMilestone", "frames 2", "press ToggleSmartphone", "press ToggleSmartphone");
            OpenFactions(session);
            // No Owls milestones are held, so the first reward is Locked. Submitting over it opens
            // no collection, unlike submitting over the reputation info.
            Assert.Contains("CollectionState [text \"Locked\"]", strRewardTooltip(session));
            session.Run("press UISubmit");
            Assert.False(session.bCanvasOn("SmartphoneApps/CollectionApp"));

            // Owls1 and Owls2 move the reward to Unlocked. The Cloak milestone then moves it to
            // Collected, and the app is reopened after each change.
            session.Run("press ToggleSmartphone", "milestone Owls1", "milestone Owls2");
            OpenFactions(session);
            Assert.Contains("CollectionState [text \"Unlocked\"]", strRewardTooltip(session));
            session.Run("press ToggleSmartphone", "milestone Cloak");
            OpenFactions(session);
            Assert.Contains("CollectionState [text \"Collected\"]", strRewardTooltip(session));
        }
    }
}
