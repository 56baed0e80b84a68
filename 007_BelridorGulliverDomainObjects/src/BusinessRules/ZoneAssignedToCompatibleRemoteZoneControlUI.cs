/*
 * Refuses load type changes and fixture assignments when a remote control station on the affected
 * zone cannot drive the resulting load type. There are two entry points: a property check,
 * ValidateRule(target, propertyValue), and a command check, ValidateRule(command, target). Both
 * funnel into IsDeviceOfZoneCompatibleWithLoadType, which walks the zone's remotely assigned zone
 * control UIs and tests the load type against each owning device's type. ValidateFixture reaches
 * zones through every switch leg that holds one of the fixture's assignments, and
 * IsDeviceComaptibleWithLoad adds a stairwell device check before the load type test. Two
 * factories register the rule against either a property or a command, and that choice decides
 * which ValidateRule override the base class runs.
 */
#region Using Directives

using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Commands;

#endregion

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This Pre Validation business rule blocks the change in the load type if there are control stations assigned to the zone which
    /// are not compatible to work with the new load type. Two types of control stations: Grafik T and Remote Control Type Keypads.
    /// All remote control type keypads except virtual keypad are compatible with only lighting load types. Virtual
    /// keypad is compatible with any load type. There are no pro devices with this behaviour.
    /// </summary>
    internal class ZoneAssignedToCompatibleRemoteZoneControlUI : PreValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// Property-bound constructor; the property name given here is what PropertyName later
        /// holds, and it selects the branch in the property ValidateRule.
        /// </summary>
        private ZoneAssignedToCompatibleRemoteZoneControlUI(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // The error code identifies this rule in a rejection; both constructors set the same
            // value.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ZoneAssignedToCompatibleRemoteZoneControlUI;
        }

        /// <summary>
        /// Initializes a new instance of the ZoneAssignedToCompatibleRemoteZoneControlUI class based on the supplied parameter.
        /// </summary>    
        /// <param name="domainObjectType">The type for which this rule is created.</param>
        /// <param name="propertyName">The name of the property for which this rule is to be specified.</param>
        /// <param name="errorMessageStringKey">Specifies the error message id for this rule.</param>
        /// <returns>New Instance of ZoneAssignedToCompatibleRemoteZoneControlUI class</returns>
        public static ZoneAssignedToCompatibleRemoteZoneControlUI Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // Use this form to check a property change, so that ValidateRule(target,
            // propertyValue) receives the new value before it is applied.
            return new ZoneAssignedToCompatibleRemoteZoneControlUI(domainObjectType, propertyName, errorMessageStringKey);
        }
         
        /// <summary>
        /// Command-bound constructor; note the base receives the command type first, the reverse of
        /// this constructor's parameter order.
        /// </summary>
        private ZoneAssignedToCompatibleRemoteZoneControlUI(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ZoneAssignedToCompatibleRemoteZoneControlUI;
        }

        /// <summary>
        /// Initializes a new instance of the ZoneAssignedToCompatibleRemoteZoneControlUI class based on the supplied parameter.
        /// </summary>    
        /// <param name="domainObjectType">The type for which this rule is created.</param>
        /// <param name="commandType">The name of the command for which this rule is to be specified.</param>
        /// <param name="errorMessageStringKey">Specifies the error message id for this rule.</param>
        /// <returns>New Instance of ZoneAssignedToCompatibleRemoteZoneControlUI class</returns>
        public static ZoneAssignedToCompatibleRemoteZoneControlUI Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // Use this form to check a command before it runs, through ValidateRule(command,
            // target).
            return new ZoneAssignedToCompatibleRemoteZoneControlUI(domainObjectType, commandType, errorMessageStringKey);
        }

        #endregion

        #region Override Implementing PreBusinessRuleBase

        ///<summary>
        /// Validates the rule to check whether command is valid.  
        /// Virtual Keypad are excepted from the validations.
        ///</summary>
        /// <param name="target">The target object.</param>
        /// <param name="propertyValue">The new value of the property that is being validated.</param>
        /// <returns>
        /// True - If command is valid and doesn't violate the rule. <para/>
        /// False - If command is not valid, violating the rule.
        /// </returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Zone load type change: the new value must suit every remote station tied to the
            // zone. A compatible value falls through to the final return true.
            if (target is Zone && PropertyName == "LoadType")
            {
                Zone associatedZone = (Zone)target;
                if (!IsDeviceOfZoneCompatibleWithLoadType(propertyValue, associatedZone))
                {
                    return false;
                }
            }
            else if (target is Fixture && PropertyName == "LoadType")
            {
                // A fixture has no zone of its own, so the new load type is tested against every
                // zone the fixture reaches through its switch leg assignments.
                Fixture fixture = (Fixture)target;
                return ValidateFixture(fixture, (LoadType)propertyValue);
            }
            else if (target is FixtureGroup && PropertyName == "LoadType")
            {
                // The value is cast without a check, so anything other than a LoadType throws
                // InvalidCastException.
                LoadType loadTypeToSet = (LoadType)propertyValue;

                // A white-tunable group mixes colour temperature and intensity fixtures, so the
                // group value is split into two load types first. Any other group checks each
                // assigned fixture with the group value as given, and All returns true for an
                // empty group.
                if (((FixtureGroup)target).IsWhiteTunableFixtureGroup)
                {
                    if (!ValidateWhiteTuningFixtureGroup((FixtureGroup)target, loadTypeToSet))
                        return false;
                }
                    
                else
                    return ((FixtureGroup)target).ObservableAssignedFixtures.All(fix => ValidateFixture(fix, loadTypeToSet));
            }
            else if ((target is FixtureAssignment) || (target is Zone && PropertyName == "AssignedFixture"))
            {
                // Handles both a fixture assignment target and a zone's AssignedFixture property.
                // For a zone, the first fixture assignment of the zone's first assigned switch leg
                // is used.
                FixtureAssignment fixtureAssignment = null;
                if (target is FixtureAssignment)
                    fixtureAssignment = (FixtureAssignment)target;
                else
                    fixtureAssignment = ((Zone)target).GetAssignedSwitchLegs().Select(sl => sl.GetFixtureAssignments().FirstOrDefault()).FirstOrDefault();

                if (fixtureAssignment != null)
                {
                    // Here propertyValue is the fixture being assigned. A null fixture, a parent
                    // that is not a switch leg, or a switch leg without a zone all pass.
                    Fixture fixture = (Fixture)propertyValue;
                    SwitchLeg switchLeg = fixtureAssignment.BelridorParent as SwitchLeg;
                    if (switchLeg != null)
                    {
                        Zone associatedZone = switchLeg.AssociatedZone;

                        // The stairwell device check in IsDeviceComaptibleWithLoad applies here on
                        // top of the load type test.
                        if (associatedZone != null && fixture != null && !IsDeviceComaptibleWithLoad(fixture, associatedZone))
                        {
                            return false;
                        }
                    }
                }
            }
            // Any other target or property combination is not governed by this rule and passes.
            return true;
        }

        /// <summary>
        /// Validates the whitetuning. Gets load types for the FixtureGroup LoadType and checks whether all the fixtures under the whitetune group
        /// have compatible loadtypes.
        /// </summary>
        private bool ValidateWhiteTuningFixtureGroup(FixtureGroup fixtureGroup,LoadType loadTypeToSet)
        {
            LoadType colorTuningLoadType;
            LoadType intensityLoadType;
            bool isValid = true;
            // The group's load type determines the colour tuning and intensity load types that its
            // member fixtures will take.
            FixtureGroup.GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType(loadTypeToSet, out colorTuningLoadType, out intensityLoadType);

            //Loop through all color temp fixture and check whether the fixtures associated switchlegs fixtures is compatible with color temp fixture
            isValid = fixtureGroup.GetAssignedFixtures()
                                  .Where(fix => fix.LoadType.IsColorTempLoad())
                                  .All(fixture => ValidateRule(fixture,colorTuningLoadType));

            //Loop through all color intensity fixture and check whether the fixtures associated switchlegs fixtures is compatible with color intensity fixture
            if (isValid)
            {
                // Intensity fixtures are tested only if every colour temperature fixture passed;
                // All stops at the first failure. A fixture of neither kind is never tested. Each
                // fixture goes back through ValidateRule as a Fixture target while PropertyName is
                // still "LoadType", so it reaches ValidateFixture.
                isValid = fixtureGroup.GetAssignedFixtures()
                                      .Where(fix => fix.LoadType.IsIntensityLoadTypeForWhiteTune())
                                      .All(fixture => ValidateRule(fixture, intensityLoadType));
            }

            return isValid;
        }

        /// <summary>
        /// Validates whether the load type of the associated remote zone control UI is compatible with this load type.
        /// </summary>
        private bool IsDeviceOfZoneCompatibleWithLoadType(object propertyValue, Zone associatedZone)
        {
            // Starts true, so a zone with no remote stations accepts any load type. A station
            // whose parent is not a ControlStationDevice, or whose device type is not listed
            // below, does not change the result.
            bool isValid = true;
            LoadType loadType = (LoadType)propertyValue;

            // Only remotely assigned zone control UIs are examined. The parent device's model info
            // decides which compatibility test applies.
            foreach (ZoneControlUI zoneControlUI in associatedZone.GetRemotelyAssignedZoneControlUIs())
            {
                ControlStationDevice remoteControlType = zoneControlUI.BelridorParent as ControlStationDevice;
                if (remoteControlType != null)
                {
                    switch (remoteControlType.ModelInfo.ControlStationDeviceInfo.DeviceType)
                    {
                        //NOTE: When a new Remote Control is added in Firefly then we should also verify if the device is pro or not and need to update the
                        //following switch statement accordingly.
                        case DeviceType.TimeClockRetractive:
                        case DeviceType.MultiLoadRemote:
                        case DeviceType.TimeClockSLC:
                            // Timeclock and multi-load remote devices accept only load types that
                            // pass IsRemoteAssignableLightingLoadType.
                            isValid = isValid && loadType.IsRemoteAssignableLightingLoadType();
                            break;
                        case DeviceType.GrafikT:
                            // GrafikT devices have their own list of acceptable loads, given by
                            // IsLoadAssignableOnGrafikTDevice.
                            isValid = isValid && loadType.IsLoadAssignableOnGrafikTDevice();
                            break;
                    }
                }
            }
            
            return isValid;
        }

        #endregion

        #region Implement PreCommandBusinessRuleBase Method

        /// <summary>
        /// Validates the rule to check whether command is valid.  
        /// </summary>
        /// <param name="command">The command that is being executed.</param>
        /// <param name="target">The target object.</param>
        /// <returns>
        /// True - If command is valid and doesn't violate the rule. <para/>
        /// False - If command is not valid, violating the rule.
        /// </returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // An assign command with no child is always rejected, whatever the target.
            if (command is AssignItemCommand)
            {
                AssignItemCommand assignItemCommand = (AssignItemCommand)command;
                if (assignItemCommand.Child == null)
                {
                    return false;
                }

                // Assigning a zone control UI to a zone checks the zone's current load type
                // against the station being added. A zone with no assigned zonables accepts any
                // station, since there is no load yet to conflict with.
                if (target is Zone)
                {
                    if (assignItemCommand.Child is ZoneControlUI)
                    {
                        ZoneControlUI zoneControlUI = (ZoneControlUI)assignItemCommand.Child;
                        Zone associatedZone = (Zone)target;
                        DomainDeviceBase controlStationDevcie = (DomainDeviceBase)zoneControlUI.BelridorParent;

                        if (zoneControlUI != null && associatedZone != null && controlStationDevcie != null)
                        {
                            // The remote device types are tested only when the UI is a remote
                            // zone. This branch reads DeviceType, while the GrafikT branch reads
                            // ControlStationDeviceType.
                            if (controlStationDevcie.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.TimeClockRetractive ||
                                controlStationDevcie.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.MultiLoadRemote ||
                                controlStationDevcie.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.TimeClockSLC)
                            {
                                if (zoneControlUI.IsRemoteZone && associatedZone.GetAssignedZonables().Any())
                                {
                                    return associatedZone.LoadType.IsRemoteAssignableLightingLoadType();
                                }
                            }
                            else if (controlStationDevcie.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikT)
                            {
                                if  ( associatedZone.GetAssignedZonables().Any())
                                {
                                    return associatedZone.LoadType.IsLoadAssignableOnGrafikTDevice();
                                }
                            }
                        }

                    }
                }
                else if (target is Fixture)
                {
                    // Assigning to a fixture: the child's parent switch leg supplies the zone, and
                    // the fixture's current load type must suit that zone's stations.
                    SwitchLeg switchLeg = assignItemCommand.Child.BelridorParent as SwitchLeg;
                    Fixture fixture = (Fixture)target;
                    if (switchLeg != null && switchLeg.AssociatedZone != null && fixture != null)
                    {
                        return IsDeviceOfZoneCompatibleWithLoadType(fixture.LoadType, switchLeg.AssociatedZone);
                    }
                }
                // Other children of a zone, other targets, and children whose parent is not a
                // switch leg with a zone all pass.
                return true;
            }
            else if (command is AssignFixtureGroupCommand)
            {
                // Group assignment: for a switch leg group, only its first switch leg's zone is
                // consulted. For a fixture group child, only the first assigned fixture's load
                // type is tested.
                AssignFixtureGroupCommand assignFixtureGroupCommand = (AssignFixtureGroupCommand)command;
                if (target is SwitchLegGroup)
                {
                    SwitchLegGroup switchLegGroup = (SwitchLegGroup)target;
                    if (assignFixtureGroupCommand.Child is FixtureGroup)
                    {

                        FixtureGroup fixtureGroup = (FixtureGroup)assignFixtureGroupCommand.Child;
                        SwitchLeg switchLeg = switchLegGroup.GetAssociatedSwitchLegs()[0];
                        Fixture fixture= fixtureGroup.GetAssignedFixtures()[0];

                        if (switchLeg.AssociatedZone != null && !IsDeviceOfZoneCompatibleWithLoadType(fixture.LoadType, switchLeg.AssociatedZone))
                        {
                            return false;
                        }
                    }
                    else if (assignFixtureGroupCommand.Child is Fixture)
                    {
                        SwitchLeg switchLeg = switchLegGroup.GetAssociatedSwitchLegs()[0];
                        Fixture fixture = (Fixture)assignFixtureGroupCommand.Child;
                        if (switchLeg.AssociatedZone != null)
                        {
                            // A single fixture assigned to a switch leg group is tested by its own
                            // load type against the first switch leg's zone; a leg without a zone
                            // passes.
                            return IsDeviceOfZoneCompatibleWithLoadType(fixture.LoadType, switchLeg.AssociatedZone);
                        }
                    }
                }
                else if (target is SwitchLeg)
                {
                    SwitchLeg switchLeg = (SwitchLeg)target;
                    // The child is cast to FixtureGroup, and the load type of its first assigned
                    // fixture is tested against this switch leg's zone.
                    FixtureGroup fixtureGroup = (FixtureGroup)assignFixtureGroupCommand.Child;
                    if (switchLeg.AssociatedZone != null && !IsDeviceOfZoneCompatibleWithLoadType(fixtureGroup.GetAssignedFixtures()[0].LoadType, switchLeg.AssociatedZone))
                    {
                        return false;
                    }
                }
                // Reached when no check failed, or when the target is neither a switch leg group
                // nor a switch leg.
                return true;
            }
            else if (command is UpdateAssignedFixtureCommand)
            {
                UpdateAssignedFixtureCommand updateAssignedFixtureCommand = (UpdateAssignedFixtureCommand)command;
                // The target is taken to be the zone whose fixture is replaced; clearing the
                // fixture (a null new object) always passes.
                Zone associatedZone = (Zone)target;
                Fixture fixture = null;

                if (updateAssignedFixtureCommand.NewFixtureObject == null)
                {
                    return true;
                }
                   
                if (updateAssignedFixtureCommand.NewFixtureObject is Fixture)
                {
                    fixture = (Fixture)updateAssignedFixtureCommand.NewFixtureObject;
                }
                else
                {
                    // When a fixture group is assigned instead of a single fixture, its first
                    // assigned fixture is the one tested; a group with none passes.
                    fixture = ((FixtureGroup)updateAssignedFixtureCommand.NewFixtureObject).GetAssignedFixtures().FirstOrDefault();
                }

                // Goes through IsDeviceComaptibleWithLoad, so a stairwell fixture also needs a
                // stairwell-capable device on the zone.
                return fixture == null || IsDeviceComaptibleWithLoad(fixture, associatedZone);
            }
            else if (command is UpdateMultiZoneFixtureAssignmentCommand)
            {
                UpdateMultiZoneFixtureAssignmentCommand updateMultiZoneFixtureAssignmentCommand = (UpdateMultiZoneFixtureAssignmentCommand)command;
                // Assignments are grouped by parent switch leg so each leg's new fixture is tested
                // once against that leg's zone. For example, five assignments spread over two legs
                // give two checks, and the first failing leg rejects the whole command.
                foreach (var fa in updateMultiZoneFixtureAssignmentCommand.FixtureAssignmentsToUpdate.GroupBy(fa => (SwitchLeg)fa.BelridorParent))
                {
                    Fixture fixture = updateMultiZoneFixtureAssignmentCommand.GetNewFixture(fa.Key);
                    Zone associatedZone = fa.Key.AssociatedZone;

                    if (fixture != null && associatedZone != null &&
                        !IsDeviceComaptibleWithLoad(fixture, associatedZone))
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (target is FixtureGroup && command is UpdateWhiteTuningFixtureGroupDataCommand)
            {
                bool isValidWhiteTuningFixtureGroup = true;
                // Updating white tuning data: each fixture is tested with the load type the new
                // data assigns to its white-tune fixture type, not the group's current value.
                WhiteTuningFixtureGroupData whiteTuningFixtureGroupData = ((UpdateWhiteTuningFixtureGroupDataCommand)command).WhiteTuningFixtureGroupData;

                foreach (var fixture in ((FixtureGroup)target).GetAssignedFixtures())
                {
                    isValidWhiteTuningFixtureGroup = ValidateFixture(fixture, whiteTuningFixtureGroupData[fixture.GetWhiteTuneFixtureType()].LoadType);

                    if (!isValidWhiteTuningFixtureGroup)
                    {
                        // Stops at the first incompatible fixture; an empty group leaves the flag
                        // true and passes.
                        break;
                    }
                }
                return isValidWhiteTuningFixtureGroup;
            }
            else
            {
                // Any other command reaching this rule is an unsupported registration and throws,
                // naming the target's object type, rather than returning false.
                throw new BelridorInvalidArgumentException(I18NStringKey.Arg1NotSupported, target.ObjectType.ToString());
            }
        }

        /// <summary>
        /// Validates wheter a particular fixture is compatible with the new loadType or not.
        /// </summary>
        private bool ValidateFixture(Fixture fixture, LoadType loadType)
        {
            // Every assignment of the fixture is followed to its switch leg's zone, and each zone
            // must accept the new load type. An assignment not under a switch leg, or a switch leg
            // with no zone, is skipped, and the first failing zone returns false.
            foreach (FixtureAssignment switchedFixtureAssignment in fixture.GetAllFixtureAssignments())
            {
                FixtureAssignment switchedFA = (FixtureAssignment)switchedFixtureAssignment;

                if (switchedFA != null)
                {
                    SwitchLeg switchLeg = switchedFA.BelridorParent as SwitchLeg;
                    if (switchLeg != null)
                    {
                        Zone associatedZone = switchLeg.AssociatedZone;
                        if (associatedZone != null && !IsDeviceOfZoneCompatibleWithLoadType(loadType, associatedZone))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private bool IsDeviceComaptibleWithLoad(Fixture fixture, Zone zone)
        {
            // Only the parent of the first assigned zone control UI is consulted, and this list is
            // not limited to remote assignments. A zone with no zone control UIs skips the
            // stairwell test.
            var obs = zone.ObservableAssignedZoneControlUIs;
            DomainDeviceBase remoteControlType = obs.Count > 0 ? obs[0].BelridorParent as DomainDeviceBase : null;

            if (fixture != null && fixture.IsStairwellFixture && remoteControlType != null &&
                !remoteControlType.IsStairwellFixtureDevice)
            {
                return false;
            }

            // After the stairwell test, the fixture's own load type must suit the zone's remote
            // stations.
            return IsDeviceOfZoneCompatibleWithLoadType(fixture.LoadType, zone);
        }

        #endregion
    }
}
