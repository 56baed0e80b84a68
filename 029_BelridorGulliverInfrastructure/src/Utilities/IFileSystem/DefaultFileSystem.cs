/*
 * Implements the file-system abstraction directly on System.IO.File, plus a probe that tests
 * whether a file can be created at a path.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities.IFileSystem
{
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// The default file system.
    /// </summary>
    public class DefaultFileSystem : IFileSystem
    {
        /// <inheritdoc />
        public void Create(string path)
        {
            // File.Create cuts an existing file to zero length, and the stream is disposed at once
            // so no handle stays open.
            File.Create(path).Dispose();
        }

        /// <inheritdoc />
        public bool Exists(string path)
        {
            return File.Exists(path);
        }

        /// <inheritdoc />
        public void Delete(string path)
        {
            File.Delete(path);
        }

        /// <inheritdoc />
        public async Task WriteAllAsync(string path, string contents, CancellationToken cancellationToken = default)
        {
            // Replaces any existing content of the file.
            await File.WriteAllTextAsync(path, contents, cancellationToken);
        }

        /// <summary>
        /// Returns whether a file can be created at the specified path location.
        /// </summary>
        /// <param name="path">The path to check write permissions.</param>
        /// <returns>True if a file can be created there, false otherwise.</returns>
        public bool CanCreate(string path)
        {
            try
            {
                // An existing file is opened for writing without truncation, and it is kept.
                if (File.Exists(path))
                {
                    using (var existing = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.None))
                    {
                        return true;
                    }
                }

                // The probe stream is opened exclusively with DeleteOnClose, so the test file is
                // removed when the using block ends. Any exception, including access or path
                // errors, yields false.
                using (
                        var fs = new FileStream(
                            path,
                            FileMode.CreateNew,
                            FileAccess.Write,
                            FileShare.None,
                            4096,
                            FileOptions.DeleteOnClose)
                        )
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
