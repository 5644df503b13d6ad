namespace Cognex.Checker.SDK.Utilities
{
    /// <summary>
    /// Describes an interface that allows an object to unsubscribe
    /// itself from previously made event subscriptions.
    /// </summary>
    public interface IUnsubscribe
    {
        /// <summary>
        /// Unsubscribe from all event subscriptions to allow for garbage
        /// collection.
        /// </summary>
        void UnsubscribeFromEvents();
    }
}
