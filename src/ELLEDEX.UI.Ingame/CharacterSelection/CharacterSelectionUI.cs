/*
 * Runs a character selection screen for the first player. Once the core scene is ready, it takes
 * the first active player entity, turns it toward the camera, shows the male or female visual and
 * focuses the camera on it. Each frame, Update reads input to rotate the entity, toggle gender and
 * charge a hold-to-confirm bar. Reaching the hold time possesses the player entities, resets the
 * camera focus, raises CharacterSelectionFinishedEvent and hides the menu. Dispose then clears
 * m_playerEntity, so Update returns early from then on.
 */
using LB_Utility.Singletons;
using LB_Utility.Unity.EventManager;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.Entities.Visuals;
using ELLEDEX.SceneManagement;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;


namespace ELLEDEX.UI.Ingame.CharacterSelection
{

	public class CharacterSelectionUI : MonoBehaviour
	{

		/// <summary>
		/// Degrees per second per unit of axis input, scaled by Time.deltaTime in Update.
		/// </summary>
		[SerializeField] private float m_fRotationSpeed = 1f;
		/// <summary>
		/// Seconds the confirm button must be held. It is also the divisor of the fill ratio, so
		/// holding for half this time shows a half-filled bar.
		/// </summary>
		[SerializeField] private float m_fConfirmHoldTime = 1f;



		[SerializeField] private GameObject m_goMenu;
		[SerializeField] private Image m_imgConfirmHoldProgress;
		[SerializeField] private EntityVisuals m_maleVisual;
		[SerializeField] private EntityVisuals m_femaleVisual;
		private float m_fCurrentConfirmHoldTime;



		[SerializeField] private AudioSource m_audioSource;



		[SerializeField] private float m_fCameraSmoothTime;
		[SerializeField] private float m_fCameraFieldOfView;
		[SerializeField] private float m_fZoomSmoothTime;



		[SerializeField]
		[Rewired.ActionIdProperty(typeof(RewiredConsts.Actions))]
		private int m_iToggleGenderInput;
		[SerializeField]
		[Rewired.ActionIdProperty(typeof(RewiredConsts.Actions))]
		private int m_iRotateCharacterInput;
		[SerializeField]
		[Rewired.ActionIdProperty(typeof(RewiredConsts.Actions))]
		private int m_iConfirmSelectionInput;



		[SerializeField] private AudioClipData m_sfxChangeCharacter;
		[SerializeField] private AudioClipData m_sfxConfirmCharge;
		[SerializeField] private AudioClipData m_sfxConfirmShort;
		[SerializeField] private AudioClipData m_sfxConfirmJingle;
		private Entity m_playerEntity;
		/// <summary>
		/// False shows the male visual and true the female one. It starts false, so the male visual
		/// is shown first.
		/// </summary>
		private bool m_bFemale;
		private Rewired.Player m_rePlayer;
		private bool m_bConfirmed;




		private void Awake() => StartCoroutine(coroWaitForCoreScene());

		private void Update()
		{
			// Null until the core-scene coroutine finds the entity, and null again after Dispose.
			if (m_playerEntity == null)
				return;

			// Rotation
			float fRotateHorInput = m_rePlayer.GetAxis(m_iRotateCharacterInput);
			if (fRotateHorInput != 0f)
			{
				Vector3 vRotationIntensity = new Vector3(0, fRotateHorInput * m_fRotationSpeed * Time.deltaTime, 0);
				m_playerEntity.transform.Rotate(vRotationIntensity, Space.Self);
			}

			// Gender Change
			if (m_rePlayer.GetButtonDown(m_iToggleGenderInput))
				ToggleCharacterGender();

			// Confirm Charge
			if (m_rePlayer.GetButtonDown(m_iConfirmSelectionInput))
				TryPlayAudioClip(m_sfxConfirmCharge, false);

			if (m_rePlayer.GetButton(m_iConfirmSelectionInput))
			{
				// Holding accumulates time. With a hold time of 1 and frames of 0.25 s, the bar
				// fills in quarters and confirms on the fourth frame; any frame without the button
				// resets it to zero.
				SetCurrentConfirmHoldTime(m_fCurrentConfirmHoldTime + Time.deltaTime);
				if (m_fCurrentConfirmHoldTime >= m_fConfirmHoldTime)
					ConfirmSelection();
			}
			else
				SetCurrentConfirmHoldTime(0f);

			// Releasing early cuts off the charge sound started on button down. The m_bConfirmed
			// check keeps a release from stopping audio once selection is confirmed.
			if (!m_bConfirmed && m_rePlayer.GetButtonUp(m_iConfirmSelectionInput))
				m_audioSource.Stop();
		}

