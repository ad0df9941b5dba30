namespace ELLEDEX.SaveLoad
{
    /// <summary>
    /// Progression data that SaveLoadManager tells before it writes it to storage and after it has read it back.
    /// </summary>
    public interface ICustomSerializationCallbackReceiver
    {
        void OnBeforeCustomSerialize();
        void OnAfterCustomDeserialize();
    }
}
