/*
 * Mirrors one player's active artifacts into a fixed row of slot objects, driven only by player
 * events from the shared event manager. Loaded and changed events, once filtered by player id,
 * both feed the same PlayerArtifactData overload, which fills the slots and shows or hides the
 * whole display. The cleared event hides every slot and the display itself.
 */
using LB_Utility.Singletons;
using LB_Utility.Unity.EventManager;
using ELLEDEX.Entities.PossessionSystem;
using UnityEngine;


namespace ELLEDEX.UI.Ingame.ArtifactInventory
{
	public class ArtifactInventoryDisplay : MonoBehaviour
	{


		/// <summary>
		/// Every handler ignores events whose m_iPlayerId differs from this value.
		/// </summary>
		[SerializeField]
		private int m_iPlayerId = 0;

		[SerializeField]
		private ArtifactInventorySlot p_inventorySlot = default;
		[SerializeField] private RectTransform m_rtSlotParent = default;
		[SerializeField] private ArtifactInventorySlot[] m_arArtifactSlots = default;


		private void Awake()
		{
			UnityEventManager<PlayerEvent>.Instance.AddListener<PlayerArtifactsChangedEvent>(OnPlayerArtifactsChanged);
			UnityEventManager<PlayerEvent>.Instance.AddListener<PlayerArtifactsClearedEvent>(OnArtifactsCleared);
			UnityEventManager<PlayerEvent>.Instance.AddListener<PlayerArtifactsLoadedEvent>(OnPlayerArtifactsLoaded);

			// Listeners are registered before the object deactivates itself, so a later loaded or
			// changed event can still turn it back on through SetActive.
			SetActive(false);
		}

		private void OnDestroy()
		{
			// The null-conditional calls let teardown proceed when the event manager instance is
			// null.
			UnityEventManager<PlayerEvent>.Instance?.RemoveListener<PlayerArtifactsChangedEvent>(OnPlayerArtifactsChanged);
			UnityEventManager<PlayerEvent>.Instance?.RemoveListener<PlayerArtifactsClearedEvent>(OnArtifactsCleared);
			UnityEventManager<PlayerEvent>.Instance?.RemoveListener<PlayerArtifactsLoadedEvent>(OnPlayerArtifactsLoaded);
		}

		private void OnPlayerArtifactsLoaded(PlayerArtifactsLoadedEvent _event)
		{
			if (_event.m_iPlayerId != m_iPlayerId)
				return;

			OnPlayerArtifactsChanged(_event.m_playerArtifactData);
		}

		private void OnPlayerArtifactsChanged(PlayerArtifactsChangedEvent _event)
		{
			if (_event.m_iPlayerId != m_iPlayerId)
				return;

			OnPlayerArtifactsChanged(_event.m_playerArtifactData);
		}

		private void OnArtifactsCleared(PlayerArtifactsClearedEvent _event)
		{
			if (_event.m_iPlayerId != m_iPlayerId)
				return;

			DisableAllArtifactSlots();
		}

		private void OnPlayerArtifactsChanged(PlayerArtifactData _playerArtifacts)
		{
			// When there are more artifacts than slots, the first entries are skipped so the
			// list's last entries fill the slots. With 5 artifacts and 3 slots, iArtifact starts
			// at 2 and the slots show entries 2, 3 and 4. With 2 artifacts it starts at 0 and the
			// third slot is hidden.
			int iArtifact = Mathf.Max(0, _playerArtifacts.m_liActiveArtifacts.Count - m_arArtifactSlots.Length);
			for (int iIndex = 0; iIndex < m_arArtifactSlots.Length; iIndex++)
			{
				var slot = m_arArtifactSlots[iIndex];
				bool bArtifactAvailable = _playerArtifacts.m_liActiveArtifacts.Count > iArtifact;
				if (bArtifactAvailable)
					slot.SetArtifact(_playerArtifacts.m_liActiveArtifacts[iArtifact]);

				slot.gameObject.SetActive(bArtifactAvailable);

				++iArtifact;
			}

			// The display stays visible only while at least one artifact is active.
			SetActive(_playerArtifacts.m_liActiveArtifacts.Count > 0);
		}

		private void DisableAllArtifactSlots()
		{
			for (int iIndex = 0; iIndex < m_arArtifactSlots.Length; iIndex++)
				m_arArtifactSlots[iIndex].gameObject.SetActive(false);

			SetActive(false);
		}

		private void SetActive(bool _bActive)
		{
			this.gameObject.SetActive(_bActive);
		}
	}
}
