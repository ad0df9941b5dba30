// Stand-ins for UnityEngine.UI's Button and GraphicRaycaster (Unity is not available here): onClick, and a
// raycaster that is enabled or not; there are no pointer raycasts.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class GraphicRaycaster : MonoBehaviour
    {
    }
}
