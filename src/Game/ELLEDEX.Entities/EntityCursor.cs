using UnityEngine;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// The point in the world an entity aims at.
    /// </summary>
    public class EntityCursor : MonoBehaviour
    {
    }
}
