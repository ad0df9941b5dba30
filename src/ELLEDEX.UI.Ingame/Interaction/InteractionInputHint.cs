/*
 * Shows the input prompt for one interactable at a time. SetActiveInteractable moves the
 * prompt-change subscription to the new interactable, empties the hold-progress fill, sets the
 * prompt text and shows or hides the hint. UpdateScreenPosition places the hint over the active
 * interactable's hint point through the main camera. OnPlayerInteractionInputUpdate fills the hold
 * ring as input is held.
 */
using ELLEDEX.Interactables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.Interaction
{
    public class InteractionInputHint : MonoBehaviour
    {
        #region Serialized Fields

        [SerializeField]
        private RectTransform m_rectTransform;

        [SerializeField]
        private Image m_imgInteractionHoldProgress;

        [SerializeField]
        private TextMeshProUGUI m_txtInteractionPrompt;

        #endregion

        #region Private Fields

        private IInteractable m_activeInteractable;
        
        #endregion

        #region Unity Methods

        private void Awake()
        {
            // The hint starts hidden and is shown only once SetActiveInteractable receives a
            // non-null interactable.
            gameObject.SetActive(false);
        }

        #endregion

        #region Set Data Methods

        internal void UpdateScreenPosition( Vector2 _v2RectSize, float _fYOffset )
        {
            if ( m_activeInteractable == null )
            {
                return;
            }

            // Viewport coordinates run from 0 to 1, so multiplying by the rect size gives anchored
            // pixels. For example, a viewport point (0.5, 0.25) in an 800×600 rect becomes (400,
            // 150), which _fYOffset then lifts. The Vector2 cast drops the depth.
            m_rectTransform.anchoredPosition = (Vector2)Camera.main.WorldToViewportPoint(m_activeInteractable.v3GetInteractionHintPosition()) * _v2RectSize + Vector2.up * _fYOffset;
        }

        internal void SetActiveInteractable(IInteractable _IInteractable)
        {
            // Passing the same interactable again is a no-op, so the handler isn't added twice and
            // the progress isn't reset.
            if (_IInteractable == m_activeInteractable)
            {
                return;
            }
            
            if (m_activeInteractable != null)
            {
                // Unsubscribing the old interactable stops it from rewriting the prompt after it
                // has been replaced.
                m_activeInteractable.UpdateInteractionPrompt -= OnInteractionPromptUpdate;
            }

            m_activeInteractable = _IInteractable;

            if (m_activeInteractable != null)
            {
                m_activeInteractable.UpdateInteractionPrompt += OnInteractionPromptUpdate;
                // A newly set target starts with an empty hold ring.
                OnPlayerInteractionInputUpdate(0f);
                m_txtInteractionPrompt.text = m_activeInteractable.strActivationPrompt;
            }

            gameObject.SetActive(m_activeInteractable != null);
        }

        private void OnInteractionPromptUpdate(IInteractable _iiInteractable)
        {
            m_txtInteractionPrompt.text = _iiInteractable.strActivationPrompt;
        }

        internal void OnPlayerInteractionInputUpdate(float _fInputProgress)
        {
            m_imgInteractionHoldProgress.fillAmount = _fInputProgress;
        }

        #endregion
    }
}
