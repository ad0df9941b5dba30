using UnityEngine;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// A tag an entity's data sheet may carry (e.g. that the focus target hint ignores it).
    /// </summary>
    public class EntityTag : ScriptableObject
    {
    }
}
