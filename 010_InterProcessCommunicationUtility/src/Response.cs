/*
 * IsErrorOccured is true whenever Exception is set, whatever ResponseData holds.
 */
namespace InterProcessCommunicationUtility
{
    [Serializable]
    public class Response<T>
    {
        public bool IsErrorOccured => Exception != null;
        public RemoteException Exception { get; set; }
        public T ResponseData { get; set; }
    }
}
