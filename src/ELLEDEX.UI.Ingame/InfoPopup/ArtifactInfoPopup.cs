/*
 * Queues artifacts the player gains and shows them one at a time as popups. It registers for
 * PlayerArtifactsChangedEvent in Start and unregisters on destroy. Non-positive amounts and
 * changes that come from loading are ignored, and each accepted artifact is queued before the
 * popup system is notified. When TrySetActive runs, the next artifact is dequeued and its icon,
 * name, sub description and description are written into the UI, and then the base class activates
 * the popup.
 */
#nullable enable
using System.Collections.Generic;
using LB_Utility.Unity.EventManager;
using ELLEDEX.Artifacts;
using ELLEDEX.Entities.PossessionSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.InfoPopup {
    /// <summary>
    /// Pop up specific for artifacts.
    /// </summary>
    public class ArtifactInfoPopup : InfoPopUpBase {
        
        /// <summary>
        /// Artifacts awaiting display, oldest first. The queue is created once and is only cleared,
        /// never replaced.
        /// </summary>
        private readonly Queue<IAbilityArtifact> m_queueArtifacts = new Queue<IAbilityArtifact>();
        
        [SerializeField] private Image m_imgIcon = null!;
        [SerializeField] private TextMeshProUGUI m_txtName = null!;
        [SerializeField] private TextMeshProUGUI m_txtType = null!;
        [SerializeField] private TextMeshProUGUI m_txtDescription = null!;
        
        public override PopUpPriority ePopupPriority => PopUpPriority.Artifact;

        private void OnDestroy() {
            UnityEventManager<PlayerEvent>.Instance?.RemoveListener<PlayerArtifactsChangedEvent>(OnPlayerArtifactsChanged);
        }

        protected override void Awake() {
            base.Awake();
        }

        protected override void Start() {
            UnityEventManager<PlayerEvent>.Instance.AddListener<PlayerArtifactsChangedEvent>(OnPlayerArtifactsChanged);
        }

        private void OnPlayerArtifactsChanged(PlayerArtifactsChangedEvent _event) {
            // A non-positive amount is not a gain, and a Loaded change comes from restoring state,
            // so neither should announce a new artifact.
            if (_event.m_iAmount <= 0 || _event.m_eSource == ArtifactChangeSource.Loaded) {
                return;
            }
            m_queueArtifacts.Enqueue(_event.m_IArtifactChanged);
            OnPopUpQueueChanged?.Invoke(this);
        }

        internal override void TrySetActive() {
            if (m_queueArtifacts.Count == 0) {
                return;
            }
            
            // The entry is removed as soon as it is displayed, so nothing about it stays queued
            // while the popup is visible.
            SetPopUpInfo(m_queueArtifacts.Dequeue());
            base.TrySetActive();
        }

        private void SetPopUpInfo(IAbilityArtifact _IArtifact) {
            
            m_imgIcon.sprite = _IArtifact.Icon;
            m_txtName.text = _IArtifact.strGetName();
            m_txtType.text = _IArtifact.UIDisplayDataSO.SubDescription;
            m_txtDescription.text = _IArtifact.strGetDescription();
        }
        
        internal override void OnPopupOfTypeSkipped() {
            // Drops every pending artifact without showing it.
            m_queueArtifacts.Clear();
        }
    }
}
