/*
 * Stops a fixture change from mixing control types within one zone. A fixture's control type is
 * derived from its LoadType through LoadTypeReference. The rule validates direct property changes
 * on a FixtureAssignment or SmartLamp, and four commands: fixture-group assignment to switch legs,
 * item assignment, fixture replacement on a zone, and zone-type change. Each path finds the
 * incoming fixture, a reference fixture assignment and the number of zonables the zone will hold.
 * Most paths then call CheckFixtureCompatibilityWithFixtureAssignment, which compares the new
 * control type with the zonable's other fixture and, when that count exceeds 1, with the zone's
 * own control type. Failures carry ZONE_FIXTURE_CONTAINS_DIMMER_AND_SWITCH.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This business rule is used for FixtureAssignment. If there is any change in the compatibility of Fixture then
    /// the control type of fixture should be compatible with all the other fixtures assigned to Zone.
    /// </summary>
    internal class FixtureAssignedToFixtureAssignmentIsCompatible : PreValidationBusinessRuleBase
    {
        private FixtureAssignedToFixtureAssignmentIsCompatible(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Both constructors set the same error code, so property-bound and command-bound
            // failures are reported alike.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ZONE_FIXTURE_CONTAINS_DIMMER_AND_SWITCH;
        }

        /// <summary>
        /// Created the instance of FixtureAssignedToFixtureAssignmentIsCompatible business rule
        /// </summary>
        /// <param name="domainObjectType">Contains the type of the associated domain object on which the businessrule should be validated</param>
        /// <param name="propertyName">Name of the associated property of the parent on which the business rule should be validated</param>
        /// <param name="errorMessageStringKey">I18NStringKey of the error message of any kind</param>
        /// <returns>An instance of FixtureAssignedToFixtureAssignmentIsCompatible</returns>
        public static FixtureAssignedToFixtureAssignmentIsCompatible Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new FixtureAssignedToFixtureAssignmentIsCompatible(domainObjectType, propertyName, errorMessageStringKey);
        }

        private FixtureAssignedToFixtureAssignmentIsCompatible(System.Type domainObjectType, System.Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ZONE_FIXTURE_CONTAINS_DIMMER_AND_SWITCH;
        }

        /// <summary>
        /// Created the instance of FixtureAssignedToFixtureAssignmentIsCompatible business rule that needs to verified for commands
        /// </summary>
        /// <param name="domainObjectType">Contains the type of the associated domain object on which the businessrule should be validated</param>
        /// <param name="commandType">Type of the command for which the business rule has to be added.</param>
        /// <param name="errorMessageStringKey">Message to display when evaluation of the business rule find some fault in the user entry 
        /// or if the needed validation of the business rule has not satisfied.</param>
        public static FixtureAssignedToFixtureAssignmentIsCompatible Create(System.Type domainObjectType, System.Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new FixtureAssignedToFixtureAssignmentIsCompatible(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the rule for the logic implemented within and takes domain object as parameter
        /// </summary>
        /// <param name="target">IDomainObject on which the business rule is verified</param>
        /// <param name="propertyValue">New value of the property</param>
        /// <returns>True if the validation is passed successfully else False </returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            if (propertyValue == null)
            {
                // There is no association available as part of this property
                return true;
            }

            // Any non-null property value is treated as a Fixture.
            Fixture currentAssociatedFixture = (Fixture)propertyValue;

            if (target is FixtureAssignment)
            {
                FixtureAssignment fixtureAssignment = (FixtureAssignment)target;
                // The assignment's parent is taken as the zonable whose other fixtures and zone
                // are checked.
                IZonable zonable = (IZonable)fixtureAssignment.BelridorParent;
                
                // With no zone the count is 1, which skips the zone comparison in
                // CheckFixtureCompatibilityWithFixtureAssignment. With a zone, the zone's assigned
                // zonables are counted.
                int assignedZonableCountInZone =  (zonable.AssociatedZone != null) ? zonable.AssociatedZone.GetAssignedZonables().Count : 1;

                return CheckFixtureCompatibilityWithFixtureAssignment(currentAssociatedFixture, fixtureAssignment, assignedZonableCountInZone);
            }
            else
            {           
                // Any target other than a FixtureAssignment is treated as a SmartLamp, and its
                // zone is reached through its Emitter.
                SmartLamp smartLamp = (SmartLamp)target;
                ControlType controlType = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(currentAssociatedFixture.LoadType);

                // The zone's control type is checked only when the zone holds more than one
                // zonable; with one or none, any control type passes.
                if(smartLamp.Emitter.AssociatedZone != null && smartLamp.Emitter.AssociatedZone.GetAssignedZonables().Count > 1)
                {
                    if (controlType != smartLamp.Emitter.AssociatedZone.ControlType)
                    {
                        return false;
                    }
                }                    

                return true;
            }
        }

        /// <summary>
        /// This method checks if the new fixture is compatible with the fixture assignment or not.
        /// </summary>
        /// <param name="fixture">The new fixture of the fixture assignment.</param>
        /// <param name="fixtureAssignment">The existing Fixture Assignmet</param>
        /// <param name="assignedZonableCountOnZone"> Number of zonable assgined on zone</param>
        private bool CheckFixtureCompatibilityWithFixtureAssignment(Fixture fixture, FixtureAssignment fixtureAssignment, int assignedZonableCountOnZone)
        {
            // retVal starts true, so a zonable with no other fixture and no shared zone accepts
            // any fixture.
            var retVal = true;
            IZonable zonable = (IZonable)fixtureAssignment.BelridorParent;

            ControlType controlType = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(fixture.LoadType);

            // Only the first fixture that is not the currently assigned one is compared. With
            // assigned fixture A and another fixture B on the zonable, the new fixture must match
            // B's control type.
            var otherAssignedFixture = zonable.GetAssociatedFixtures().FirstOrDefault(f => f != fixtureAssignment.AssignedFixture);

            if (otherAssignedFixture != null)
            {
                retVal = controlType == LoadTypeReference.Instance.GetControlTypeForGivenLoadType(otherAssignedFixture.LoadType);
            }

            // The zone comparison runs only when the fixture comparison passed, a zone exists and
            // more than one zonable is counted. For example, a count of 3 requires the new control
            // type to equal the zone's ControlType, while a count of 1 skips the check.
            if ((retVal) && (zonable.AssociatedZone != null) && (assignedZonableCountOnZone > 1))
            {
                retVal = controlType == zonable.AssociatedZone.ControlType;
            }

            return retVal;
        }

        /// <summary>
        /// Validates the rule takes ICommand as parameter
        /// </summary>
        /// <param name="command">The command object</param>
        /// <param name="target">The target domain object</param>
        /// <returns>true if the businessrule has satisfied completely else false</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            Fixture fixture = null;
            SwitchLeg refSwitchLeg = null;
            // The count starts at 1, meaning the target is the zone's only zonable, so the zone
            // check is skipped unless a branch raises it.
            var assignedZonableCount = 1;

            if (command is AssignFixtureGroupCommand)
            {
                var assignFixtureGroupCommand = (AssignFixtureGroupCommand)command;

                if (target is SwitchLegGroup)
                {
                    var switchLegGroup = (SwitchLegGroup)target;
                    // The group's first switch leg stands for the whole group, and a dropped
                    // FixtureGroup is represented by its first fixture.
                    refSwitchLeg = switchLegGroup.GetAssociatedSwitchLegs()[0];
                    if (assignFixtureGroupCommand.Child is FixtureGroup)
                    {
                        fixture = ((FixtureGroup)assignFixtureGroupCommand.Child).GetAssignedFixtures()[0];
                    }
                    else
                    {
                        fixture = (Fixture)assignFixtureGroupCommand.Child;
                    }
                    // For a switched group, the group counts as 1, and every switch leg in the
                    // zone that is not part of this group is added. For example, a zone with 4
                    // legs, 2 of them in this group, gives 1 + 2 = 3.
                    if (switchLegGroup.AssociatedFixtureGroup.FixtureGroupType == FixtureGroupType.Switched && refSwitchLeg.AssociatedZone != null)
                    {
                        assignedZonableCount += refSwitchLeg.AssociatedZone.GetAssignedSwitchLegs().Count(swl =>
                        !swl.GetAssociatedSwitchLegGroups().Contains(switchLegGroup));
                    }                    
                }
                else if (target is SwitchLeg)
                {
                    refSwitchLeg = (SwitchLeg)target;
                    var fixtureGroup = (FixtureGroup)assignFixtureGroupCommand.Child;
                    // A switched group contributes its first fixture. Otherwise the fixture whose
                    // LoadType matches the switch leg's is preferred, with the first fixture as
                    // the fallback.
                    if (fixtureGroup.FixtureGroupType == FixtureGroupType.Switched)
                    {
                        fixture = fixtureGroup.GetAssignedFixtures()[0];
                    }
                    else
                    {
                        fixture = fixtureGroup.GetAssignedFixtures().FirstOrDefault(fx => fx.LoadType == refSwitchLeg.LoadType);
                        if (fixture == null)
                        {
                            fixture = fixtureGroup.GetAssignedFixtures()[0];
                        }                        
                    }
                    // For a single switch leg, the count is every switch leg in its zone, or 1
                    // when it has no zone.
                    assignedZonableCount = (refSwitchLeg.AssociatedZone != null) ? refSwitchLeg.AssociatedZone.GetAssignedSwitchLegs().Count() : 1;
                }

                // The reference leg's first fixture assignment supplies the zonable whose other
                // fixture and zone are compared.
                return CheckFixtureCompatibilityWithFixtureAssignment(fixture, refSwitchLeg.GetFixtureAssignments()[0], assignedZonableCount);
            }
            else if (command is AssignItemCommand)
            {
                var assignItemCommand = (AssignItemCommand)command;

                if (target is Fixture)
                {
                    // For AssignItemCommand, the target is the fixture being placed and the
                    // command's child is where it is placed.
                    fixture = (Fixture)target;

                    var fixtureAssignment = assignItemCommand.Child as FixtureAssignment;

                    if (fixtureAssignment != null)
                    {
                        var zonable = (IZonable)fixtureAssignment.BelridorParent;

                        assignedZonableCount = (zonable.AssociatedZone != null) ? zonable.AssociatedZone.GetAssignedZonables().Count : 1;
                        return CheckFixtureCompatibilityWithFixtureAssignment(fixture, fixtureAssignment, assignedZonableCount);
                    }
                    else
                    {
                        var smartLamp = assignItemCommand.Child as SmartLamp;

                        if(smartLamp != null)
                        {
                            // A smart lamp alone in its zone passes. Otherwise the zone's LoadType
                            // must equal the fixture's LoadType, a direct load-type comparison
                            // rather than a control-type one. A child that is neither a
                            // FixtureAssignment nor a SmartLamp falls through and passes.
                            if(smartLamp.GetAssociatedZone() != null && smartLamp.GetAssociatedZone().ObservableAssignedZonables.Count != 1)
                            {
                                return (smartLamp.GetAssociatedZone()?.LoadType == fixture.LoadType);
                            }
                            return true;
                        }                          
                    }
                }
            }
            else if (command is UpdateAssignedFixtureCommand)
            {
                // For UpdateAssignedFixtureCommand, the target is the zone whose fixtures are
                // being replaced.
                var zone = (Zone)target;
                var updateAssignedFixtureCommand = (UpdateAssignedFixtureCommand)command;

                // The check runs only when a new fixture object is given and one of two cases
                // holds. Either the loads move to a new zone and CanAddLoadsToExistingZone accepts
                // them, or the replacement stays in this zone: the whole zone is not selected, and
                // neither the fixture assignments nor the graphical objects call for a new zone.
                // Otherwise the rule passes.
                if (updateAssignedFixtureCommand.NewFixtureObject != null &&
                    (updateAssignedFixtureCommand.NewZoneForSwitchLegsToUpdate != null && zone.CanAddLoadsToExistingZone(updateAssignedFixtureCommand.FixtureAssignmentsToUpdate, updateAssignedFixtureCommand.NewFixtureObject) ||
                    (
                     !updateAssignedFixtureCommand.IsCompleteZoneSelectedForReplacement
                     && !zone.ShouldCreateNewZoneWhileReplaceFixture(updateAssignedFixtureCommand.FixtureAssignmentsToUpdate, updateAssignedFixtureCommand.NewFixtureObject)
                     && !zone.ShouldCreateNewZoneWhileReplaceFixture(updateAssignedFixtureCommand.GraphicalObjectsToUpdate, updateAssignedFixtureCommand.NewFixtureObject)          
                    )))
                {
                    // A FixtureGroup used as the replacement is represented by its first fixture.
                    fixture = (updateAssignedFixtureCommand.NewFixtureObject as Fixture) ?? ((FixtureGroup)updateAssignedFixtureCommand.NewFixtureObject).GetAssignedFixtures()[0];
                    var zoneForLoadAssignment = (updateAssignedFixtureCommand.NewZoneForSwitchLegsToUpdate != null) ? updateAssignedFixtureCommand.NewZoneForSwitchLegsToUpdate : zone;
                    refSwitchLeg = zoneForLoadAssignment.GetAssignedSwitchLegs().FirstOrDefault();
                    // The count is the zone's switch legs that are not being updated plus the
                    // distinct parents of the updated assignments. For example, zone legs L1, L2
                    // and L3, with updated assignments on L1 and L4, give connections {L1, L4}, so
                    // 2 + 2 = 4.
                    var connections = updateAssignedFixtureCommand.FixtureAssignmentsToUpdate.Select(fa => fa.BelridorParent).Distinct().ToList();
                    assignedZonableCount = zoneForLoadAssignment.GetAssignedSwitchLegs().Except(connections).Count() + connections.Count();
                    
                    // A zone with no switch legs offers no reference assignment, and the command
                    // passes.
                    if (refSwitchLeg != null)
                    {
                        return CheckFixtureCompatibilityWithFixtureAssignment(fixture, refSwitchLeg.GetFixtureAssignments()[0], assignedZonableCount);
                    }
                }
            }
            else if(command is ChangeZoneTypeCommand)
            {
                var changeZoneTypeCommand = command as ChangeZoneTypeCommand;
                // ChangeZoneTypeCommand reuses the property-change path with the command's
                // FixtureToSet as the value, so a null FixtureToSet passes.
                return ValidateRule(target, changeZoneTypeCommand.FixtureToSet);
            }            
            // Commands this rule does not handle, and branches that found nothing to compare,
            // pass.
            return true;
        }
    }
}
