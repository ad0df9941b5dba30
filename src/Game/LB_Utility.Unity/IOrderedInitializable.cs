namespace LB_Utility.Unity
{
    /// <summary>
    /// A component that an OrderedInitializer awakes and starts in its turn.
    /// </summary>
    public interface IOrderedInitializable
    {
        void OrderedAwake(OrderedInitializer.InitializationCallback _finishedCallback);
        void OrderedStart(OrderedInitializer.InitializationCallback _finishedCallback);
    }
}
