/*
 * Blocks several switch legs or fixtures from sharing a zone whose first switch leg is driven
 * through a control-station device of a named device family, meaning any family other than None.
 * The command overload of ValidateRule dispatches on command type. Zone assignments and new switch
 * legs check the zone's current first leg, and fixture updates check the fixture against the zone.
 * Multi-zone fixture reassignment counts legs per zone, group splits collect the zones of affected
 * legs, and discrete fixture-group assignment to a switch leg is checked last. The property
 * overload runs the fixture check when a Fixture is set on a Zone, and several checks are skipped
 * under the Homeworks product type.
 */
#region Common Namespaces

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

#region Other Belridor.Gulliver.DomainObjects Namespaces

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects.Commands;

#endregion Other Belridor.Gulliver.DomainObjects Namespaces

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business rules to check if multi switch leg can be added or not to the zone wich has control station.
    /// </summary>
    internal class MultiSWLCannotBeAssignedtoZoneWithSWLC : PreValidationBusinessRuleBase
    {
        #region Constructor
        /// <summary>
        /// Private constructor to ensure that all instances are created via the Create method.
        /// </summary>
        /// <param name="domainObjectType">The domain object type for which this business rule applies to</param>
        /// <param name="commandType">The command object type for which this business rule applies to</param>
        /// <param name="errorMessageStringKey">I18N error message string key</param> 
        private MultiSWLCannotBeAssignedtoZoneWithSWLC(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Private constructor to ensure that all instances are created via the Create method.
        /// </summary>
        /// <param name="domainObjectType">Domain object type for which this business rule applies to</param>
        /// <param name="propertyName">Name of the property for which the business rule applies to</param>
        /// <param name="errorMessageStringKey">I18N error message string key</param> 
        private MultiSWLCannotBeAssignedtoZoneWithSWLC(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {           
        }

        /// <summary>
        /// Factory method to create instance of this class.
        /// </summary>     
        /// <param name="domainObjectType">Domain object type for which this business rule applies to</param>        
        /// <param name="errorMessageStringKey">I18N error message string key</param> 
        /// <returns></returns>
        public static MultiSWLCannotBeAssignedtoZoneWithSWLC Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new MultiSWLCannotBeAssignedtoZoneWithSWLC(domainObjectType, commandType, errorMessageStringKey);
        }
        /// <summary>
        /// factory method to create instance of this class.
        /// </summary>
        /// <param name="domainObjectType">Domain object type for which this business rule applies to</param>
        /// <param name="propertyName">Name of the property for which the business rule applies to</param>
        /// <param name="errorMessageStringKey">I18N error message string key</param> 
        public static MultiSWLCannotBeAssignedtoZoneWithSWLC Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new MultiSWLCannotBeAssignedtoZoneWithSWLC(domainObjectType, propertyName, errorMessageStringKey);

        }
        #endregion

        /// <summary>
        /// Returns false, failing the rule, when the zone's first switch leg has a controller and
        /// is either MultiBank or has a control-station parent whose device family is not None; a
        /// zone with no legs, or whose first leg has no controller, passes.
        /// </summary>
        private bool IsMultiSWLAssignedtoZoneWithSWLC(Zone zone)
        { 
            IEnumerable<SwitchLeg> switchLegsInZone = zone.GetAssignedSwitchLegs();
            if (switchLegsInZone != null && switchLegsInZone.Any() && switchLegsInZone.First().ZonableControllerAssignedTo != null)
            {
                if (switchLegsInZone.First().ControlType == ControlType.MultiBank)
                    return false;
                ControlStationDevice controlStationDevice = switchLegsInZone.First().ZonableControllerAssignedTo.BelridorParent as ControlStationDevice;
                // When the controller's BelridorParent is not a ControlStationDevice, the cast
                // gives null and the zone passes.
                if (controlStationDevice != null && controlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType != DeviceFamily.None)
                    return false;
            }
            return true;
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            #region AddNewSwitchLegAndAssignToZoneCommand / AssignItemCommand

            // This branch comes before the target-type checks, so these commands never reach the
            // fixture branch; AssignItemCommand counts only when its Child is a SwitchLeg.
            if (command is AddNewSwitchLegAndAssignToZoneCommand || (command is AssignItemCommand && (command as AssignItemCommand).Child is SwitchLeg))
            {
                Zone zone = (command.CommandParameters as object[])[0] as Zone;
                // When the first parameter is not a Zone, control falls through to the switch-leg
                // check near the end instead of returning.
                if (zone != null)
                {
                    return IsMultiSWLAssignedtoZoneWithSWLC(zone);
                }
            }
            else if (target is Zone)
            {
                Zone zone = (Zone)target;

                #region UpdateAssignedFixtureCommand

                // For a Zone target only UpdateAssignedFixtureCommand is checked; any other
                // command falls through to the switch-leg check, which a Zone target passes.
                if (command is UpdateAssignedFixtureCommand)
                {
                    var fixtureCommnd = (UpdateAssignedFixtureCommand)command;
                    Fixture assignedFixture = null;
                    // Clearing the fixture always passes.
                    if (fixtureCommnd.NewFixtureObject == null)
                        return true;
                    // For a FixtureGroup, its first assigned fixture stands in for the whole group
                    // in the check.
                    if (fixtureCommnd.NewFixtureObject is Fixture)
                        assignedFixture = (Fixture)fixtureCommnd.NewFixtureObject;
                    else
                        assignedFixture = (fixtureCommnd.NewFixtureObject as FixtureGroup).GetAssignedFixtures()[0];
                    return DoesDeviceSupportMultiLoadZone(zone, assignedFixture);
                }

                #endregion UpdateAssignedFixtureCommand

            }
            else if (command is UpdateMultiZoneFixtureAssignmentCommand)
            {
                UpdateMultiZoneFixtureAssignmentCommand updateCommand = (UpdateMultiZoneFixtureAssignmentCommand)command;
                // Only fixture groups are checked here; a single fixture or a null value passes at
                // once.
                if (updateCommand.NewFixtureObject == null || updateCommand.NewFixtureObject is Fixture)
                    return true;

                // Each grouping holds the switch legs of one zone, and its Key is what
                // GetNumbeOfSwitchLegInZone is asked about.
                foreach (var switchLegsInZone in updateCommand.ZoneToSwitchLegsMapping)
                {
                    // Only zones that hold exactly one leg, outside Homeworks, whose controller's
                    // CommunicationsMasterDevice is a control station are examined.
                    if (switchLegsInZone.Count() == 1 && GulliverConfiguration.Instance.ProductType != ProductType.QuantumResi
                        && switchLegsInZone.ElementAt(0).ZonableControllerAssignedTo != null &&
                        switchLegsInZone.ElementAt(0).ZonableControllerAssignedTo.CommunicationsMasterDevice is ControlStationDevice)
                    {
                        ControlStationDevice controlStationDevice = switchLegsInZone.ElementAt(0).ZonableControllerAssignedTo.CommunicationsMasterDevice as ControlStationDevice;
                        if (controlStationDevice == null || controlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType != DeviceFamily.None)
                        {
                            // Fails when the command would leave more than one leg in this zone or
                            // put more than one in the leg's newly assigned zone; a count of 2 in
                            // either fails, 1 passes.
                            if (updateCommand.GetNumbeOfSwitchLegInZone(switchLegsInZone.Key) > 1)
                                return false;
                            if (updateCommand.GetNumberOfSwitchLegInNewAssignedZone(switchLegsInZone.ElementAt(0)) > 1)
                                return false;
                        }
                    }
                }
            }
            else if (command is SplitSwitchLegGroupCommand)
            {
                List<Zone> impactZones = new List<Zone>();
                var splitCommand = (SplitSwitchLegGroupCommand)command;
                // A split that creates a new zone skips the check and returns true below.
                if (!splitCommand.CreateNewZone)
                {
                    foreach (var switchLegGroupToSplit in splitCommand.SwitchLegGroupsToSplit)
                    {
                        var parentSwitchLegGroup = switchLegGroupToSplit.Key;
                        List<SwitchLegGroup> associatedSwitchLegGroups = parentSwitchLegGroup.GetAssociatedSwitchLegGroups().ToList();
                        IEnumerable<SwitchLegGroup> splitedSwitchLegGroups = switchLegGroupToSplit.Value;
                        // A parent with 3 associated groups split into 2 counts as impacted; equal
                        // counts add no zones.
                        if (associatedSwitchLegGroups.Count() != splitedSwitchLegGroups.Count())
                        {
                            // Only legs that allow more than one fixture are collected, through
                            // their AssociatedZone.
                            impactZones.AddRange(parentSwitchLegGroup.GetAssociatedSwitchLegs().Where(swl => !swl.CanAllowSingleFixtureOnly).Select(swl => swl.AssociatedZone));
                        }
                    }
                    // Distinct checks each zone once, and a single failing zone fails the whole
                    // split.
                    return !impactZones.Distinct().Any(zone => !IsMultiSWLAssignedtoZoneWithSWLC(zone));
                }
                return true;
            }
            #endregion AddNewSwitchLegAndAssignToZoneCommand / AssignItemCommand
            // Reached by commands the branches above did not return for, including assignments
            // whose first parameter was not a Zone.
            if (target is SwitchLeg)
            {
                SwitchLeg switchLeg = (SwitchLeg)target;
                // Outside Homeworks, assigning a discrete fixture group to a switch leg fails when
                // the leg's controller has a control-station BelridorParent of a named family; this
                // reads BelridorParent, while the fixture check reads CommunicationsMasterDevice.
                if (GulliverConfiguration.Instance.ProductType != ProductType.QuantumResi && command is AssignFixtureGroupCommand
                   && ((command as AssignFixtureGroupCommand).Child as FixtureGroup).FixtureGroupType == FixtureGroupType.DiscreteGroup
                   && switchLeg.ZonableControllerAssignedTo != null && switchLeg.ZonableControllerAssignedTo.BelridorParent is ControlStationDevice)
                {
                    ControlStationDevice controlStationDevice = switchLeg.ZonableControllerAssignedTo.BelridorParent as ControlStationDevice;
                    if (controlStationDevice == null || controlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType != DeviceFamily.None)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // A null property value always passes.
            if(propertyValue == null)
            {
                return true;
            }
            // Only a Fixture value set on a Zone target is checked; everything else passes.
            if ((target is Zone) && (propertyValue is Fixture))
            {
                Fixture fixture = (Fixture)propertyValue;
                Zone zone = target as Zone;
                return DoesDeviceSupportMultiLoadZone(zone, fixture);
            }

            return true;
        }

        /// <summary>
        /// Returns false when, outside Homeworks, the zone's first leg reaches a control station of
        /// a named family through CommunicationsMasterDevice. The fixture must also be in a
        /// discrete group, or unable to share while that leg already holds more than one fixture.
        /// For example, a fixture with CanAllowMultipleFixtures false on a leg whose
        /// TotalFixtureQuantity is 2 fails, and with 1 it passes.
        /// </summary>
        private bool DoesDeviceSupportMultiLoadZone(Zone zone, Fixture fixture)
        {
            bool result = true;
            if (GulliverConfiguration.Instance.ProductType != ProductType.QuantumResi && zone != null && zone.GetAssignedSwitchLegs().Any())
            {
                if (zone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo != null)
                {
                    ControlStationDevice controlStationDevice = zone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.CommunicationsMasterDevice as ControlStationDevice;
                    if (controlStationDevice != null && controlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType != DeviceFamily.None)
                    {
                        if ((fixture.AssociatedFixtureGroup != null && fixture.AssociatedFixtureGroup.FixtureGroupType == FixtureGroupType.DiscreteGroup) ||
                            (!fixture.CanAllowMultipleFixtures && zone.GetAssignedSwitchLegs().First().TotalFixtureQuantity > 1))
                        {
                            result = false;
                        }
                    }
                }
            }
            // True for empty zones, legs without a controller, and controllers that are not
            // control stations of a named family.
            return result;
        }
    }
}
