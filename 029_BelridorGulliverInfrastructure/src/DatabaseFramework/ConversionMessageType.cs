/*
 * Labels the messages raised while converting a project database, one per kind of change or
 * problem found; Unknown is 0, and the other values count up from 1 by declaration order.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
public enum ConversionMessageType
{
    Unknown = 0,
    LinkAssignmentBusinessRulesValidation,
    ButtonGroupUpdateOnQSEIO,
    IncomaptibleLoadUnassignmentFromDevice,
    PresetAssignmentOfHyperionInfoExists,
    LoopNameAndColorUpdate,
    IncompatibleSensorUnassigmentFormDevice,
    IncompatibleLUTELIWithPowerSupplyUnassignment,
    CompatibleInterfaceAssigned,        // This is the only non-error in the current list
    LocationNoLongerSupported,
    AddressNotProvidedToAllTelneriaEliOnPowerPanelLink,  // Caught on import, but better to have it caught in conversion for cleanup
    /// <summary>
    /// Set explicitly to 12, while the member above is implicitly 10, so 11 has no member. Later
    /// members count on from here: ProcessorsWithIncorrectLinks is 13 and IncompatibleDevice is 23.
    /// </summary>
    PanelModelNumberUpdated = 12,                   // Caught on import, but prevents problems on conversion if not up front
    ProcessorsWithIncorrectLinks,        // Caught on import, but better to have it caught in conversion for cleanup
    RemovedDaylightFromLimelight,
    LinklocalProcessorsSetToDHCP,       // Alert on conversion only
    PegasusProcessorDeleted,            // Alert on conversion of older version
    SystemAddressOfProcessorSystemUpdated,  // Alert on conversion
    ZoneAssignmentsConflictWithAreaSceneAssignment, // Occupancy (+ scheduled to be removed) issues caught up-front.  Here, there are conflicting assignments under the bridged devices
    AssignBACnetIds,        // New BACnet ID's have been assigned to BACnet enabled objects
    RemoveTPMfromZoneToggle, // TPM information has been removed from zone toggle
    UncertifiedDevice,     //Uncertified devices exist in the project and the user is not entitled to any license
    ResetProjectSettingColorForDevices, //Reset device color assigned due to changes product entitlements settings
    /// <summary>
    /// Every value above is positional apart from 0 and 12. A member inserted anywhere but after
    /// this one renumbers all the implicit members that follow it.
    /// </summary>
    IncompatibleDevice, //The device is not compatible

    // The members that the project conversion steps (052) name.
    AdditionalInformation,
    BsoSizeOfEqual25,
    Btn003ButtonLEDFollowsEntityToFollowsModified,
    ConvertFromBase,
    DeletionWarning,
    DesignerWizardWarning,
    ElectricalSourcesNotMigratedOver,
    Error,
    FRCInfo,
    GreenButtonDefaults,
    IncorrectLinkTypeIdentified,
    Information,
    MessageDialog,
    PegasusCleanup,
    ProjectConversionFailed,
    ProjectSQLWarning,
    QSRepeaterHavingInvalidMultiplexFactorIdentifier,
    RemoteAssignmentConvertedInformation,
    ShadePresetWarning,
    ThereIsInvalidDistanceInDataSliceModels,
    UnassignZones,
    Updated,
    Warn,
    Warning,
    WarningWithMyBelridorMessage,
    WrongXPDimmingPanel,
    cmtProjectAnalyticMessage,
    cmtProjectWarning,
    // members named by 007, written here; numbers not in the first commit
    DeviceWithWrongPowerInterface = 52,
    RemovedRegionsForNonPylonSwitchLegs = 53,
    RemoveEcoDaliFromStandAloneLink = 54
}
}
