/*
 * Creates empty files with unique GUID names in the application temp directory and deletes them on
 * disposal, so a using block bounds each file's life. TempFiles also calls GetTempFileName to get
 * a fresh path without creating the file.
 */
using System;
using System.IO;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// Disposable class to represent temp files. Deletes the file on disposal.
    /// </summary>
    [BelridorLogging]
    public sealed class TempFile : IDisposable
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        bool isDisposed = false;
        public string FileName { get; }

        public TempFile(string tempFileExtension)
        {
            // create a temp file
            FileName = GetTempFileName(tempFileExtension);
            // Creating the stream and disposing it at once leaves an empty file with no open
            // handle.
            using (File.Create(FileName)) { }
            Log.LogDebug("Created temp file {FileName}", FileName);
        }

        public static string GetTempFileName(string tempFileExtension = ".tmp")
        {
            // Makes sure the directory exists, doing nothing if it already does. The extension
            // must include its leading dot.
            Directory.CreateDirectory(GulliverCoreConfiguration.Instance.ApplicationTempDirectory);
            return Path.Combine(GulliverCoreConfiguration.Instance.ApplicationTempDirectory, $"{Guid.NewGuid()}{tempFileExtension}");
        }

        #region IDisposable

        void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls a no-op, and deletion is skipped when the file
            // is already gone.
            if (!isDisposed)
            {
                if (disposing)
                {
                    Log.LogDebug("Disposing temp file {FileName}", FileName);

                    if (!string.IsNullOrEmpty(FileName) && File.Exists(FileName))
                    {
                        File.Delete(FileName);
                        Log.LogDebug("Deleted {FileName}", FileName);
                    }
                }
                isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
