using System.Collections.Generic;
using LB_Utility.Singletons;
using Rewired;
using UnityEngine;

namespace ELLEDEX.UI.Core
{
    /// <summary>
    /// Hands the UI player's input to the active input receivers each frame, the one added last first, until one uses
    /// it; shows the mouse pointer while anything depends on it.
    /// </summary>
    public class UIManager : MonoBehaviourSingleton<UIManager>
    {
        private readonly List<IUiInputReceiver> m_liActiveInputReceivers = new List<IUiInputReceiver>();
        private readonly HashSet<object> m_hashPlayerMouseDependencies = new HashSet<object>();

        private Player m_reUiPlayer = null;

        private void Awake()
        {
            CreateInstance();
            m_reUiPlayer = ReInput.players.GetPlayer(0);
            Cursor.visible = false;
        }

        private void Update()
        {
            List<IUiInputReceiver> liReceivers = new List<IUiInputReceiver>(m_liActiveInputReceivers);
            for (int i = liReceivers.Count - 1; i >= 0; i--)
            {
                if (m_liActiveInputReceivers.Contains(liReceivers[i]) && liReceivers[i].bHandleUiInput(m_reUiPlayer))
                {
                    return;
                }
            }
        }

        public void AddActiveInputReceiver(IUiInputReceiver _receiver)
        {
            m_liActiveInputReceivers.Remove(_receiver);
            m_liActiveInputReceivers.Add(_receiver);
        }

        public void RemoveActiveInputReceiver(IUiInputReceiver _receiver)
        {
            m_liActiveInputReceivers.Remove(_receiver);
        }

        public bool bSubmitInputDown()
        {
            return m_reUiPlayer.GetButtonDown(RewiredConsts.Actions.UISubmit);
        }

        public bool bCancelInputDown()
        {
            return m_reUiPlayer.GetButtonDown(RewiredConsts.Actions.UICancel);
        }

        public void AddPlayerMouseDependency(object _dependency)
        {
            m_hashPlayerMouseDependencies.Add(_dependency);
            Cursor.visible = true;
        }

        public void RemovePlayerMouseDependency(object _dependency)
        {
            m_hashPlayerMouseDependencies.Remove(_dependency);
            Cursor.visible = m_hashPlayerMouseDependencies.Count > 0;
        }
    }
}
