/*
 * Keeps the fixtures of one fixture group on compatible load types, and limits which load types a
 * group that is not white tunable may take. The command form checks an
 * AddNewFixtureGroupAndAssignFixtureCommand against the first fixture already in the group. The
 * property form checks a fixture's new load type against another member of its group, or checks a
 * group's own LoadType against zoning and smart-load capabilities. CheckLoadCompatibility decides
 * basic compatibility, and CheckLoadCompatibilityForWhiteTuning adds the dependent-type pairing
 * for white tunable groups. Both constructors set the FixtureGroupMustSupportLoadType error code.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// A business rule that validates the compatibility of a load type with a fixture group.
    /// </summary>
    internal class LoadTypeCompatibleWithFixtureGroup : PreValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// Private constructor for the business rule.
        /// </summary>
        private LoadTypeCompatibleWithFixtureGroup(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.FixtureGroupMustSupportLoadType;
        }
        #endregion

        #region Creation Methods

        /// <summary>
        /// Creates the business rule.
        /// </summary>
        /// <param name="domainObjectType">The type of the Belridor.Gulliver.BusinessObjects.DomainObjects.IDomainObject that the rule pertains to.</param>
        /// <param name="commandType">The type of command that the target must be in a valid state to accept.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>A new rule instance.</returns>
        public static LoadTypeCompatibleWithFixtureGroup Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new LoadTypeCompatibleWithFixtureGroup(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Private constructor for the business rule.
        /// </summary>
        private LoadTypeCompatibleWithFixtureGroup(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.FixtureGroupMustSupportLoadType;
        }

        /// <summary>
        /// Creates the business rule.
        /// </summary>
        /// <param name="domainObjectType">The type of the Belridor.Gulliver.BusinessObjects.DomainObjects.IDomainObject that the rule pertains to.</param>
        /// <param name="propertyName">The name of the property the rule targets.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>A new rule instance.</returns>
        public static LoadTypeCompatibleWithFixtureGroup Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new LoadTypeCompatibleWithFixtureGroup(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion

        #region Validation

        /// <summary>
        /// Validation logic applied when rule is validated using the target object at the time a command is submitted.
        /// </summary>
        /// <param name="command">The command that the rule is validating against.</param>
        /// <param name="target">The current target of the command.</param>
        /// <returns>True if the rule passes. Otherwise, false.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Commands of any other type pass unchanged.
            bool isValidLoadTypeAssignment = true;

            if (command is AddNewFixtureGroupAndAssignFixtureCommand)
            {
                AddNewFixtureGroupAndAssignFixtureCommand addCommand = (AddNewFixtureGroupAndAssignFixtureCommand)command;
                FixtureGroup fixtureGroup = addCommand.FixtureGroup;
                // Skipped when the command carries LoadType.Undefined, has no group, or the group
                // is empty. Otherwise only the first assigned fixture is compared against.
                if (addCommand.LoadType != LoadType.Undefined && fixtureGroup != null && fixtureGroup.GetAssignedFixtures().Count > 0)
                {
                    // The command's load type takes the new-type role and the first member's type
                    // the existing-type role, as in the property path.
                    isValidLoadTypeAssignment = CheckLoadCompatibility(addCommand.LoadType, fixtureGroup.GetAssignedFixtures()[0].LoadType);
                }
            }

            return isValidLoadTypeAssignment;
        }

        /// <summary>
        /// Validation logic applied when rule is validated against a property value.
        /// </summary>
        /// <param name="target">The object that the rule is validating against.</param>
        /// <param name="propertyValue">The value being validated.</param>
        /// <returns>True if the rule passes. Otherwise, false.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValidLoadTypeAssignment = true;

            // Compare the new load type with that of another fixture in the group the fixture is assigned to.
            if (target is Fixture)
            {
                Fixture fixture = (Fixture)target;
                if (fixture.AssociatedFixtureGroup != null)
                {
                    FixtureGroup fixtureGroup = fixture.AssociatedFixtureGroup;
                    // Takes the first other member of the group as the reference; a fixture alone
                    // in its group has none and passes.
                    Fixture fixtureWithMatchingLoadType = fixtureGroup.GetAssignedFixtures().FirstOrDefault(fix => !fix.Equals(fixture));
                    if (fixtureWithMatchingLoadType != null)
                    {
                        // propertyValue is unboxed to LoadType, so the rule must only be attached
                        // to a LoadType property.
                        isValidLoadTypeAssignment = CheckLoadCompatibility((LoadType)propertyValue, fixtureWithMatchingLoadType.LoadType);

                        if (isValidLoadTypeAssignment &&
                            fixtureGroup.IsWhiteTunableFixtureGroup)
                        {
                            // In white tunable groups a basic match is not enough; the two types
                            // must also satisfy the dependent-type pairing.
                            isValidLoadTypeAssignment = CheckLoadCompatibilityForWhiteTuning((LoadType)propertyValue, fixtureWithMatchingLoadType.LoadType);
                        }

                    }
                }
            }
            else if (target is FixtureGroup && base.PropertyName == "LoadType")
            {
                // For a group, the new LoadType is checked against capabilities rather than
                // against other members, and only when PropertyName is exactly "LoadType".
                LoadType fixtureType = (LoadType)propertyValue;

                // White tunable groups skip these capability checks and accept any load type here.
                if (!((FixtureGroup)target).IsWhiteTunableFixtureGroup)
                {
                    // Fixture load type should:
                    // Support zoning
                    // Have smart load support for fixture groups
                    // Not allow multiple fixture quantity
                    isValidLoadTypeAssignment = fixtureType.DoesLoadTypeSupportZoning()
                                                && fixtureType.DoesSmartLoadSupportFixtureGroup()
                                                && (!Fixture.CanAllowMultipleFixtureQuantity(fixtureType, null));
                }
            }

            // Targets other than Fixture or FixtureGroup, and FixtureGroup properties other than
            // LoadType, pass.
            return isValidLoadTypeAssignment;
        }

        /// <summary>
        /// Validate the load type compatibility on tunable white fixtures
        /// </summary>
        /// <param name="newLoadType"></param>
        /// <param name="alreadyAssignedLoadType"></param>
        /// <returns></returns>
        private bool CheckLoadCompatibilityForWhiteTuning(LoadType newLoadType, LoadType alreadyAssignedLoadType)
        {
            bool isValidLoadTypeAssignment = true;

            // If the new type has a dependent load type, the existing type must be exactly that.
            // Otherwise, if the existing type has one, the new type must be exactly it, and if
            // neither has one the pair passes. Example: a new type N whose dependent is D passes
            // against D and fails against E.
            LoadType dependentLoadType = newLoadType.GetDependentLoadType();
            if (dependentLoadType != LoadType.Undefined)
            {
                if (dependentLoadType != alreadyAssignedLoadType)
                    isValidLoadTypeAssignment = false;
            }
            else
            {
                dependentLoadType = alreadyAssignedLoadType.GetDependentLoadType();
                if (dependentLoadType != LoadType.Undefined)
                {
                    if (dependentLoadType != newLoadType)
                        isValidLoadTypeAssignment = false;
                }
            }

            return isValidLoadTypeAssignment;
        }

        /// <summary>
        /// Checks if a new load type and existing load type are compatile or not
        /// </summary>
        /// <param name="newLoadType">New load type to be checked</param>
        /// <param name="alreadyAssignedLoadType">Already existing load type</param>
        /// <returns></returns>
        private bool CheckLoadCompatibility(LoadType newLoadType, LoadType alreadyAssignedLoadType)
        {
            bool isValidLoadTypeAssignment = true;

            // A pair is incompatible when the existing type is not switched and the new type
            // differs from it, or when the existing type is switched and the new one is not. Two
            // different switched types therefore pass, as does an identical pair.
            if ((!alreadyAssignedLoadType.IsLoadTypeSwitched() && newLoadType != alreadyAssignedLoadType) ||
                 (alreadyAssignedLoadType.IsLoadTypeSwitched() && !newLoadType.IsLoadTypeSwitched()))
            {
                // A color-temp load on either side overrides the incompatibility and the pair
                // passes. Only an incompatible pair with no color-temp load fails.
                if (!newLoadType.IsColorTempLoad() && !alreadyAssignedLoadType.IsColorTempLoad())
                {
                    isValidLoadTypeAssignment = false;
                }
            }

            return isValidLoadTypeAssignment;
        }
        #endregion
    }
}
