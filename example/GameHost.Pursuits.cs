/*
 * Turns the pursuit table into GameplayPursuit_SO objects, each with medal tiers built from its
 * tuples. The pursuits go to the StatTrackingEventListener on [Managers], and all medal tiers,
 * flattened, go to the StatTracker there. The stat command changes a stat only once a run's stats
 * exist.
 */
using System;
using ELLEDEX.GameState;
using ELLEDEX.StatTrackingSystem;
using ELLEDEX.StatTrackingSystem.EventListener;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The game's pursuits and medals as the scene holds them, and the command that counts a stat of the run the way
    /// gameplay does.
    /// </summary>
    public sealed partial class GameHost
    {
        /// <summary>
        /// The pursuits (one entry each in the pursuits app): name, description, the stat that earns their points,
        /// points a level, customization pieces, colour, and their medals (name, description, the stat's value).
        /// </summary>
        private static readonly (string, string, string, int, int, Color, (string, string, int)[])[] s_arPursuits =
        {
            ("Duelist", "Win the duels of the dungeon.", "DuelsWon", 10, 3, new Color(0.8f, 0.2f, 0.2f, 1f),
                new[] { ("Bronze Duelist", "Win 5 duels in a run.", 5), ("Silver Duelist", "Win 20 duels in a run.", 20) }),
            ("Explorer", "Explore the rooms of the dungeon.", "RoomsExplored", 4, 2, new Color(0.2f, 0.4f, 0.9f, 1f),
                new[] { ("Pathfinder", "Explore 3 rooms in a run.", 3) }),
        };

        /// <summary>
        /// Each pursuit's medal tiers are built before the pursuit object, so the pursuit can hold
        /// them. Every tier tracks its pursuit's stat, looked up by name with Item.
        /// </summary>
        private void BuildPursuits(SceneBuilder _builder)
        {
            GameplayPursuit_SO[] arPursuitSOs = new GameplayPursuit_SO[s_arPursuits.Length];
            // The array starts empty and grows once per pursuit, so StatTracker receives the tiers
            // in table order: Bronze Duelist, Silver Duelist, then Pathfinder.
            MedalTierData[] arAllMedalTiers = new MedalTierData[0];
            for (int i = 0; i < arPursuitSOs.Length; i++)
            {
                (string strName, string strDescription, string strStat, int iPointsPerLevel, int iPieces, Color color, (string, string, int)[] arMedals) = s_arPursuits[i];
                MedalTierData[] arMedalTiers = Array.ConvertAll(arMedals, _medal =>
                {
                    MedalTierData medalTier = new MedalTierData();
                    SceneBuilder.Set(medalTier, "m_strName", _medal.Item1);
                    SceneBuilder.Set(medalTier, "m_strDescription", _medal.Item2);
                    // Spaces are removed from the icon's name, so "Bronze Duelist" gets
                    // "BronzeDuelistIcon".
                    SceneBuilder.Set(medalTier, "m_icon", new Sprite { name = _medal.Item1.Replace(" ", "") + "Icon" });
                    SceneBuilder.Set(medalTier, "m_statSO", Item<GameplayStat_SO>(strStat));
                    SceneBuilder.Set(medalTier, "m_iRequiredValue", _medal.Item3);
                    // Each tier also needs a stat named after the medal with " earned" appended,
                    // for example "Bronze Duelist earned". Item must be able to find it.
                    SceneBuilder.Set(medalTier, "m_tierEarnedAmountStatSO", Item<GameplayStat_SO>(_medal.Item1 + " earned"));
                    return medalTier;
                });
                // A runtime ScriptableObject is created. Its object name is set to the pursuit's
                // name, in addition to its m_strName field.
                arPursuitSOs[i] = ScriptableObject.CreateInstance<GameplayPursuit_SO>();
                arPursuitSOs[i].name = strName;
                SceneBuilder.Set(arPursuitSOs[i], "m_strName", strName);
                SceneBuilder.Set(arPursuitSOs[i], "m_strDescription", strDescription);
                SceneBuilder.Set(arPursuitSOs[i], "m_inProgressIcon", new Sprite { name = strName + "Icon" });
                SceneBuilder.Set(arPursuitSOs[i], "m_completedIcon", new Sprite { name = strName + "CompletedIcon" });
                // One colour serves both the tooltip and the progress bar.
                SceneBuilder.Set(arPursuitSOs[i], "m_tooltipColor", color);
                SceneBuilder.Set(arPursuitSOs[i], "m_uiProgressBarColor", color);
                SceneBuilder.Set(arPursuitSOs[i], "m_trackedStatSO", Item<GameplayStat_SO>(strStat));
                SceneBuilder.Set(arPursuitSOs[i], "m_iPointsPerLevel", iPointsPerLevel);
                SceneBuilder.Set(arPursuitSOs[i], "m_iAssociatedCustomizationPieces", iPieces);
                SceneBuilder.Set(arPursuitSOs[i], "m_arMedalTiers", arMedalTiers);
                // The spread builds a new array each time, joining the tiers gathered so far with
                // this pursuit's tiers.
                arAllMedalTiers = [.. arAllMedalTiers, .. arMedalTiers];
            }
            // Both components must already be on [Managers]. The listener receives the pursuits,
            // and the tracker receives every medal tier.
            SceneBuilder.Set(Find("[Managers]").GetComponent<StatTrackingEventListener>(), "m_arPursuitSOs", arPursuitSOs);
            SceneBuilder.Set(Find("[Managers]").GetComponent<StatTracker>(), "m_arMedalTiers", arAllMedalTiers);
        }

        private void RegisterPursuitsCommands()
        {
            m_dictCommands["stat"] = _ar => World(() =>
            {
                // A null RuntimeStats is taken to mean no run is tracked, and the change is
                // refused.
                if (StatTracker.Instance.RuntimeStats == null)
                {
                    throw new CommandException("no run is tracked: start one with seed first");
                }
                // The stat is named at index 1 and the amount at index 2.
                StatTracker.Instance.ModifyStat(Item<GameplayStat_SO>(strArg(_ar, 1)), iArg(_ar, 2));
            });
        }
    }
}
