/*
 * Disposable handle for a system data file that exposes only its name.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter
{
    public interface ISystemDataFile : IDisposable
    {
        string FileName { get; }
    }
}
