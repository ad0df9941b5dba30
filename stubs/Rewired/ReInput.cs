// Stand-in for Rewired (the input package is not available here): the players and their buttons. The start's
// `press` and `hold` commands hold a player's buttons (SetButton), as a controller would; each frame the held buttons
// become the state that GetButtonDown, GetButton and GetButtonUp read.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();

        internal static void Tick()
        {
            foreach (Player player in players.m_arPlayers)
            {
                player.Tick();
            }
        }

        public sealed class PlayerHelper
        {
            internal readonly Player[] m_arPlayers = { new Player(0), new Player(1) };

            public int playerCount
            {
                get { return m_arPlayers.Length; }
            }

            public Player GetPlayer(int _iPlayerId)
            {
                return m_arPlayers[_iPlayerId];
            }
        }
    }

    public sealed class Player
    {
        private readonly HashSet<int> m_hashHeld = new HashSet<int>();
        private HashSet<int> m_hashCurrent = new HashSet<int>();
        private HashSet<int> m_hashPrevious = new HashSet<int>();

        internal Player(int _iId)
        {
            id = _iId;
        }

        public int id { get; }

        public bool GetButtonDown(int _iActionId) { return m_hashCurrent.Contains(_iActionId) && !m_hashPrevious.Contains(_iActionId); }
        public bool GetButton(int _iActionId) { return m_hashCurrent.Contains(_iActionId); }
        public bool GetButtonUp(int _iActionId) { return !m_hashCurrent.Contains(_iActionId) && m_hashPrevious.Contains(_iActionId); }

        /// <summary>
        /// Holds or releases a button, from the next frame on (the start's input).
        /// </summary>
        public void SetButton(int _iActionId, bool _bHeld)
        {
            if (_bHeld)
            {
                m_hashHeld.Add(_iActionId);
            }
            else
            {
                m_hashHeld.Remove(_iActionId);
            }
        }

        internal void Tick()
        {
            m_hashPrevious = m_hashCurrent;
            m_hashCurrent = new HashSet<int>(m_hashHeld);
        }
    }

    /// <summary>
    /// Shows an int field as a choice of the actions of the given constants class in Unity's inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdPropertyAttribute : Attribute
    {
        public ActionIdPropertyAttribute(Type _actionsType)
        {
        }
    }
}
