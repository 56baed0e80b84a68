/*
 * Implements the directory abstraction on System.IO.Directory. It adds a recursive copy and a
 * probe that checks write access by creating and removing a temporary subdirectory.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities.IFileSystem
{
    using System;
    using System.IO;

    /// <summary>
    /// Default directory system.
    /// </summary>
    public class DefaultDirectorySystem : IDirectorySystem
    {
        /// <inheritdoc />
        public void Create(string path)
        {
            // Succeeds with no change when the directory already exists, and creates any missing
            // parent directories.
            Directory.CreateDirectory(path);
        }

        /// <inheritdoc />
        public bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        /// <inheritdoc />
        public void Delete(string path)
        {
            // This delete is not recursive: a directory that still has content causes an
            // IOException.
            Directory.Delete(path);
        }

        /// <inheritdoc />
        public void CopyDirectory(string sourceDir, string destinationDir, bool recursive)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDir);

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory not found: " + dir.FullName);
            }

            // Subdirectories are listed before the destination is created, so a destination placed
            // inside the source is not copied into itself.
            DirectoryInfo[] dirs = dir.GetDirectories();

            // Create the destination directory
            Directory.CreateDirectory(destinationDir);

            // Get the files in the source directory and copy to the destination directory
            foreach (FileInfo file in dir.GetFiles())
            {
                string targetFilePath = Path.Combine(destinationDir, file.Name);
                // CopyTo without overwrite throws IOException when the target file already exists,
                // which stops the copy partway through.
                file.CopyTo(targetFilePath);
            }

            // If recursive and copying subdirectories, recursively call this method
            if (recursive)
            {
                foreach (DirectoryInfo subDir in dirs)
                {
                    string newDestinationDir = Path.Combine(destinationDir, subDir.Name);
                    // Example: a source holding a.txt and sub/b.txt, copied with recursive true,
                    // yields destination/a.txt and destination/sub/b.txt.
                    this.CopyDirectory(subDir.FullName, newDestinationDir, true);
                }
            }
        }

        /// <summary>
        /// Returns whether items can be written to the specified directory path.
        /// </summary>
        /// <param name="path">The directory path to validate write access for.</param>
        /// <returns>True if items can be written to that directory, false otherwise.</returns>
        public bool CanCreate(string path)
        {
            try
            {
                // A GUID name keeps the probe from colliding with existing folders.
                string tmp = Path.Combine(path, Guid.NewGuid().ToString());
                Directory.CreateDirectory(tmp);
                Directory.Delete(tmp);

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
