/*
 * Rules that check values carried by assignment commands. A command check handles heating and
 * cooling setpoint updates by finding the fixture behind the target and passing the setpoints to
 * it. A property check keeps the fade value on a ZoneControlUI within the range bounded by the two
 * constants. The factory methods choose a property-bound or a command-bound rule, which decides
 * which of the two ValidateRule overrides the framework reaches.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// It is a rule to validate the fade value on a ZoneControlUI domain object
    /// </summary>
    internal class AssignmentCommandParameterValueRules : PreValidationBusinessRuleBase
    {
        internal const short MinFadeValue = 0;
        internal const short MaxFadeValue = 32767;

        /// <summary>
        /// Property-bound form, used when the rule watches a named property such as the fade value.
        /// </summary>
        private AssignmentCommandParameterValueRules(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Command-bound form. The base receives commandType before domainObjectType, the same
        /// order the slider link rule uses.
        /// </summary>
        private AssignmentCommandParameterValueRules(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static AssignmentCommandParameterValueRules Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new AssignmentCommandParameterValueRules(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static AssignmentCommandParameterValueRules Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new AssignmentCommandParameterValueRules(domainObjectType, commandType, errorMessageStringKey);
        }
        /// <summary>
        /// Determines the HEAT and COOL setpoints validation rules
        /// </summary>
        /// <param name="command">UpdateHeatCoolSetpointsCommand conatins Heat and cool setpoint values</param>
        /// <param name="target">Target domain object</param>
        /// <returns>Based on the validation rule done, true or false</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (command is Commands.UpdateHeatCoolSetpointsCommand updateHeatCoolSetpointsCommand)
            {
                // A preset assignment on a Zone is resolved to the first associated fixture of the
                // zone's first assigned zonable. This assumes at least one of each, since First()
                // throws on an empty sequence. Any other target is used directly if it is a
                // Fixture, and otherwise gives null.
                var fixture = ((target as PresetAssignment)?.AssignableObject is Zone zone) ? zone.GetAssignedZonables()[0].GetAssociatedFixtures().First() : target as Fixture;
                if (fixture != null)
                {
                    if (updateHeatCoolSetpointsCommand.DoesSetPointHaveMultiplyFactor)
                    {
                        // The command's flag chooses which fixture check runs, the multiply-factor
                        // form or the plain form.
                        fixture.ValidateHeatAndCoolHavingMultiplyFactor(updateHeatCoolSetpointsCommand.HeatSetpoint, updateHeatCoolSetpointsCommand.CoolSetpoint);
                    }
                    else
                    {
                        fixture.ValidateHeatAndCool(updateHeatCoolSetpointsCommand.HeatSetpoint, updateHeatCoolSetpointsCommand.CoolSetpoint);
                    }
                }
                // For a setpoint command the rule returns true even when no fixture was found, so
                // a rejection can only come from an exception thrown by the fixture calls.
                return true;
            }
            // Every command other than a setpoint update falls back to the base rule.
            return base.ValidateRule(command, target);
        }
        /// <summary>
        /// It is a rule to validate the fade value should be between the permitted range
        /// </summary>
        /// <param name="target">It is the domain object on which the rule is applied</param>
        /// <param name="propertyValue">It is the fade value which is provided by the user</param>
        /// <returns>Bool value based on rule validation results, result is true if rule is passed</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            if (target is ZoneControlUI)
            {
                // Convert.ToInt32 throws on a value that cannot be converted or does not fit in an
                // int, before the range test runs.
                var fadeValue = Convert.ToInt32(propertyValue);
                // Both bounds are inclusive: 0 and 32767 pass, while -1 or 40000 fail.
                if (fadeValue < MinFadeValue || fadeValue > MaxFadeValue)
                {
                    // A failed range check throws instead of returning false, so the caller
                    // receives the localized message with its bounds.
                    throw new PreValidationException(I18NStringKey.Error_SpinHelpers_InvalidSpinValueWithCommaSeperator,
                        "0",
                        MaxFadeValue.ToString());
                }
                return true;
            }
            else
            {
                // The range applies only to ZoneControlUI targets, so all other targets always
                // pass.
                return true;
            }
        }
    }
}
