/*
 * Checks that a load's phase-control setting is one the dimming device driving it can handle, both
 * when a property changes and before a command runs. Each ValidateRule entry walks from the
 * changed object to the SwitchLeg and its ControlStationDevice. The IsCompatibleForDevice
 * overloads then narrow this down to one model check keyed on the device's ModelInfo. The
 * outputNumber field is shared state: each ValidateRule resets it to zero, and only the command
 * paths that assign a controller set it, which decides whether AllowRuleBypass may call
 * IsPHPMSupported. A failing check leaves errorMessageStringKey and tokenReplacementValues set for
 * the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Built only through the Create factories, one per base constructor; they differ in whether
    /// the rule is bound to a property or to a command type.
    /// </summary>
    internal class PhaseControlCompatibleForPhaseSelectableDevice : PreValidationBusinessRuleBase
    {
        #region Fields

        /// <summary>
        /// Controller output number for the current validation. Zero means no output is known,
        /// which disables the IsPHPMSupported branch of AllowRuleBypass. Because it is an instance
        /// field, every ValidateRule call must reset it before any compatibility check reads it.
        /// </summary>
        private ushort outputNumber;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for rules where strings are preloaded into these fields.
        /// </summary>
        private PhaseControlCompatibleForPhaseSelectableDevice(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Both constructors tag failures with the same error code, so a failure reports one
            // code whichever way the rule is bound.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.PhasControlCompatibility;
        }

        /// <summary>
        /// Constructor for rules where strings are preloaded into these fields.
        /// </summary>
        private PhaseControlCompatibleForPhaseSelectableDevice(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.PhasControlCompatibility;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Create a PhaseControlCompatibleForPhaseSelectableDevice with all the strings preloaded into these fields..
        /// </summary>
        public static PhaseControlCompatibleForPhaseSelectableDevice Create(Type domainObjectType, string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            return new PhaseControlCompatibleForPhaseSelectableDevice(domainObjectType, propertyName, errorMessageStringKey);

        }

        public static PhaseControlCompatibleForPhaseSelectableDevice Create(Type commandType, Type domainObjectType,
            I18NStringKey errorMessageStringKey)
        {
            return new PhaseControlCompatibleForPhaseSelectableDevice(commandType, domainObjectType, errorMessageStringKey);
        }


        /// <summary>
        /// Property-level check. For a Fixture target the value is its new PhaseControl, and every
        /// switch leg it is assigned through is checked. For a SwitchLeg target the value is the
        /// phase control. For Zone and FixtureAssignment targets the value is a Fixture whose own
        /// PhaseControl is checked. Any other combination leaves the result true.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isPhaseControlCompatible = true;
            // Reset so that a value left over from an earlier command validation cannot enable the
            // IsPHPMSupported bypass here.
            outputNumber = 0; //Zero by default
            var fixture = target as Fixture;
            if (fixture != null)
            {
                var phaseControl = (PhaseControl)propertyValue;
                var failedSwitchLegList = new List<SwitchLeg>();
                // Every assignment is checked, not just the first, so the error can list each
                // failing leg. A leg that is null or has no controller counts as compatible.
                foreach (var fixtureAssignment in fixture.GetAllFixtureAssignments())
                {
                    //check for compatibility for each assigned switch leg                    
                    var switchLeg = fixtureAssignment.GetAncestorObject(ObjectType.SwitchLeg) as SwitchLeg;
                    if (!IsCompatibleForDevice(phaseControl, switchLeg))
                    {
                        failedSwitchLegList.Add(switchLeg);
                    }
                }

                // Example: legs A, B and C with only B failing gives a one-item list and false.
                isPhaseControlCompatible = failedSwitchLegList.Count == 0;

                if (!isPhaseControlCompatible)
                {
                    // Called after the loop because each per-leg check rewrites
                    // tokenReplacementValues; this replaces them with the message for the whole
                    // fixture.
                    SetErrorMessageForIncompatibleFixtureAssignments(fixture, failedSwitchLegList, phaseControl);
                }
            }

            // A Fixture target falls through here and its result stands: its property value is a
            // PhaseControl, so the Fixture cast below yields null.
            var switchLeg1 = target as SwitchLeg;
            if (switchLeg1 != null)
            {
                isPhaseControlCompatible = IsCompatibleForDevice((PhaseControl)propertyValue, switchLeg1);
            }
            else
            {
                var fixtureObject = propertyValue as Fixture;
                //if both controller zone and fixture are available
                if (fixtureObject != null)
                {
                    var zone = target as Zone;
                    if (zone != null)
                    {
                        // Only the zone's first assigned switch leg is checked.
                        var switchLeg = zone.GetAssignedSwitchLegs().FirstOrDefault();
                        isPhaseControlCompatible = IsCompatibleForDevice(fixtureObject.PhaseControl, switchLeg);
                    }
                    else
                    {
                        var fixtureAssignment = target as FixtureAssignment;
                        // The pattern both casts the ancestor and skips the check when the
                        // assignment has no SwitchLeg ancestor.
                        if (fixtureAssignment != null && fixtureAssignment.GetAncestorObject(ObjectType.SwitchLeg) is SwitchLeg switchLeg)
                        {
                            // choose the error message depending on whether the switch leg is assigned to a switch leg controller
                            if(switchLeg.IsAssignedToSwitchLegController)
                            {
                                errorMessageStringKey = StringsEN.PhaseControl_PhotocellInvalid_ErrorMessage;
                            }
                            else
                            {
                                errorMessageStringKey = StringsEN.Fixture_WrongPhaseControl_Error;
                                // create plain string format
                                tokenReplacementValues = Array.Empty<object>();
                            }

                            // The message key above is chosen before this check so that it is
                            // already in place if the check fails.
                            isPhaseControlCompatible = IsCompatibleForDevice(fixtureObject.PhaseControl, switchLeg);
                        }
                    }
                }
            }

            return isPhaseControlCompatible;
        }

        /// <summary>
        /// Resolves the device for a leg. Returns true when the leg is null or has no zonable
        /// controller, since there is then no device to compare against.
        /// </summary>
        private bool IsCompatibleForDevice(PhaseControl phaseControl, SwitchLeg parentSwitchLeg)
        {
            bool isPhaseControlCompatible = true;

            if (parentSwitchLeg?.ZonableControllerAssignedTo != null)
            {
                // The device is the nearest ControlStationDevice ancestor of the controller, not
                // of the leg. It is null if there is none, and the next overload treats null as
                // compatible.
                var parentControlStationDevice = parentSwitchLeg.ZonableControllerAssignedTo.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
                isPhaseControlCompatible = IsCompatibleForDevice(phaseControl, parentSwitchLeg, parentControlStationDevice);
            }

            return isPhaseControlCompatible;
        }

        /// <summary>
        /// A null device passes. Otherwise the model check runs unless AllowRuleBypass reports that
        /// the load is, or can be, behind the PHPM interface.
        /// </summary>
        private bool IsCompatibleForDevice(PhaseControl phaseControl, SwitchLeg parentSwitchLeg, ControlStationDevice parentControlStationDevice)
        {
            var isPhaseControlCompatible = true;

            if (parentControlStationDevice != null)
            {
                // allow phase control rule when a load is connected to PHPM
                if (!AllowRuleBypass(parentSwitchLeg, parentControlStationDevice))
                {
                    isPhaseControlCompatible = IsCompatibleForDevice(phaseControl, parentSwitchLeg.LoadType, parentControlStationDevice.ModelInfo);
                }
            }

            return isPhaseControlCompatible;
        }

        /// <summary>
        /// Innermost check, by model. It sets tokenReplacementValues to the phase-control text on
        /// every call, even when the check passes, so any caller that builds its own message must
        /// do so after calling it.
        /// </summary>
        private bool IsCompatibleForDevice(PhaseControl phaseControl, LoadType loadType, ModelInfo newModelInfo)
        {
            //set default as true
            bool isCompatibleForDevice = true;
            tokenReplacementValues = new object[]
            {
                BelridorEnum.GetValueString(phaseControl),
            };
            // Values other than the three cases keep the default true. Example: Forward against a
            // model whose Id is in ReverseOnlyDevices returns false; Reverse against the same
            // model returns true unless that Id is also in ForwardOnlyDevices.
            switch (phaseControl)
            {
                case PhaseControl.AutoDetect:
                    // Check whether the currently selected device can NOT support AutoDetect
                    if (PhaseControlHelper.IsDeviceNotSupportAutoDetectLoadTypeAndPhaseControl(newModelInfo))
                    {
                        isCompatibleForDevice = false;
                    }
                    break;
                case PhaseControl.Forward:
                    // Check whether the currently selected device is a Reverse-Only device
                    if (PhaseControlHelper.ReverseOnlyDevices.Contains(newModelInfo.Id))
                    {
                        isCompatibleForDevice = false;
                    }
                    break;
                case PhaseControl.Reverse:
                    // Check whether the currently selected device is a Forward-Only device
                    if (PhaseControlHelper.ForwardOnlyDevices.Contains(newModelInfo.Id))
                    {
                        isCompatibleForDevice = false;
                    }
                    break;
            }
            return isCompatibleForDevice;
        }


        /// <summary>
        /// Validates compatibility between Phase Control settings and model devices. 
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            //set default as true
            var isCompatibleForDevice = true;
            // Command-level check, tried per target kind in order, where a branch that applies
            // returns early. Resetting outputNumber here matters because only the
            // controller-assignment branches below set it, and AllowRuleBypass reads it.
            outputNumber = 0; //Zero by default
            // A missing command or target lets the command through rather than failing it.
            if ((command == null) || (target == null))   //unexpected scenario, continue
            {
                isCompatibleForDevice = true;
                return isCompatibleForDevice;
            }

            // A ControlStationDevice target with any other command falls through to the later
            // branches.
            if (target is ControlStationDevice)
            {
                //For changing devices. 
                var modelInfoChangeCommand = command as ChangeModelInfoForDeviceCommand;
                if (modelInfoChangeCommand != null)
                {
                    // Only the first switch leg with a non-null fixture list, and only that list's
                    // first fixture, stand in for the whole device.
                    var switchLeg1 = ((ControlStationDevice)target).GetAssignedSwitchLegs().FirstOrDefault(switchLeg => switchLeg.AssignedFixture != null);

                    // With no such leg, switchLeg1?.AssignedFixture.Count is null, and null > 0 is
                    // false, so the model change is allowed.
                    if (switchLeg1?.AssignedFixture.Count > 0)
                    {
                        // The model the command will set is checked, not the device's current one.
                        // An existing PHPM connection short-circuits the model check.
                        isCompatibleForDevice = IsPHPMConnected(switchLeg1) || IsCompatibleForDevice(switchLeg1.AssignedFixture[0].PhaseControl, switchLeg1.LoadType, modelInfoChangeCommand.NewModelInfo);
                    }

                    return isCompatibleForDevice;
                }
            }

            //If it's a AssignItemCommand operation to assign a zone to controller 
            var assignCommand = command as AssignItemCommand;
            if (assignCommand != null)
            {
                var controllerZone = target as SwitchLegController;
                if (controllerZone != null)
                {
                    //bug fix: The phase control compatibility checks fails when a SWL is direct connected to a Controller.
                    var switchLeg1 = assignCommand.Child as SwitchLeg;
                    if (switchLeg1 != null)
                    {
                        //PH3-5395 - Need to validate whether the existing fixture is compatible with the switchleg on assigning new controller. Validating the compatibility against the old controller will fail if the loads have incompatibility.
                        var controlStationDevice = controllerZone.BelridorParent as ControlStationDevice;
                        if (controlStationDevice != null)
                        {
                            // Setting the output here lets AllowRuleBypass ask IsPHPMSupported
                            // whether this output could take the PHPM interface for the leg.
                            outputNumber = controllerZone.OutputNumber;

                            // The leg's first fixture is checked against the device gaining the
                            // leg, not the leg's current controller.
                            if (switchLeg1.AssignedFixture.Count > 0)
                            {
                                isCompatibleForDevice = IsCompatibleForDevice(switchLeg1.AssignedFixture.FirstOrDefault().PhaseControl, switchLeg1, controlStationDevice);
                            }

                            // When the controller already has a leg whose zone has fixtures, that
                            // zone's first fixture decides the result and replaces the check
                            // above.
                            if (controllerZone.AssignedSwitchLeg != null)
                            {
                                var associatedZone = controllerZone.AssignedSwitchLeg.AssociatedZone;
                                if (associatedZone != null && controllerZone.AssignedSwitchLeg != null && associatedZone.AssignedFixture.Count > 0)
                                {
                                    //PH3-5373 - isCompatibleForDevice logic has to be validated against fixtures but not loads
                                    isCompatibleForDevice = IsCompatibleForDevice(associatedZone.AssignedFixture.FirstOrDefault().PhaseControl, switchLeg1, controlStationDevice);
                                }
                            }

                            // Returns only when the controller has a ControlStationDevice parent;
                            // otherwise the later branches are tried.
                            return isCompatibleForDevice;
                        }
                    }
                }
            }

            //Validating phase control against shared fixtures - PH3-5373
            if (target is Zone)
            {
                var zone = target as Zone;
                AssignItemCommand assignItemCommand = command as AssignItemCommand;
                if (assignItemCommand != null)
                {
                    var zfCommand = assignItemCommand.Child as ZoneControlUI;

                    // Runs only when the command pre-validates all rules and the child being
                    // assigned is a ZoneControlUI.
                    if (zfCommand != null && assignItemCommand.PreValidateAllRules)
                    {
                        // Get the ControlStationDevice (parent of the ZoneControlUI being assigned)
                        var controlStationDevice = zfCommand.BelridorParent as ControlStationDevice;

                        if(zfCommand.AssociatedSwitchLegController != null)
                        {
                            // Without an associated controller, outputNumber stays zero, so only
                            // an existing PHPM connection can bypass the check.
                            outputNumber = zfCommand.AssociatedSwitchLegController.OutputNumber;
                        }

                        var switchLeg1 = zone.GetAssignedSwitchLegs().FirstOrDefault(swl => swl != null);
                        // A zone with no fixtures passes. Otherwise its first fixture is checked
                        // against the first non-null switch leg. A null controlStationDevice also
                        // passes, through the second overload.
                        if (switchLeg1 != null)
                        {
                            //if zone has no assigned fixture validation need to be skipped.
                            isCompatibleForDevice = zone.AssignedFixture.Count == 0 ||
                                                    this.IsCompatibleForDevice(zone.AssignedFixture.FirstOrDefault().PhaseControl, switchLeg1, controlStationDevice);
                        }
                    }
                }
                else
                {
                    // PH3-4003 Sneak: Validating phase control when shared fixture is changed.
                    var updateCommand = command as UpdateAssignedFixtureCommand;
                    if (updateCommand != null)
                    {
                        var fixture = updateCommand.NewFixtureObject as Fixture;

                        // PH-4035
                        // A hidden scroll control will be in the ZoneControlUIList but NOT the AssignedZoneControlUIList.
                        // If the zone assigned to the hidden scroll control is removed and a new load is added in its place
                        // then there is a disconnect between the phase control of the fixture assigned to the switch leg
                        // The disconnect exists because the UpdateAssignedFixtureCommand is not sent (as apposed to DE5493.
                        if (fixture != null && zone.GetAllAssignedZoneControlUIs().Count > 0)
                        {
                            // The leg is the parent of the first fixture assignment being updated.
                            // This is reached only when the zone has assigned zone control UIs.
                            var switchLeg = updateCommand.FixtureAssignmentsToUpdate.FirstOrDefault().BelridorParent as SwitchLeg;

                            if (switchLeg?.ZonableControllerAssignedTo != null)
                            {
                                var parentControlStationDevice = switchLeg.ZonableControllerAssignedTo.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
                                // This path checks the new fixture's own PhaseControl and calls
                                // the model check directly, so only an existing PHPM connection,
                                // not IsPHPMSupported, can bypass it.
                                if (parentControlStationDevice != null)
                                {
                                    // Check if the device supports phase control, otherwise the shared fixture could be a forward only fixture
                                    isCompatibleForDevice = IsPHPMConnected(switchLeg) || IsCompatibleForDevice(fixture.PhaseControl, fixture.LoadType, parentControlStationDevice.ModelInfo);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                //If it's a ReplaceChildItemCommand operation for the device in the middle of a overhead replace  
                var replaceCommand = command as ReplaceCanvasChildItemCommand;
                if (replaceCommand != null)
                {
                    // When a control station is replaced by a template, every device of the old
                    // station is checked against the template's model.
                    var controlStation = replaceCommand.DomainObjectToBeReplaced as ControlStation;
                    if (controlStation != null)
                    {
                        var assignedModelInfo = replaceCommand.Template.ModelInfo; // PH3-6184

                        // get all Control Station Devices of the old Control Station being replaced
                        var controlStationDevices = controlStation.GetControlStationDevices();
                        foreach (var controlStationDevice in controlStationDevices)
                        {
                            // get the first switchleg that has a fixture assigned
                            var switchLeg = controlStationDevice.GetAssignedSwitchLegs().FirstOrDefault(sl => sl.AssignedFixture != null);
                            // For each device, only the first leg with a non-null fixture list
                            // counts, and it must hold at least one fixture. The leg's own
                            // PhaseControl is compared, not a fixture's.
                            if (switchLeg != null && switchLeg.AssignedFixture.Any())
                            {
                                // check isCompatibleForDevice if the device supports phase control, otherwise the shared fixture could be a forward only fixture
                                isCompatibleForDevice = IsPHPMConnected(switchLeg) || IsCompatibleForDevice(switchLeg.PhaseControl, switchLeg.LoadType, assignedModelInfo);

                                // done as soon as the first incompatible phase control is found
                                if (!isCompatibleForDevice)
                                {
                                    // Example: with devices D1 and D2, where D1's leg fails, this
                                    // returns false without looking at D2.
                                    return isCompatibleForDevice;
                                }
                            }
                        }

                        // Reaching here means every checked leg passed, or none were checked, so
                        // the value is true.
                        return isCompatibleForDevice;
                    }
                }

                // For a SwitchLegController target, this is reached only when the earlier
                // AssignItemCommand branch did not return, so the leg is read from the second
                // command parameter rather than from Child.
                var switchLegController = target as SwitchLegController;
                if (switchLegController != null)
                {
                    AssignItemCommand assignCommand1 = command as AssignItemCommand;
                    if (assignCommand1 != null)
                    {
                        var controlStationDevice = switchLegController.BelridorParent as ControlStationDevice;
                        if (controlStationDevice != null)
                        {
                            var switchLeg = assignCommand1.CommandParameters[1] as SwitchLeg;
                            if (switchLeg != null)
                            {
                                outputNumber = switchLegController.OutputNumber;
                                // The leg's own PhaseControl is compared against the model of the
                                // controller's parent device.
                                isCompatibleForDevice = IsPHPMConnected(switchLeg) || IsCompatibleForDevice(switchLeg.PhaseControl, switchLeg.LoadType, controlStationDevice.ModelInfo);
                            }
                        }
                    }
                }
            }

            return isCompatibleForDevice;
        }
        /// <summary>
        /// Picks the message for a Fixture that failed on some legs. A user-defined fixture gets a
        /// message listing each failing load and its device; any other fixture gets the short
        /// message with only the phase-control text.
        /// </summary>
        private void SetErrorMessageForIncompatibleFixtureAssignments(Fixture fixture,
            List<SwitchLeg> incompatibleSwitchLegs, PhaseControl phaseControl)
        {
            var phaseControlStr = BelridorEnum.GetValueString(phaseControl);
            if (fixture.IsUserDefined)
            {
                // Legs are grouped by AssociatedZone, or by the leg itself when there is no zone,
                // so each zone is listed once. Example: legs A and B in zone Z plus leg C with no
                // zone give two entries, Z (built from A) and C, sorted with
                // AlphaNumericStringComparer.
                var loadEntries = incompatibleSwitchLegs.GroupBy(switchLeg => (object)switchLeg.AssociatedZone ?? switchLeg)
                    .Select(group => GetLoadAndDeviceEntry(group.First())).OrderBy(entry => entry, new AlphaNumericStringComparer());
                errorMessageStringKey = (I18NStringKey)"phaseControl.sharedFixture.incompatibleLoadsError";
                // Tokens are the fixture name, the phase-control text and the entries, which are
                // separated by a blank line (two newlines).
                tokenReplacementValues = new object[] { fixture.Name, phaseControlStr, string.Join(Environment.NewLine + Environment.NewLine, loadEntries)};
            }
            else
            {
                errorMessageStringKey = StringsEN.PhaseControl_PhotocellInvalid_ErrorMessage;
                tokenReplacementValues = new object[] { phaseControlStr };
            }
        }

        /// <summary>
        /// Formats one entry from a localized template. The load name is the zone's path when the
        /// leg has a zone, otherwise the leg's own path. The device name is the path of the
        /// controller's communications master device, or an empty string if either link is missing.
        /// </summary>
        private static string GetLoadAndDeviceEntry(SwitchLeg switchLeg)
        {
            var loadName = switchLeg.AssociatedZone != null ? switchLeg.AssociatedZone.Path.FullPathWithoutRootAreaWithAngleSeparator : switchLeg.Path.FullPathWithoutRootAreaWithAngleSeparator;
            var deviceName = switchLeg.ZonableControllerAssignedTo?.CommunicationsMasterDevice?.Path.FullPathWithoutRootAreaWithAngleSeparator ?? string.Empty;

            return BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)"phaseControl.sharedFixture.loadEntry", loadName, deviceName);
        }

        /// <summary>
        /// Checks if a switchLeg is connected to the PHPM using its interface solution
        /// </summary>
        private bool IsPHPMConnected(SwitchLeg switchLeg)
        {
            // A leg with no interface solution, or one without LoadInterfaceInfo, compares as null
            // and so counts as not connected.
            var switchLegInterface = switchLeg.GetInterfaceSolution();

            return switchLegInterface?.LoadInterfaceInfo?.InterfaceType == InterfaceType.ModularControllerInterface;
        }

        /// <summary>
        /// Checks if a given switchLeg and switchLeg Controller is / can be connected to a PHPM
        /// </summary>
        private bool IsPHPMSupported(SwitchLeg switchLeg, ControlStationDevice controlStationDevice)
        {
            // Puts the leg's zone parameters at outputNumber in the device parameters, replacing
            // any entry already there, then asks the load interface calculator what would drive
            // that output. This depends on outputNumber having been set before the call.
            var parameters = controlStationDevice.GetDeviceParameters();
            if (parameters.DeviceProperties.ContainsKey(outputNumber))
            {
                parameters.DeviceProperties[outputNumber] = switchLeg.GetZoneParameters();
            }
            else
            {
                parameters.DeviceProperties.Add(outputNumber, switchLeg.GetZoneParameters());
            }

            List<SingleSwitchlegLoadInterfaceCalculationResult> availableResults = null;
            // Devices with several controllers use the multi-leg calculator and look only at the
            // first result for this output.
            if (controlStationDevice.ChildSwitchLegControllers.Count > 1)
            {
                if (LoadInterfaceCalculator.MultiSwitchLegDeviceCalculator(parameters, controlStationDevice.CheckPowerLimitsForLoadInterface)[outputNumber].FirstOrDefault()?.LoadInterfaceModelInfo?.LoadInterfaceInfo?.InterfaceType == InterfaceType.ModularControllerInterface)
                {
                    return true;
                }
            }
            // Get dimming device results for a single switchLeg controller
            else if (controlStationDevice.ChildSwitchLegControllers.Count == 1)
            {
                // Results with no load interface model are kept; any other result must be allowed
                // for the user channel.
                availableResults =
                LoadInterfaceCalculator
                .GetAvailableSingleSwitchLegDeviceResults(outputNumber, parameters, controlStationDevice.CheckPowerLimitsForLoadInterface)
                .Where(lir => lir.LoadInterfaceModelInfo == null || ProductInfoHelper.IsModelInfoAllowedForUserChannel(lir.LoadInterfaceModelInfo)).ToList();

                // Ordering decides the outcome, since only the first result is inspected. For
                // these product types, models sort by base model number in alphanumeric order;
                // otherwise they sort by Id.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    availableResults =
                        availableResults.OrderBy(x => x.DeviceModelInfo.BelridorModelNumberBase, new AlphaNumericStringComparer()).ToList();
                }
                else
                {
                    availableResults =
                        availableResults.OrderBy(x => x.DeviceModelInfo.Id).ToList();
                }

                // Return true if the first device found is PHPM
                if (availableResults.FirstOrDefault()?.LoadInterfaceModelInfo?.LoadInterfaceInfo?.InterfaceType ==
                    InterfaceType.ModularControllerInterface)
                {
                    return true;
                }
            }
            // A device with no controllers, or a first result that is not the PHPM interface,
            // yields false.
            return false;
        }

        // when a load is connected to PHPM, we need to allow rule bypass for phase control
        private bool AllowRuleBypass(SwitchLeg switchLeg, ControlStationDevice controlStationDevice)
        {
            // If the load is already connected to the PHPM OR the device can support a PHPM for the given switchLeg
            if (IsPHPMConnected(switchLeg) || outputNumber != 0 && IsPHPMSupported(switchLeg, controlStationDevice))
            {
                // && binds tighter than ||, so bypass holds when the leg is already on the PHPM
                // interface, or when an output number is known and IsPHPMSupported finds the
                // interface for it. With outputNumber zero, only an existing connection counts.
                return true;
            }

            return false;
        }

        #endregion
    }
}
