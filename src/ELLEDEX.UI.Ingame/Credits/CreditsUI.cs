/*
 * A credits screen that, when shown, pushes the credits input rule set and restarts the fade,
 * scroll and input hint tweens. Once the last element has scrolled up to a set height, the next
 * call to bHandleUiInput pauses the scroll and hides the screen. Hiding pops the rule set and
 * finishes the run if it is still going. Start and finish are announced through two events.
 */
using DG.Tweening;
using ELLEDEX.InputUtils;
using ELLEDEX.UI.Core;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace ELLEDEX.UI.Ingame.Credits
{
    public class CreditsUI : UIScreenBase
    {
        //|---------------------------------------------------------------------------------------|
        //| Delegates                                                                             |
        //|---------------------------------------------------------------------------------------|
        public delegate void              CreditsEvent();
        public event CreditsEvent         OnCreditsStarted    = null;
        public event CreditsEvent         OnCreditsFinished   = null;


        [SerializeField] private RectTransform      m_rtCreditsArea             = null;
        [SerializeField] private DOTweenAnimation   m_fadeInAnimation           = null;
        [SerializeField] private DOTweenAnimation   m_inputHintAnimation        = null;
        [SerializeField] private DOTweenAnimation   m_animation                = null;
        [SerializeField] private RectTransform      m_rtLastElement             = null;
        [Tooltip("When the last element reaches this Y position, the Credits are considered finished.")]
        [SerializeField] private float              m_fLastElementFinishYPosition = 0f;


        private bool    m_bStarted          = false;


        //|===========================================================================================================|
        //| LIFECYCLE OVERRIDES																						  |
        //|===========================================================================================================|
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // Clears all subscribers so the events hold no references to listeners after the
            // screen is destroyed.
            OnCreditsStarted = null;
            OnCreditsFinished = null;
        }

        public override bool bHandleUiInput(Rewired.Player _reUiPlayer)
        {
            // Until the last element reaches its finish height, input does not close the credits.
            if (m_bStarted && bIsFinished())
            {
                // FinishAnimation clears m_bStarted before Hide, so OnHideInternal does not pause
                // the scroll and raise OnCreditsFinished a second time.
                FinishAnimation();
                Hide();
            }

            return base.bHandleUiInput(_reUiPlayer);
        }


        //|===========================================================================================================|
        //| ABSTRACT METHOD OVERRIDES																				  |
        //|===========================================================================================================|
        protected override void OnShowInternal()
        {
            RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.CreditsUi, false);
            StartAnimation();
        }

        protected override void OnHideInternal()
        {
            // Pops the rule set pushed in OnShowInternal, keeping the push and pop paired.
            RewiredControllerManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.CreditsUi);
            if (m_bStarted)
                FinishAnimation();
        }


        void StartAnimation()
        {
            m_fadeInAnimation.DORestart();
            m_animation.DORestart();
            m_inputHintAnimation.DORestart();
            m_bStarted = true;

            OnCreditsStarted?.Invoke();
        }

        bool bIsFinished()
        {
            // The last element's position is converted into the credits area's space; the credits
            // count as finished once its y is at or above the threshold, for example y 1200
            // against a threshold of 1000.
            Vector2 v2LastElementPos = m_rtLastElement.switchToRectTransform(m_rtCreditsArea);

            return v2LastElementPos.y >= m_fLastElementFinishYPosition;
        }

        void FinishAnimation()
        {
            m_animation.DOPause();
            m_bStarted = false;

            OnCreditsFinished?.Invoke();
        }
    }
}
