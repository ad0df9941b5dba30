using System;
using UnityEngine;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// Finds the targets in front of a player's entity and shows where it aims; the aim is hidden while the ingame UI is
    /// switched off. The player's mana is shown over its mana bar anchor.
    /// </summary>
    public class PlayerTargetingTrigger : MonoBehaviour
    {
        public static Action<bool> OnIngameUIToggled;

        /// <summary>
        /// Developer settings of the targeting: aiming precisely, and losing a soft-locked target out of sight.
        /// </summary>
        public static bool s_bEnablePreciseTargeting { get; set; }
        public static bool s_bEnableLoSTargetLossInStaticSoftLock { get; set; }

        [SerializeField]
        private GameObject m_goTargetingVisuals = null;

        [SerializeField]
        private Transform m_tManaBarAnchor = null;

        public Transform tManaBarAnchor
        {
            get { return m_tManaBarAnchor; }
        }

        private void Awake()
        {
            OnIngameUIToggled += SetVisualsActive;
        }

        private void OnDestroy()
        {
            OnIngameUIToggled -= SetVisualsActive;
        }

        private void SetVisualsActive(bool _bShow)
        {
            m_goTargetingVisuals.SetActive(_bShow);
        }
    }
}
