/*
 * Blocks a multi-zone fixture-assignment update unless, for every switch leg it touches, all of
 * that switch leg's fixture assignments and all of its associated switch leg groups are part of
 * the update. The selected assignments are grouped by their parent SwitchLeg, and each group is
 * compared with everything that switch leg holds.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    ///<summary>
    /// Typical business rule used in Update fixture assignment to avoid
    /// partial Update to fixture assignment for Distributed Load and Shade Switch Leg
    /// This will avoid the scenario to get different fixtures on Control and Normal load for AC platform devices
    /// </summary>

    internal class CannotReplaceParitallySelectedSwitchLegGroups : PreValidationBusinessRuleBase
    {
        #region private and protected methods

        private CannotReplaceParitallySelectedSwitchLegGroups(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotReplaceParitallySelectedSwitchLegGroups;
        }

        #endregion

        #region public methods

        internal static CannotReplaceParitallySelectedSwitchLegGroups Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            CannotReplaceParitallySelectedSwitchLegGroups retValue = new CannotReplaceParitallySelectedSwitchLegGroups(commandType, domainObjectType, errorMessageStringKey);
            return retValue;
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (command is UpdateMultiZoneFixtureAssignmentCommand)
            {
                UpdateMultiZoneFixtureAssignmentCommand updateAssignedMutliZoneFixtureCommand = (UpdateMultiZoneFixtureAssignmentCommand)command;
                Area parent = (Area)target;
                // Each fixture assignment's parent is cast to SwitchLeg, so every group is keyed
                // by the switch leg that owns its assignments.
                var switchLegGroupByMapping = updateAssignedMutliZoneFixtureCommand.FixtureAssignmentsToUpdate.GroupBy(fa => (SwitchLeg)fa.BelridorParent);

                foreach (var group in switchLegGroupByMapping)
                {
                    // Example: a switch leg holding three fixture assignments with only two
                    // selected gives 3 > 2, so the update is refused.
                    if (group.Key.GetFixtureAssignments().Count > group.Count()) //Having another Fixture Assignments in the same switchleg
                    {
                        return false;
                    }
                    // Except removes every group listed in SwitchLegGroupsToUpdate; any group left
                    // over is associated with the switch leg but not being updated, which refuses
                    // the command.
                    if (group.Key.GetAssociatedSwitchLegGroups().Except(updateAssignedMutliZoneFixtureCommand.SwitchLegGroupsToUpdate).Count() > 0)//having another fixture assignments in all the partition of switchleg/Shade Group/Distributed load
                    {
                        return false;
                    }
                }
            }

            // Other command types, and updates that cover whole switch legs with all their groups,
            // pass.
            return true;
        }

        #endregion
    }
}
