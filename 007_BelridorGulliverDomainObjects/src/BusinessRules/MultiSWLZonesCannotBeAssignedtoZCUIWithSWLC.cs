/*
 * Blocks edits that would leave a zone with several switch legs on a zone control UI that cannot
 * drive them. There are two entry points. Property checks cover load-type changes on fixtures,
 * fixture assignments and fixture groups. Command checks cover assigning, adding, moving and
 * splitting switch legs. Both reach the same decision in ValidateMultipleSwlZoneCanBeAssignedOrNot
 * or ValidateAssignmentOnZCUI. The edit passes if the zone has no zone control UI, the UI is
 * remote, or at most one switch leg is counted. Otherwise it passes only on Radiora, and only when
 * the load type cannot allow multiple fixture quantity or the leg or zone must go on link. The
 * product type is read from the global GulliverConfiguration each time.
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
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC : PreValidationBusinessRuleBase
    {
        private MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC(Type domainObjectType, Type commandType,
            I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Both constructors set this code so that a failure reports this rule's error code.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MultiSWLZonesCannotBeAssignedtoZCUIWithSWLCRule;
        }

        private MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC(Type domainObjectType, string propertyName,
            I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MultiSWLZonesCannotBeAssignedtoZCUIWithSWLCRule;
        }

        public static MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC Create(Type domainObjectType, Type commandType,
            I18NStringKey errorMessageStringKey)
        {
            return new MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC(domainObjectType, commandType, errorMessageStringKey);
        }

        public static MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC Create(Type domainObjectType, string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            return new MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // A null value always passes, so clearing a property is never blocked here.
            if (propertyValue == null)
            {
                return true;
            }

            // A fixture being placed into an assignment is judged by its own load type against the
            // zone the assignment belongs to.
            if (target is FixtureAssignment)
            {
                FixtureAssignment fixtureAssignment = target as FixtureAssignment;
                if (propertyValue is Fixture)
                {
                    Fixture fixture = (Fixture)propertyValue;
                    return ValidateMultipleSwlZoneCanBeAssignedOrNot(fixture.LoadType, fixtureAssignment);
                }
            }
            else if (target is Fixture)
            {
                Fixture fixture = target as Fixture;
                Infrastructure.DomainObjectFramework.LoadType updatedLoadType = Infrastructure.DomainObjectFramework.LoadType.Invalid;
                // The property name decides how the new load type is found. "LoadType" carries it
                // directly. "FixtureLoadType" and "Options" carry a FixtureDimension, which the
                // fixture turns into a load type.
                switch (PropertyName)
                {
                    case "LoadType":
                        updatedLoadType = (Infrastructure.DomainObjectFramework.LoadType)propertyValue;
                        break;
                    case "FixtureLoadType":
                    case "Options":
                        updatedLoadType = fixture.GetLoadTypeFromUpdatedFixtureDimension((FixtureDimension)propertyValue);
                        break;
                }

                // Invalid means the property was not one handled above, so the change falls
                // through to the final pass.
                if (updatedLoadType != Infrastructure.DomainObjectFramework.LoadType.Invalid)
                {
                    return ValidateFixture(fixture, updatedLoadType);
                }
            }
            else if (target is FixtureGroup)
            {

                if (PropertyName == "LoadType")
                {
                    Infrastructure.DomainObjectFramework.LoadType updatedLoadType =
                            (Infrastructure.DomainObjectFramework.LoadType)propertyValue;

                    // White-tunable groups hold color-temperature and intensity fixtures, and
                    // these need different load types. Other groups apply the one load type to
                    // every assigned fixture.
                    if (((FixtureGroup)target).IsWhiteTunableFixtureGroup)
                    {
                        if (!ValidateWhiteTuningFixtureGroup((target as FixtureGroup), updatedLoadType))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        foreach (Fixture fixture in ((FixtureGroup)target).ObservableAssignedFixtures)
                        {
                            // The first fixture that fails rejects the whole group change.
                            if (!ValidateFixture(fixture, updatedLoadType))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        private bool ValidateWhiteTuningFixtureGroup(FixtureGroup fixtureGroup, 
                                                     Infrastructure.DomainObjectFramework.LoadType loadTypeToSet)
        {
            var retVal = true;
            Infrastructure.DomainObjectFramework.LoadType colorTuningLoadType;
            Infrastructure.DomainObjectFramework.LoadType intensityLoadType;


            // Splits the single group load type into the pair that the white-tuning fixtures will
            // actually get.
            FixtureGroup.GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType(
                                                    loadTypeToSet,
                                                    out colorTuningLoadType,
                                                    out intensityLoadType);

            // Recurses into ValidateRule with a Fixture target. PropertyName is "LoadType" on this
            // path, so the Fixture branch casts the value straight to a load type. An empty
            // selection makes All return true, and the intensity check runs only if the color
            // check passed.
            retVal = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsColorTempLoad()).All(
                              fixture => ValidateRule(fixture, colorTuningLoadType));
            if (retVal)
            {
                retVal = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsIntensityLoadTypeForWhiteTune()).All(
                              fixture => ValidateRule(fixture, intensityLoadType));
            }
            return retVal;
        }

        /// <summary>
        /// The fixture's zone is reached through its fixture assignment. The assignment is either
        /// the fixture's direct parent or found by searching the project.
        /// </summary>
        private bool ValidateFixture(Fixture fixture, Infrastructure.DomainObjectFramework.LoadType loadType)
        {
            //this check is added to restrict users from moving the fixture to into a zone.
            //if the fixture is not added to the project level fixture assignment. This also prevents
            //the fixture to go into the unassigned fixture assignment.
            if (fixture.BelridorParent is FixtureAssignment)
            {
                FixtureAssignment fixtureAssignment = (FixtureAssignment)fixture.BelridorParent;
                return ValidateMultipleSwlZoneCanBeAssignedOrNot(loadType, fixtureAssignment);
            }
            else if (fixture.BelridorParent is Project)
            {
                // For a fixture owned by the project, the first assignment whose AssignedFixture
                // equals this fixture decides. If none matches, the fixture passes.
                var fixtureAssignments = fixture.GetAllFixtureAssignments();
                foreach (FixtureAssignment assignment in fixtureAssignments)
                {
                    FixtureAssignment fixtureAssignment = (FixtureAssignment)assignment;
                    if (fixtureAssignment.AssignedFixture != null &&
                        fixtureAssignment.AssignedFixture.Equals(fixture))
                    {
                        return ValidateMultipleSwlZoneCanBeAssignedOrNot(loadType, fixtureAssignment);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Command-based check. The commands handled first take the count of switch legs already in
        /// the zone and add one when a new leg will join a zone that has a zone control UI.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            Zone zone;
            ZoneControlUI zoneControlUI = null;

            if (command is AddNewSwitchLegAndAssignToZoneCommand)
            {
                // The first command parameter is taken as the target zone. Zones with no switch
                // legs skip this block and continue to the command checks below.
                zone = ((object[])command.CommandParameters)[0] as Zone;
                if (zone.GetAssignedSwitchLegs().Any())
                {
                    // Example: a zone with 1 switch leg and a zone control UI counts 2, so it goes
                    // on to the load-type and link tests. Without a UI, zoneControlUI stays null
                    // and the assignment passes.
                    var totalSwitchLegsCount = zone.GetAssignedSwitchLegs().Count();
                    if (zone.GetAssignedZoneControlUIs().Count > 0)
                    {
                        zoneControlUI = zone.GetAssignedZoneControlUIs()[0];
                        totalSwitchLegsCount++;
                    }
                    return ValidateAssignmentOnZCUI(zoneControlUI, zone, totalSwitchLegsCount, command);
                }
            }
            else if (target is Zone)
            {
                zone = (Zone)target;
                if (zone.GetAssignedSwitchLegs().Any())
                {
                    var totalSwitchLegsCount = zone.GetAssignedSwitchLegs().Count();
                    if (command is AssignItemCommand)
                    {
                        var assignItemCommand = (AssignItemCommand)command;
                        if (assignItemCommand.Child is FixtureAssignment)
                        {
                            var fixtureAssignment = (FixtureAssignment)assignItemCommand.Child;
                            // The zone used here comes from the assignment's current parent, not
                            // from the target zone.
                            return ValidateMultipleSwlZoneCanBeAssignedOrNot(fixtureAssignment.AssignedFixture.LoadType, fixtureAssignment);
                        }
                        else if (assignItemCommand.Child is SwitchLeg && zone.GetAssignedZoneControlUIs().Count > 0)
                        {
                            zoneControlUI = zone.GetAssignedZoneControlUIs()[0];
                            totalSwitchLegsCount++;
                        }
                        // An incoming zone control UI replaces any UI picked above, and the count
                        // keeps only the legs already in the zone.
                        if (((AssignItemCommand)command).Child is ZoneControlUI)
                        {
                            zoneControlUI = (ZoneControlUI)assignItemCommand.Child;
                        }
                    }
                    return ValidateAssignmentOnZCUI(zoneControlUI, zone, totalSwitchLegsCount, command);
                }
            }
            if (command is MoveZonablesToZoneCommand)
            {
                var moveZonablesToZoneCommand = (MoveZonablesToZoneCommand)command;
                zone = moveZonablesToZoneCommand.Zone;
                var zonables = moveZonablesToZoneCommand.ListOfZonables.OfType<SwitchLeg>();
                // Stairwell loads stay alone. The move is rejected when the target zone is a
                // stairwell zone. It is also rejected when a stairwell leg moves into any zone, or
                // is moved out of a zone together with other legs.
                if ((zone != null && zone.IsStairwellLoadZone) || (zonables.Any(sl => sl.IsStairwellLoad) && (zone != null || zonables.Count() > 1)))
                {
                    return false;
                }
                // SmartLoad zones skip these checks. Any other target zone is checked against its
                // first zone control UI, if it has one.
                if (zone != null && zone.ObjectType != ObjectType.SmartLoad)
                {
                    var receptacleControlStationDevices = zonables.SelectMany(swl => swl.GetAllAssociatedReceptacleDevices()).
                  Where(device => device.ModelInfo.ReceptacleInfo.IsReceptacleController).Distinct();
                    if (zone.GetAssignedZoneControlUIs().Count > 0)
                    {
                        zoneControlUI = zone.GetAssignedZoneControlUIs()[0];
                        // Only legs not already in the zone are added to the count. Example: a
                        // zone holds 2 legs and 3 are moved, 1 of them already there, so the count
                        // is 2 + 2 = 4.
                        var totalSwitchLegsCount = zone.GetAssignedSwitchLegs().Count() +
                            zonables.Count(sl => sl.AssociatedZone != zone);
                        return ValidateAssignmentOnZCUI(zoneControlUI, zone, totalSwitchLegsCount, command);
                    }
                    else if (receptacleControlStationDevices.Any())
                    {
                        return false;
                    }
                }
                else if (zone == null)
                {
                    //Multi MRCC for MultiSwitch Loads not allowed
                    if (zonables.SelectMany(swl => swl.GetAllAssociatedReceptacleDevices()).
                        Where(device => device.ModelInfo.ReceptacleInfo.IsReceptacleController).Distinct().Count()
                        > 1)
                    {
                        return false;
                    }
                }
            }
            else if (target is FixtureGroup && command is UpdateWhiteTuningFixtureGroupDataCommand)
            {
                // Each fixture's new load type is looked up by its white-tune fixture type in the
                // command's group data, and the loop stops at the first failing fixture.
                var whiteTuningFixtureGroupData = ((UpdateWhiteTuningFixtureGroupDataCommand)command).WhiteTuningFixtureGroupData;
                foreach (Fixture fixture in ((FixtureGroup)target).GetAssignedFixtures())
                {
                    if (!ValidateFixture(fixture, whiteTuningFixtureGroupData[fixture.GetWhiteTuneFixtureType()].LoadType))
                    {
                        return false;
                    }
                }
            }
            else if (command is SplitSwitchLegGroupCommand)
            {
                var zonesToValidate = new List<Zone>();
                var splitSwitchLegGroupCommand = (SplitSwitchLegGroupCommand)command;
                // Only splits that keep the existing zone are checked. A split that creates a new
                // zone always passes here.
                if (!splitSwitchLegGroupCommand.CreateNewZone)
                {
                    foreach (var switchLegGroupSplit in splitSwitchLegGroupCommand.SwitchLegGroupsToSplit)
                    {
                        var switchLegGroup = switchLegGroupSplit.Key;
                        var switchLegGroups = switchLegGroup.GetAssociatedSwitchLegGroups().ToList();
                        var switchLegGroupGroupsAfterSplit = switchLegGroupSplit.Value;
                        // A group whose associated group count changes with the split adds the
                        // zones of its legs that can hold more than one fixture.
                        if (switchLegGroups.Count() != switchLegGroupGroupsAfterSplit.Count())
                        {
                            zonesToValidate.AddRange(switchLegGroup.GetAssociatedSwitchLegs()
                                .Where(swl => !swl.CanAllowSingleFixtureOnly).Select(swl => swl.AssociatedZone));
                        }
                    }
                    // Distinct checks each zone once. An empty list passes.
                    return !zonesToValidate.Distinct().Any(z => !IsMultiSWLAssignedtoZoneWithSWLC(z, command));
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false when the zone has a locally assigned zone control UI and the zone is not a
        /// smart-load zone or the product is not Radiora. A zone with no local UI always returns
        /// true.
        /// </summary>
        private bool IsMultiSWLAssignedtoZoneWithSWLC(Zone zone, ICommand command)
        {
            var LocallyAssignedZoneControlUI = zone.LocallyAssignedZoneControlUI;
            if (LocallyAssignedZoneControlUI != null)
            {
                if (!zone.IsSmartLoadZone() 
                    || GulliverConfiguration.Instance.ProductType != ProductType.Radiora)
                {
                    return false;
                }
            }
            return true;
        }

        private bool ValidateMultipleSwlZoneCanBeAssignedOrNot(Infrastructure.DomainObjectFramework.LoadType loadtype, FixtureAssignment fixtureAssignment)
        {
            // The zone comes from the assignment's parent through IZonable. A null parent or a
            // parent without a zone passes.
            var zone = ((IZonable)fixtureAssignment.BelridorParent)?.AssociatedZone;
            if (zone != null && zone.GetAssignedZoneControlUIs().Count > 0)
            {
                var totalSwitchLegsCount = zone.GetAssignedSwitchLegs().Count();
                ZoneControlUI zoneControlUI = zone.GetAssignedZoneControlUIs()[0];
                // A remote zone control UI, or a zone with zero or one switch leg, always passes.
                if (zoneControlUI.IsRemoteZone || totalSwitchLegsCount <= 1)
                {
                    return true;
                }
                else if (!Fixture.CanAllowMultipleFixtureQuantity(loadtype)
                    || zoneControlUI.ShouldSwitchLegBeAssignedOnLink(fixtureAssignment.BelridorParent as SwitchLeg))
                {
                    if (GulliverConfiguration.Instance.ProductType == ProductType.Radiora)
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        private bool ValidateAssignmentOnZCUI(ZoneControlUI zoneControlUI, Zone newZone, int totalSwitchLegsCount, ICommand command)
        {
            // The zone's first load type stands for the whole zone, so LoadTypes must have at
            // least one entry.
            var loadType = newZone.LoadTypes[0];
            if (zoneControlUI != null)
            {
                if (zoneControlUI.IsRemoteZone || totalSwitchLegsCount <= 1) // In remote zone configuration Switch Leg not allowed
                {
                    return true;
                }
                else if (!Fixture.CanAllowMultipleFixtureQuantity(loadType)
                    || zoneControlUI.ShouldZoneBeAssignedOnLink(newZone))
                {
                    if (GulliverConfiguration.Instance.ProductType == ProductType.Radiora)
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }
    }
}
