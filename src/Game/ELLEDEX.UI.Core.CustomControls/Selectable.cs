using UnityEngine.EventSystems;

namespace ELLEDEX.UI.Core.CustomControls
{
    /// <summary>
    /// A selectable that tells whether the pointer is inside it and raises an event for all selectables when the pointer
    /// enters or leaves it (OnPointerEnteredSelectable / OnPointerExitedSelectable).
    /// </summary>
    public class Selectable : UnityEngine.UI.Selectable
    {
        public delegate void SelectablePointerEvent(Selectable _selectable);

        public static event SelectablePointerEvent OnPointerEnteredSelectable;
        public static event SelectablePointerEvent OnPointerExitedSelectable;

        /// <summary>
        /// Whether the pointer is inside, for everyone (Unity keeps it to subclasses).
        /// </summary>
        public new bool isPointerInside
        {
            get { return base.isPointerInside; }
        }

        public override void OnPointerEnter(PointerEventData _eventData)
        {
            base.OnPointerEnter(_eventData);
            OnPointerEnteredSelectable?.Invoke(this);
        }

        public override void OnPointerExit(PointerEventData _eventData)
        {
            base.OnPointerExit(_eventData);
            OnPointerExitedSelectable?.Invoke(this);
        }
    }
}
