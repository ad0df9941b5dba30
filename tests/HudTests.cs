/*
 * Drives a Session with text commands through Run and reads the HUD back. bCanvasOn reports
 * whether the canvas at a path is on, and Shown gives a node's shown text or null. The tests check
 * which events hide the whole IngameHUD canvas and which hide only its child canvases. They also
 * check how the blockers and dependencies that IngameHUD keeps per object combine. Each test
 * builds its own Session and disposes it at the end.
 */
using ELLEDEX.UI.Ingame;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The HUD frame and its visibility.
    /// </summary>
    public class HudTests
    {
        [Fact]
        public void DialogueAndBlockerEventsHideTheHudAndTheTutorialHidesThePlayerCanvases()
        {
            using Session session = new Session();
            // A fresh session starts with the whole HUD and these child canvases on, and every
            // change below is measured against this.
            Assert.True(session.bCanvasOn("IngameHUD"));
            Assert.True(session.bCanvasOn("IngameHUD/MiniMap"));
            Assert.True(session.bCanvasOn("IngameHUD/PlayerHealth"));

            session.Run("dialogue on");
            Assert.False(session.bCanvasOn("IngameHUD"));
            // With the HUD canvas off, Shown gives null for the minimap, not a hidden entry.
            Assert.Null(session.Shown("IngameHUD/MiniMap"));
            session.Run("dialogue off");
            Assert.True(session.bCanvasOn("IngameHUD/MiniMap"));

            session.Run("hudblocker add");
            Assert.False(session.bCanvasOn("IngameHUD"));
            session.Run("hudblocker remove");
            Assert.True(session.bCanvasOn("IngameHUD"));

            // The tutorial keeps the HUD canvas on but hides the player canvases. Later steps
            // bring them back one at a time: PlayerHUD1 first, then PlayerHealth, and the minimap
            // only when the tutorial ends.
            session.Run("tutorial on");
            Assert.True(session.bCanvasOn("IngameHUD"));
            Assert.False(session.bCanvasOn("IngameHUD/MiniMap"));
            Assert.False(session.bCanvasOn("IngameHUD/PlayerHealth"));
            Assert.False(session.bCanvasOn("IngameHUD/PlayerHUD1"));
            session.Run("tutorial firstspell");
            Assert.True(session.bCanvasOn("IngameHUD/PlayerHUD1"));
            Assert.False(session.bCanvasOn("IngameHUD/PlayerHealth"));
            session.Run("tutorial exitroom");
            Assert.True(session.bCanvasOn("IngameHUD/PlayerHealth"));
            Assert.False(session.bCanvasOn("IngameHUD/MiniMap"));
            session.Run("tutorial off");
            Assert.True(session.bCanvasOn("IngameHUD/MiniMap"));
        }

        [Fact]
        public void TheShowIngameUiToggleHidesTheHudTheBuildInfoAndThePlayersMarkers()
        {
            using Session session = new Session();
            session.Run("spawn Hero 4 4");
            Assert.NotNull(session.Shown("World/Hero/GroundMarker/Marker"));

            // Pausing turns the HUD off by itself, so the menu is closed again before the checks.
            // Otherwise the HUD check would pass whatever the toggle did.
            session.Run("press TogglePause", "click PauseUI/Options/ShowIngameUiToggle", "press TogglePause");
            // The toggle's own shown text confirms it flipped to off. The second round below flips
            // it back on.
            Assert.Contains("toggle off", session.Host.Show("PauseUI/Options/ShowIngameUiToggle"));
            Assert.False(session.bCanvasOn("IngameHUD"));
            Assert.Null(session.Shown("BuildInfoDisplay"));
            Assert.Null(session.Shown("World/Hero/GroundMarker/Marker"));
            Assert.Null(session.Shown("World/Hero/TargetingTrigger/TargetingVisuals"));

            session.Run("press TogglePause", "click PauseUI/Options/ShowIngameUiToggle", "press TogglePause");
            Assert.True(session.bCanvasOn("IngameHUD"));
            Assert.NotNull(session.Shown("BuildInfoDisplay"));
            Assert.NotNull(session.Shown("World/Hero/TargetingTrigger/TargetingVisuals"));
        }

        [Fact]
        public void BlockersOfTheWholeHudAreCountedAndAnExtraRemoveIsIgnored()
        {
            using Session session = new Session();
            // Trace: the blocker and the dialogue each hide the HUD. Removing the blocker still
            // leaves the dialogue hiding it, so the HUD stays off until dialogue off.
            session.Run("hudblocker add", "dialogue on", "hudblocker remove");
            Assert.False(session.bCanvasOn("IngameHUD"));
            session.Run("dialogue off");
            Assert.True(session.bCanvasOn("IngameHUD"));

            // This remove has nothing to remove. Had it pushed the count below zero, the add after
            // it would only bring the count back to zero and the HUD would show; it stays off.
            session.Run("hudblocker remove", "hudblocker add");
            Assert.False(session.bCanvasOn("IngameHUD"));
        }

        [Fact]
        public void CanvasBlockersAndDependenciesAreCountedPerObject()
        {
            using Session session = new Session();
            object blockerA = new object();
            object blockerB = new object();
            IngameHUD hud = IngameHUD.Instance;

            // blockerA is added twice and removed once, yet the minimap shows once blockerB is
            // removed too. A second add by the same object therefore does not stack.
            hud.AddCanvasVisibilityBlocker(IngameHUDCanvasFlags.MiniMap, blockerA);
            hud.AddCanvasVisibilityBlocker(IngameHUDCanvasFlags.MiniMap, blockerA);
            hud.AddCanvasVisibilityBlocker(IngameHUDCanvasFlags.MiniMap, blockerB);
            hud.RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.MiniMap, blockerA);
            Assert.False(session.bCanvasOn("IngameHUD/MiniMap"));
            hud.RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.MiniMap, blockerB);
            Assert.True(session.bCanvasOn("IngameHUD/MiniMap"));

            // a canvas shows only while something depends on it, and a blocker wins over dependencies
            Assert.False(session.bCanvasOn("IngameHUD/Challenges"));
            // One call covers both flags. PlayerHUDs is made to depend on blockerA below, but the
            // blocker for player index 0 keeps PlayerHUD1 off while PlayerHUD2 shows.
            hud.AddCanvasVisibilityDependency(IngameHUDCanvasFlags.Challenges | IngameHUDCanvasFlags.StoryObjectives, blockerA);
            Assert.True(session.bCanvasOn("IngameHUD/Challenges"));
            Assert.True(session.bCanvasOn("IngameHUD/StoryObjectives"));
            hud.AddPlayerCanvasVisibilityBlocker(0, blockerB);
            hud.AddCanvasVisibilityDependency(IngameHUDCanvasFlags.PlayerHUDs, blockerA);
            Assert.False(session.bCanvasOn("IngameHUD/PlayerHUD1"));
            Assert.True(session.bCanvasOn("IngameHUD/PlayerHUD2"));
            // blockerB never added a Challenges dependency, so removing it changes nothing. Only
            // blockerA's own removal hides the canvas again.
            hud.RemoveCanvasVisibilityDependency(IngameHUDCanvasFlags.Challenges, blockerB);
            Assert.True(session.bCanvasOn("IngameHUD/Challenges"));
            hud.RemoveCanvasVisibilityDependency(IngameHUDCanvasFlags.Challenges, blockerA);
            Assert.False(session.bCanvasOn("IngameHUD/Challenges"));
        }

        [Fact]
        public void AStorySequenceHidesThePlayerCanvasesAndThePreRaidBoonShowsTheChallenges()
        {
            using Session session = new Session();
            // A story sequence hides the same player canvases as the tutorial, and story off
            // brings the health back.
            session.Run("story Intro");
            Assert.False(session.bCanvasOn("IngameHUD/MiniMap"));
            Assert.False(session.bCanvasOn("IngameHUD/PlayerHealth"));
            session.Run("story off");
            Assert.True(session.bCanvasOn("IngameHUD/PlayerHealth"));

            // Challenges follows the game state: it is on in PreRaidBoon and off again after the
            // change to Dungeon.
            session.Run("state PreRaidBoon");
            Assert.True(session.bCanvasOn("IngameHUD/Challenges"));
            session.Run("state Dungeon");
            Assert.False(session.bCanvasOn("IngameHUD/Challenges"));
        }
    }
}
