/*
 * Internal contract for a property that registers and unregisters monitoring by identifier, with
 * an optional tolerance or a default-tolerance flag.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    internal interface IRegisterRuntimeProperty
    {
        int? Tolerance { get; }

        MonitorIdentifier MonitorIdentifier { get; }

        bool UseDefaultTolerance { get; }

        void Register();
        void Unregister();
    }
}
