/*
 * Boss health bar with the boss's name, a filled bar for current health and a trailing "lost
 * health" bar that eases down after damage. InitializeHealthBar loads the name and sets the
 * starting fill. The owner then forwards aggro and health callbacks, either of which can reveal
 * the object and raise OnEnabledStateChanged. When health drops, a coroutine lerps the lost-health
 * image from its current fill to the new health over m_fLostHealthLerpDuration, shaped by a curve.
 * Hits during the animation restart the timing without starting a second coroutine, and disabling
 * stops the animation and clears the name.
 */
using LB_Utility.Unity;
using ELLEDEX.AI.Behaviors;
using ELLEDEX.Entities.SubComponents;
using ELLEDEX.Loca;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame
{
    public class EntityBossHealthDisplay : MonoBehaviour
    {
        #region Serialized Fields
        [SerializeField]
        private Image m_imgHealthBar;

        [SerializeField]
        private Image m_imgLostHealth;

        [SerializeField]
        private TextMeshProUGUI m_txtEntityName;

        /// <summary>
        /// How long the missing health should be animated for.
        /// </summary>
        [SerializeField, Min(0f)]
        private float m_fLostHealthLerpDuration = 2f; // 2 seconds

        [SerializeField]
        private AnimationCurve m_lostHealthAnimCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        #endregion

        #region Private Fields
        /// <summary>
        /// True while the coroutine runs. It prevents a second coroutine and decides whether the
        /// lost-health image snaps to the health bar on a new hit.
        /// </summary>
        private bool m_bLostHealthAnimating = false;

        /// <summary>
        /// These three values are shared with the running coroutine; StartLostHealthAnim rewrites
        /// them mid-animation and the loop picks them up on its next frame.
        /// </summary>
        private float m_fLostHealthStartFill = 0f;
        private float m_fLostHealthTargetFill = 0f;
        private float m_fLostHealthAnimationTime = 0f;
        private Coroutine m_coroLerpLostHealthBar;

        private CustomLocalizedString m_entityName;
        #endregion

        /// <summary>
        /// Raised only when SetEnabledState actually changes the active state.
        /// </summary>
        internal event System.Action<bool> OnEnabledStateChanged;

        #region MonoBehaviour methods
        private void OnDisable()
        {
            m_entityName = null;
            // A coroutine stopped from outside never reaches its last lines, so the flag is reset
            // here or the next hit would not start a new animation.
            if (m_bLostHealthAnimating)
            {
                m_bLostHealthAnimating = false;
                StopCoroutine(m_coroLerpLostHealthBar);
            }
        }
        #endregion

        #region Event binding
        internal void InitializeHealthBar(EntityHealth _entityHealth)
        {
            // The UI display data is loaded synchronously through WaitForCompletion; the name and
            // text are read before the handle is released at the end.
            var dataHandle = _entityHealth.Entity.DataSheetInstance.UIDisplayDataRef.LoadAssetAsync();
            m_entityName = dataHandle.WaitForCompletion()?.Name;
            m_txtEntityName.text = m_entityName.strGetLocalizedText();
            SetRelativeEntityHealth(_entityHealth.Entity.fGetRelativeHealth());
            // The lost-health bar starts empty, so nothing trails before the first hit.
            m_imgLostHealth.fillAmount = 0;

            Addressables.Release(dataHandle);
        }

        internal void OnEntityAggroStateChanged(AIAction.AIAgentStates _aggroState)
        {
            // Only entering Aggro shows the bar; no state hides it again here.
            if(_aggroState == AIAction.AIAgentStates.Aggro)
            {
                SetEnabledState(true);
            }
        }

        internal void OnEntityHealthChanged(float _fNewHealthValue, float _fRelativeHealth)
        {
            // A hit reveals the bar even without an aggro notification.
            if (!gameObject.activeSelf)
            {
                SetEnabledState(true);
            }

            if (!m_bLostHealthAnimating)
            {
                // When idle, the trail snaps to the old health fill. Example: health 0.8 hit to
                // 0.6 sets the trail to 0.8, animates 0.8 to 0.6, and the health bar jumps to 0.6
                // at once.
                m_imgLostHealth.fillAmount = m_imgHealthBar.fillAmount;
            }

            //Update health display on boss bar
            if (_fRelativeHealth < m_imgHealthBar.fillAmount)
            {
                // Compared before SetRelativeEntityHealth, while fillAmount still holds the old
                // value; heals do not animate.
                StartLostHealthAnim(_fRelativeHealth);
            }
            SetRelativeEntityHealth(_fRelativeHealth);
        }
        #endregion

        #region Health Updating
        private void SetRelativeEntityHealth(float _fRelativeHealth)
        {
            m_imgHealthBar.fillAmount = _fRelativeHealth;
        }

        private void StartLostHealthAnim(float _fTargetFill)
        {
            // Restarting from the trail's current fill keeps a mid-animation hit smooth. Example:
            // trail at 0.7 heading to 0.6, a new hit to 0.4 gives 0.7 to 0.4 over the full
            // duration.
            m_fLostHealthAnimationTime = 0f;
            m_fLostHealthStartFill = m_imgLostHealth.fillAmount;
            m_fLostHealthTargetFill = _fTargetFill;

            if (!m_bLostHealthAnimating)
            {
                m_coroLerpLostHealthBar = StartCoroutine(coroLerpLostHealthBar());
            }
        }

        private System.Collections.IEnumerator coroLerpLostHealthBar()
        {
            m_bLostHealthAnimating = true;

            // With a duration of 0 the loop is skipped and the fill snaps to the target; the
            // assignment after the loop lands exactly on the target.
            while (m_fLostHealthAnimationTime < m_fLostHealthLerpDuration)
            {
                m_fLostHealthAnimationTime += Time.deltaTime;
                float fNormalizedTime = m_fLostHealthAnimationTime / m_fLostHealthLerpDuration;
                m_imgLostHealth.fillAmount = Mathf.Lerp(m_fLostHealthStartFill, m_fLostHealthTargetFill, m_lostHealthAnimCurve.Evaluate(fNormalizedTime));
                yield return null;
            }
            m_imgLostHealth.fillAmount = m_fLostHealthTargetFill;

            m_bLostHealthAnimating = false;
        }
        #endregion

        #region Helper methods
        private void SetEnabledState(bool _bEnabled)
        {
            // The early return keeps OnEnabledStateChanged from firing for repeated requests.
            if(gameObject.activeSelf == _bEnabled)
            {
                return;
            }

            gameObject.SetActive(_bEnabled);
            OnEnabledStateChanged?.Invoke(_bEnabled);
        }
        #endregion
    }
}
