/*
 * Starts story sequences, unlocks milestones and switches game state by command. The tests then
 * count objective lines under IngameHUD/StoryObjectives and read the StoryRecapUI's title, artwork
 * and act tabs. iObjectives matches objectives by their exact text.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// The story's objectives on the HUD, done by their milestones, and the recap of the acts unlocked so far.
    /// </summary>
    public class StoryTests
    {
        private const string c_strObjectives = "IngameHUD/StoryObjectives";

        /// <summary>
        /// Counts objective lines whose text equals the given one. The text goes into a regex, so
        /// it must contain no pattern characters.
        /// </summary>
        private static int iObjectives(Session _session, string _strText)
        {
            return _session.iCount(c_strObjectives, "/Objective \\[text \"" + _strText + "\"\\]");
        }

        [Fact]
        public void TheSequencesObjectivesAreListedAndEachLeavesTheListWhenItsMilestoneIsUnlocked()
        {
            using Session session = new Session();
            // The list's canvas is off until a sequence gives it objectives, and it plays its
            // highlight once filled.
            Assert.False(session.bCanvasOn(c_strObjectives));
            session.Run("sequence Arrival");
            Assert.True(session.bCanvasOn(c_strObjectives));
            Assert.Contains("animation playing", session.Shown(c_strObjectives + "/HighlightAnim"));
            Assert.Equal(1, iObjectives(session, "Find your dormitory"));
            Assert.Equal(1, iObjectives(session, "Meet the headmaster"));

            // Each milestone removes only its own objective, and the last one hides the list.
            session.Run("milestone FindDormitory");
            Assert.Equal(0, iObjectives(session, "Find your dormitory"));
            Assert.Equal(1, iObjectives(session, "Meet the headmaster"));
            session.Run("milestone MeetHeadmaster");
            Assert.False(session.bCanvasOn(c_strObjectives));
        }

        [Fact]
        public void TheRecapPagesThroughTheUnlockedActsAndWrapsAround()
        {
            using Session session = new Session();
            // Four milestones unlock two acts, so the recap has tabs 0 and 1 and no third.
            session.Run("milestone FindDormitory", "milestone MeetHeadmaster", "milestone SearchLibrary", "milestone FindLostPage", "recap");
            Assert.True(session.bCanvasOn("StoryRecapUI"));
            Assert.Contains("\"Act 1: A new school\"", session.Shown("StoryRecapUI/Title"));
            Assert.Contains("image ArrivalArtwork", session.Shown("StoryRecapUI/Artwork"));
            Assert.NotNull(session.Shown("StoryRecapUI/ActTabs/Tabs[1]"));
            Assert.Null(session.Shown("StoryRecapUI/ActTabs/Tabs[2]"));

            // Paging right from the last act wraps to the first, and paging left wraps back.
            session.Run("press UISwitchRightPrimary");
            Assert.Contains("\"Act 2: Whispers in the library\"", session.Shown("StoryRecapUI/Title"));
            Assert.Contains("toggle on", session.Shown("StoryRecapUI/ActTabs/Tabs[1]/Toggle"));
            session.Run("press UISwitchRightPrimary");
            Assert.Contains("\"Act 1: A new school\"", session.Shown("StoryRecapUI/Title"));
            session.Run("press UISwitchLeftPrimary");
            Assert.Contains("\"Act 2: Whispers in the library\"", session.Shown("StoryRecapUI/Title"));
            session.Run("press UICancel");
            Assert.False(session.bCanvasOn("StoryRecapUI"));
        }

        [Fact]
        public void ObjectivesEndWithTheirSequenceStartOnlyUntilDoneOutliveTheSceneAndHideInTheEditorAfterTheTutorial()
        {
            using Session session = new Session();
            // An objective whose milestone is already unlocked is not listed when its sequence
            // starts.
            session.Run("milestone FindDormitory", "sequence Arrival");
            Assert.Equal(0, iObjectives(session, "Find your dormitory"));
            Assert.Equal(1, iObjectives(session, "Meet the headmaster"));
            // A story new game keeps the remaining objective, and starting Library then drops it
            // and leaves two objectives.
            session.Run("newgame story");
            Assert.Equal(1, iObjectives(session, "Meet the headmaster"));
            session.Run("sequence Library");
            Assert.Equal(0, iObjectives(session, "Meet the headmaster"));
            Assert.Equal(2, session.iCount(c_strObjectives, "/Objective \\["));
            // Turning the story off hides the list.
            session.Run("story off");
            Assert.False(session.bCanvasOn(c_strObjectives));

            // in the editor the list hides once the tutorial is done; done while hidden, it stays away after
            session.Run("sequence Arrival", "state Edit");
            Assert.True(session.bCanvasOn(c_strObjectives));
            // After the tutorial milestone, entering Edit hides the list, and finishing its
            // objective there keeps it hidden in the Hub.
            session.Run("state Hub", "milestone TutorialCompletedMilestone", "state Edit");
            Assert.False(session.bCanvasOn(c_strObjectives));
            session.Run("milestone MeetHeadmaster", "state Hub");
            Assert.False(session.bCanvasOn(c_strObjectives));
            // A sequence started in Edit shows again in the Hub, with the highlight playing.
            session.Run("state Edit", "sequence Library", "wait 1", "state Hub");
            Assert.True(session.bCanvasOn(c_strObjectives));
            Assert.Contains("animation playing", session.Shown(c_strObjectives + "/HighlightAnim"));
        }

        [Fact]
        public void OneActDoesNotPageAnActUnlockedLaterJoinsAtTheNextOpeningAndAnUnknownSequenceIsAnError()
        {
            using Session session = new Session();
            // With one act unlocked, paging does nothing and no second tab exists.
            session.Run("milestone FindDormitory", "milestone MeetHeadmaster", "recap", "press UISwitchRightPrimary");
            Assert.Contains("\"Act 1: A new school\"", session.Shown("StoryRecapUI/Title"));
            Assert.Null(session.Shown("StoryRecapUI/ActTabs/Tabs[1]"));
            // Acts unlocked while the recap is closed appear the next time it opens, and paging
            // left from act 1 wraps to act 2.
            session.Run("press UICancel", "milestone SearchLibrary", "milestone FindLostPage", "recap");
            Assert.NotNull(session.Shown("StoryRecapUI/ActTabs/Tabs[1]"));
            session.Run("press UISwitchLeftPrimary");
            Assert.Contains("\"Act 2: Whispers in the library\"", session.Shown("StoryRecapUI/Title"));

            // An unknown sequence name and a missing argument both print errors.
            Assert.Contains("error: the story has no sequence Dungeon", session.Run("sequence Dungeon"));
            Assert.Contains("error: sequence needs more arguments", session.Run("sequence"));
        }
    }
}
