/*
 * Rejects design edits that would leave a non-emergency controller driving both emergency and
 * normal loads. There are two entry points. ValidateRule(target, propertyValue) checks property
 * changes on zones, fixtures, fixture groups, switchlegs and the project preference.
 * ValidateRule(command, target) checks assignments, fixture replacement, merges, load interface
 * updates and panel feed changes. Both dispatch on the runtime types into shared helpers:
 * CheckLoadTypeChangeCompatible tries a prospective load type on a switchleg,
 * AreAllLoadsOnNonEcoDeviceAreOfSameEmergencyStatus and CheckCompatibility compare statuses across
 * one device's loads, and IsNormalLoadCompatibleWithEmergencyController allows an exception for
 * interface-capable emergency controllers. Loads are compared only by whether their mode is an
 * emergency mode at all, and smart loads, generic panels and emergency controllers are left out of
 * the comparison.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validates if all loads are of same emergency status when changing emergency mode type, assigning loads, merging loads and
    /// unassigning loads.
    /// </summary>
    internal class NonEcoDeviceHasLoadsWithSameEmergencyStatus : PreValidationBusinessRuleBase
    {
        #region Private Constructors
        /// <summary>
        /// constructor for business rule check on change of a property
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="commandType"></param>
        /// <param name="errorMessageStringKey"></param>
        private NonEcoDeviceHasLoadsWithSameEmergencyStatus(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Both constructors set the same error code, so failures from the property form and
            // the command form are reported alike.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LoadsWithDifferentEmergencyStatusCannotBeOnSameNonEcoDevice;
        }
        #endregion

        #region Public Static Functions
        /// <summary>
        /// Business rule check create method for command based Pre-update check for Domain Objects/Commands
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="commandType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static NonEcoDeviceHasLoadsWithSameEmergencyStatus Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // The constructors are private, so this factory is the only way to build the
            // command-based form; the base constructor receives the command type before the domain
            // object type.
            return new NonEcoDeviceHasLoadsWithSameEmergencyStatus(domainObjectType, commandType, errorMessageStringKey);
        }
        #endregion

        #region Private Constructors
        /// <summary>
        /// constructor for business rule check on change of a property
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorMessageStringKey"></param>
        private NonEcoDeviceHasLoadsWithSameEmergencyStatus(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // This is the property-based form; the Fixture, FixtureGroup and Project branches of
            // the property check read PropertyName to tell which property is changing.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LoadsWithDifferentEmergencyStatusCannotBeOnSameNonEcoDevice;
        }
        #endregion

        #region Public Static Functions
        /// <summary>
        /// Business rule check create method for Pre-update property check
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static NonEcoDeviceHasLoadsWithSameEmergencyStatus Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new NonEcoDeviceHasLoadsWithSameEmergencyStatus(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Business Rule check function for HWQS, when user tries  to Change Emergency mode type for load.
        /// </summary>
        /// <param name="target">The target domain object.</param>
        /// <param name="propertyValue">The property value.</param>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Starts valid and is only ever narrowed to false, so a target or value type that no
            // branch handles passes.
            bool isValid = true;
            // Outside the product types accepted by IsQuantumOrStandAloneOrMyRoomProduct nothing
            // is checked and the edit passes.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() == true)
            {
                // When AreELCDsAvailable is true the per-load checks are skipped; only the project
                // preference check further down still runs.
                if (Project.Fetch().AreELCDsAvailable == false)
                {
                    if (target is Zone)
                    {
                        Zone zone = target as Zone;
                        // For a zone the new value is either a fixture being assigned or a new
                        // load type; any other value leaves the zone valid.
                        if (propertyValue is Fixture)
                        {
                            Fixture fixture = propertyValue as Fixture;
                            isValid = ValidateAssigningFixtureOnZone(zone, fixture);
                        }
                        else if (propertyValue is LoadType)
                        {
                            //Change in load type of the zone.
                            LoadType newLoadToBeSet = (LoadType)propertyValue;

                            // Checked only when the zone has exactly one switchleg, or when a
                            // smart-to-non-smart change would delete its switchlegs; the first
                            // switchleg then stands for the zone.
                            if ((zone.GetAssignedSwitchLegs().Count() == 1) || (zone.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(zone.GetAssignedSwitchLegs(), newLoadToBeSet)))
                            {
                                isValid = CheckLoadTypeChangeCompatible(zone.GetAssignedSwitchLegs().First(), newLoadToBeSet);
                            }
                        }
                    }
                    else if (target is FixtureAssignment)
                    {
                        FixtureAssignment fixtureAssignment = target as FixtureAssignment;
                        // The value is cast straight to Fixture, so this branch expects a fixture
                        // being placed on the assignment.
                        var fixtureToBeAssignedToFixtureAssignment = (Fixture)propertyValue;
                        isValid = CheckFixtureAssignmentOnFixtureCompatibility(fixtureToBeAssignedToFixtureAssignment, fixtureAssignment);
                    }
                    else if (target is Fixture)
                    {
                        Fixture fixture = target as Fixture;
                        // LoadType.Other marks that the changed property yields no load type to
                        // check; it stays so for any property outside the cases below, and a
                        // change whose new type really is Other is skipped as well.
                        LoadType newLoadToBeSet = LoadType.Other;
                        switch (PropertyName)
                        {
                            case PropertyConstants.LoadType:
                                {
                                    // With PropertyConstants.LoadType the value is the new load
                                    // type itself.
                                    newLoadToBeSet = (LoadType)propertyValue;
                                    break;
                                }
                            case PropertyConstants.FixtureLoadType:
                            case PropertyConstants.Options:
                                {
                                    // Fixture load type and option changes carry a
                                    // FixtureDimension, from which the fixture derives the load
                                    // type it would have after the update.
                                    newLoadToBeSet = fixture.GetLoadTypeFromUpdatedFixtureDimension((FixtureDimension)propertyValue);
                                    break;
                                }
                        }
                        if (newLoadToBeSet != LoadType.Other)
                        {
                            //Check If all loads are of same Emergency status where it is not eco control.
                            isValid = ValidateFixture(fixture, newLoadToBeSet);
                        }
                        // Runs after the load type check and only ever lowers the result to false.
                        if ((target is LSIFixture) && (PropertyName == PropertyConstants.OptionTypes))
                        {
                            LSIOptionType updatedLSIOption = (LSIOptionType)propertyValue;
                            // Only the Ignited bit decides: an option set containing Ignited maps
                            // to Emergency, and any set without it maps to Normal.
                            EmergencyModeType newEmergencyStatus = (updatedLSIOption & LSIOptionType.Ignited) == LSIOptionType.Ignited ? EmergencyModeType.Emergency : EmergencyModeType.Normal;
                            // Assignments are grouped by parent, so each parent switchleg is
                            // checked once against the new status; one failing switchleg is enough
                            // to reject.
                            if (fixture.GetAllFixtureAssignments().GroupBy(fa => fa.BelridorParent).Any(grp => !AreAllLoadsOnNonEcoDeviceAreOfSameEmergencyStatus(newEmergencyStatus, (SwitchLeg)grp.Key)))
                            {
                                isValid = false;
                            }
                        }
                    }
                    else if ((target is FixtureGroup) && (PropertyName == PropertyConstants.LoadType))
                    {
                        LoadType loadTypeToSet = (LoadType)propertyValue;
                        var fixtureGroup = (FixtureGroup)target;
                        // A white tunable group holds fixtures in two roles, and each role needs
                        // its own load type derived from the group's, so one type cannot be
                        // applied to every fixture.
                        if (fixtureGroup.IsWhiteTunableFixtureGroup)
                        {
                            if (!ValidateWhiteTuningFixtureGroup(fixtureGroup, loadTypeToSet))
                            {
                                // Returns at once, because isValid would otherwise stay true for
                                // this branch.
                                return false;
                            }
                        }
                        else
                        {
                            // All stops at the first fixture that fails ValidateFixture; an empty
                            // group passes.
                            isValid = fixtureGroup.ObservableAssignedFixtures.All(fix => ValidateFixture(fix, loadTypeToSet));
                        }
                    }
                    else if (target is SwitchLeg)
                    {
                        SwitchLeg switchLeg = target as SwitchLeg;
                        // For a switchleg the value is its new emergency mode, checked against the
                        // other loads on its device.
                        isValid = AreAllLoadsOnNonEcoDeviceAreOfSameEmergencyStatus((EmergencyModeType)propertyValue, switchLeg);
                    }
                }
                //this part validates load changes when emergency mode settings are modified on project at company preference level
                if (target is Project)
                {
                    Project project = (Project)target;
                    if (PropertyName == "AreELCDsAllowedInProjectPreference")
                    {
                        bool? areELCDsAllowed = (bool?)propertyValue;

                        // Only an explicit false turns the preference off; null or true leave the
                        // change valid.
                        if (areELCDsAllowed.HasValue && !(bool)areELCDsAllowed)
                        {
                            //Select all non ECO controls
                            IEnumerable<DomainDeviceBase> nonEcoControls = from d in project.GetRootArea().GetAllDevices() where d.IsEmergencyController == false select d;
                            foreach (DomainDeviceBase ctrl in nonEcoControls)
                            {
                                Enclosure enclosure = ctrl.BelridorParent as Enclosure;
                                // Devices inside a generic panel enclosure are exempt, as they are
                                // in the other checks.
                                if (enclosure is null || enclosure.IsGenericPanel is false)
                                {
                                    // OfType drops controllers with no assigned switchleg. A
                                    // device fails if it drives any non-smart, emergency-capable
                                    // switchleg that is currently in an emergency mode.
                                    if (ctrl.GetSwitchLegControllers().Select(swlc => swlc.AssignedSwitchLeg)
                                        .OfType<SwitchLeg>()
                                        .Where(swl => swl.IsSmartLoad is false && swl.IsEmergencyModeSupported)
                                        .Any(swl => swl.EmergencyModeType.IsEmergencyModeType()))
                                    {
                                        // Returns at once, so one offending device fails the whole
                                        // preference change.
                                        return false;
                                    }
                                }
                            }
                        }
                    }

                }
            }
            return isValid;
        }


        /// <summary>
        /// Derives a colour tuning load type and an intensity load type from the group's new load
        /// type, then re-enters the property ValidateRule once per fixture with the matching type
        /// as the value. The re-entry reaches the Fixture branch, and because PropertyName is
        /// LoadType there, the value is read as the fixture's new load type. Colour temperature
        /// fixtures are checked first; intensity fixtures are checked only if all of those pass.
        /// </summary>
        private bool ValidateWhiteTuningFixtureGroup(FixtureGroup fixtureGroup, LoadType loadTypeToSet)
        {
            LoadType colorTuningLoadType;
            LoadType intensityLoadType;
            bool whiteTuningFixturesValid = true;
            FixtureGroup.GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType(loadTypeToSet, out colorTuningLoadType, out intensityLoadType);

            whiteTuningFixturesValid = fixtureGroup.GetAssignedFixtures()
                .Where(fix => fix.LoadType.IsColorTempLoad()).All(fixture => ValidateRule(fixture, colorTuningLoadType));
            if (whiteTuningFixturesValid)
            {
                whiteTuningFixturesValid = fixtureGroup.GetAssignedFixtures().
                    Where(fix => fix.LoadType.IsIntensityLoadTypeForWhiteTune()).All(fixture => ValidateRule(fixture, intensityLoadType));
            }
            return whiteTuningFixturesValid;
        }

        /// <summary>
        /// Validates the load type change for every switchleg the fixture is assigned to.
        /// </summary>
        /// <param name="fixture">Fixture to validate</param>
        /// <param name="loadTypeToSet"></param>
        /// <returns></returns>
        private static bool ValidateFixture(Fixture fixture, LoadType loadTypeToSet)
        {
            // Only switchleg assignments are considered, because OfType filters out other kinds; a
            // fixture with none passes.
            bool isValid = true;
            foreach (SwitchLegFixtureAssignment fixtureAssignment in fixture.GetAllFixtureAssignments().OfType<SwitchLegFixtureAssignment>())
            {
                // The fixture is passed on so that CheckLoadTypeChangeCompatible can run its extra
                // same-fixture check; the first switchleg that fails stops the loop.
                isValid = CheckLoadTypeChangeCompatible(fixtureAssignment.BelridorParent as SwitchLeg, loadTypeToSet, fixture);
                if (isValid == false)
                {
                    break;
                }
            }
            return isValid;
        }
        /// <summary>
        /// Gets the controller on which loads are assigned.
        /// </summary>
        /// <param name="parentSwitchLeg"> EJLL2517</param>
        /// <returns></returns>
        private static SwitchLegController GetSwitchLegController(SwitchLeg parentSwitchLeg)
        {
            // Picks the controller whose device decides compatibility for the switchleg.
            SwitchLegController switchLegController;
            // A smart switchleg under ProductType.Helix, whose zone has a local first zone control
            // UI, is judged by that UI's controller; every other switchleg uses the controller it
            // is directly assigned to, which may be null.
            if (parentSwitchLeg.IsSmartLoad && GulliverConfiguration.Instance.ProductType == ProductType.Helix &&
                parentSwitchLeg.AssociatedZone != null && parentSwitchLeg.AssociatedZone.GetAssignedZoneControlUIs().Count > 0 &&
                !parentSwitchLeg.AssociatedZone.GetAssignedZoneControlUIs()[0].IsRemoteZone)
            {
                switchLegController = parentSwitchLeg.AssociatedZone.GetAssignedZoneControlUIs()[0].AssociatedSwitchLegController;
            }
            else
            {
                switchLegController = parentSwitchLeg.SwitchLegControllerAssignedTo;
            }
            return switchLegController;
        }
        /// <summary>
        /// Used to validate if all loads are of same eco status.
        /// </summary>
        /// <param name="switchLeg"></param>
        /// <param name="loadTypeToSet"></param>
        /// <param name="assignedfixture"></param>
        /// <returns></returns>
        private static bool CheckLoadTypeChangeCompatible(SwitchLeg switchLeg, LoadType loadTypeToSet, Fixture assignedfixture = null)
        {
            // Answers whether switchLeg could take loadTypeToSet without its triac device holding
            // loads of mixed emergency status; assignedfixture is given only when the call comes
            // from a fixture change.
            bool isValid = true;
            // Smart load types and types without emergency support never conflict, so they pass.
            if (loadTypeToSet.IsSmartLoadType() is false && loadTypeToSet.SupportsEmergencyMode())
            {
                var switchLegController = GetSwitchLegController(switchLeg);
                // Only triac controllers are checked; a missing controller or any other kind of
                // controller passes.
                if (switchLegController != null && switchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController)
                {
                    DomainDeviceBase device = (DomainDeviceBase)switchLegController.BelridorParent;
                    Enclosure enclosure = device.BelridorParent as Enclosure;
                    if ((enclosure is null is false && enclosure.IsGenericPanel) || device.IsEmergencyController)
                    {
                        return true;//never check compatibility if device is emergency or eco
                    }
                    // Uses the device's own switchlegs only, unlike the private
                    // GetLocallyAssignedSwitchLegs below, which can widen to the whole enclosure.
                    var locallyAssignedSwitchLegs = device.GetLocallyAssignedSwitchLegs();
                    // With a single switchleg on the device there is nothing for it to differ
                    // from.
                    if (locallyAssignedSwitchLegs.Count > 1)
                    {
                        EmergencyModeType newEmergencyModeType;
                        var assignedFixture = switchLeg.AssignedFixture[0];
                        // A preference level for the load type sets the new status: a level above
                        // 0 gives Emergency, and 0 or less gives Normal.
                        int? reqEmergencyLevel = SwitchLeg.GetEmergencyLevelFromPreferences(loadTypeToSet);
                        if (reqEmergencyLevel.HasValue)
                        {
                            newEmergencyModeType = reqEmergencyLevel.Value > 0 ? EmergencyModeType.Emergency : EmergencyModeType.Normal;
                            // Fails when some non-smart switchleg on the device falls on the other
                            // side of emergency/normal from the new status; switchLeg itself, and
                            // any switchleg sharing its first fixture, are excluded by the fixture
                            // comparison.
                            return !locallyAssignedSwitchLegs.
                            Any(switchLegAssignedOnDevice => (!switchLegAssignedOnDevice.IsSmartLoad) &&
                                (switchLegAssignedOnDevice.EmergencyModeType.IsEmergencyModeType() != newEmergencyModeType.IsEmergencyModeType()) &&
                                !(assignedFixture == switchLegAssignedOnDevice.AssignedFixture[0]));
                            //when a new switchleg is created and assigned to a fixture which is already assigned to a different switchleg, the builder generates loadcandidate 
                            //for every change of fixture loadtype via two commands, with the new fixture as true.when patching new switchleg to new device, sometimes
                            // only the set loadtype command is executed which results in a misleading loadcandidate,this istrue when assigned fixture !=null,
                            //which means the command is being called from fixture.. else assigned fixture is null
                            //the above  assigned fixture check helps in overriding the misleading loadcandidate
                        }
                        else
                        {
                            // Without a preference level, the switchleg's current emergency mode
                            // is the reference, so this flags a device that already mixes
                            // statuses; switchLeg always agrees with itself and never triggers it.
                            isValid = !locallyAssignedSwitchLegs.
                            Any(switchLegAssignedOnDevice => (!switchLegAssignedOnDevice.IsSmartLoad) &&
                                (switchLegAssignedOnDevice.EmergencyModeType.IsEmergencyModeType() !=
                                switchLeg.EmergencyModeType.IsEmergencyModeType()));
                            //validation failure on non-UI sources e.g User drags a  non-eco control thats loaded with just a normal switchleg into a location generation a invalid eco load candidate,
                            //to avoid that in the condition above, we check if any of the other switchlegs on device is eco mode, if so we flag the normal switchleg placed on the device generating an invalid load candidate
                            if (isValid && assignedfixture != null && !loadTypeToSet.IsSmartLoadType())
                            {
                                // This second pass runs only when a fixture is given: it rejects
                                // if a switchleg on the device whose first fixture is that fixture
                                // has a different status from switchLeg.
                                isValid = !locallyAssignedSwitchLegs.Any(switchLegAssignedOnDevice => switchLegAssignedOnDevice.AssignedFixture[0] == assignedfixture &&
                                                                    switchLegAssignedOnDevice.EmergencyModeType.IsEmergencyModeType() !=
                                                                    switchLeg.EmergencyModeType.IsEmergencyModeType());

                                //validations also occur sometimes after the fixtures are assigned, this validation will be used when changing types back to normal on fixtures
                                //where both normal and eco loads are assigned on the the same device yet to a single fixture.
                                //for e.g: D477,D464,D453 2 different eco controls combined together (with only an eco fixture being assigned on the device),
                                //you cannot change emergency type back to normal but you can change to a normal load. to stop the misleadiing switchleg validation,
                                //we have used this command from the fixture.
                            }

                        }

                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Checks if all switchlegs are of same emergency status.
        /// </summary>
        /// <param name="emergencyModeType"></param>
        /// <param name="switchLeg"></param>
        /// <returns></returns>
        private static bool AreAllLoadsOnNonEcoDeviceAreOfSameEmergencyStatus(EmergencyModeType emergencyModeType, SwitchLeg switchLeg)
        {
            // Returns false only when every one of these holds: the switchleg sits on a controller
            // outside a generic panel, its device holds more than one load, the switchleg is
            // non-smart and emergency-capable, its status conflicts, and the emergency-controller
            // exception does not apply.
            bool isValid = true;
            // A null switchleg, or one not assigned to a controller, passes.
            if (switchLeg != null && switchLeg.IsAssignedToSwitchLegController)
            {
                // The device is found through ZonableControllerAssignedTo, while the exception
                // below uses SwitchLegControllerAssignedTo.
                DomainDeviceBase parentDevice = ((DomainDeviceBase)switchLeg.ZonableControllerAssignedTo.BelridorParent);
                Enclosure enclosure = parentDevice.BelridorParent as Enclosure;
                if (enclosure is null is false && enclosure.IsGenericPanel)
                {
                    isValid = true;
                }
                else
                {
                    // May include switchlegs of sibling devices when the enclosure requires one
                    // emergency status for all its loads.
                    List<SwitchLeg> locallyAssignedSwitchLegs = GetLocallyAssignedSwitchLegs(parentDevice);
                    if (locallyAssignedSwitchLegs.Count > 1 && switchLeg.IsSmartLoad == false && switchLeg.LoadType.SupportsEmergencyMode())
                    {
                        // Example: the device has A (Emergency) and B (Normal), and A is checked
                        // as Emergency. CheckCompatibility skips A, finds that B differs and
                        // returns false, so the result is false unless A's controller is an
                        // emergency controller that can drive a normal load through an interface.
                        if (!CheckCompatibility(locallyAssignedSwitchLegs, emergencyModeType, switchLeg) && !IsNormalLoadCompatibleWithEmergencyController(switchLeg.SwitchLegControllerAssignedTo, switchLeg.GetZoneParameters()))
                        {
                            isValid = false;
                        }
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Gets all the switchlegs on a device.
        /// </summary>
        /// <param name="device"> </param>
        /// <returns></returns>
        private static List<SwitchLeg> GetLocallyAssignedSwitchLegs(DomainDeviceBase device)
        {
            // Starts from the device's own switchlegs.
            var enclosure = device.BelridorParent as Enclosure;
            var switchLegs = device.GetLocallyAssignedSwitchLegs().ToList();
            if (enclosure != null && enclosure.ShouldAllLoadsHaveSameEmergencyStatus()) //used for Forever product on a multi-output device
            {
                // The list is replaced by the switchlegs of every device in the enclosure that is
                // not a circuit selector, so the device's own loads come in through that set.
                switchLegs = enclosure.ObservableEnclosureDevices.
                                Where(enclosureDevice => !enclosureDevice.IsCircuitSelector).
                                SelectMany(enclosureDevice => enclosureDevice.GetLocallyAssignedSwitchLegs()).ToList();
            }
            return switchLegs;
        }
        /// <summary>
        /// Function that defines the rule or condtion to be checked
        /// </summary>
        /// <remarks>This function contains the rule to be validated for business rule execution</remarks>
        /// <param name="command"></param>
        /// <param name="target"></param>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            //Skipping the validation when in 4.1 and elco controls are available.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() == false ||
                Project.Fetch().AreELCDsAvailable == true)
            {
                // Uses the same gate as the property check, but both conditions end in a pass, so
                // no command is checked when AreELCDsAvailable is true.
                return true;
            }

            if (command is AssignItemCommand)
            {
                AssignItemCommand assignItemCommand = (AssignItemCommand)command;

                // check done to resolve Runtime crash.
                if (assignItemCommand.Child == null)
                {
                    // An assign command without a child fails the rule instead of being checked.
                    return false;
                }

                // Skipped validation for PartialAssignChildren
                if (!assignItemCommand.PreValidateAllRules)
                {
                    // Commands flagged not to pre-validate all rules pass unchecked.
                    return true;
                }

                // This branch handles assigning a switchleg onto a controller output.
                if (target is SwitchLegController && assignItemCommand.Child is SwitchLeg)
                {
                    SwitchLeg switchLeg = (SwitchLeg)assignItemCommand.Child;
                    // Loads without emergency support cannot conflict, so they pass at once.
                    if (switchLeg.LoadType.SupportsEmergencyMode())
                    {
                        SwitchLegController switchLegController = (SwitchLegController)target;
                        DomainDeviceBase parentDevice = (DomainDeviceBase)switchLegController.BelridorParent;
                        if (parentDevice == null)
                        {
                            // A controller without a parent device fails the rule.
                            return false;
                        }
                        Enclosure enclosure = parentDevice.BelridorParent as Enclosure;
                        if (enclosure is null is false && enclosure.IsGenericPanel)
                        {
                            return true;
                        }
                        // Only non-smart, emergency-capable loads count, gathered across the
                        // enclosure when it requires one status.
                        List<SwitchLeg> deviceLocallyAssignedLoads =
                            GetLocallyAssignedSwitchLegs(parentDevice)
                                  .Where(swl => swl.IsSmartLoad == false && swl.LoadType.SupportsEmergencyMode()).ToList();
                        // Example: if the only counted load is the one already on this controller,
                        // there is no other load for the child to differ from.
                        if (deviceLocallyAssignedLoads.Count == 0 || (deviceLocallyAssignedLoads.Count == 1 && deviceLocallyAssignedLoads.Contains(switchLegController.AssignedSwitchLeg)))
                        {
                            return true; //when one switcheg is assigned , there is no other switchleg for validation
                        }
                        // Only triac controllers are checked; for any other kind the branch falls
                        // through to the final pass.
                        if (switchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController)
                        {
                            //EJLL35693: When a non-dimmer load is assigned on a triac SLC of a non-eco system, validate the load Compatibility.
                            //EJLL41242: Validation to be relaxed when linked loads where the only loads being patched.
                            //When Smart load need to be validated when ballast supports.
                            if ((!(switchLeg.IsSmartLoad)) || ((switchLeg.BallastInterface != null) && (switchLeg.IsAssignedToLink)))
                            {

                                // Passing null excludes none of the counted loads, so the child's
                                // status is compared with every counted load on the device.
                                if (!CheckCompatibility(deviceLocallyAssignedLoads, switchLeg.EmergencyModeType, null) &&
                                    !IsNormalLoadCompatibleWithEmergencyController(switchLegController, switchLeg.GetZoneParameters()))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (target is Zone && assignItemCommand.Child is ZoneControlUI)
                {
                    // This branch handles assigning a zone control UI to a zone; the zone's first
                    // switchleg stands for the zone, and a load without emergency support passes.
                    ZoneControlUI zoneControlUI = (ZoneControlUI)assignItemCommand.Child;
                    Zone zone = (Zone)target;
                    if (zone.GetAssignedSwitchLegs().FirstOrDefault()?.LoadType.SupportsEmergencyMode() == true)
                    {
                        DomainDeviceBase parentDevice = (DomainDeviceBase)zoneControlUI.BelridorParent;
                        // Remote zone control UIs, and UIs without a parent device, are not
                        // checked.
                        if (zoneControlUI.IsRemoteZone == false && parentDevice != null)
                        {
                            List<SwitchLeg> deviceLocallyAssignedLoads =
                                parentDevice.GetLocallyAssignedSwitchLegs()
                                      .Where(swl => swl.IsSmartLoad == false && swl.LoadType.SupportsEmergencyMode()).ToList();
                            // There is nothing to compare when the device has no counted load, or
                            // when its only one is the first switchleg of the zone the UI already
                            // drives.
                            if (deviceLocallyAssignedLoads.Count == 0 ||
                                (deviceLocallyAssignedLoads.Count == 1 &&
                                 zoneControlUI.AssignedZone != null &&
                                 deviceLocallyAssignedLoads.Contains(zoneControlUI.AssignedZone.GetAssignedSwitchLegs().First()))
                               )
                            {
                                return true; //when one switcheg is assigned , there is no other switchleg for validation
                            }
                            // Without an associated controller, the branch falls through to the
                            // final pass.
                            if (zoneControlUI.AssociatedSwitchLegController != null)
                            {
                                if (zone.GetAssignedSwitchLegs().First() == null)
                                {
                                    return false;
                                }
                                // Only triac controllers with single-switchleg zones are checked.
                                if (zoneControlUI.AssociatedSwitchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController && zone.GetAssignedSwitchLegs().Count() == 1)
                                {
                                    /*In the case of smart loads the analysis engine ballast mapping created a loadcandidate for smart loads. in such a case the smart load will become a part of the non-eco available slots
                                       and will not be seen as an ineligible slot getting created in analysis engine.since we do not create loadcandidates for smart loads we can relax this validation saying that only non-smart-loads
                                       of a zone should be validated and not the smart loads.(we have to allow smart loads inesligible slots creation as it causes no added loss to the solution).*/
                                    if ((!(zone.GetAssignedSwitchLegs().First().IsSmartLoad)) || ((zone.GetAssignedSwitchLegs().First().BallastInterface != null) && (zone.GetAssignedSwitchLegs().First().IsAssignedToLink)))
                                    {
                                        // Unlike the switchleg branch, this uses all of the
                                        // device's own switchlegs unfiltered, with the zone's
                                        // first emergency mode as the reference;
                                        // CheckCompatibility itself skips smart and
                                        // non-emergency-capable loads.
                                        if (!CheckCompatibility(parentDevice.GetLocallyAssignedSwitchLegs().ToList(), zone.EmergencyModeType[0], null) &&
                                            !IsNormalLoadCompatibleWithEmergencyController(zoneControlUI.AssociatedSwitchLegController, zone.GetAssignedSwitchLegs().First().GetZoneParameters()))
                                        {
                                            return false;
                                        }
                                    }
                                }
                                return true;
                            }
                        }
                    }
                }
                else if (target is Fixture && assignItemCommand.Child is SwitchLegFixtureAssignment)
                {
                    // The child is a switchleg fixture assignment, and the target fixture is the
                    // one it will carry.
                    FixtureAssignment fixtureAssignment = assignItemCommand.Child as FixtureAssignment;
                    Fixture fixture = target as Fixture;
                    return CheckFixtureAssignmentOnFixtureCompatibility(fixture, fixtureAssignment);
                }

                return true; //return true when no validation is needed
            }
            else if (command is UpdateLoadInterfaceForDeviceCommand)
            {
                UpdateLoadInterfaceForDeviceCommand updateLoadInterfaceCommand = (UpdateLoadInterfaceForDeviceCommand)command;
                if (target is ControlStationDevice)
                {
                    ControlStationDevice controlStationDevice = (ControlStationDevice)target;
                    // The output being updated is matched to a zone control UI on the station
                    // through its controller's output number; if none matches, the command passes.
                    var remoteZone = controlStationDevice.ObservableZoneControlUIs.FirstOrDefault(zcui => zcui.AssociatedSwitchLegController is not null && zcui.AssociatedSwitchLegController.OutputNumber == updateLoadInterfaceCommand.OutputNumber);
                    // Fails only for a live smart-load zone with switchlegs whose first switchleg
                    // differs in status from another counted load on the station, and only when
                    // the station is not an emergency controller. That switchleg is passed to
                    // CheckCompatibility so it is not compared with itself.
                    if (remoteZone != null && remoteZone.AssignedZone != null && remoteZone.AssignedZone.IsDeleted == false &&
                        remoteZone.AssignedZone.IsSmartLoadZone() && remoteZone.AssignedZone.GetAssignedSwitchLegs().Any() &&
                        !CheckCompatibility(controlStationDevice.GetLocallyAssignedSwitchLegs().ToList(), remoteZone.AssignedZone.GetAssignedSwitchLegs().First().EmergencyModeType, remoteZone.AssignedZone.GetAssignedSwitchLegs().First())
                        && !((DomainDeviceBase)target).IsEmergencyController)
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (command is UpdateAssignedFixtureCommand)
            {
                UpdateAssignedFixtureCommand updateAssignedFixtureCommand = (UpdateAssignedFixtureCommand)command;
                // The target is cast to Zone, so this command is expected only on zones.
                Zone zone = (Zone)target;
                if (updateAssignedFixtureCommand.NewFixtureObject is FixtureGroup)
                {
                    //check for QS device when fixture type is fixture group
                    FixtureGroup fixtureGroup = (FixtureGroup)updateAssignedFixtureCommand.NewFixtureObject;

                    // Skipped when every fixture in the group is smart; otherwise every fixture is
                    // tried, and CheckLoadTypeChangeCompatible lets smart types pass.
                    if (fixtureGroup.GetAssignedFixtures().Any(fixture => fixture.LoadType.IsSmartLoadType() == false))
                    {
                        foreach (Fixture fixture in fixtureGroup.GetAssignedFixtures())
                        {
                            // Each fixture's current load type is tried on the zone's first
                            // switchleg; a zone without switchlegs passes.
                            if (zone.GetAssignedSwitchLegs().Any() && !CheckLoadTypeChangeCompatible(zone.GetAssignedSwitchLegs().First(), fixture.LoadType))
                            {
                                return false;
                            }
                        }
                    }

                }
                else if (updateAssignedFixtureCommand.NewFixtureObject is Fixture)
                {
                    Fixture fixture = (Fixture)updateAssignedFixtureCommand.NewFixtureObject;
                    // Only a non-smart fixture that replaces the whole zone is checked; a partial
                    // replacement passes.
                    if (!fixture.IsSmartLoadFixture && updateAssignedFixtureCommand.IsCompleteZoneSelectedForReplacement)
                    {
                        return ValidateAssigningFixtureOnZone(zone, fixture);
                    }
                }
                return true;
            }
            else if (command is UpdateMultiZoneFixtureAssignmentCommand)
            {
                UpdateMultiZoneFixtureAssignmentCommand multiZoneFixtureAssignmentCommand = command as UpdateMultiZoneFixtureAssignmentCommand;

                if (multiZoneFixtureAssignmentCommand.NewFixtureObject is FixtureGroup)
                {
                    //check for QS devices when fixturetype is fixture group
                    FixtureGroup fixtureGroup = (FixtureGroup)multiZoneFixtureAssignmentCommand.NewFixtureObject;
                    if (fixtureGroup.GetAssignedFixtures().Any(fixture => fixture.IsSmartLoadFixture == false))
                    {
                        // Every switchleg of every mapped zone is tried with the load type the
                        // command would give it; a null from GetNewLoadType means no change and is
                        // skipped.
                        foreach (SwitchLeg sw in multiZoneFixtureAssignmentCommand.ZoneToSwitchLegsMapping.SelectMany(map => map))
                        {
                            LoadType? newLoadType = multiZoneFixtureAssignmentCommand.GetNewLoadType(sw);
                            if (newLoadType.HasValue && (!CheckLoadTypeChangeCompatible(sw, newLoadType.Value)))
                            {
                                return false;
                            }
                        }
                    }

                }
                else if (multiZoneFixtureAssignmentCommand.NewFixtureObject is Fixture && ((Fixture)multiZoneFixtureAssignmentCommand.NewFixtureObject).IsSmartLoadFixture is false)
                {
                    // The same per-switchleg check applies for a single non-smart fixture; a smart
                    // fixture passes.
                    foreach (SwitchLeg sw in multiZoneFixtureAssignmentCommand.ZoneToSwitchLegsMapping.SelectMany(map => map))
                    {
                        LoadType? newLoadType = multiZoneFixtureAssignmentCommand.GetNewLoadType(sw);
                        if (newLoadType != null && (!CheckLoadTypeChangeCompatible(sw, newLoadType.Value)))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            else if ((target is FixtureGroup) && command is UpdateWhiteTuningFixtureGroupDataCommand)
            {
                bool isValid = true;
                // The data is keyed by each fixture's white tune type, so each fixture is tried
                // with the load type for its own role.
                WhiteTuningFixtureGroupData WhiteTuneFixtureGroupData = ((UpdateWhiteTuningFixtureGroupDataCommand)command).WhiteTuningFixtureGroupData;
                var fixtureGroup = (FixtureGroup)target;
                foreach (Fixture fixture in fixtureGroup.GetAssignedFixtures())
                {
                    // The first fixture that fails stops the loop.
                    isValid = ValidateFixture(fixture, WhiteTuneFixtureGroupData[fixture.GetWhiteTuneFixtureType()].LoadType);
                    if (isValid == false)
                    {
                        break;
                    }
                }
                return isValid;
            }
            //RNH SwitchLeg Connected Loads: When merge a load then check emergency mode status same as target
            else if ((target is SwitchLeg) && (command is MergeLoadCommand))
            {
                bool isValid = true;
                SwitchLeg sourceSwitchLeg = ((MergeLoadCommand)command).Source;
                SwitchLeg targetSwitchLeg = (SwitchLeg)target;
                //EJLL22580:Check merging eco load onto non-eco load cause invalid emergency device
                if (targetSwitchLeg.ZonableControllerAssignedTo != null)
                {
                    // Only an emergency source merged into a normal target is checked, by asking
                    // whether the target's device accepts the source's status; a normal source or
                    // a non-normal target passes.
                    if (targetSwitchLeg.EmergencyModeType == EmergencyModeType.Normal &&
                        sourceSwitchLeg.EmergencyModeType.IsEmergencyModeType() == true)
                    {
                        isValid = AreAllLoadsOnNonEcoDeviceAreOfSameEmergencyStatus(sourceSwitchLeg.EmergencyModeType, targetSwitchLeg);
                    }
                }
                return isValid;
            }
            else if ((target is SwitchLegGroup) && (command is MergeSwitchLegGroupCommand))
            {
                bool isValid = true;
                SwitchLegGroup sourceSwitchLeg = ((MergeSwitchLegGroupCommand)command).Source;
                SwitchLegGroup targetSwitchLeg = (SwitchLegGroup)target;
                //EJLL22580:Check merging eco load onto non-eco load cause invalid emergency device
                for (int index = 0; index < sourceSwitchLeg.GetAssociatedSwitchLegs().Count; index++)
                {
                    // Switchlegs are paired by position, with the source list setting the count;
                    // pairs where either side allows a single fixture only are not checked.
                    var targetsl = targetSwitchLeg.GetAssociatedSwitchLegs()[index];
                    var srcsl = sourceSwitchLeg.GetAssociatedSwitchLegs()[index];

                    if (!targetsl.CanAllowSingleFixtureOnly && !srcsl.CanAllowSingleFixtureOnly
                        && targetsl.EmergencyModeType == EmergencyModeType.Normal &&
                        srcsl.EmergencyModeType.IsEmergencyModeType() == true)
                    {
                        // This is the same emergency-into-normal check as the single merge; the
                        // first failing pair stops the loop.
                        isValid = AreAllLoadsOnNonEcoDeviceAreOfSameEmergencyStatus(srcsl.EmergencyModeType, targetsl);
                        if (isValid == false)
                        {
                            break;
                        }
                    }
                }
                return isValid;
            }
            else if (command is UpdatePowerPanelModelSolutionCommand)
            {
                bool isValid = true;
                Enclosure enclosure = (Enclosure)target;
                // CommandParameters is an object array: element 2 may carry the new panel
                // solution, and otherwise the solution is computed from the change arguments in
                // element 1 and the enclosure's current solution.
                PowerPanelModelSolution powerPanelModelSolution = ((object[])command.CommandParameters)[2] as PowerPanelModelSolution;
                if (powerPanelModelSolution == null)
                {
                    powerPanelModelSolution = PowerPanelCalculator.Instance.GetPowerPanelModelSolution((PowerPanelPropertyChangeArguments)((object[])command.CommandParameters)[1],
                                                                                                                    enclosure.PowerPanelModelSolution);
                }
                // Only an XP panel switching from a non-cabinet feed to a cabinet feed is checked.
                if (enclosure.IsXPPanel && enclosure.PowerPanelModelSolution.PowerPanelFeed != PowerPanelFeed.CABINET &&
                    powerPanelModelSolution.PowerPanelFeed == PowerPanelFeed.CABINET)
                {
                    // Collects the loads of every device in the enclosure except circuit
                    // selectors.
                    List<SwitchLeg> switchLegs = enclosure.ObservableEnclosureDevices.Where(enclosureDevice => !enclosureDevice.IsCircuitSelector).
                                                    SelectMany(enclosureDevice => enclosureDevice.GetLocallyAssignedSwitchLegs()).ToList();
                    // Fails only when emergency and normal loads are mixed. For example,
                    // {Emergency, Normal} fails, while {Emergency, Emergency} or {Normal} passes.
                    if (switchLegs.Any(swl => swl.EmergencyModeType.IsEmergencyModeType()))
                    {
                        if (switchLegs.Any(swl => swl.EmergencyModeType.IsEmergencyModeType() == false))
                        {
                            isValid = false;
                        }
                    }
                }
                return isValid;
            }
            else
            {
                // Any other command type reaches this point and throws with the target's type, so
                // each new command type handled by this rule needs its own branch above.
                throw new BelridorInvalidArgumentException(I18NStringKeyConstants.InvalidArgumentOfClassType, target.ObjectType.ToString());
            }
        }

        /// <summary>
        /// Checks if current fixture assignment is compatible with fixture to the assigned or replaced.
        /// </summary>
        /// <param name="fixture"></param>
        /// <param name="fixtureAssignment"></param>
        /// <returns></returns>
        private bool CheckFixtureAssignmentOnFixtureCompatibility(Fixture fixture, FixtureAssignment fixtureAssignment)
        {
            bool isValid = true;
            // Takes the switchleg that currently carries the assignment.
            SwitchLeg switchLeg = fixtureAssignment.BelridorParent as SwitchLeg; //Only Switchleg fixture Assignment is supported for now.
            // Only a smart switchleg receiving a non-smart, emergency-capable fixture is checked,
            // because CheckLoadTypeChangeCompatible passes smart types and the new type moves the
            // load into the comparison.
            if (switchLeg.IsSmartLoad)
            {
                // Checked only when the switchleg has no zone or is its zone's sole switchleg.
                if (switchLeg.AssociatedZone == null || switchLeg.AssociatedZone.GetAssignedSwitchLegs().Count() == 1)
                {
                    if (fixture != null && fixture.IsSmartLoadFixture == false && fixture.LoadType.SupportsEmergencyMode())
                    {
                        isValid = CheckLoadTypeChangeCompatible(switchLeg, fixture.LoadType);
                    }
                }
            }
            return isValid;
        }
        /// <summary>
        ///  validate load type change and check compatibility with emergency mode type
        /// </summary>
        /// <param name="zone">target zone</param>
        /// <param name="fixtureToBeAssigned">assigning fixture</param>
        /// <returns>true if compatible</returns>
        private bool ValidateAssigningFixtureOnZone(Zone zone, Fixture fixtureToBeAssigned)
        {
            // Passes for a null fixture, a smart fixture or a fixture whose load type has no
            // emergency support.
            bool isValid = true;
            //Check If Eco Control can control the load type
            if (fixtureToBeAssigned != null && fixtureToBeAssigned.IsSmartLoadFixture == false && fixtureToBeAssigned.LoadType.SupportsEmergencyMode())
            {
                // Uses the same zone condition as the load type branch of the property check: one
                // switchleg, or a smart-to-non-smart change that would delete the switchlegs; the
                // first switchleg stands for the zone.
                if ((zone.GetAssignedSwitchLegs().Count() == 1) || (zone.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(zone.GetAssignedSwitchLegs(), fixtureToBeAssigned)))
                {
                    isValid = CheckLoadTypeChangeCompatible(zone.GetAssignedSwitchLegs().First(), fixtureToBeAssigned.LoadType);
                }
            }
            return isValid;
        }

        /// <summary>
        /// Condition to check if assigned/Unassigned Switchlegs are on same emergency status.
        /// </summary>
        /// <param name="assignedSwitchLegs"></param>
        /// <param name="emergencyModeType"></param>
        /// <param name="switchLeg"></param>
        /// <returns></returns>
        private static bool CheckCompatibility(List<SwitchLeg> assignedSwitchLegs, EmergencyModeType emergencyModeType, SwitchLeg switchLeg)
        {
            // True when no listed switchleg other than switchLeg is non-smart, emergency-capable
            // and on the other side of emergency/normal from emergencyModeType. Example: for {A
            // Emergency, B Normal} with mode Emergency and switchLeg A, the result is false
            // because of B. A null switchLeg excludes nothing, and an empty list gives true.
            return !assignedSwitchLegs.Any(assignedSwitchLeg => (assignedSwitchLeg != switchLeg) && (assignedSwitchLeg.IsSmartLoad == false) &&
                                                                  ( assignedSwitchLeg.LoadType.SupportsEmergencyMode()) &&
                                                                    (assignedSwitchLeg.EmergencyModeType.IsEmergencyModeType() != emergencyModeType.IsEmergencyModeType()));
        }

        private static bool IsNormalLoadCompatibleWithEmergencyController(SwitchLegController switchLegController, ZoneParameters zoneParameters)
        {
            // Stays false unless set below, so a non-emergency controller never qualifies.
            bool isCompatible = false;
            DomainDeviceBase device = (switchLegController.BelridorParent as DomainDeviceBase);
            // The device must be an emergency controller whose model can control normal loads
            // through an interface when in emergency mode.
            if (device.IsEmergencyController && device.ModelInfo.CanControlNormalLoadsWithInterfaceWhenEmergency())
            {
                DeviceParameters deviceParams = device.GetDeviceParameters();
                // The zone's parameters are placed on this output, replacing or adding its entry,
                // so the calculation sees the load as already present there.
                if (deviceParams.DeviceProperties.Keys.Contains(switchLegController.OutputNumber))
                {
                    deviceParams.DeviceProperties[switchLegController.OutputNumber] = zoneParameters;
                }
                else
                {
                    deviceParams.DeviceProperties.Add(switchLegController.OutputNumber, zoneParameters);
                }
                // Runs the multi-switchleg load interface calculation, honouring the device's
                // power limit setting; results are keyed by output number.
                Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> resultants = LoadInterfaceCalculator.MultiSwitchLegDeviceCalculator(deviceParams,
                                                         device.CheckPowerLimitsForLoadInterface);

                // An output missing from the results is not compatible; otherwise any candidate
                // interface that can control a normal load with an emergency controller is enough.
                if (resultants.ContainsKey(switchLegController.OutputNumber))
                {
                    isCompatible = resultants[switchLegController.OutputNumber].Select(result => result.LoadInterfaceModelInfo).Any(
                                          intrfc => intrfc != null && intrfc.CanControlNormalLoadWithEmergencyController());
                }
            }
            return isCompatible;
        }

        #endregion
    }
}
