using System;
using ELLEDEX.InputUtils;
using ELLEDEX.PlayerProgression;
using ELLEDEX.UI.Ingame.StoryRecap;
using ELLEDEX.World.Story;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The story as its assets hold it: its acts, each with the story sequence of its name, whose objectives are done
    /// by the milestones of their names, and unlocked once they all are; the recap of the acts; and the commands that
    /// start a sequence of the story and open the recap.
    /// </summary>
    public sealed partial class GameHost
    {
        /// <summary>
        /// The acts in their order: name, title, recap, and the objectives of its sequence (milestone, text).
        /// </summary>
        private static readonly (string, string, string, (string, string)[])[] s_arStoryActs =
        {
            ("Arrival", "Act 1: A new school", "You came to the academy and found your bed.",
                new[] { ("FindDormitory", "Find your dormitory"), ("MeetHeadmaster", "Meet the headmaster") }),
            ("Library", "Act 2: Whispers in the library", "A lost page told of a crypt below the school.",
                new[] { ("SearchLibrary", "Search the library"), ("FindLostPage", "Find the lost page") }),
            ("Crypt", "Act 3: Below the school", "The crypt lies open.", new[] { ("OpenCrypt", "Open the crypt") }),
        };

        private void BuildStory(SceneBuilder _builder)
        {
            StoryAct_SO[] arActs = new StoryAct_SO[s_arStoryActs.Length];
            for (int i = 0; i < arActs.Length; i++)
            {
                (string strAct, string strTitle, string strRecap, (string, string)[] arObjectives) = s_arStoryActs[i];
                StoryObjective_SO[] arObjectiveSOs = Array.ConvertAll(arObjectives, _objective =>
                {
                    StoryObjective_SO objectiveSO = Item<StoryObjective_SO>(_objective.Item1);
                    SetTexts(objectiveSO, ("m_objectiveText", _objective.Item2));
                    SceneBuilder.Set(objectiveSO, "m_completionMilestone", Item<ProgressionMilestoneBase_SO>(_objective.Item1));
                    return objectiveSO;
                });
                SceneBuilder.Set(Item<StorySequence_SO>(strAct), "m_arObjectives", arObjectiveSOs);
                arActs[i] = Item<StoryAct_SO>(strAct);
                SetTexts(arActs[i], ("m_shortTitle", strAct), ("m_actTitle", strTitle), ("m_description", strRecap));
                SceneBuilder.Set(arActs[i], "m_arCompletionMilestones", Array.ConvertAll(arObjectiveSOs, _objectiveSO => _objectiveSO.CompletionMilestone));
                arActs[i].Artwork.name = strAct + "Artwork";
            }
            SceneBuilder.Set(Find("[Managers]").GetComponent<StoryStateHandler>(), "m_arStoryActs", arActs);

            // The recap, a screen of its own, with a tab for each act in its toggle group.
            StoryRecapUI recapUI = _builder.Create<StoryRecapUI>("StoryRecapUI", null);
            Component actTabs = (Component)SceneBuilder.Get(recapUI, "m_actToggleGroup");
            actTabs.name = "ActTabs";
            Regroup<ColoredTextToggle>(_builder, SceneBuilder.Get(recapUI, "m_actTabSpawner"), "m_arElements", actTabs.transform, "Tabs", arActs.Length);
        }

        private void RegisterStoryCommands()
        {
            m_dictCommands["sequence"] = _ar => World(() =>
            {
                if (Array.FindIndex(s_arStoryActs, _act => _act.Item1 == strArg(_ar, 1)) < 0)
                {
                    throw new CommandException("the story has no sequence " + _ar[1]);
                }
                StoryStateHandler.SetActiveStorySequence(Item<StorySequence_SO>(_ar[1]));
            });
            m_dictCommands["recap"] = _ar => World(OpenStoryRecapGameEvent.Invoke);
        }
    }
}
