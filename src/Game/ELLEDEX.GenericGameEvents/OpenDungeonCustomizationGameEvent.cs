using System;

namespace ELLEDEX.GenericGameEvents
{
    /// <summary>
    /// The hub's dungeon customization (the rune tray) is asked to open; its listeners show it.
    /// </summary>
    public static class OpenDungeonCustomizationGameEvent
    {
        public static event Action s_openDungeonCustomizationEvent;

        public static void TriggerEvent()
        {
            s_openDungeonCustomizationEvent?.Invoke();
        }
    }
}
