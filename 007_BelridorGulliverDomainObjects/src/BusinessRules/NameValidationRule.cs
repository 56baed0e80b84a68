/*
 * Checks a name property against an ordered list of regex patterns, each paired with its own
 * message key and error code. FixtureAssignment, SwitchLeg and PinAuthenticatedControlSystem
 * objects use the relaxed pattern list when the RelaxedNameValidationRules feature flag is on.
 * Every other object, and a null target, uses the standard list. The first pattern that fails
 * replaces the rule's error key and code, so the reported message names the exact pattern that was
 * broken.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class NameValidationRule : PreValidationBusinessRuleBase
    {
        const int messageId = 8712;

        private NameValidationRule(Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static NameValidationRule Create(Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            return new NameValidationRule(domainObjectType,
                propertyName,
                errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValid;
            // A null target, an unsupported object type or a disabled flag all fall back to the
            // standard rules.
            if (target !=null && this.IsObjectTypeSupportsNewValidation(target) &&
                FeatureFlagType.RelaxedNameValidationRules.IsFeatureFlagEnabled())
            {
                isValid =
                    this.IsNameValid(
                        NameValidationHelper
                            .RelaxedNameValidationRulesWithStringKey,
                        propertyValue);
            }
            else
            {
                isValid =
                    this.IsNameValid(
                        NameValidationHelper.NameValidationRulesWithStringKey,
                        propertyValue);
            }

            return isValid;
        }

        private bool IsObjectTypeSupportsNewValidation(IDomainObject target)
        {
            bool flagForFSandSlb;
            switch (target.ObjectType)
            {
                case ObjectType.FixtureAssignment:
                case ObjectType.SwitchLeg:
                case ObjectType.PinAuthenticatedControlSystem:
                    flagForFSandSlb = true;
                    break;
                default:
                    flagForFSandSlb = false;
                    break;
            }

            return flagForFSandSlb;
        }
        /// <summary>
        /// Patterns are tried in list order, and the loop stops at the first one that does not
        /// match. Regex.IsMatch finds a match anywhere in the string unless the pattern anchors
        /// itself. A null value fails the first pattern, and an empty list returns false because
        /// isMatch starts false.
        /// </summary>
        private bool IsNameValid(List<Tuple<string, I18NStringKey, BusinessRulesErrorCodeEnum>> nameValidationRulesWithStringKey,
                    object propertyValue)
        {
            var isMatch = false;

            foreach (var rule in nameValidationRulesWithStringKey)
            {
                isMatch = propertyValue != null && Regex.IsMatch(propertyValue.ToString(), rule.Item1);
                if(!isMatch)
                {
                    // These fields are overwritten on the rule instance, so they describe only the
                    // most recent failed check.
                    errorMessageStringKey = rule.Item2;
                    businessRulesErrorCodeEnum = rule.Item3;
                    break;
                }
            }

            return isMatch;
        }
    }
}
