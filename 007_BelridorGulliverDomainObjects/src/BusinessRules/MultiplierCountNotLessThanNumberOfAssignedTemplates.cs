/*
 * Checks a new area multiplier against the area's existing copies and its child-area layout. Two
 * factory overloads build the rule either for a command type or for a property change, and both
 * constructors tag failures with the multiplier-update error code. The property overload of
 * ValidateRule does the work. Values of 1 or less always pass, and values below the assigned
 * instance count fail with the default message. Higher values fail with a template-specific
 * message when the area has non-leaf descendants or, for a non-template area, template or instance
 * leaf descendants. The command overload adds nothing to the base check.
 */
#region Common Namespaces

using System;

#endregion Common Namespaces

#region Other Belridor.Gulliver.DomainObjects Namespaces

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

#endregion Other Belridor.Gulliver.DomainObjects Namespaces

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business Rule that defines whether the number entered for the set multiplier in the SetAreaMultiplierDialog
    /// is not less than the number of template areas already created.
    /// </summary>
    internal class MultiplierCountNotLessThanNumberOfAssignedTemplates : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Message key supplied when the rule was created.
        /// </summary>
        private readonly I18NStringKey defaultErrorMessageStringKey;

        #region Constructors

        /// <summary>
        /// Private constructor to ensure that all instances are created via the Create method.
        /// </summary>
        /// <param name="commandType">The Command Type to which the Business Rule applies</param>
        /// <param name="domainObjectType">The domain object type for which this business rule applies to</param>
        /// <param name="errorMessageStringKey">I18N error message string key</param> 
        private MultiplierCountNotLessThanNumberOfAssignedTemplates(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Every failure from this instance carries the multiplier-update error code, whichever
            // message key ends up shown.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MULTIPLIER_UPDATE_VALIDATION_FAILED;
            this.defaultErrorMessageStringKey = errorMessageStringKey;
        }

        /// <summary>
        /// Private constructor to ensure that all instances are created via the Create method.
        /// </summary>
        /// <param name="domainObjectType">Domain object type for which this business rule applies to</param>
        /// <param name="propertyName">Name of the property for which the business rule applies to</param>
        /// <param name="errorMessageStringKey">I18N error message string key</param> 
        private MultiplierCountNotLessThanNumberOfAssignedTemplates(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Same error code as the command constructor, so both factory paths report failures
            // identically.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MULTIPLIER_UPDATE_VALIDATION_FAILED;
            this.defaultErrorMessageStringKey = errorMessageStringKey;
        }

        /// <summary>
        /// Factory method to create instance of this class.
        /// This method is used when the Business Rule applies to a command.
        /// </summary>
        /// <param name="commandType">Command Type for which the business rule applies to.</param>
        /// <param name="domainObjectType">Domain object type for which this business rule applies to</param>
        /// <param name="errorMessageStringKey">I18N error message string key</param>        
        public static MultiplierCountNotLessThanNumberOfAssignedTemplates Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MultiplierCountNotLessThanNumberOfAssignedTemplates(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// factory method to create instance of this class.
        /// This method is used when the Business Rule applies to a property change.
        /// </summary>
        /// <param name="domainObjectType">Domain object type for which this business rule applies to</param>
        /// <param name="propertyName">Name of the property for which the business rule applies to</param>
        /// <param name="errorMessageStringKey">I18N error message string key</param> 
        public static MultiplierCountNotLessThanNumberOfAssignedTemplates Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new MultiplierCountNotLessThanNumberOfAssignedTemplates(domainObjectType, propertyName, errorMessageStringKey);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Validates the rule.
        /// Enforces a business rule where the set multiplier count cannot be less than the 
        /// number of template areas already created or we prompt for delete count.
        /// </summary>
        /// <param name="target">The Domain object on which the rule applies to.</param>
        /// <param name="propertyValue">The Updated Property value of the Domain Object.</param>        
        /// <returns>True if the rule is successfully validated. False otherwise.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Targets that are not an Area pass unchecked.
            if (target is Area)
            {
                Area area = (Area)target;
                //Check to see if the new multiplier value is greater than 1 and is less than the number of assigned templates
                int newMultiplierCount = Convert.ToInt32(propertyValue);
                // A multiplier of 1 or less skips every check below, so going back to a single
                // copy is never rejected; Convert.ToInt32 above turns a null value into 0, which
                // also passes, and throws rather than returning false for text that is not a
                // number.
                if (newMultiplierCount > 1)
                {
                    // With 4 assigned instances, a multiplier of 3 fails here, while 4 or 5 moves
                    // on to the layout checks; this path restores the default errorMessageStringKey.
                    if (newMultiplierCount < area.AssignedInstanceCount)
                    {
                        // Cannot set a multiplier less than that of assigned template area count.
                        errorMessageStringKey = defaultErrorMessageStringKey;
                        return false;
                    }
                    else
                    {
                        // Cannot assign demo template if area has non-leaf child areas.
                        if (IsAreaHavingNonLeafChildAreas(area))
                        {
                            // Switches the message to the template-only-devices key; the check
                            // below uses the same key.
                            errorMessageStringKey = I18NStringKey.AREA_ASSIGNED_DEMO_TEMPLATE_ONLY_CONTAINS_DEVICE;
                            return false;
                        }
                        // Cannot increase the multiplier of a non-template area that has template or instance child areas.
                        if (!area.IsTemplateArea && IsAreaHavingTemplateOrInstanceChildAreas(area))
                        {
                            // Template areas skip this second check, so only a non-template area
                            // with a template or instance leaf descendant fails here.
                            errorMessageStringKey = I18NStringKey.AREA_ASSIGNED_DEMO_TEMPLATE_ONLY_CONTAINS_DEVICE;
                            return false;
                        }
                    }
                }
            }
            // Reached for non-Area targets, multipliers of 1 or less, and multipliers that pass
            // all layout checks.
            return true;
        }
        /// <summary>
        /// Command validation is left entirely to the base class; the multiplier limits above apply
        /// only to property changes.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            return base.ValidateRule(command, target);
        }

        /// <summary>
        /// Check if the passed area has non-leaf child assigned
        /// </summary>
        /// <param name="area">area</param>
        /// <returns>bool</returns>
        private bool IsAreaHavingNonLeafChildAreas(Area area)
        {
            bool isAreaHavingNonLeafChildAreas = false;

            // Any area returned by GetAllNonLeafAreas counts; an empty list means the area holds
            // no non-leaf areas and the check passes.
            if (area.GetAllNonLeafAreas().Count > 0)
            {
                isAreaHavingNonLeafChildAreas = true;
            }
            return isAreaHavingNonLeafChildAreas;
        }

        /// <summary>
        /// Check if the passed area has instance area(s) as a child
        /// </summary>
        /// <param name="area">area</param>
        /// <returns>bool</returns>
        private bool IsAreaHavingTemplateOrInstanceChildAreas(Area area)
        {
            bool isAreaHavingInstanceChildAreas = false;

            // Walks the leaf areas returned for the area and stops at the first one that is either
            // an instance or a template area.
            foreach (Area child in area.GetAllLeafAreas(false))
            {
                if (child.IsInstanceArea || child.IsTemplateArea)
                {
                    return true;
                }
            }

            // Still false here when no leaf area matched, including when there are no leaf areas
            // at all.
            return isAreaHavingInstanceChildAreas;
        }

        #endregion Methods
    }
}
