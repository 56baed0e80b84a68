/*
 * Reports whether a shared folder is being used for the first time and marks it by leaving an
 * empty file named "lock" inside it. A missing folder is created first.
 */
using System;
using System.IO;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Provider class to provide information about first time access to the auto publish folder.
    /// </summary>
    [BelridorLogging]
    public class FirstTimeAccessInfoProvider
    {
        internal const string lockFileName = "lock";

        private static ILogger<FirstTimeAccessInfoProvider> Log => BelridorLogging<FirstTimeAccessInfoProvider>.Log;

        /// <summary>
        /// Checks whether the given directory path is being loaded for the first time or not.
        /// </summary>
        /// <param name="directoryPath">Auto-publish shared folder path.</param>
        /// <returns>True if it is the first time access to the directory, false otherwise.</returns>
        public static bool IsFirstTimeAccessToPath(string directoryPath)
        {
            bool isFirsTimeAccessToDirectory = false;
            if (!Directory.Exists(directoryPath))
            {
                try
                {
                    // Creation errors are logged and not rethrown.
                    Directory.CreateDirectory(directoryPath);
                }
                catch (Exception exception)
                {
                    Log.LogError(exception);
                }
            }

            // Emptiness is checked before the lock file is written. For example, a missing folder
            // is created, found empty, returns true and gets the lock. A second call then finds
            // "lock" in the folder and returns false.
            if (!Directory.EnumerateFileSystemEntries(directoryPath).Any())
            {
                isFirsTimeAccessToDirectory = true;
            }

            if (!File.Exists(Path.Combine(directoryPath, lockFileName)))
            {
                try
                {
                    // The using block only disposes the stream File.Create returns, which leaves
                    // an empty file behind; any error is logged.
                    using (File.Create(Path.Combine(directoryPath, lockFileName)))
                    {
                    }
                }
                catch (Exception exception)
                {
                    Log.LogError(exception);
                }
            }

            return isFirsTimeAccessToDirectory;
        }
    }
}
