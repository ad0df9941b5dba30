/*
 * Shows the icon of one player's imprinted artifact. It updates from loaded and imprinted-changed
 * events that match its player id, and both paths end in SetImprintedArtifact, which Awake also
 * uses to clear the slot.
 */
using LB_Utility.Singletons;
using LB_Utility.Unity.EventManager;
using ELLEDEX.Artifacts;
using ELLEDEX.Entities.PossessionSystem;
using UnityEngine;
using UnityEngine.UI;


namespace ELLEDEX.UI.Ingame.ArtifactInventory
{

	public class ImprintedArtifactInventorySlot : MonoBehaviour
	{

		[SerializeField]
		private int m_iPlayerId = 0;

		[SerializeField] private CanvasGroup m_canvasGroup = default;
		[SerializeField] private Image m_imgIcon = default;


		private void Awake()
		{
			// Starts empty, so nothing shows until a matching loaded or changed event arrives.
			SetImprintedArtifact(null);

			UnityEventManager<PlayerEvent>.Instance.AddListener<PlayerArtifactsLoadedEvent>(OnPlayerArtifactsLoaded);
			UnityEventManager<PlayerEvent>.Instance.AddListener<PlayerImprintedArtifactChangedEvent>(OnImprintedArtifactChanged);
		}

		private void OnDestroy()
		{
			UnityEventManager<PlayerEvent>.Instance?.RemoveListener<PlayerArtifactsLoadedEvent>(OnPlayerArtifactsLoaded);
			UnityEventManager<PlayerEvent>.Instance?.RemoveListener<PlayerImprintedArtifactChangedEvent>(OnImprintedArtifactChanged);
		}

		private void OnPlayerArtifactsLoaded(PlayerArtifactsLoadedEvent _event)
		{
			if (_event.m_iPlayerId != m_iPlayerId)
				return;

			SetImprintedArtifact(_event.m_playerArtifactData.ImprintedArtifact);
		}

		private void OnImprintedArtifactChanged(PlayerImprintedArtifactChangedEvent _event)
		{
			if (_event.m_iPlayerId != m_iPlayerId)
				return;

			SetImprintedArtifact(_event.m_IImprintedArtifact);
		}

		private void SetImprintedArtifact(IAbilityArtifact _imprintedArtifact)
		{
			// A null artifact clears the sprite and hides the slot through the canvas group's
			// alpha instead of deactivating the object.
			m_imgIcon.sprite = _imprintedArtifact?.Icon;
			m_canvasGroup.alpha = _imprintedArtifact == null ? 0f : 1f;
		}
	}
}
