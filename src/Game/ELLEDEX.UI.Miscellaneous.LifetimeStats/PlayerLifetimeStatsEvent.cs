using LB_Utility.Unity.EventManager;

namespace ELLEDEX.UI.Miscellaneous.LifetimeStats
{
    /// <summary>
    /// A player opened (m_bOpened) or closed the lifetime statistics.
    /// </summary>
    public class PlayerLifetimeStatsEvent : GeneralGameEvent
    {
        public bool m_bOpened;

        public PlayerLifetimeStatsEvent(bool _bOpened)
        {
            m_bOpened = _bOpened;
        }
    }
}
