/*
 * Checks the interaction UI under IngameHUD/Interaction through text commands. It covers prompts
 * and hold progress near interactables, the timer left after a full hold, and per-player prompts
 * in coop. It also covers the focus hint and target indicator for a targeted entity, and the
 * tutorial's input hints with their controller glyphs. Most values are read as a node's shown text
 * and checked with Contains, so each check pins one part of that text, such as a fill, a position
 * or an alpha.
 */
using ELLEDEX.PlayerProgression;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Interaction prompts, timers, indicators and the focus hint; the tutorial's input hints; the
    /// target indicator and the pause menu's toggle that hides it.
    /// </summary>
    public class InteractionTests
    {
        /// <summary>
        /// Prefix of every interaction path checked in this file.
        /// </summary>
        private const string c_strUI = "IngameHUD/Interaction/";

        [Fact]
        public void NearAnInteractableThePromptShowsFillsWhileHeldAndAFullHoldStartsItsTimerAndDelay()
        {
            using Session session = new Session();
            session.Run("spawn Hero 5 6", "possess Hero 1", "interactable Lever 6 0 0 3 2 Pull the lever");
            // At spawn the hero is away from the lever: the lever's indicator shows, but no prompt
            // does.
            Assert.Null(session.Shown(c_strUI + "InputHintBothPlayers"));
            Assert.NotNull(session.Shown(c_strUI + "InteractableIndicator(Clone)_0"));

            // Standing near the lever and holding Interact shows the prompt with the text that was
            // given to the interactable command.
            session.Run("move Hero 5 0 0", "keydown Interact", "wait 0.5");
            Assert.Contains("text \"Pull the lever\"", session.Shown(c_strUI + "InputHintBothPlayers/InteractionPrompt"));
            // This fill, and the timer's progress and colours below, are pinned to these exact
            // waits. Changing the hold or timer timing or the colours breaks these checks.
            Assert.Contains("fill 0.53", session.Shown(c_strUI + "InputHintBothPlayers/InteractionHoldProgress"));

            session.Run("wait 0.6", "keyup Interact");
            // After the full hold the prompt and the indicator go away and a timer display shows
            // instead. Over the next 4 s its progress falls from 0.93 to 0.58 and its colour turns
            // from yellow to grey.
            Assert.Null(session.Shown(c_strUI + "InputHintBothPlayers"));
            Assert.Null(session.Shown(c_strUI + "InteractableIndicator(Clone)_0"));
            Assert.Contains("progress 0.93 RGBA(1.000, 0.800, 0.000, 1.000)", session.Shown(c_strUI + "TimerDisplay(Clone)/ProgressCircle"));
            session.Run("wait 4");
            Assert.Contains("progress 0.58 RGBA(0.500, 0.500, 0.500, 1.000)", session.Shown(c_strUI + "TimerDisplay(Clone)/ProgressCircle"));
            session.Run("wait 1");
            // One second later the timer is gone and the prompt is back.
            Assert.Null(session.Shown(c_strUI + "TimerDisplay(Clone)"));
            Assert.NotNull(session.Shown(c_strUI + "InputHintBothPlayers"));

            session.Run("move Hero 0 0 0", "press Interact");
            Assert.Null(session.Shown(c_strUI + "InputHintBothPlayers"));
            // Pressing Interact away from the lever hides the prompt and plays the indicator's
            // ping animation.
            Assert.NotNull(session.Shown(c_strUI + "InteractableIndicator(Clone)_0/PingAnimation"));
            // A second interactable with a name already in the world is refused with an error.
            Assert.Contains("error: something named Lever is already there", session.Run("interactable Lever 0 0 0 0 0 Again"));
            session.Run("active Lever off");
            // Making the lever inactive removes its indicator entirely, so zero matches are
            // counted under the interaction canvas.
            Assert.Equal(0, session.iCount("IngameHUD/Interaction", "InteractableIndicator"));
            Assert.Contains("error: nothing named Crate in the world", session.Run("active Crate off"));

            // the button held on after a full hold does not interact again once the lever can be used again
            session.Run("active Lever on", "move Hero 5 0 0", "keydown Interact", "wait 8");
            Assert.Null(session.Shown(c_strUI + "TimerDisplay(Clone)"));
            // The closing bracket makes this match a fill of exactly 0. Without it, a fill such as
            // 0.53 would also contain "fill 0".
            Assert.Contains("fill 0]", session.Shown(c_strUI + "InputHintBothPlayers/InteractionHoldProgress"));
            session.Run("keyup Interact");
        }

        [Fact]
        public void InCoopEachPlayerHasItsOwnPromptAndBothShareOneForTheSameInteractable()
        {
            using Session session = new Session();
            // Friend is moved 20 away, so the two players stand near different interactables.
            session.Run("coop on", "spawn Hero 5 6", "spawn Friend 5 6", "possess Hero 1", "possess Friend 2", "move Friend 20 0 0");
            session.Run("interactable Lever 0 0 1 0 0 Pull the lever", "interactable Door 20 0 1 0 0 Open the door");
            Assert.Contains("text \"Pull the lever\"", session.Shown(c_strUI + "InputHintP1/InteractionPrompt"));
            Assert.Contains("text \"Open the door\"", session.Shown(c_strUI + "InputHintP2/InteractionPrompt"));

            // With both players near the lever, player 1's own prompt goes and one shared prompt
            // shows the lever instead.
            session.Run("move Friend 0 0 0");
            Assert.Null(session.Shown(c_strUI + "InputHintP1"));
            Assert.Contains("text \"Pull the lever\"", session.Shown(c_strUI + "InputHintBothPlayers/InteractionPrompt"));
        }

        [Fact]
        public void TheFocusHintAndTargetIndicatorFollowTheTargetAndTheOptionHidesTheIndicator()
        {
            using Session session = new Session();
            session.Run("spawn Hero 5 6", "possess Hero 1", "spawn Goblin 30 40", "move Goblin 2 0 0", "target Goblin");
            // Positions are screen points. The focus hint has the indicator's x, at y 630 against
            // the indicator's 540.
            Assert.Contains("at 1092.3, 630", session.Shown(c_strUI + "FocusTargetInputHintBothPlayers"));
            Assert.Equal(c_strUI + "TargetIndicatorP1 [at 1092.3, 540; alpha 1]", session.Shown(c_strUI + "TargetIndicatorP1"));
            // A soft target shows no glow. The hard target below adds the glow and removes the
            // focus hint.
            Assert.Null(session.Shown(c_strUI + "TargetIndicatorP1/HardLockGlow"));

            session.Run("target Goblin hard");
            Assert.Null(session.Shown(c_strUI + "FocusTargetInputHintBothPlayers"));
            Assert.NotNull(session.Shown(c_strUI + "TargetIndicatorP1/HardLockGlow"));

            // Moving the goblin from x 2 to x -2 mirrors the indicator about x 960: 1092.3 − 960 =
            // 132.3 and 960 − 132.3 = 827.7.
            session.Run("move Goblin -2 0 0", "target Goblin", "wait 0.5");
            Assert.Contains("at 827.7, 540; alpha 1", session.Shown(c_strUI + "TargetIndicatorP1"));
            // The option hides the indicator through its alpha, so the node is still shown.
            session.Run("press TogglePause", "click PauseUI/Options/TargetingIndicatorToggle/HideTargetingIndicatorToggle", "press TogglePause");
            Assert.Contains("alpha 0", session.Shown(c_strUI + "TargetIndicatorP1"));
        }

        [Fact]
        public void InTheTutorialAHintShowsUntilDoneAndTheNextFollowsWithTheActiveControllersGlyph()
        {
            using Session session = new Session();
            // With the tutorial not on, a new story game shows no input hint.
            session.Run("newgame story", "spawn Hero 5 6", "possess Hero 1", "frames 2");
            Assert.Null(session.Shown(c_strUI + "TutorialInputHint"));

            // the phone left open when the scene goes is closed in the new one
            session.Run("tutorial on", "press ToggleSmartphone", "newgame story", "spawn Hero 5 6", "possess Hero 1", "frames 2");
            Assert.Contains("text \"Open your phone\"", session.Shown(c_strUI + "TutorialInputHint/Text"));
            // The first hint has a single glyph frame holding the keyboard glyph. Switching the
            // controller to a joystick swaps that glyph in place.
            Assert.Contains("image ToggleSmartphone RGBA", session.Shown(c_strUI + "TutorialInputHint/GlyphFrame[0]/InputGlyphs[0]"));
            Assert.Null(session.Shown(c_strUI + "TutorialInputHint/GlyphFrame[1]"));
            session.Run("controller joystick");
            Assert.Contains("image ToggleSmartphone (Joystick)", session.Shown(c_strUI + "TutorialInputHint/GlyphFrame[0]/InputGlyphs[0]"));

            // Opening and then closing the phone completes the first hint. The next hint appears,
            // and the completed hint's name is kept in the static set in ProgressionSaveData.
            session.Run("press ToggleSmartphone", "frames 2", "press ToggleSmartphone", "frames 2");
            Assert.Contains("text \"Hold to interact\"", session.Shown(c_strUI + "TutorialInputHint/Text"));
            Assert.Contains("OpenPhoneHint", ProgressionSaveData.s_hashCompletedTutorialInputHints);

            // Holding Interact for 1.2 s near the lever completes the hold hint, and no further
            // hint shows after it.
            session.Run("interactable Lever 1 0 0 0 0 Pull the lever", "hold Interact 1.2", "frames 2");
            Assert.Null(session.Shown(c_strUI + "TutorialInputHint"));
        }
    }
}
