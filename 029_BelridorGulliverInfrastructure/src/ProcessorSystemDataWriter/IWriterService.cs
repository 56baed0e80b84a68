/*
 * Disposable service with a single parameterless Write operation.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter
{
    public interface IWriterService : IDisposable
    {
        void Write();
    }
}
