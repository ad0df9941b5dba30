using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.World.Story
{
    /// <summary>
    /// Keeps the acts of the story and the story sequence that is running, and tells its listeners when that changes.
    /// </summary>
    public class StoryStateHandler : MonoBehaviourSingleton<StoryStateHandler>
    {
        public delegate void ActiveStorySequenceChangedEvent(StorySequence_SO _activeStorySequenceSO);

        public static event ActiveStorySequenceChangedEvent OnActiveStorySequenceChanged;

        [SerializeField]
        private StoryAct_SO[] m_arStoryActs = new StoryAct_SO[0];

        /// <summary>
        /// The acts of the story in their order.
        /// </summary>
        public static StoryAct_SO[] arStoryActs
        {
            get { return Instance.m_arStoryActs; }
        }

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
