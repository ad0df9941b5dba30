using UnityEngine;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// A part of an entity (health, abilities, ...).
    /// </summary>
    public abstract class EntitySubComponent : MonoBehaviour
    {
        public Entity Entity
        {
            get { return GetComponentInParent<Entity>(); }
        }
    }
}
