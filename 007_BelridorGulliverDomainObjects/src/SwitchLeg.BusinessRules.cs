/*
 * Registers the validation rules that apply to SwitchLeg objects, all inside the static
 * constructor. Each call ties a rule class to SwitchLeg and to one trigger, paired with a message
 * key. The trigger is either a single SwitchLeg property, named through nameof, or a command type
 * that acts on a SwitchLeg. Many rule classes are registered several times, once per property or
 * command they guard, and one message key can back several different rules. The class also
 * implements the capability interfaces listed in its declaration.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class SwitchLeg : AssignableObjectBase,
        ILampSettingsContainerOwner,
        IObjectActivationState,
        IZonable,
        IDaylightable,
        IBelridorCloudSyncable,
        IMyProjectSyncable,
        IEmergencyLoad
    {
        #region Static Constructor

        /// <summary>
        /// The runtime runs this block at most once, before the first SwitchLeg is created or any
        /// static member is used, so no rule below exists until the type is first touched. If any
        /// Create call throws here, the type initializer fails and every later use of SwitchLeg
        /// throws TypeInitializationException. A new check for this load type is added as one more
        /// call in this block. Deleting a call drops that check for every SwitchLeg.
        /// </summary>
        static SwitchLeg()
        {
            // This call takes a type, a boolean and a message key, but no property name or command
            // type, so this call does not bind it to a single property or command.
            Max99FixturesPerSwitchLeg.Create(typeof(SwitchLeg), false, I18NStringKey.MaxNumberOfFixturesPerSwitchLegRangeValidationFailureMessage);
            // HighEnd and LowEnd each get their own range rule, and both reuse the fixture-count
            // message key passed to the rule above. A failure on either level is therefore paired
            // with that same key.
            HighEndsWithinRange.Create(typeof(SwitchLeg), nameof(HighEnd), I18NStringKey.MaxNumberOfFixturesPerSwitchLegRangeValidationFailureMessage);
            LowEndsWithinRange.Create(typeof(SwitchLeg), nameof(LowEnd), I18NStringKey.MaxNumberOfFixturesPerSwitchLegRangeValidationFailureMessage);
            ProgrammedOffLevelWithinRange.Create(typeof(SwitchLeg), nameof(ProgrammedOffLevel), I18NStringKey.InvalidBelridorCloudProgrammedOffLevel);
            // EmergencyModeType is guarded by the six calls starting here.
            // LUTELICompatibleDeviceRule is registered once for that property and once more for
            // Voltage.
            EmergencyModeIsCompatibleWithLoadType.Create(typeof(SwitchLeg), nameof(EmergencyModeType), I18NStringKey.IncompatibleLoadTypeForEmergency);
            EmergencyDeviceRule.Create(typeof(SwitchLeg), nameof(EmergencyModeType), I18NStringKey.SwitchLegEmergencyCommandlAcceptabilityCheck);
            LUTELICompatibleDeviceRule.Create(typeof(SwitchLeg), nameof(EmergencyModeType), I18NStringKey.SwitchLegEmergencyCommandlAcceptabilityCheck);
            LUTELICompatibleDeviceRule.Create(typeof(SwitchLeg), nameof(Voltage), I18NStringKey.SwitchLegEmergencyCommandlAcceptabilityCheck);
            IsSensorCompatibleToNonEcoDevice.Create(typeof(SwitchLeg), nameof(EmergencyModeType), I18NStringKey.CannotAssignLoadToIncompatibleLink);
            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(SwitchLeg), nameof(EmergencyModeType), I18NStringKey.NonEcoDeviceLoadsEmergencyStatusMismatch);
            // This call passes no type, property, command or message key, so nothing about what it
            // checks is set from this class.
            SwitchlegsWithZeroWattage.Create();
            // Load names here and ControllableOutputNumber further down each have their own
            // uniqueness rule. Both are registered on the property, so they apply when that
            // property changes.
            LoadNameUniqueAtSameLevel.Create(typeof(SwitchLeg), nameof(Name), I18NStringKey.LoadNameShouldBeUnique);
            AbsoluteMinimumLevelWithInRange.Create(typeof(SwitchLeg), nameof(AbsoluteMinimumLevel), I18NStringKey.FixtureVirtualLimitOutOfrange);
            // Command-bound rules start here. Argument order varies between rule classes: this
            // call passes the command type first and SwitchLeg second, while
            // MaxAssignedZoneCountOnLink two lines down passes SwitchLeg first. When a rule class
            // is registered again, use the same order as its existing calls.
            CannotAssignZonesOfDifferentAreaOnQSG.Create(typeof(AssignToLinkCommand), typeof(SwitchLeg), I18NStringKey.CannotAssignLoadsFromDifferentAreaForQSG);
            DaylightSensorMustOnDeviceForLoadDaylighting.Create(typeof(AssignToLinkCommand), typeof(SwitchLeg), I18NStringKey.DuplicateOccSensorError);
            MaxAssignedZoneCountOnLink.Create(typeof(SwitchLeg), typeof(AssignToLinkCommand), I18NStringKey.LinkNodeDevicesExceedMaxSwitchlegChase);
            RestrictLoadOnSwlcAndBallastLinkTogetherOnSameDevice.Create(typeof(AssignToLinkCommand), typeof(SwitchLeg), I18NStringKey.LinkNodeDevicesExceedMaxSwitchlegChase);
            MaximumLoadSupportedForQSDinPanel.Create(typeof(SwitchLeg), typeof(AssignToLinkCommand), I18NStringKey.MaximumLoadSupportedForQSD);
            // The same rule class guards both ControllableOutputNumber and Feed, with a different
            // message key for each property.
            SwitchLegFeedAndControllableOutputNumberValidationRule.Create(typeof(SwitchLeg), nameof(ControllableOutputNumber), I18NStringKey.ControllableOutputNumberRangeValidationFailureMessage);
            SwitchLegFeedAndControllableOutputNumberValidationRule.Create(typeof(SwitchLeg), nameof(Feed), I18NStringKey.FeedRangeValidationFailureMessage);
            SwitchLegControllableOutputNumberUniqueAtSameLevel.Create(typeof(SwitchLeg), nameof(ControllableOutputNumber), I18NStringKey.ControllableOutputNumberShouldBeUnique);
            // ManualOverrideLevel and ElectronicBypassLevel each get a range rule, registered per
            // property.
            ManualOverrideLevelRangeChecking.Create(typeof(SwitchLeg), nameof(ManualOverrideLevel), I18NStringKey.ADVIP_QS_LoadShed_LevelValidator);
            ElectronicBypassLevelRangeChecking.Create(typeof(SwitchLeg), nameof(ElectronicBypassLevel), I18NStringKey.ElectronicBypassLevelRangeValidationFailureMessage);
            OnlySameZoneLoadsCanBeAssignedOnDevice.Create(typeof(SwitchLeg), typeof(AssignToLinkCommand), I18NStringKey.CannotAssignLoadsAssignedToDifferenZone);
            LoadAssignedToCompatibleLinkRule.Create(typeof(AssignToLinkCommand), typeof(SwitchLeg), I18NStringKey.CannotAssignLoadToIncompatibleLink);
            // PowerAndVoltageCompatibleWithSwitchLegController is registered seven times in this
            // block. The triggers are AssignToLinkCommand, AssignFixtureGroupCommand,
            // MoveChildCommand, SplitFixtureAssignmentCommand, MergeLoadCommand, and the Voltage
            // and Feed properties. Each registration has its own message key.
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(SwitchLeg), typeof(AssignToLinkCommand), I18NStringKey.SwitchLeg_Voltage_VoltageCompatibilityCheck);
            // BallastInterface has two rules, so a change to it is checked by both.
            CanAssignOnlyBallastInterface.Create(typeof(SwitchLeg), nameof(BallastInterface), I18NStringKey.CannotAssignLoadToFluorescentInterface);
            CanModifySwitchlegInterface.Create(typeof(SwitchLeg), nameof(BallastInterface), I18NStringKey.CannotModifySwitchlegInterface);
            MaxZonesPerLoopRule.Create(typeof(AssignToLinkCommand), typeof(SwitchLeg), I18NStringKey.ExceedMaxZonePerLink);
            // This is the only rule in the block bound to DeleteCommand.
            CannotUnassignOrDeleteLastThirdPartyHVACZone.Create(typeof(DeleteCommand), typeof(SwitchLeg), I18NStringKey.CannotUnassignLastThirdPartyZone);
            RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice.Create(typeof(SwitchLeg), typeof(AssignToLinkCommand), I18NStringKey.RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice);
            // This is the only rule in the block bound to UpdateLampSettingsCommand.
            LampSettingsRangeValidations.Create(typeof(UpdateLampSettingsCommand), typeof(SwitchLeg), I18NStringKey.LampSettingRangeValidationFailureMessage);
            // Rules bound to AssignFixtureGroupCommand start here. Two of them, here and
            // ZoneAssignedToCompatibleRemoteZoneControlUI, share the same message key.
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(SwitchLeg), typeof(AssignFixtureGroupCommand), I18NStringKey.TimeClockMode_InhibitChaseTime_RangeValidationFailureMessage);
            LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(SwitchLeg), typeof(AssignFixtureGroupCommand), I18NStringKey.IncompatibleLoadTypeForEmergencyAndNightLight);
            SWLwithDaliEmergencyUnitLoadCannotBeZoned.Create(typeof(AssignFixtureGroupCommand), typeof(SwitchLeg), I18NStringKey.SwitchlegDaliEmergencyUnitAreConnected);
            MaxNumOfLoadsPerLinkRule.Create(typeof(AssignFixtureGroupCommand), typeof(SwitchLeg), I18NStringKey.MaxLoadsPerLink);
            // MaxNumOfLoadsPerLinkRule covers both AssignFixtureGroupCommand, on the line above,
            // and AssignToLinkCommand, here, with the same key.
            MaxNumOfLoadsPerLinkRule.Create(typeof(AssignToLinkCommand),typeof(SwitchLeg),I18NStringKey.MaxLoadsPerLink);
            // SwitchlegTotalWattageLessThanBMJXPJRatingRule is registered five times. For
            // AssignFixtureGroupCommand, MoveChildCommand and the Voltage property it gets no
            // message key. For SplitFixtureAssignmentCommand and MergeLoadCommand it gets
            // ExceedMaxPowerPerDevice.
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(SwitchLeg), typeof(AssignFixtureGroupCommand));
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(SwitchLeg), typeof(AssignFixtureGroupCommand), I18NStringKey.SwitchLeg_Fixture_Voltage_IncompatibleMessage);
            ZoneAssignedToCompatibleRemoteZoneControlUI.Create(typeof(SwitchLeg), typeof(AssignFixtureGroupCommand), I18NStringKey.TimeClockMode_InhibitChaseTime_RangeValidationFailureMessage);
            MultiSWLCannotBeAssignedtoZoneWithSWLC.Create(typeof(SwitchLeg), typeof(AssignFixtureGroupCommand), I18NStringKey.CannotHaveMoreThanOneLoadForControlTypeOnSingleLoop);
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(SwitchLeg), typeof(AssignFixtureGroupCommand), I18NStringKey.OnlyAssignUnassignedFixtureToZeroOutputLoad);
            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(SwitchLeg), typeof(AssignFixtureGroupCommand), I18NStringKey.CannotUpdateFixtureControllerForLoadAlreadyConnected);
            FixtureAssignedToFixtureAssignmentIsCompatible.Create(typeof(SwitchLeg), typeof(AssignFixtureGroupCommand), I18NStringKey.FixtureSwitchLegIncompatibilityMessage);
            DimmingRangeShouldBeLessThanOrEqualsToLowEnd.Create(typeof(SwitchLeg), nameof(LowEnd), I18NStringKey.DimmingRange_Low_high_Fail);
            // CannotZoneNonPFCLoadsAndPFCLoads and BallastAndFixtureCountWithinRangeForPFCLoads
            // both act on AssignToLinkCommand. The count rule is registered again later for
            // AddNewChildCommand, MoveChildCommand and MergeLoadCommand, with a different key each
            // time.
            CannotZoneNonPFCLoadsAndPFCLoads.Create(typeof(SwitchLeg), typeof(AssignToLinkCommand), I18NStringKey.NonPfcWithPfcLoadsZoningNotAllowedMessage);
            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(SwitchLeg), typeof(AssignToLinkCommand), I18NStringKey.PFC_Switchleg_Count);
            OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(SwitchLeg), typeof(AssignToLinkCommand), I18NStringKey.OutputAndInputIncompatible);
            SingleRoomLinkRestrictionsRule.Create(typeof(AssignToLinkCommand), typeof(SwitchLeg), I18NStringKey.AddSingleRoomLinkErrorDevices);
            // Rules bound to AddNewChildCommand start here. MaxNumFixturesPerLoad,
            // ValidateFixtureLengthInCircuit and OnlySameWiringControlTypesCanBeMergedInLoad
            // reappear below for MoveChildCommand and MergeLoadCommand. A change to those checks
            // should keep all three registrations in step.
            MaxNumFixturesPerLoad.Create(typeof(SwitchLeg), typeof(AddNewChildCommand), I18NStringKey.MaxNumberOfFixturesInCircuit);
            ValidateFixtureLengthInCircuit.Create(typeof(SwitchLeg), typeof(AddNewChildCommand), I18NStringKey.CircuitLengthValidation);
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(SwitchLeg), typeof(AddNewChildCommand), I18NStringKey.OnlyAssignUnassignedFixtureToZeroOutputLoad);
            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(SwitchLeg), typeof(AddNewChildCommand), I18NStringKey.PfcLumCountRestriction);
            TunableFixtureMustBeInFixtureGroup.Create(typeof(SwitchLeg), typeof(AddNewChildCommand), I18NStringKey.TunableLightSourceTypeCannotBeAddedToGridError);
            // Rules bound to MoveChildCommand start here and run through
            // CanMergeReceptacleDevices. Most of this set is repeated for MergeLoadCommand.
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(SwitchLeg), typeof(MoveChildCommand), I18NStringKey.OnlyAssignUnassignedFixtureToZeroOutputLoad);
            FixtureVoltageShouldBeSameWithinLoad.Create(typeof(SwitchLeg), typeof(MoveChildCommand), I18NStringKey.FixtureVoltageShouldBeSameWithinLoad);
            // This call and its MergeLoadCommand counterpart pass the message key as a string
            // literal instead of an I18NStringKey member. A search through I18NStringKey will not
            // find these two keys.
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(SwitchLeg), typeof(MoveChildCommand), "validation.mergeLoads.failureMessage");
            MaxNumFixturesPerLoad.Create(typeof(SwitchLeg), typeof(MoveChildCommand), I18NStringKey.MaxNumberOfFixturesInCircuit);
            ValidateFixtureLengthInCircuit.Create(typeof(SwitchLeg), typeof(MoveChildCommand), I18NStringKey.CircuitLengthValidation);
            LoadCannotHaveMultipleFixtureAssignmentsWithSameFixture.Create(typeof(SwitchLeg), typeof(MoveChildCommand), I18NStringKey.LoadCannotHaveMultipleFixtureAssignmentsWithSameFixture);
            // VerifyThatAllFixtureAssignmentsResideInSameArea passes the command type first,
            // unlike its neighbours. The MergeLoadCommand registration below uses the same order.
            VerifyThatAllFixtureAssignmentsResideInSameArea.Create(typeof(MoveChildCommand), typeof(SwitchLeg), I18NStringKey.FixtureAssignmentsMoveFailureMessage);
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(SwitchLeg), typeof(MoveChildCommand));
            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(SwitchLeg), typeof(MoveChildCommand), I18NStringKey.PfcLumCountRestriction);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(SwitchLeg), typeof(MoveChildCommand), I18NStringKey.SwitchLeg_Fixture_Voltage_IncompatibleMessage);
            MaximumPowerLimitForEnclosure.Create(typeof(SwitchLeg), typeof(MoveChildCommand), I18NStringKey.UMPowerLimitBrightMoveWarning);
            ReceptacleControllerCannotControlHigherAmperageReceptacle.Create(typeof(SwitchLeg), typeof(MoveChildCommand), I18NStringKey.ReceptacleControllerCannotHaveHigherAmperageReceptacle);
            // CanMergeReceptacleDevices gets OnlyAssignUnassignedFixtureToZeroOutputLoad for
            // MoveChildCommand but NotSameDeviceInReceptacle for MergeLoadCommand.
            CanMergeReceptacleDevices.Create(typeof(SwitchLeg), typeof(MoveChildCommand), I18NStringKey.OnlyAssignUnassignedFixtureToZeroOutputLoad);
            // These three calls are the only rules bound to SplitFixtureAssignmentCommand. The
            // last two share the ExceedMaxPowerPerDevice key.
            MaxNumberOfSwitchLegOnZone.Create(typeof(SplitFixtureAssignmentCommand), typeof(SwitchLeg), I18NStringKey.MaxNumberOfSwitchlegsInZoneOrPartition);
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(SwitchLeg), typeof(SplitFixtureAssignmentCommand), I18NStringKey.ExceedMaxPowerPerDevice);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(SwitchLeg), typeof(SplitFixtureAssignmentCommand), I18NStringKey.ExceedMaxPowerPerDevice);
            // Rules bound to MergeLoadCommand start here. They mirror the MoveChildCommand set and
            // add CanMergeLoadsWithcompatibleSwitchlegcontroller, along with the NonEcoDevice and
            // LUTELI emergency rules registered near the end of the block.
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(SwitchLeg), typeof(MergeLoadCommand), I18NStringKey.OnlyAssignUnassignedFixtureToZeroOutputLoad);
            FixtureVoltageShouldBeSameWithinLoad.Create(typeof(SwitchLeg), typeof(MergeLoadCommand), I18NStringKey.FixtureVoltageShouldBeSameWithinLoad);
            ValidateFixtureLengthInCircuit.Create(typeof(SwitchLeg), typeof(MergeLoadCommand), I18NStringKey.CircuitLengthValidation);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(SwitchLeg), typeof(MergeLoadCommand), "validation.mergeLoads.failureMessage");
            MaxNumFixturesPerLoad.Create(typeof(SwitchLeg), typeof(MergeLoadCommand), I18NStringKey.MaxNumberOfFixturesInCircuit);
            VerifyThatAllFixtureAssignmentsResideInSameArea.Create(typeof(MergeLoadCommand), typeof(SwitchLeg), I18NStringKey.FixtureAssignmentsMoveFailureMessage);
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(SwitchLeg), typeof(MergeLoadCommand), I18NStringKey.ExceedMaxPowerPerDevice);
            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(SwitchLeg), typeof(MergeLoadCommand), I18NStringKey.PfcLumCountRestriction);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(SwitchLeg), typeof(MergeLoadCommand), I18NStringKey.ExceedMaxPowerPerDevice);
            MaximumPowerLimitForEnclosure.Create(typeof(SwitchLeg), typeof(MergeLoadCommand), I18NStringKey.UMPowerLimitBrightMoveWarning);
            ReceptacleControllerCannotControlHigherAmperageReceptacle.Create(typeof(SwitchLeg), typeof(MergeLoadCommand), I18NStringKey.ReceptacleControllerCannotHaveHigherAmperageReceptacle);
            CanMergeReceptacleDevices.Create(typeof(SwitchLeg), typeof(MergeLoadCommand), I18NStringKey.NotSameDeviceInReceptacle);
            CanMergeLoadsWithcompatibleSwitchlegcontroller.Create(typeof(SwitchLeg), typeof(MergeLoadCommand), I18NStringKey.InCompatibleSwitchlegControllers);
            // The same rule class is registered for ten properties, from Voltage through
            // SoftStart, each with the same message key. The rule class receives the property name
            // on each call, and every registration shares one message key.
            CannotChangeSwitchlegPropertiesWhenUserDefinedFixturesPresentInSwitchleg.Create(typeof(SwitchLeg), nameof(Voltage), I18NStringKey.SwitchLeg_Fixture_Voltage_IncompatibleMessage);
            CannotChangeSwitchlegPropertiesWhenUserDefinedFixturesPresentInSwitchleg.Create(typeof(SwitchLeg), nameof(PhaseControl), I18NStringKey.SwitchLeg_Fixture_Voltage_IncompatibleMessage);
            CannotChangeSwitchlegPropertiesWhenUserDefinedFixturesPresentInSwitchleg.Create(typeof(SwitchLeg), nameof(VoltageCompensationAlgorithm), I18NStringKey.SwitchLeg_Fixture_Voltage_IncompatibleMessage);
            CannotChangeSwitchlegPropertiesWhenUserDefinedFixturesPresentInSwitchleg.Create(typeof(SwitchLeg), nameof(JogTime), I18NStringKey.SwitchLeg_Fixture_Voltage_IncompatibleMessage);
            CannotChangeSwitchlegPropertiesWhenUserDefinedFixturesPresentInSwitchleg.Create(typeof(SwitchLeg), nameof(TimeToOff), I18NStringKey.SwitchLeg_Fixture_Voltage_IncompatibleMessage);
            CannotChangeSwitchlegPropertiesWhenUserDefinedFixturesPresentInSwitchleg.Create(typeof(SwitchLeg), nameof(InterlockDelay), I18NStringKey.SwitchLeg_Fixture_Voltage_IncompatibleMessage);
            CannotChangeSwitchlegPropertiesWhenUserDefinedFixturesPresentInSwitchleg.Create(typeof(SwitchLeg), nameof(JogToLatchTime), I18NStringKey.SwitchLeg_Fixture_Voltage_IncompatibleMessage);
            CannotChangeSwitchlegPropertiesWhenUserDefinedFixturesPresentInSwitchleg.Create(typeof(SwitchLeg), nameof(SoftwarePll), I18NStringKey.SwitchLeg_Fixture_Voltage_IncompatibleMessage);
            CannotChangeSwitchlegPropertiesWhenUserDefinedFixturesPresentInSwitchleg.Create(typeof(SwitchLeg), nameof(Slushing), I18NStringKey.SwitchLeg_Fixture_Voltage_IncompatibleMessage);
            CannotChangeSwitchlegPropertiesWhenUserDefinedFixturesPresentInSwitchleg.Create(typeof(SwitchLeg), nameof(SoftStart), I18NStringKey.SwitchLeg_Fixture_Voltage_IncompatibleMessage);
            // PhaseControl is guarded by three rules: the user-defined-fixture rule above, this
            // inline dimmer rule, and PhaseControlCompatibleForPhaseSelectableDevice two lines
            // down.
            CanAssignLoadToInlineDimmer.Create(typeof(SwitchLeg), nameof(PhaseControl), I18NStringKey.ValidPhaseControl);
            // Voltage ends up with five property rules: the LUTELI, user-defined-fixture and
            // wattage rules, the power-and-voltage rule on the next line, and
            // ZoneCompatibleToRemoteMaestro.
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(SwitchLeg), nameof(Voltage));
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(SwitchLeg), nameof(Voltage), I18NStringKey.CompatibleVoltageForDevice);
            // Feed is guarded by three registrations: the range rule with its own key, this
            // power-and-voltage check, and UniqueFeedForDevice on UpdateFeedToSwitchLegCommand.
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(SwitchLeg), nameof(Feed), I18NStringKey.SwitchLeg_Fixture_Voltage_IncompatibleMessage);
            PhaseControlCompatibleForPhaseSelectableDevice.Create(typeof(SwitchLeg), nameof(PhaseControl), I18NStringKey.CompatibleLoadsOnHW);
            IsAutoLoadTypeCompatibleWithSelectedDevice.Create(typeof(SwitchLeg), nameof(LoadType), I18NStringKey.CompatibleLoadTypeOnHW);
            // The activation-state rule is bound through ObjectActivationStatePropertyName rather
            // than nameof, so it tracks whatever property name that value holds.
            ValidateObjectActivationState.Create(typeof(SwitchLeg), ObjectActivationStatePropertyName, I18NStringKey.sProjectActivationStateDeviceValidation);
            ZoneCompatibleToRemoteMaestro.Create(typeof(SwitchLeg), nameof(Voltage), I18NStringKey.IncompatibleVoltageRemoteMaestroSwitchLeg);
            // More AssignToLinkCommand rules, registered after the earlier block for that command.
            // Link assignment is checked by every AssignToLinkCommand registration in this
            // constructor, wherever it appears.
            CanAssignFixtureOnStandAloneLink.Create(typeof(AssignToLinkCommand), typeof(SwitchLeg), I18NStringKey.StandAloneSwitchlegsCannotBeAssignedToLink);
            CannotAssignExternalLoadOnFixtureController.Create(typeof(SwitchLeg), typeof(AssignToLinkCommand), I18NStringKey.CannotUpdateFixtureControllerForLoadAlreadyConnected);
            MaxSensorLinkAssociationsOnLink.Create(typeof(AssignToLinkCommand), typeof(SwitchLeg), I18NStringKey.ExceedMaxSensorLinkAssociationsOnLink);
            CanConnectMultiControlledZoneRemotely.Create(typeof(SwitchLeg), typeof(AssignToLinkCommand), I18NStringKey.CannotZoneRemoteControlWithMultiZonedLoad);
            CanRemoteAssignZoneOnQSG.Create(typeof(SwitchLeg), typeof(AssignToLinkCommand), I18NStringKey.CanNotAssignMultipleLoadsForQsGroupedMsg);
            // SetEmergencyLevelForSwitchLegAndGraphicalItem is checked by three rules:
            // EmergencyDeviceRule here, LUTELICompatibleDeviceRule and
            // EmergencyModeIsCompatibleWithLoadType. Two of these are also registered on the
            // EmergencyModeType property, so an emergency level set through the command is checked
            // by command registrations of those same rule classes.
            EmergencyDeviceRule.Create(typeof(SwitchLeg), typeof(SetEmergencyLevelForSwitchLegAndGraphicalItem), I18NStringKey.SwitchLegEmergencyCommandlAcceptabilityCheck);
            // LUTELICompatibleDeviceRule has six registrations in all. They cover the
            // EmergencyModeType and Voltage properties and the AssignToLinkCommand,
            // SetEmergencyLevelForSwitchLegAndGraphicalItem, MergeLoadCommand and MoveChildCommand
            // commands.
            LUTELICompatibleDeviceRule.Create(typeof(SwitchLeg), typeof(AssignToLinkCommand), I18NStringKey.SwitchLegEmergencyCommandlAcceptabilityCheck);
            LUTELICompatibleDeviceRule.Create(typeof(SwitchLeg), typeof(SetEmergencyLevelForSwitchLegAndGraphicalItem), I18NStringKey.SwitchLegEmergencyCommandlAcceptabilityCheck);
            LUTELICompatibleDeviceRule.Create(typeof(SwitchLeg), typeof(MergeLoadCommand), I18NStringKey.MergeLoadIncompatableDeviceForEmergencyFluorescentFixture);
            LUTELICompatibleDeviceRule.Create(typeof(SwitchLeg), typeof(MoveChildCommand), I18NStringKey.MergeLoadIncompatableDeviceForEmergencyFluorescentFixture);
            // NonEcoDeviceHasLoadsWithSameEmergencyStatus covers both the EmergencyModeType
            // property and MergeLoadCommand, with a separate key for the merge case.
            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(SwitchLeg), typeof(MergeLoadCommand), I18NStringKey.MergeLoadIncompatableDeviceForEmergencyFluorescentFixture);
            EmergencyModeIsCompatibleWithLoadType.Create(typeof(SwitchLeg), typeof(SetEmergencyLevelForSwitchLegAndGraphicalItem), I18NStringKey.IncompatibleLoadTypeForEmergency);
            // This is the only rule bound to UpdateCircuitOrderCommand.
            ValidateCircuitOrderOfLoad.Create(typeof(SwitchLeg), typeof(UpdateCircuitOrderCommand), I18NStringKey.IncompatibleLoadTypeForEmergency);
            RestrictZonableAssignmentOnZonableController.Create(typeof(AssignToLinkCommand), typeof(SwitchLeg), I18NStringKey.CannotZoneLoadWithDeviceController);
            // DaylightingDesignType has only this one rule.
            ValidateDaylightingDesignType.Create(typeof(SwitchLeg), nameof(DaylightingDesignType), I18NStringKey.CannotConnectDaylightModeAsEchoOnShade);
            // This is the only rule bound to UpdateFeedToSwitchLegCommand, and it passes the
            // command type first.
            UniqueFeedForDevice.Create(typeof(UpdateFeedToSwitchLegCommand), typeof(SwitchLeg), I18NStringKey.UpdateFeedForDeviceCommand_ValidationRule_DuplicateFeed);
        }
        #endregion
    }
}
