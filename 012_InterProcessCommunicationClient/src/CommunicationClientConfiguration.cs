/*
 * Holds the three pipe streams a client uses: replies are read from Reader, requests are sent on
 * Writer, and server events arrive on EventReader.
 */
namespace InterProcessCommunicationClient
{
    internal class CommunicationClientConfiguration : IDisposable
    {
        public System.IO.Stream Reader { get; private set; }

        public System.IO.Stream Writer { get; private set; }

        public System.IO.Stream EventReader { get; private set; }

        public CommunicationClientConfiguration(System.IO.Stream reader, System.IO.Stream writer, System.IO.Stream eventReader)
        {
            Reader = reader;
            Writer = writer;
            EventReader = eventReader;
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // All three streams belong to this object, and disposing it closes each of them.
            Reader?.Dispose();
            Writer?.Dispose();
            EventReader?.Dispose();
        }

        #endregion IDisposable
    }
}
