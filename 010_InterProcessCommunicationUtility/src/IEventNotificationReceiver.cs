/*
 * Contract for objects that accept an event name and its arguments.
 */
namespace InterProcessCommunicationUtility
{
    public interface IEventNotificationReceiver
    {
        void RaiseEvent(string eventName, object[] args);
    }
}
