using UnityEngine;

namespace LB_Utility.Unity.Extensions
{
    public static class CanvasGroupExtensions
    {
        /// <summary>
        /// Makes the group take input (interactable and blocking raycasts) or not.
        /// </summary>
        public static void SetInteractable(this CanvasGroup _canvasGroup, bool _bInteractable)
        {
            _canvasGroup.interactable = _bInteractable;
            _canvasGroup.blocksRaycasts = _bInteractable;
        }
    }
}
