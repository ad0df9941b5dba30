/*
 * Shows a spell description beside a UI toggle and re-raises each value change as
 * OnToggleStateChanged, passing this component so one listener can tell several toggles apart.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace ELLEDEX.UI.Ingame.Dungeon
{
	public class DungeonGenerationTestSpellToggle : MonoBehaviour
	{
		public Toggle Toggle => m_toggle;

		public event Action<DungeonGenerationTestSpellToggle, bool> OnToggleStateChanged;

		public void Initialize(string _strSpellDescription)
		{
			m_txtSpellDescription.text = "Spell: " + _strSpellDescription;
			// Each call to Initialize adds another listener, so calling it twice raises the event
			// twice for every change.
			m_toggle.onValueChanged.AddListener(OnSpellToggleValueChanged);
		}

		private void OnSpellToggleValueChanged(bool _bValue)
		{
			OnToggleStateChanged?.Invoke(this, _bValue);
		}

		[SerializeField]
		private Toggle m_toggle;

		[SerializeField]
		private TextMeshProUGUI m_txtSpellDescription;
	}
}
