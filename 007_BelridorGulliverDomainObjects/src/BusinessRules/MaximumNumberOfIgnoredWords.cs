/*
 * Pre-validation rule for ignored spelling words. It checks a proposed value for an
 * IgnoredWordsDict against the project-wide IgnoredWordsList, and any other target passes
 * unchanged. The project is read through Project.Fetch() on every validation, so the limit
 * reflects the list size at that moment.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class is used to validate if the project's IgnoredWordsList has reached the maximum number of ignored words
    /// or if the new value is too long.
    /// </summary>
    class MaximumNumberOfIgnoredWords : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Limit on the value's length, compared strictly, so a 7,999-character value passes and an
        /// 8,000-character one fails.
        /// </summary>
        private const int MaximumCharactersThatCanBeIgnored = 8000;
        /// <summary>
        /// Limit on the list's size, compared strictly, so with 999 entries one more may be added
        /// and with 1,000 none can.
        /// </summary>
        private const int MaxWordsThatCanBeIgnored = 1000;

        /// <summary>
        /// This method is acting as a constructor for class MaximumNumberOfIgnoredWords. 
        /// </summary>
        /// <param name="domainObjectType">Type of domain object</param>
        /// <param name="propertyName">Property name</param>
        /// <param name="errorMessageStringKey"> Error message key </param>
        /// <returns>MaximumNumberOfIgnoredWords</returns>
        public static MaximumNumberOfIgnoredWords Create(
            Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey
            )
        {
            return new MaximumNumberOfIgnoredWords(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Constructor for class MaximumNumberOfIgnoredWords.
        /// </summary>
        /// <param name="domainObjectType">Type of domain object</param>
        /// <param name="propertyName">Property name</param>
        /// <param name="errorMessageStringKey">Error message key</param>
        private MaximumNumberOfIgnoredWords(
            Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Error code the base class reports when this rule fails.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaximumIgnoredWordError;
        }

        /// <summary>
        /// This method fails the validation when the current list has reached its
        ///  maximum capacity of 1000 words or the value has 8000 characters or more.
        /// </summary>
        /// <param name="target">IDomainObject</param>
        /// <param name="propertyValue">Object type property value</param> 
        /// <returns>bool</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
                bool returnValue = true;

                if (target is IgnoredWordsDict)
                {
                // Both conditions must hold for the value to pass. The value is measured through
                // ToString, so a property value that is not a string is judged by the length of
                // its text form.
                returnValue =Project.Fetch().IgnoredWordsList.Count < MaxWordsThatCanBeIgnored && propertyValue.ToString().Length < MaximumCharactersThatCanBeIgnored;                  
                }
                return returnValue;
        }
        }
        }
