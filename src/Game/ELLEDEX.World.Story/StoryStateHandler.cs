using ELLEDEX.GameState;
using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.World.Story
{
    /// <summary>
    /// Keeps the acts of the story and the story sequence that is running, and tells its listeners when that changes;
    /// the story's state is its tutorial until the players leave it.
    /// </summary>
    public class StoryStateHandler : MonoBehaviourSingleton<StoryStateHandler>
    {
        /// <summary>
        /// The parts of the story, in their order.
        /// </summary>
        public enum StoryState
        {
            Tutorial,
            Campaign
        }

        public class StoryStateData
        {
            public StoryState eStoryState;
        }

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

        public static StoryStateData ActiveStoryState
        {
            get { return new StoryStateData { eStoryState = GameStateManager.bInTutorial ? StoryState.Tutorial : StoryState.Campaign }; }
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