		private IEnumerator coroWaitForCoreScene()
		{
			// Polls once per frame until the core scene reports it is loaded and initialized,
			// because the input player, entity manager and camera controller are used right after.
			while (!UnitySceneManager.bCoreSceneLoadedAndInitialized())
				yield return null;

			m_rePlayer = Rewired.ReInput.players.GetPlayer(0);
			GetAndRotatePlayerEntity();
			UpdateCharacterVisuals();
			ZoomIn();
		}

		private void GetAndRotatePlayerEntity()
		{
			// Rotate player entity to face camera and stay level with the ground
			// Do this manually for accuracy
			m_playerEntity = EntityManager.Instance.liActivePlayerEntities[0];

			// Projects the camera parent's position onto the plane through the entity along its up
			// axis. The look direction therefore lies in that plane, and the entity turns toward
			// the camera without tilting.
			Vector3 vLookAtPlane = LB_Utility.Maths.Math3d.ProjectPointOnPlane(
				m_playerEntity.transform.up,
				m_playerEntity.transform.position,
				CameraSystem.Ingame.CameraController.Instance.tCameraParent.position);
			m_playerEntity.transform.rotation = Quaternion.LookRotation(vLookAtPlane - m_playerEntity.transform.position, Vector3.up);
		}

		private void ZoomIn() => UnityEventManager<GeneralGameEvent>.Instance.TriggerEvent(new SetCameraFocusEvent(
			gameObject,
			m_playerEntity.tVisualCenterAnchor,
			m_fCameraSmoothTime,
			m_fCameraFieldOfView,
			m_fZoomSmoothTime));

		private void ToggleCharacterGender()
		{
			m_bFemale = !m_bFemale;
			UpdateCharacterVisuals();

			ZoomIn();

			TryPlayAudioClip(m_sfxChangeCharacter, true);
		}

		private void UpdateCharacterVisuals()
		{
			m_maleVisual.gameObject.SetActive(!m_bFemale);
			m_femaleVisual.gameObject.SetActive(m_bFemale);
		}

		private void ConfirmSelection()
		{
			m_bConfirmed = true;

			TryPlayAudioClip(m_sfxConfirmShort, true);
			TryPlayAudioClip(m_sfxConfirmJingle, true);

			PlayerEntitySpawner.Instance.InitPossessPlayerEntities();

			ResetZoom();

			UnityEventManager<GeneralGameEvent>.Instance.TriggerEvent(new CharacterSelectionFinishedEvent(gameObject));

			Dispose();
		}

		/// <summary>
		/// Counterpart to ZoomIn: it sends the same event, but with a null target and zero smooth
		/// times and field of view.
		/// </summary>
		private void ResetZoom() => UnityEventManager<GeneralGameEvent>.Instance.TriggerEvent(new SetCameraFocusEvent(gameObject, null, 0f, 0f, 0f));

		private void SetCurrentConfirmHoldTime(float _fTime)
		{
			m_fCurrentConfirmHoldTime = _fTime;
			m_imgConfirmHoldProgress.fillAmount = m_fCurrentConfirmHoldTime / m_fConfirmHoldTime;
		}

		/// <summary>
		/// A missing clip is skipped silently. One-shots play alongside whatever the source is
		/// playing, while the non-one-shot path replaces the source's clip and volume, which lets a
		/// later Stop cut the confirm charge.
		/// </summary>
		private void TryPlayAudioClip(AudioClipData _clipData, bool _bOneShot)
		{
			if (_clipData == null || _clipData.m_audioClip == null)
				return;

			m_audioSource.outputAudioMixerGroup = _clipData.m_outputChannel;
			if (_bOneShot)
				m_audioSource.PlayOneShot(_clipData.m_audioClip, _clipData.m_fVolume);
			else
			{
				m_audioSource.clip = _clipData.m_audioClip;
				m_audioSource.volume = _clipData.m_fVolume;
				m_audioSource.Play();
			}
		}

		private void Dispose()
		{
			m_playerEntity = null;
			m_rePlayer = null;
			m_goMenu.SetActive(false);
		}



		[System.Serializable]
		public class AudioClipData
		{
			public AudioClip m_audioClip;
			public AudioMixerGroup m_outputChannel;
			/// <summary>
			/// Passed as the volume scale to PlayOneShot, or set as the source volume on the
			/// non-one-shot path.
			/// </summary>
			[Range(0, 1)] public float m_fVolume = 1f;
		}
	}
}
