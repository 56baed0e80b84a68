/*
 * Written for the build (the first commit lacks them): the property numbers under which the change-record
 * builders (PopulatePropertyData) key the values of a changed object for the processor sync, and the
 * column codes of the first reader generation. Only the names the readers use are listed. 016's
 * ProjectSyncManager reads the keys of an inserted object's entry as 029's ConfigurationPropertyNumberEnum
 * (PopulateTweaks), so a change-log key takes the number of the property it carries there: its own name,
 * or for the TK keys of an insert the property that 016's mock objects merge it as (a load state's
 * intensity, a level's level and a scene's number are the Level property, as PresetAssignmentMockObject
 * takes them; the colour TK keys are CCTColor, CIE1931X, CIE1931Y, ...). The other numbers are not in the
 * first commit: each name takes its own number, from 0x4000, which that enum does not use.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.SQLiteDataReaders
{
    public enum ObjectSQLiteColumns
    {
        ObjectID,
        ParentPAObjectID,
        IsMapped,
        Name = (int)ConfigurationPropertyNumberEnum.Name
    }

    public enum PropertySelection
    {
        AddressOnLink = 0x4000,
        AssignableObjectID,
        AssignableObjectType,
        AssignmentCommandGroup,
        AssignmentCommandType,
        CCT,
        CIEx,
        CIEy,
        DefaultNightlightIntensity,
        DefaultStatusOnIntensity,
        ETag,
        EUI64,
        ExtendedObjectID,
        FakeFeedbackTime,
        FlashOneOffTime,
        FlashOneOnTime,
        FlashTwoOffTime,
        FlashTwoOnTime,
        Intensity,
        LinkNodeNumber,
        ModelInfoID,
        PegasusLinkID,
        PresetType,
        Scene,
        SortOrder,
        // the properties of 029's ConfigurationPropertyNumberEnum, under their own names and as the TK keys of an insert
        CIExTK = (int)ConfigurationPropertyNumberEnum.CIE1931X,
        CIEyTK = (int)ConfigurationPropertyNumberEnum.CIE1931Y,
        COLOR_SWATCH_TEMPLATE_ID = (int)ConfigurationPropertyNumberEnum.ColorSwatchTemplateID,
        ColorSwatchTemplateID = (int)ConfigurationPropertyNumberEnum.ColorSwatchTemplateID,
        ColorTK = (int)ConfigurationPropertyNumberEnum.CCTColor,
        Delay = (int)ConfigurationPropertyNumberEnum.Delay,
        DelayTKINT = (int)ConfigurationPropertyNumberEnum.Delay,
        Fade = (int)ConfigurationPropertyNumberEnum.Fade,
        FadeTKINT = (int)ConfigurationPropertyNumberEnum.Fade,
        GUIAUTOVIBRANCY = (int)ConfigurationPropertyNumberEnum.GUIAutoVibrancy,
        GUIAutoVibrancy = (int)ConfigurationPropertyNumberEnum.GUIAutoVibrancy,
        IntensityTKINT = (int)ConfigurationPropertyNumberEnum.Level,
        JoinerCredentials = (int)ConfigurationPropertyNumberEnum.JoinerCredentials,
        Level = (int)ConfigurationPropertyNumberEnum.Level,
        LevelTKINT = (int)ConfigurationPropertyNumberEnum.Level,
        Name = (int)ConfigurationPropertyNumberEnum.Name,
        NameTKSTR = (int)ConfigurationPropertyNumberEnum.Name,
        SceneTKINT = (int)ConfigurationPropertyNumberEnum.Level,
        UnicastIPv6Address = (int)ConfigurationPropertyNumberEnum.UnicastIPv6Address,
        UnicastIPv6AddressTKSTR = (int)ConfigurationPropertyNumberEnum.UnicastIPv6Address,
        Vibrancy = (int)ConfigurationPropertyNumberEnum.Vibrancy,
        VibrancyTK = (int)ConfigurationPropertyNumberEnum.Vibrancy,
        WARMDIMCURVE = (int)ConfigurationPropertyNumberEnum.WarmDimCurveID,
        WarmDimCurveID = (int)ConfigurationPropertyNumberEnum.WarmDimCurveID
    }

    public enum FixtureObjectProperties
    {
        AbsoluteMaximumColorTemperature,
        AbsoluteMinimumColorTemperature,
        AbsoluteMinimumLevel,
        AssociatedFixtureGrpId,
        AvailableFanModes,
        AvailableMiscFeatures,
        AvailableOperatingModes,
        BallastFactor,
        BallastInfoId,
        BallastInterfaceInfoId,
        BlankingPulse,
        BlipTimeOffset,
        BlipWidth,
        ChangeOverType,
        ContactClosureOutputType,
        CoolDeltaStage1Off,
        CoolDeltaStage1On,
        CoolDeltaStage2Off,
        CoolDeltaStage2On,
        CurrentLoadTypePropertiesType,
        DefaultPulseTime,
        DimmingRange,
        EcoOffset,
        ElectronicBypassTime,
        Etag,
        ExtendedObjectID,
        FanType,
        FilterChangeInterval,
        FixtureDescription,
        FixtureJogTime,
        FixtureLampType,
        FixtureWattage,
        FrequencyFiltering,
        HardStart,
        HeatDeltaStage1Off,
        HeatDeltaStage1On,
        HeatDeltaStage2Off,
        HeatDeltaStage2On,
        HeatDeltaStage3Off,
        HeatDeltaStage3On,
        HighEnd,
        InterlockDelay,
        JogToLatchTime,
        LampQuantity,
        LampWattage,
        LoadInterfaceId,
        LoadInterfaceQuantity,
        LoadType,
        LowEnd,
        MaintenanceInterval,
        ManufacturerModel,
        ManufacturerName,
        MaxCoolSetpoint,
        MaxHeatSetpoint,
        MinCoolSetpoint,
        MinHeatSetpoint,
        MinimHeatCoolSetpointDifference,
        MinimumOffTime,
        MinimumRunTime,
        Name,
        NormalState,
        Notes,
        NumberCoolStages,
        NumberFanStages,
        NumberHeatStages,
        OperatingTemperatureAnticipator,
        OperatingTemperatureOffset,
        PhaseControl,
        PriceCurrency,
        PriceValue,
        Slushing,
        SoftStart,
        SoftwarePll,
        SortOrder,
        SystemType,
        TemperatureUnit,
        TimeToOff,
        Voltage,
        VoltageCompensationAlgorithm,
        VoltageCompensationDisabled
    }

    public enum ControlStationDeviceObjectProperties
    {
        AppliedEngravingType,
        AssociatedTemplateId,
        BACnetID,
        CommunicationsMasterDeviceId,
        CommunicationsMasterDeviceType,
        DeviceBacklightIntensity,
        DeviceClass,
        ExtendedObjectID,
        HardwareRevision,
        IntegrationId,
        IsAuto,
        IsSceneSaveEnabled,
        LinkNumberOnProc,
        ManualProgrammed,
        ModelInfoId,
        ModelIsLocked,
        MyProjectsGUID,
        Name,
        Notes,
        OrderOnCommunicationLink,
        PowerSupplyOutputAssignedToID,
        ProcessorNumberOnSystem,
        ProgrammingId,
        RFDeviceSlot,
        SerialNumber,
        SerialNumberState,
        System
    }

    public enum PropertyId
    {
        AdvanceToggleProgrammingModelExtendedObject,
        AdvanceToggleProgrammingModelOffPreset,
        AdvanceToggleProgrammingModelOnPreset,
        AdvancedToggleProgrammingModelDoubleTapPreset,
        Name,
        ScheduleApplicableDaysOfWeek,
        ScheduleEndDate,
        ScheduleStartDate,
        TimeClock,
        TimeClockOffset
    }

    public enum ByDateEventScheduleObjectProperties
    {
        DoesOverrideWeeklyEvents
    }

    /// <summary>
    /// The stored TimeOfDayEventType of a natural show step (014's NaturalShowStepData writes 0 for a fixed
    /// time, 1 for an astronomic one); constants, since the reader switches on the stored int.
    /// </summary>
    public static class TimeOfDayEvents
    {
        public const int TimeOfDay = 0;
        public const int AstronomicEvent = 1;
    }

    public static class LinkPropertyDefinitions
    {
        public enum PROPERTYDEFINITIONS
        {
            SUBNETADDRESS = (int)ConfigurationPropertyNumberEnum.SubnetAddress
        }
    }
}
