using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Inner class used to hold the Mock Object property ids for the various objects. This should be generated
    /// but until hivemind support is in place this class will have to be manually maintained. The parameter
    /// names are not needed and so are not kept here as part of the core.
    /// </summary>
    public static class MockObjectProperties
    {
    /// <summary>
    /// Object: TimeclockEvent Property: Name
    /// </summary>
    public const UInt32 TimeclockEventName = 0;

    /// <summary>
    /// Object: TimeclockEvent Property: Offset
    /// </summary>
    public const UInt32 TimeclockEventOffset = 1;

    /// <summary>
    /// Object: TimeclockEvent Property: TimeOfDay
    /// </summary>
    public const UInt32 TimeclockEventTimeOfDay = 2;

    /// <summary>
    /// Object: TimeclockEvent Property: DoesOverrideWeeklyTimeclockEvent
    /// </summary>
    public const UInt32 DoesOverrideWeeklyTimeclockEvent = 3;

    /// <summary>
    /// Object: TimeclockEvent Property: ScheduleDates
    /// </summary>
    public const UInt32 TimeclockEventScheduleDates = 4;

    /// <summary>
    /// Object: TimeclockEvent Property: RecurrenceOverrrideSetting
    /// </summary>
    public const UInt32 ScheduleDateRecurrenceOverrrideSetting = 5;

    /// <summary>
    /// Object: TimeclockEvent Property: ListType
    /// </summary>
    public const UInt32 ScheduleDateListType = 6;

    /// <summary>
    /// Object: WeeklyTimeclockEvent Property: StartDate
    /// </summary>
    public const UInt32 WeeklyTimeclockEventStartDate = 7;

    /// <summary>
    /// Object: WeeklyTimeclockEvent Property: EndDate
    /// </summary>
    public const UInt32 WeeklyTimeclockEventEndDate = 8;

    /// <summary>
    /// Object: WeeklyTimeclockEvent Property: DaysOfWeek
    /// </summary>
    public const UInt32 WeeklyTimeclockEventDaysOfWeek = 9;

    /// <summary>
    /// Object: RoutineEventAssociation Property: TimeclockEventAssignedTo
    /// </summary>
    public const UInt32 RoutineEventAssociationTimeclockEventAssignedTo = 0;

    /// <summary>
    /// Object: TimeclockEventModeAssociation Property: TimeClockModeId
    /// </summary>
    public const UInt32 TimeclockEventModeAssociationTimeClockModeId = 0;

    /// <summary>
    /// Object: PresetAssignment Property: AssignableObjectId
    /// </summary>
    public const UInt32 PresetAssignmentAssignableObjectId = 0;

    /// <summary>
    /// Object: PresetAssignment Property: AssignableObjectType
    /// </summary>
    public const UInt32 PresetAssignmentAssignableObjectType = 1;

    /// <summary>
    /// Object: PresetAssignment Property: AssignmentCommandGroup
    /// </summary>
    public const UInt32 PresetAssignmentAssignmentCommandGroup = 2;

    /// <summary>
    /// Object: PresetAssignment Property: AssignmentCommandType
    /// </summary>
    public const UInt32 PresetAssignmentAssignmentCommandType = 3;

    /// <summary>
    /// Object: PresetAssignment Property: AssignmentCommandParameter1
    /// </summary>
    public const UInt32 PresetAssignmentAssignmentCommandParameter1 = 4;

    /// <summary>
    /// Object: PresetAssignment Property: AssignmentCommandParameter2
    /// </summary>
    public const UInt32 PresetAssignmentAssignmentCommandParameter2 = 5;

    /// <summary>
    /// Object: PresetAssignment Property: AssignmentCommandParameter3
    /// </summary>
    public const UInt32 PresetAssignmentAssignmentCommandParameter3 = 6;

    /// <summary>
    /// Object: PresetAssignment Property: AssignmentCommandParameter4
    /// </summary>
    public const UInt32 PresetAssignmentAssignmentCommandParameter4 = 7;

    /// <summary>
    /// Object: PresetAssignment Property: AssignmentCommandParameter5
    /// </summary>
    public const UInt32 PresetAssignmentAssignmentCommandParameter5 = 8;

    /// <summary>
    /// Object: PresetAssignment Property: AssignmentCommandParameter6
    /// </summary>
    public const UInt32 PresetAssignmentAssignmentCommandParameter6 = 9;

    /// <summary>
    /// Object: PresetAssignment Property: AssignmentCommandParameter7
    /// </summary>
    public const UInt32 PresetAssignmentAssignmentCommandParameter7 = 10;

    /// <summary>
    /// Object: PresetAssignment Property: AssignmentCommandParameter8
    /// </summary>
    public const UInt32 PresetAssignmentAssignmentCommandParameter8 = 11;

    /// <summary>
    /// Object: PresetAssignment Property: AssignmentCommandParameter9
    /// </summary>
    public const UInt32 PresetAssignmentAssignmentCommandParameter9 = 12;

    /// <summary>
    /// Object: PresetAssignment Property: AssignmentCommandParameter10
    /// </summary>
    public const UInt32 PresetAssignmentAssignmentCommandParameter10 = 13;

    /// <summary>
    /// Object: PresetAssignment Property: ExtendedObjectID
    /// </summary>
    public const UInt32 PresetAssignmentExtendedObjectID = 14;

    /// <summary>
    /// Object: PegasusLinkNode Property: Etag
    /// </summary>
    public const UInt32 PegasusLinkNodeEtag = 0;

    /// <summary>
    /// Object: PegasusLinkNode Property: SortOrder
    /// </summary>
    public const UInt32 PegasusLinkNodeSortOrder = 1;

    /// <summary>
    /// Object: PegasusLinkNode Property: LinkNodeNumber
    /// </summary>
    public const UInt32 PegasusLinkNodeLinkNodeNumber = 2;

    /// <summary>
    /// Object: PegasusLinkNode Property: PegasusLinkID
    /// </summary>
    public const UInt32 PegasusLinkNodePegasusLinkID = 3;

    /// <summary>
    /// Object: PegasusLinkNode Property: AddressOnLink
    /// </summary>
    public const UInt32 PegasusLinkNodeAddressOnLink = 4;

    /// <summary>
    /// Object: PegasusLinkNode Property: EUI64
    /// </summary>
    public const UInt32 PegasusLinkNodeEUI64 = 5;

    /// <summary>
    /// Object: PegasusLinkNode Property: UnicastIPv6Address
    /// </summary>
    public const UInt32 PegasusLinkNodeUnicastIPv6Address = 6;

    /// <summary>
    /// Object: PegasusLinkNode Property: JoinerCredentials
    /// </summary>
    public const UInt32 PegasusLinkNodeJoinerCredentials = 7;

    /// <summary>
    /// Object: PegasusLinkNode Property: ExtendedObjectID
    /// </summary>
    public const UInt32 PegasusLinkNodeExtendedObjectID = 8;

    /// <summary>
    /// Object: EngravingPosition Property: Name
    /// </summary>
    public const UInt32 EngravingPositionName = 0;

    /// <summary>
    /// Object: EngravingPosition Property: Etag
    /// </summary>
    public const UInt32 EngravingPositionEtag = 1;

    /// <summary>
    /// Object: EngravingPosition Property: SortOrder
    /// </summary>
    public const UInt32 EngravingPositionSortOrder = 2;

    /// <summary>
    /// Object: EngravingPosition Property: EngravingPosID
    /// </summary>
    public const UInt32 EngravingPositionEngravingPosID = 3;

    /// <summary>
    /// Object: EngravingPosition Property: EngravingStyleID
    /// </summary>
    public const UInt32 EngravingPositionEngravingStyleID = 4;

    /// <summary>
    /// Object: EngravingPosition Property: EngravingText
    /// </summary>
    public const UInt32 EngravingPositionEngravingText = 5;

    /// <summary>
    /// Object: EngravingPosition Property: IconCharacter
    /// </summary>
    public const UInt32 EngravingPositionIconCharacter = 6;

    /// <summary>
    /// Object: EngravingPosition Property: IconPosition
    /// </summary>
    public const UInt32 EngravingPositionIconPosition = 7;

    /// <summary>
    /// Object: EngravingPosition Property: EngravingOption
    /// </summary>
    public const UInt32 EngravingPositionEngravingOption = 8;

    /// <summary>
    /// Object: EngravingPosition Property: ExtendedObjectID
    /// </summary>
    public const UInt32 EngravingPositionExtendedObjectID = 9;

    /// <summary>
    /// Object: Preset Property: Name
    /// </summary>
    public const UInt32 PresetName = 0;

    /// <summary>
    /// Object: Preset Property: Etag
    /// </summary>
    public const UInt32 PresetEtag = 1;

    /// <summary>
    /// Object: Preset Property: SortOrder
    /// </summary>
    public const UInt32 PresetSortOrder = 2;

    /// <summary>
    /// Object: Preset Property: AffectedByGuestPresenceDetection
    /// </summary>
    public const UInt32 PresetAffectedByGuestPresenceDetection = 3;

    /// <summary>
    /// Object: Preset Property: PresetType
    /// </summary>
    public const UInt32 PresetPresetType = 4;

    /// <summary>
    /// Object: Preset Property: ExtendedObjectID
    /// </summary>
    public const UInt32 PresetExtendedObjectID = 5;

    /// <summary>
    /// Object: Zone Property: Name
    /// </summary>
    public const UInt32 ZoneName = 0;

    /// <summary>
    /// Object: Zone Property: Etag
    /// </summary>
    public const UInt32 ZoneEtag = 1;

    /// <summary>
    /// Object: Zone Property: SortOrder
    /// </summary>
    public const UInt32 ZoneSortOrder = 2;

    /// <summary>
    /// Object: Zone Property: IntegrationID
    /// </summary>
    public const UInt32 ZoneIntegrationID = 3;

    /// <summary>
    /// Object: Zone Property: RaiseLowerConfiguration
    /// </summary>
    public const UInt32 ZoneRaiseLowerConfiguration = 4;

    /// <summary>
    /// Object: Zone Property: ZoneNumber
    /// </summary>
    public const UInt32 ZoneZoneNumber = 5;

    /// <summary>
    /// Object: Zone Property: ControlType
    /// </summary>
    public const UInt32 ZoneControlType = 6;

    /// <summary>
    /// Object: Zone Property: ZoneMasterID
    /// </summary>
    public const UInt32 ZoneZoneMasterID = 8;

    /// <summary>
    /// Object: Zone Property: AddressOnLink
    /// </summary>
    public const UInt32 ZoneAddressOnLink = 9;

    /// <summary>
    /// Object: Zone Property: ZoneType
    /// </summary>
    public const UInt32 ZoneZoneType = 10;

    /// <summary>
    /// Object: Zone Property: ZoneDesc
    /// </summary>
    public const UInt32 ZoneZoneDesc = 11;

    /// <summary>
    /// Object: Zone Property: IsZoneExposed
    /// </summary>
    public const UInt32 ZoneIsZoneExposed = 12;

    /// <summary>
    /// Object: Zone Property: ExtendedObjectID
    /// </summary>
    public const UInt32 ZoneExtendedObjectID = 13;

    /// <summary>
    /// Object: ZoneControllerUI Property: Etag
    /// </summary>
    public const UInt32 ZoneControllerUIEtag = 0;

    /// <summary>
    /// Object: ZoneControllerUI Property: CommMasterComponentNumber
    /// </summary>
    public const UInt32 ZoneControllerUICommMasterComponentNumber = 1;

    /// <summary>
    /// Object: ZoneControllerUI Property: CommMasterDeviceID
    /// </summary>
    public const UInt32 ZoneControllerUICommMasterDeviceID = 2;

    /// <summary>
    /// Object: ZoneControllerUI Property: ControlNumber
    /// </summary>
    public const UInt32 ZoneControllerUIControlNumber = 3;

    /// <summary>
    /// Object: ZoneControllerUI Property: DeviceComponentNumber
    /// </summary>
    public const UInt32 ZoneControllerUIDeviceComponentNumber = 4;

    /// <summary>
    /// Object: ZoneControllerUI Property: IsRemoteZone
    /// </summary>
    public const UInt32 ZoneControllerUIIsRemoteZone = 5;

    /// <summary>
    /// Object: ZoneControllerUI Property: IsSpare
    /// </summary>
    public const UInt32 ZoneControllerUIIsSpare = 6;

    /// <summary>
    /// Object: ZoneControllerUI Property: LocalButtonDoubleTapFadeTimeOrRateValue
    /// </summary>
    public const UInt32 ZoneControllerUILocalButtonDoubleTapFadeTimeOrRateValue = 7;

    /// <summary>
    /// Object: ZoneControllerUI Property: LocalButtonDoubleTapFadeType
    /// </summary>
    public const UInt32 ZoneControllerUILocalButtonDoubleTapFadeType = 8;

    /// <summary>
    /// Object: ZoneControllerUI Property: LocalButtonDoubleTapPresetLevel
    /// </summary>
    public const UInt32 ZoneControllerUILocalButtonDoubleTapPresetLevel = 9;

    /// <summary>
    /// Object: ZoneControllerUI Property: LocalButtonPresetLevel
    /// </summary>
    public const UInt32 ZoneControllerUILocalButtonPresetLevel = 10;

    /// <summary>
    /// Object: ZoneControllerUI Property: LocalButtonPressFadeOffTimeOrRateValue
    /// </summary>
    public const UInt32 ZoneControllerUILocalButtonPressFadeOffTimeOrRateValue = 11;

    /// <summary>
    /// Object: ZoneControllerUI Property: LocalButtonPressFadeOffType
    /// </summary>
    public const UInt32 ZoneControllerUILocalButtonPressFadeOffType = 12;

    /// <summary>
    /// Object: ZoneControllerUI Property: LocalButtonPressFadeOnTimeOrRateValue
    /// </summary>
    public const UInt32 ZoneControllerUILocalButtonPressFadeOnTimeOrRateValue = 13;

    /// <summary>
    /// Object: ZoneControllerUI Property: LocalButtonPressFadeOnType
    /// </summary>
    public const UInt32 ZoneControllerUILocalButtonPressFadeOnType = 15;

    /// <summary>
    /// Object: ZoneControllerUI Property: LongFadeToOffFadeType
    /// </summary>
    public const UInt32 ZoneControllerUILongFadeToOffFadeType = 16;

    /// <summary>
    /// Object: ZoneControllerUI Property: LongFadeToOffPrefadeTime
    /// </summary>
    public const UInt32 ZoneControllerUILongFadeToOffPrefadeTime = 17;

    /// <summary>
    /// Object: ZoneControllerUI Property: LongFadeToOffTimeOrRateValue
    /// </summary>
    public const UInt32 ZoneControllerUILongFadeToOffTimeOrRateValue = 18;

    /// <summary>
    /// Object: ZoneControllerUI Property: RaiseLowerRate
    /// </summary>
    public const UInt32 ZoneControllerUIRaiseLowerRate = 19;

    /// <summary>
    /// Object: ZoneControllerUI Property: RefSwitchLegController
    /// </summary>
    public const UInt32 ZoneControllerUIRefSwitchLegController = 20;

    /// <summary>
    /// Object: ZoneControllerUI Property: RefZoneID
    /// </summary>
    public const UInt32 ZoneControllerUIRefZoneID = 21;

    /// <summary>
    /// Object: ZoneControllerUI Property: SaveAlways
    /// </summary>
    public const UInt32 ZoneControllerUISaveAlways = 22;

    /// <summary>
    /// Object: ZoneControllerUI Property: SortOrder
    /// </summary>
    public const UInt32 ZoneControllerUISortOrder = 23;

    /// <summary>
    /// Object: ZoneControllerUI Property: ZoneOffIndicatorIntensity
    /// </summary>
    public const UInt32 ZoneControllerUIZoneOffIndicatorIntensity = 24;

    /// <summary>
    /// Object: ZoneControllerUI Property: ZoneOnIndicatorIntensity
    /// </summary>
    public const UInt32 ZoneControllerUIZoneOnIndicatorIntensity = 25;

    /// <summary>
    /// Object: ZoneControllerUI Property: ExtendedObjectID
    /// </summary>
    public const UInt32 ZoneControllerUIExtendedObjectID = 26;

    /// <summary>
    /// Object: SwitchLeg Property: Name
    /// </summary>
    public const UInt32 SwitchLegName = 0;

    /// <summary>
    /// Object: SwitchLeg Property: LowEnd
    /// </summary>
    public const UInt32 SwitchLegLowEnd = 1;

    /// <summary>
    /// Object: SwitchLeg Property: HighEnd
    /// </summary>
    public const UInt32 SwitchLegHighEnd = 2;

    /// <summary>
    /// Object: SwitchLeg Property: LoadType
    /// </summary>
    public const UInt32 SwitchLegLoadType = 3;

    /// <summary>
    /// Object: SwitchLeg Property: Etag
    /// </summary>
    public const UInt32 SwitchLegEtag = 4;

    /// <summary>
    /// Object: SwitchLeg Property: AbsoluteMaximumLevel
    /// </summary>
    public const UInt32 SwitchLegAbsoluteMaximumLevel = 5;

    /// <summary>
    /// Object: SwitchLeg Property: AbsoluteMinimumLevel
    /// </summary>
    public const UInt32 SwitchLegAbsoluteMinimumLevel = 6;

    /// <summary>
    /// Object: SwitchLeg Property: AFCI
    /// </summary>
    public const UInt32 SwitchLegAFCI = 7;

    /// <summary>
    /// Object: SwitchLeg Property: BallastInterfaceID
    /// </summary>
    public const UInt32 SwitchLegBallastInterfaceID = 8;

    /// <summary>
    /// Object: SwitchLeg Property: BurnInTime
    /// </summary>
    public const UInt32 SwitchLegBurnInTime = 9;

    /// <summary>
    /// Object: SwitchLeg Property: ControllableOutputNumber
    /// </summary>
    public const UInt32 SwitchLegControllableOutputNumber = 10;

    /// <summary>
    /// Object: SwitchLeg Property: ControllerID
    /// </summary>
    public const UInt32 SwitchLegControllerID = 11;

    /// <summary>
    /// Object: SwitchLeg Property: ElectronicBypassLevel
    /// </summary>
    public const UInt32 SwitchLegElectronicBypassLevel = 12;

    /// <summary>
    /// Object: SwitchLeg Property: EmergencyLevel
    /// </summary>
    public const UInt32 SwitchLegEmergencyLevel = 13;

    /// <summary>
    /// Object: SwitchLeg Property: EmergencyModeType
    /// </summary>
    public const UInt32 SwitchLegEmergencyModeType = 15;

    /// <summary>
    /// Object: SwitchLeg Property: EndOfLifeWarningTime
    /// </summary>
    public const UInt32 SwitchLegEndOfLifeWarningTime = 16;

    /// <summary>
    /// Object: SwitchLeg Property: Feed
    /// </summary>
    public const UInt32 SwitchLegFeed = 17;

    /// <summary>
    /// Object: SwitchLeg Property: InrushDelay
    /// </summary>
    public const UInt32 SwitchLegInrushDelay = 18;

    /// <summary>
    /// Object: SwitchLeg Property: IntegrationID
    /// </summary>
    public const UInt32 SwitchLegIntegrationID = 19;

    /// <summary>
    /// Object: SwitchLeg Property: IsNightLight
    /// </summary>
    public const UInt32 SwitchLegIsNightLight = 20;

    /// <summary>
    /// Object: SwitchLeg Property: IsTuningSettingsSupported
    /// </summary>
    public const UInt32 SwitchLegIsTuningSettingsSupported = 21;

    /// <summary>
    /// Object: SwitchLeg Property: LampRunHoursThreshold
    /// </summary>
    public const UInt32 SwitchLegLampRunHoursThreshold = 22;

    /// <summary>
    /// Object: SwitchLeg Property: LifeExpectancy
    /// </summary>
    public const UInt32 SwitchLegLifeExpectancy = 23;

    /// <summary>
    /// Object: SwitchLeg Property: ManualOverrideLevel
    /// </summary>
    public const UInt32 SwitchLegManualOverrideLevel = 24;

    /// <summary>
    /// Object: SwitchLeg Property: NightlightLevel
    /// </summary>
    public const UInt32 SwitchLegNightlightLevel = 25;

    /// <summary>
    /// Object: SwitchLeg Property: OutputNumberOnLink
    /// </summary>
    public const UInt32 SwitchLegOutputNumberOnLink = 26;

    /// <summary>
    /// Object: SwitchLeg Property: ProcessorLoadType
    /// </summary>
    public const UInt32 SwitchLegProcessorLoadType = 27;

    /// <summary>
    /// Object: SwitchLeg Property: SortOrder
    /// </summary>
    public const UInt32 SwitchLegSortOrder = 28;

    /// <summary>
    /// Object: SwitchLeg Property: RefZoneID
    /// </summary>
    public const UInt32 SwitchLegRefZoneID = 30;

    /// <summary>
    /// Object: SwitchLeg Property: GainGroupAssignedToID
    /// </summary>
    public const UInt32 SwitchLegGainGroupAssignedToID = 31;

    /// <summary>
    /// Object: SwitchLeg Property: ExtendedObjectID
    /// </summary>
    public const UInt32 SwitchLegExtendedObjectID = 32;

    /// <summary>
    /// Object: SwitchLegUIController Property: Etag
    /// </summary>
    public const UInt32 SwitchLegControllerEtag = 0;

    /// <summary>
    /// Object: SwitchLegUIController Property: SortOrder
    /// </summary>
    public const UInt32 SwitchLegControllerSortOrder = 1;

    /// <summary>
    /// Object: SwitchLegUIController Property: DeviceComponentNumber
    /// </summary>
    public const UInt32 SwitchLegControllerDeviceComponentNumber = 2;

    /// <summary>
    /// Object: SwitchLegUIController Property: CommMasterComponentNumber
    /// </summary>
    public const UInt32 SwitchLegControllerCommMasterComponentNumber = 3;

    /// <summary>
    /// Object: SwitchLegUIController Property: CommMasterDeviceID
    /// </summary>
    public const UInt32 SwitchLegControllerCommMasterDeviceID = 4;

    /// <summary>
    /// Object: SwitchLegUIController Property: OutputNumber
    /// </summary>
    public const UInt32 SwitchLegControllerOutputNumber = 5;

    /// <summary>
    /// Object: SwitchLegUIController Property: RaiseLowerConfiguration
    /// </summary>
    public const UInt32 SwitchLegControllerRaiseLowerConfiguration = 6;

    /// <summary>
    /// Object: SwitchLegUIController Property: AccessoryControlType
    /// </summary>
    public const UInt32 SwitchLegControllerAccessoryControlType = 7;

    /// <summary>
    /// Object: SwitchLegUIController Property: IsSpare
    /// </summary>
    public const UInt32 SwitchLegControllerIsSpare = 8;

    /// <summary>
    /// Object: SwitchLegUIController Property: PowerBoosterModelInfoID
    /// </summary>
    public const UInt32 SwitchLegControllerPowerBoosterModelInfoID = 9;

    /// <summary>
    /// Object: SwitchLegUIController Property: PowerBoosterChainCount
    /// </summary>
    public const UInt32 SwitchLegControllerPowerBoosterChainCount = 10;

    /// <summary>
    /// Object: SwitchLegUIController Property: IsInvalidLoadInterfaceSolution
    /// </summary>
    public const UInt32 SwitchLegControllerIsInvalidLoadInterfaceSolution = 11;

    /// <summary>
    /// Object: SwitchLegUIController Property: DimmingCurveType
    /// </summary>
    public const UInt32 SwitchLegControllerDimmingCurveType = 12;

    /// <summary>
    /// Object: SwitchLegUIController Property: DaylightingDesignType
    /// </summary>
    public const UInt32 SwitchLegControllerDaylightingDesignType = 13;

    /// <summary>
    /// Object: SwitchLegUIController Property: ExtendedObjectID
    /// </summary>
    public const UInt32 SwitchLegControllerExtendedObjectID = 14;

    /// <summary>
    /// Object: FixtureAssignment Property: RefFixtureId
    /// </summary>
    public const UInt32 FixtureAssignmentRefFixtureId = 0;

    /// <summary>
    /// Object: FixtureAssignment Property: NumberOfFixtures
    /// </summary>
    public const UInt32 FixtureAssignmentNumberOfFixtures = 1;

    /// <summary>
    /// Object: FixtureAssignment Property: SortOrder
    /// </summary>
    public const UInt32 FixtureAssignmentSortOrder = 2;

    /// <summary>
    /// Object: FixtureAssignment Property: Etag
    /// </summary>
    public const UInt32 FixtureAssignmentEtag = 3;

    /// <summary>
    /// Object: FixtureAssignment Property: ExtendedObjectID
    /// </summary>
    public const UInt32 FixtureAssignmentExtendedObjectID = 4;

    /// <summary>
    /// Object: Fixture Property: Name
    /// </summary>
    public const UInt32 FixtureName = 0;

    /// <summary>
    /// Object: Fixture Property: LoadType
    /// </summary>
    public const UInt32 FixtureLoadType = 1;

    /// <summary>
    /// Object: Fixture Property: PhaseControl
    /// </summary>
    public const UInt32 FixturePhaseControl = 2;

    /// <summary>
    /// Object: Fixture Property: AbsoluteMaximumColorTemperature
    /// </summary>
    public const UInt32 FixtureAbsoluteMaximumColorTemperature = 3;

    /// <summary>
    /// Object: Fixture Property: AbsoluteMinimumColorTemperature
    /// </summary>
    public const UInt32 FixtureAbsoluteMinimumColorTemperature = 4;

    /// <summary>
    /// Object: Fixture Property: AssociatedFixtureGrpId
    /// </summary>
    public const UInt32 FixtureAssociatedFixtureGrpId = 5;

    /// <summary>
    /// Object: Fixture Property: AbsoluteMinimumLevel
    /// </summary>
    public const UInt32 FixtureAbsoluteMinimumLevel = 6;

    /// <summary>
    /// Object: Fixture Property: AvailableFanModes
    /// </summary>
    public const UInt32 FixtureAvailableFanModes = 7;

    /// <summary>
    /// Object: Fixture Property: AvailableMiscFeatures
    /// </summary>
    public const UInt32 FixtureAvailableMiscFeatures = 8;

    /// <summary>
    /// Object: Fixture Property: AvailableOperatingModes
    /// </summary>
    public const UInt32 FixtureAvailableOperatingModes = 9;

    /// <summary>
    /// Object: Fixture Property: BallastFactor
    /// </summary>
    public const UInt32 FixtureBallastFactor = 10;

    /// <summary>
    /// Object: Fixture Property: BallastInfoId
    /// </summary>
    public const UInt32 FixtureBallastInfoId = 11;

    /// <summary>
    /// Object: Fixture Property: BallastInterfaceInfoId
    /// </summary>
    public const UInt32 FixtureBallastInterfaceInfoId = 12;

    /// <summary>
    /// Object: Fixture Property: BlankingPulse
    /// </summary>
    public const UInt32 FixtureBlankingPulse = 13;

    /// <summary>
    /// Object: Fixture Property: ExtendedObjectID
    /// </summary>
    public const UInt32 FixtureExtendedObjectID = 14;

    /// <summary>
    /// Object: Fixture Property: BlipTimeOffset
    /// </summary>
    public const UInt32 FixtureBlipTimeOffset = 15;

    /// <summary>
    /// Object: Fixture Property: BlipWidth
    /// </summary>
    public const UInt32 FixtureBlipWidth = 16;

    /// <summary>
    /// Object: Fixture Property: ChangeOverType
    /// </summary>
    public const UInt32 FixtureChangeOverType = 17;

    /// <summary>
    /// Object: Fixture Property: ContactClosureOutputType
    /// </summary>
    public const UInt32 FixtureContactClosureOutputType = 18;

    /// <summary>
    /// Object: Fixture Property: CoolDeltaStage1Off
    /// </summary>
    public const UInt32 FixtureCoolDeltaStage1Off = 19;

    /// <summary>
    /// Object: Fixture Property: CoolDeltaStage1On
    /// </summary>
    public const UInt32 FixtureCoolDeltaStage1On = 20;

    /// <summary>
    /// Object: Fixture Property: CoolDeltaStage2Off
    /// </summary>
    public const UInt32 FixtureCoolDeltaStage2Off = 21;

    /// <summary>
    /// Object: Fixture Property: CoolDeltaStage2On
    /// </summary>
    public const UInt32 FixtureCoolDeltaStage2On = 22;

    /// <summary>
    /// Object: Fixture Property: CurrentLoadTypePropertiesType
    /// </summary>
    public const UInt32 FixtureCurrentLoadTypePropertiesType = 23;

    /// <summary>
    /// Object: Fixture Property: DefaultPulseTime
    /// </summary>
    public const UInt32 FixtureDefaultPulseTime = 24;

    /// <summary>
    /// Object: Fixture Property: DimmingRange
    /// </summary>
    public const UInt32 FixtureDimmingRange = 25;

    /// <summary>
    /// Object: Fixture Property: EcoOffset
    /// </summary>
    public const UInt32 FixtureEcoOffset = 26;

    /// <summary>
    /// Object: Fixture Property: ElectronicBypassTime
    /// </summary>
    public const UInt32 FixtureElectronicBypassTime = 27;

    /// <summary>
    /// Object: Fixture Property: Etag
    /// </summary>
    public const UInt32 FixtureEtag = 28;

    /// <summary>
    /// Object: Fixture Property: FanType
    /// </summary>
    public const UInt32 FixtureFanType = 29;

    /// <summary>
    /// Object: Fixture Property: FilterChangeInterval
    /// </summary>
    public const UInt32 FixtureFilterChangeInterval = 30;

    /// <summary>
    /// Object: Fixture Property: FixtureDescription
    /// </summary>
    public const UInt32 FixtureFixtureDescription = 31;

    /// <summary>
    /// Object: Fixture Property: FixtureJogTime
    /// </summary>
    public const UInt32 FixtureFixtureJogTime = 32;

    /// <summary>
    /// Object: Fixture Property: FixtureLampType
    /// </summary>
    public const UInt32 FixtureFixtureLampType = 33;

    /// <summary>
    /// Object: Fixture Property: FixtureWattage
    /// </summary>
    public const UInt32 FixtureFixtureWattage = 34;

    /// <summary>
    /// Object: Fixture Property: FrequencyFiltering
    /// </summary>
    public const UInt32 FixtureFrequencyFiltering = 35;

    /// <summary>
    /// Object: Fixture Property: HardStart
    /// </summary>
    public const UInt32 FixtureHardStart = 36;

    /// <summary>
    /// Object: Fixture Property: HeatDeltaStage1Off
    /// </summary>
    public const UInt32 FixtureHeatDeltaStage1Off = 37;

    /// <summary>
    /// Object: Fixture Property: HeatDeltaStage1On
    /// </summary>
    public const UInt32 FixtureHeatDeltaStage1On = 38;

    /// <summary>
    /// Object: Fixture Property: HeatDeltaStage2Off
    /// </summary>
    public const UInt32 FixtureHeatDeltaStage2Off = 39;

    /// <summary>
    /// Object: Fixture Property: HeatDeltaStage2On
    /// </summary>
    public const UInt32 FixtureHeatDeltaStage2On = 40;

    /// <summary>
    /// Object: Fixture Property: HeatDeltaStage3Off
    /// </summary>
    public const UInt32 FixtureHeatDeltaStage3Off = 41;

    /// <summary>
    /// Object: Fixture Property: HeatDeltaStage3On
    /// </summary>
    public const UInt32 FixtureHeatDeltaStage3On = 42;

    /// <summary>
    /// Object: Fixture Property: InterlockDelay
    /// </summary>
    public const UInt32 FixtureInterlockDelay = 43;

    /// <summary>
    /// Object: Fixture Property: JogToLatchTime
    /// </summary>
    public const UInt32 FixtureJogToLatchTime = 44;

    /// <summary>
    /// Object: Fixture Property: LampQuantity
    /// </summary>
    public const UInt32 FixtureLampQuantity = 45;

    /// <summary>
    /// Object: Fixture Property: LampWattage
    /// </summary>
    public const UInt32 FixtureLampWattage = 46;

    /// <summary>
    /// Object: Fixture Property: LoadInterfaceId
    /// </summary>
    public const UInt32 FixtureLoadInterfaceId = 47;

    /// <summary>
    /// Object: Fixture Property: LoadInterfaceQuantity
    /// </summary>
    public const UInt32 FixtureLoadInterfaceQuantity = 48;

    /// <summary>
    /// Object: Fixture Property: MaintenanceInterval
    /// </summary>
    public const UInt32 FixtureMaintenanceInterval = 49;

    /// <summary>
    /// Object: Fixture Property: ManufacturerModel
    /// </summary>
    public const UInt32 FixtureManufacturerModel = 50;

    /// <summary>
    /// Object: Fixture Property: ManufacturerName
    /// </summary>
    public const UInt32 FixtureManufacturerName = 51;

    /// <summary>
    /// Object: Fixture Property: MaxCoolSetpoint
    /// </summary>
    public const UInt32 FixtureMaxCoolSetpoint = 52;

    /// <summary>
    /// Object: Fixture Property: MaxHeatSetpoint
    /// </summary>
    public const UInt32 FixtureMaxHeatSetpoint = 53;

    /// <summary>
    /// Object: Fixture Property: MinCoolSetpoint
    /// </summary>
    public const UInt32 FixtureMinCoolSetpoint = 54;

    /// <summary>
    /// Object: Fixture Property: MinHeatSetpoint
    /// </summary>
    public const UInt32 FixtureMinHeatSetpoint = 55;

    /// <summary>
    /// Object: Fixture Property: MinimHeatCoolSetpointDifference
    /// </summary>
    public const UInt32 FixtureMinimHeatCoolSetpointDifference = 56;

    /// <summary>
    /// Object: Fixture Property: MinimumOffTime
    /// </summary>
    public const UInt32 FixtureMinimumOffTime = 57;

    /// <summary>
    /// Object: Fixture Property: MinimumRunTime
    /// </summary>
    public const UInt32 FixtureMinimumRunTime = 58;

    /// <summary>
    /// Object: Fixture Property: NormalState
    /// </summary>
    public const UInt32 FixtureNormalState = 59;

    /// <summary>
    /// Object: Fixture Property: Notes
    /// </summary>
    public const UInt32 FixtureNotes = 60;

    /// <summary>
    /// Object: Fixture Property: NumberCoolStages
    /// </summary>
    public const UInt32 FixtureNumberCoolStages = 61;

    /// <summary>
    /// Object: Fixture Property: NumberFanStages
    /// </summary>
    public const UInt32 FixtureNumberFanStages = 62;

    /// <summary>
    /// Object: Fixture Property: NumberHeatStages
    /// </summary>
    public const UInt32 FixtureNumberHeatStages = 63;

    /// <summary>
    /// Object: Fixture Property: OperatingTemperatureAnticipator
    /// </summary>
    public const UInt32 FixtureOperatingTemperatureAnticipator = 64;

    /// <summary>
    /// Object: Fixture Property: OperatingTemperatureOffset
    /// </summary>
    public const UInt32 FixtureOperatingTemperatureOffset = 65;

    /// <summary>
    /// Object: Fixture Property: PriceCurrency
    /// </summary>
    public const UInt32 FixturePriceCurrency = 66;

    /// <summary>
    /// Object: Fixture Property: PriceValue
    /// </summary>
    public const UInt32 FixturePriceValue = 67;

    /// <summary>
    /// Object: Fixture Property: Slushing
    /// </summary>
    public const UInt32 FixtureSlushing = 68;

    /// <summary>
    /// Object: Fixture Property: SoftStart
    /// </summary>
    public const UInt32 FixtureSoftStart = 69;

    /// <summary>
    /// Object: Fixture Property: SoftwarePll
    /// </summary>
    public const UInt32 FixtureSoftwarePll = 70;

    /// <summary>
    /// Object: Fixture Property: SortOrder
    /// </summary>
    public const UInt32 FixtureSortOrder = 71;

    /// <summary>
    /// Object: Fixture Property: SystemType
    /// </summary>
    public const UInt32 FixtureSystemType = 72;

    /// <summary>
    /// Object: Fixture Property: TemperatureUnit
    /// </summary>
    public const UInt32 FixtureTemperatureUnit = 73;

    /// <summary>
    /// Object: Fixture Property: TimeToOff
    /// </summary>
    public const UInt32 FixtureTimeToOff = 74;

    /// <summary>
    /// Object: Fixture Property: Voltage
    /// </summary>
    public const UInt32 FixtureVoltage = 75;

    /// <summary>
    /// Object: Fixture Property: VoltageCompensationAlgorithm
    /// </summary>
    public const UInt32 FixtureVoltageCompensationAlgorithm = 76;

    /// <summary>
    /// Object: Fixture Property: VoltageCompensationDisabled
    /// </summary>
    public const UInt32 FixtureVoltageCompensationDisabled = 77;

    /// <summary>
    /// Object: Fixture Property: LowEnd
    /// </summary>
    public const UInt32 FixtureLowEnd = 78;

    /// <summary>
    /// Object: Fixture Property: HighEnd
    /// </summary>
    public const UInt32 FixtureHighEnd = 79;
    }
}
