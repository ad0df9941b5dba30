using System;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.PlayerProgression;
using LB_Utility.Unity.EventManager;
using Rewired;
using UnityEngine;

namespace ELLEDEX.Interactables
{
    /// <summary>
    /// Lets the player possessing the entity interact with the nearest enabled interactable in range: it tells which
    /// one that is (PlayerInteractableChangedEvent) and how far the interact button is held (PlayerInteractionInputUpdateEvent);
    /// a full hold interacts. Pressing the button with nothing to interact with fails (OnFailInteraction).
    /// </summary>
    public class EntityInteractionComponent : EntitySubComponent
    {
        /// <summary>
        /// Raised with the player id only on the frame the button goes down while nothing usable is
        /// in range, not on every held frame.
        /// </summary>
        public static event Action<int> OnFailInteraction;

        [SerializeField, Min(0f)]
        private float m_fInteractionRange = 3f;
        [ActionIdProperty(typeof(RewiredConsts.Actions))]
        [SerializeField]
        private int m_iInteractAction = RewiredConsts.Actions.Interact;
        [SerializeField, Tooltip("Unlocked by the first interaction (the tutorial's interaction hint waits for it).")]
        private ProgressionMilestoneBase_SO m_firstInteractionMilestoneSO = null;

        private Interactable m_activeInteractable = null;
        private bool m_bInteractionEnabled = false;
        private float m_fHoldTime = 0f;
        // A full hold interacted and the button is not let go yet: no new hold starts.
        private bool m_bWaitForRelease = false;
        // The player possessing the entity, or the one that possessed it last.
        private int m_iPlayerId = 0;

        private void Update()
        {
            int iPlayerId = Entity.iPlayerId;
            // Keeps the id of the last possessing player, so the events sent after the entity is
            // released still name that player.
            m_iPlayerId = iPlayerId >= 0 ? iPlayerId : m_iPlayerId;
            // An unpossessed entity has no interactable, so the change check below tells the
            // player who left that there is none.
            Interactable nearest = iPlayerId < 0 ? null : GetNearestInteractable();
            bool bInteractionEnabled = nearest != null && nearest.bInteractionEnabled;
            // Only a change of interactable or of its enabled state sends the event. Either one
            // resets the hold, so progress never carries over to another interactable.
            if (nearest != m_activeInteractable || bInteractionEnabled != m_bInteractionEnabled)
            {
                UnityEventManager<PlayerEvent>.Instance.TriggerEvent(new PlayerInteractableChangedEvent
                {
                    m_iPlayerId = m_iPlayerId,
                    m_IActiveInteractable = nearest,
                    m_bInteractionEnabled = bInteractionEnabled
                });
                m_activeInteractable = nearest;
                m_bInteractionEnabled = bInteractionEnabled;
                SetHoldTime(0f);
            }
            if (iPlayerId < 0)
            {
                return;
            }
            Player rePlayer = ReInput.players.GetPlayer(iPlayerId);
            // Stays true only while the button is held; letting go clears it.
            m_bWaitForRelease &= rePlayer.GetButton(m_iInteractAction);
            if (!bInteractionEnabled)
            {
                if (rePlayer.GetButtonDown(m_iInteractAction))
                {
                    OnFailInteraction?.Invoke(iPlayerId);
                }
                return;
            }
            // After a completed hold the button must be let go first, so one long hold interacts
            // only once.
            if (!rePlayer.GetButton(m_iInteractAction) || m_bWaitForRelease)
            {
                SetHoldTime(0f);
                return;
            }
            SetHoldTime(m_fHoldTime + Time.deltaTime);
            // With fHoldDuration 0.5 at 60 frames a second, about 30 held frames interact.
            if (m_fHoldTime >= m_activeInteractable.fHoldDuration)
            {
                m_activeInteractable.Interact(Entity);
                // Called on every completed hold, not only the first.
                ProgressionSaveData.bUnlockProgressionMilestone(m_firstInteractionMilestoneSO);
                m_bWaitForRelease = true;
                SetHoldTime(0f);
            }
        }

        private Interactable GetNearestInteractable()
        {
            Interactable nearest = null;
            // Starting at the range leaves out anything farther. Through the <= below, an
            // interactable exactly at the range counts, and of equal distances the later one in
            // the list wins.
            float fNearestDistance = m_fInteractionRange;
            foreach (Interactable interactable in Interactable.liEnabledInteractables)
            {
                float fDistance = (interactable.transform.position - transform.position).magnitude;
                if (fDistance <= fNearestDistance)
                {
                    nearest = interactable;
                    fNearestDistance = fDistance;
                }
            }
            return nearest;
        }

        private void SetHoldTime(float _fHoldTime)
        {
            // An unchanged time sends nothing, so idle frames at 0 raise no event. Holding 0.25 of
            // a 0.5 hold reports 0.5, and the report is capped at 1.
            if (_fHoldTime == m_fHoldTime)
            {
                return;
            }
            m_fHoldTime = _fHoldTime;
            UnityEventManager<PlayerEvent>.Instance.TriggerEvent(new PlayerInteractionInputUpdateEvent
            {
                m_iPlayerId = m_iPlayerId,
                m_fInputProgress = m_activeInteractable == null ? 0f : Mathf.Min(1f, m_fHoldTime / m_activeInteractable.fHoldDuration)
            });
        }
    }

    /// <summary>
    /// The interactable of player m_iPlayerId is now m_IActiveInteractable (null: none); m_bInteractionEnabled when it
    /// can be used.
    /// </summary>
    public class PlayerInteractableChangedEvent : PlayerEvent
    {
        public int m_iPlayerId;
        public IInteractable m_IActiveInteractable;
        public bool m_bInteractionEnabled;
    }

    /// <summary>
    /// Player m_iPlayerId holds the interact button m_fInputProgress (0 to 1) of the way to interacting.
    /// </summary>
    public class PlayerInteractionInputUpdateEvent : PlayerEvent
    {
        public int m_iPlayerId;
        public float m_fInputProgress;
    }
}
