// Stand-in for Rewired (the input package is not available here): the players, their buttons and the kind of
// controller each used last. The start's `press` and `hold` commands hold a player's buttons (SetButton), as a
// controller would, and `controller` tells which controller was used last (SetLastActiveController); each frame the
// held buttons become the state that GetButtonDown, GetButton, GetButtonUp, GetButtonShortPressUp, GetAnyButtonDown
// and GetAxis read.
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
        /// <summary>
        /// Longest hold, in seconds, that still counts as a short press (the game's input behaviour: a tap).
        /// </summary>
        private const float c_fShortPressMaxTime = 0.5f;

        private readonly HashSet<int> m_hashHeld = new HashSet<int>();
        private HashSet<int> m_hashCurrent = new HashSet<int>();
        private HashSet<int> m_hashPrevious = new HashSet<int>();
        private Dictionary<int, float> m_dictHeldTime = new Dictionary<int, float>();
        private Dictionary<int, float> m_dictPreviousHeldTime = new Dictionary<int, float>();

        internal Player(int _iId)
        {
            id = _iId;
        }

        public int id { get; }

        public ControllerHelper controllers { get; } = new ControllerHelper();

        /// <summary>
        /// The player used a controller of that kind (the start's input).
        /// </summary>
        public void SetLastActiveController(ControllerType _eType)
        {
            controllers.m_lastActiveController = new Controller(_eType);
        }

        public sealed class ControllerHelper
        {
            internal Controller m_lastActiveController = new Controller(ControllerType.Keyboard);

            public Controller GetLastActiveController()
            {
                return m_lastActiveController;
            }
        }

        public bool GetButtonDown(int _iActionId) { return m_hashCurrent.Contains(_iActionId) && !m_hashPrevious.Contains(_iActionId); }
        public bool GetButton(int _iActionId) { return m_hashCurrent.Contains(_iActionId); }
        public bool GetButtonUp(int _iActionId) { return !m_hashCurrent.Contains(_iActionId) && m_hashPrevious.Contains(_iActionId); }

        /// <summary>
        /// Released this frame after a hold no longer than a short press.
        /// </summary>
        public bool GetButtonShortPressUp(int _iActionId)
        {
            return GetButtonUp(_iActionId) && m_dictPreviousHeldTime[_iActionId] <= c_fShortPressMaxTime;
        }

        public bool GetAnyButtonDown()
        {
            foreach (int iActionId in m_hashCurrent)
            {
                if (!m_hashPrevious.Contains(iActionId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A held action reads as full deflection; the start has no analogue input.
        /// </summary>
        public float GetAxis(int _iActionId)
        {
            return m_hashCurrent.Contains(_iActionId) ? 1f : 0f;
        }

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
            m_dictPreviousHeldTime = m_dictHeldTime;
            m_dictHeldTime = new Dictionary<int, float>();
            foreach (int iActionId in m_hashCurrent)
            {
                m_dictPreviousHeldTime.TryGetValue(iActionId, out float fHeldTime);
                m_dictHeldTime[iActionId] = fHeldTime + UnityEngine.Time.unscaledDeltaTime;
            }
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

    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick
    }

    public sealed class Controller
    {
        internal Controller(ControllerType _eType)
        {
            type = _eType;
        }

        public ControllerType type { get; }
    }
}
