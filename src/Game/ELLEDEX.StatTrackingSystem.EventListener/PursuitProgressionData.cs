namespace ELLEDEX.StatTrackingSystem.EventListener
{
    /// <summary>
    /// How far a pursuit got in the current run: its level and level progress before and after.
    /// </summary>
    public class PursuitProgressionData
    {
        public RuntimePursuitData m_runtimePursuitData;
        public int m_iLevelBefore;
        public float m_fLevelProgressBefore;
        public int m_iLevelAfter;
        public float m_fLevelProgressAfter;
    }
}
