/*
 * Contract for asynchronously writing a sequence of import/export DTOs to a file, returning a bool
 * result.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belridor.Gulliver.DomainObjects.Serialization
{
    public interface IDomainObjectSerializer
    {
        Task<bool> SerializeToFile<T>(IEnumerable<T> importExportableDTOs, string fileName);
    }
}
