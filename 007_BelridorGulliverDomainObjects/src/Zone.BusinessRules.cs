/*
 * Registers, once per process, every validation rule that guards a Zone, and ties each rule to a
 * message key and to the trigger that should run it. A trigger is either a command type or a Zone
 * property name taken with nameof. The command types are assigning an item, assigning to a link,
 * updating the assigned fixture, changing zone type, and enabling an HVAC daily schedule. Many
 * rule types are registered several times, once per trigger, so one check covers each path that
 * can alter a zone's loads, fixtures or links. The only shared state is whatever the rule types'
 * Create methods record.
 */
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects;

public partial class Zone : AssignableObjectBase, IComponent, IAreaBasedAssignableObject, IObjectActivationState, IGloballyUniquelyIdentifiable
{
    /// <summary>
    /// A static constructor runs exactly once, before the first Zone is created or any static
    /// member of Zone is used, so every registration below is in place before any zone can be
    /// touched. If any Create call throws, the runtime wraps the error in a
    /// TypeInitializationException, and the Zone type stays unusable for the rest of the process.
    /// </summary>
    static Zone()
    {
        // Argument order differs between calls: here the command type comes first, while elsewhere
        // typeof(Zone) comes first. Keep each call as written, because the two forms should not be
        // swapped without knowing how that rule's Create reads them.
        SWLwithDaliEmergencyUnitLoadCannotBeZoned.Create(typeof(AssignItemCommand), typeof(Zone), I18NStringKeys.DaliEmergencyUnitSwitchLegCannotBeZoned);
        CannotAssignZonesOfDifferentAreaOnQSG.Create(typeof(AssignItemCommand), typeof(Zone), I18NStringKeys.ZonesOfDifferentAreasCannotControlOneQSG);
        DaylightSensorMustOnDeviceForLoadDaylighting.Create(typeof(AssignItemCommand), typeof(Zone), I18NStringKeys.DesignerMsg_SensorDeviceZonedMulipleAreas);
        CanAssignZoneWithLockPresetAssignmentsToDevice.Create(typeof(AssignItemCommand), typeof(Zone), I18NStringKeys.CannotZoneLoadsWithLockPreset); 
        MultipleSwitchlegCannotBeAssignedToZone.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.MultipleSwitchlegCannotBeAssignedToZone);
        // MaxNumOfLoadsPerLinkRule is registered here and again for AssignToLinkCommand, for
        // LoadType and AssignedFixture edits, and for UpdateAssignedFixtureCommand, with message
        // keys that differ by trigger. The same load limit can therefore report different text
        // depending on which operation reached it.
        MaxNumOfLoadsPerLinkRule.Create(typeof(AssignItemCommand), typeof(Zone), I18NStringKeys.JanusMaxLoadZoneExceedsErrorMsg);
        MultiSWLCannotBeAssignedtoZoneWithSWLC.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.CannotAssignZoneWithMultiSwitchLegLoadToZone);
        MaxNumOfLoadsPerLinkRule.Create(typeof(AssignToLinkCommand), typeof(Zone), I18NStringKeys.DVSV_MessageDesignErrorsWarnings_ErrorMsg_MaxLoadPerMaestroExceeded);
        // Unlike the others, this rule takes a boolean instead of a trigger. Its message key is
        // also passed when MaxNumberOfSwitchLegOnZone is registered for AssignItemCommand and
        // UpdateAssignedFixtureCommand, so both rules surface the same text.
        Max99SwitchLegsPerZone.Create(typeof(Zone), false, I18NStringKeys.Max99SwitchLegsPerZone);            
        // Keying by nameof means renaming ZoneNumber renames the key with it; a hand-typed string
        // would not follow a rename.
        ZoneNumberUniqueAtSameLevel.Create(typeof(Zone), nameof(ZoneNumber), I18NStringKeys.ZoneObject_ZoneNumberUnique);
        // Range and uniqueness are separate rules on the same property, each with its own message,
        // so a number can fail one without the other.
        ZoneNumberRangeChecking.Create(typeof(Zone), nameof(ZoneNumber), I18NStringKeys.DesignerMsg_NumberOutsideOfValidRange);
        IsZoneLayerValidForFixtureType.Create(typeof(Zone), nameof(ZoneLayer), I18NStringKeys.DesignerMsg_LayerValueInvalid);       
        SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.ValuesAssignableToSwitchLegs);
        // This message key is a numeric value cast to I18NStringKey rather than a named member.
        // The same value is reused for CannotAssignSameZoneToGrafikEyeAndQSSlider and for the
        // AssignToLinkCommand registration of ZoneHasCompatibleSwitchLegsAssigned.
        ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(Zone), typeof(AssignItemCommand), (I18NStringKey)13938);
        ZoneHasSameLumarisLoadType.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.DesignerMsg_ZoneLumarisLoadsCannotBeZoned);
        CannotAssignSameZoneToGrafikEyeAndQSSlider.Create(typeof(Zone), typeof(AssignItemCommand), (I18NStringKey)13938);
        // ZoneHasCompatibleSwitchLegsAssigned runs for item assignment, link assignment and
        // fixture updates. The fixture-update registration passes a different numeric key.
        ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(Zone), typeof(AssignToLinkCommand), (I18NStringKey)13938);
        MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC);
        CanConnectMultiControlledZoneRemotely.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.CannotConnectMultiControlledZoneRemotely);
        ValidateIntegrationId.Create(typeof(Zone), nameof(IntegrationId), I18NStringKeys.IntegrationId_MustBe1Thru99);
        // Name carries two uniqueness rules, a general one and an HVAC one, each with its own
        // message, so a duplicate name may be reported by either or both.
        ZoneNameUniqueAtSameLevel.Create(typeof(Zone), nameof(Name), I18NStringKeys.ZoneObject_ZoneDescriptionUnique);
        HVACZoneUniqueName.Create(typeof(Zone), nameof(Name), I18NStringKeys.HVACZoneNameUnique);
        // Called with no arguments, so the target type, trigger and message are all fixed inside
        // the rule type rather than chosen here. The same holds for the other parameterless Create
        // calls below.
        SwitchLegOfSameZoneAssignedToDiffrentDMXDevices.Create();
        MaxZonesPerLoopRule.Create(typeof(AssignToLinkCommand), typeof(Zone), I18NStringKeys.MaxNumLoadsReached);
        MaxZonesOnEnclosureDeviceRule.Create(typeof(AssignToLinkCommand), typeof(Zone), I18NStringKeys.MaxNumOfLoadLimitReached); 
        MaxAssignedZoneCountOnLink.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.MaxAssignedZoneCountOnLink);
        HighEndsWithinRange.Create(typeof(Zone), nameof(HighEnd), I18NStringKeys.InValidHighEnds);
        LowEndsWithinRange.Create(typeof(Zone), nameof(LowEnd), I18NStringKeys.InValidHighEnds);
        MaxAssignedZoneCountOnLink.Create(typeof(Zone), typeof(AssignToLinkCommand), I18NStringKeys.MaxAssignedZoneCountOnLink);
        SingleRoomLinkRestrictionsRule.Create(typeof(AssignItemCommand), typeof(Zone), I18NStringKeys.LoadZoned_SingleRoomLinkLoad_ErrorMsg);
        LoadAssignedToCompatibleLinkRule.Create(typeof(AssignItemCommand), typeof(Zone), I18NStringKeys.ValuesAssignableToSwitchLegs);
        LoadAssignedToCompatibleLinkRule.Create(typeof(AssignToLinkCommand), typeof(Zone), I18NStringKeys.ValuesAssignableToSwitchLegs);
        NonDimmedEcoSystemSwitchLegsWithFirstOnFirstOffRaiseLowerConfig.Create();
        PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.PowerRateIsNotEqualInSwitchLegController);
        // MaxChannelCountOnDMX is bound to LoadType, to AssignedFixture and to
        // UpdateAssignedFixtureCommand. This covers both direct property edits and the
        // fixture-update command.
        MaxChannelCountOnDMX.Create(typeof(Zone), nameof(LoadType), I18NStringKeys.MaxChannelCountOnDMXExceeded);
        CannotEditMultipleSwitchlegZoneTotalFixtureQuantity.Create(typeof(Zone), nameof(TotalFixtureQuantity), I18NStringKeys.CannotEditTotalFixtureQuantityOnSwitchLeg);
        IsSensorCompatibleToNonEcoDevice.Create(typeof(Zone), nameof(LoadType), I18NStringKeys.ValuesAssignableToNonEcoLoads);
        // The property-keyed, ChangeZoneTypeCommand and UpdateAssignedFixtureCommand registrations
        // of LoadAssignedToCompatibleLinkRule share one numeric key. Its AssignItemCommand and
        // AssignToLinkCommand registrations use ValuesAssignableToSwitchLegs instead.
        LoadAssignedToCompatibleLinkRule.Create(typeof(Zone), nameof(LoadType), (I18NStringKey)4074);
        SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(Zone), nameof(LoadType), I18NStringKeys.EmergencyLimitExceededWithLoadTypeChanged);
        LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(Zone), nameof(LoadType), I18NStringKeys.CanSetNightLightErrMsg);
        SWLwithDaliEmergencyUnitLoadCannotBeZoned.Create(typeof(Zone), nameof(LoadType), I18NStringKeys.DaliEmergencyUnitSwitchLegCannotBeZoned);
        MaxNumOfLoadsPerLinkRule.Create(typeof(Zone), nameof(LoadType), I18NStringKeys.JanusMaxLoadZoneExceedsErrorMsg);
        // No message key is passed, so any text this rule reports is not chosen here. It is also
        // bound to AssignedFixture and UpdateAssignedFixtureCommand the same way.
        SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(Zone), nameof(LoadType));
        PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(Zone), nameof(LoadType), I18NStringKeys.VoltageIsNotEqualForLinkedSwitchLegController);
        OnlySameZoneLoadsCanBeAssignedOnDevice.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.OnlySameZoneLoadsCanBeAssignedOnDevice);
        MaxZonesPerLoopRule.Create(typeof(AssignItemCommand), typeof(Zone), I18NStringKeys.MaxNumLoadsReached);
        MaxChannelCountOnDMX.Create(typeof(Zone), nameof(AssignedFixture), I18NStringKeys.MaxChannelCountOnDMXExceeded);
        LoadAssignedToCompatibleLinkRule.Create(typeof(Zone), nameof(AssignedFixture), (I18NStringKey)4074);
        // ChangeZoneTypeCommand is checked by this rule,
        // SwitchLegAssignedToCompatibleSwitchLegController,
        // LoadTypeIsCompatibleWithEmergencyAndNightLightMode and
        // CannotUpdateFixtureControllerForLoadAlreadyConnected. A further rule that depends on
        // zone type needs its own registration for this command.
        LoadAssignedToCompatibleLinkRule.Create(typeof(ChangeZoneTypeCommand), typeof(Zone), (I18NStringKey)4074);        
        SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(Zone), nameof(AssignedFixture), I18NStringKeys.EmergencyLimitExceededWithLoadTypeChanged);
        SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(Zone), typeof(ChangeZoneTypeCommand), I18NStringKeys.EmergencyLimitExceededWithLoadTypeChanged);
        LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(Zone), nameof(AssignedFixture), I18NStringKeys.CanSetNightLightErrMsg);
        LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(Zone), typeof(ChangeZoneTypeCommand), I18NStringKeys.CanSetNightLightErrMsg);  
        SWLwithDaliEmergencyUnitLoadCannotBeZoned.Create(typeof(Zone), nameof(AssignedFixture), I18NStringKeys.DaliEmergencyUnitSwitchLegCannotBeZonedOnLumaris); 
        MaxNumOfLoadsPerLinkRule.Create(typeof(Zone), nameof(AssignedFixture), I18NStringKeys.JanusMaxLoadZoneExceedsErrorMsg);
        SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(Zone), nameof(AssignedFixture));
        PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(Zone), nameof(AssignedFixture), I18NStringKeys.VoltageIsNotEqualForLinkedSwitchLegController);
        PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(Zone), typeof(AssignToLinkCommand), I18NStringKeys.PowerRateIsNotEqualInSwitchLegController);
        // ZoneCompatibleToRemoteMaestro is registered for item assignment, LoadType,
        // AssignedFixture and fixture updates. A change to the zone's load after assignment
        // therefore reaches the same check as the assignment itself.
        MaxRemoteMaestrosPerZone.Create(typeof(AssignItemCommand), typeof(Zone), I18NStringKeys.MaxRemoteMaestrosPerZone); 
        ZoneCompatibleToRemoteMaestro.Create(typeof(AssignItemCommand), typeof(Zone), I18NStringKeys.ZoneCompatibleToRemoteMaestro);
        LUTELICompatibleDeviceRule.Create(typeof(Zone), nameof(LoadType), I18NStringKeys.DesignerMsg_SPMChannelDoesNotSupportLoadType);
        NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(Zone), nameof(LoadType), I18NStringKeys.NonEcoDeviceHasLoadsWithSameEmergencyStatus);
        ZoneCompatibleToRemoteMaestro.Create(typeof(Zone), nameof(LoadType), I18NStringKeys.ZoneCompatibleToRemoteMaestro);
        IsSensorCompatibleToNonEcoDevice.Create(typeof(Zone), nameof(AssignedFixture), I18NStringKeys.ValuesAssignableToNonEcoLoads);
        LUTELICompatibleDeviceRule.Create(typeof(Zone), nameof(AssignedFixture), I18NStringKeys.DesignerMsg_SPMChannelDoesNotSupportLoadType);
        NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(Zone), nameof(AssignedFixture), I18NStringKeys.NonEcoDeviceHasLoadsWithSameEmergencyStatus);
        ZoneCompatibleToRemoteMaestro.Create(typeof(Zone), nameof(AssignedFixture), I18NStringKeys.ZoneCompatibleToRemoteMaestro);
        MultiSWLCannotBeAssignedtoZoneWithSWLC.Create(typeof(Zone), nameof(AssignedFixture), I18NStringKeys.CannotAssignZoneWithMultiSwitchLegLoadToZone);
        UniqueFeedForDevice.Create(typeof(AssignItemCommand), typeof(Zone), I18NStringKeys.UniqueFeedForDeviceViolation); 
        MaxNumberOfSwitchLegOnZone.Create(typeof(AssignItemCommand), typeof(Zone), I18NStringKeys.Max99SwitchLegsPerZone);
        // Both QSG remote-assignment rules are registered for AssignItemCommand and
        // AssignToLinkCommand, so a zone reaching a device by either command is covered.
        RemotelyAssignedZonesOnQSGCannotBeAssignedOnAnotherQSGLocallyOrRemotely.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.QSG_RemotelyAssignedZoneCannotBeLocallyAssignedAgain);
        RemotelyAssignedZonesOnQSGCannotBeAssignedOnAnotherQSGLocallyOrRemotely.Create(typeof(Zone), typeof(AssignToLinkCommand), I18NStringKeys.QSG_RemotelyAssignedZoneCannotBeLocallyAssignedAgain);
        RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice.Create(typeof(Zone), typeof(AssignToLinkCommand), I18NStringKeys.RemoteZoneControlShouldBeAssignedOnSameLinkAsMasterDevice);
        RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.RemoteZoneControlShouldBeAssignedOnSameLinkAsMasterDevice);
        ZoneSpanningMultipleSystems.Create();
        IsZoneInTheSameAreaAsSliderCSD.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.ZoneCannotBeAssignedToSliderOnDifferentArea);
        TwoSlidersOnSameDeviceCannotControlOneZone.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.TwoSlidersOnSameDeviceCannotControlOneZone);
        ZoneCannotBeAssignedToMasterSlider.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.ZoneCannotBeAssignedToMasterSlider);
        MultipleDMXInputChannelsCannotControlOneZone.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.MultipleDMXInputChannelsCannotControlOneZone);
        MultipleDMXDevicesCannotControlOneArea.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.MultipleDMXDevicesCannotControlOneArea);
        // ZoneAssignedToCompatibleRemoteZoneControlUI has four registrations: LoadType,
        // AssignItemCommand, AssignedFixture and UpdateAssignedFixtureCommand. The message key
        // varies with the trigger.
        ZoneAssignedToCompatibleRemoteZoneControlUI.Create(typeof(Zone), nameof(LoadType), I18NStringKeys.ValuesAssignableToSwitchLegs);
        ZoneAssignedToCompatibleRemoteZoneControlUI.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.ValuesAssignableToSwitchLegs);
        ZoneAssignedToCompatibleRemoteZoneControlUI.Create(typeof(Zone), nameof(AssignedFixture), I18NStringKeys.EmergencyLimitExceededWithLoadTypeChanged);
        CanRemoteAssignZoneOnQSG.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.DesignerMsg_QKGRemoteChannelCanScreensLoadOfSameArea);
        // CanRemoteAssignZoneOnQSG is bound to both item assignment and fixture updates with the
        // same message, so replacing a fixture re-runs the same area check as assigning.
        CanRemoteAssignZoneOnQSG.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.DesignerMsg_QKGRemoteChannelCanScreensLoadOfSameArea);

        // The message is given as a literal key string rather than an I18NStringKeys member, so
        // the compiler does not check that the key exists.
        FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), "validation.mergeLoads.failureMessage");
        // ZoneDescription must match ^.{0,100}$, so its length is capped at 100 characters. For
        // example, a 100-character text passes, a 101-character text fails, and an empty
        // description passes.
        StringValidationRules.Create(typeof(Zone), nameof(ZoneDescription), I18NStringKeys.ZoneObject_ZoneDescription_TooLong,@"^.{0,100}$");
        // This pattern accepts empty text, a single non-whitespace character, or text whose first
        // and last characters are both non-whitespace. For example, "A" and "A B" pass, while "
        // A", "A " and a lone space fail. Both patterns are bound to ZoneDescription with separate
        // messages, so a 101-character text ending in a space fails both.
        StringValidationRules.Create(typeof(Zone), nameof(ZoneDescription), I18NStringKeys.ZoneObject_ZoneDescription_BeginOrEndWithSpace, @"^\S.*\S$|^\S$|^$");                
        
        // These three device-compatibility rules are bound to LoadType and AssignedFixture above.
        // Here they gain an AssignItemCommand trigger, and further down they gain
        // UpdateAssignedFixtureCommand.
        LUTELICompatibleDeviceRule.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.DesignerMsg_SPMChannelDoesNotSupportLoadType);
        IsSensorCompatibleToNonEcoDevice.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.ValuesAssignableToNonEcoLoads);
        NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.NonEcoDeviceHasLoadsWithSameEmergencyStatus);
        // UpdateAssignedFixtureCommand receives its own copy of most assignment-time checks, such
        // as link compatibility, loop and link counts, DMX channels and emergency mode. It also
        // receives fixture-only checks, such as load merging, zones per area, fixtures per load,
        // circuit length and enclosure power.
        LoadTypeCompatibleWithLoad.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.LoadTypeOrRatingsAreNotCompatible);
        // Another numeric key, used by this registration only; the one on
        // ZoneHasCompatibleSwitchLegsAssigned below is likewise used only there.
        CannotReplaceFixtureForAssignedZonePartially.Create(typeof(UpdateAssignedFixtureCommand), typeof(Zone), (I18NStringKey)25758);
        ZoneNumberRangeChecking.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.DesignerMsg_NumberOutsideOfValidRange);
        MaxNumberOfSwitchLegOnZone.Create(typeof(UpdateAssignedFixtureCommand), typeof(Zone), I18NStringKeys.Max99SwitchLegsPerZone);
        MaxNumberOfZonesPerArea.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.MaxNumberOfZonesPerAreaLimitReached);
        MaxNumFixturesPerLoad.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.MaxFixturesPerLoadLimitReached);
        ValidateFixtureLengthInCircuit.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.MaxFixtureInCircuitLimitReached);
        FixtureAssignedToFixtureAssignmentIsCompatible.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.FixtureAssignedToFixtureAssignmentIsCompatible);
        LoadAssignedToCompatibleLinkRule.Create(typeof(UpdateAssignedFixtureCommand), typeof(Zone), (I18NStringKey)4074);
        SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), (I18NStringKey)4074);
        LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.CanSetNightLightErrMsg);
        SWLwithDaliEmergencyUnitLoadCannotBeZoned.Create(typeof(UpdateAssignedFixtureCommand), typeof(Zone), I18NStringKeys.DaliEmergencyUnitSwitchLegCannotBeZonedOnLumaris);
        MaxNumOfLoadsPerLinkRule.Create(typeof(UpdateAssignedFixtureCommand), typeof(Zone), I18NStringKeys.DVSV_MessageDesignErrorsWarnings_ErrorMsg_MaxLoadPerMaestroExceeded);
        OnlySameZoneLoadsCanBeAssignedOnDevice.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.OnlySameZoneLoadsCanBeAssignedOnDevice);
        MaxZonesPerLoopRule.Create(typeof(UpdateAssignedFixtureCommand), typeof(Zone), I18NStringKeys.MaxNumLoadsReached);
        MaxAssignedZoneCountOnLink.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.MaxAssignedZoneCountOnLink);
        IsSensorCompatibleToNonEcoDevice.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.ValuesAssignableToNonEcoLoads);
        LUTELICompatibleDeviceRule.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.DesignerMsg_SPMChannelDoesNotSupportLoadType);
        NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.NonEcoDeviceHasLoadsWithSameEmergencyStatus);
        MaxChannelCountOnDMX.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.MaxChannelCountOnDMXExceeded);
        SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand));
        PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.VoltageIsNotEqualForLinkedSwitchLegController);
        MaximumPowerLimitForEnclosure.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.LK2PanelXChannelExceedurLimit);
        ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), (I18NStringKey)20095);
        ZoneCompatibleToRemoteMaestro.Create(typeof(UpdateAssignedFixtureCommand), typeof(Zone), I18NStringKeys.ZoneCompatibleToRemoteMaestro);
        ZoneAssignedToCompatibleRemoteZoneControlUI.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), (I18NStringKey)4074);
        MultiSWLCannotBeAssignedtoZoneWithSWLC.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.CannotAssignZoneWithMultiSwitchLegLoadToZone);
        BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.BallastFixtureCountExceedsLimit);
        CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.CannotUpdateFixtureControllerforLoadAssignedToLink);
        CannotZoneNonPFCLoadsAndPFCLoads.Create(typeof(Zone), typeof(UpdateAssignedFixtureCommand), I18NStringKeys.CannotAssignPFCandNonPFCLoads);
        DaylightSensorMustOnDeviceForLoadDaylighting.Create(typeof(UpdateAssignedFixtureCommand), typeof(Zone), I18NStringKeys.CannotUpdateFixtureControllerforLoadAssignedToLink);
        // CannotZoneNonPFCLoadsAndPFCLoads is registered for fixture updates, link assignment and
        // item assignment, all with the same message. Mixing the two kinds of load is therefore
        // checked on each of those commands.
        CannotZoneNonPFCLoadsAndPFCLoads.Create(typeof(Zone), typeof(AssignToLinkCommand), I18NStringKeys.CannotAssignPFCandNonPFCLoads);
        CannotAssignZonePartiallyAssignedOnSomeOtherDevice.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.ZoneCannotHaveMultipleFixtureAssignments);
        CannotAssignZonePartiallyAssignedOnSomeOtherDevice.Create(typeof(Zone), typeof(AssignToLinkCommand), I18NStringKeys.ZoneCannotHaveMultipleFixtureAssignments);
        // CannotUpdateFixtureControllerForLoadAlreadyConnected covers four triggers, all with one
        // message key: item assignment, AssignedFixture edits, zone-type changes and fixture
        // updates.
        CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.CannotUpdateFixtureControllerforLoadAssignedToLink );
        CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(Zone), nameof (AssignedFixture), I18NStringKeys.CannotUpdateFixtureControllerforLoadAssignedToLink);
        CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(Zone), typeof(ChangeZoneTypeCommand), I18NStringKeys.CannotUpdateFixtureControllerforLoadAssignedToLink);
        CannotZoneNonPFCLoadsAndPFCLoads.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.CannotAssignPFCandNonPFCLoads);
        // The phase-control check runs on item assignment, AssignedFixture edits and fixture
        // updates. The auto load type check below runs on item assignment and fixture updates
        // only.
        PhaseControlCompatibleForPhaseSelectableDevice.Create(typeof(AssignItemCommand), typeof(Zone), I18NStringKeys.PhaseControlForPhaseSelectableDevice);
        PhaseControlCompatibleForPhaseSelectableDevice.Create(typeof(Zone), nameof(AssignedFixture), I18NStringKeys.PhaseControlForPhaseSelectableDevice);
        PhaseControlCompatibleForPhaseSelectableDevice.Create(typeof(UpdateAssignedFixtureCommand), typeof(Zone), I18NStringKeys.PhaseControlForPhaseSelectableDevice);
        IsAutoLoadTypeCompatibleWithSelectedDevice.Create(typeof(AssignItemCommand), typeof(Zone), I18NStringKeys.AutoLoadTypeNotSupported);
        IsAutoLoadTypeCompatibleWithSelectedDevice.Create(typeof(UpdateAssignedFixtureCommand), typeof(Zone), I18NStringKeys.AutoLoadTypeNotSupported);
        MaximumPowerLimitForEnclosure.Create(typeof(SwitchLeg), nameof(TotalFixtureQuantity), I18NStringKeys.LK2PanelXChannelExceedurLimit);

        // The key here comes from ObjectActivationStatePropertyName rather than a nameof
        // expression. The rule is therefore tied to whatever name that member holds.
        ValidateObjectActivationState.Create(typeof(Zone), ObjectActivationStatePropertyName, I18NStringKeys.ZoneLabel_InUse);

        QSGCanControlSwitchlegOfSameArea.Create();
        // CanAddLoadToZoneRule is keyed to LoadType alone, with no command trigger registered
        // here.
        CanAddLoadToZoneRule.Create(typeof(Zone), nameof(LoadType), I18NStringKeys.UnableToAddLoadToZone);

        // Both receptacle-controller rules are registered for AssignItemCommand only.
        ReceptacleControllerCannotControlHigherAmperageReceptacle.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.ReceptacleControllerCannotControlHigherAmperageReceptacle);
        CannotUnzoneReceptacleController.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.CannotUnzoneReceptacleController);
        // The same generic rule, closed over PresetAssignment, is registered twice with different
        // messages: once for fixture updates and once for item assignment. The text shown depends
        // on which command carried the preset parameter.
        AssignmentCommandParameterHasValidValue< PresetAssignment >.Create(typeof(Zone), typeof( UpdateAssignedFixtureCommand), I18NStringKeys.CannotRemoveZoneDueToUnknownPreset );
        AssignmentCommandParameterHasValidValue< PresetAssignment >.Create(typeof(Zone), typeof( AssignItemCommand), I18NStringKeys.CompatiblePresetsAreNotSelectedOrNotExisted );
        // This is the only registration for EnableNextHvacDailyScheduleCommand, so the HVAC
        // daily-schedule path is checked by this rule alone.
        CanEnableDailyScheduleUnderDeviceRule.Create(typeof(EnableNextHvacDailyScheduleCommand), typeof(Zone), I18NStringKeys.RetailOne_OnlyOneScheduleAllowedErrorMsg);
        // Only the Zone type is passed, so neither a trigger nor a message is chosen here.
        CheckValidRaiseLowerConfiguration.Create(typeof(Zone));
        // New registrations belong inside this constructor, so they take effect before first use
        // of Zone like the rest.
        CanAssignLoadToInlineDimmer.Create(typeof(Zone), typeof(AssignItemCommand), I18NStringKeys.CannotAssignLoadToInlineDimmer);
    }
}
