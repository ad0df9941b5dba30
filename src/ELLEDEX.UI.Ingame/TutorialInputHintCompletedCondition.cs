/*
 * Checks whether the tutorial input hint in m_eTCompareValue is recorded as completed in the
 * progression save data, matching on its GUID. With HasComparer.Has, the condition is met when the
 * GUID is in the completed set. With any other comparer value, it is met when the GUID is absent.
 */
using ELLEDEX.DataConditions.GenericDataConditionComparers;
using ELLEDEX.PlayerProgression;
using ELLEDEX.PlayerProgression.Conditions;
using ELLEDEX.UI.Ingame.Interaction;


namespace ELLEDEX.UI.Ingame
{
    public class TutorialInputHintCompletedCondition : ProgressionMilestoneDataConditionBase<HasComparer, TutorialInputHintData_SO>
    {
        protected override bool bNeedsEventListenerTarget { get { return false; } }

        protected override bool bGetConditionMetStateInternal(PlayerProgressionConditionMockClass _checkTarget, PlayerProgressionConditionMockClass _checkSource = null)
        {
            if (m_eTCompareValue == null)
            {
                // Without a hint to check, the condition is never met, whichever comparer is set.
                return false;
            }

            return ProgressionSaveData.s_hashCompletedTutorialInputHints.Contains(m_eTCompareValue.strGuid) == ((m_eTComparer == HasComparer.Has) ? true : false);
        }

        protected override void StartEventListener()
        {
            ProgressionSaveData.OnTutorialInputHintCompleted += OnTutorialInputHintCompleted;
        }

        private void OnTutorialInputHintCompleted(string _strGuid)
        {
            // Any completed hint triggers a re-evaluation; the GUID argument is not filtered.
            UpdateEventBasedConditionMetState();
        }

        protected override void StopEventListener()
        {
            ProgressionSaveData.OnTutorialInputHintCompleted -= OnTutorialInputHintCompleted;
        }
    }
}
