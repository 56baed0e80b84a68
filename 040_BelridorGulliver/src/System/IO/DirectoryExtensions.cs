/*
 * Copies a directory's files into a target path, either the whole tree or only the top level. The
 * target root is always created first, and when copying recursively the layout under the source is
 * kept.
 */
namespace System.IO;

public static class DirectoryExtensions
{
    /// <summary>
    /// Copies a directory and its contents to a specified target directory path.
    /// </summary>
    /// <param name="sourceDirectoryInfo">The directory to copy.</param>
    /// <param name="targetDirectoryPath">The target directory path where the source directory will be copied to.</param>
    /// <param name="recursive">Specifies whether to copy subdirectories.</param>
    /// <param name="overwrite">Specifies whether to overwrite existing files if they already exist. Set to true to allow overwriting, false to skip existing files.</param>
    /// <exception cref="DirectoryNotFoundException">Thrown when the source directory does not exist.</exception>
    public static void CopyDirectory(this DirectoryInfo sourceDirectoryInfo, string targetDirectoryPath, bool recursive = true, bool overwrite = false)
    {
        // This check runs before the target is created, so a missing source leaves no empty target
        // directory behind.
        if (!sourceDirectoryInfo.Exists)
        {
            throw new DirectoryNotFoundException("Source directory not found: " + sourceDirectoryInfo.FullName);
        }

        Directory.CreateDirectory(targetDirectoryPath);

        if (recursive)
        {
            // Recursion lists every file in the tree in one pass instead of walking
            // subdirectories, so empty subdirectories are not recreated in the target.
            foreach (FileInfo file in sourceDirectoryInfo.GetFiles("*", SearchOption.AllDirectories))
            {
                // Example: source src holding src\b\c.txt and target dst give the relative path
                // b\c.txt and the destination dst\b\c.txt.
                string destinationFilePath = Path.Combine(targetDirectoryPath, Path.GetRelativePath(sourceDirectoryInfo.FullName, file.FullName));

                string? destinationDirectoryPath = Path.GetDirectoryName(destinationFilePath);
                if (!Directory.Exists(destinationDirectoryPath))
                {
                    // Nested destination folders are created on demand, one per file whose folder
                    // does not yet exist.
                    Directory.CreateDirectory(destinationDirectoryPath!);
                }

                file.CopyTo(destinationFilePath, overwrite);
            }
        }
        else
        {
            // Without recursion, only files directly in the source are copied, placed by file name
            // in the target root.
            foreach (FileInfo file in sourceDirectoryInfo.GetFiles())
            {
                string destinationFilePath = Path.Combine(targetDirectoryPath, file.Name);
                file.CopyTo(destinationFilePath, overwrite);
            }
        }
    }
}
