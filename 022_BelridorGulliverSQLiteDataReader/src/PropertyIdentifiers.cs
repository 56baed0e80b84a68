/*
 * Written for the build (the first commit lacks them): the property numbers under which the change-record
 * builders (PopulatePropertyData) key the values of a changed object for the processor sync, and the
 * column codes of the first reader generation. Only the names the readers use are listed. The numbers the
 * processor gives these properties are not in the first commit, so each name simply takes its own number
 * in the order written here; the readers use them only as distinct keys.
 */
namespace Belridor.Gulliver.SQLiteDataReaders
{
    public enum ObjectSQLiteColumns
    {
        ObjectID,
        ParentPAObjectID,
        IsMapped,
        Name
    }

    public enum PropertySelection
    {
        AddressOnLink,
        AssignableObjectID,
        AssignableObjectType,
        AssignmentCommandGroup,
        AssignmentCommandType,
        CCT,
        CIEx,
        CIExTK,
        CIEy,
        CIEyTK,
        COLOR_SWATCH_TEMPLATE_ID,
        ColorSwatchTemplateID,
        ColorTK,
        DefaultNightlightIntensity,
        DefaultStatusOnIntensity,
        Delay,
        DelayTKINT,
        ETag,
        EUI64,
        ExtendedObjectID,
        Fade,
        FadeTKINT,
        FakeFeedbackTime,
        FlashOneOffTime,
        FlashOneOnTime,
        FlashTwoOffTime,
        FlashTwoOnTime,
        GUIAUTOVIBRANCY,
        GUIAutoVibrancy,
        Intensity,
        IntensityTKINT,
        JoinerCredentials,
        Level,
        LevelTKINT,
        LinkNodeNumber,
        ModelInfoID,
        Name,
        NameTKSTR,
        PegasusLinkID,
        PresetType,
        Scene,
        SceneTKINT,
        SortOrder,
        UnicastIPv6Address,
        UnicastIPv6AddressTKSTR,
        Vibrancy,
        VibrancyTK,
        WARMDIMCURVE,
        WarmDimCurveID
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
            SUBNETADDRESS
        }
    }
}
