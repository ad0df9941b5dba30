using System.Collections.Generic;
using ELLEDEX.GameState;
using ELLEDEX.PlayerProgression;
using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.World.Story
{
    /// <summary>
    /// Keeps the acts of the story and the story sequence that is running with its objectives, and tells its listeners
    /// when they change; an objective is done once its milestone is unlocked. The story's state is its tutorial until the
    /// players leave it.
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

        public delegate void StoryObjectiveEvent(StoryObjective_SO _storyObjectiveSO);

        public static event StoryObjectiveEvent OnStoryObjectiveStarted;
        public static event StoryObjectiveEvent OnStoryObjectiveFinished;

        private static readonly List<StoryObjective_SO> s_liActiveStoryObjectives = new List<StoryObjective_SO>();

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

        /// <summary>
        /// The objectives of the running sequence that are not done yet, in the order they started.
        /// </summary>
        public static IEnumerable<StoryObjective_SO> ActiveStoryObjectives
        {
            get { return s_liActiveStoryObjectives; }
        }

        public static StoryStateData ActiveStoryState
        {
            get { return new StoryStateData { eStoryState = GameStateManager.bInTutorial ? StoryState.Tutorial : StoryState.Campaign }; }
        }

        private void Awake()
        {
            CreateInstance();
            ProgressionSaveData.OnProgressionMilestoneUnlocked += OnProgressionMilestoneUnlocked;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ProgressionSaveData.OnProgressionMilestoneUnlocked -= OnProgressionMilestoneUnlocked;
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
            // The objectives left of the sequence before end with it; the new one's start, but for those done already.
            while (s_liActiveStoryObjectives.Count > 0)
            {
                FinishStoryObjective(s_liActiveStoryObjectives[0]);
            }
            OnActiveStorySequenceChanged?.Invoke(_storySequenceSO);
            if (_storySequenceSO == null)
            {
                return;
            }
            foreach (StoryObjective_SO storyObjectiveSO in _storySequenceSO.arObjectives)
            {
                if (!ProgressionSaveData.bIsProgressionMilestoneUnlocked(storyObjectiveSO.CompletionMilestone))
                {
                    s_liActiveStoryObjectives.Add(storyObjectiveSO);
                    OnStoryObjectiveStarted?.Invoke(storyObjectiveSO);
                }
            }
        }

        private static void OnProgressionMilestoneUnlocked(ProgressionMilestoneBase_SO _milestoneSO)
        {
            StoryObjective_SO storyObjectiveSO = s_liActiveStoryObjectives.Find(_objectiveSO => _objectiveSO.CompletionMilestone == _milestoneSO);
            if (storyObjectiveSO != null)
            {
                FinishStoryObjective(storyObjectiveSO);
            }
        }

        private static void FinishStoryObjective(StoryObjective_SO _storyObjectiveSO)
        {
            s_liActiveStoryObjectives.Remove(_storyObjectiveSO);
            OnStoryObjectiveFinished?.Invoke(_storyObjectiveSO);
        }
    }
}
