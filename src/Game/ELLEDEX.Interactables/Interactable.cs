using System;
using System.Collections.Generic;
using ELLEDEX.Entities;
using LB_Utility.Unity.EventManager;
using UnityEngine;

namespace ELLEDEX.Interactables
{
    /// <summary>
    /// An object of the world that a player interacts with by holding the interact button for its hold duration. An
    /// interaction starts its timer (InteractionTimerEvent, counting down) and then its delay (InteractionDelayEvent,
    /// filling up); until the delay is over it cannot be used, and its indicator shows only while it can.
    /// </summary>
    public class Interactable : MonoBehaviour, IInteractable
    {
        private static readonly List<Interactable> s_liEnabledInteractables = new List<Interactable>();

        public event Action<IInteractable> UpdateInteractionPrompt;

        [SerializeField]
        private string m_strActivationPrompt = "";
        [SerializeField, Min(0f)]
        private float m_fHoldDuration = 1f;
        [SerializeField, Min(0f)]
        private float m_fInteractionTimer = 0f;
        [SerializeField, Min(0f)]
        private float m_fInteractionDelay = 0f;
        [SerializeField]
        private Transform m_tInteractionHintAnchor = null;
        [SerializeField]
        private InteractableIndicator m_indicator = null;

        private float m_fTimerLeft = 0f;
        private float m_fDelayTime = -1f;

        /// <summary>
        /// The interactables in the world that are enabled.
        /// </summary>
        public static IReadOnlyList<Interactable> liEnabledInteractables
        {
            get { return s_liEnabledInteractables; }
        }

        public string strActivationPrompt
        {
            get { return m_strActivationPrompt; }
        }

        public float fHoldDuration
        {
            get { return m_fHoldDuration; }
        }

        /// <summary>
        /// Whether it can be used now: its timer and delay are over.
        /// </summary>
        public bool bInteractionEnabled
        {
            get { return m_fTimerLeft <= 0f && m_fDelayTime < 0f; }
        }

        public Vector3 v3GetInteractionHintPosition()
        {
            return m_tInteractionHintAnchor.position;
        }

        private void OnEnable()
        {
            s_liEnabledInteractables.Add(this);
        }

        private void OnDisable()
        {
            s_liEnabledInteractables.Remove(this);
        }

        /// <summary>
        /// _entity interacted: the timer starts, then the delay.
        /// </summary>
        public void Interact(Entity _entity)
        {
            m_fTimerLeft = m_fInteractionTimer;
            m_fDelayTime = m_fTimerLeft > 0f || m_fInteractionDelay <= 0f ? -1f : 0f;
            m_indicator.gameObject.SetActive(bInteractionEnabled);
        }

        private void Update()
        {
            if (m_fTimerLeft > 0f)
            {
                m_fTimerLeft = Mathf.Max(0f, m_fTimerLeft - Time.deltaTime);
                UnityEventManager<GeneralGameEvent>.Instance.TriggerEvent(new InteractionTimerEvent { m_goInvoker = gameObject, m_fTimer = m_fTimerLeft / m_fInteractionTimer });
                m_fDelayTime = m_fTimerLeft <= 0f && m_fInteractionDelay > 0f ? 0f : -1f;
            }
            else if (m_fDelayTime >= 0f)
            {
                m_fDelayTime += Time.deltaTime;
                UnityEventManager<GeneralGameEvent>.Instance.TriggerEvent(new InteractionDelayEvent { m_goInvoker = gameObject, m_fTimer = Mathf.Min(1f, m_fDelayTime / m_fInteractionDelay) });
                if (m_fDelayTime >= m_fInteractionDelay)
                {
                    m_fDelayTime = -1f;
                }
            }
            m_indicator.gameObject.SetActive(bInteractionEnabled);
        }
    }

    /// <summary>
    /// The timer that an interaction with m_goInvoker started has m_fTimer (1 to 0) of its time left.
    /// </summary>
    public class InteractionTimerEvent : GeneralGameEvent
    {
        public GameObject m_goInvoker;
        public float m_fTimer;
    }

    /// <summary>
    /// The delay before m_goInvoker can be used again is m_fTimer (0 to 1) over.
    /// </summary>
    public class InteractionDelayEvent : GeneralGameEvent
    {
        public GameObject m_goInvoker;
        public float m_fTimer;
    }
}
