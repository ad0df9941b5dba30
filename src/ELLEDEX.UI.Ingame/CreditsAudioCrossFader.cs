/*
 * Crossfades between the credits music and another music source when the attached credits UI
 * starts and finishes. Awake stores both sources' inspector volumes as full-volume targets and
 * subscribes to the credits events. On start the credits source rises from silence while the other
 * fades to zero and is stopped; on finish the reverse happens. Both directions run through one
 * coroutine handle, which is also stopped on destroy.
 */
using LB_Utility.Unity;
using LB_Utility.Unity.Extensions;
using System.Collections;
using UnityEngine;

namespace ELLEDEX.UI.Ingame
{
    [RequireComponent(typeof(Credits.CreditsUI))]
    public class CreditsAudioCrossFader : MonoBehaviour
    {
        [SerializeField]
        private Credits.CreditsUI   m_creditsUI;

        [SerializeField]
        private AudioSource         m_creditsAudioSource;

        [SerializeField]
        private AudioSource         m_otherAudioSource;

        [SerializeField]
        private float               m_fCrossfadeDuration            = 1.0f;

        /// <summary>
        /// Captured in Awake from the inspector values, so the sources must be configured before
        /// Awake runs.
        /// </summary>
        private float               m_fDefaultCreditsMusicVolume;
        private float               m_fDefaultOtherMusicVolume;
        /// <summary>
        /// Handle for the running crossfade, shared by both fades and stopped in OnDestroy.
        /// </summary>
        private IEnumerator         m_coroCrossfade                 = null;

        void OnDestroy()
        {
            this.StopCoroutine(ref m_coroCrossfade);
        }

        private void Awake()
        {
            m_fDefaultCreditsMusicVolume = m_creditsAudioSource.volume;
            m_fDefaultOtherMusicVolume = m_otherAudioSource.volume;

            m_creditsUI.OnCreditsStarted += FadeInCreditsMusic;
            m_creditsUI.OnCreditsFinished += FadeOutCreditsMusic;
        }

        private void FadeInCreditsMusic()
        {
            // Playing from zero volume lets the credits music fade in rather than start at full
            // level.
            m_creditsAudioSource.volume = 0f;
            m_creditsAudioSource.Play();

            this.StartCoroutine(ref m_coroCrossfade, coroCrossfade(m_creditsAudioSource, m_fDefaultCreditsMusicVolume, m_otherAudioSource, 0f, m_otherAudioSource));
        }

        private void FadeOutCreditsMusic()
        {
            // The other source must be playing before it can be heard fading back in.
            m_otherAudioSource.Play();

            this.StartCoroutine(ref m_coroCrossfade, coroCrossfade(m_creditsAudioSource, 0f, m_otherAudioSource, m_fDefaultOtherMusicVolume, m_creditsAudioSource));
        }

        /// <summary>
        /// FadeIntoCredits: _audioSourceA = m_creditsAudioSource, _audioSourceB = m_otherAudioSource, _stopAfterFade = m_otherAudioSource
        /// FadeOutCredits: _audioSourceA = m_creditsAudioSource, _audioSourceB = m_otherAudioSource, _stopAfterFade = m_creditsAudioSource
        /// </summary>
        /// <param name="_audioSourceA"></param>
        /// <param name="_fTargetVolumeA"></param>
        /// <param name="_audioSourceB"></param>
        /// <param name="_fTargetVolumeB"></param>
        /// <param name="_stopAfterFade"></param>
        /// <returns></returns>
        private IEnumerator coroCrossfade(AudioSource _audioSourceA, float _fTargetVolumeA, AudioSource _audioSourceB, float _fTargetVolumeB, AudioSource _stopAfterFade)
        {
            float fTime = 0f;
            float fStartVolumeA = _audioSourceA.volume;
            float fStartVolumeB = _audioSourceB.volume;

            // Example: duration 1 and 0.25 s frames give t = 0.25, 0.5, 0.75, 1; Mathf.Lerp clamps
            // t to 1, so an overshooting last frame lands exactly on the targets.
            while (fTime < m_fCrossfadeDuration)
            {
                fTime += Time.deltaTime;
                float t = fTime / m_fCrossfadeDuration;
                _audioSourceA.volume = Mathf.Lerp(fStartVolumeA, _fTargetVolumeA, t);
                _audioSourceB.volume = Mathf.Lerp(fStartVolumeB, _fTargetVolumeB, t);
                yield return null;
            }

            // Stops whichever source was faded to zero, once the fade has finished.
            _stopAfterFade.Stop();
        }
    }
}
