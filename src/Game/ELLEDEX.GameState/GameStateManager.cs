using System;
using UnityEngine;

namespace ELLEDEX.GameState
{
    /// <summary>
    /// The game's state and whether two players play together, with events when either changes.
    /// </summary>
    public static class GameStateManager
    {
        public enum GameState
        {
            MainMenu,
            PlayingCampaign,
            Hub,
            Dungeon,
            DungeonGeneration,
            PreRaidBoon,
            Shop,
            InMenu,
            Paused,
            LeavingDungeon,
            ReturningToHub,
            Edit,
            animation,
            gameplay
        }

        public delegate void GameStateChangedEvent(GameState _eGameState);
        public delegate void CoopModeChangedEvent(bool _bCoopModeEnabled);
        public delegate void TutorialStateChangedEvent(bool _bInTutorial);

        public static event GameStateChangedEvent OnGameStateChanged;
        public static event CoopModeChangedEvent OnCoopModeChanged;
        public static event TutorialStateChangedEvent OnTutorialStateChanged;

        /// <summary>
        /// Whether the developer cheats (e.g. everything shown as collected) are on.
        /// </summary>
        public static bool s_bCheatsEnabled = false;

        /// <summary>
        /// Called before the game goes back to the main menu, and when it is there.
        /// </summary>
        public static Action OnBeforeBackToMenu;
        public static Action OnBackToMenu;

        /// <summary>
        /// Whether the story (campaign) is played, and whether the game was started from the main menu; both are set
        /// when the game starts.
        /// </summary>
        public static bool bStoryEnabled { get; set; }
        public static bool bGameStartedInMenu { get; set; }

        public static bool bGamePaused
        {
            get; private set;
        }

        public static bool bInDungeon
        {
            get { return eGameState == GameState.Dungeon || eGameState == GameState.DungeonGeneration; }
        }

        public static bool bInHub
        {
            get { return eGameState == GameState.Hub; }
        }

        public static bool bInTutorial
        {
            get; private set;
        }

        public static GameState eGameState
        {
            get; private set;
        }

        public static bool bPlayingCoop
        {
            get; private set;
        }

        public static void SetGameState(GameState _eGameState)
        {
            if (eGameState == _eGameState)
            {
                return;
            }
            eGameState = _eGameState;
            OnGameStateChanged?.Invoke(_eGameState);
        }

        /// <summary>
        /// Pauses the game (time and audio stop) or goes on.
        /// </summary>
        public static void ToggleGamePause()
        {
            bGamePaused = !bGamePaused;
            Time.timeScale = bGamePaused ? 0f : 1f;
            AudioListener.pause = bGamePaused;
        }

        public static void SetInTutorial(bool _bInTutorial)
        {
            if (bInTutorial == _bInTutorial)
            {
                return;
            }
            bInTutorial = _bInTutorial;
            OnTutorialStateChanged?.Invoke(_bInTutorial);
        }

        public static void SetCoopMode(bool _bCoopModeEnabled)
        {
            if (bPlayingCoop == _bCoopModeEnabled)
            {
                return;
            }
            bPlayingCoop = _bCoopModeEnabled;
            OnCoopModeChanged?.Invoke(_bCoopModeEnabled);
        }
    }
}
