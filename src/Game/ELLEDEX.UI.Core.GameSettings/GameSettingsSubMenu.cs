using System;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core.GameSettings
{
    /// <summary>
    /// A page of the game's settings menu with its tab; the page's controls show the settings' values and change them.
    /// </summary>
    public abstract class GameSettingsSubMenu : MonoBehaviour
    {
        [SerializeField]
        private Toggle m_tabToggle = null;

        [SerializeField]
        private GameObject m_goPage = null;

        /// <summary>
        /// Whether its tab is the one chosen.
        /// </summary>
        public bool bSelected
        {
            get { return m_tabToggle.isOn; }
        }

        /// <summary>
        /// Puts the sub-menu's tab among the menu's tabs (_toggleGroup), tells _toggleValueChangedAction when the tab is
        /// switched, and sets up the page's controls; false when the sub-menu is not offered.
        /// </summary>
        public virtual bool bInitializeMenu(ToggleGroup _toggleGroup, Action<GameSettingsSubMenu> _toggleValueChangedAction)
        {
            m_tabToggle.group = _toggleGroup;
            m_tabToggle.onValueChanged.AddListener(_bOn => _toggleValueChangedAction(this));
            InitializeSettingControls();
            return true;
        }

        public void ShowPage(bool _bShow)
        {
            m_goPage.SetActive(_bShow);
        }

        protected abstract void InitializeSettingControls();

        /// <summary>
        /// The control shows _value and calls _onValueChanged with each value the player sets.
        /// </summary>
        protected void InitializeSettingControl<T>(GameSettingControl<T> _control, Action<T> _onValueChanged, T _value)
        {
            _control.Initialize(_value, _onValueChanged);
        }
    }
}
