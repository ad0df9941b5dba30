using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core.GameSettings
{
    /// <summary>
    /// The game's settings: a tab for each sub-menu it offers, and the page of the chosen tab.
    /// </summary>
    public class GameSettingsMenu : UIScreenBase
    {
        [SerializeField]
        private ToggleGroup m_tabToggleGroup = null;

        [SerializeField]
        private GameSettingsSubMenu[] m_arSubMenus = new GameSettingsSubMenu[0];

        private void Start()
        {
            foreach (GameSettingsSubMenu subMenu in m_arSubMenus)
            {
                if (subMenu.bInitializeMenu(m_tabToggleGroup, OnSubMenuToggleValueChanged))
                {
                    OnSubMenuToggleValueChanged(subMenu);
                }
            }
        }

        private void OnSubMenuToggleValueChanged(GameSettingsSubMenu _subMenu)
        {
            _subMenu.ShowPage(_subMenu.bSelected);
        }
    }
}
