/*
 * Checks the screens that close a run. A defeat's game over screen pages through its medals with a
 * switch input, then shows the run's numbers and a button back to the hub. Finishing the game
 * rolls credits over their own music, then shows the victory screen, the outro's lifetime stats
 * and a game-completed screen that pauses the game. That screen depends on a milestone written to
 * the save folder's Progression.json, so a second session over the same folder does not show it.
 */
using System.IO;
using ELLEDEX.GameState;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game over screen of a defeat (medals in pages, the run's numbers, back to the hub) and the
    /// game's end (credits and their music, the victory screen, the lifetime stats, the game-completed screen).
    /// </summary>
    public class RunEndTests
    {
        /// <summary>
        /// Finishes the game in a run and skips the credits after two seconds, then goes on past the victory screen and
        /// the lifetime stats; true when the credits were gone at once.
        /// </summary>
        private static bool bFinishGameSkippingCredits(Session _session)
        {
            // Cancel after two seconds of credits skips them. The run needs a seed, a floor and a
            // possessed character, as finishgame outside a run is refused.
            _session.Run("spawn Hero 5 6", "possess Hero 1", "seed R1", "floor Sanctum", "finishgame", "wait 2", "press UICancel");
            // This is read right after the cancel, before the waits below.
            bool bSkipped = !_session.bCanvasOn("CreditsUI");
            // Three seconds bring the victory screen, whose two pages are passed; after the
            // outro's lifetime stats, cancel leaves them.
            _session.Run("wait 3", "click GameOverUI/BtnNextPage", "click GameOverUI/BtnContinue", "wait 2", "press UICancel", "wait 2");
            return bSkipped;
        }

        [Fact]
        public void ADefeatShowsTheRunsMedalsInPagesAndItsNumbersThenReturnsThePlayersToTheHub()
        {
            using Session session = new Session();
            // A floor is entered and stats are set so the game over screen has medals and numbers
            // to show.
            session.Run("spawn Hero 5 6", "possess Hero 1", "seed R1", "floor Crypt", "stat DuelsWon 21", "stat RoomsExplored 3",
                "stat ExperienceGained 120", "stat GoldLost 30", "damage Hero 10", "wait 2");
            Assert.Contains("text \"Game over\"", session.Shown("GameOverUI/EndOfDungeon"));
            Assert.Contains("alpha 1", session.Shown("GameOverUI/CanvasGroupMedals"));
            // 21 duels earn the silver duelist medal, shown second on the first medal page.
            Assert.Contains("SilverDuelistIcon", session.Shown("GameOverUI/MedalDisplays[1]/MedalIcon"));
            Assert.Contains("GameOverMusic playing", session.Run("audio GameOverUI/AudioSource"));
            // The switch input turns the medal page; the next page holds only the pathfinder
            // medal.
            session.Run("press UISwitchRightPrimary");
            Assert.Contains("PathfinderIcon", session.Shown("GameOverUI/MedalDisplays[0]/MedalIcon"));
            Assert.Null(session.Shown("GameOverUI/MedalDisplays[1]"));

            // Return to hub cannot be clicked from the medal page; it becomes clickable once the
            // next page is open.
            Assert.Contains("error: nothing at BtnReturnToHub that can be clicked", session.Run("click GameOverUI/BtnReturnToHub"));
            session.Run("click GameOverUI/BtnNextPage");
            Assert.Contains("text \"120\"", session.Shown("GameOverUI/ExperienceGained"));
            Assert.Contains("text \"30\"", session.Shown("GameOverUI/GoldLost"));
            // On the numbers page the medal group is faded out.
            Assert.Contains("alpha 0", session.Shown("GameOverUI/CanvasGroupMedals"));
            // Returning takes two seconds, after which the hub state is set, the loading screen
            // has faded and the minimap names the Dormitory.
            session.Run("click GameOverUI/BtnReturnToHub", "wait 2");
            Assert.False(session.bCanvasOn("GameOverUI"));
            Assert.Equal(GameStateManager.GameState.Hub, GameStateManager.eGameState);
            Assert.Contains("alpha 0", session.Shown("LoadingScreen"));
            Assert.Contains("text \"Dormitory\"", session.Shown("IngameHUD/MiniMap/FloorName"));
            // The first health fragment is full again in the hub after the defeat.
            Assert.Contains("fill 1", session.Shown("IngameHUD/PlayerHealth/HealthDisplayP1/HealthFragmentContainers[0]/Fragments[0]"));
        }

        [Fact]
        public void FinishingTheGameRollsTheCreditsOverTheirMusicThenShowsTheVictoryTheLifetimeStatsAndTheGameCompletedScreen()
        {
            using Session session = new Session();
            Assert.Contains("error: the game is finished in a run", session.Run("finishgame"));
            session.Run("spawn Hero 5 6", "possess Hero 1", "seed R1", "floor Sanctum", "stat FoesDefeated 7", "finishgame", "wait 2");
            Assert.True(session.bCanvasOn("CreditsUI"));
            // The credits music plays at 0.8 while the game music is stopped at volume 0.
            Assert.Contains("CreditsMusic playing, volume 0.8", session.Run("audio CreditsUI/CreditsAudioSource"));
            Assert.Contains("GameMusic stopped, volume 0]", session.Run("audio CreditsUI/OtherAudioSource"));
            session.Run("wait 7");
            // Seven seconds in, the credits content has moved to 0, 9.
            Assert.Contains("at 0, 9", session.Shown("CreditsUI/CreditsArea/Content"));
            session.Run("wait 2");
            Assert.False(session.bCanvasOn("CreditsUI"));
            // Once the credits end, the game music plays again at 0.6 and the credits music is
            // stopped at 0.
            Assert.Contains("GameMusic playing, volume 0.6", session.Run("audio CreditsUI/OtherAudioSource"));
            Assert.Contains("CreditsMusic stopped, volume 0]", session.Run("audio CreditsUI/CreditsAudioSource"));

            session.Run("wait 3");
            Assert.Contains("text \"The curse is lifted\"", session.Shown("GameOverUI/EndOfDungeon"));
            // Next page and then continue take the victory screen away and lead to the outro scene
            // with its lifetime stats.
            session.Run("click GameOverUI/BtnNextPage", "click GameOverUI/BtnContinue", "wait 2");
            // The lifetime stats include the FoesDefeated count of 7 set in this run.
            Assert.Contains("text \"7\"", session.Shown("GameOutroScene/LifetimeStatsUI/FoesDefeated"));
            session.Run("press UICancel", "wait 2");
            Assert.False(session.bCanvasOn("GameOutroUI"));
            // Cancelling the outro removes its scene, and the game-completed screen comes up,
            // pausing the game until it is cancelled.
            Assert.Null(session.Shown("GameOutroScene"));
            Assert.True(session.bCanvasOn("GameCompletedScreen"));
            Assert.True(GameStateManager.bGamePaused);
            session.Run("press UICancel");
            Assert.False(session.bCanvasOn("GameCompletedScreen"));
            Assert.False(GameStateManager.bGamePaused);
        }

        [Fact]
        public void CancelSkipsTheCreditsAndTheGameCompletedScreenShowsOnlyUntilItsMilestoneIsSaved()
        {
            string strSaveFolder;
            using (Session session = new Session())
            {
                strSaveFolder = session.strSaveFolder;
                // The helper returns true here: cancel removed the credits at once.
                Assert.True(bFinishGameSkippingCredits(session));
                Assert.True(session.bCanvasOn("GameCompletedScreen"));
                session.Run("press UICancel");
            }
            // After the session is disposed, the milestone is in the save folder's
            // Progression.json.
            Assert.Contains("GameCompletedMilestone", File.ReadAllText(Path.Combine(strSaveFolder, "Progression.json")));

            using (Session session = new Session(strSaveFolder))
            {
                // The helper's result is not checked here; the assertions look only at the end
                // state, with neither the outro UI nor the completed screen up.
                bFinishGameSkippingCredits(session);
                Assert.False(session.bCanvasOn("GameOutroUI"));
                Assert.False(session.bCanvasOn("GameCompletedScreen"));
            }
        }
    }
}
