using LB_Utility.Unity.EventManager;

namespace ELLEDEX.UI.Ingame
{
    /// <summary>
    /// Sent by gameplay to hide the ingame HUD (m_bAddBlocker) or to take its hiding back.
    /// </summary>
    public class IngameHudVisibilityBlockerEvent : GeneralGameEvent
    {
        public bool m_bAddBlocker;

        public IngameHudVisibilityBlockerEvent(bool _bAddBlocker)
        {
            m_bAddBlocker = _bAddBlocker;
        }
    }
}
