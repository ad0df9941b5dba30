/*
 * Mirrors HUD display settings onto pause-menu toggles and writes each change back into static
 * flags. Damage numbers, health bars, application messages and condition messages read and write
 * static fields on ScrollingTextUI and EntityHealthUI. Keyword and castbar settings are stored in
 * this class's own statics and broadcast through two static callbacks. Start re-broadcasts those
 * two values so listeners get the current state without waiting for a change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.PauseMenu
{
	public class HUDOptionsToggles : MonoBehaviour
	{
		public static bool s_bShowDamageNumbers = true;
		public static bool s_bShowApplicationMessages = false;
		public static bool s_bShowConditionMessages = false;
		public static bool s_bShowKeywordsMessages = false;
		public static bool s_bShowCastbarMessages = false;
		
		/// <summary>
		/// Raised with the new value on every keyword or castbar toggle change, and once more from
		/// Start.
		/// </summary>
		public static Action<bool> s_OnShowKeywordToggleChanged = null;
		public static Action<bool> s_OnShowCastbarToggleChanged = null;
		
		[SerializeField]
		private Toggle m_damageNumbersToggle;
		[SerializeField]
		private Toggle m_healthBarsToggle;
		[SerializeField]
		private Toggle m_applicationMessagesToggle;
		[SerializeField]
		private Toggle m_conditionMessagesToggle;
		[SerializeField]
		private Toggle m_keywordToggle;
		[SerializeField]
		private Toggle m_castbarToggle;

		void Awake()
		{
			// isOn is set before the listener is added, so these initial assignments call no
			// handler.
			m_damageNumbersToggle.isOn = UI.Ingame.ScrollingText.ScrollingTextUI.s_bShowDamageNumbers;
			m_damageNumbersToggle.onValueChanged.AddListener(OnDamageNumbersToggleChanged);

			m_healthBarsToggle.isOn = UI.Ingame.EntityHealthBars.EntityHealthUI.bShowDebugHealthBars;
			m_healthBarsToggle.onValueChanged.AddListener(OnHealthBarToggleChanged);

			// The application-messages toggle drives ScrollingTextUI.s_bShowKeywordMessages, not
			// this class's s_bShowKeywordsMessages.
			m_applicationMessagesToggle.isOn = UI.Ingame.ScrollingText.ScrollingTextUI.s_bShowKeywordMessages;
			m_applicationMessagesToggle.onValueChanged.AddListener(OnApplicationMessagesToggleChanged);

			m_conditionMessagesToggle.isOn = UI.Ingame.ScrollingText.ScrollingTextUI.s_bShowConditionMessages;
			m_conditionMessagesToggle.onValueChanged.AddListener(OnConditionnMessagesToggleChanged);

			// Here the listener is added first. If the stored value differs from the toggle's
			// serialized state, setting isOn runs OnKeywordToggleChanged at once, which raises the
			// callback.
			m_keywordToggle.onValueChanged.AddListener(OnKeywordToggleChanged);
			m_keywordToggle.isOn = s_bShowKeywordsMessages;
			
			m_castbarToggle.onValueChanged.AddListener(OnCastbarToggleChanged);
			m_castbarToggle.isOn = s_bShowCastbarMessages;
		}

		private void Start()
		{
			// Runs after Awake. A listener registered in some Awake still gets the value when the
			// toggle already matched and no change event fired.
			s_OnShowKeywordToggleChanged?.Invoke(s_bShowKeywordsMessages);
			s_OnShowCastbarToggleChanged?.Invoke(s_bShowCastbarMessages);
		}

		void OnDamageNumbersToggleChanged(bool _bValue)
		{
			UI.Ingame.ScrollingText.ScrollingTextUI.s_bShowDamageNumbers = _bValue;
		}

		void OnHealthBarToggleChanged(bool _bValue)
		{
			UI.Ingame.EntityHealthBars.EntityHealthUI.bShowDebugHealthBars = _bValue;
		}
		
		void OnApplicationMessagesToggleChanged(bool _bValue)
		{
			UI.Ingame.ScrollingText.ScrollingTextUI.s_bShowKeywordMessages = _bValue;
		}

		void OnConditionnMessagesToggleChanged(bool _bValue)
		{
			UI.Ingame.ScrollingText.ScrollingTextUI.s_bShowConditionMessages = _bValue;
		}

		void OnKeywordToggleChanged(bool _bValue)
		{
			s_bShowKeywordsMessages = _bValue;
			s_OnShowKeywordToggleChanged?.Invoke(_bValue);
		}
		
		void OnCastbarToggleChanged(bool _bValue)
		{
			s_bShowCastbarMessages = _bValue;
			s_OnShowCastbarToggleChanged?.Invoke(_bValue);
		}
	}
}
