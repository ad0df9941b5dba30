/*
 * Shows a pursuit's level progress as two arcs. The base progress circle holds the progress
 * before. A second circle, turned to start where that arc ends, grows by the amount gained.
 * SetProgress computes the gain once from the progression data. AnimateProgressionBar then grows
 * the arc from zero along a curve over unscaled time.
 */
using LB_Utility.Unity.Extensions;
using LB_Utility.Unity.ScriptableObjectVariables;
using ELLEDEX.StatTrackingSystem.EventListener;
using System.Collections;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace ELLEDEX.UI.Ingame
{
    public class PursuitProgressionDisplay : PursuitTracker.PursuitTrackerEntry
    {
        [SerializeField]
        private UICircle m_newProgressionCircle = null;

        [SerializeField, MinAttribute(0)]
        private float m_fAnimationDuration = 1.5f;

        [SerializeField]
        private AnimationCurve m_animationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

        [SerializeField]
        private ColorVariable_SO m_progressionColorSO = null;

        private float m_fProgressionDelta = 0f;
        private IEnumerator m_coroAnimation = null;

        private void OnDisable()
        {
            this.StopCoroutine(ref m_coroAnimation);
        }

        private void Awake()
        {
            m_newProgressionCircle.SetProgressColor(m_progressionColorSO.RuntimeValue);
        }

        internal void InitializePursuitData(PursuitProgressionData _progressionData)
        {
            InitializePursuitData(_progressionData.m_runtimePursuitData);

            m_borderCircle.canvasRenderer.SetAlpha(1f);
            m_imgIconInProgress.canvasRenderer.SetAlpha(1f);
            m_imgIconCompleted.canvasRenderer.SetAlpha(0f);
            SetProgress(_progressionData);
        }

        private void SetProgress(PursuitProgressionData _progressionData)
        {
            m_progressCircle.SetArc(_progressionData.m_fLevelProgressBefore);

            int iLevelIncrement = _progressionData.m_iLevelAfter - _progressionData.m_iLevelBefore;
            // Each level gained counts as a whole turn. Example: 0.6 on level 2 before and 0.25 on
            // level 3 after gives 0.25 + 1 - 0.6 = 0.65.
            m_fProgressionDelta = _progressionData.m_fLevelProgressAfter + iLevelIncrement - _progressionData.m_fLevelProgressBefore;

            // With 0.6 already done, the circle is turned -216 degrees about Z, so its arc starts
            // where the old one ends.
            m_newProgressionCircle.transform.localRotation = Quaternion.Euler(0f, 0f, -Mathf.Lerp(0f, 360f, _progressionData.m_fLevelProgressBefore));

            bool bLevelIncreased = iLevelIncrement > 0;
            // Level and name text take the progression colour only when at least one level was
            // gained; otherwise they are white.
            m_txtLevel.color = bLevelIncreased ? m_progressionColorSO.RuntimeValue : Color.white;
            m_txtName.color = bLevelIncreased ? m_progressionColorSO.RuntimeValue : Color.white;
        }

        internal void ResetProgressionAnimation()
        {
            m_newProgressionCircle.SetArc(0f);
        }

        internal void AnimateProgressionBar()
        {
            this.StartCoroutine(ref m_coroAnimation, coroAnimateProgressBar());
        }

        private IEnumerator coroAnimateProgressBar()
        {
            float fTime = 0f;
            // Unscaled time keeps the animation running while the time scale is zero. With a
            // duration of 0 the loop never runs.
            while (fTime < m_fAnimationDuration)
            {
                fTime += Time.unscaledDeltaTime;
                float fFraction = fTime / m_fAnimationDuration;

                float fEvaluatedValue = m_animationCurve.Evaluate(fFraction);
                // Mathf.Lerp clamps its factor to 0..1, so on the last frame the arc does not go
                // past the computed gain.
                float fNewfProgressionArc = Mathf.Lerp(0f, m_fProgressionDelta, fEvaluatedValue);
                m_newProgressionCircle.SetArc(fNewfProgressionArc);

                yield return null;
            }
        }
    }
}
