using UnityEngine;

namespace ELLEDEX.Entities.Visuals
{
    /// <summary>
    /// The visible body of an entity (model and its look), shown in its place in the scene.
    /// </summary>
    public class EntityVisuals : MonoBehaviour
    {
    }
}
