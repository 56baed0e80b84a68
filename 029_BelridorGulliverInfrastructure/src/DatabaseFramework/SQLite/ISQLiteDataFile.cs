/*
 * Combines ISystemDataFile with IDisposable and adds the SQLite connection string; holders must
 * dispose it when done.
 */
using Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter;
using System;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite
{
    /// <summary>
    /// Marker interface for SQLite modules that will be included 
    /// in LDS processor system data files.
    /// </summary>
    public interface ISQLiteDataFile : ISystemDataFile, IDisposable
    {
        string ConnectionString { get; }
    }
}
