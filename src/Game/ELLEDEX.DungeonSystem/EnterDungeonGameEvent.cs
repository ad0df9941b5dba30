using System;
using UnityEngine;

namespace ELLEDEX.DungeonSystem
{
    /// <summary>
    /// The players enter the dungeon. The dungeon's entrance raises the modifier warning first, handing it the call that
    /// enters; s_enterDungeonEvent enters (with its instigator and target), s_bDungeonModifierActive tells whether the
    /// run is entered with a modifier on.
    /// </summary>
    public static class EnterDungeonGameEvent
    {
        public static event Action<Action> OnShowDungeonModifierWarning;

        public static Action<GameObject, GameObject> s_enterDungeonEvent;

        public static bool s_bDungeonModifierActive = false;

        public static void ShowDungeonModifierWarning(Action _enterDungeonCallback)
        {
            OnShowDungeonModifierWarning?.Invoke(_enterDungeonCallback);
        }
    }
}
