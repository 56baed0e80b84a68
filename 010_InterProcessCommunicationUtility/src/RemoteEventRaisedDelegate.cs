/*
 * Handler shape carrying the event name, source type and typed argument pairs.
 */
namespace InterProcessCommunicationUtility
{
    public delegate void RemoteEventRaisedDelegate(string eventName, Type remoteType, Tuple<Type, object>[] args);
}
