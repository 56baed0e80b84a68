/*
 * Contract for objects that start listening to changes of a given domain object.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.Notifications
{
    public interface IDomainObjectChangeListener
    {
        void HookDomainObjectChanged(IDomainObject domainObject);
    }
}
