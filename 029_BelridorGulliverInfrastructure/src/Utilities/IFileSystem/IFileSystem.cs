/*
 * Extends the basic path contract with an asynchronous write of whole text contents, with optional
 * cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.Infrastructure.Utilities.IFileSystem
{
    public interface IFileSystem : IIOSystem
    {
        Task WriteAllAsync(string path, string contents, CancellationToken cancellationToken = default);
    }
}
