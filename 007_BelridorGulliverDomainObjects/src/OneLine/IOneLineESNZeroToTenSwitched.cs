/*
 * An enclosure device with zones instead of loops. It carries the same type, sensor lists and
 * emergency lighting interface sensor members as IOneLineESN, but does not inherit from it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineESNZeroToTenSwitched : IOneLineDevice, IOneLineItem
    {
        EnclosureDeviceType ESNType { get; }
        ReadOnlyCollection<IOneLineZone> Zones { get; }
        ReadOnlyCollection<List<IOneLineSensor>> Sensors { get; }
        IOneLineEmergencyLightingInterface EmergencyLightingInterfaceSensor { get;}
       
    }
}
