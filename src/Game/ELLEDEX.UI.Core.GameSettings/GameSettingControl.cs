using System;
using UnityEngine;

namespace ELLEDEX.UI.Core.GameSettings
{
    /// <summary>
    /// A control of a game setting on a page of the settings menu: it shows the setting's value and tells its listener
    /// each value the player sets.
    /// </summary>
    public abstract class GameSettingControl<T> : MonoBehaviour
    {
        public abstract void Initialize(T _value, Action<T> _onValueChanged);
    }
}
