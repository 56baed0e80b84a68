/*
 * Adds activation identity on top of IActivatableObject: a device class, a form factor, a settable
 * hardware revision byte, a Guid and a link node.
 */
using Belridor.Gulliver.InfoObjects;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IBleapActivatableObject : IActivatableObject
    {
        Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass DeviceClassType { get; }
        Belridor.Gulliver.InfoObjects.ModelInfo.DeviceFormFactor FormFactor { get; }
        byte HardwareRevision { get; set; }
        Guid Guid { get; }
        PegasusLinkNode BleapLinkNode { get; }
    }
}
