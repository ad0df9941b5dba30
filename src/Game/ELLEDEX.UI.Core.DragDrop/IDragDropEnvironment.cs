namespace ELLEDEX.UI.Core.DragDrop
{
    /// <summary>
    /// The screen in which DragDropHandler drags: it decides what may be dragged and where it may be dropped.
    /// </summary>
    public interface IDragDropEnvironment
    {
        bool bCanStartDragDrop(IDragDropObject _targetDragDropObject);

        bool bCanDropObject(IDragDropObject _activeDragDropObject, IDragDropObject _targetObject);
    }
}
