/*
 * Puts a user-defined fixture on a fixture assignment and spreads it across the zone. ExecuteDo
 * first updates the assignment's own switch leg, or its switch leg groups, when the load type
 * differs or the current fixture has an integrated controller. It then walks the zone's ungrouped
 * switch legs and its groups with a different fixture group, reassigning each until it meets one
 * with the reference leg's control type. Validations are suspended unless an inline dimmer
 * controls the leg, and resumed in a finally block. Undo is not implemented.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class BulkFixtureChangeIfFixtureChangeIsInCompatibleCommand : CommandBase
    {
        #region Constructor

        public BulkFixtureChangeIfFixtureChangeIsInCompatibleCommand(FixtureAssignment fixtureAssignmentToUpdate, Fixture fixtureToAssign)
            : base(fixtureAssignmentToUpdate)
        {
            this.fixtureToAssign = fixtureToAssign;
        }

        #endregion

        /// <summary>
        /// <see cref="CommandBase.ExecuteDo"/>
        /// </summary>
        protected override void ExecuteDo()
        {
            // A fixture that is not user-defined leaves the command doing nothing.
            if (fixtureToAssign.IsUserDefined)
            {
                try
                {
                    // Target must be a FixtureAssignment whose parent is a SwitchLeg; the direct
                    // casts throw otherwise.
                    FixtureAssignment fixtureAssignment = (FixtureAssignment)Target;
                    SwitchLeg switchLeg = (SwitchLeg)fixtureAssignment.BelridorParent;
                    IEnumerable<SwitchLegGroup> fixtureAssignmentAssignedSwitchLegGroups = fixtureAssignment.AssociatedSwitchLegGroups;
                    Zone zone = switchLeg.AssociatedZone;
                    // Validations stay on only when the leg's controller sits on a control station
                    // device of the inline dimmer class. A missing controller or any other parent
                    // suspends them.
                    if (switchLeg.ZonableControllerAssignedTo == null || !(switchLeg.ZonableControllerAssignedTo.BelridorParent is ControlStationDevice)
                        || !(switchLeg.ZonableControllerAssignedTo.BelridorParent as ControlStationDevice).DeviceClassType.IsInlineDimmerDevice())
                    {
                        //suspend validations, this way load type change to EPK will not trigger validations for all the devices (specifically power re-calculation)
                        SuspendValidations();
                    }

                    // If the new load type doesn't match the existing one or the current fixture have an integrated control.
                    if (fixtureToAssign.LoadType != switchLeg.LoadType || fixtureAssignment.AssignedFixture.HasIntegratedController)
                    {
                        // If it is switchleg groups
                        if (fixtureAssignmentAssignedSwitchLegGroups.Any())
                        {
                            fixtureAssignmentAssignedSwitchLegGroups.ForEach(associatedSwitchLegGroup =>
                            {
                                AssignFixtureOnSwitchLegGroup(associatedSwitchLegGroup, fixtureToAssign);
                            });
                            // Reassigning a group's fixture group can leave this leg deleted.
                            // First throws if no assigned leg in the zone holds the new fixture.
                            if (switchLeg.IsDeleted)
                            {
                                // Update switchleg with the same fixture to fetch from updated zone
                                switchLeg = (SwitchLeg)zone.GetAssignedSwitchLegs().SelectMany(swl => swl.GetFixtureAssignments()).First(fa =>
                                    fa.AssignedFixture.Equals(fixtureToAssign)).BelridorParent;
                            }
                        }
                        else
                        {   
                            UpdateFixtureForAllFixtureAssignmentsInSwitchLeg(switchLeg, fixtureToAssign);
                        }
                    }

                    // Reassign the new fixture on the other switch legs based on the control type of the new fixture.
                    foreach (SwitchLeg swl in zone.GetAssignedSwitchLegs().Where(swl => swl.GetAssociatedSwitchLegGroups().Count == 0).ToList())
                    {
                        // Verify whether the refering switchleg itself
                        if (swl.Id != switchLeg.Id)
                        {
                            // Only ungrouped legs other than the reference leg are visited, from a
                            // list taken before the loop. Legs before the first one whose load
                            // type maps to the reference control type get the new fixture; that
                            // leg ends the loop, and later legs are left unchanged.
                            ControlType controlType = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(swl.LoadType);
                            if (controlType.Equals(switchLeg.ControlType))
                            {
                                break;    // No need to proceed further when control type match with the SwitchLeg
                            }
                            UpdateFixtureForAllFixtureAssignmentsInSwitchLeg(swl, fixtureToAssign);                           
                        }
                    }

                    // Reassign the new fixture on the switchleg groups of the zone that use a different fixture group.
                    foreach (SwitchLegGroup switchLegGroup in zone.GetAssignedSwitchLegGroups().Where(swlg => (!swlg.AssociatedFixtureGroup.Equals(fixtureToAssign.AssociatedFixtureGroup))).ToList())
                    {
                        // A group that is null or already deleted when reached is skipped.
                        if ((switchLegGroup != null) && (!switchLegGroup.IsDeleted))
                        {
                            // The group's control type comes from its first switch leg's load
                            // type, and First throws for a group with no legs. As with legs above,
                            // the first matching group stops the loop.
                            ControlType controlType = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(switchLegGroup.GetAssociatedSwitchLegs().First().LoadType);
                            if (controlType.Equals(switchLeg.ControlType))
                            {
                                break;
                            }
                            else
                            {
                                AssignFixtureOnSwitchLegGroup(switchLegGroup, fixtureToAssign);
                            }
                        }
                    }
                }
                finally
                {
                    //resume validation, we have suspended validation in Execute method.
                    ResumeValidations();
                }
            }
        }

        private void AssignFixtureOnSwitchLegGroup(SwitchLegGroup associatedSwitchLegGroup, Fixture fixtureToAssign)
        {
            // A fixture with no fixture group is assigned to the group directly; otherwise its
            // fixture group is assigned.
            if (fixtureToAssign.AssociatedFixtureGroup == null)
            {
                associatedSwitchLegGroup.AssignFixtureGroup(fixtureToAssign);
            }
            else
            {
                associatedSwitchLegGroup.AssignFixtureGroup(fixtureToAssign.AssociatedFixtureGroup);
            }
        }
        
        /// <summary>
        /// <see cref="CommandBase.UndoDo"/>
        /// </summary>
        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// <see cref="CommandBase.GetName"/>
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            // Returns the type's full name.
            return this.GetType().ToString();
        }

        #region Properties

        /// <summary>
        /// <see cref="CommandBase.CommandParameters"/>
        /// </summary>
        public override object[] CommandParameters
        {
            // Order is the target fixture assignment, then the fixture.
            get { return new object[] { Target, fixtureToAssign }; }
        }

        private Fixture fixtureToAssign;
        #endregion Properties

        #region Private Method

        /// <summary>
        /// Helper method to updates the new fixture for all fixtureassignments of all the switch leg of a zone.
        /// </summary>
        /// <param name="switchLeg">switch leg instance or reference.</param>
        /// <param name="fixtureToAssign">new fixture need to be assigned.</param>
        private void UpdateFixtureForAllFixtureAssignmentsInSwitchLeg(SwitchLeg switchLeg, Fixture fixtureToAssign)
        {
            // Merging runs first, so the loop below walks the assignments left after the merge.
            switchLeg.MergeFixtureAssignmentsOnReplaceFixture();

            foreach (FixtureAssignment fa in switchLeg.GetFixtureAssignments())
            {
                // With a fixture group, the switch leg assigns that group to the assignment.
                // Without one, the fixture is written straight into the AssignedFixture property.
                if (fixtureToAssign.AssociatedFixtureGroup != null)
                {
                    switchLeg.AssignFixtureGroup(fixtureToAssign.AssociatedFixtureGroup, fa);
                }
                else
                {
                    fa.SetProperty("AssignedFixture", fixtureToAssign);
                }
            }
        }

        #endregion Private Method
    }
}
