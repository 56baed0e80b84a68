/*
 * Shared path-based contract: check existence, create, delete, and test whether creation is
 * possible.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities.IFileSystem
{
    public interface IIOSystem
    {
        bool Exists(string path);

        void Create(string path);

        void Delete(string path);

        bool CanCreate(string path);
    }
}
