/*
 * Shows one artifact type with a stack count: SetArtifact resets the count to 1 and IncreaseAmount
 * adds one per duplicate. The count text appears only above 1, so 1 shows nothing and 3 shows
 * "x3".
 */
using ELLEDEX.Artifacts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.ArtifactInventory
{
	public class ArtifactInventorySlot : MonoBehaviour
	{
		[SerializeField] private Image m_imgIcon;
		[SerializeField] private TextMeshProUGUI m_txtAmount;
		[SerializeField] private TextMeshProUGUI m_txtDescription;
		private int m_iAmount = 0;

		public void SetArtifact(IAbilityArtifact _IArtifact)
		{
			m_imgIcon.sprite = _IArtifact.Icon;
			SetAmount(1);
			// The amount and description texts are null-checked, so a slot can be built without
			// either of them.
			if (m_txtDescription != null)
				m_txtDescription.text = _IArtifact.strGetDescription();
		}

		public void SetAmount(int _iAmount)
		{
			m_iAmount = _iAmount;
			if (m_txtAmount != null)
				m_txtAmount.text = m_iAmount > 1 ? $"x{m_iAmount}" : string.Empty;
		}

		public void IncreaseAmount()
		{
			SetAmount(m_iAmount + 1);
		}
	}
}
