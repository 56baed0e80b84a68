/*
 * A named DTO that copies itself into a target domain object, reporting the outcome as a bool.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Serialization
{
    public interface ISerializableDTOForDomainObject
    {
        string Name { get; }
        bool ImportTo(IDomainObject targetDomainObject);
    }
}
