using System;
using ELLEDEX.Entities.PossessionSystem;
using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.InputUtils
{
    /// <summary>
    /// The player's mouse pointer on the screen: follows the mouse each frame and tells the listeners of
    /// OnPlayerMousePointerPositionChanged when it has moved. Locked holds it hidden at the screen centre, Visible shows
    /// it; Free and Auto leave its visibility to the rest of the game.
    /// </summary>
    public class PlayerMousePointer : MonoBehaviourSingleton<PlayerMousePointer>
    {
        public static event Action<Vector2> OnPlayerMousePointerPositionChanged;

        private PlayerMouseLockState m_eLockState = PlayerMouseLockState.Auto;

        public static Vector2 v2ScreenPosition
        {
            get; private set;
        }

        private void Awake()
        {
            CreateInstance();
            v2ScreenPosition = Input.mousePosition;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            OnPlayerMousePointerPositionChanged = null;
        }

        private void Update()
        {
            if (m_eLockState == PlayerMouseLockState.Locked)
            {
                return;
            }
            MoveTo(Input.mousePosition);
        }

        public void SetLockState(PlayerMouseLockState _eLockState)
        {
            m_eLockState = _eLockState;
            if (_eLockState == PlayerMouseLockState.Locked)
            {
                Cursor.visible = false;
                MoveTo(new Vector2(Screen.width / 2f, Screen.height / 2f));
            }
            else if (_eLockState == PlayerMouseLockState.Visible)
            {
                Cursor.visible = true;
            }
        }

        private void MoveTo(Vector2 _v2ScreenPosition)
        {
            if (_v2ScreenPosition.x == v2ScreenPosition.x && _v2ScreenPosition.y == v2ScreenPosition.y)
            {
                return;
            }
            v2ScreenPosition = _v2ScreenPosition;
            OnPlayerMousePointerPositionChanged?.Invoke(v2ScreenPosition);
        }
    }
}
