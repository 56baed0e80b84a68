/*
 * Creates a uniquely named directory under the configured application temp directory and removes
 * it with all its contents on Dispose. Deletion retries IO failures a few times and gives up on
 * access errors, logging them, so Dispose does not throw for either.
 */
using System.IO;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;

namespace Belridor.Gulliver.CoreInfrastructure
{
    [BelridorLogging]
    public sealed class TempDirectory : IDisposable
    {
        private static ILogger<TempDirectory> Log => BelridorLogging<TempDirectory>.Log;

        /// <summary>
        /// Note that the Path package has odd conventions for directory names;
        /// DirectoryName contains a directory path, which includes the directory name.
        /// For example, Path.GetDirectoryName(@"C:\foo\bar\") is @"C:\foo\bar", but
        /// FileInfo calls @"C:\foo\bar" the file name, since it might be the file portion
        /// of some other path.
        /// </summary>
        /// <value>The name of the directory.</value>
        /// <remarks>The DirectoryName may be an empty string.</remarks>
        public string DirectoryName { get; private set; }

        public TempDirectory()
        {
            string myTempDir = string.Empty;
            Random rand = new Random();
            
            do
            {
                // Names are Tempdir followed by a random number below 100000000; a name that
                // already exists is drawn again.
                myTempDir = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationTempDirectory, string.Format("Tempdir{0}", rand.Next(100000000).ToString()));
            }
            while (Directory.Exists(myTempDir));
            Directory.CreateDirectory(myTempDir);
            DirectoryName = myTempDir;
        }

        /// <summary>
        /// Deletes this instance.
        /// </summary>
        /// <remarks>
        /// Put this function here instead of in the FileManager because
        /// the handle to this temp directory must first be freed before this
        /// delete operation.
        /// </remarks>
        public void Dispose()
        {
            if (!string.IsNullOrEmpty(DirectoryName) && Directory.Exists(DirectoryName))
            {
                DeleteRecursively(DirectoryName);
                // The name is cleared even when deletion stopped early, so a second Dispose does
                // nothing.
                DirectoryName = string.Empty;
            }
        }

        private void DeleteRecursively(string destinationDir)
        {
            // Up to five attempts, each starting over from the files at this level; an IOException
            // waits 30 ms and retries, and after the fifth the directory is left in place without
            // a log entry.
            for (int retries = 1; retries <= 5; retries++)
            {
                bool success = false;
                try
                {
                    if (Directory.Exists(destinationDir))
                    {
                        string[] files = Directory.GetFiles(destinationDir);
                        foreach (string file in files)
                        {
                            File.Delete(file);
                        }

                        string[] dirs = Directory.GetDirectories(destinationDir);
                        // Each subdirectory gets its own five attempts; if one is left behind,
                        // Directory.Delete below fails with an IOException and this level retries.
                        foreach (string dir in dirs)
                        {
                            // Recursively delete sub dirs
                            DeleteRecursively(dir);
                        }

                        Directory.Delete(destinationDir);
                    }

                    success = true;
                }
                catch (IOException)
                {
                    // Wait a bit then retry
                    Thread.Sleep(30);
                    continue;
                }
                catch (UnauthorizedAccessException unauthorizedAccessException)
                {
                    // An access error, such as a read-only file, ends all attempts at this level;
                    // the parent then finds a non-empty directory.
                    Log.LogError(unauthorizedAccessException);
                    break;
                }

                if (success)
                {
                    break;
                }
            }
        }
    }
}
