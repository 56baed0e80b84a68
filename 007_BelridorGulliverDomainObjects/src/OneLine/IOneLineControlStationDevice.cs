/*
 * One device inside a control station. It has zones, sensors, companions, line items, a large set
 * of read-only model checks, and a place on a link. Placement is a pair: a numeric PositionOnLink
 * and a DevicePositionOnLink category. Both are read-only here, and UpdateLinkInfo is the
 * contract's only writer for them, so it keeps the two in step. Parent points back to the owning
 * station, and IsActive and IsIndirectlyPlacedOnLink are the settable state flags.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// FirstOnLink is 0, so an unset value reads as first. This enum is not a flag set, so a lone
    /// device has its own OnlyDeviceOnLink value instead of combining first and last.
    /// </summary>
    public enum DevicePositionOnLink
    {
        FirstOnLink= 0,
        LastOnlink = 1,
        InMiddleOnLink = 2, 
        OnlyDeviceOnLink = 3,
        // named by 058, written here; numbers not in the first commit
        Default = 4,
        Middle = 8,
        None = 9,
        Unknown = 10,
        LeftEnd = 11,
        LoopBack = 12,
        RightEnd = 13
        // members named by 007, written here; numbers not in the first commit
    }

    /// <summary>
    /// Self is 0, so it is the default connection type.
    /// </summary>
    public enum GangedSensorConnectionType
    {
        Self = 0,
        Device = 1,
        // named by 058, written here; numbers not in the first commit
        AllInOneLine = 2,
        Inline = 3,
        OffScalePage = 4
    }

    public interface IOneLineControlStationDevice : IConnectableOneLineItem, IOneLineItem
    {
        ReadOnlyCollection<IOneLineZone> Zones { get; }

        /// <summary>
        /// The outer collection is read-only, but each inner List can still be changed by whoever
        /// holds it.
        /// </summary>
        ReadOnlyCollection<List<IOneLineSensor>> Sensors {get;}

        /// <summary>
        /// Because this has a setter, callers replace the whole read-only collection instead of
        /// editing it in place. Companions works the same way.
        /// </summary>
        ReadOnlyCollection<uint> AssociatedLineItems { get; set; }

        string Description { get; }

        ReadOnlyCollection<IOneLineCompanion> Companions { get; set;}
        // Raclable kit has no Kit. It just remove the screws and put raclable kit directly on the device.
        // In order to let user to know, we have these kit types.
        OpeningType ButtonKitStyle { get; }

        int NumberOfButtons { get; }

        bool HasKeyPadFilterInfo { get; }

        bool HasKeyswitchFilterInfo { get; }

        bool HasRaiseLower { get; }

        bool IsDual { get; }

        bool HasIR { get; }

        bool HasTopRaiseLower { get; }

        bool HasBottomRaiseLower { get; }

        bool IsEuroSeetouch { get; }

        //Sector contributed feature identification flag
        //Used to tag Order Data WorkSheet
        bool IsCustomQSKeypad { get; }

        /// <summary>
        /// Typed as a byte, so gang positions range from 0 to 255.
        /// </summary>
        byte GangPosition { get; }

        IOneLineControlStation Parent { get; }

        int PositionOnLink { get; }

        DevicePositionOnLink DevicePositionOnLink { get; }

        bool IsIndirectlyPlacedOnLink { get; set; }

        bool IsActive { get; set; }

        ControlStationDeviceType ControlStationDeviceType { get; }

        string Function { get; }

        /// <summary>
        /// Takes both placement values in one call, so PositionOnLink and DevicePositionOnLink
        /// never need separate writers.
        /// </summary>
        void UpdateLinkInfo(int positionOnLink, DevicePositionOnLink devicePositionOnLink);

        IOneLineSensor OneLineSensor { get; }

        /// <summary>
        /// checks whether itemSeries is Dimmer or switch
        /// item tyep always device
        /// </summary>
        /// <returns></returns>
        bool IsStandaloneWirelessDimmerOrSwitch();

        /// <summary>
        /// checks whether item series is dimmer or switch of Diva or Nova
        /// item tyep always device
        /// </summary>
        /// <returns></returns>
        bool IsDivaNovaDimmerSwitch();

        /// <summary>
        /// checks whether item series is dimmer or switch
        /// item tyep always device
        /// </summary>
        /// <returns></returns>
        bool IsDimmerOrSwitch();

        /// <summary>
        /// Returns true if its an inwall sensor family of sensors
        /// </summary>
        bool IsInWallSensor();

        bool CanPlaceOverDevice { get; }

        DeviceClass DeviceClassType { get;  }

        int IndexInActiveDeviceListOfParent { get; }

        bool Is4ButtonPico { get;  }

        bool IsGangable { get; }

        //True if HVAC controller is attached to any keypad button or one of the hvac controller is taking power from processor
        //Added for item #641 (count of processor requirement, if HVAC controller taks power from processor)
        bool DoesHVACControllerExists { get; }

        /// <summary>
        /// Keys are third-party devices and values are booleans. DoesHVACControllerExists is
        /// declared as a separate flag, not derived in the contract.
        /// </summary>
        IDictionary<ThirdPartyDevice, bool> HVACControllers { get; }

        FamilyGroupType FamilyGroupType { get; }

        bool IsLowVoltageDevice { get; }
    }
}
