using UnityEngine;

namespace ELLEDEX.UI.Core.DragDrop
{
    /// <summary>
    /// A UI element that can be dragged and dropped on; it sits on the object of a CustomControls.Selectable, through
    /// which the pointer finds it.
    /// </summary>
    public interface IDragDropObject
    {
        /// <summary>
        /// The object of which a copy is shown while this element is dragged.
        /// </summary>
        GameObject GetDragDropVisualToInstantiate();
    }
}
