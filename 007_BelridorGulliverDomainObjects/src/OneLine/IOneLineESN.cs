/*
 * An enclosure device with a type, a setup kit, loops, two sensor groupings and one emergency
 * lighting interface sensor.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineESN : IOneLineItem, IOneLineDevice
    {
        EnclosureDeviceType ESNType { get; }

        IOnelineESNSetupKit OneLineSetupKit { get; }

        ReadOnlyCollection<IOneLineLoop> EnclosureLoops { get; }
        
        /// <summary>
        /// Both sensor members are read-only outer collections of mutable lists. BallastZoneSensors
        /// is kept separate from Sensors.
        /// </summary>
        ReadOnlyCollection<System.Collections.Generic.List<IOneLineSensor>> Sensors { get; }

        ReadOnlyCollection<System.Collections.Generic.List<IOneLineSensor>> BallastZoneSensors { get; }

        IOneLineEmergencyLightingInterface EmergencyLightingInterfaceSensor { get;}
    }
}
