/*
 * Passes raised events to any subscribers of the static RemoteEvent; with none, nothing happens.
 */
namespace InterProcessCommunicationUtility
{
    public static class EventNotificationSender
    {
        public static event RemoteEventRaisedDelegate RemoteEvent;
        public static void RaiseEvent(string eventName, Type remoteType, params Tuple<Type, object>[] args)
        {
            RemoteEvent?.Invoke(eventName, remoteType, args);
        }
    }
}
