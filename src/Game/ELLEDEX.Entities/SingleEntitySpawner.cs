using UnityEngine;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// The place in a scene where one entity comes into the world; a room's start anchor is one.
    /// </summary>
    public class SingleEntitySpawner : MonoBehaviour
    {
    }
}
