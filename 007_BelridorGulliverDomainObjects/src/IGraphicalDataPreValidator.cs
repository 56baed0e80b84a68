/*
 * Returns a bool verdict for a command against a target domain object.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IGraphicalDataPreValidator
    {
        bool Validate(ICommand command, IDomainObject target);
    }
}
