using ELLEDEX.Entities.PossessionSystem;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.PauseMenu
{
	/// <summary>
	/// Writes straight into a static on PlayerEntityController, so the choice lasts for the session
	/// but is not saved here.
	/// </summary>
	public class DisableCollectibleLossToggle : MonoBehaviour
	{
		[SerializeField] private Toggle m_targetingToggle = null;
		
		void Awake()
		{
			// Off and On are switched to allow expressing the toggle this way; assuming it was the most intuitive way
			m_targetingToggle.isOn = !PlayerEntityController.s_bDropCollectiblesUponDefeat;
			// The listener is added after the initial isOn, so syncing does not write back.
			m_targetingToggle.onValueChanged.AddListener(OnToggleValueChanged);
		}

		void OnToggleValueChanged(bool _bValue)
		{
			PlayerEntityController.s_bDropCollectiblesUponDefeat = !_bValue;
		}
	}
}
