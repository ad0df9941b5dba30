using System;
using UnityEngine;

namespace ELLEDEX.Interactables
{
    /// <summary>
    /// Something a player can interact with: the prompt it shows and where the prompt stands.
    /// </summary>
    public interface IInteractable
    {
        string strActivationPrompt { get; }

        /// <summary>
        /// Raised when the prompt changes.
        /// </summary>
        event Action<IInteractable> UpdateInteractionPrompt;

        Vector3 v3GetInteractionHintPosition();
    }
}
