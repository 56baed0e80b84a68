/*
 * An exception whose StackTrace returns a stack trace text supplied by the caller instead of the
 * local one. That text is stored under its own key in GetObjectData and read back by the
 * serialization constructor, so it is kept when the exception goes through serialization.
 */
using System.Runtime.Serialization;

namespace InterProcessCommunicationUtility
{
    [Serializable]
    public class RemoteException : Exception
    {
        private readonly string remoteStackTrace = null;

        public override string StackTrace => remoteStackTrace;

        public RemoteException(string message, string stacktrace) : base (message)
        {
            remoteStackTrace = stacktrace;
        }

        // Required for binary serialization
        protected RemoteException(SerializationInfo info, StreamingContext context) : base(info, context)
            => remoteStackTrace = info.GetString("remoteStackTraceString");

        // Required for serialization
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("remoteStackTraceString", remoteStackTrace, typeof(string));
        }
    }
}
