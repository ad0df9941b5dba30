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
            Edit
        }

        public delegate void GameStateChangedEvent(GameState _eGameState);
        public delegate void CoopModeChangedEvent(bool _bCoopModeEnabled);

        public static event GameStateChangedEvent OnGameStateChanged;
        public static event CoopModeChangedEvent OnCoopModeChanged;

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
