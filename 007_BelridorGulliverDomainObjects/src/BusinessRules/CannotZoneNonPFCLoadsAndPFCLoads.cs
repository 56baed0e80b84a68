/*
 * Checks that a zone never ends up holding switch legs on both controller families: legs where
 * IsAssignedOnPowPakController is true and legs where IsAssignedOnNonPowPakController is true. The
 * command overload of ValidateRule works out which command is running (link assignment, item
 * assignment, moving zonables, moving a switch leg group, replacing a fixture). It then collects
 * the switch legs that would share a zone and tests whether they all belong to one family. The
 * property overload runs the same test when a fixture's FixtureControllerModelInfo changes. Both
 * overloads return true when the rule holds, and true for any command or property they do not
 * handle. ValidateSwitchlegAssignmentOnZone is the zone-against-one-leg test that several branches
 * share.
 */
using System;
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class is a business rule to validate that we are not trying assign Non-PFCs and PFCs loads to same zone
    /// </summary>
    internal class CannotZoneNonPFCLoadsAndPFCLoads : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Creates an instance of CannotZoneNonPFCLoadsAndPFCLoads
        /// </summary>
        /// <param name="domainObjectType">Target domain object type</param>
        /// <param name="commandType">Command type</param>
        /// <param name="errorMessageStringKey">Fully qualified I18NStringKey</param>
        private CannotZoneNonPFCLoadsAndPFCLoads(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Sets the error code that is reported when this rule fails; the property-based
            // constructor sets the same code.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotZoneNonPFCLoadsAndPFCLoads;
        }

        /// <summary>
        /// Creates an instance of CannotZoneNonPFCLoadsAndPFCLoads
        /// </summary>
        /// <param name="domainObjectType">Target domain object type</param>
        /// <param name="propertyName">Name of the property on the target domain object being validated</param>
        /// <param name="errorMessageStringKey">Fully qualified I18NStringKey</param>
        private CannotZoneNonPFCLoadsAndPFCLoads(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotZoneNonPFCLoadsAndPFCLoads;
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Creates an instance of a CannotZoneNonPFCLoadsAndPFCLoads business rule
        /// </summary>
        /// <param name="domainObjectType">Target domain object type</param>
        /// <param name="commandType">Command type</param>
        /// <param name="errorMessageStringKey">Fully qualified I18NStringKey</param>
        /// <returns>The new business rule instance</returns>
        public static CannotZoneNonPFCLoadsAndPFCLoads Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // Use this factory for command validation; it forwards to the base with commandType
            // first, which is the reverse of the order of its own parameters.
            return new CannotZoneNonPFCLoadsAndPFCLoads(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Creates an instance of a CannotZoneNonPFCLoadsAndPFCLoads business rule
        /// </summary>
        /// <param name="domainObjectType">Target domain object type</param>
        /// <param name="propertyName">Name of the property on the target domain object being validated</param>
        /// <param name="errorMessageStringKey">Fully qualified I18NStringKey</param>
        /// <returns>The new business rule instance</returns>
        public static CannotZoneNonPFCLoadsAndPFCLoads Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // Use this factory for property-change validation; rules made this way reach the
            // ValidateRule(IDomainObject, object) overload with PropertyName set.
            return new CannotZoneNonPFCLoadsAndPFCLoads(domainObjectType, propertyName, errorMessageStringKey);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called by ValidateRule
        /// </summary>
        /// <param name="command">>Command to be executed</param>
        /// <param name="target">Target object the command will execute against</param>
        /// <returns>True if the rule is satisfied, false if not</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Starts as valid, so any command and target pairing that no branch below matches
            // passes the rule.
            var isValidAssignment = true;

            // Dropping a switch leg onto a link: the family on the new side comes from the device
            // that owns the link node, not from the leg.
            if (command is AssignToLinkCommand && target is SwitchLeg)
            {
                // assign switchleg (to link in FixtureSwitchLegAssignmentView - switchleg may be unassigned or assigned)
                var switchleg = (SwitchLeg)target;
                // The parent of the link's owner node is cast with as, so a parent that is not a
                // DomainDeviceBase gives null and skips the check.
                var linkedModel = ((AssignToLinkCommand)command).Link.GetOwnerLinkNode().BelridorParent as DomainDeviceBase;
                var zone = switchleg.AssociatedZone;

                // A leg with no zone, or a link with no owning device, cannot mix families in a
                // zone, so the assignment stays valid.
                if (linkedModel != null && zone != null)
                {
                    // Rejects the move when the zone already has a leg on the
                    // IsAssignedOnPowPakController side and the device is not of that family; the
                    // else branch handles a device that is of that family.
                    if (zone.GetAssignedSwitchLegs().Any(swl => swl.IsAssignedOnPowPakController) &&
                        !linkedModel.IsPowPakControllerDevice)
                    {
                        // zone has a load assigned on PowPak and the new load is not on PowPak
                        // cannot assign new load
                        isValidAssignment = false;
                    }
                    else if (linkedModel.IsPowPakControllerDevice)
                    {
                        // allow control unit assignment only if the zone consists of load assigned to legacy system
                        isValidAssignment = !zone.GetAllAssignedZoneControlUIs().Any();

                        // if a load has already been assigned, validate whether the switch leg to be assigned
                        // is of same type system - legacy vs powpak
                        if (isValidAssignment)
                        {
                            // Reached only when the zone has no zone control UIs. Every assigned
                            // leg must either have no switch leg controller or already be on that
                            // family. For example, one leg in the zone on an ordinary switch leg
                            // controller makes this false.
                            isValidAssignment = zone.GetAssignedSwitchLegs().All(
                                swl => { return !swl.IsAssignedToSwitchLegController || swl.IsAssignedOnPowPakController; });
                        }
                    }
                }
            }
            else if (command is AssignItemCommand)
            {
                // Each branch below fills in associatedZone from the leg or from the zone it works
                // on.
                var assignItemCommand = (AssignItemCommand)command;
                Zone associatedZone = null;

                // Assign child to LCP - Assigning on LegacySystem Device (SwitchLeg to SwitchLegController)
                if (target is SwitchLegController && assignItemCommand.Child is SwitchLeg)
                {
                    // The child leg is being put on a SwitchLegController, and its zone is the one
                    // whose other legs are compared.
                    var switchleg = (SwitchLeg)assignItemCommand.Child;
                    associatedZone = switchleg.AssociatedZone;
                    // The family of the destination comes from the communications master of the
                    // controller's parent device; a null master skips the check.
                    var communicationMasterDevice = ((SwitchLegController)target).BelridorParent
                        .As<DomainDeviceBase>().CommunicationsMasterDevice;

                    /*
                       isDroppingOnPowPakController
                          true
                             1) cannot assign load to powpakcontroller if on of load in zone is assigned on non-powpak
                             2) can assign to powpak controller if rest are on powpak controller
                          false
                             1) cannot assign load if one of load assigned to non-powpak is assigned on powpak controller
                             2) can assign load if rest are assigned to non-powpak not on powpak controllers
                    */
                    if (communicationMasterDevice != null && associatedZone != null)
                    {
                        // Leaves out the leg being moved, so it is judged only against the other
                        // legs. A zone whose only leg is this one always passes.
                        var legsAssignedToZoneExceptTheCurrentOne = associatedZone.GetAssignedSwitchLegs()
                                                                    .Where(swl => swl != switchleg);
                        // Fails when the destination family differs from the family of any other
                        // leg in the zone, in either direction.
                        if ((communicationMasterDevice.IsPowPakControllerDevice &&
                                legsAssignedToZoneExceptTheCurrentOne.Any(swl => swl.IsAssignedOnNonPowPakController)) ||
                            (!communicationMasterDevice.IsPowPakControllerDevice &&
                                legsAssignedToZoneExceptTheCurrentOne.Any(swl => swl.IsAssignedOnPowPakController)))
                        {
                            // Only this mismatch sets the result to false; a matching family
                            // leaves it true.
                            isValidAssignment = false;
                        }
                    }
                }
                // Assign child (Zone)to Destination Master
                else if (target is Zone && assignItemCommand.Child is ZoneControlUI)
                {
                    // Giving a zone a zone control UI is refused once any load in the zone sits on
                    // a fixture controller of the IsPowPakControllerDevice family.
                    associatedZone = (Zone)target;
                    isValidAssignment = !associatedZone.IsAnyLoadAssignedOnPowPakFixtureController;
                }
                else if (target is Zone && assignItemCommand.Child is SwitchLeg)
                {
                    associatedZone = (Zone)target;
                    var switchLegToBeAssigned = (SwitchLeg)assignItemCommand.Child;
                    // A leg added straight to a zone goes through the shared zone-against-leg
                    // test.
                    isValidAssignment = ValidateSwitchlegAssignmentOnZone(associatedZone, switchLegToBeAssigned);
                }
            }
            else if (command is MoveZonablesToZoneCommand)
            {
                // Only SwitchLeg items in the moved list are checked; OfType drops all other
                // zonable types.
                var moveCommand = (MoveZonablesToZoneCommand)command;
                var switchlegs = moveCommand.ListOfZonables.OfType<SwitchLeg>();

                // If the destination zone is not null, check to make sure the switchlegs being moved are not
                // powpak when the zone already has legacy switchlegs and vice versa.
                if(moveCommand.Zone != null)
                {
                    // Each moved leg is compared with the legs already in the destination zone,
                    // using the shared helper; an empty list passes.
                    isValidAssignment = switchlegs.All(swl => this.ValidateSwitchlegAssignmentOnZone(moveCommand.Zone, swl));
                }
                // If the zone is null, validate that the switchlegs being moved are not mixing legacy and powpak.
                else
                {
                    // With no destination zone, the moved legs only have to be of one family. An
                    // empty list passes because both Any calls are false.
                    isValidAssignment = 
                        !switchlegs.Any(swl => swl.IsAssignedOnPowPakController) ||
                        !switchlegs.Any(swl => swl.IsAssignedOnNonPowPakController);
                }
            }
            else if (command is MoveSwitchlegGroupCommand)
            {
                // The group's switch leg group is the starting point for collecting every leg that
                // moves with it.
                var switchlegGroup = ((MoveSwitchlegGroupCommand)command).SwitchLegGroup;
                // Goes from each item the group returns to all of its groups, and then to those
                // groups' legs. Distinct removes legs reached through more than one group before
                // the one-family test.
                var assignedSwitchLegs = switchlegGroup.GetAssociatedSwitchLegs()
                                                        .SelectMany(swlc => swlc.GetAssociatedSwitchLegGroups().SelectMany(swlg => swlg.GetAssociatedSwitchLegs()))
                                                        .Distinct();

                // Same test as above: valid unless the collected legs include both families.
                isValidAssignment =
                    !assignedSwitchLegs.Any(swl => swl.IsAssignedOnPowPakController) ||
                    !assignedSwitchLegs.Any(swl => swl.IsAssignedOnNonPowPakController); 
            }
            else if (command is UpdateAssignedFixtureCommand)
            {
                // Fixture replacement: the target is cast with as, and zone is used below whenever
                // the new fixture has an integrated controller.
                var zone = target as Zone;
                // The command supplies the fixture assignments being replaced and the new fixture
                // or fixture group.
                var updateAssignedFixtureCommand = (UpdateAssignedFixtureCommand)command;

                // Without a new fixture object there is nothing to compare, so the rule passes.
                if (updateAssignedFixtureCommand.NewFixtureObject != null)
                {
                    // For a FixtureGroup, its first assigned fixture stands for the whole group,
                    // and that fixture's controller decides the family.
                    var newFixture = updateAssignedFixtureCommand.NewFixtureObject is FixtureGroup
                        ? ((FixtureGroup)updateAssignedFixtureCommand.NewFixtureObject).ObservableAssignedFixtures[0]
                        : (Fixture)updateAssignedFixtureCommand.NewFixtureObject;

                    // The family test runs only for fixtures with an integrated controller that
                    // stay in the current zone, that is, when
                    // ShouldCreateNewZoneWhileReplaceFixture returns false.
                    if (newFixture.HasIntegratedController && !zone.ShouldCreateNewZoneWhileReplaceFixture(
                            updateAssignedFixtureCommand.FixtureAssignmentsToUpdate, updateAssignedFixtureCommand.NewFixtureObject))
                    {
                        // Collects the legs that own the assignments being replaced; each
                        // assignment's parent is cast directly to SwitchLeg.
                        var assignedSwitchLegs = updateAssignedFixtureCommand.FixtureAssignmentsToUpdate
                            .Select(fa => (SwitchLeg)fa.BelridorParent);
                        // Except removes the replaced legs, so only the legs that stay in the zone
                        // are compared with the new controller's family.
                        var filteredSwitchLegList = zone
                            .GetAssignedSwitchLegs()
                            .Except(assignedSwitchLegs);

                        // Ensure that Zone cannot have both PowPak and Non-PowPak switchlegs
                        if (newFixture.FixtureControllerModelInfo != null
                            && newFixture.FixtureControllerModelInfo.IsPowPakControllerDevice())
                        {
                            // A new controller model of that family is refused if any remaining
                            // leg is on a controller of the other family.
                            isValidAssignment = !filteredSwitchLegList.Any(
                                swl => swl.IsAssignedOnNonPowPakController);
                        }
                        else
                        {
                            // A new controller model of the other family, or a fixture with no
                            // controller model, is refused if any remaining leg is on a controller
                            // of that family.
                            isValidAssignment = !filteredSwitchLegList.Any(
                                swl => swl.IsAssignedOnPowPakController);
                        }
                    }                    
                }
            }

            // True unless one of the branches above found a mix of families.
            return isValidAssignment;
        }

        /// <summary>
        /// ValidateRule specific method overridden to perform business rule validation
        /// for a PropertyChange command
        /// </summary>
        /// <param name="target">Target object the command will execute against</param>
        /// <param name="propertyValue">New value of the property being validated</param>
        /// <returns>True if the rule is satisfied, false if not</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Defaults to valid for any target or property that is not handled below.
            var isValid = true;
            var fixture = target as Fixture;

            // Only a change to a Fixture's FixtureControllerModelInfo is checked.
            if (fixture != null && this.PropertyName == "FixtureControllerModelInfo")
            {
                var fixtureContollerModelInfo = propertyValue as ModelInfo;

                // A null new model or a fixture with no assignments passes. Otherwise the code
                // gathers every leg in each zone that holds one of this fixture's legs, and the
                // new model's family must not clash with any of them.
                if (fixtureContollerModelInfo != null && fixture.GetAllFixtureAssignments().Any())
                {
                    // There are fixture assignments that are assigned to switchlegs
                    var switchLegs = fixture.GetAllFixtureAssignments()
                        .Select(fa => fa.BelridorParent)
                        .OfType<SwitchLeg>()
                        .Select(swl => swl.AssociatedZone)
                        .Where(zone => zone != null)
                        .SelectMany(zone => zone.GetAssignedSwitchLegs());

                    // Ensure that zone is not mixed with legacy and powpak switch legs
                    isValid = fixtureContollerModelInfo.IsPowPakControllerDevice() ?
                           !switchLegs.Any(swl => swl.IsAssignedOnNonPowPakController) :
                           !switchLegs.Any(swl => swl.IsAssignedOnPowPakController);
                }
            }

            // True when no clashing leg was found, or when the change is not one this overload
            // checks.
            return isValid;
        }

        /// <summary>
        /// Returns false when the zone has a leg on one family and the candidate leg is on the
        /// other. An empty zone, or a candidate on neither family, passes.
        /// </summary>
        private bool ValidateSwitchlegAssignmentOnZone(Zone zone, SwitchLeg switchlegToBeAssigned)
        {
            // zone has a load assigned on PowPak and the new load is not on PowPak, zone has a load 
            // assigned on Non-PowPak and the new load is on PowPak cannot assign new load
            if ((zone.GetAssignedSwitchLegs().Any(switchleg => switchleg.IsAssignedOnPowPakController) && switchlegToBeAssigned.IsAssignedOnNonPowPakController) ||
                (zone.GetAssignedSwitchLegs().Any(switchleg => switchleg.IsAssignedOnNonPowPakController) && switchlegToBeAssigned.IsAssignedOnPowPakController))
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
