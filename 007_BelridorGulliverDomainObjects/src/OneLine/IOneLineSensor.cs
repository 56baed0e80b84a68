/*
 * A connectable sensor with naming, type, area, wiring, pico and appearance details. It also has
 * power supply links and ordering among sibling sensors on one input.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineSensor : IConnectableOneLineItem, IOneLineItem
    {
        string Name { get; } 
        SensorTypes SensorType { get;  }
        string AreaName { get; }
        bool IsAlreadyAssigned { get; set; }
        bool IsThirdPartySensor { get; set; }
        uint SensorSequenceNumber { get; }
        /// <summary>
        /// A mutable List, unlike most collections here. SetDeviceConnectedTo is the method that
        /// takes the device, the ballast zone flag and a SensorBase together.
        /// </summary>
        List<IOneLineItem> DevicesConnectedTo { get; }
        bool IsEcoWallControlIRSensor { get; }
        bool IsWireLess { get; }
        IOneLineControlStationDevice OneLineControlStationDevice { get; }
        bool IsBallastZoneSensor { get; }
        bool IsGenericInput { get; }
        string ModelNumberDisplay { get; }
        bool HasPicoFilterInfo { get; }
        /// <summary>
        /// Typed as object, so callers must cast to the concrete appearance type.
        /// </summary>
        object ModelAppearance { get; }
        /// <summary>
        /// Nullable, so callers must check HasValue before reading the kit.
        /// </summary>
        PicoButtonKit? PicoButtonKit { get; }
        bool IsPicoWallMount { get; }
        bool IsPedestalPico { get; }
        bool AreBothDayLightIRAssigned { get; }
        string Description { get; }
        FamilyCategoryType FamilyCategoryType { get; }
        int SequenceOnSensorConnection { get;}
        int SiblingSensorsCount { get;}
        bool IsLastSensorOnThisInput { get; }
        bool IsLastSiblingWithoutPowerSupply { get; }
        /// <summary>
        /// One of the few settable members; RequiresPowerSupply is read-only and kept separate from
        /// it.
        /// </summary>
        IOneLineStandalonePowerPack PowerSupplyingDevice { get; set; }
        bool RequiresPowerSupply { get; }
        string AssociatedLoadText { get; }
        void SetDeviceConnectedTo(IOneLineItem deviceConnectedTo, bool isBallastZoneSensor, SensorBase sensor);

        // This property is needed for CCX standalone port map work sheets.
        string InputNumber { get; }

        // This property is needed to support counting Maintained switches and momentary switches on each input
        bool IsMomentarySwitch { get;}
    }
}
