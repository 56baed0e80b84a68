/*
 * Checks a project name by handing the string to
 * NameValidationHelper.ValidateNameForInvalidCharacters and using its answer as the result.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class ProjectNameValidationRule : PreValidationBusinessRuleBase
    {
        private ProjectNameValidationRule(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static ProjectNameValidationRule Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ProjectNameValidationRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The value is cast straight to string, so a non-string value throws
            // InvalidCastException. A null value is passed on to the helper as it is.
            return NameValidationHelper.ValidateNameForInvalidCharacters((string)propertyValue);
        }
    }
}
