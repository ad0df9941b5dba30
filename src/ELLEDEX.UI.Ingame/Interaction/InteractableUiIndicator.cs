/*
 * Drives an on-screen marker for an interactable. It places the marker, rotates or toggles a
 * directional arrow, swaps the icon and replays a ping animation by switching the animation's
 * GameObject off and on. PlayAnimationContinuous pings once straight away and then starts a
 * coroutine that pings again every m_fContinuousAnimationInterval seconds. Awake and OnDisable
 * both hide the ping, and OnDisable also stops the repeat coroutine, so the marker starts and
 * resumes idle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.Interaction
{
    public class InteractableUiIndicator : MonoBehaviour
    {
        #region Serialized Fields
        
        [SerializeField]
        private RectTransform m_rectTransform;

        [SerializeField]
        private Image m_icon;

        [SerializeField]
        private Animation m_pingAnimation;

        [SerializeField]
        private RectTransform m_rtStoryDirectionalArrow;
        
        /// <summary>
        /// Seconds between pings in the repeat loop. It is counted with Time.deltaTime, so it
        /// follows the time scale.
        /// </summary>
        [SerializeField] 
        private float m_fContinuousAnimationInterval = 4.5f;
        
        #endregion

        /// <summary>
        /// Handle of the running repeat coroutine, or null when none is running. It is kept so that
        /// a restart or OnDisable can stop that exact coroutine.
        /// </summary>
        private Coroutine m_coroContinuousAnimation;
        
        #region Unity Methods

        private void OnDisable ()
		{
			if ( m_coroContinuousAnimation != null )
			{
				StopCoroutine( m_coroContinuousAnimation );
				// Nulled so that a later PlayAnimationContinuous doesn't try to stop a handle that
				// is no longer running.
				m_coroContinuousAnimation = null;
			}
            ResetAnimation();
        }

        private void Awake()
        {
            ResetAnimation();
        }

        #endregion

        #region Setup

        public void SetAnchoredPosition( Vector2 _v2AnchoredPosition )
        {
            m_rectTransform.anchoredPosition = _v2AnchoredPosition;
        }

        public void SetDirectionAngle( float _fAngle )
        {
            m_rtStoryDirectionalArrow.localRotation = Quaternion.Euler( 0, 0, _fAngle );
        }

        public void EnableDirectionalArrow( bool _bEnable )
        {
            m_rtStoryDirectionalArrow.gameObject.SetActive( _bEnable );
        }

        #endregion

        #region Animation

        public void SetIcon( Sprite _icon )
        {
            m_icon.sprite = _icon;
        }

        public void PlayAnimationContinuous()
        {
            PlayAnimation();
            
            // Stopping the old loop first keeps at most one repeat coroutine alive, so a second
            // call restarts the interval instead of doubling the pings.
            if ( m_coroContinuousAnimation != null )
            {
                StopCoroutine( m_coroContinuousAnimation );
            }

            m_coroContinuousAnimation = StartCoroutine( coroPlayAnimationContiuous() );
        }

        public void PlayAnimation()
        {
            // The ping is replayed only by re-enabling its object, so it is switched off first to
            // force that toggle even when it is already active.
            m_pingAnimation.gameObject.SetActive(false);
            m_pingAnimation.gameObject.SetActive(true);
        }

        public void ResetAnimation()
        {
            m_pingAnimation.gameObject.SetActive(false);
        }

        private IEnumerator coroPlayAnimationContiuous()
        {
            float fTime = 0.0f;
            
            while ( true )
            {
                fTime += Time.deltaTime;

                if ( fTime >= m_fContinuousAnimationInterval )
                {
                    PlayAnimation();

                    // Subtracting keeps the overshoot instead of dropping it. With a 4.5 s
                    // interval and a frame ending at 4.52 s, the next count starts at 0.02 s, so
                    // the pings don't drift later.
                    fTime -= m_fContinuousAnimationInterval;
                }

                yield return null;
            }
        }
        #endregion
    }
}
