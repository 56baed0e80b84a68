/*
 * Pre-validation rule that keeps every fixture in a load on one supply voltage. The value overload
 * checks a new voltage on a fixture against the other fixtures in its units or switch leg, and
 * checks a fixture being given to an assignment against the rest of that unit. The command
 * overload covers assigning, merging loads and switch-leg groups, moving an assignment, placing a
 * new graphical assignment and updating a white-tuning fixture group. Voltages are compared
 * directly, and the differences are not listed. The value checks and the assign-command check are
 * skipped during paste.
 */
using System;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.GuiFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class FixtureVoltageShouldBeSameWithinLoad : PreValidationBusinessRuleBase
    {
        private FixtureVoltageShouldBeSameWithinLoad(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Failures from this rule report the voltage-mismatch error code.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.UserAddedVoltageMismatchDetected;
        }
        
        private FixtureVoltageShouldBeSameWithinLoad(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.UserAddedVoltageMismatchDetected;
        }
        
        public static FixtureVoltageShouldBeSameWithinLoad Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new FixtureVoltageShouldBeSameWithinLoad(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static FixtureVoltageShouldBeSameWithinLoad Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new FixtureVoltageShouldBeSameWithinLoad(domainObjectType, commandType, errorMessageStringKey);
        }
        /// <summary>
        /// A Fixture target receives a voltage, and a FixtureAssignment target receives the fixture
        /// being assigned. Any other target passes.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValid = true;
            if (!ClipboardContext.Instance.IsPasteInProgress)
            {
                if (target is LedFixture ledFixture)
                {
                    // An LedFixture's value is an LedFixtureVoltageType, whose ID is converted to
                    // VoltageTypes so that it goes through the same comparison as other fixtures.
                    var ledVoltageType = (LedFixtureVoltageType)propertyValue;
                    isValid = IsNewVoltageSameInOtherAssignments(ledFixture, (VoltageTypes)ledVoltageType.ID);
                }
                else if (target is Fixture fixture)
                {
                    var voltageTypes = (VoltageTypes)propertyValue;
                    isValid = IsNewVoltageSameInOtherAssignments(fixture, voltageTypes);
                }
                else if (target is FixtureAssignment fixtureAssignment)
                {
                    var newFixture = (Fixture)propertyValue;
                    isValid = CanAssignFixture(newFixture, fixtureAssignment);
                }
            }
            return isValid;
        }


        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isValid = true;
            if (target is Fixture fixture && command is AssignItemCommand assignItemCommand && !ClipboardContext.Instance.IsPasteInProgress)
            {
                var fixtureAssignment = assignItemCommand.Child as FixtureAssignment;
                // A Child that is not a FixtureAssignment passes without a check.
                isValid = fixtureAssignment == null || CanAssignFixture(fixture, fixtureAssignment);
            }
            else if (command is MergeLoadCommand mergeLoadCommand)
            {
                var targetSwitchLeg = (SwitchLeg)target;
                var sourceSwitchLeg = mergeLoadCommand.Source;
                // Only the first fixture of each leg is compared.
                isValid = ValidateMerge(targetSwitchLeg, sourceSwitchLeg);
            }
            else if (command is MergeSwitchLegGroupCommand mergeSwitchLegGroupCommand)
            {
                var targetSwitchLegs = ((SwitchLegGroup)target).GetAssociatedSwitchLegs();
                var sourceSwitchLegs = mergeSwitchLegGroupCommand.Source.GetAssociatedSwitchLegs();
                // Legs are paired by index, and the first pair with differing voltages stops the
                // loop.
                for (int index = 0; index < targetSwitchLegs.Count(); index++)
                {
                    var targetSwitchLeg = targetSwitchLegs.ElementAt(index);
                    var sourceSwitchLeg = sourceSwitchLegs.ElementAt(index);
                    isValid = ValidateMerge(targetSwitchLeg, sourceSwitchLeg);
                    if (!isValid)
                    {
                        break;
                    }
                }
            }
            else if (command is MoveChildCommand moveChildCommand)
            {
                var targetSwitchLeg = (SwitchLeg)target;
                // The moved assignment's fixture must match the voltage of the first fixture on
                // the target leg.
                bool isSameVoltage = (moveChildCommand.Child as FixtureAssignment).AssignedFixture.Voltage.Equals(targetSwitchLeg.GetFixtureAssignments()[0].AssignedFixture.Voltage);
                isValid = isSameVoltage;
            }
            else if (target is GraphicalSheet && command is AddNewGraphicalFixtureAssignmentCommand addNewGraphicalFixtureAssignmentCommand && addNewGraphicalFixtureAssignmentCommand.FixtureAssignment != null)
            {
                isValid = addNewGraphicalFixtureAssignmentCommand.Fixture.Voltage.Equals(addNewGraphicalFixtureAssignmentCommand.FixtureAssignment.AssignedFixture.Voltage);
            }
            else if (command is UpdateWhiteTuningFixtureGroupDataCommand updateWhiteTuningFixtureGroupData && target is FixtureGroup fixtureGroup)
            {
                VoltageTypes voltageToSet;
                // Each fixture in the group gets the voltage that the command sets for its
                // white-tune fixture type, and that voltage is checked against the fixture's other
                // loads. The indexer lookup expects the command's data to contain an entry for
                // every type present in the group.
                foreach (var existingFixture in fixtureGroup.GetAssignedFixtures())
                {
                    var fixtureType = existingFixture.GetWhiteTuneFixtureType();
                    voltageToSet = updateWhiteTuningFixtureGroupData.WhiteTuningFixtureGroupData[fixtureType].VoltageType;
                    isValid = IsNewVoltageSameInOtherAssignments(existingFixture, voltageToSet);
                    if (!isValid)
                    {
                        break;
                    }
                }
            }
            return isValid;
        }


        private static bool ValidateMerge(SwitchLeg target, SwitchLeg source)
        {
            // Uses Equals, and relies on both legs having at least one assignment.
            bool isSameVoltage = source.GetFixtureAssignments().First().AssignedFixture.Voltage.Equals(target.GetFixtureAssignments()[0].AssignedFixture.Voltage);
            if (isSameVoltage)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Every fixture in the unit other than the one being replaced must already share the new
        /// fixture's voltage. A unit with no other fixtures passes, because All on an empty
        /// sequence is true. A null fixture also passes.
        /// </summary>
        private bool CanAssignFixture(Fixture fixture, FixtureAssignment fixtureAssignment)
        {
            bool canAssignFixture = true;
            if (fixture != null)
            {
                canAssignFixture = ((IZonable)fixtureAssignment.BelridorParent).GetAssociatedFixtures().Where(f => f != fixtureAssignment.AssignedFixture).All(f => f.Voltage == fixture.Voltage);
            }
            return canAssignFixture;
        }

        /// <summary>
        /// A user-defined fixture is checked in every unit that uses it, and the first mismatching
        /// unit stops the loop. Any other fixture is checked within the switch leg that owns its
        /// assignment, skipping that assignment itself. A fixture with no switch leg passes.
        /// </summary>
        private static bool IsNewVoltageSameInOtherAssignments(Fixture fixture, VoltageTypes voltageToSet)
        {
            bool voltageMatches = true;
            if (fixture.IsUserDefined)
            {
                var units = fixture.GetAllFixtureAssignments().Select(fa => (IZonable)fa.BelridorParent).Distinct().ToList();
                foreach (var unit in units)
                {
                    voltageMatches = unit.GetAssociatedFixtures().Where(f => f != fixture).All(f => f.Voltage == voltageToSet);
                    if (!voltageMatches) break;
                }
            }
            else
            {
                var switchLeg = fixture.BelridorParent.BelridorParent as SwitchLeg;
                voltageMatches = switchLeg == null || switchLeg.GetFixtureAssignments().Where(fa => fa != fixture.BelridorParent).All(fa => fa.AssignedFixture.Voltage == voltageToSet);
            }
            return voltageMatches;
        }
    }
}
