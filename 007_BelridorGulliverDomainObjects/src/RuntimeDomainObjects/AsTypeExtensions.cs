/*
 * Written for the build: AsType<T>(), which the enclosure runtime object and the file client call
 * on a domain object and on a runtime domain object to view it as its concrete class, and which
 * the first commit declares nowhere. It is the plain cast, so the wrong type throws.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    internal static class AsTypeExtensions
    {
        internal static T AsType<T>(this IDomainObject domainObject) where T : class, IDomainObject
        {
            return (T)domainObject;
        }

        internal static T AsType<T>(this IRuntimeDomainObject runtimeDomainObject) where T : class, IRuntimeDomainObject
        {
            return (T)runtimeDomainObject;
        }
    }
}
