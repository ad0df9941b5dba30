using System.Collections.Generic;
using LB_Utility.Singletons;
using Rewired;
using UnityEngine;

namespace ELLEDEX.InputUtils
{
    /// <summary>
    /// Keeps a stack of controller map rule sets for each player: the set pushed last is active, Gameplay when the
    /// stack is empty; a pop takes the last push of that set away, wherever it stands.
    /// </summary>
    public class RewiredControllerManager : MonoBehaviourSingleton<RewiredControllerManager>
    {
        private readonly List<ControllerMapRuleSet>[] m_arRuleSetStacks = new List<ControllerMapRuleSet>[ReInput.players.playerCount];

        private void Awake()
        {
            CreateInstance();
            for (int i = 0; i < m_arRuleSetStacks.Length; i++)
            {
                m_arRuleSetStacks[i] = new List<ControllerMapRuleSet>();
            }
        }

        /// <summary>
        /// Pushes _eRuleSet for every player. The rule sets here have no functionality categories, so
        /// bBlockFunctionalityCategory (named so for its callers) changes nothing.
        /// </summary>
        public void PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet _eRuleSet, bool bBlockFunctionalityCategory = false)
        {
            foreach (List<ControllerMapRuleSet> liStack in m_arRuleSetStacks)
            {
                liStack.Add(_eRuleSet);
            }
        }

        public void PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet _eRuleSet)
        {
            foreach (List<ControllerMapRuleSet> liStack in m_arRuleSetStacks)
            {
                int iIndex = liStack.LastIndexOf(_eRuleSet);
                if (iIndex < 0)
                {
                    Debug.LogWarning("Controller map rule set " + _eRuleSet + " was popped but not pushed.");
                    return;
                }
                liStack.RemoveAt(iIndex);
            }
        }

        public ControllerMapRuleSet GetActiveRuleSet(int _iPlayer)
        {
            List<ControllerMapRuleSet> liStack = m_arRuleSetStacks[_iPlayer];
            return liStack.Count > 0 ? liStack[liStack.Count - 1] : ControllerMapRuleSet.Gameplay;
        }
    }
}
