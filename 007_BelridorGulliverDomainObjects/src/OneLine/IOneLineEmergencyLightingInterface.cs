/*
 * A connectable sensor that ties emergency lighting to a power supply, a sense voltage input, a
 * fire alarm panel and from/to reference items.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineEmergencyLightingInterface : IOneLineSensor, IConnectableOneLineItem
    {
        IList<IOneLineItem> AllDeviceAssociations { get; }
        IOneLineLightingInterfacePowerSupply PowerSupply { get; }
        IOneLineItem SenseVoltageInput { get; }
        IOneLineItem FireAlarmControlPanel { get; }
        IOneLineItem ToReferenceItem { get; }
        IOneLineItem FromReferenceItem { get; }
        /// <summary>
        /// ReferenceNumber and IsItemPlaced are the only settable members of this interface.
        /// </summary>
        int ReferenceNumber { get; set; }
        bool IsItemPlaced{get;set;}
        bool IsConnectedToEmergencyController{get;}
        bool IsFireAlarmSelected{get;}
    }
}
