/*
 * Drags and drops with a static state of three objects: hovered (set by Selectable pointer
 * events), pressed (a drag candidate while submit is held) and active (the one being dragged).
 * StartUiInputHandling subscribes to the pointer events and registers an input receiver with
 * UIManager, which passes the input to bHandleUiInput. StartDragDrop moves pressed to active, and
 * EndDragDrop clears active and raises completed or canceled. StopUiInputHandling undoes the
 * registration.
 */
using Rewired;
using UnityEngine;
using Object = UnityEngine.Object;
using Selectable = ELLEDEX.UI.Core.CustomControls.Selectable;

namespace ELLEDEX.UI.Core.DragDrop
{
    /// <summary>
    /// Drags and drops the IDragDropObjects of one environment (a screen) by the UI input: holding submit on the object
    /// under the pointer for the hold duration starts dragging it; releasing submit on another object (or pressing it
    /// again there) drops it on that one, which completes when the environment allows it and cancels otherwise; cancel
    /// input cancels.
    /// </summary>
    public static class DragDropHandler
    {
        public delegate void DragDropStartedEvent(IDragDropObject _dragDropObject);
        public delegate void DragDropEndedEvent(IDragDropObject _dragDropObject, IDragDropObject _targetObject);

        public static event DragDropStartedEvent OnDragDropStarted;
        public static event DragDropEndedEvent OnDragDropCompleted;
        public static event DragDropEndedEvent OnDragDropCanceled;

        /// <summary>
        /// Hands the UI input from UIManager to the handler.
        /// </summary>
        private sealed class InputReceiver : IUiInputReceiver
        {
            public bool bHandleUiInput(Player _reUiPlayer)
            {
                return DragDropHandler.bHandleUiInput(_reUiPlayer);
            }
        }

        /// <summary>
        /// A single instance, so the receiver removed from UIManager is the same one that was
        /// added.
        /// </summary>
        private static readonly InputReceiver s_inputReceiver = new InputReceiver();

        private static IDragDropEnvironment s_environment = null;
        private static float s_fHoldDuration = 0f;
        private static float s_fHoldTime = 0f;
        private static IDragDropObject s_hoveredObject = null;
        private static IDragDropObject s_pressedObject = null;
        /// <summary>
        /// Non-null exactly while a drag is going on.
        /// </summary>
        private static IDragDropObject s_activeObject = null;
        private static GameObject s_goDragVisual = null;

        public static bool bDragDropActive
        {
            get { return s_activeObject != null; }
        }

        /// <summary>
        /// Drags and drops in _environment from now on; submit has to be held _fHoldDuration seconds to start a drag.
        /// </summary>
        public static void StartUiInputHandling(IDragDropEnvironment _environment, float _fHoldDuration)
        {
            // Stopping first cancels a drag of the previous environment and removes its
            // subscriptions, so starting twice never subscribes twice.
            StopUiInputHandling();
            s_environment = _environment;
            s_fHoldDuration = _fHoldDuration;
            Selectable.OnPointerEnteredSelectable += OnPointerEnteredSelectable;
            Selectable.OnPointerExitedSelectable += OnPointerExitedSelectable;
            UIManager.Instance.AddActiveInputReceiver(s_inputReceiver);
        }

        /// <summary>
        /// Stops handling the input; a drag that is going on is canceled.
        /// </summary>
        public static void StopUiInputHandling()
        {
            // With no environment nothing is registered, so a second stop does nothing.
            if (s_environment == null)
            {
                return;
            }
            if (bDragDropActive)
            {
                EndDragDrop(false, null);
            }
            Selectable.OnPointerEnteredSelectable -= OnPointerEnteredSelectable;
            Selectable.OnPointerExitedSelectable -= OnPointerExitedSelectable;
            // The ?. skips the removal when UIManager.Instance is null.
            UIManager.Instance?.RemoveActiveInputReceiver(s_inputReceiver);
            s_environment = null;
            s_hoveredObject = null;
            s_pressedObject = null;
        }

        private static void OnPointerEnteredSelectable(Selectable _selectable)
        {
            // GetComponent gives null for a selectable without an IDragDropObject, so entering it
            // clears the hover.
            s_hoveredObject = _selectable.GetComponent<IDragDropObject>();
        }

        private static void OnPointerExitedSelectable(Selectable _selectable)
        {
            // Clears only if the exited selectable is still the hovered one, so a late exit
            // doesn't erase a newer hover.
            if (s_hoveredObject == _selectable.GetComponent<IDragDropObject>())
            {
                s_hoveredObject = null;
            }
        }

        private static bool bHandleUiInput(Player _reUiPlayer)
        {
            int iSubmitAction = UIManager.Instance.iUISubmitAction;
            // During a drag the input is always consumed, even on calls where nothing happens.
            if (bDragDropActive)
            {
                if (UIManager.Instance.bCancelInputDown())
                {
                    EndDragDrop(false, s_hoveredObject);
                }
                else if (_reUiPlayer.GetButtonUp(iSubmitAction) && s_hoveredObject != s_activeObject)
                {
                    // Releasing over the dragged object itself keeps the drag. Releasing over
                    // nothing ends it as canceled with a null target.
                    EndDragDrop(s_hoveredObject != null && s_environment.bCanDropObject(s_activeObject, s_hoveredObject), s_hoveredObject);
                }
                return true;
            }

            if (_reUiPlayer.GetButtonDown(iSubmitAction) && s_hoveredObject != null && s_environment.bCanStartDragDrop(s_hoveredObject))
            {
                s_pressedObject = s_hoveredObject;
                // Each new press restarts the hold count.
                s_fHoldTime = 0f;
            }
            if (s_pressedObject == null)
            {
                return false;
            }
            // Letting go of submit or leaving the pressed object drops the candidate before a drag
            // starts.
            if (!_reUiPlayer.GetButton(iSubmitAction) || s_hoveredObject != s_pressedObject)
            {
                s_pressedObject = null;
                return false;
            }
            // Time is counted before the check. With a duration of 0.5 and steps of 0.2 unscaled
            // seconds, the press call reaches 0.2, then 0.4 and 0.6, and the fourth call starts
            // the drag. A duration of 0 starts it on the press call. Unscaled time keeps counting
            // when timeScale is 0.
            if (s_fHoldTime < s_fHoldDuration)
            {
                s_fHoldTime += Time.unscaledDeltaTime;
                return false;
            }
            StartDragDrop();
            return true;
        }

        private static void StartDragDrop()
        {
            s_activeObject = s_pressedObject;
            s_pressedObject = null;
            GameObject goVisual = s_activeObject.GetDragDropVisualToInstantiate();
            if (goVisual != null)
            {
                // The copy gets the template's parent, so it lives in the same UI hierarchy.
                s_goDragVisual = Object.Instantiate(goVisual, goVisual.transform.parent);
            }
            OnDragDropStarted?.Invoke(s_activeObject);
        }

        private static void EndDragDrop(bool _bCompleted, IDragDropObject _targetObject)
        {
            IDragDropObject dragDropObject = s_activeObject;
            // Cleared before the events fire, so listeners already see bDragDropActive as false.
            s_activeObject = null;
            if (s_goDragVisual != null)
            {
                Object.Destroy(s_goDragVisual);
                s_goDragVisual = null;
            }
            if (_bCompleted)
            {
                OnDragDropCompleted?.Invoke(dragDropObject, _targetObject);
            }
            else
            {
                OnDragDropCanceled?.Invoke(dragDropObject, _targetObject);
            }
        }
    }
}
