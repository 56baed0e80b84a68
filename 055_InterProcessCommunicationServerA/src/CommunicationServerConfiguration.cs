/*
 * Holds the three streams a CommunicationServer uses: requests are read from Reader, responses are
 * written to Writer, and event notifications go to EventWriter. Disposing it disposes all three,
 * so it owns them once constructed.
 */
using System;
using System.IO;

namespace InterProcessCommunicationServerApp
{
    internal class CommunicationServerConfiguration : IDisposable
    {
        public Stream Reader { get; private set; }
        public Stream Writer { get; private set; }
        public Stream EventWriter { get; private set; }
        public CommunicationServerConfiguration(Stream reader, Stream writer, Stream eventWriter)
        {
            this.Reader = reader;
            this.Writer = writer;
            this.EventWriter = eventWriter;
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Dispose managed state (managed objects)
            Reader?.Dispose();
            Writer?.Dispose();
            EventWriter?.Dispose();
        }
    }
}
