/*
 * Keeps a project in the submittal phase from having an empty project number, quotation number or
 * quotation revision id. The same rule is attached to several properties. Editing one of the three
 * numbers is checked against the current phase, and changing the phase to submittal is checked
 * against the three stored values.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Checks only the properties named QuotationNumber, Number, QuotationRevisionId and
    /// ProjectPhase; any other property name passes.
    /// </summary>
    class IsProjectAndQuotationNumberEmptyInSubmittalPhase : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="domainObjectType">Type of domain object holding the property to be validated</param>
        /// <param name="propertyName">Name of property on domain object being validated</param>
        /// <param name="errorMessageStringKey">I18N key to error message to display if rule fails</param>
        private IsProjectAndQuotationNumberEmptyInSubmittalPhase(
 Type domainObjectType,
 string propertyName,
 Belridor.Gulliver.Infrastructure.I18N.I18NStringKey errorMessageStringKey)
 : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Factory method - instantiates a IsProjectAndQuotationNumberEmptyInSubmittalPhase.
        /// </summary>
        /// <param name="propertyName">Name of property on domain object being validated</param>
        /// <param name="domainObjectType">Type of domain object holding the property to be validated</param>
        /// <param name="errorMessageStringKey">I18N key for the error message associated with this business rule</param>
        /// <returns>A new instance of a IsProjectAndQuotationNumberEmptyInSubmittalPhase</returns>
        public static IsProjectAndQuotationNumberEmptyInSubmittalPhase Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new IsProjectAndQuotationNumberEmptyInSubmittalPhase(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Core method containing the implementation of this business rule
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyValue"></param>        
        /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {

            // The target is expected to be a Project; the phase and number reads below depend on
            // it.
            Project projectObj = target as Project;
            bool returnValue = true;

            // A null number is treated like an empty string below; a null phase passes without any
            // check.
            if (propertyValue != null || !PropertyName.Equals("ProjectPhase"))
            {
                if (PropertyName.Equals("QuotationNumber") || PropertyName.Equals("Number") || PropertyName.Equals("QuotationRevisionId"))
                {
                    string strNumber = (string)propertyValue;
                    // An empty number fails only while the project is already in submittal; in any
                    // other phase it passes.
                    if (projectObj.ProjectPhase == ProjectPhaseType.Submittal && String.IsNullOrEmpty(strNumber))
                    {
                        returnValue= false;                        
                    }
                }
                if (PropertyName.Equals("ProjectPhase"))
                {
                    // A change to any phase other than Submittal passes.
                    ProjectPhaseType phase = (ProjectPhaseType)propertyValue;
                    if (phase == ProjectPhaseType.Submittal)
                    {
                        // All three stored values must be non-empty. For example, a project with a
                        // Number and a QuotationNumber but no QuotationRevisionId cannot enter
                        // submittal.
                        if (String.IsNullOrEmpty(projectObj.Number) || String.IsNullOrEmpty(projectObj.QuotationNumber) || String.IsNullOrEmpty(projectObj.QuotationRevisionId))
                        {
                            returnValue = false;
                        }
                    }

                }
            }
            return returnValue;
        }
    }
}
