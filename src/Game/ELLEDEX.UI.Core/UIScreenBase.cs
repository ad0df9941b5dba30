/*
 * Counts the screens that are shown in a static counter shared by every screen, and keeps each
 * screen's canvas off until Show. Show and Hide act only when bVisible changes: they adjust the
 * counter, switch the canvas and add or remove the screen as a UI input receiver with UIManager,
 * then call the subclass hooks. Destroying a shown screen undoes its count and its registration.
 */
using UnityEngine;

namespace ELLEDEX.UI.Core
{
    /// <summary>
    /// A screen of the UI on a canvas of its own. Shown, it receives the UI input, and cancel takes it back (MenuBack);
    /// subclasses hook into showing and hiding.
    /// </summary>
    public abstract class UIScreenBase : MonoBehaviour, IUiInputReceiver
    {
        public delegate void ScreenEvent();

        public event ScreenEvent OnHide;

        /// <summary>
        /// Goes up once for each Show and down once for each Hide or destroy of a shown screen, so
        /// it equals the number of screens shown.
        /// </summary>
        private static int s_iVisibleScreens = 0;

        /// <summary>
        /// Whether any screen is shown.
        /// </summary>
        public static bool s_bAnyUiActive
        {
            get { return s_iVisibleScreens > 0; }
        }

        [SerializeField]
        private Canvas m_canvas = null;

        public bool bVisible
        {
            get; private set;
        }

        protected virtual void Awake()
        {
            m_canvas.enabled = false;
        }

        protected virtual void Update()
        {
        }

        protected virtual void OnDestroy()
        {
            // Without this, a screen destroyed while shown would leave s_bAnyUiActive true; the ?.
            // skips the call when no UIManager instance is left.
            if (bVisible)
            {
                s_iVisibleScreens--;
                UIManager.Instance?.RemoveActiveInputReceiver(this);
            }
        }

        public void Show()
        {
            if (bVisible)
            {
                return;
            }
            bVisible = true;
            s_iVisibleScreens++;
            // Runs before the canvas is enabled, so a subclass can fill the screen before it is
            // first drawn.
            OnBeforeShowInternal();
            m_canvas.enabled = true;
            UIManager.Instance.AddActiveInputReceiver(this);
            OnShowInternal();
        }

        public void Hide()
        {
            if (!bVisible)
            {
                return;
            }
            bVisible = false;
            s_iVisibleScreens--;
            m_canvas.enabled = false;
            UIManager.Instance.RemoveActiveInputReceiver(this);
            OnHideInternal();
            OnHide?.Invoke();
        }

        public virtual bool bHandleUiInput(Rewired.Player _reUiPlayer)
        {
            // Cancel goes through MenuBack, which subclasses may override; true reports the input
            // as handled.
            if (UIManager.Instance.bCancelInputDown())
            {
                MenuBack();
                return true;
            }
            return false;
        }

        public virtual void MenuBack()
        {
            Hide();
        }

        protected virtual void OnBeforeShowInternal()
        {
        }

        protected virtual void OnShowInternal()
        {
        }

        protected virtual void OnHideInternal()
        {
        }
    }
}
