/*
 * Catalogue of database integrity issue kinds that the integrity checks can report. Members 1 to
 * 42 have explicit values, and every later member takes the previous value plus one. No member is
 * 0, so default(DatabaseIntegrityIssueType) matches no named issue. Only some members carry an
 * I18NInformation number. The rest have none attached, so any code that reads that attribute must
 * allow for it being absent.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity
{
    /// <summary>
    /// Describes the list of integrity issues with the Enclosure DIs.
    /// </summary>
    public enum DatabaseIntegrityIssueType
    {
        /// <summary>
        /// Fixture is assigned to zone and the switchleg associated with zone is missing.
        /// </summary>
        [I18NInformation(35872)]
        SwitchLegMissingForZone = 1,

        /// <summary>
        /// Fixture has missing parent TLink node in the Chain.
        /// </summary>
        [I18NInformation(36213)]
        BelridorParentMissingForFixture = 2,

        /// <summary>
        /// Domain object has modelinfo which is not valid.
        /// </summary>
        InvalidModelInfo = 3,

        /// <summary>
        /// Domain object is missing its modelinfo.
        /// </summary>
        MissingModelInfo = 4,

        /// <summary>
        /// Belridor 'parent' is missing for Belridor product.
        /// </summary>
        [I18NInformation(36392)]
        BelridorParentMissing = 5,
        
        /// <summary>
        /// Defines issue where multiple child of parent exist in the project.
        ///</summary>
        [I18NInformation(36402)]
        MultipleChildsOfParentExists=6,

        /// <summary>
        ///  Defines issue where the type does not match the paramtetrs valid for the assignment command.
        /// </summary>
        MismatchedAssignmentCommandParameterType=7,

        /// <summary>
        ///  Advanced toggle programming model is missing a preset.
        /// </summary>
        [I18NInformation(36416)]
        AdvancedToggleProgrammingModelMissingPreset = 8,

        /// <summary>
        ///  Duplicate preset assignments exist for a button.
        /// </summary>
        [I18NInformation(36443)]
        DuplicateButtonPresetAssignments = 9,

        /// <summary>
        ///  Timeclock with duplicate AstroEvents. Ex: Two sunrise event exist.
        /// </summary>
        [I18NInformation(36448)]
        DuplicateTimeclockPresetAssignments = 10,

        /// <summary>
        /// Explicitly 11, filling the gap between 10 and 12. Unlike both of its neighbours, it has
        /// no summary and no I18NInformation.
        /// </summary>
        ControllingProcessorMissingForActivatedDevice = 11,

        /// <summary>
        ///  Go to load state assignment command parameters conflict with each other.
        /// </summary>
        [I18NInformation(36498)]
        ConflictingGoToLoadStateAssignmentCommandParameters = 12,

        /// <summary>
        /// Area with duplicate modes. Ex: Two day mode exist.
        /// </summary>
        DuplicateAreaModeExists = 13,

        /// <summary>
        /// Activated device is missing button group
        /// </summary>
        ButtonGroupMissing = 14,

        /// <summary>
        /// Graphical Belridor Product is missing Graphical Link Color Association
        /// </summary>
        MissingGraphicalLinkColorAssociation = 15,

        /// <summary>
        /// Two device with same address exist on the link.
        /// </summary>
        DuplicateAddressOnLink = 16,

        /// <summary>
        /// Assignmend command has parameter whose group type is not supported by command.
        /// </summary>
        UnknownAssignmentCommandGroup = 17,

        /// <summary>
        /// ControlStation DI when it has a relation to the control station device. Orphant controlstation device.
        /// </summary>
        ControlStationChildDeviceMissing = 18,

        /// <summary>
        /// All falg is true for zonepreset assignment in areascene.
        /// </summary>
        [I18NInformation(36754)]
        ZonePresetAssignmentsMissingForAreaScene = 19,

        /// <summary>
        /// Duplicate button group information by same type.
        /// </summary>
        ExtraButtonGroup = 20,

        /// <summary>
        /// Power Drawing device is supposed to be a child of PowerSupplying device.
        ///</summary>
        PowerSupplyChildTlinksMissing = 21,

        /// <summary>
        /// Load shed information is missing for programming model.
        ///</summary>
        LoadshedDetailsMissing = 22,

        /// <summary>
        /// ButtonInfo is missing for Program Button.
        ///</summary>
        ButtonInfoMissing = 23,

        /// <summary>
        /// SingleActionProgrammingModel is missing a preset.
        ///</summary>
        [I18NInformation(36443)]
        SingleActionProgrammingModelMissingPreset = 24,

        /// <summary>
        /// ShadeGroup domain is missing.
        /// </summary>
        ShadeGroupMissing = 25,

        /// <summary>
        /// Area group defined at project level does not has any associated area
        /// </summary>
        AreaGroupWithoutAnyAssociatedArea = 26,

        /// <summary>
        /// Leaf arae has one or many group type missing for which no associated area defined for the area group
        /// </summary>
        MissingOneOrMoreAreaGroupAssociationsForLeafArea = 27,

        /// <summary>
        /// Mismatch in sheet and area group name
        /// </summary>
        MismatchInSheetAndAreaGroupName = 28,

        /// <summary>
        /// 		Orphan Time Clock Event Schedule By Day
        /// </summary>
        OrphanTimeClockEventScheduleByDay = 29,

        /// <summary>
        /// Circular Dependency In Time clock
        /// </summary>
        [I18NInformation(36941)]
        CircularDependencyInTimeclock = 30,

        /// <summary>
        /// HVAC has wrong min and max setpoint
        /// </summary>
        WrongHVACMinMaxSetpoint = 31,

        /// <summary>
        /// When device with same serial number is present for a device type family.
        /// </summary>
        DuplicateEnclosureDeviceSerialNumber = 32,

        /// <summary>
        /// Defines issues where the Chromazone preset values are greater than it's actual possible preset parameter.
        /// </summary>
        InvalidWarmDimCurveForChromazonePresetAssignment = 33,

        /// <summary>
        /// Rule to detect the issue And display the error  If one more Shade toggle programming present with same preset type under same shade.
        /// </summary>
        ShadeToggleProgrammingContainsInvalidPresetAssignment = 34,

        /// <summary>
        /// Rule to detect the issue And display the error  If one more Shade toggle programming present with same Shared preset under same shade.
        /// </summary>
        ShadeToggleProgrammingContainsInvalidSharedPreset = 35,

        /// <summary>
        /// Rule to detect if Security Mode Sequence is not present.
        /// </summary>
        SecurityModeSequenceMissing = 36,

        /// <summary>
        /// Auxillary Wallstation Nightlight device is missing Zonable in Assigned info, so the device will not turn on.
        /// </summary>
        AWNMissingAssignedZonable = 37,

        /// <summary>
        /// Rule to check for missing Area in graphical floor plan.
        /// </summary>
        [I18NInformation(37153)]
        MissingSheetAreaButFloorplanPresent = 38,

        /// <summary>
        /// Rule to check whether there is a missing preset in NLO -> presence detection event programming model
        /// </summary>
        [I18NInformation(37360)]
        MissingPresetForNLO = 39,

        /// <summary>
        /// Emitter is missing its controller.
        /// </summary>
        [I18NInformation(37228)]
        EmitterMissingController = 40,
        /// <summary>
        /// Assignment information is missing for the device.
        /// </summary>
        MissingAssignableObject = 41,

        /// <summary>
        /// Advanced toggle programming model must have at least one preset.
        /// </summary>
        AdvancedConditionalProgrammingModelMissingPreset = 42,

        /// <summary>
        /// The first implicit member, so it is 43, one more than
        /// AdvancedConditionalProgrammingModelMissingPreset. From here on, inserting or reordering
        /// a member changes the number of every member after it, and any stored or compared integer
        /// then changes meaning.
        /// </summary>
        ZoneMissing,

        /// <summary>
        /// 44 by position.
        /// </summary>
        TLinkNodeMissingDevice,

        /// <summary>
        /// 45 by position.
        /// </summary>
        DomainMissingHyperionInfo,

        /// <summary>
        /// 46 by position.
        /// </summary>
        OrphanSceneController,

        /// <summary>
        /// 47 by position.
        /// </summary>
        MissingProgrammingModelForCciSensorConnection,
        
        /// <summary>
        /// 48 by position.
        /// </summary>
        OrphanEngravingStyle,

        /// <summary>
        /// 49 by position.
        /// </summary>
        DuplicateXidForChromaZone,

        /// <summary>
        /// 50 by position.
        /// </summary>
        ChildNotMarkedDeleted,

        /// <summary>
        /// 51 by position.
        /// </summary>
        ChildSensorMissing,

        /// <summary>
        /// 52 by position. Its I18NInformation attribute does not affect the number.
        /// </summary>
        [I18NInformation(37563)]
		MissingShadeGroupSceneProgramming,

        /// <summary>
        /// Link Node is present without associated link, Ex : Transformer Module have a link node associated withtout any physical device with it.
        /// The database is no more supporting this type of UI pattern.
        /// </summary>
        InValidLinkNode,

        /// <summary>
        /// Check whether the subsystem has a valid cert to save the project.
        /// </summary>
        InvalidSubSystemCert,

        /// <summary>
        /// Checks whether the button group information id of area tunable white object and tunable white object matches.
        /// </summary>
        [I18NInformation(36322)]
        ButtonGroupInfoIdMismatch,

        /// <summary>
        /// Checks whether there are duplicate security mode sequence which has same preset.
        /// </summary>
        DuplicateSecurityModeSequence,

        /// <summary>
        /// Checks whether there are toggle programming under time clock event as well as variable programming is used.
        /// </summary>
        ToggleProgrammingUnderTimeClockEventVariableProgramming,
        // members named by 007, written here; numbers not in the first commit
        MissingUnitSystem = 58,
        EmbeddedSensorMissingEnclosure = 59,
        EmbeddedGreenSenseSensorMissingControlStationDevice = 60,
        MultipleRootArea = 61
    }
}
