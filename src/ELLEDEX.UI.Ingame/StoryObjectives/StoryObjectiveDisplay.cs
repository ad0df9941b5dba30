/*
 * Holds a serialized TextMeshPro label whose whole text is replaced by the string passed to
 * SetObjectiveText.
 */
using TMPro;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.StoryObjectives
{
	public class StoryObjectiveDisplay : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI m_txtObjective = default;

		internal void SetObjectiveText(string _strObjective)
		{
			m_txtObjective.text = _strObjective;
		}
	}
}
