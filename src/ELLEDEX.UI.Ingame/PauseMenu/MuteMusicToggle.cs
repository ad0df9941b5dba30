/*
 * Mutes background music by switching the mixer's "BGM_Volume" parameter. Toggle on sets it to -80
 * dB; toggle off restores the level read in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

namespace ELLEDEX.UI.Ingame.PauseMenu
{
	[RequireComponent(typeof(Toggle))]
	public class MuteMusicToggle : MonoBehaviour
	{
		private const string c_strVolumeParam = "BGM_Volume";

		[SerializeField]
		private Toggle m_toggle = null;
		[SerializeField]
		private AudioMixer m_audioMixer = null;

		private float m_fDefaultVolume;

		#region init_methods

		/// <summary>
		/// Called when new object is created.
		/// </summary>
		void Reset()
		{
			m_toggle = GetComponent<Toggle>();
		}

		/// <summary>
		/// Called before Start function.
		/// Initialize default values.
		/// </summary>
		void Awake()
		{
			m_toggle.onValueChanged.AddListener(OnToggleValueChanged);

			// The level captured here is what un-muting restores. Any later change made to this
			// parameter elsewhere is overwritten when the toggle turns off.
			m_audioMixer.GetFloat(c_strVolumeParam, out m_fDefaultVolume);

		}


		#endregion ////

		private void OnToggleValueChanged(bool _bValue)
		{
			m_audioMixer.SetFloat(c_strVolumeParam, _bValue ? -80f : m_fDefaultVolume);
		}
	}	
}
