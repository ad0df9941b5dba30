using UnityEngine;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// A creature of the world; its parts are EntitySubComponents and its current values stand in its DataSheetInstance.
    /// </summary>
    public class Entity : MonoBehaviour
    {
        private EntityDataSheetInstance m_dataSheetInstance = null;

        public EntityDataSheetInstance DataSheetInstance
        {
            get { return m_dataSheetInstance ??= new EntityDataSheetInstance(); }
        }

        public T SubComponent<T>() where T : EntitySubComponent
        {
            return GetComponentInChildren<T>(true);
        }
    }
}
