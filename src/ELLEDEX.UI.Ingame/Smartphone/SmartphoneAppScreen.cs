/*
 * A UIScreenBase screen for one smartphone app. It remembers which SmartphoneUI opened it and
 * hides the player HUD canvases while it is shown, releasing them when it hides.
 */
using ELLEDEX.UI.Core;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.Smartphone
{
    public class SmartphoneAppScreen : UIScreenBase
    {
        [SerializeField] private SmartphoneScreenDataSO m_smartphoneScreenDataSO = default;
        public SmartphoneScreenDataSO SmartphoneScreenDataSO => m_smartphoneScreenDataSO;

        /// <summary>
        /// Set only by SmartphoneShow and cleared on hide, so it stays null when the screen was
        /// opened with plain Show.
        /// </summary>
        protected SmartphoneUI m_openedBySmartphone = default;

        internal void SmartphoneShow(SmartphoneUI _openedBySmartphoneUI)
        {
            // Stored before Show so the show hooks can already read it.
            m_openedBySmartphone = _openedBySmartphoneUI;

            Show();
        }

        protected override void OnBeforeShowInternal()
        {
            base.OnBeforeShowInternal();

            // Registers this screen as a blocker for the PlayerHUDs canvases; OnHideInternal
            // removes it with the same flag and the same key.
            IngameHUD.Instance.AddCanvasVisibilityBlocker(IngameHUDCanvasFlags.PlayerHUDs, this);
        }

        protected override void OnHideInternal()
        {
            base.OnHideInternal();

            IngameHUD.Instance.RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.PlayerHUDs, this);
            m_openedBySmartphone = null;
        }
    }
}
