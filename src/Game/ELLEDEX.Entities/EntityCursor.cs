using UnityEngine;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// The point in the world an entity aims at; it snaps to the target of the player possessing the entity.
    /// </summary>
    public class EntityCursor : MonoBehaviour
    {
        public Entity CurrentSnapTargetEntity
        {
            get
            {
                Entity entity = GetComponentInParent<Entity>();
                return entity.PlayerEntityController?.CursorController.TargetingData.CurrentTarget;
            }
        }
    }
}
