/*
 * Contract for asynchronously reading a file into a given target object.
 */
using System.Threading.Tasks;

namespace Belridor.Gulliver.DomainObjects.Serialization
{
    public interface IDomainObjectDeSerializer
    {
        Task<object> DeSerializerFromFile(string fileName, object dtoToImportTo);
    }
}
