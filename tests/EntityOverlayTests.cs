/*
 * Covers the HUD drawn over entities by spawning, moving and damaging them with Session commands.
 * Positions, sizes, fills and colours are then read from the overlay canvases. ClickOption opens
 * the pause menu, clicks one HUD option and closes the menu, so a second call on the same option
 * turns it off again. Counts use iCount with a regex over a canvas's dump, which is why
 * parentheses, brackets and dots in the patterns are escaped.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// The UI over the entities: health bars and the boss bar, cast bars, keywords and the players'
    /// offscreen indicators, with the pause menu's options that show them.
    /// </summary>
    public class EntityOverlayTests
    {
        private const string c_strOptions = "PauseUI/Options/HUDOptionsToggles/";

        private static void ClickOption(Session _session, string _strToggle)
        {
            _session.Run("press TogglePause", "click " + c_strOptions + _strToggle, "press TogglePause");
        }

        [Fact]
        public void HealthBarsShowWidthAndHealthAndTheBossBarHidesTheMinimapUntilTheBossDies()
        {
            using Session session = new Session();
            // The Goblin is moved 2 units sideways so its bar lands apart from the Ogre's. The
            // bars are then at 1092.3 and 960 on the same height, with widths 58 and 70.
            session.Run("spawn Goblin 30 40", "spawn Ogre 80 100", "move Goblin 2 0 0");
            // Health bars stay off until the option is clicked.
            Assert.False(session.bCanvasOn("IngameHUD/EntityHealth/DebugCanvas"));
            ClickOption(session, "HealthBarsToggle");
            Assert.Equal(2, session.iCount("IngameHUD/EntityHealth/DebugCanvas", "HealthDisplay\\(Clone\\) \\["));
            Assert.Equal(1, session.iCount("IngameHUD/EntityHealth/DebugCanvas", "at 1092.3, 540; size 58 x 100"));
            Assert.Equal(1, session.iCount("IngameHUD/EntityHealth/DebugCanvas", "at 960, 540; size 70 x 100"));

            session.Run("damage Goblin 10");
            // After 10 damage one bar is at fill 0.5 and coloured RGBA(0.5, 0.5, 0).
            Assert.Equal(1, session.iCount("IngameHUD/EntityHealth/DebugCanvas", "RGBA\\(0.500, 0.500, 0.000, 1.000\\) fill 0.5"));
            // Twenty more damage and a frame remove the Goblin's display, leaving only the Ogre's.
            session.Run("damage Goblin 20", "frames 1");
            Assert.Equal(1, session.iCount("IngameHUD/EntityHealth/DebugCanvas", "HealthDisplay\\(Clone\\) \\["));

            // A boss alone does not hide the minimap. It goes off only once the boss is aggroed
            // and some frames pass.
            session.Run("boss Dragon 200 200");
            Assert.True(session.bCanvasOn("IngameHUD/MiniMap"));
            session.Run("aggro Dragon", "damage Dragon 50", "frames 10");
            Assert.False(session.bCanvasOn("IngameHUD/MiniMap"));
            Assert.Contains("text \"Dragon\"", session.Shown("IngameHUD/EntityHealth/BossHealthAnchor/BossHealthDisplay(Clone)/EntityName"));
            // After 50 damage the health fill is 0.75. The LostHealth fill still reads above 0.9
            // ten frames later, trailing behind.
            Assert.Contains("fill 0.75", session.Shown("IngameHUD/EntityHealth/BossHealthAnchor/BossHealthDisplay(Clone)/HealthBar"));
            Assert.Matches("fill 0\\.9\\d", session.Shown("IngameHUD/EntityHealth/BossHealthAnchor/BossHealthDisplay(Clone)/LostHealth"));
            // Killing the boss brings the minimap back. The dead Goblin no longer exists, so aggro
            // on it fails.
            session.Run("damage Dragon 150", "frames 1");
            Assert.True(session.bCanvasOn("IngameHUD/MiniMap"));
            Assert.Contains("error: no entity named Goblin", session.Run("aggro Goblin"));
        }

        [Fact]
        public void ACompanionsHealthBarShowsWithoutTheOption()
        {
            using Session session = new Session();
            session.Run("spawn Imp 5 10", "move Imp 2 0 0");
            // With the health bar option off, a plain entity gets no bar on the default canvas.
            Assert.Null(session.Shown("IngameHUD/EntityHealth/DefaultCanvas/HealthDisplay(Clone)"));
            // Making the Imp a companion gives it a bar without the option, at the moved position
            // 1092.3, 540.
            session.Run("companion Imp");
            Assert.Contains("at 1092.3, 540", session.Shown("IngameHUD/EntityHealth/DefaultCanvas/HealthDisplay(Clone)"));
            Assert.Contains("error: no entity named Ghost", session.Run("companion Ghost"));
        }

        [Fact]
        public void ACastBarFillsWithTheCastAndRunsBackDuringRecoveryWhileTheOptionIsOn()
        {
            using Session session = new Session();
            // The hero gets Fireball and is possessed by player 1 so it can cast from Slot1.
            session.Run("spawn Hero 5 6", "spell Fireball", "possess Hero 1");
            ClickOption(session, "CastbarToggle");
            session.Run("cast Slot1", "frames 5");
            // Five frames into the cast, the circle is at 0.4 and yellow.
            Assert.Contains("progress 0.4 RGBA(1.000, 0.800, 0.000, 1.000)", session.Shown("IngameHUD/CastBars/CastBarPrefab(Clone)/ProgressCircle"));
            session.Run("frames 10");
            // Ten frames later it is grey at 0.93, the recovery phase running the bar back.
            Assert.Contains("progress 0.93 RGBA(0.500, 0.500, 0.500, 1.000)", session.Shown("IngameHUD/CastBars/CastBarPrefab(Clone)/ProgressCircle"));
            session.Run("wait 1");
            // A second later the cast bar has faded to alpha 0.
            Assert.Contains("alpha 0", session.Shown("IngameHUD/CastBars/CastBarPrefab(Clone)"));

            // A second click turns the option off and the CastBars canvas goes off.
            ClickOption(session, "CastbarToggle");
            Assert.False(session.bCanvasOn("IngameHUD/CastBars"));
        }

        [Fact]
        public void AKeywordShowsOverItsEntityEmptiesAndGoesButNotForConstantEffectsOrEntitiesOffScreen()
        {
            using Session session = new Session();
            session.Run("spawn Goblin 30 40", "move Goblin 2 0 0");
            ClickOption(session, "KeywordToggle");
            // Burning lasts 2 seconds while Cursed is constant. After 15 frames only Burning is
            // listed, with its icon's fill at 0.72.
            session.Run("effect Goblin Burning 2", "effect Goblin Cursed constant", "frames 15");
            Assert.Contains("at 1092.3, 540", session.Shown("IngameHUD/Keywords/KeywordListPrefab(Clone)"));
            Assert.Equal(1, session.iCount("IngameHUD/Keywords", "Icon \\[image BurningIcon .* fill 0.72"));
            Assert.Equal(0, session.iCount("IngameHUD/Keywords", "CursedIcon"));
            // Once the timed effect runs out its display goes, leaving no KeywordDisplay at all.
            session.Run("wait 2");
            Assert.Equal(0, session.iCount("IngameHUD/Keywords", "KeywordDisplay"));

            // Moved 40 units away, the Goblin is off screen, so a new effect brings up no keyword
            // list.
            session.Run("effect Goblin Frozen 3", "move Goblin 40 0 0");
            Assert.Null(session.Shown("IngameHUD/Keywords/KeywordListPrefab(Clone)"));
        }

        [Fact]
        public void TheKeywordAndCastBarOptionsStayOnInANewGame()
        {
            using Session session = new Session();
            ClickOption(session, "KeywordToggle");
            ClickOption(session, "CastbarToggle");
            // The options clicked before newgame stay on in the new game, and their canvases are
            // on as well.
            session.Run("newgame", "press TogglePause");
            Assert.Contains("toggle on", session.Shown(c_strOptions + "KeywordToggle"));
            Assert.Contains("toggle on", session.Shown(c_strOptions + "CastbarToggle"));
            Assert.StartsWith("IngameHUD/Keywords [canvas on]", session.Host.Show("IngameHUD/Keywords"));
            Assert.StartsWith("IngameHUD/CastBars [canvas on]", session.Host.Show("IngameHUD/CastBars"));
        }

        [Fact]
        public void InCoopAnOffscreenPlayerIsHeldAtTheScreensEdgeWithAnArrow()
        {
            using Session session = new Session();
            // Coop adds a second player's hero, 3 units sideways, which stays on screen. Its
            // indicator sits over it at 1158.4, 540 with no arrow.
            session.Run("coop on", "hero Hero 5 5 1", "hero Friend 5 5 2", "move Friend 3 0 0");
            Assert.Equal("IngameHUD/OffscreenIndicators/OffscreenIndicatorP2 [at 1158.4, 540]", session.Shown("IngameHUD/OffscreenIndicators/OffscreenIndicatorP2"));
            Assert.Null(session.Shown("IngameHUD/OffscreenIndicators/OffscreenIndicatorP2/Arrow"));

            // At 40 units the indicator is clamped to x 1920 and gains an arrow.
            session.Run("move Friend 40 0 0");
            Assert.Contains("at 1920, 540", session.Shown("IngameHUD/OffscreenIndicators/OffscreenIndicatorP2"));
            Assert.NotNull(session.Shown("IngameHUD/OffscreenIndicators/OffscreenIndicatorP2/Arrow"));

            // Turning coop off removes the arrow.
            session.Run("coop off");
            Assert.Null(session.Shown("IngameHUD/OffscreenIndicators/OffscreenIndicatorP2/Arrow"));
            Assert.Contains("error: player 3's hero comes first", session.Run("hero Third 5 5 1"));
        }
    }
}
