/*
 * Sets a new load type on the fixtures of a switch leg and carries it to the other switch legs of
 * its zone. ExecuteDo suspends validations and updates the target assignment's leg if its load
 * type differs. It then walks the zone's other legs, updating each until one matches the reference
 * leg's control type; validations resume in a finally block. For each assignment, user-defined
 * fixtures are unassigned first, through their switch leg groups when they belong to any. Undo is
 * not implemented.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class BulkLoadTypeChangeIfLoadTypeChangeToFixtureAssignmentIsIncompatibleCommand : CommandBase
    {
        private LoadType loadTypeToset;

        #region Constructor
        public BulkLoadTypeChangeIfLoadTypeChangeToFixtureAssignmentIsIncompatibleCommand(FixtureAssignment fixtureAssignmentToUpdate, LoadType loadTypeToset)
            : base(fixtureAssignmentToUpdate)
        {
            this.loadTypeToset = loadTypeToset;
        }
        #endregion

        /// <summary>
        /// <see cref="CommandBase.ExecuteDo"/>
        /// </summary>
        protected override void ExecuteDo()
        {
            try
            {
                //suspend validations, this way load type change to EPK will not trigger validations for all the devices (specifically power re-calculation)
                SuspendValidations();
                // Target must be a FixtureAssignment whose parent is a SwitchLeg; the casts throw
                // otherwise.
                FixtureAssignment fixtureAssignment = (FixtureAssignment)Target;
                SwitchLeg switchLeg = (SwitchLeg)fixtureAssignment.BelridorParent;

                // A leg already on the requested load type is left as is, but the zone walk below
                // still runs.
                if (switchLeg.LoadType != loadTypeToset)
                {
                    UpdateLoadTypeForAllFixtureAssignmentsInSwitchLeg(switchLeg, loadTypeToset);
                }
                LoadTypeReference.Instance.GetControlTypeForGivenLoadType(loadTypeToset);

                Zone zone = switchLeg.AssociatedZone;
                // A switch leg outside any zone only updates itself.
                if (zone != null)
                {
                    // Legs are visited in the zone's order. Those before the first leg whose load
                    // type maps to the reference control type are updated; that leg ends the walk.
                    foreach (SwitchLeg swl in zone.GetAssignedSwitchLegs())
                    {
                        // Verify whether the refering switchleg itself
                        if (swl.Id != switchLeg.Id)
                        {
                            ControlType controlType = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(swl.LoadType);
                            if (controlType.Equals(switchLeg.ControlType))
                            {
                                break;    // No need to proceed further when control type match with the SwitchLeg
                            }
                            UpdateLoadTypeForAllFixtureAssignmentsInSwitchLeg(swl, loadTypeToset);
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
            return this.GetType().ToString();
        }

        #region Properties

        /// <summary>
        /// <see cref="CommandBase.CommandParameters"/>
        /// </summary>
        public override object[] CommandParameters
        {
            // Order is the target fixture assignment, then the load type.
            get { return new object[] { Target, loadTypeToset }; }
        }
        #endregion Properties

        #region
        /// <summary>
        /// Helper method to updates the new loadtype for all fixtureassignments of all the switch leg of a zone.
        /// </summary>
        /// <param name="switchLeg">switch leg instance or reference.</param>
        /// <param name="loadTypeToSet">new loadtype need to be assigned.</param>
        private void UpdateLoadTypeForAllFixtureAssignmentsInSwitchLeg(SwitchLeg switchLeg, LoadType loadTypeToSet)
        {
            foreach (FixtureAssignment fixtureAssignment in switchLeg.GetFixtureAssignments())
            {
                // UnAssign the fixture if selected fixture is user editable.
                if (fixtureAssignment.AssignedFixture.IsUserDefined)
                {
                    List<SwitchLegGroup> switchLegGroups = fixtureAssignment.AssociatedSwitchLegGroups.ToList();

                    // When the assignment belongs to switch leg groups, each group drops its
                    // fixture group instead of clearing the assignment directly.
                    if (switchLegGroups.Any())
                    {
                        switchLegGroups.ForEach(swl => swl.UnassignFixtureGroup());
                    }
                    else
                    {
                        fixtureAssignment.SetProperty("AssignedFixture", null);
                    }
                }

                // Every assignment's fixture then receives the new load type through SetProperty.
                fixtureAssignment.AssignedFixture.SetProperty("LoadType", loadTypeToSet);
            }
        }
        #endregion
    }
}
