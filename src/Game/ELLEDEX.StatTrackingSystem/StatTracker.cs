// Stand-in for the game's stat tracking, which records a run's statistics (kills, damage, ...) from gameplay that
// is not here: it keeps whether a run is tracked and the runs that were finished.
using LB_Utility.Singletons;

namespace ELLEDEX.StatTrackingSystem
{
    public class StatTracker : MonoBehaviourSingleton<StatTracker>
    {
        public bool bTracking
        {
            get; private set;
        }

        public int iFinishedRuns
        {
            get; private set;
        }

        private void Awake()
        {
            CreateInstance();
        }

        public void StartTracking()
        {
            bTracking = true;
        }

        public void StopTracking()
        {
            bTracking = false;
        }

        public void FinishTrackingProcess(bool _bRunAborted)
        {
            iFinishedRuns++;
        }

        public void DisposeLifetimeStats()
        {
            iFinishedRuns = 0;
        }
    }
}
