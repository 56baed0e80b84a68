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
        SensorType = 65543,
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
        ByDateEventSchedule
    }
}
