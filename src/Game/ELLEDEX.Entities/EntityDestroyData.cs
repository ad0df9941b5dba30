/*
 * Holds one DestroyReason, fixed at construction and read-only; FloorTransition is the only reason
 * the enum offers.
 */
namespace ELLEDEX.Entities
{
    /// <summary>
    /// Why entities are destroyed.
    /// </summary>
    public class EntityDestroyData
    {
        public enum DestroyReason
        {
            FloorTransition
        }

        private readonly DestroyReason m_eDestroyReason;

        public EntityDestroyData(DestroyReason _eDestroyReason)
        {
            m_eDestroyReason = _eDestroyReason;
        }
    }
}
