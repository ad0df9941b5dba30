using LB_Utility.Singletons;

namespace ELLEDEX.World.Story
{
    /// <summary>
    /// Keeps the story sequence that is running and tells its listeners when it changes.
    /// </summary>
    public class StoryStateHandler : MonoBehaviourSingleton<StoryStateHandler>
    {
        public delegate void ActiveStorySequenceChangedEvent(StorySequence_SO _activeStorySequenceSO);

        public static event ActiveStorySequenceChangedEvent OnActiveStorySequenceChanged;

        public static StorySequence_SO ActiveStorySequence
        {
            get; private set;
        }

        private void Awake()
        {
            CreateInstance();
        }

        /// <summary>
        /// Adds the listener and returns the sequence that is running now.
        /// </summary>
        public static StorySequence_SO AddActiveStorySequenceChangedListener(ActiveStorySequenceChangedEvent _listener)
        {
            OnActiveStorySequenceChanged += _listener;
            return ActiveStorySequence;
        }

        public static void SetActiveStorySequence(StorySequence_SO _storySequenceSO)
        {
            if (ActiveStorySequence == _storySequenceSO)
            {
                return;
            }
            ActiveStorySequence = _storySequenceSO;
            OnActiveStorySequenceChanged?.Invoke(_storySequenceSO);
        }
    }
}
