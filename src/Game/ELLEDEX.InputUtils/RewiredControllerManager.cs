using System;
using System.Collections.Generic;
using LB_Utility.Singletons;
using Rewired;
using UnityEngine;

namespace ELLEDEX.InputUtils
{
    /// <summary>
    /// Keeps a stack of controller map rule sets for each player: the set pushed last is active, Gameplay when the
    /// stack is empty; a pop takes the last push of that set away, wherever it stands. Tells when a player goes from
    /// keyboard and mouse to a joystick or back, and which keyboard layout each player uses. Keeps the players' mouse
    /// and hides the cursor while anything blocks it.
    /// </summary>
    public class RewiredControllerManager : MonoBehaviourSingleton<RewiredControllerManager>
    {
        public static event Action<int, LayoutRuleSet> OnActiveLayoutRuleSetChanged;

        public event Action<ControllerType, int> OnJoystickInputActiveChanged;

        /// <summary>
        /// Sized from ReInput.players.playerCount when the component is constructed, so Rewired
        /// must be initialized before then.
        /// </summary>
        private readonly List<ControllerMapRuleSet>[] m_arRuleSetStacks = new List<ControllerMapRuleSet>[ReInput.players.playerCount];
        private readonly bool[] m_arJoystickInput = new bool[ReInput.players.playerCount];
        private readonly LayoutRuleSet[] m_arActiveLayouts = new LayoutRuleSet[ReInput.players.playerCount];
        private int m_iCursorVisibilityBlockers = 0;

        public PlayerMouse PlayerMouse
        {
            get;
        } = new PlayerMouse();

        private void Awake()
        {
            CreateInstance();
            for (int i = 0; i < m_arRuleSetStacks.Length; i++)
            {
                m_arRuleSetStacks[i] = new List<ControllerMapRuleSet>();
            }
        }

        /// <summary>
        /// Pushes _eRuleSet for every player. The rule sets here have no functionality categories, so
        /// bBlockFunctionalityCategory (named so for its callers) changes nothing.
        /// </summary>
        public void PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet _eRuleSet, bool bBlockFunctionalityCategory = false)
        {
            // One set may be pushed several times; each push needs its own pop.
            foreach (List<ControllerMapRuleSet> liStack in m_arRuleSetStacks)
            {
                liStack.Add(_eRuleSet);
            }
        }

        public void PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet _eRuleSet)
        {
            foreach (List<ControllerMapRuleSet> liStack in m_arRuleSetStacks)
            {
                // Takes away the latest push of this set even if other sets were pushed after it.
                int iIndex = liStack.LastIndexOf(_eRuleSet);
                if (iIndex < 0)
                {
                    // Stops at the first player lacking the set: earlier players have already
                    // popped it, and later ones keep it.
                    Debug.LogWarning("Controller map rule set " + _eRuleSet + " was popped but not pushed.");
                    return;
                }
                liStack.RemoveAt(iIndex);
            }
        }

        private void Update()
        {
            // Updated once per frame here, so the delta covers one frame.
            PlayerMouse.Update(Input.mousePosition);
            for (int i = 0; i < m_arJoystickInput.Length; i++)
            {
                // A player who has used no controller yet counts as keyboard.
                ControllerType eLastActiveType = ReInput.players.GetPlayer(i).controllers.GetLastActiveController()?.type ?? ControllerType.Keyboard;
                // An event is sent only on a change to or from joystick; switching between
                // keyboard and mouse sends none.
                if ((eLastActiveType == ControllerType.Joystick) != m_arJoystickInput[i])
                {
                    m_arJoystickInput[i] = eLastActiveType == ControllerType.Joystick;
                    OnJoystickInputActiveChanged?.Invoke(eLastActiveType, i);
                }
            }
        }

        /// <summary>
        /// Whether the player used a joystick last, rather than keyboard and mouse.
        /// </summary>
        public bool bJoystickInput(int _iPlayer)
        {
            return m_arJoystickInput[_iPlayer];
        }

        public void AddCursorVisibilityBlocker()
        {
            // Counted, so the cursor shows again only after as many removes as adds.
            m_iCursorVisibilityBlockers++;
            Cursor.visible = false;
        }

        public void RemoveCursorVisibilityBlocker()
        {
            // Extra removes stop at 0, e.g. two adds and three removes leave 0 and a visible
            // cursor.
            m_iCursorVisibilityBlockers = Mathf.Max(0, m_iCursorVisibilityBlockers - 1);
            Cursor.visible = m_iCursorVisibilityBlockers == 0;
        }

        public LayoutRuleSet eGetActiveLayout(int _iPlayer)
        {
            return m_arActiveLayouts[_iPlayer];
        }

        public void SetActiveLayout(int _iPlayer, LayoutRuleSet _eLayoutRuleSet)
        {
            m_arActiveLayouts[_iPlayer] = _eLayoutRuleSet;
            OnActiveLayoutRuleSetChanged?.Invoke(_iPlayer, _eLayoutRuleSet);
        }

        public ControllerMapRuleSet GetActiveRuleSet(int _iPlayer)
        {
            List<ControllerMapRuleSet> liStack = m_arRuleSetStacks[_iPlayer];
            // An empty stack means Gameplay.
            return liStack.Count > 0 ? liStack[liStack.Count - 1] : ControllerMapRuleSet.Gameplay;
        }
    }

    /// <summary>
    /// The players' mouse on the screen and how far it moved in the last frame.
    /// </summary>
    public class PlayerMouse
    {
        public Vector2 screenPosition
        {
            // Starts at the current mouse position, so the first delta is not measured from the
            // screen origin.
            get; private set;
        } = Input.mousePosition;

        public Vector2 screenPositionDelta
        {
            get; private set;
        }

        internal void Update(Vector2 _v2ScreenPosition)
        {
            // The delta has to be taken before the position is overwritten.
            screenPositionDelta = _v2ScreenPosition - screenPosition;
            screenPosition = _v2ScreenPosition;
        }
    }
}
