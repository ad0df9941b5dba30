namespace ELLEDEX.Entities
{
    /// <summary>
    /// The current values of one entity.
    /// </summary>
    public class EntityDataSheetInstance
    {
        public float fHealth
        {
            get; set;
        }

        public float fMaxHealth
        {
            get; set;
        }
    }
}
