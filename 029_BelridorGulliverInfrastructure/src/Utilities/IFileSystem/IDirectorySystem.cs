/*
 * Extends the basic path contract with copying a directory, optionally into its subdirectories.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities.IFileSystem
{
    public interface IDirectorySystem : IIOSystem
    {
        void CopyDirectory(string sourceDir, string destinationDir, bool recursive);
    }
}
