/*
 * Defines the callback signature the client uses to pass each decoded server event onward.
 */
namespace InterProcessCommunicationClient
{
    public delegate void RaiseEventCallbackDelegate(Type type, string eventName, Tuple<Type, object>[] argTypeValuePairs);
}
