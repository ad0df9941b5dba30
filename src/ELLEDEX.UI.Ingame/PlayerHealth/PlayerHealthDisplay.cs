/*
 * Draws one player's possessed entity's health and shield as rows of fragment images. A possession
 * event whose player id matches picks the target. SetTargetEntity then moves the health event
 * subscriptions to that entity, resizes both container lists and fills them. The display is active
 * only while a target with EntityHealth exists. Health containers follow max health. Shield
 * containers follow current shield. Filling walks every container with one running fragment index,
 * so each fragment stands for one point.
 */
using System.Collections.Generic;
using LB_Utility.Unity.EventManager;
using ELLEDEX.Entities;
using ELLEDEX.Entities.SubComponents;
using ELLEDEX.GameState;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.PlayerHealth
{
	/// <summary>
	/// Representation of partner's or player's health.
	/// </summary>
	public class PlayerHealthDisplay : MonoBehaviour
	{
		/// <summary>
		/// Matched against PlayerPossessionEvent.m_iRePlayer. Only id 1 also listens for coop mode
		/// changes and drops its target when coop is turned off.
		/// </summary>
		[SerializeField] private int m_iPlayerId;
		[SerializeField] private PlayerHealthFragmentContainer p_healthFragmentContainer = null;
		[SerializeField] private PlayerHealthFragmentContainer p_shieldFragmentContainer = null;
		[SerializeField] private Animation m_highlightAnim;
		[SerializeField] private RectTransform m_rtFragmentContainerParent;

		[SerializeField]
		private List<PlayerHealthFragmentContainer> m_liHealthFragmentContainers;

		/// <summary>
		/// Stays -1 unless the serialized list has a first element. New health containers are
		/// placed at first + Count - 1, right after the existing ones. For example, with first 0
		/// and two containers, the third is added (Count 3) and moved to index 2.
		/// </summary>
		private int m_iFirstHealthContainerSiblingIndex = -1;
		private int iLastHealthContainerSiblingIndex => m_iFirstHealthContainerSiblingIndex + (m_liHealthFragmentContainers.Count - 1);

		[SerializeField] private List<PlayerHealthFragmentContainer> m_liShieldFragmentContainers = null;

		// Entity which is currently targeted by the player to display its health representation.
		private EntityHealth m_targetEntityHealth = null;

		#region event_handling

		void OnDestroy()
		{
			if (m_iPlayerId == 1)
				GameStateManager.OnCoopModeChanged -= OnCoopModeChanged;

			UnityEventManager<PlayerEntityEvent>.Instance?.RemoveListener
				<PlayerPossessionEvent>(OnPlayerPossessedEntity);

			// Same unsubscription as SetTargetEntity. It keeps the entity's events from calling
			// into a destroyed display.
			if (m_targetEntityHealth != null)
			{
				m_targetEntityHealth.OnHealthChanged -= OnTargetEntityHealthChanged;
				m_targetEntityHealth.OnMaxHealthChanged -= OnTargetMaxHealthChanged;
				m_targetEntityHealth.OnShieldChanged -= OnTargetEntityShieldChanged;
			}
		}

		void Awake()
		{
			// Runs before SetTargetEntity, since that call can instantiate containers that need
			// this index.
			CacheFirstHealthContainerSiblingIndex();
			
			// Starts with no target, which deactivates this GameObject. The event-manager listener
			// below is still registered and fires while inactive, so a later possession shows the
			// display again.
			SetTargetEntity(null);
			UnityEventManager<PlayerEntityEvent>.Instance.AddListener
				<PlayerPossessionEvent>(OnPlayerPossessedEntity);

			if (m_iPlayerId == 1)
				GameStateManager.OnCoopModeChanged += OnCoopModeChanged;
		}

		void OnCoopModeChanged(bool _bCoopModeEnabled)
		{
			if (!_bCoopModeEnabled)
				SetTargetEntity(null);
		}

		void OnPlayerPossessedEntity(PlayerPossessionEvent _event)
		{
			if (_event.m_iRePlayer != m_iPlayerId)
			{
				return;
			}
			
			SetTargetEntity(_event.m_entitySender);
		}
		#endregion /////
		
		void SetTargetEntity(Entity _entity)
		{
			if (m_targetEntityHealth != null)
			{
				m_targetEntityHealth.OnHealthChanged -= OnTargetEntityHealthChanged;
				m_targetEntityHealth.OnMaxHealthChanged -= OnTargetMaxHealthChanged;
				m_targetEntityHealth.OnShieldChanged -= OnTargetEntityShieldChanged;
			}

			// A null entity, or one with no EntityHealth, leaves the target null and hides the
			// display.
			m_targetEntityHealth = _entity?.SubComponent<EntityHealth>();

			if (m_targetEntityHealth != null)
			{
				m_targetEntityHealth.OnHealthChanged += OnTargetEntityHealthChanged;
				m_targetEntityHealth.OnMaxHealthChanged += OnTargetMaxHealthChanged;
				m_targetEntityHealth.OnShieldChanged += OnTargetEntityShieldChanged;
				
				// Containers are resized before filling, because filling walks the container
				// lists. Current health is read from the data sheet rather than taken from an
				// event.
				UpdateHealthFragmentContainerAmount();
				OnTargetEntityHealthChanged(m_targetEntityHealth.Entity.DataSheetInstance.fHealth, 0f);
				
				UpdateShieldFragmentContainerAmount();
				OnTargetEntityShieldChanged(m_targetEntityHealth.fCurrentShieldHealth);
			}
			
			gameObject.SetActive(m_targetEntityHealth != null);
		}

		private void OnTargetMaxHealthChanged(float _fNewMaxHealthValue, float _fRelativeHealth)
		{
			UpdateHealthFragmentContainerAmount();
			// Ignores both event arguments and refills from the data sheet's current health.
			OnTargetEntityHealthChanged(m_targetEntityHealth.Entity.DataSheetInstance.fHealth, 0f);
		}
		
		private void UpdateHealthFragmentContainerAmount()
		{
			int iFragmentAmountPerContainer = p_healthFragmentContainer.iFragmentCount;
			// Containers needed is max health divided by the fragments per container, rounded up
			// by CeilToInt. For example, 12 max health with 4 fragments gives 3 containers.
			int iMaxActiveContainer = Mathf.CeilToInt(m_targetEntityHealth.Entity.DataSheetInstance.fMaxHealth / iFragmentAmountPerContainer);
			// Iterates up to the larger of needed and existing. Surplus containers are
			// deactivated, never destroyed, so the list only grows.
			for (int i = 0, iLength = Mathf.Max(iMaxActiveContainer, m_liHealthFragmentContainers.Count); i < iLength; ++i)
			{
				bool bContainerNecessary = i < iMaxActiveContainer;

				if (m_liHealthFragmentContainers.Count <= i)
				{
					m_liHealthFragmentContainers.Add( 
						Instantiate(p_healthFragmentContainer, m_rtFragmentContainerParent));

					m_liHealthFragmentContainers[i].transform.SetSiblingIndex(iLastHealthContainerSiblingIndex);
				}
				
				m_liHealthFragmentContainers[i].gameObject.SetActive(bContainerNecessary);
			}
		}

		private void OnTargetEntityHealthChanged(float _fNewHealthValue, float _fRelativeHealth)
		{
			// Truncates toward zero. With 4 fragments per container and health 7.9, iCurrentHealth
			// is 7: the first container shows all 4 fragments, and the second shows indices 4 to
			// 6, leaving one hidden.
			int iCurrentHealth = (int) _fNewHealthValue;
			
			// Keep track of fragment index over all containers.
			int iTotalFragmentsIndex = 0;
			
			foreach (var healthFragmentContainer in m_liHealthFragmentContainers)
			{
				healthFragmentContainer.UpdateFragments(iCurrentHealth, ref iTotalFragmentsIndex);
			}
		}

		private void OnTargetEntityShieldChanged(float _fNewShieldValue)
		{
			// Resizes using the component's current shield, then fills using the passed value.
			UpdateShieldFragmentContainerAmount();
			UpdateShieldFragmentContainers(_fNewShieldValue);
		}
		
		private void UpdateShieldFragmentContainerAmount()
		{
			int iFragmentAmountPerContainer = p_shieldFragmentContainer.iFragmentCount;
			// The count follows current shield rather than a maximum, so zero shield deactivates
			// every shield container.
			int iMaxActiveContainer = Mathf.CeilToInt(m_targetEntityHealth.fCurrentShieldHealth / iFragmentAmountPerContainer);
			for (int i = 0, iLength = Mathf.Max(iMaxActiveContainer, m_liShieldFragmentContainers.Count); i < iLength; ++i)
			{
				bool bContainerNecessary = i < iMaxActiveContainer;

				if (m_liShieldFragmentContainers.Count <= i)
				{
					// Appended as the parent's last child, without the sibling-index placement
					// used for health containers.
					m_liShieldFragmentContainers.Add( 
						Instantiate(p_shieldFragmentContainer, m_rtFragmentContainerParent));
				}
				
				m_liShieldFragmentContainers[i].gameObject.SetActive(bContainerNecessary);
			}
		}

		private void UpdateShieldFragmentContainers(float _fNewShieldValue)
		{
			int iCurrentShield = (int) _fNewShieldValue;
			
			// Keep track of fragment index over all containers.
			int iTotalFragmentsIndex = 0;
			
			foreach (var shieldFragmentContainer in m_liShieldFragmentContainers)
			{
				shieldFragmentContainer.UpdateFragments(iCurrentShield, ref iTotalFragmentsIndex);
			}
		}

		private void CacheFirstHealthContainerSiblingIndex()
		{
			if (m_liHealthFragmentContainers.Count > 0)
			{
				m_iFirstHealthContainerSiblingIndex = m_liHealthFragmentContainers[0].transform.GetSiblingIndex();
			}
		}

		public void PlayHighlightAnim()
		{
			// Skips the animation while the display is hidden for lack of a target.
			if (!gameObject.activeInHierarchy)
			{
				return;
			}
			m_highlightAnim.Play();
		}
	}
}
