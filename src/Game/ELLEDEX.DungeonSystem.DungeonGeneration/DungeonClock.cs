namespace ELLEDEX.DungeonSystem.DungeonGeneration
{
    /// <summary>
    /// Counts the time of a dungeon run while it runs; shown as minutes:seconds.
    /// </summary>
    public class DungeonClock
    {
        private float m_fSeconds = 0f;

        public bool bIsRunning
        {
            get; private set;
        }

        public void Start()
        {
            bIsRunning = true;
        }

        public void Stop()
        {
            bIsRunning = false;
        }

        public void Tick(float _fDeltaTime)
        {
            if (bIsRunning)
            {
                m_fSeconds += _fDeltaTime;
            }
        }

        public override string ToString()
        {
            int iSeconds = (int)m_fSeconds;
            return $"{iSeconds / 60:00}:{iSeconds % 60:00}";
        }
    }
}
