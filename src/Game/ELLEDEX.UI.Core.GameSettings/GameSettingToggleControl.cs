using System;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core.GameSettings
{
    /// <summary>
    /// A setting that is on or off, shown by a toggle.
    /// </summary>
    public class GameSettingToggleControl : GameSettingControl<bool>
    {
        [SerializeField]
        private Toggle m_toggle = null;

        public override void Initialize(bool _bValue, Action<bool> _onValueChanged)
        {
            m_toggle.SetIsOnWithoutNotify(_bValue);
            m_toggle.onValueChanged.AddListener(_bOn => _onValueChanged(_bOn));
        }
    }
}
