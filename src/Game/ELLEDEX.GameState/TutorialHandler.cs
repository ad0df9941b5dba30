/*
 * Tracks the tutorial flag and broadcasts tutorial steps as static events; only SetTutorialState
 * changes state, and the other two methods just raise events.
 */
using System;

namespace ELLEDEX.GameState
{
    /// <summary>
    /// The tutorial's progress: in or out of it, the first spell acquired, the exit room entered.
    /// </summary>
    public static class TutorialHandler
    {
        public class TutorialStateData
        {
            public bool m_bInTutorial;
        }

        public delegate void TutorialStateEvent(TutorialStateData _stateData);

        public static event TutorialStateEvent OnTutorialStateChangedEvent;
        public static event TutorialStateEvent OnEnteredTutorialExitRoomEvent;
        public static event Action OnFirstSpellAcquiredEvent;

        /// <summary>
        /// Shared by both state events, so a listener that changes it alters what later events
        /// carry.
        /// </summary>
        private static readonly TutorialStateData s_stateData = new TutorialStateData();

        public static void SetTutorialState(bool _bInTutorial)
        {
            s_stateData.m_bInTutorial = _bInTutorial;
            GameStateManager.SetInTutorial(_bInTutorial);
            // Raised on every call, even when the flag did not change, whereas GameStateManager
            // raises its own event only on a change.
            OnTutorialStateChangedEvent?.Invoke(s_stateData);
        }

        public static void AcquireFirstSpell()
        {
            OnFirstSpellAcquiredEvent?.Invoke();
        }

        public static void EnterTutorialExitRoom()
        {
            OnEnteredTutorialExitRoomEvent?.Invoke(s_stateData);
        }
    }
}
