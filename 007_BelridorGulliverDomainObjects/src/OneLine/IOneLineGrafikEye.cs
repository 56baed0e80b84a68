/*
 * A device with zones, sensor lists, a shade group count, RF and time clock checks, a function
 * string and a device class. Sensors and BallastZoneSensors are read-only outer collections of
 * mutable lists.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
 
    public interface IOneLineGrafikEye : IOneLineItem,IOneLineDevice
    {
        ReadOnlyCollection<IOneLineZone> Zones { get; }
        ReadOnlyCollection<System.Collections.Generic.List<IOneLineSensor>> Sensors { get; }
 
        IOneLineEmergencyLightingInterface EmergencyLightingInterfaceSensor { get;}
        // For Temporary Use Start
        // To Display Number of Shades in GRXEYE in one line report since Sensor association list is not Refereshed Properly

        int NumberOfShadeGroups{get;}
        // For Temporary Use End

        bool HasRF { get; }
        bool IsQSTimeClock { get; }

        string Function { get; }

        ReadOnlyCollection<System.Collections.Generic.List<IOneLineSensor>> BallastZoneSensors { get; }

        Infrastructure.DomainObjectFramework.DeviceClass DeviceClassType { get;  } 
        /// <summary>
        /// The only method here; every other member is a property.
        /// </summary>
        int GetTriacZonesWithPowerBoosterCount();

        /// <summary>
        /// Reports a wire index for its first loop, even though this type does not extend
        /// IConnectableOneLineItem.
        /// </summary>
        int ConnectionOwnerWireIndexOfFirstLoop { get; }
    }
}
