using System;

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Specifies the types of domain object store with the database. Each value is identified by an unique integer.
    /// </summary>
    public enum ObjectType
    {
        /// <summary>
        /// Indicates that the <see cref="ObjectType"/> of a domain object is unknown.
        /// </summary>
        [ExtractionNotSupported]
        Unknown = 0xFFFF,

        /// <summary>
        /// Specifies a Project.
        /// </summary>
        [HasRuntimeDomainObject]
        Project = 0,

        /// <summary>
        /// Specifies a Domain.
        /// </summary>
        [HasRuntimeDomainObject]
        Domain,

        /// <summary>
        /// Specifies an Area.
        /// </summary>
        [I18NInformation(7050)]
        [HasRuntimeDomainObject]
        [LoadAllObjectsSupport]
        [SupportObjectActivationState]
        Area,

        /// <summary>
        /// Specifies a Switch Leg Controller.
        /// </summary>
        [HasRuntimeDomainObject]
        [LoadAllObjectsSupport]
        SwitchLegController,

        /// <summary>
        /// Specifies a Control station.
        /// </summary>
        [HasRuntimeDomainObject]
        [LoadAllObjectsSupport]
        ControlStation,

        /// <summary>
        /// Specifies a Control station device.
        /// </summary>
        [HasRuntimeDomainObject]
        [LoadAllObjectsSupport]
        ControlStationDevice,

        /// <summary>
        /// Specifies a Fixture.
        /// </summary>
        Fixture,

        /// <summary>
        /// Specifies a Fixture assignment.
        /// </summary>
        [LoadAllObjectsSupport]
        FixtureAssignment,

        /// <summary>
        /// Specifies a ZoneControlUi.
        /// </summary>
        [LoadAllObjectsSupport]
        ZoneControlUI = 9,

        /// <summary>
        /// Specifies a Switch leg.
        /// </summary>
        [ExtractionNotSupported]
        [HasRuntimeDomainObject]
        [LoadAllObjectsSupport]
        [SupportObjectActivationState]
        SwitchLeg,

        /// <summary>
        /// Specifies a Zone.
        /// </summary>
        [HasRuntimeDomainObject]
        [LoadAllObjectsSupport]
        [SupportObjectActivationState]
        Zone = 15,

        /// <summary>
        /// Specifies a Sensor.
        /// </summary>
        [LoadAllObjectsSupport]
        [SupportObjectActivationState]
        Sensor = 17,

        /// <summary>
        /// Specifies a Time clock.
        /// </summary>
        [HasRuntimeDomainObject]
        TimeClock = 19,

        /// <summary>
        /// Specifies a Schedule.
        /// </summary>
        Schedule,

        /// <summary>
        /// Specifies a reusable Routine.
        /// </summary>
        ReusableRoutine = 22,

        /// <summary>
        /// Specifies a one time routine.
        /// </summary>
        [ExtractionNotSupported]
        OneTimeRoutine,

        /// <summary>
        /// Specifies a timeclock event.
        /// </summary>
        [HasRuntimeDomainObject]
        TimeClockEvent = 25,

        /// <summary>
        /// Specifies a one time schedule.
        /// </summary>
        [ExtractionNotSupported]
        OneTimeSchedule,

        /// <summary>
        /// Specifies an exception schedule.
        /// </summary>
        [HasRuntimeDomainObject]
        ExceptionSchedule,

        /// <summary>
        /// Specifies a default schedule.
        /// </summary>
        DefaultSchedule,

        /// <summary>
        /// Specifies an enclosure.
        /// </summary>
        [HasRuntimeDomainObject]
        [LoadAllObjectsSupport]
        Enclosure,

        /// <summary>
        /// Specifies a enclosure device.
        /// </summary>
        [HasRuntimeDomainObject]
        [LoadAllObjectsSupport]
        EnclosureDevice,

        /// <summary>
        /// Specifies a programming model.
        /// </summary>
        [ExtractionNotSupported]
        ProgrammingModel = 31,

        /// <summary>
        /// Specifies a link node.
        /// </summary>
        [HasRuntimeDomainObject]
        [LoadAllObjectsSupport]
        [SupportObjectActivationState]
        LinkNode = 32,

        /// <summary>
        /// Specifies a sensor connection.
        /// </summary>
        [HasRuntimeDomainObject]
        [ExtractionNotSupported]
        SensorConnection,

        /// <summary>
        /// Specifies a link.
        /// </summary>
        [I18NInformation(374)]
        [HasRuntimeDomainObject]
        Link,

        /// <summary>
        /// Specifies a telnetport.
        /// </summary>
        TelnetPort = 36,

        /// <summary>
        /// Specifies a daylighting group.
        /// </summary>
        [I18NInformation(12217)]
        DaylightingGroup,

        /// <summary>
        /// Specifies an occupancy group.
        /// </summary>
        [I18NInformation(8336)]
        [HasRuntimeDomainObject]
        [LoadAllObjectsSupport]
        OccupancyGroup,

        /// <summary>
        /// Specifies a daylighting region.
        /// </summary>
        [HasRuntimeDomainObject]
        [ExtractionNotSupported]
        DaylightingRegion,

        /// <summary>
        /// Specifies a gain group.
        /// </summary>
        [HasRuntimeDomainObject]
        [ExtractionNotSupported]
        GainGroup,

        /// <summary>
        /// Specifies a scene object.
        /// </summary>
        [I18NInformation(812)]
        [LoadAllObjectsSupport]
        Scene,

        /// <summary>
        /// Specifies a scene controller object.
        /// </summary>
        [LoadAllObjectsSupport]
        SceneController,

        /// <summary>
        /// Specifies a preset.
        /// </summary>
        [LoadAllObjectsSupport]
        Preset,

        /// <summary>
        /// Specifies a preset assignment.
        /// </summary>
        [LoadAllObjectsSupport]
        PresetAssignment,

        /// <summary>
        /// Specifies an assignment command parameter.
        /// </summary>
        [ExtractionNotSupported]
        [LoadAllObjectsSupport]
        AssignmentCommandParameter,

        /// <summary>
        /// Specifies a processor object.
        /// </summary>
        [HasRuntimeDomainObject]
        [LoadAllObjectsSupport]
        Processor,

        /// <summary>
        /// Specifies a occupancy dependent group.
        /// </summary>
        [ExtractionNotSupported]
        OccupancyDependentOccupancyGroup = 48,

        /// <summary>
        /// Specifies a processor system.
        /// </summary>
        [HasRuntimeDomainObject]
        [SupportObjectActivationState]
        ProcessorSystem,

        /// <summary>
        /// Specifies a daylighting set point definition.
        /// </summary>
        DaylightingSetPointDefinition,

        /// <summary>
        /// Specifies a daylighting commissioning group.
        /// </summary>
        [ExtractionNotSupported]
        [HasRuntimeDomainObject]
        DaylightingCommissioningGroup = 54,

        /// <summary>
        /// Specifies a daylighting set point level assignment.
        /// </summary>
        DaylightingSetPointLevelAssignment,

        /// <summary>
        /// Specifies a button object.
        /// </summary>
        [LoadAllObjectsSupport]
        Button = 57,

        /// <summary>
        /// Specifies an engraving position.
        /// </summary>
        [LoadAllObjectsSupport]
        EngravingPosition,

        /// <summary>
        /// Specifies an engraving style.
        /// </summary>
        EngravingStyle,

        /// <summary>
        /// Specifies a single action programming model.
        /// </summary>
        [I18NInformation(8274)]
        SingleActionProgrammingModel,

        /// <summary>
        /// Specifies a toggle programming model.
        /// </summary>
        [ExtractionNotSupported]
        [I18NInformation(8275)]
        ToggleProgrammingModel,

        /// <summary>
        /// Specifies a dual action programming model.
        /// </summary>
        [I18NInformation(8278)]
        DualActionProgrammingModel,

        /// <summary>
        /// Specifies an infrared sensor connection.
        /// </summary>
        [LoadAllObjectsSupport]
        InfraredSensorConnection = 64,

        /// <summary>
        /// Specifies a daylighting sensor connection.
        /// </summary>
        [LoadAllObjectsSupport]
        DaylightingSensorConnection,

        /// <summary>
        /// Specifies a contact closure input sensor connection.
        /// </summary>
        [LoadAllObjectsSupport]
        ContactClosureInputSensorConnection,

        /// <summary>
        /// Specifies a daylight testpoint.
        /// </summary>
        [ExtractionNotSupported]
        DaylightingTestpoint = 68,

        /// <summary>
        /// Specifies a nightlight mode.
        /// </summary>
        [ExtractionNotSupported]
        [LoadAllObjectsSupport]
        NightLightMode,

        /// <summary>
        /// Specifies a emergency mode.
        /// </summary>
        [ExtractionNotSupported]
        [LoadAllObjectsSupport]
        EmergencyMode,

        /// <summary>
        /// Specifies a time clock assignable object association object.
        /// </summary>
        TimeclockAssignableObjectAssociation,

        /// <summary>
        /// Specifies a DomainNightLightMode object.
        /// </summary>
        DomainNightLightMode,

        /// <summary>
        /// Specifies a DomainEmergencyMode object.
        /// </summary>
        DomainEmergencyMode,

        /// <summary>
        /// Specifies an advanced toggle programming model.
        /// </summary>
        [I18NInformation(8279)]
        AdvancedToggleProgrammingModel,

        /// <summary>
        /// Specifies a partition wall.
        /// </summary>
        [HasRuntimeDomainObject]
        PartitionWall,

        /// <summary>
        /// Specifies a single scene raise lower programming model.
        /// </summary>
        [I18NInformation(8277)]
        SingleSceneRaiseLowerProgrammingModel,

        /// <summary>
        /// Specifies a master raise lower programming model.
        /// </summary>
        [I18NInformation(8276)]
        MasterRaiseLowerProgrammingModel,

        /// <summary>
        /// Specifies a fan programming model.
        /// </summary>
        [ExtractionNotSupported]
        FanProgrammingModel,

        /// <summary>
        /// Specifies a shade programming model.
        /// </summary>
        [ExtractionNotSupported]
        ShadeProgrammingModel,

        /// <summary>
        /// Specifies a Application data.
        /// </summary>
        [ExtractionNotSupported]
        ApplicationData = 82,

        /// <summary>
        /// Specifies a Location Country.
        /// </summary>
        [ExtractionNotSupported]
        LocationCountry,

        /// <summary>
        /// Specifies a Location State.
        /// </summary>
        [ExtractionNotSupported]
        LocationState,

        /// <summary>
        /// Specifies a Location City.
        /// </summary>
        [ExtractionNotSupported]
        LocationCity,

        /// <summary>
        /// Specifies a Location Time Zone.
        /// </summary>
        [ExtractionNotSupported]
        LocationTimeZone,

        /// <summary>
        /// Specifies a Sequence.
        /// </summary>
        [I18NInformation(7159)]
        Sequence = 90,

        /// <summary>
        /// Specifies a Sequence Step.
        /// </summary>
        SequenceStep,

        /// <summary>
        /// Specifies a KeypadController.
        /// </summary>
        KeypadController,

        /// <summary>
        /// Specifies a ButtonGroup.
        /// </summary>
        ButtonGroup = 94,

        /// <summary>
        /// Specifies a ButtonGroupTemplate.
        /// </summary>
        [ExtractionNotSupported]
        ButtonGroupTemplate = 93,

        /// <summary>
        /// Specifies a AreaSceneButtonGroupTemplate
        /// </summary>
        AreaSceneButtonGroupTemplate = 106,

        /// <summary>
        /// Specifies a Led
        /// </summary>
        Led,

        /// <summary>
        /// Specifies a LedController
        /// </summary>
        [ExtractionNotSupported]
        LedController,

        /// <summary>
        /// Specifies a ShapeContainer
        /// </summary>
        [ExtractionNotSupported]
        ShapeContainer = 109,

        /// <summary>
        /// Specifies a ShapePoint
        /// </summary>
        [ExtractionNotSupported]
        ShapePoint = 115,

        /// <summary>
        /// Specifies a LineShape
        /// </summary>
        [ExtractionNotSupported]
        LineShape,

        /// <summary>
        /// Specifies a PolygonShape
        /// </summary>
        [ExtractionNotSupported]
        PolygonShape = 112,

        /// <summary>
        /// Specifies a LineShapePolygonShapeAssociation
        /// </summary>
        [ExtractionNotSupported]
        LineShapePolygonShapeAssociation,

        /// <summary>
        /// Specifies a AreaPointShape
        /// </summary>
        [ExtractionNotSupported]
        AreaPointShape,

        /// <summary>
        /// Specifies a FloorPlanProject
        /// </summary>
        [ExtractionNotSupported]
        FloorPlanProject = 4096,

        /// <summary>
        /// Specifies a HierarchyNode
        /// </summary>
        [ExtractionNotSupported]
        HierarchyNode,

        /// <summary>
        /// Specifies a UserTimeClockAssociation
        /// </summary>
        [ExtractionNotSupported]
        UserTimeClockAssociation = 4183,

        /// <summary>
        /// Specifies a ReportFunctionInfo
        /// </summary>
        [ExtractionNotSupported]
        ReportFunctionInfo = 4185,

        /// <summary>
        /// Specifies a ReportFunctionParameterInfo
        /// </summary>
        [ExtractionNotSupported]
        ReportFunctionParameterInfo = 4193,

        /// <summary>
        /// Specifies a ReportTemplate
        /// </summary>
        [ExtractionNotSupported]
        ReportTemplate = 4195,

        /// <summary>
        /// Specifies a ReportTemplateParameterValue
        /// </summary>
        [ExtractionNotSupported]
        ReportTemplateParameterValue,

        /// <summary>
        /// Specifies a LoadShedding
        /// </summary>
        LoadShedding = 123,

        /// <summary>
        /// Specifies a Test domain object
        /// </summary>
        [ExtractionNotSupported]
        [HasRuntimeDomainObject]
        TestDomainObject = 65534,

        /// <summary>
        /// Specifies a IntegrationPort
        /// </summary>
        [ExtractionNotSupported]
        IntegrationPort = 111,

        /// <summary>
        /// Specifies a IntegrationPortController
        /// </summary>
        [ExtractionNotSupported]
        IntegrationPortController = 110,

        /// <summary>
        /// Specifies a PortSubscription
        /// </summary>
        [ExtractionNotSupported]
        PortSubscription = 117,

        /// <summary>
        /// Specifies a TextShape
        /// </summary>
        [ExtractionNotSupported]
        TextShape,

        /// <summary>
        /// Specifies a Preference
        /// </summary>
        [ExtractionNotSupported]
        Preference = 119,

        /// <summary>
        /// Specifies a GlobalPreference
        /// </summary>
        [ExtractionNotSupported]
        GlobalPreference = 121,

        /// <summary>
        /// Specifies a ProjectPreference
        /// </summary>
        [ExtractionNotSupported]
        ProjectPreference,

        /// <summary>
        /// Specifies a ProductPreference
        /// </summary>
        [ExtractionNotSupported]
        ProductPreference = 124,

        /// <summary>
        /// Specifies a Season
        /// </summary>
        [ExtractionNotSupported]
        Season,

        /// <summary>
        /// Specifies a Deleted Domain Object
        /// </summary>
        [ExtractionNotSupported]
        DeletedDomainObject,

        /// <summary>
        /// Specifies a IRControlGroup
        /// </summary>
        [I18NInformation(8333)]
        [ExtractionNotSupported]
        IRControlGroup = 127,

        /// <summary>
        /// Specifies a ZoneButtonGroupTemplate
        /// </summary>
        [ExtractionNotSupported]
        ZoneButtonGroupTemplate = 128,

        /// <summary>
        /// Specifies a ShadeGroupButtonGroupTemplate
        /// </summary>
        ShadeGroupButtonGroupTemplate = 130,

        /// <summary>
        /// Specifies a Template Assignment
        /// </summary>
        [ExtractionNotSupported]
        TemplateAssignment = 129,

        /// <summary>
        /// Specifies a RoutineEventAssociation
        /// </summary>
        RoutineEventAssociation = 132,

        /// <summary>
        /// Specifies a Shade Group
        /// </summary>
        [HasRuntimeDomainObject]
        [SupportObjectActivationState]
        ShadeGroup,

        /// <summary>
        /// Specifies a ShortFormPropertyAddressMap
        /// </summary>
        ShortFormPropertyAddressMap = 138,

        /// <summary>
        /// Specifies a HyperionInfo
        /// </summary>
        [HasRuntimeDomainObject]
        HyperionInfo,

        /// <summary>
        /// Specifies a HyperionSettings
        /// </summary>
        HyperionSettings,

        /// <summary>
        /// Specifies a FacingDirection
        /// </summary>
        FacingDirection,

        /// <summary>
        /// Specifies a WindowType
        /// </summary>
        WindowType,

        /// <summary>
        /// Specifies a ProgrammableCCIComponentType
        /// </summary>
        [ExtractionNotSupported]
        ProgrammableCCIComponentType = 143,

        /// <summary>
        /// Specifies a IntegrationPortAreaAssociation
        /// </summary>
        [ExtractionNotSupported]
        IntegrationPortAreaAssociation = 145,

        /// <summary>
        /// Specifies a TelnetPortAreaAssociation
        /// </summary>
        [ExtractionNotSupported]
        TelnetPortAreaAssociation,

        /// <summary>
        /// Specifies a simple dual action programming model.
        /// </summary>
        [ExtractionNotSupported]
        [I18NInformation(9792)]
        SimpleDualActionProgrammingModel = 147,

        /// <summary>
        /// Specifies a DeviceToolbox
        /// </summary>
        [ExtractionNotSupported]
        DeviceToolbox,

        /// <summary>
        /// Specifies a DeviceBucket
        /// </summary>
        [ExtractionNotSupported]
        DeviceBucket,

        /// <summary>
        /// Specifies a FamilyCategoryPlaceholder
        /// </summary>
        [ExtractionNotSupported]
        FamilyCategoryPlaceholder,

        /// <summary>
        /// Specifies a DALI Emergency Switch leg controller
        /// </summary>
        [HasRuntimeDomainObject]
        DaliEmergencySwitchLegController,

        /// <summary>
        /// Specifies a DALI Emergency Test Group
        /// </summary>
        DaliEmergencyTestGroup,

        /// <summary>
        /// Specifies a recurring exception schedule.
        /// </summary>
        RecurringExceptionSchedule,

        /// <summary>
        /// Specifies a RF daylighting sensor connection.
        /// </summary>
        [LoadAllObjectsSupport]
        RFDaylightingSensorConnection,

        /// <summary>
        /// Specifies a PicoSensorConnection.
        /// </summary>
        [LoadAllObjectsSupport]
        PicoSensorConnection,

        /// <summary>
        /// Specifies a RFOccupancyVacancySensorConnection.
        /// </summary>
        [LoadAllObjectsSupport]
        RFOccupancyVacancySensorConnection,

        /// <summary>
        /// Specifies a AppDeviceToolbox
        /// </summary>
        [ExtractionNotSupported]
        AppDeviceToolbox,

        /// <summary>
        /// Specifies a RemoteSwitchLegController
        /// </summary>
        [ExtractionNotSupported]
        RemoteSwitchLegController,

        /// <summary>
        /// Specifies a ChannelSwitchLegController
        /// </summary>
        ChannelSwitchLegController,

        /// <summary>
        /// Specifies a CMYKeyColorTable
        /// </summary>
        [ExtractionNotSupported]
        CyanMagentaYellowKeyColorTable,

        /// <summary>
        /// Specifies a CMYKeyColorTableRow
        /// </summary>
        [ExtractionNotSupported]
        CyanMagentaYellowKeyColorTableRow,

        /// <summary>
        /// Specifies a TimeClockMode
        /// </summary>
        TimeClockMode = 162,

        /// <summary>
        /// Specifies a TimeClockEventModeAssociation
        /// </summary>
        TimeClockEventModeAssociation,

        /// <summary>
        /// Specifies a LineItem
        /// </summary>
        LineItem,

        /// <summary>
        /// Specifies a ContactInformation
        /// </summary>
        ContactInformation,

        /// <summary>
        /// Specifies a RefDeviceToolbox
        /// </summary>
        [ExtractionNotSupported]
        RefDeviceToolbox,

        /// <summary>
        /// Specifies a FaceplateSystemColor
        /// </summary>
        [ExtractionNotSupported]
        FaceplateSystemColor,

        /// <summary>
        /// Specifies a LoadTypeValues
        /// </summary>
        LoadTypeValues,

        /// <summary>
        /// Specifies a Variable
        /// </summary>
        [HasRuntimeDomainObject]
        Variable,

        /// <summary>
        /// Specifies a variable state
        /// </summary>
        VariableState,

        /// <summary>
        /// Specifies a Simple Conditional programming model
        /// </summary>
        SimpleConditionalProgrammingModel,

        /// <summary>
        /// Specifies a ConditionalState
        /// </summary>
        ConditionalState,

        /// <summary>
        /// Specifies a RF temperaturesensor connection
        /// </summary>
        [LoadAllObjectsSupport]
        RFTemperatureSensorConnection,

        /// <summary>
        /// Specifies a HVAC zone control ui
        /// </summary>
        [LoadAllObjectsSupport]
        HeatingVentilationAirConditioningZoneControlUI,

        /// <summary>
        /// Specifies a FaceplateSystemGroupColor
        /// </summary>
        FaceplateSystemGroupColor,

        /// <summary>
        /// Specifies a DeviceSensorAssociation Object
        /// </summary>
        [LoadAllObjectsSupport]
        DeviceSensorAssociation,

        /// <summary>
        /// Specifies a TouchscreenDeviceUserInterface
        /// </summary>
        TouchscreenDeviceUserInterface,

        /// <summary>
        /// Specifies a Touchscreen Area UserInterface
        /// </summary>
        TouchscreenAreaUserInterface,

        /// <summary>
        /// Specifies a Touchscreen Function Group
        /// </summary>
        TouchscreenFunctionGroup,

        /// <summary>
        /// Specifies a Touchscreen Keypad UserInterface
        /// </summary>
        TouchscreenKeypadUserInterface,

        /// <summary>
        /// Specifies a Touchscreen Zone User Interface
        /// </summary>
        [ExtractionNotSupported]
        TouchscreenZoneUserInterface,

        /// <summary>
        /// Specifies a Touchscreen Button User Interface
        /// </summary>
        TouchscreenButtonUserInterface,

        /// <summary>
        /// Specifies a Hvac daily schedule.
        /// </summary>
        HvacDailySchedule = 184,

        /// <summary>
        /// Specifies a Hvac schedule event.
        /// </summary>
        HvacScheduleEvent,

        /// <summary>
        /// Specifies a Power supply output object.
        /// </summary>
        [LoadAllObjectsSupport]
        PowerSupplyOutput,

        /// <summary>
        /// Specifies a Power supply output Link association object.
        /// </summary>
        PowerSupplyLinkAssociation,

        /// <summary>
        /// Specifies a ModeSequence.
        /// </summary>
        [ExtractionNotSupported]
        ModeSequence,

        /// <summary>
        /// Specifies a GreenModeSequence. GreenMode is no longer supported, but ObjectType retained to preserve ordinal values.
        /// </summary>
        [Obsolete("GreenMode is no longer supported. Retained for ordinal compatibility.")]
        GreenModeSequence,

        /// <summary>
        /// Specifies a Shade switch leg.
        /// </summary>
        [SupportObjectActivationState]
        ShadeSwitchLeg = 192,

        /// <summary>
        /// Specifies a VenetianBlind switch leg.
        /// </summary>
        [SupportObjectActivationState]
        VenetianBlindSwitchLeg,

        /// <summary>
        /// Specifies a Shade switch leg controller.
        /// </summary>
        ShadeSwitchLegController,

        /// <summary>
        /// Specifies a Venetian blind switch leg controller.
        /// </summary>
        VenetianBlindSwitchLegController,

        /// <summary>
        /// Specifies a Shade fixture.
        /// </summary>
        ShadeFixture,

        /// <summary>
        /// Specifies a Venetian blind fixture.
        /// </summary>
        VenetianBlindFixture,

        /// <summary>
        /// Specifies a Shade zone.
        /// </summary>
        [LoadAllObjectsSupport]
        [SupportObjectActivationState]
        ShadeZone,

        /// <summary>
        /// Specifies a Venetian blind zone.
        /// </summary>
        [LoadAllObjectsSupport]
        [SupportObjectActivationState]
        VenetianBlindZone,

        /// <summary>
        /// Specifies a Power interface assignment.
        /// </summary>
        [ExtractionNotSupported]
        PowerInterfaceAssignment,

        /// <summary>
        /// Specifies a Touchscreen Label User Interface
        /// </summary>
        TouchscreenLabelUserInterface,

        /// <summary>
        /// Specifies a third party device object.
        /// </summary>
        [LoadAllObjectsSupport]
        ThirdPartyDevice,

        /// <summary>
        /// Specifies a Third Party Control Command set object.
        /// </summary>
        IntegrationCommandSet,

        /// <summary>
        /// Specifies a Third Party Control Command object.
        /// </summary>
        IntegrationCommand,

        /// <summary>
        /// Specifies a Led fixture object.
        /// </summary>
        [ExtractionNotSupported]
        LedFixture = 207,

        /// <summary>
        /// Specifies a UnLinkedObjects object.
        /// </summary>
        [ExtractionNotSupported]
        UnLinkedObjects = 205,

        /// <summary>
        /// Specifies a AvailableOption object.
        /// </summary>
        AvailableOption = 209,

        /// <summary>
        /// Specifies a PhantomHVACZone object.
        /// </summary>
        [LoadAllObjectsSupport]
        [SupportObjectActivationState]
        PhantomHVACZone = 211,

        /// <summary>
        /// Specifies a ConversionStage
        /// </summary>
        [ExtractionNotSupported]
        ConversionStage = 213,

        /// <summary>
        /// Specifies a AlgorithmPropertyConversion
        /// </summary>
        [ExtractionNotSupported]
        AlgorithmPropertyConversion,

        /// <summary>
        /// Specifies a LookupTableConversion
        /// </summary>
        [ExtractionNotSupported]
        LookupTableConversion,

        /// <summary>
        /// Specifies a IntegrationCommandArgument
        /// </summary>
        [ExtractionNotSupported]
        IntegrationCommandArgument,

        /// <summary>
        /// Specifies a IntegrationCommandPropertyDefinition
        /// </summary>
        [ExtractionNotSupported]
        IntegrationCommandPropertyDefinition,

        /// <summary>
        /// Specifies a AreaTemplate
        /// </summary>
        [ExtractionNotSupported]
        AreaTemplate = 219,

        /// <summary>
        /// Specifies a TimeClockEventTemplate
        /// </summary>
        [ExtractionNotSupported]
        TimeClockEventTemplate,

        /// <summary>
        /// Specifies a OccupancyTemplateSettings
        /// </summary>
        [ExtractionNotSupported]
        OccupancyTemplateSettings,

        /// <summary>
        /// Specifies a AfterHourTemplateSettings
        /// </summary>
        [ExtractionNotSupported]
        AfterHourTemplateSettings,

        /// <summary>
        /// Specifies a DaylightingTemplateSettings
        /// </summary>
        [ExtractionNotSupported]
        DaylightingTemplateSettings,

        /// <summary>
        /// Specifies a HyperionTemplateSettings
        /// </summary>
        [ExtractionNotSupported]
        HyperionTemplateSettings,

        /// <summary>
        /// Specifies a ManualControlTemplateSetting
        /// </summary>
        [ExtractionNotSupported]
        ManualControlTemplateSetting,

        /// <summary>
        /// Specifies a ShadeGroupSensorAssociation
        /// </summary>
        ShadeGroupSensorAssociation,

        /// <summary>
        /// Specifies a EmergencyLightingInterface
        /// </summary>
        [ExtractionNotSupported]
        EmergencyLightingInterface,

        /// <summary>
        /// Specifies a HyperionShadowSettings
        /// </summary>
        HyperionShadowSettings = 229,

        /// <summary>
        /// Specifies a Advanced Conditional programming model
        /// </summary>
        AdvancedConditionalProgrammingModel = 231,

        /// <summary>
        /// Specifies a Trigger
        /// </summary>
        [LoadAllObjectsSupport]
        Trigger,

        /// <summary>
        /// Specifies a conditional action
        /// </summary>
        [LoadAllObjectsSupport]
        ConditionalAction,

        /// <summary>
        /// Specifies a execute action
        /// </summary>
        [LoadAllObjectsSupport]
        ExecutionAction,

        /// <summary>
        /// Specifies a delay action
        /// </summary>
        [LoadAllObjectsSupport]
        DelayAction,

        /// <summary>
        /// Specifies a relationship
        /// </summary>
        [LoadAllObjectsSupport]
        Relationship,

        /// <summary>
        /// Specifies a condition
        /// </summary>
        [LoadAllObjectsSupport]
        Condition,

        /// <summary>
        /// Specifies a base action
        /// </summary>
        [LoadAllObjectsSupport]
        BaseAction,

        /// <summary>
        /// Specifies a base evaluation
        /// </summary>
        [LoadAllObjectsSupport]
        BaseEvaluation,

        /// <summary>
        /// Specifies a Motor switch leg Controller.
        /// </summary>
        [ExtractionNotSupported]
        MotorSwitchLegController = 230,

        /// <summary>
        /// Specifies a Range based condition
        /// </summary>
        [LoadAllObjectsSupport]
        RangeBasedCondition = 241,

        /// <summary>
        /// Specifies a SecuredAccessTemplateSetting
        /// </summary>
        [ExtractionNotSupported]
        SecuredAccessTemplateSetting,

        /// <summary>
        /// Specifies a AlertSettings
        /// </summary>
        AlertSettings = 243,

        /// <summary>
        /// Specifies a AlertConfiguration
        /// </summary>
        AlertConfiguration,

        /// <summary>
        /// Specifies a AreaAlertConfigurationAssociation
        /// </summary>
        AreaAlertConfigurationAssociation,

        /// <summary>
        /// Specifies a UserAreaAlertConfigurationAssociation
        /// </summary>
        UserAreaAlertConfigurationAssociation,

        /// <summary>
        /// Specifies a User
        /// </summary>
        [LoadAllObjectsSupport]
        User = 248,

        /// <summary>
        /// Specifies a UserAreaAssociation
        /// </summary>
        [ExtractionNotSupported]
        UserAreaAssociation,

        /// <summary>
        /// Specifies a BelridorFixture
        /// </summary>
        [ExtractionNotSupported]
        BelridorFixture = 251,

        /// <summary>
        /// Specifies a EcosystemEmbeddedFixture
        /// </summary>
        [ExtractionNotSupported]
        EcosystemEmbeddedFixture,

        /// <summary>
        /// Specifies a TimeClockVerificationSettings
        /// </summary>
        [LoadAllObjectsSupport]
        [SupportObjectActivationState]
        TimeClockVerificationSettings = 250,

        /// <summary>
        /// Specifies a EmailServerSettings
        /// </summary>
        EmailServerSettings = 253,

        /// <summary>
        /// Specifies a UserAlertConfiguration
        /// </summary>
        UserAlertConfiguration,

        /// <summary>
        /// Specifies a UserAreaAlertConfiguration
        /// </summary>
        UserAreaAlertConfiguration,

        /// <summary>
        /// Specifies a SecurityModeSequence
        /// </summary>
        SecurityModeSequence = 105,

        /// <summary>
        /// Specifies ThirdPartyHVACProperties
        /// </summary>
        [ExtractionNotSupported]
        ThirdPartyHVACProperties = 11,

        /// <summary>
        /// Specifies a RF shadow sensor connection
        /// </summary>
        [LoadAllObjectsSupport]
        RFShadowSensorConnection = 256,

        /// <summary>
        /// Specifies a RF Controller
        /// </summary>
        [ExtractionNotSupported]
        RFController = 258,

        /// <summary>
        /// Specifies a RaiseLowerProjectPreference
        /// </summary>
        RaiseLowerProjectPreference = 257,

        /// <summary>
        /// Specifies a HyperionBrigthnessSettings
        /// </summary>
        HyperionBrightnessSettings = 259,

        /// <summary>
        /// Specifies a UserMacroAssociation
        /// </summary>
        UserMacroAssociation,

        /// <summary>
        /// Specifies a SliderControlStationDevice
        /// </summary>
        [LoadAllObjectsSupport]
        SliderControlStationDevice = 261,

        /// <summary>
        /// Specifies a SliderZoneControlUI
        /// </summary>
        SliderZoneControlUI = 262,

        /// <summary>
        /// Specifies a SensorGroup
        /// </summary>
        [ExtractionNotSupported]
        SensorGroup = 263,

        /// <summary>
        /// Specifies a IgnoredWordsDict
        /// </summary>
        IgnoredWordsDict = 12,

        /// <summary>
        /// Specifies a FloorPlan
        /// </summary>
        [ExtractionNotSupported]
        FloorPlan,

        /// <summary>
        /// Specifies a FloorPlanImage
        /// </summary>
        [ExtractionNotSupported]
        FloorPlanImage,

        /// <summary>
        /// Specifies a FixtureGroup
        /// </summary>
        FixtureGroup = 268,

        /// <summary>
        /// Specifies a SceneTemplate
        /// </summary>
        SceneTemplate,

        /// <summary>
        /// Specifies a TLink
        /// </summary>
        TLink,

        /// <summary>
        /// Specifies a TLinkNode
        /// </summary>
        TLinkNode,

        /// <summary>
        /// Specifies a PowerSupplyTLink
        /// </summary>
        PowerSupplyTLink,

        /// <summary>
        /// Specifies a Version History
        /// </summary>
        [ExtractionNotSupported]
        VersionHistory,

        /// <summary>
        /// Specifies a Switch Leg Group
        /// </summary>
        [SupportObjectActivationState]
        SwitchLegGroup,

        /// <summary>
        /// Specifies a Switch Leg Group Switch Leg Association
        /// </summary>
        SwitchLegGroupSwitchLegAssociation,

        /// <summary>
        /// Specifies a Soft Sheer Zone.
        /// </summary>
        [LoadAllObjectsSupport]
        [SupportObjectActivationState]
        SoftSheerZone,

        /// <summary>
        /// Specifies PartitionWallAreaAssociation
        /// </summary>
        PartitionWallAreaAssociation,

        /// <summary>
        /// Specifies a DateList
        /// </summary>
        DateList,

        /// <summary>
        /// Specifies a GraphicalItem
        /// </summary>
        [ExtractionNotSupported]
        GraphicalItem,

        /// <summary>
        /// Specifies a DeviceTemplate
        /// </summary>
        [ExtractionNotSupported]
        DeviceTemplate,

        /// <summary>
        /// Specifies a CloudAccess.
        /// </summary>
        CloudAccess = 282,

        /// <summary>
        /// Specifies a HvacZoneAreaAssociation
        /// </summary>
        HvacZoneAreaAssociation = 281,

        /// <summary>
        /// Specifies a HVACZone
        /// </summary>
        [LoadAllObjectsSupport]
        [SupportObjectActivationState]
        HVACZone = 218,

        /// <summary>
        /// Specifies a Tombstone
        /// </summary>
        Tombstone = 16,

        /// <summary>
        /// Specifies a Object type for timeclock events association using EventSchedule.
        /// </summary>
        TimeClockEventSchedule = 283,

        /// <summary>
        /// Specifies a EventScheduleByDay.
        /// </summary>
        EventScheduleByDay,

        /// <summary>
        /// Specifies a EventScheduleByDate.
        /// </summary>
        EventScheduleByDate,

        /// <summary>
        /// Specifies a GraphicalLinkColorAssociation.
        /// </summary>
        [ExtractionNotSupported]
        GraphicalLinkColorAssociation,

        /// <summary>
        /// Specifies a SensorMode
        /// </summary>
        SensorMode,

        /// <summary>
        /// Specifies a SensorModeManager object.
        /// </summary>
        SensorModeManager,

        /// <summary>
        /// Specifies a GraphicalFloorPlan.
        /// </summary>
        [ExtractionNotSupported]
        [SupportObjectActivationState]
        GraphicalFloorPlan,

        /// <summary>
        /// Specifies a DMXControlStationDevice
        /// </summary>
        [LoadAllObjectsSupport]
        DMXControlStationDevice = 290,

        /// <summary>
        /// Specifies a DMX Channel Zone Control UI
        /// </summary>
        DMXChannelZoneControlUI = 291,
        /// <summary>
        /// Specifies a GraphicalLine
        /// </summary>
        [ExtractionNotSupported]
        GraphicalLine = 293,

        /// <summary>
        /// Specifies a GraphicalNote
        /// </summary>
        [ExtractionNotSupported]
        GraphicalNote,

        /// <summary>
        /// Specifies a LineAnnotationTemplate.
        /// </summary>
        [ExtractionNotSupported]
        LineAnnotationTemplate,

        /// <summary>
        /// Specifies a NoteAnnotationTemplate.
        /// </summary>
        [ExtractionNotSupported]
        NoteAnnotationTemplate,

        /// <summary>
        /// Specifies a LedClassicFixture
        /// </summary>
        [ExtractionNotSupported]
        LedClassicFixture = 300,

        /// <summary>
        /// Specifies a Speaker.
        /// </summary>
        Speaker,

        /// <summary>
        /// Specifies a SensorSensorConnectionAssociation
        /// </summary>
        SensorSensorConnectionAssociation,

        /// <summary>
        /// Specifies a Space Type
        /// </summary>
        SpaceType = 303,

        /// <summary>
        /// Specifies a Space Type Area Association
        /// </summary>
        SpaceTypeAreaAssociation,

        /// <summary>
        /// Specifies a QS Temperature Sensor
        /// </summary>
        [LoadAllObjectsSupport]
        QSTemperatureSensorConnection = 305,

        /// <summary>
        /// Specifies a RF Vacancy Occupancy Sensor
        /// </summary>
        [LoadAllObjectsSupport]
        OccupancyVacancySensorConnection,

        /// <summary>
        /// Specifies a Humidity Sensor connection
        /// </summary>
        [LoadAllObjectsSupport]
        HumiditySensorConnection = 307,

        /// <summary>
        /// Specifies a Humidity Sensor
        /// </summary>
        [SupportObjectActivationState]
        HumiditySensor = 308,

        /// <summary>
        /// Specifies a UserPreference
        /// </summary>
        UserPreference = 309,

        /// <summary>
        /// Specifies a UserPreferenceAssociation
        /// </summary>
        UserPreferenceAssociation,

        /// <summary>
        /// Specifies a Backlight component.
        /// </summary>
        BacklightComponent = 311,

        /// <summary>
        /// Specifies a Display component.
        /// </summary>
        DisplayComponent,

        /// <summary>
        /// Specifies a guest presence detection template
        /// </summary>
        [ExtractionNotSupported]
        GuestPresenceDetectionTemplate,

        /// <summary>
        /// Specifies persistent objects.
        /// </summary>
        PersistentObjects = 297,

        /// <summary>
        /// Specifies a LoadControlStationDevice
        /// </summary>
        [ExtractionNotSupported]
        [LoadAllObjectsSupport]
        LoadControlStationDevice = 314,

        /// <summary>
        /// Specifies a Device Switch leg.
        /// </summary>
        [ExtractionNotSupported]
        [SupportObjectActivationState]
        DeviceSwitchLeg,

        /// <summary>
        /// Specifies a Device Zone.
        /// </summary>
        [ExtractionNotSupported]
        [SupportObjectActivationState]
        [LoadAllObjectsSupport]
        DeviceZone,

        /// <summary>
        /// Specifies a HyperionIndirectBrightnessSettings
        /// </summary>
        [ExtractionNotSupported]
        HyperionIndirectBrightnessSettings = 317,
        /// <summary>
        /// Specifies a Presence detection Group
        /// </summary>
        PresenceDetectionGroup = 318,

        /// <summary>
        /// Specifies door object.
        /// </summary>
        [LoadAllObjectsSupport]
        Door = 320,

        /// <summary>
        /// Specifies a ALD Sensor
        /// </summary>
        ALDSensor = 323,

        /// <summary>
        /// Specifies a Calibration
        /// </summary>
        Calibration = 324,

        /// <summary>
        /// Specifies a OccupancySensor.
        /// </summary>
        [LoadAllObjectsSupport]
        [SupportObjectActivationState]
        OccupancySensor = 325,

        /// <summary>
        /// Specifies a HyperionHoldVisorOverrideSettings
        /// </summary>
        HyperionHoldVisorOverrideSettings = 327,

        /// <summary>
        /// Specifies a PerimeterAnnotationTemplate.
        /// </summary>
        [ExtractionNotSupported]
        PerimeterAnnotationTemplate,

        /// <summary>
        /// Specifies a Graphical perimeter.
        /// </summary>
        [ExtractionNotSupported]
        GraphicalPerimeter,

        /// <summary>
        /// Specifies a BelridorConnectBridge.
        /// </summary>
        [ExtractionNotSupported]
        BelridorConnectBridge = 336,

        /// <summary>
        /// Specifies a IntegrationCommandPropertySelectionDefinition
        /// </summary>
        [ExtractionNotSupported]
        IntegrationCommandPropertySelectionDefinition,

        /// <summary>
        /// Specifies a AreaGroup.
        /// </summary>
        [ExtractionNotSupported]
        AreaGroup,

        /// <summary>
        /// Specifies a AreaGroupAreaAssociation.
        /// </summary>
        [ExtractionNotSupported]
        AreaGroupAreaAssociation,

        /// <summary>
        /// Specifies a CloudContainer.
        /// </summary>
        [ExtractionNotSupported]
        CloudContainer,

        /// <summary>
        /// Specifies a VoiceCommandKeypad
        /// </summary>
        [ExtractionNotSupported]
        VoiceCommandKeypad,

        /// <summary>
        /// Specifies a HVACSwitchLegController
        /// </summary>
        HVACSwitchLegController = 343,

        /// <summary>
        /// Specifies a Receptacle Control Station Device
        /// </summary>
        [LoadAllObjectsSupport]
        ReceptacleControlStationDevice = 345,

        /// <summary>
        /// Specifies a DaylightingZoneControlUI.
        /// </summary>
        [ExtractionNotSupported]
        DaylightingZoneControlUI,

        /// <summary>
        /// Specifies a RFI
        /// </summary>
        [ExtractionNotSupported]
        RFI,

        /// <summary>
        /// Specifies a ContextRFIAssociation
        /// </summary>
        [ExtractionNotSupported]
        ContextRFIAssociation,

        /// <summary>
        /// Specifies a LSI LED fixture
        /// </summary>
        [ExtractionNotSupported]
        LSIFixture,

        /// <summary>
        /// Specifies a RemoteAreaDomainObject
        /// </summary>
        [ExtractionNotSupported]
        RemoteAreaDomainObjectAssociation,

        /// <summary>
        /// Specifies a SystemUser.
        /// </summary>
        SystemUser = 352,

        /// <summary>
        /// Specifies a Riser.
        /// </summary>
        [ExtractionNotSupported]
        Riser = 356,

        /// <summary>
        /// Specifies a CloudAnnotationTemplate
        /// </summary>
        [ExtractionNotSupported]
        CloudAnnotationTemplate,

        /// <summary>
        /// Specifies a Graphical Cloud
        /// </summary>
        [ExtractionNotSupported]
        GraphicalCloud,

        /// <summary>
        /// Specifies a LimeLightFixture
        /// </summary>
        LimelightFixture = 362,

        /// <summary>
        /// Specifies a Emitter sub-device
        /// </summary>
        [ExtractionNotSupported]
        Emitter,

        /// <summary>
        /// Specifies a LED Smart Lamp
        /// </summary>
        [ExtractionNotSupported]
        SmartLamp,

        /// <summary>
        /// Specifies a Emitter controller
        /// </summary>
        [ExtractionNotSupported]
        EmitterController,

        /// <summary>
        /// Specifies a PegasusLinkNode
        /// </summary>
        [LoadAllObjectsSupport]
        [SupportObjectActivationState]
        [ExtractionNotSupported]
        PegasusLinkNode = 366,

        /// <summary>
        /// Specifies a PegasusLink.
        /// </summary>
        [LoadAllObjectsSupport]
        [ExtractionNotSupported]
        PegasusLink,

        /// <summary>
        /// Specifies a GreenPHY Link
        /// </summary>
        GreenPHYLink 	= 368,

        /// <summary>
        /// Specifies a Green PHY Link Node
        /// </summary>
        GreenPhyLinkNode 	= 369,

        /// <summary>
        /// Specifies a ChromaZone
        /// </summary>
        [ExtractionNotSupported]
        [HasRuntimeDomainObject]
        [LoadAllObjectsSupport]
        [SupportObjectActivationState]
        ChromaZone = 370,

        /// <summary>
        /// Specifies an Emitter sub-device
        /// </summary>
        [ExtractionNotSupported]
        LinearSmartLamp,

        /// <summary>
        /// Specifies an Emitter sub-device
        /// </summary>
        [ExtractionNotSupported]
        CompositeEmitter,

        /// <summary>
        /// Specifies an Emitter Controller
        /// </summary>
        [ExtractionNotSupported]
        CompositeEmitterController,

        /// <summary>
        /// Specifies a SwatchTemplate
        /// </summary>
        [ExtractionNotSupported]
        ColorSwatchTemplate,

        /// <summary>
        /// Specifies a Natural Show device
        /// </summary>
        [ExtractionNotSupported]
        [LoadAllObjectsSupport]
        NaturalShow = 375,

        /// <summary>
        /// Specifies a Natural Show Step device
        /// </summary>
        [ExtractionNotSupported]
        [LoadAllObjectsSupport]
        NaturalShowStep = 376,

        /// <summary>
        /// Specifies a Natural Show Step Assignment device
        /// </summary>
        [ExtractionNotSupported]
        NaturalShowStepAssignment = 377,

        /// <summary>
        /// Specifies a Natural Show Curve Guide device
        /// </summary>
        [ExtractionNotSupported]
        [LoadAllObjectsSupport]
        NaturalShowCurveGuide = 378,

        /// <summary>
        /// Specifies a DeviceEmitterProperties
        /// </summary>
        [ExtractionNotSupported]
        DeviceEmitterProperties = 379,

        /// <summary>
        /// Specifies a NaturalLightOptimizerStage
        /// </summary>
        [LoadAllObjectsSupport]
        NaturalLightOptimizerStage = 380,

        /// <summary>
        /// Specifies a NaturalLightOptimizer
        /// </summary>
        [LoadAllObjectsSupport]
        NaturalLightOptimizer = 381,

        /// <summary>
        /// Specifies a PoE Switch device
        /// </summary>
        [ExtractionNotSupported]
        PoESwitch = 382,

        /// <summary>
        /// Specifies a PoE Port device
        /// </summary>
        [ExtractionNotSupported]
        PoEPort = 383,

        /// <summary>
        /// Specifies a Sensor Link Association
        /// </summary>
        [ExtractionNotSupported]
        SensorLinkAssociation = 384,

        /// <summary>
        /// Specifies a Power on state object.
        /// </summary>
        [ExtractionNotSupported]
        PowerOnState = 385,

        /// <summary>
        /// Specifies a BACNet properties object.
        /// </summary>
        [ExtractionNotSupported]
        BACNetProperties = 386,

        /// <summary>
        /// Specifies a Device Firmware Update Schedule object.
        /// </summary>
        [ExtractionNotSupported]
        DeviceFirmwareUpdateSchedule = 387,

        /// <summary>
        /// Specifies a WarmDimCurve
        /// </summary>
        [ExtractionNotSupported]
        WarmDimCurve = 388,

        /// <summary>
        /// Specifies a SensorSettings
        /// </summary>
        [ExtractionNotSupported]
        SensorSettings = 389,

        /// <summary>
        /// Specifies a DALI Emergency Test Schedule.
        /// </summary>
        DaliEmergencyTestSchedule = 390,

        /// <summary>
        /// Specifies a Extended NLO Programming
        /// </summary>
        [LoadAllObjectsSupport]
        NaturalLightOptimizerFadeFighterProgramming = 391,

        /// <summary>
        /// Specifies a Facade
        /// </summary>
        [LoadAllObjectsSupport]
        Facade,

        /// <summary>
        /// Specifies a ServiceAssociation
        /// </summary>
        ServiceAssociation = 393,

        /// <summary>
        /// Specifies a IntruderDeterrentIntegrator
        /// </summary>
        IntruderDeterrentIntegrator,

        /// <summary>
        /// Specifies a IntruderDeterrent
        /// </summary>
        IntruderDeterrent,

        /// <summary>
        /// Specifies a IntruderDeterrentAssignment
        /// </summary>
        IntruderDeterrentAssignment,

        /// <summary>
        /// Specifies a ZoneLayer object.
        /// </summary>
        ZoneLayer,

        /// <summary>
        /// Specifies a Kaliedo Display
        /// </summary>
        [ExtractionNotSupported]
        KaleidoDisplay = 398,

        /// <summary>
        /// Specifies a Emitter-Channel-Configuration
        /// </summary>
        [LoadAllObjectsSupport]
        EmitterChannelConfig,

        /// <summary>
        /// Specifies a Rentable Space object.
        /// </summary>
        RentableSpace,

        /// <summary>
        /// Specifies a PDGroupPDIndicatorAssociation object.
        /// </summary>
        PDGroupPDIndicatorAssociation,

        /// <summary>
        /// Specifies a rentable space programming
        /// </summary>
        RentableSpaceProgrammingCriteria,

        /// <summary>
        /// Specifies a NaturalLightOptimizerShow
        /// </summary>
        NaturalLightOptimizerShow,

        /// <summary>
        /// Specifies a CountDownTimer object.
        /// </summary>
        CountdownTimer,

        /// <summary>
        /// Specifies a RentableSpaceAreaAssociation
        /// </summary>
        RentableSpaceAreaAssociation,

        /// <summary>
        /// Specifies a Integration command event
        /// </summary>
        IntegrationCommandEvent,

        /// <summary>
        /// Specifies a StringConversionEventDataLookupTable
        /// </summary>
        StringConversionEventDataLookupTable,

        /// <summary>
        /// Specifies a Natural Light Optimizer template settings
        /// </summary>
        NaturalLightOptimizerTemplateSettings,

        /// <summary>
        /// Specifies a FanConfiguration
        /// </summary>
        FanConfiguration,

        /// <summary>
        /// Specifies a BaudRateLinkConfiguration
        /// </summary>
        BaudRateLinkConfiguration,

        /// <summary>
        /// Specifies a Cloud Coverage Manager
        /// </summary>
        CloudCoverageManager,

        /// <summary>
        /// Specifies a Cloud Coverage Bucket
        /// </summary>
        CloudCoverageBucket,

        /// <summary>
        /// Specifies a ProductConfigurationInformation
        /// </summary>
        ProductConfigurationInformation = 414,

        /// <summary>
        /// Specifies a CcoSwitchlegControllerObject
        /// </summary>
        CcoSwitchlegControllerObject = 416,

        /// <summary>
        /// Specifies a CuratedContentTemplate
        /// </summary>
        [ExtractionNotSupported]
        [LoadAllObjectsSupport]
        CuratedContentTemplate,

        /// <summary>
        /// Specifies a ZoneGroup Object.
        /// </summary>
        ZoneGroup = 418,

        /// <summary>
        /// Specifies a ContentTemplate
        /// </summary>
        [ExtractionNotSupported]
        [LoadAllObjectsSupport]
        ContentTemplate,

        /// <summary>
        /// Specifies a ContentTemplateLayer
        /// </summary>
        [ExtractionNotSupported]
        [LoadAllObjectsSupport]
        ContentTemplateLayer,

        // The four members below are named by ObjectTypeExtensionMethods (IsShade,
        // DoesSupportZoneNumberUpdate, IsPreference) but were not declared; they take numbers of
        // their own, above every other member's.

        /// <summary>
        /// Specifies a RFTimeclockShade
        /// </summary>
        [ExtractionNotSupported]
        RFTimeclockShade = 5001,

        /// <summary>
        /// Specifies a RFTimeclockShadeGroup
        /// </summary>
        [ExtractionNotSupported]
        RFTimeclockShadeGroup = 5002,

        /// <summary>
        /// Specifies a BelridorLedPreference
        /// </summary>
        [ExtractionNotSupported]
        BelridorLedPreference = 5003,

        /// <summary>
        /// Specifies a HighEndAdjustment
        /// </summary>
        [ExtractionNotSupported]
        HighEndAdjustment = 5004,

        // The members that the catalogue (036) names.
        AppearanceSelectorGroup = 65536,
        ButtonDevice = 65537,
        ButtonGroupListItem = 65538,
        EcoController = 65539,
        GenericInterface = 65540,
        HVAC = 65541,
        EcoSystem = 65542,
        SWITCHED_LED_DRIVER = 65544,
        DeviceGroup = 65545,
        DALI_DEVICE_CHASSIS = 65546,
        Component = 65547,
        ColorChangeDesignationData = 65548,
        ZoneLogicConfig = 65549,
        TABLEAU = 65550,
        SystemSettings = 65551,
        RelayLogicSwitch = 65552,
        LightingGroup = 65553,
        DEVICE_KEYPAD = 65554,
        ColorChangeStatusDisplayData = 65555,
        ButtonDeviceMapping = 65556,
        Activity = 65557,
        // The change-log types that 022's property builders and 014's data providers name.
        ButtonController,
        ZoneController,
        WeeklyEventSchedule,
        ByDateEventSchedule,
        // members named by 007, written here; numbers not in the first commit
        DimmerSwitch = 0x1001C,
        AnnotateSpriteItem = 0x10021,
        AnnotateBreakdownItem = 0x10022,
        OblaniaFaderSpriteItem = 0x10023,
        ButtonLEDSprite = 0x10024,
        DeviceSprite = 0x10025,
        OblaniaFaderSprite = 0x10026,
        SQLApplication = 5006,
        FloorDimmingZone = 0x10029,
        TridonicDaliBallast = 0x1002A,
        OnOffWithEnergyManagerWattageOutputDevice = 0x1002B,
        DimmableWithEnergyManagerWattageOutputDevice = 0x1002C,
        LampSettingsZone = 0x1002D,
        HotelRelayZone = 0x1002E,
        HotelRelayAddressableLoad = 0x1002F,
        OnOffDaliBallast = 0x10030,
        DimmableDaliBallast = 0x10031,
        AddressableLoad = 0x10032,
        HotelRelayAddressableSwitchLeg = 0x10033,
        SensorTimeClockModule = 0x10035,
        TimeClockPhotoSensorModule = 0x10036,
        GroupingDHIDevice = 0x10037,
        Zone30 = 0x10039,
        WirelessSensor = 0x1003D,
        ControlStationGang = 5013,
        VehicleOccupancySensor = 0x1003F,
        SensorBase = 0x10040,
        HorizontalShade = 5008,
        PhantomHVACSystem = 0x10044,
        NonPendantController = 0x10046,
        PendantController = 0x10047,
        OptionsStation = 0x10048,
        NonPendantSunnata = 0x10049,
        SunnataOptionsStation = 0x1004A,
        CCOController = 0x1004B,
        BaseballSensorDevice = 0x1004D,
        NonPendant_Sensor_SU = 0x1004E,
        BallastSwitchLeg = 0x1004F,
        ControlStationSunnataMask = 0x10051,
        CustomNonPendantSwitchButton = 0x10052,
        CustomPendantSwitchButton = 0x10053,
        Table_SmartLamp_AK = 0x10054,
        Vase_SmartLamp_SE = 0x10055,
        SunriseSunsetZone = 0x10056,
        OutsideLightingZone = 0x10057,
        CircadianZone = 0x10058,
        StairwellZone = 0x10059,
        DaylightSensor = 0x1005A,
        PresenceSensor = 0x1005B,
        VariableVoltageSwitchLeg = 0x1005C,
        ButtonLinkSmartLamp = 0x1005D,
        StandaloneButton = 0x10060,
        BlindControlButton = 0x10061,
        VirtualEnclosureBlindButton = 0x10062,
        Keypad = 0x10063,
        WallDevice = 0x10064,
        DIN10ButtonStation = 0x10065,
        IntegratedLampableSwitchLeg = 0x10066,
        IntegratedShadeableSwitchLeg = 0x10067,
        Photosensor = 0x10068,
        GraphicalSheet = 0x1006A,
        SwitchLegSheetAssociation = 0x1006B,
        AssignedTimeclockAssignableObject = 0x1006C,
        TouchScreenAreaInterfaceAssociation = 0x1006E,
        ConstantToneZone = 0x10073,
        OblaniaRuleLight = 0x10074,
        SensorRule = 0x10075,
        ZoneBasedShade = 0x10076,
        Room = 0x10077,
        SceneZone = 0x10078,
        Window = 0x10079,
        StandardSwitchLeg = 0x1007A,
        PulseSwitchLeg = 0x1007B,
        AreaMode = 0x1007E,
        AreaStatus = 0x1007F,
        MyRoomSensor = 0x10080,
        SplitVoltage_SwitchLeg = 0x10081,
        SmartFixture = 0x10082,
        FanFixture = 0x10083,
        ReceptacleFixture = 0x10084,
        OblaniaFixture = 0x10085,
        PeakDemandZone = 0x10086,
        FutureDimmingZone = 0x10087,
        SharedScene = 0x1008A,
        Switch = 0x1008C,
        QspSystem = 0x1008E,
        Andrea = 0x1008F,
        AreaTemplateCollection = 0x10094,
        Floor = 0x1009A,
        Station = 0x1009B,
        CONTACTOR = 0x1009E,
        Accessories = 0x1009F,
        ProcShade = 0x100A0,
        CompositeActivityShade = 0x100A1,
        RemoteUnit = 0x100A2,
        RepeaterUnit = 0x100A3,
        ZoneObisolete = 0x100A5,
        NonDimmingZone = 0x100A6,
        NonDimmingSensorSystem = 0x100A7,
        VirtualSwitch = 0x100A8,
        NonMotorizedZone = 0x100A9,
        DeviceType = 0x100AA,
        Level = 0x100AB,
        FloorPlanBuilder = 0x100AD,
        FloorPlanBuilderProject = 0x100AE,
        Hyperion = 0x100AF,
        TouchSensorSettingZoneV2 = 0x100B0,
        WirelessProcessor = 0x100B1,
        DALH = 0x100B3,
        DALI = 0x100B4,
        GRX = 0x100B5,
        HWRMS = 0x100B6,
        ROUVR = 0x100B7,
        V2Phantom = 0x100B8,
        AircraftInfo = 0x100B9,
        AreaCollection = 0x100BA,
        AssimilatedDplState = 0x100BB,
        BiologicalDaylightSchedule = 0x100BC,
        BiologicalDaylightZone = 0x100BD,
        BroadcastDestination = 0x100BE,
        Camera = 0x100BF,
        CameraStream = 0x100C0,
        CasetaDimmingSwitch = 0x100C1,
        CasetaDimmingSwitchTemplate = 0x100C2,
        CasetaFanControl = 0x100C3,
        CasetaFanControlTemplate = 0x100C4,
        CasetaMultiScene = 0x100C5,
        DynamicObject = 0x100C6,
        DynamicObjectTemplate = 0x100C7,
        Template = 0x100C8,
        Group = 0x100C9,
        IDLight = 0x100CA,
        IRMap = 0x100CB,
        Pathway = 0x100CC,
        PathwayCollection = 0x100CD,
        AdvancedShadePathwayConfiguration = 0x100CE,
        DwellPathwayConfiguration = 0x100CF,
        Phone = 0x100D0,
        PHO = 0x100D1,
        Phantom = 0x100D2,
        PlannerState = 0x100D3,
        Program = 0x100D4,
        RuleBasedEngineEntity = 0x100D5,
        Action = 0x100D6,
        Dimmer = 0x100D7,
        DynamicKeypad = 0x100D8,
        BelridorConnectAccessory = 0x100DB,
        GraphicalObject = 0x100DC,
        TorlanorBridge = 0x100DE,
        AreaModeProgrammingModel = 0x100E2,
        DeviceStation = 0x100E4,
        RepeaterControlStation = 0x100E5,
        AreacontrollerRoomcontroller = 0x100E6,
        LightingFixtureShowcase = 0x100E7,
        CCO = 0x100E8,
        DryContactInput = 0x100E9,
        ProgrammableAnalogInput = 0x100EA,
        SmartIrSensor = 0x100EB,
        UniqueBACNetSystem = 0x100EC,
        ElectronicLowVoltageTransformerController = 0x100ED,
        AdvancedToggleConfiguration = 0x100EE,
        GPDGroup = 5005,
        TimeclockSchedule = 0x100F0,
        GraphicalSmartLamp = 0x100F1,
        RepeaterBridge = 0x100F5,
        ContactClosureZone = 0x100F7,
        DLWZone = 0x100F8,
        DSNAPZone = 0x100F9,
        LoadGroup = 0x100FA,
        WBLoadGroup = 0x100FB,
        VirtualDALIZone = 0x100FC,
        UnknownObject = 0x100FD,
        AreaObject = 0x100FE,
        SwitchedShade = 0x10103,
        LogicalGroup = 0x10104,
        ShadeEnclosureDevice = 0x10107,
        Panel = 0x10108,
        EnclosureProcessor = 0x1010A,
        ObjectTypeEnd = 0x1010B,
        PureAreaSensor = 0x1010D,
        RepeaterSceneController = 0x1010E,
        RadioPowr = 0x1010F,
        FourFiveSix = 0x10110,
        C16AT = 0x10111,
        FFSwitch100 = 0x10112,
        Load = 0x10113,
        DaylightingSensor = 0x10114,
        EmitterLoadGroup = 0x10115,
        DomainDevice = 0x10116,
        MicroSBasic = 0x10118,
        ColorGroup = 0x10119,
        InternalSensor = 0x1011C,
        Touchscreen = 0x1011D,
        QSSliderControlStationDevice = 0x1011E,
        ZonableZone = 0x1011F,
        CasetaSensor = 0x10120,
        MotionSensor = 0x10121,
        QSX = 0x10122,
        SmartLoad = 0x10123,
        PinAuthenticatedControlSystem = 0x10124,
        Region = 0x10125,
        SimpleAWOValcassassPedestal = 0x10126,
        SimpleDoubleSidedSV2_1_3_Ped = 0x10127,
        GFSNetworkSimplePowerButtonsOnly = 0x10128,
        AreaScene = 0x1012A,
        AreaShadeGroup = 0x1012B,
        OccupancyProgram = 0x1012C,
        GlobalSequence = 0x1012D,
        LightingObjectPreset = 0x1012E,
        Versa = 0x1012F,
        Container = 0x10130,
        RFRepeaterSystem = 0x10131,
        SwitchLegGroupLSAssociation = 0x10132,
        Remote = 0x10134,
        RFGateway = 0x10135,
        UserDetail = 0x10138,
        Design = 0x10139,
        ConditionId = 0x1013A,
        RoomDevice = 0x1013B,
        RegionScene = 0x1013C,
        ServicesArea = 0x1013D,
        SeeTouchUIControlStationDevice = 0x1013E,
        NonIntegratedControlStationDevice = 0x1013F,
        KeypadControlStationDevice = 0x10140,
        ExteriorSensor = 0x10142,
        IRKeypadDevice = 0x10143,
        KeypadInterface = 0x10144,
        PalladiomKeypadDevice = 0x10145,
        SentivaKeypadDevice = 0x10146,
        TouchscreenKeypadDevice = 0x10147,
        MainRepeaterDevice = 0x10148,
        OccupancyVacancySensorDevice = 0x10149,
        MotionSensorDevice = 0x1014A,
        LightLevelSensorDevice = 0x1014B,
        ThirdPartyHVAC = 0x1014C,
        TLinkSegment = 0x1014D,
        TLinkSegmentNode = 0x1014E,
        TLinkTerminator = 0x1014F,
        GraphicalArea = 0x10151,
        SmartLampBase = 0x10155,
        SmartLampController = 0x10156,
        NLOShow = 0x10158,
        MainRepeater = 0x1015A,
        PowerSupply = 0x1015B,
        IPInterface = 0x1015C,
        Router = 0x1015D,
        ActivityLevelDetector = 0x1015E,
        BACnetProp = 0x1015F,
        ProgrammingModel_IO = 0x10161,
        ProgrammingModel_QSExtension = 0x10162,
        MethodConnection = 0x10163,
        VariableLinkingSensorVariable = 0x10164,
        AreaModeButtonLink = 0x10165,
        TimeClockModeAssociation = 0x10166,
        DomainMode = 0x10167,
        DomainModeButtonLink = 0x10168,
        ProgrammingState = 0x10169,
        IfGroup = 0x1016A,
        DefaultActionState = 0x1016B,
        TemplateLed = 0x1016C,
        TemplateKeypadButton = 0x1016D,
        ShortFormMapNodeAddress = 0x1016E,
        ProgrammingModel_BPP = 0x1016F,
        TemplateSwitchLegController = 0x10170,
        PinConnection = 0x10171,
        PinVariableConnection = 0x10172,
        PinMethodConnection = 0x10173,
        PinPropertyConnection = 0x10174,
        IntLocation = 0x10175,
        AnalogInputConnection = 0x10176,
        AnalogOutputConnection = 0x10177,
        QsKeypadLedConnection = 0x10178,
        IrLedConnection = 0x10179,
        SLSPMLigntingZone = 0x1017A,
        SLSPMSceneZone = 0x1017B,
        SLSPMShadeZone = 0x1017C,
        SequenceStepExecutorProcessor = 0x1017D,
        Pico = 0x1017E,
        RemotePico = 0x1017F,
        SpaceVariableDevice = 0x10180,
        TemplatePico = 0x10181,
        TemplateRemotePico = 0x10182,
        TemplateSpaceVariableDevice = 0x10183,
        TLinkTester = 0x10184,
        DeprecatedFixture = 0x10185,
        DeprecatedFixture_DimmableDriver = 0x10186,
        DimmableDriver = 0x10187,
        ColorPreference = 0x10188,
        Scheme = 0x10189,
        LoadedFixture = 0x1018A,
        EmitterChannel = 0x1018B,
        DeprecatedZone = 0x1018C,
        ChannelGroup = 0x1018D,
        LEDEmitter = 0x1018E,
        LoadedEmitter = 0x1018F,
        DeprecatedFixtureProgramming = 0x10190,
        DeprecatedZoneProgramming = 0x10191,
        EmitterZone = 0x10192,
        HyperionOverrideSettings = 0x10193,
        HyperionAreaOverrideSettings = 0x10194,
        HyperionShadeGroupOverrideSettings = 0x10195,
        HyperionFacadeOverrideSettings = 0x10196,
        ZoneAction = 0x10197,
        SceneAction = 0x10198,
        VariableAction = 0x10199,
        Rule = 0x1019A,
        TimeEvaluation = 0x1019B,
        VariableEvaluation = 0x1019C,
        StateEvaluation = 0x1019D,
        EnergyManagerSensor = 0x1019E,
        MessageChannel = 0x101A0,
        ProcessorRelay = 0x101A1,
        Controller = 0x101A2,
        EngraveAsRadioButtonSelectorShape = 0x101A6,
        ButtonSelectorShape = 0x101A7,
        TextTopLeftShape = 0x101A8,
        CrestronLighting = 0x101AA,
        SpectrSerenaUltraWaveShade = 0x101AB,
        UltraWaveShadeSwitchLeg = 5010,
        SpectrUnthemedUltraWaveShade = 0x101AD,
        ShadeSelectUltraWaveShadeRoller = 0x101AE,
        UltraWaveRollerShadeSwitchLeg = 5011,
        ShingleThermostatElement = 0x101B3,
        DishwasherZone = 0x101B4,
        LinearLamp = 0x101B5,
        PlugInLoad = 0x101B7,
        OblaniaCondition = 0x101B8,
        FanZone = 0x101B9,
        TaskTuningZone = 0x101BA,
        ColorTunableLightingZone = 0x101BB,
        SequenceOfActions = 0x101BD,
        Evaluation = 0x101BE,
        TimePeriod = 0x101BF,
        Occupancy = 0x101C0,
        CCI = 0x101C1,
        LightingArea = 0x101C2,
        SpotfireLightingZone = 0x101C3,
        Sequences = 0x101C4,
        SecurityMode = 0x101C5,
        Device = 0x101C6,
        UserDefinedTrigger = 0x101C7,
        DimmingZone = 0x101C9,
        NonPulseShadeZone = 0x101CA,
        RevilaShadeZone = 0x101CB,
        PulseShadeSwitchLeg = 0x101CD,
        EnclosurePhotosensor = 0x101CE,
        EnclosureOccupancySensor = 0x101CF,
        EnclosureHangingWOComm = 0x101D0,
        EnclosureInternalScene = 0x101D1,
        PresetRotaryController = 0x101D2,
        UserAccountRole = 0x101D4,
        ExportForRecoveryInformation = 0x101D5,
        DMXInputDevice = 0x101D6,
        GraphicalControlStation = 0x101D7,
        ContactClosureOutput = 0x101D8,
        PalladiomThermostat = 0x101D9,
        KeypadTouchscreenUI = 0x101DA,
        VCRXControlStationDevice = 0x101DB,
        KLCGEOOccupancySensorConnection = 0x101DC,
        WiredSensorConnection = 0x101DD,
        WirelessSensorConnection = 0x101DE,
        SelectableTemperatureFanSpeedSensor3 = 0x101E2,
        SelectableTemperatureFanSpeedSensor5 = 0x101E3,
        CcoRetractiveZoneControlUi = 0x101E4,
        CePhaseSelectableZoneControlUi = 0x101E5,
        TextBallastColorMixingSplitConnection = 0x101E6,
        DDCIntegralOccController = 0x101E7,
        DDCIntegralLightController = 0x101E8,
        MonitoringMaxConnection = 0x101E9,
        OglDaliBallastConnection = 0x101EA,
        GalleryLedHdConnection = 0x101EB,
        GalleryLedHdCcxConnection = 0x101EC,
        GalleryLedHdEtbConnection = 0x101ED,
        MaestroKeypad = 0x101EF,
        SeeTouchKeypad = 0x101F0,
        HomeWorksQSKeypad = 0x101F1,
        OblaniaKeypad = 0x101F2,
        CommunicationsMasterDevice = 0x101F4,
        SYSTEM_VARIABLE = 0x101F5,
        BelridorGulliverSettings = 0x101F7,
        ProjectFolder = 0x101F8,
        InformationPage = 0x101F9,
        SoundEventDayConditionAssociation = 0x101FA,
        SoundEvent = 0x101FB,
        HandleableProgrammingModelWithKeypadButtons = 0x101FC,
        HandleableProgrammingModelWithButtonSensorIOExpander = 0x101FD,
        KeypadDevice = 0x10201,
        PhantomButton = 0x10203,
        DeviceCategory = 0x10204,
        GraphicalItemCategory = 0x10205,
        HyperionOverrideCategory = 0x10206,
        Area_MultiSuite_RoomTemplate_ForInteractionCache = 0x10207,
        Area_MultiSuite_RoomTemplate = 0x10208,
        EmitterOutput = 0x10209,
        Mesh = 0x1020A,
        TemplateEmitterChannelConfigurationProperties = 0x1020B,
        SwitchLegAdvancedConfigurationProperties = 0x1020C,
        EmitterChannelConfigurationProperties = 0x1020D,
        AreaOverrideParamater = 0x1020E,
        DomainModeOverrideParameter = 0x1020F,
        TimeClockModeOverrideParameter = 0x10210,
        OccupiedActionModel = 0x10211,
        ModeAssignment = 0x10212,
        OverrideParameter = 0x10213,
        LelmProcessor = 0x10214,
        LelmDimmerCoupling = 0x10215,
        LelmSwitchGroup = 0x10216,
        LelmSwitchLeg = 0x10217,
        UnknownDomainObject = 0x10218,
        SystemDatePreferences = 0x10219,
        Area_MultiSuite = 0x1021A,
        VirtualDimmer = 0x1021B,
        FacesPlateSwitchInterface = 0x1021C,
        ButtonLED = 0x1021D,
        AutoBACnetObject = 0x1021E,
        EmbeddedSensor = 0x1021F,
        EmbeddedGreenSenseSensor = 0x10220,
        ColorChangeDeltaProgrammingModel = 0x10221,
        NaturalLightOptimizerComponentProgrammingModel = 0x10222,
        AdvancedShadeZoneProgrammingModel = 0x10223,
        NaturalLightOptimizerProgrammingModel = 0x10224,
        ConditionalStateProgrammingModel = 0x10225,
        CBUS3PartyDevice = 0x1022A,
        BelridorFeedback = 0x1022B,
        ProjectInformation = 0x1022C,
        MultiPhaseControl = 0x1022D,
        SpecialEffectBehavior = 0x1022E,
        Linkage = 0x1022F,
        DeviceEntity = 0x10230,
        SubScene = 0x10231,
        NetworkDevice = 0x10232,
        LightWizardTemplate = 0x10233,
        LinkingDevice = 0x10234,
        CarrierPlate = 0x10235,
        VacationDomainMode = 0x10237,
        BypassDomainMode = 0x10238,
        ShadeSequence = 0x10239,
        SwitchProgrammingModel = 0x1023B,
        XlcProgrammingModel = 0x1023C,
        FacadeProgrammingModel = 0x1023D,
        LevelProgrammingModel = 0x1023E,
        OdControlPanelProgrammingModel = 0x1023F,
        KeypadProgrammingModel = 0x10240,
        FacadeSensorProgrammingModel = 0x10241,
        EmergencySwitchLegController = 0x10247,
        TypeLightExtensionSystem = 0x10249,
        TypeKeypadSystem = 0x1024A,
        TypeLogicalZone = 0x1024C,
        TypeXMODMaster = 0x1024D,
        TypeAreaScene = 0x1024E,
        TypeXMODComponent = 0x1024F,
        TypeKeypad = 0x10250,
        TypeDeviceDimmer = 0x10251,
        TypeXSWGroup = 0x10252,
        BallastZone = 0x10253,
        PoweSupplyOutputZncZone = 0x10254,
        ClcOutputZone = 0x10255,
        IOBoxOutput = 0x10256,
        RemoteSwitchLegController2 = 0x10257,
        PoweSupplyOutputZncSwitchLeg = 0x10258,
        ClcOutputSwitchLeg = 0x10259,
        MultipleSwitchLegController = 0x1025A,
        ContextSensitiveSensorConnection = 0x1025B,
        DaylightSensorConnection = 0x1025C,
        OccupancySensorConnection = 0x1025D,
        OccupancySensorConnection2 = 0x1025E,
        ContextSensitiveSensorConnection2 = 0x1025F,
        DaylightSensorConnection2 = 0x10260,
        TemperatureSensorConnection = 0x10261,
        Pegasus1WayRFLink = 0x10262,
        InfraredSignalLight = 0x10263,
        BelridorCountSensor = 0x10264,
        RFKeypadSensor = 0x10265,
        LocalPcAssociatedDevice = 0x1026A,
        SystemController = 0x1026C,
        CollectorModule = 0x1026D,
        CommunicationAddress = 0x1026E,
        InboundAddress = 0x1026F,
        ClearConnectTypeXLink = 0x10270,
        PhantomButtons = 0x10271,
        BACnetPhantomButtons = 0x10272,
        PCOCsPhantomButtons = 0x10273,
        PresetBasedFanController = 0x10274,
        MultiClassNTZone = 0x10275,
        Motor17Zone = 0x10276,
        ElevatedFloorZone = 0x10277,
        LogicCapabilityTunableWhiteZone = 0x10278,
        CircadianColorTuningZone = 0x10279,
        LumaFlex2ZONE = 0x1027A,
        ShadeCouplerZone = 0x1027B,
        QuickAccessPanelButton = 0x1027C,
        SpaceOccupancySensor = 0x1027D,
        WLPhantomOccupancySensor = 0x1027E,
        GraphicalSheetBase = 0x1027F,
        VirtualSwitchLeg = 0x10280,
        AreaAssignStandaloneSwitchLeg = 0x10281,
        EcosystemDriverVirtualSwitchLeg = 0x10282,
        LEAPLinkNode = 0x10283,
        DeviceSwitchLegBusiness = 0x10284,
        EndDevicesDeviceSwitchLeg = 0x10285,
        AreaAssignStandaloneSwitchLegController = 0x10286,
        EcoSystemController = 0x10287,
        BiDirectionalElv = 0x10288,
        AreaAssignStandaloneIntegratedSwitch = 0x10289,
        LEAPZoneControlUI = 0x1028A,
        BACnetZoneControlUI = 0x1028B,
        EndDevicesZoneControlUI = 0x1028C,
        SensorConnectionBusiness = 0x1028D,
        SensorConnectionEnclosureDevice = 0x1028E,
        SensorConnectionControlStationDevice = 0x1028F,
        ContactClosureInputBusiness = 0x10291,
        LEAPSensorConnection = 0x10292,
        EndDevicesSensorConnection = 0x10293,
        TLCIHConnectionMap = 0x10294,
        TLCCTConnectionMap = 0x10295,
        TLLegacyDimmingConnectionMap = 0x10296,
        DeviceGroupUserInterface = 0x10297,
        PowLinCableDevice = 0x10298,
        GraphicalEnclosure = 0x1029A,
        DesktopServerPort = 0x1029B,
        DataRouterSensorConnection = 0x1029C,
        METHERM4O = 0x1029D,
        SlabSensor = 0x1029E,
        ENSTemplate = 0x1029F,
        LDPlusGraphicalSheet = 0x102A0,
        ContactClosureInputDevice = 0x102A1,
        TimeClockKeypad = 0x102A2,
        MTPXControlStationDevice = 0x102A3,
        VISORControlStationDevice = 0x102A4,
        ContactClosureOutputSensorConnection = 0x102A5,
        EvaluationBase = 0x102A6,
        BacnetShadeSwitchLeg = 0x102A8,
        BelridorCloudShadeSwitchLeg = 0x102A9,
        PersonalizationButton = 0x102AB,
        PersonalizationGang = 0x102AC,
        PersonalizationDevice = 0x102AD,
        LegacyLinkNode = 0x102AE,
        OtherInputZone = 0x102AF,
        CpeLed = 0x102B0,
        ColorableRa3Zone = 0x102B1,
        ColorableHomeWorksQSZone = 0x102B2,
        ColorableRa2Zone = 0x102B3,
        MicroDetectorRelayZone = 0x102B4,
        TimeClockRelayZone = 0x102B5,
        OccupancyDevice = 0x102B6,
        ProjectFixture = 0x102B7,
        ProjectLedFixture = 0x102B8,
        StairwellFixture = 0x102B9,
        DIRECTIONALLED_FIXTURE = 0x102BA,
        BELRIDOR_LIMELIGHT_FIXTURE = 0x102BB,
        SampleLight = 0x102BC,
        Count = 0x102BD,
        BelridorShadeFixture = 0x102C0,
        BelridorKoMaxxlFixture = 0x102C1,
        Root = 0x102C2,
        LumaWatt = 0x102C3,
        CreeStyle = 0x102C4,
        LineLink = 0x102C5,
        ConsolidatedZone = 0x102C7,
        LightingZone = 0x102C8,
        EmergencyBallastZone = 0x102C9,
        HotelLinLiteDualRelayZone = 0x102CA,
        HotelLedZone = 0x102CB,
        FluorescentLampZone = 0x102CC,
        LEDZone = 0x102CD,
        SecondaryZone = 0x102CE,
        GraphicalFixtureAssignment = 0x102CF,
        ReceptacleDevice = 0x102D0,
        LigthIQIntegratedFixture = 0x102D1,
        PoEIntegratedFixture = 0x102D2,
        SingleColorFixture = 0x102D3,
        BiColorFixture = 0x102D4,
        ColorMixingFixture = 0x102D5,
        NonDimmableFixture = 0x102D6,
        MyRoomOnOffFixture = 0x102D7,
        TwoWireFixture = 0x102D8,
        FiveWireFixture = 0x102D9,
        FIXTURE_ROLLER_SHADE = 0x102DA,
        FIXTURE_CELLULAR_SHADE = 0x102DB,
        FIXTURE_LED = 0x102DC,
        FIXTURE_BEEBOP = 0x102DD,
        FIXTURE_EMBEDDED = 0x102DE,
        FIXTURE_LED_CLASSIC = 0x102DF,
        FIXTURE_SPS = 0x102E0,
        FIXTURE_LIMELIGHT = 0x102E1,
        None = 5016,
        KeypadOccupant = 0x102E7,
        WallStationSensor = 0x102E8,
        Connection = 0x102EA,
        Line = 5014,
        GraphicalSensor = 0x102EC,
        DOT_Area = 0x102ED,
        GraphicalSwitchLeg = 0x102F0,
        GraphicalTLinkNode = 0x102F1,
        TiltAction = 0x102F2,
        Command = 0x102F3,
        DeviceCommandMapping = 0x102F4,
        DisplayParameterSet = 0x102F5,
        DisplayPanel = 0x102F6,
        DisplayTemplate = 0x102F7,
        Bank = 0x102F8,
        DisplayBitmapPlacement = 0x102F9,
        ButtonMapping = 0x102FA,
        NetworkZone = 0x102FB,
        Message = 0x102FC,
        Clip = 0x102FD,
        VisualEventZoneMapper = 0x102FE,
        VisualEventZoneMap = 0x102FF,
        VisualDisplay = 0x10300,
        VisualDevice = 0x10301,
        HvacZoneMapper = 0x10302,
        HvacInterface = 0x10303,
        DisplayInterface = 0x10304,
        HVACMultipleModeZone = 0x10305,
        MessageButton = 0x10308,
        IRSensorConnection = 0x10309,
        IntegrationCustomCommand = 0x1030A,
        PhantomButtonDevice = 0x1030C,
        DryContactClosureDevice = 0x1030D,
        FCIntegrationDevice = 0x1030E,
        RetrofitSeeTouchMourningControlStationDevice = 0x1030F,
        RetrofitSeeTouchControlStationDevice = 0x10310,
        ScenePtProgrammingModel = 0x10314,
        ArchitraveKeypad = 0x10315,
        KeypadLayeredFaceplate = 0x10316,
        ImpliedKeypadDevice = 0x10319,
        TenSeriesControlStationDevice = 0x1031A,
        TenSeriesGFControlStationDevice = 0x1031B,
        TenSeriesDimmingControllerWithLIPControlStationDevice = 0x1031C,
        TemplateDevice = 0x1031D,
        RFKeypad = 0x1031E,
        BusKeypad = 0x10320,
        NumericKeypadDevice = 0x10321,
        DaliKeypad = 0x10322,
        WindowControl = 0x10323,
        EncoreControlStationDevice2 = 0x10324,
        SunnataControlStationDevice = 0x10325,
        SunnataControlStationDevice2 = 0x10326,
        PalladiomControlStationDevice = 0x10327,
        RemotePowerSupply = 0x10329,
        ObjectTLink = 0x1032A,
        LinkNodeForRF = 0x1032D,
        KeypadLinkDevice = 0x1032E,
        RFLinkNodeDevice = 0x1032F,
        ScentAirDevice = 0x10330,
        VingModuleLinkNode = 0x10331,
        GenericFixture = 0x10332,
        ZoneTypeSpace = 0x10334,
        DomainListType = 0x10337,
        DeviceGroupType = 0x10338,
        DeviceGroupListType = 0x10339,
        DaliEmergencyDeviceType = 0x1033A,
        DaliEmergencyControllerType = 0x1033B,
        LocationListType = 0x1033C,
        ProjectSettingsType = 0x1033D,
        SystemProcessorType = 0x1033F,
        SystemLocationType = 0x10340,
        SystemProcessorListType = 0x10341,
        Dummy = 0x10343,
        UnitInstallGroup = 0x10344,
        UnitInstallGroupBus = 0x10345,
        UnitInstallGroupBusLineSink = 0x10346,
        UnitInstallGroupBusLineSource = 0x10347,
        RiverBed = 0x10348,
        RiverBedBus = 0x10349,
        RiverBedBusLineSink = 0x1034A,
        RiverBedBusLineSource = 0x1034B,
        VirtualBssBinding = 0x1034C,
        SystemGroup = 0x1034D,
        HvacLoadGroup = 0x1034E,
        ClimateZoneSensor = 0x1034F,
        RoutingTable = 0x10350,
        AppliedRouting = 0x10351,
        AreaClimateZoneRelationship = 0x10352,
        RoomSchedule = 0x10353,
        ProcessorToProcessorTransactionALink = 0x10354,
        ProcessorToProcessorTransactionBLink = 0x10355,
        CCOLink = 0x10356,
        AssociationHead = 0x10357,
        AssociationTail = 0x10358,
        PowerSensorAssignment = 0x10359,
        IRReceptionPortAssignment = 0x1035A,
        PowerSensorLink = 0x1035B,
        PowerSensorOverrideSetting = 0x1035C,
        ExcludedSensorGroupLink = 0x1035D,
        VersaverLightingRestrictionLink = 0x1035E,
        GroupLinkAreaSceneControl = 0x1035F,
        GroupLinkUserGroup = 0x10360,
        ConditionalLink = 0x10361,
        ConditionalLinkAndOr = 0x10362,
        ConditionalLinkAndOrSource = 0x10363,
        ConditionalLinkAssociation = 0x10364,
        IRLink = 0x10365,
        IRLevelAdjustmentLink = 0x10366,
        IRRxSensorDataLink = 0x10367,
        IRSensorControlDataLink = 0x10368,
        IRSensorInputLink = 0x10369,
        IRSceneActionLink = 0x1036A,
        PhantomButtonPressLink = 0x1036B,
        TriggerLink = 0x1036C,
        TriggerLinkAndOr = 0x1036D,
        TriggerLinkAndOrSource = 0x1036E,
        TriggerLinkAssociation = 0x1036F,
        AreaSceneControl = 0x10370,
        StationSceneControl = 0x10371,
        SivoiaQsWirelessKeypad = 0x10372,
        FlexOutputDevice = 0x10373,
        LegacyHvacDevice = 0x10374,
        ShadeGrade = 0x10375,
        RadioProKeypad = 0x10376,
        ColorTuningIntensitySceneControl = 0x10377,
        AreaColorTuningIntensitySceneControl = 0x10378,
        StationColorTuningIntensitySceneControl = 0x10379,
        HvacZoneController = 0x1037A,
        GroupedBlind = 0x1037B,
        WirelessBiasSourceGroup = 0x1037C,
        DigitalSignalDevice = 0x1037D,
        HvacOutdoorUnit = 0x1037E,
        WindowWall = 0x1037F,
        SystemControllerGroup = 0x10380,
        SivoiaQsWirelessShadeController = 0x10381,
        SivoiaQsWirelessTeleShadeController = 0x10382,
        SivoiaQsWirelessWallMountedShadeController = 0x10383,
        SivoiaQsWirelessHvacDisplayController = 0x10384,
        GroupedFan = 0x10385,
        WrappedOctoDaliBallast = 0x10386,
        WrappedVectrBallast = 0x10387,
        FanController = 0x10388,
        DmxDmcSceneControl = 0x10389,
        AreaDmxDmcSceneControl = 0x1038A,
        StationDmxDmcSceneControl = 0x1038B,
        QuantumProcessor = 0x1038C,
        RoomAndRoomGroupCalendarEventEntry = 0x1038D,
        UpDownLinkAssociation = 0x1038E,
        HvacDevice = 0x1038F,
        HvacPackagedAhu = 0x10390,
        ExponentialScalingTable = 0x10391,
        ReductionConversionTable = 0x10392,
        RoutingSpecialZoneMap = 0x10393,
        MappedScene = 0x10394,
        VirtualBssBindingLink = 0x10395,
        PowerLightingSettingLink = 0x10396,
        OccupiedHvacConditioningTargetsLink = 0x10397,
        UnoccupiedHvacConditioningTargetsLink = 0x10398,
        DaylightLevelLink = 0x10399,
        ConditionalProgrammingModelConditionLink = 0x1039A,
        StageActionLink = 0x1039B,
        ConditionalProgrammingModelStage = 0x1039C,
        ConditionalProgrammingModel = 0x1039D,
        SecurityModeProgrammingModel = 0x1039E,
        SecurityProgrammingModelSwitchLink = 0x1039F,
        EntityProgrammingDataSourceLink = 0x103A0,
        EntityProgrammingDataSource = 0x103A1,
        ShadeToggleButtonProgrammingModel = 0x103A2,
        ResidentialThermostatProgrammingModel = 0x103A3,
        DaliLumosDevice = 0x103A4,
        DaliGroup = 0x103A5,
        WirelessWorkstationSettingProfileLink = 0x103A6,
        DaliEmergencyInvertedRelayInverterOctoDaliBallastConfiguration = 0x103A7,
        DaliFixture = 0x103A8,
        ConfigurableShadeDrive = 0x103A9,
        ConfigurableShadeWindow = 0x103AA,
        PresetControl = 0x103AB,
        PresetControlSetting = 0x103AC,
        SmartBridgePro = 0x103AD,
        ProjectPreferenceOverrideSetting = 0x103AE,
        ProjectPreferenceOverrideSettingLink = 0x103AF,
        LegacyDelayDevice = 0x103B0,
        LightsensorTargets = 0x103B1,
        LayeredLoadGroup = 0x103B2,
        LampDevice = 0x103B3,
        ProjectPreferenceLogicalAreaOverrideLink = 0x103B4,
        ProjectPreferenceLogicalArea = 0x103B5,
        ProjectPreferenceLogicalAreaOverrideSetting = 0x103B6,
        CustomSiletLink = 0x103B7,
        HardenedButton = 0x103B8,
        VectraButton = 0x103B9,
        ER1Device = 0x103BA,
        DimmingLoadDevice = 0x103BB,
        VoltageTriggeredRelayDevice = 0x103BC,
        FF1FanDevice = 0x103BD,
        Repeater = 0x103BE,
        PicoCCIDevice = 0x103BF,
        WirelessSignalStrengthTestSetting = 0x103C0,
        WirelessSignalStrengthTestMap = 0x103C1,
        WirelessSignalStrengthTestMapLink = 0x103C2,
        RoomScheduleTemplateLink = 0x103C3,
        SensorGroupSensorLink = 0x103C4,
        MailBox = 0x103C5,
        PassiveInfraRedSensor = 0x103C6,
        DailyScheduleTemplateTimeClockEntryLink = 0x103C7,
        DailyScheduleTemplateCategoryTimeClockEntry = 0x103C8,
        DailyScheduleTemplateTimeClockEntry = 0x103C9,
        DailyScheduleTemplateTimeClockEntryEntryPointManualOverride = 0x103CA,
        DailyScheduleTemplateTimeClockEntryTimeClockEntryType = 0x103CB,
        DailyScheduleTemplateTimeClockEntryVacationModeTimeClock = 0x103CC,
        DaliHistoryLoadController = 0x103CD,
        EntityTransactionLink = 0x103CE,
        GenericTransportDevice = 0x103CF,
        DaliDeviceUnitController = 0x103D0,
        SerialDriverDeviceCommand = 0x103D1,
        EmbeddedSerialDriverDevice = 0x103D2,
        DailyScheduleTemplate = 0x103D3,
        ChaseDevice = 0x103D4,
        RoomEntityTransactionLink = 0x103D5,
        NeutralCrossDevice = 0x103D6,
        GracePeriod = 0x103D7,
        ProjectPreferenceLoggingContactLink = 0x103D8,
        VacationModeTimeClocks = 0x103D9,
        CableBroadcastAlert = 0x103DA,
        CablePowerAllocationAlert = 0x103DB,
        RadioRa3ShadeDevice = 0x103DC,
        DaliLighting = 0x103DD,
        IRSensorVectorLink = 0x103DE,
        RoomScheduleTemplateTimeClockEntryLink = 0x103DF,
        RoomScheduleTemplateCategoryTimeClockEntry = 0x103E0,
        RoomScheduleTemplateTimeClockEntry = 0x103E1,
        RoomScheduleTemplateTimeClockEntryEntryPointManualOverride = 0x103E2,
        RoomScheduleTemplateTimeClockEntryTimeClockEntryType = 0x103E3,
        RoomScheduleTemplateTimeClockEntryVacationModeTimeClock = 0x103E4,
        BridgeKeypadScene = 0x103E5,
        PoeCamera = 0x103E6,
        CircuitBreaker = 0x103E7,
        SceneEnabledStatusLink = 0x103E8,
        StairwayLampDevice = 0x103E9,
        PowCameraBowieArea = 0x103EA,
        AreaScheduleTemplateLink = 0x103EB,
        AreaSchedule = 0x103EC,
        AreaScheduleTemplateLinkCategoryTimeClockEntry = 0x103ED,
        AreaScheduleTemplateLinkTimeClockEntry = 0x103EE,
        AreaScheduleTemplateTimeClockEntryVacationModeTimeClock = 0x103EF,
        AreaScheduleTemplateTimeClockEntryEntryPointManualOverride = 0x103F0,
        AreaScheduleTemplateTimeClockEntryTimeClockEntryType = 0x103F1,
        PassiveInfraRedSensorEnergySavingsOverrideModeLink = 0x103F2,
        LegacyUdiDevice = 0x103F3,
        BridgeMultiRoomKeypadScene = 0x103F4,
        UnscheduledQsLink = 0x103F5,
        RaiseLowerProjectPreferenceOverrideLink = 0x103F6,
        RaiseLowerProjectPreferenceOverrideSetting = 0x103F7,
        ProjectPreferenceWirelessDeviceBatteryMonitoring = 0x103F8,
        QsLibraryEntryLink = 0x103F9,
        EcosystemClientDevice = 0x103FA,
        Phase = 0x103FB,
        ColorMaintenanceOverrideMappingEntry = 0x103FC,
        VarpentDevice = 0x103FD,
        FukumiDevice = 0x103FE,
        AreaScheduleTemplate = 0x103FF,
        Location = 0x10400,
        WirelessWorkstationSettingProfile = 0x10401,
        WirelessWorkstationSetting = 0x10402,
        DaliLampDriver = 0x10403,
        IntegrationModeButtonAssociation = 0x10404,
        MqttBridge = 0x10405,
        ProcessorToProcessorTransactionALinkWithLocation = 0x10406,
        ProcessorToProcessorTransactionBLinkWithLocation = 0x10407,
        MqttDevice = 0x10408,
        MqttOutput = 0x10409,
        MqttButton = 0x1040A,
        MqttLed = 0x1040B,
        MqttZone = 0x1040C,
        MqttEntityMap = 0x1040D,
        MqttCommand = 0x1040E,
        MqttField = 0x1040F,
        MqttSwitch = 0x10410,
        MqttRoomOccupancy = 0x10411,
        MqttSensorInput = 0x10412,
        MqttSensorOutput = 0x10413,
        MqttModeSelect = 0x10414,
        MqttModeOutput = 0x10415,
        MqttTriggerDevice = 0x10416,
        MqttHvac = 0x10417,
        MqttKeypadButtonMapEntry = 0x10418,
        MqttModeSelectMap = 0x10419,
        MqttModeSelectMapEntry = 0x1041A,
        MqttDevicePubSubConfig = 0x1041B,
        MqttOutputPubSubConfig = 0x1041C,
        MqttButtonPubSubConfig = 0x1041D,
        MqttLedPubSubConfig = 0x1041E,
        MqttZonePubSubConfig = 0x1041F,
        MqttSwitchPubSubConfig = 0x10420,
        MqttOccupancyPubSubConfig = 0x10421,
        MqttSensorInputPubSubConfig = 0x10422,
        MqttSensorPubSubConfig = 0x10423,
        MqttModeSelectPubSubConfig = 0x10424,
        MqttHvacPubSubConfig = 0x10425,
        MqttTriggerDevicePubSubConfig = 0x10426,
        MqttMultiServerConnection = 0x10427,
        MqttMultiServerMessageScope = 0x10428,
        MqttMultiServerOutput = 0x10429,
        MqttMultiServerButton = 0x1042A,
        MqttMultiServerLed = 0x1042B,
        MqttMultiServerTrigger = 0x1042C,
        I2SREventLineStatus = 0x1042D,
        OE_KEYPAD = 0x1042E,
        OE_KEYPADMODULE = 0x1042F,
        OE_PROJECTNAME = 0x10430,
        OE_STATIONDEVICE = 0x10431,
        OE_STATIONMODULE = 0x10432,
        SOFTWARE_MAJOR_VERSION = 0x10433,
        OE_ASSEMBLYLINKTYPE = 0x10434,
        OE_ASSEMBLYTYPE = 0x10435,
        OE_SPACETYPE = 0x10436,
        OE_ENCLOSURE = 0x10437,
        OE_SPACE = 0x10438,
        OE_BUTTONROLLMODE = 0x10439,
        OE_CLEANUP = 0x1043A,
        OE_DMX = 0x1043B,
        OE_KETRAHOSTENCLOSURE = 0x1043C,
        OE_KETRAPROCESSOR = 0x1043D,
        OE_KETRASLAVEENCLOSURE = 0x1043E,
        OE_KEYCONFIGURATION = 0x1043F,
        OE_KEYROLLMODE = 0x10440,
        OE_MOUNTING = 0x10441,
        OE_MOUNTINGCONFIGURATION = 0x10442,
        OE_TIMECLOCKMODE = 0x10443,
        OE_TIMECLOCKVERIFICATIONSETTINGS = 0x10444,
        ISSBoard = 0x10445,
        KeypadModel = 0x10446,
        PendantModel = 0x10447,
        SceneControllerProgrammingModel = 0x10449,
        WarningLevelProgrammingModel = 0x1044A,
        PremOcpPh7SensorSlim = 0x1044B,
        BelridorSystem = 0x1044C,
        DevicePrototype = 0x1044D,
        HubGroup = 0x1044E,
        GenericInputSensor = 0x1044F,
        PartitionWallProgrammingModel = 0x10457,
        LocalProgrammingModel = 0x10458,
        SliderControlStation = 0x10459,
        MechanicalControlStation = 0x1045A,
        HugoControlStation = 0x1045B,
        RootProcessorSystem = 0x1045D,
        INVALID = 5007,
        ComponentGroup = 0x1045F,
        AuxiliaryDevice = 0x10460,
        WallControl = 0x10461,
        OblaniaSensor = 0x10462,
        InterfaceDevice = 0x10463,
        PresetFadeHoldTime = 0x10465,
        PresetTintTime = 0x10466,
        InfraredProgrammingModel = 0x10467,
        ILimitProgrammingModel = 0x10468,
        EscapeProgrammingModel = 0x10469,
        PulseProgrammingModel = 0x1046A,
        SystemVariableController = 0x1046B,
        MOTIONSENSORPRESENCEZONE = 0x1046C,
        MOTIONSENSORVACANCYZONE = 0x1046D,
        RETROFITSENSORWALLSTATIONZONE = 0x1046E,
        MOTIONSENSORPASSTHROUGHZONE = 0x1046F,
        OCCUPANCYGROUPZONE = 0x10470,
        TIMECLOCKZONE = 0x10471,
        BACNETZONE = 0x10472,
        DIMMINGLEG = 0x10473,
        EMERGENCYSWITCHLEG = 0x10474,
        DALIEMERGENCYTESTGROUPCONTROLPONINTLEG = 0x10475,
        ACCESSORYDIMMERCONTROLSTATION = 0x10476,
        ADVANCED_ACCESSORY_DIMMER_CONTROL_TRANSMITTER = 0x10477,
        RETROFIT_CONTROL_STATION = 0x10478,
        MAX_DMX_CONTROL_STATION = 0x10479,
        LIGHTINGSEQUENCE = 0x1047A,
        Serena = 0x1047D,
        LinearFractionalZone = 0x1047E,
        SceptreLinearFraZone = 0x1047F,
        DaliMulticolorZone = 0x10480,
        PresetMaster = 0x10481,
        GroupMode = 0x10483,
        OblaniaRule = 0x10485,
        SceneProgrammingModel = 0x10486,
        ShadeSceneProgrammingModel = 0x10487,
        RaiseLowerButtonProgrammingModel = 0x10488,
        LevelZoneProgrammingModel = 0x10489,
        WhisperBusPower = 0x1048A,
        PhantomKeypad = 0x1048B,
        LinkNodeNotSupported = 0x1048C,
        Tracker = 0x1048D,
        ShadeModel = 0x1048E,
        LinePowerSupply = 0x1048F,
        LineConditioner = 0x10490,
        RootArea = 5015,
        ShadeSceneLink = 0x10493,
        AlertProcess = 0x10494,
        LightingFixture = 0x1049B,
        ShadingFixture = 0x1049C,
        OccupancyVacancyFixture = 0x1049D,
        AreaControllerFixture = 0x1049E,
        HVACFixture = 0x1049F,
        PhantomCrossLink = 0x104A0,
        NotesTemplate = 0x104A1,
        FieldLabelTemplate = 0x104A2,
        TextTemplate = 0x104A3,
        EngravingTemplate = 0x104A4,
        LightingFixtureKeypad = 0x104A5,
        ShadingFixtureKeypad = 0x104A6,
        EnclosureControlStationDevice = 0x104A7,
        CableRun = 0x104A8,
        Wire = 0x104A9,
        WireRun = 0x104AA,
        SwitchedLoadEnclosureController = 0x104AB,
        ElvDevice = 0x104AC,
        ElvSystem = 0x104AD,
        SubnetElvDevice = 0x104AE,
        SwitchedLoadEnclosureSwitchedLoad = 0x104AF,
        EnclosureLoad = 0x104B0,
        LEDDriver = 0x104B1,
        ControlZone = 0x104B2,
        AreaFunction = 0x104B3,
        RoomController = 0x104B4,
        FixtureControl = 0x104B5,
        FluorescentFixtureControl = 0x104B6,
        Outlet = 0x104B7,
        Link_GRAFIKTPlink = 0x104B8,
        GATEWAYS = 0x104B9,
        DUETS = 0x104BA,
        Link_AuxLink = 0x104BB,
        Link_WiredLink = 0x104BC,
        QuickGrid = 0x104BD,
        QuickList = 0x104BE,
        QuickAreaList = 0x104BF,
        RadialList = 0x104C0,
        Interlock = 0x104C1,
        Link_EMITSensorLink = 0x104C2,
        PendantFixture = 0x104C3,
        CanFixture = 0x104C4,
        TrackFixture = 0x104C5,
        SelfContainedTrackLight = 0x104C6,
        CeilingFixture = 0x104C7,
        FloodFixture = 0x104C8,
        LanternFixture = 0x104C9,
        TableAndFloorFixture = 0x104CA,
        WCA_SHADE_FIXTURE = 0x104CC,
        LAPDevice = 0x104D0,
        VirtualSystemModule = 0x104D1,
        Report = 0x104D4,
        ReportItem = 0x104D5,
        PowpakWiredMotionSensor = 0x104D8,
        SmartLampPcbaHardwareModel = 0x104D9,
        ShadeDevice = 0x104DB,
        CustomFixture = 0x104DD,
        CustomFixtureGroup = 0x104DE,
        NonBelridorFixture = 0x104DF,
        NonBelridorLimelightFixture = 0x104E0,
        SystemFixtureGroup = 0x104E1,
        SeeTouchCustomButtonKitQSFixture = 0x104E2,
        LCDDisplay = 0x104E3,
        AccessControlSystemDevice = 0x104E5,
        BACnetControlStationDevice = 0x104E6,
        Damper = 0x104E7,
        NullObject64K = 0x104E8,
        AdvancedToggleProgrammingModelRa2 = 0x104EA,
        TimeClockProgrammingTemplateGroup = 0x104EB,
        MotorizedShade = 0x104EC,
        WallSensor = 0x104ED,
        CeilingSensor = 0x104EE,
        WallSwitchSensor = 0x104EF,
        KeypadSensor = 0x104F0,
        PhantomKeypadButton = 0x104F1,
        PhantomQTouchButton = 0x104F2,
        Physical = 0x104F3,
        WorkingDesigns = 0x104F5,
        SpecialStatusEmitterController = 0x104F6,
        ObservableProcessor = 0x104F7,
        ClientApplication = 0x104F8,
        UserObject = 0x104F9,
        SinglePageControlStation = 0x104FA,
        MultiPageControlStationPage = 0x104FB,
        PlugInDevice = 0x104FC,
        templateSecuredAccessSetting = 0x104FD,
        DaylightSensorSensorConnection = 0x10500,
        SensorSensorConnection = 0x10501,
        ShadowSensorSensorConnection = 0x10502,
        CCISensorSensorConnection = 0x10503,
        IrSensorSensorConnection = 0x10504,
        UltraSonicConnection = 0x10505,
        LedDriverSensorSensorConnection = 0x10506,
        WirelessTemperatureSensorConnection = 0x10507,
        OtherSensorsSensorConnection = 0x10508,
        DALISensorSensorConnection = 0x10509,
        HvacController = 0x1050A,
        ThirdPartyDevices = 0x1050B,
        FanControlDevices = 0x1050C,
        PresetSensor = 0x1050D,
        ThirdPartySensor = 0x1050F,
        PhidgetSensorConnection = 0x10510,
        AccessPointZigbeeDevice = 0x10511,
        FBT = 0x10512,
        WirelessControlStationDevice = 0x10513,
        MASTER_CONTROL_DEVICE = 0x10515,
        HYBRID_HOMEWORKS_RA3_PROCESSOR = 0x10516,
        HYBRID_HOMEWORKS_HW_PROCESSOR = 0x10517,
        CCONTROL_STATION_DEVICE = 0x10518,
        MicroHBTInfraRedEye = 0x10519,
        ControlStationGroup = 0x1051A,
        EnclosureGroup = 0x1051B,
        UscmGroup = 0x1051C,
        ComponentStation = 0x1051E,
        IndeterminateSensor = 0x1051F,
        ProjectHub = 0x10520,
        NonRemoteArea = 0x10521,
        ShadeZoneWith2ButtonsPerShade = 0x10522,
        BoltOrVeluxShade = 0x10523,
        ZonableDevice = 0x10524,
        GraphicalShadeSwitchLeg = 0x10526,
        EnergiSavrNodeS = 0x1052A,
        EnergiSavrNodeSNR = 0x1052B,
        ShadeGroupZone = 0x1052C,
        ControlStationDeviceUsedInDesign = 0x1052E,
        IrPollingDevice = 0x1052F,
        IrReceiverDevice = 0x10530,
        IrDevice = 0x10531,
        LedLimelight = 0x10536,
        GraphicalSwitchLegGroup = 0x10537,
        OCL_CHANNEL = 0x10538,
        ShadeSwitchLegMotorizedDrapery = 0x10539,
        ECOSYSTEMSWITCH = 0x1053B,
        ELVSWITCH = 0x1053C,
        HIGHPOWERSWITCH = 0x1053D,
        SPECTRUMTUNABLESWITCH = 0x1053E,
        ShadeTop = 0x1053F,
        ShadeBottom = 0x10540,
        ShadeMiddle = 0x10541,
        GrafikTDevice = 0x10542,
        GrafikTOptionBoard = 0x10543,
        GrafikTPortableDevice = 0x10544,
        ShadeBottomSwitchLegController = 0x10545,
        ShadeTopSwitchLegController = 0x10546,
        VIVE_D_V_S_DEVICE_OBJECT = 0x10547,
        VIVE_KEYPAD_CONTROL_STATION_DEVICE_OBJECT = 0x10548,
        TAMP_ENCLOSURE_DEVICE_OBJECT = 0x10549,
        GRAFIK_EYE_QS_CONTROL_STATION_DEVICE_OBJECT = 0x1054D,
        VIVE_QS_LCD_PALETTE_DEVICE_OBJECT = 0x1054E,
        VIVE_WALLPLATE_DEVICE_OBJECT = 0x1054F,
        ShutterSwitchLeg = 0x10550,
        ShutterFixture = 5012,
        Firstpartydimmer = 0x10552,
        LuminaireDimmer = 0x10553,
        LinecontrolledBallastDimmer = 0x10554,
        LoadcontrolledBallastDimmer = 0x10555,
        Secondarydimmer = 0x10556,
        LuminaireSwitch = 0x10557,
        LinkSystem = 0x10558,
        BELRIDOR_CLOUD_LPD_DEVICE = 0x10559,
        HVAC_SYSTEM = 0x1055A,
        THERMOSTAT = 0x1055B,
        HVAC_OVERRIDE_SCHEDULING_LPD = 0x1055C,
        GENERIC_DEVICE = 0x1055D,
        DEVICE_ASSIGNABLE_COMPONENT = 0x1055E,
        OMNI_DRIVER = 0x1055F,
        TASK_BUTTON = 0x10560,
        AUTO_DETECTED_DEVICE = 0x10561,
        SGRX = 0x10562,
        WallStationSubIoUnitConfigurationTemplate = 0x10563,
        WallstationDevice = 0x10564,
        GangBox = 0x10565,
        StandalonePhotosensor = 0x10566,
        TC_TIME_CLOCK = 0x1056B,
        SWT_DAYTYPE_TIMECLOCK = 0x1056E,
        DT_TMPSETONTIMECLOCKMODEASSOC = 0x10570,
        KeypadStationDevice = 0x10571,
        VisorControlReceiverStationDevice = 0x10572,
        KeypadStationDevicev2 = 0x10573,
        HIPZone = 0x10574,
        TouchLed = 0x10577,
        WorkAreaModeTouchscreenZone = 0x10579,
        DynamicTouchscreenCueZone = 0x1057A,
        Space = 0x10581,
        FloorPlanSection = 0x10582,
        InvalidType = 0x10583,
        FactoryFixture = 0x10584,
        FullyCustomFixture = 0x10585,
        RelayFixture = 0x10586,
        PartiallyCustomFixture = 0x10587,
        IlluminatedPushButtonFixture = 0x10588,
        NetworkLightFixture = 0x10589,
        RowSwitchFixture = 0x1058A,
        TimeclockOccupancy = 0x1058B,
        HawaiiBlind = 0x1058C,
        SevenSeriesBlind = 0x1058D,
        ElvSlLegsZonable = 0x1058F,
        ElvErrorLegsZonable = 0x10590,
        StairwellFixtureDevice = 0x10591,
        WaterPumpOff = 0x10592,
        WaterPumpOn = 0x10593,
        EnergyManagerGridResponseUi = 0x10594,
        OccupancyInputGroupControlUI = 0x10595,
        InputControlUI = 0x10596,
        VirtualZone = 0x10597,
        WirelessZone = 0x10598,
        WrlsEmergency = 0x10599,
        Dimmer3ChannelUI = 0x1059A,
        KeypadParameterization = 0x1059B,
        QSGUI = 0x1059C,
        KeypadParameterizationForDesignerIllustration = 0x1059D,
        // members named by 007, written here; numbers not in the first commit
        SUBNET_BRIDGE = 0x1059E,
        BACnetDeviceInstance = 0x1059F,
        // members named by 014, written here; numbers not in the first commit
        AcpmCondition = 0x105A0,
        AcpmConditionalAction = 0x105A1,
        AcpmDelayActionParameter = 0x105A2,
        AcpmExecutionAction = 0x105A3,
        AcpmRangeBasedCondition = 0x105A4,
        AcpmRelationship = 0x105A5,
        DATABASE_METADATA = 0x105AE,
        DMX_ZONE_CONTROLLER_UI = 0x105B1,
        DimmingSystem = 0x105B2,
        EMERGENCY_DRIVER_CONTROLLER = 0x105B3,
        HoldVisor = 0x105B6,
        HvacZoneControllerUi = 0x105B7,
        HyperionAreaParameters = 0x105B8,
        IntegrationCommandProperty = 0x105BA,
        IntegrationCommandPropertySelection = 0x105BB,
        KeypadTouchScreenUserInterface = 0x105BE,
        LabelTouchScreenUserInterface = 0x105BF,
        NOT_SPECIFIED = 0x105C1,
        RFPropertyAddress = 0x105C3,
        SensorAssociation = 0x105C5,
        SensorCalibration = 0x105C6,
        SliderZoneControllerUserInterface = 0x105C7,
        SpaceBrightnessSettings = 0x105C8,
        StandardBelridorDevice = 0x105C9,
        State = 0x105CA,
        StringConversion = 0x105CC,
        StringConversionLookupTable = 0x105CD,
        // member named by 005 (BleapDTOProviderFactory: a primary keypad is sent as a zone), written here; number not in the first commit
        SeeTouchLogicalDevicePrimary = 0x105D4,
        // named by 015's ModifiedHalogenDimCurveFirmwareUpdateNotificationDetector; number not in the first commit
        AreaPresetMatrix = 0x105D5,
        // the device kinds in 045's sync order (ObjectProcessingOrder) and 016's property tweak (MockObject); numbers not in the first commit
        RadioFrequencyDimmer = 0x105D6,
        RadioFrequencyOccSensor = 0x105D7,
        RadioFrequencyPhotoSensor = 0x105D8,
        RadioFrequencyClassicStepSwitch = 0x105D9,
        RadioFrequencyClassic2BSwitch = 0x105DA,
        TriPwmDimmer = 0x105DB,
        KeypadDiva = 0x105DC,
        DimmingPegasus = 0x105DD,
        TempControl = 0x105DE,
        PresetsControlStation = 0x105DF,
        WallPhone = 0x105E0,
        DualActuatorControlStation = 0x105E1,
        SceneSwitch = 0x105E2,
        Tweak = 0x105E3,
        // named by 021's IconListControl (the area controller icon family); number not in the first commit
        AreaController = 0x105E4,
        // named by 030's DataExportServiceBase (the object types a template export walks); numbers not in the first commit
        ComponentInterface = 0x105E5,
        ControlStationDesign = 0x105E6,
        AppearanceProgram = 0x105E7,
        IOBoard = 0x105E8,
        ConnectInterface = 0x105E9,
        Dipswitch = 0x105EA,
        FMBExpansion = 0x105EB,
        Wattstopper = 0x105EC,
        Servitron = 0x105ED,
        // named by 060's NonSupportedFixturesMigrationStep (a control station's LED fixture); number not in the first commit
        ControlStationLed = 0x105EE,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        AfterHourAreaTemplateSettings = 0x105F0,
        AnalogInputGroup = 0x105F1,
        AqaraCube = 0x105F2,
        BACnetVirtualDevice = 0x105F5,
        BelridorHelotropePhysicalZone = 0x105F7,
        CCIEventControl = 0x105F8,
        CameraDevice = 0x105F9,
        CameraSystem = 0x105FA,
        CeilingDevice = 0x105FB,
        ClickSystemOccupancyGroupAssociation = 0x105FC,
        ComfortSensorGroup = 0x105FD,
        CommunicationStatistics = 0x105FE,
        CompactSceneSelector = 0x105FF,
        ControlStationButton = 0x10600,
        ControlStationButtonLED = 0x10601,
        DRDevice = 0x10605,
        DaliLedDriverDevice = 0x10606,
        DaylightHarvestTemplateSettings = 0x10607,
        DaylightingNaturalLightOptimization = 0x1060A,
        DeviceEngraver = 0x1060B,
        DinDaliOutput = 0x1060D,
        DualInputGroup = 0x1060F,
        DuetOrMultiServerOutput = 0x10610,
        DummyCondition = 0x10611,
        DynamicKeypadUserInterface = 0x10612,
        DynetControlStationDevice = 0x10613,
        FanDeviceLevelControlProfile = 0x10616,
        FanLevelControlProfile = 0x10617,
        FanMasterLevelControlProfile = 0x10618,
        FanSwitchLeg = 0x10619,
        GrafikEyeDevice = 0x1061A,
        GreenModeHvacZone = 0x1061B,
        HWIKeypadDevice = 0x1061C,
        HWQS_SENSOR_MODULE = 0x1061D,
        HiddenShadeFixture = 0x1061E,
        HyperionSensorConnection = 0x1061F,
        INVALID_OBJECTTYPE = 0x10620,
        IRXBaseDevice = 0x10621,
        InputBoxController = 0x10623,
        InputGroup = 0x10624,
        InputZone = 0x10625,
        Interface = 0x10626,
        KeypadLED = 0x10627,
        LcdKeypad = 0x10629,
        LegacyDaylightingSensor = 0x1062C,
        LitepakMotionSensor = 0x1062F,
        LitepakOutputDevice = 0x10630,
        LoadInterfaceDeviceCollection = 0x10631,
        LoadShedDevice = 0x10632,
        NaturalShadeDevice = 0x10633,
        NaturalShadeSystem = 0x10634,
        NaturalShowDevice = 0x10635,
        NaturalShowSystem = 0x10636,
        NoObject = 0x10637,
        NonDimSwitchLeg = 0x10638,
        ObjIDAreaScenes = 0x10639,
        ObjIDSpecialProgramming = 0x1063A,
        OccupancyAreaTemplateSettings = 0x1063B,
        OccupancyEnableButton = 0x1063C,
        OutputGroup = 0x1063D,
        OutputZone = 0x1063E,
        P3PProc = 0x1063F,
        PhantomFixture = 0x10642,
        Powerpack = 0x10643,
        QS3Series = 0x10645,
        QuickShadeProfile = 0x10647,
        RINGO_SENSOR = 0x1064A,
        RadioPowrDevice = 0x1064B,
        SceneControlGroup = 0x1064E,
        ScheduleEvent = 0x10650,
        ScreenCondition = 0x10651,
        SecurityDoorMount = 0x10652,
        ShadeClass = 0x10655,
        ShadeFixtureType = 0x10656,
        SharedSceneTemplate = 0x10659,
        ShortProgrammingModel = 0x1065A,
        SliderControlDevice = 0x1065C,
        Subsystem = 0x1065D,
        SunnataZIPGroup = 0x1065E,
        TimeClockDevice = 0x10660,
        TimeClockGroup = 0x10661,
        TintAccumulatorProfile = 0x10662,
        TrimShade = 0x10663,
        TripleWormDriveShadeFixture = 0x10664,
        WatermarkFilter = 0x10665,
        WiredInputDevice = 0x10666,
        WirelessOccupancySensor = 0x10667,
        X10ProtocolOutput = 0x10668,
        XABBacnetSensorDevice = 0x10669,
        YGQ2TSKeypad = 0x1066A,
        ZoneForSerenaFabricShade = 0x1066B,
        ZoneForSerenaHoneycombShade = 0x1066C,
        // named by 016 (ProjectSyncManager: the processor table kinds of the mock-object trees, the mock-object kinds); numbers not in the first commit
        AST_AREA_BRIDGE = 0x1066E,
        AST_CUSTOM_APP = 0x1066F,
        AST_CUSTOM_APP_BRIDGE = 0x10670,
        AST_TIMECLOCK_TIME_ARG = 0x10671,
        AST_DEVICE_CONFIGURATION = 0x10672,
        AST_BUTTON_GROUP_CONFIGURATION = 0x10673,
        AST_BUTTON_LINK = 0x10674,
        AST_VIRTUAL_BUTTON = 0x10675,
        AST_VIRTUAL_BUTTON_GROUP = 0x10676,
        AST_LEDDRIVER_GROUP = 0x10677,
        AST_RELAY_GROUP = 0x10678,
        AST_RELAYS = 0x10679,
        AST_MASTER_RELAY_GROUP = 0x1067A,
        AST_MASTER_RELAY = 0x1067B,
        AST_KEYBOARD_LINK = 0x1067C,
        AST_INPUT_DEVICE_LINK = 0x1067D,
        AdvanceModeProgrammingModel = 0x1067E,
        TachyonProgrammingModel = 0x1067F,
        FanSyncProgrammingModel = 0x10680,
        KeypadButtonGroup = 0x10681,
        LEDGroup = 0x10682,
        Output = 0x10683,
        ShadeGrpPreset = 0x10684,
        ButtonProgrammingModelPointer = 0x10685,
        TimeClockEventScheduleContainer = 0x10686,
        PresetAssignmentDeleted = 0x10687,
        // named by 016's ProjectSyncManager (the processor's tweak object kinds); numbers not in the first commit
        ZONE_WRAPPED_MLP = 0x10688,
        NOTIFICATION_EVENT = 0x10689,
        PHONE_NOTIFICATION_EVENT = 0x1068A,
        MOBILE_APP_NOTIFICATION_EVENT = 0x1068B,
        EMAIL_NOTIFICATION_EVENT = 0x1068C,
        TIMESCHEDULE = 0x1068D,
        QS_BUTTON_LINK = 0x1068E,
        DIMMING_LOAD_LINK_DEVICE = 0x1068F,
        ATTRIBUTE = 0x10690,
        // named by 016's DomainObjectNameTweakReport (kinds whose renames the report lists); numbers not in the first commit
        LampGroup = 0x10691,
        Area_Base = 0x10692,
        // named by 020 (the floor plan)
        ColorChangeFixture = 67219,
        // named by 030's SystemDataExportService; numbers not in the first commit
        DiagnosticParameter = 0x10694,
        MonitorParameter = 0x10695,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        DaylightableOutputDevice = 67223,
        // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
        AreaControllerSwitchLeg = 67224,
        AthenaProcessorEnclosure = 67225,
        CarriageReturnControlStation = 67226,
        ControlStationKit = 67227,
        DaliFixtureLoad = 67228,
        EntryHallControlStation = 67229,
        FCSensor = 67230,
        FixtureSwitchLeg = 67231,
        GroupedSwitchLeg = 67232,
        OccupancyVacancySensor = 67233,
        PCSControlStation = 67234,
        PCSSensor = 67235,
        PowerPakFixtureControllerEnclosure = 67236,
        RackMountEnclosure = 67237,
        RemoteControlStation = 67238,
        RetrofitKeypadBase = 67239,
        SCSControlStation = 67240,
        SCSSensor = 67241,
        SmartLampColorKit = 67242,
        SmartLampHarmonyKit = 67243,
        // members named by 047, written here; numbers not in the first commit
        ArtShadeZone = 67250,
        BACNet_Settings = 67251,
        BACnetEquipmentPoint = 67252,
        Ballast = 67253,
        BelridorObject = 67254,
        Block = 67255,
        CCO_SENSOR = 67256,
        CablessFixture = 67257,
        CloseLinkWiring = 67259,
        CloudIntegrationDevice = 67260,
        ColorSwatchProcessed = 67261,
        ContactClosureInterface = 67263,
        ControlSystemGroup = 67266,
        DIDaylightingControlDimmingLoad = 67267,
        DISwitchedDaylightingControlLoad = 67268,
        DaylightingGloballyControlledSwitchingLoad = 67269,
        DaylightingPositiveSwitchingLoad = 67270,
        DeviceAssignableAssociation = 67272,
        DiagramLink = 67273,
        EPAssignableObject = 67274,
        EcoShadeZone = 67275,
        EmitterGroup = 67276,
        EnableDisableZone = 67277,
        EsnIndicatorLed = 67280,
        FIT = 67281,
        FixtureSensor = 67283,
        FlexibleZonableModelView = 67285,
        FloorAreaType = 67286,
        GateWayArgonFirmwareUpgradeType = 67287,
        Gateway = 67288,
        GeneralPurposeInputSensor = 67289,
        HandheldInterface = 67290,
        HybridSensor = 67291,
        ILZone = 67292,
        InfraredZoneController = 67294,
        IntegrationCommandModelView = 67295,
        InteractiveKeypadZone = 67296,
        LightFadeInSequence = 67299,
        LightingMasterControlStationDevice = 67300,
        LightingSensorGroup = 67301,
        LightingSwitchLeg = 67302,
        LoadControl = 67304,
        LoadController = 67305,
        Loads = 67306,
        Loop = 67307,
        MotorizedShadingLoad_DomainObject = 67308,
        PartitionZone = 67311,
        PegasusDeviceType = 67312,
        PegasusFirmwareUpdateType = 67313,
        PegasusLinkNodeModelView = 67314,
        PhantomPanel = 67315,
        PhantomRepeatButton = 67316,
        PhantomTapButton = 67317,
        PowOverRJ45 = 67318,
        PowerResponse = 67319,
        ProgrammableSwitch = 67320,
        QhcegProgrammingModelView = 67321,
        QscTouchKeypadConnection = 67322,
        QuanPersoniaSceneManager = 67323,
        QueuedRaiseLowerScene = 67324,
        RBOAssemblyDevice = 67325,
        RadioRRTXLLRBridge = 67326,
        RaiseAndLowerProgrammingModel = 67327,
        RaiseAndToggleProgrammingModel = 67328,
        RootAreaParent = 67329,
        ScreeneditSystemActiveGroupButton = 67330,
        SecurityModePreset = 67331,
        SensorProxy = 67334,
        ShadeGroupControllableByRoutineScene = 67336,
        ShadeGroupSensorAssignment = 67337,
        ShadeGroupSensorGroup = 67338,
        SimpleLightingSequence = 67340,
        SmartLampLight = 67342,
        Stage = 67344,
        SunnataFan = 67345,
        SunnataZone = 67346,
        SwitchbackControl = 67347,
        SwitchedErrorControlLoad = 67348,
        SwitchedOutlet = 67349,
        SwitchedZone = 67350,
        TemporaryZone = 67351,
        ThermostatZone = 67352,
        ThirdPartyDeviceModelView = 67353,
        ThirdPartyZone = 67354,
        TimeClockBaseActionZone = 67355,
        TimeClockEventGroup = 67356,
        TimeClockProgrammingContainer = 67357,
        Undefined = 67358,
        VacationBaseActionZone = 67359,
        VirTapDaylightingSensorConnection = 67360,
        WHITE_TUNING_FIXTURE = 67361,
        WallStation = 67362,
        Weather = 67363,
        WholeHouseControl = 67364,
        XMLLoad = 67365,
        XMLZone = 67366,
        ZonableModelView = 67367,
        ZoneControlStation = 67368,
        ZoneLink = 67369,
        ZonePair = 67370,
        daliemergencytestdevice = 67371,
        // members named by 047, written here; numbers not in the first commit
        SoftSwitchProgramming = 67373,
        // named by 047's design and programming screens, written here; numbers not in the first commit
        MV_CONDITIONAL_PROGRAMMING_MODEL = 67375,
        // named by 047 (the sequence and cloud integration screens), written here; numbers not in the first commit
        ShadeLinkSequence = 67376,
        CloudIntegrationKeypadButton = 67377,
        // named by 047's assignment screen (a tunable white zone control), written here; number not in the first commit
        TunableWhiteZoneController = 67378
    }
}
