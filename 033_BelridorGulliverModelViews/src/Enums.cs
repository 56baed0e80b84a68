/*
 * Collects small enumerations shared across model views: editing modes, activation summary
 * groupings, firmware upgrade and high/low end update outcomes, daylight shade property selectors,
 * network settings comparison, IR preset targets, integration object kinds and load wiring device
 * kinds. Several of them carry an I18NInformation attribute with a number on each member. The
 * attribute sits on the member and not on its position, so reordering members keeps each number
 * with its member. Most enums number their members implicitly from 0, while IntegrableObjectType
 * fixes explicit values starting at 1.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Services.Core.LAPFramework;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.ModelViews {
    /// <summary>
    /// Add, Edit and View select how a model view treats its data, and ITimeProvider exposes this
    /// value as its Mode.
    /// </summary>
    public enum ModelViewModes {
        Add,
        Edit,
        View,
        // members named by 047, written here; numbers not in the first commit
        AssigningPresetLevel = 3,
        Collapsed = 4,
        Create = 5,
        Creation = 6,
        Default = 7,
        DefaultMode = 8,
        Delete = 9,
        Display = 10,
        EditController = 11,
        EditInline = 12,
        EditMode = 13,
        Editing = 14,
        Evaluate = 15,
        Existing = 16,
        Modify = 17,
        NEW = 18,
        New = 19,
        NonEditable = 20,
        None = 21,
        Normal = 22,
        PasteMode = 23,
        Preview = 24,
        ProjectDesign = 25,
        Read = 26,
        ReadOnly = 27,
        ReadOnlyMode = 28,
        Segmented_Layout = 30,
        Update = 31,
        Visible = 33
    }

    /// <summary>
    /// Categories for grouping devices in an activation summary; Devices is its own bucket beside
    /// the more specific kinds.
    /// </summary>
    public enum DeviceTypesForActivationSummary {
        WallControls,
        Equipment,
        Repeaters,
        Devices,
        Shades
    }

    /// <summary>
    /// State of a firmware upgrade
    /// </summary>
    public enum FirmwareUpgradeStatus {
        /// <summary>
        /// UpgradeNotStarted is 0, so a status that was never assigned reads as not started.
        /// </summary>
        UpgradeNotStarted,
        UpgradeInProgress,
        UpgradeSucceeded,
        UpgradeFailed,
        UpgradeNeedsRetry,
        // members named by 047, written here; numbers not in the first commit
        Fail = 5,
        InProgress = 6,
        NoUpdate = 7,
        Retry = 8,
        Success = 9
    }

    /// <summary>
    /// Responses to a high end / low end update request
    /// </summary>
    public enum HighEndLowEndUpdateRequestResponses {
        /// <summary>
        /// Unknown is 0 and the default, so a response that was never filled in is not mistaken for
        /// Ok. Processor and device failures are kept apart from SomeInternalError.
        /// </summary>
        Unknown,
        Ok,
        ProcessorNotResponding,
        DeviceNotResponding,
        SomeInternalError
    }

    /// <summary>
    /// List of objects support setting Hyperion properties
    /// </summary>
    public enum HyperionSettingProperty {
        /// <summary>
        /// WorkSurfaceHeight
        /// </summary>
        [I18NInformation(25658)]
        WorkSurfaceHeight,

        /// <summary>
        /// MaxSunlightPenetration
        /// </summary>
        [I18NInformation(7859)]
        MaxSunlightPenetration,

        /// <summary>
        /// MinTimeInShadeMovement
        /// </summary>
        [I18NInformation(24240)]
        MinTimeInShadeMovement,

        /// <summary>
        /// ShadeMovement
        /// </summary>
        [I18NInformation(23243)]
        ShadeMovement,

        /// <summary>
        /// ManualOverride
        /// </summary>
        [I18NInformation(25524)]
        ManualOverride,

        /// <summary>
        /// StartHyperion
        /// </summary>
        [I18NInformation(26018)]
        StartHyperion,

        /// <summary>
        /// EndHyperion
        /// </summary>
        [I18NInformation(26019)]
        EndHyperion,

        /// <summary>
        /// HyperionScheduleEnds
        /// </summary>
        [I18NInformation(26020)]
        HyperionScheduleEnds,

        /// <summary>
        /// HyperionSensitivity
        /// </summary>
        [I18NInformation(26698)]
        HyperionSensitivity,
        // members named by 047, written here; numbers not in the first commit
        CivilTwilight = 9,
        EndHyperionBehaviour = 10,
        EndHyperionTime = 11,
        HyperionBehavior = 12,
        HyperionLowerLimit = 13,
        HyperionUpperLimit = 14,
        OverrideTime = 15,
        ShadeOverrideTime = 16,
        StartHyperionTime = 17
    }

    /// <summary>
    /// Specifies Unknown, Match or MisMatch for network settings status
    /// </summary>
    public enum NetworkSettingsStatus {
        /// <summary>
        /// Unknown is the default 0 and is kept apart from MisMatch, so a setting that was never
        /// compared is not reported as mismatched.
        /// </summary>
        Unknown,
        Match,
        MisMatch
    }

    /// <summary>
    /// IRPreset Type
    /// </summary>        
    public enum IRPresetType {
        /// <summary>
        /// Light Control
        /// </summary>
        [I18NInformation(10764)]
        LightControl,

        /// <summary>
        /// Shade Group One Control
        /// </summary>
        [I18NInformation(22204)]
        ShadeGroupOneControl,

        /// <summary>
        /// Shade Group Two Control
        /// </summary>
        [I18NInformation(22205)]
        ShadeGroupTwoControl
    }

    /// <summary>
    /// Values are explicit and start at 1, so default(IntegrableObjectType) is 0 and matches no
    /// member. Keep the numbers fixed if values are stored or exchanged as integers.
    /// </summary>
    public enum IntegrableObjectType {
        Devices = 1,
        Shades = 2,
        Areas = 3,
        Zones = 4,
        Timeclocks = 5,
        HVACComponent = 6,
        PartitionWalls = 7,
        ThermostatMode = 8,
        Sequences = 9,
        /// <summary>
        /// AreaScenes = 10 is the highest value, so a new kind needs the next unused number to keep
        /// two names from sharing a value.
        /// </summary>
        AreaScenes = 10,
        // members named by 047, written here; numbers not in the first commit
        Variables = 12
    }

    /// <summary>
    /// Load wiring device type
    /// </summary>
    public enum LoadWiringDeviceType {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown,

        /// <summary>
        /// FeedThrough
        /// </summary>
        FeedThrough,

        /// <summary>
        /// Breaker
        /// </summary>
        Breaker,

        /// <summary>
        /// BreakerWithRCBO
        /// </summary>
        BreakerWithRCBO,

        /// <summary>
        /// DomesticFeedThrough
        /// </summary>
        DomesticFeedThrough,

        /// <summary>
        /// DRPWithBreaker
        /// </summary>
        DRPWithBreaker,
        // named by 018, written here; numbers not in the first commit
        Banked = 6,
        DIMMERSWITCH = 7,
        ZeroToTenFeedThrough = 8,
        // members named by 047, written here; numbers not in the first commit
        DriverServiceModule = 9,
        EcoSystemModule = 10,
        QuantumMicrosystemModule = 11
    }
}
