/*
 * Checks a web-address property with Uri.IsWellFormedUriString, accepting absolute or relative
 * forms. Null, empty and non-string values pass. For a ContactInformation target, only the primary
 * installer's address is checked; any other target is always checked.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	internal class IsURLAddressValidRule : PreValidationBusinessRuleBase
	{
		private IsURLAddressValidRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
			: base(domainObjectType, propertyName, errorMessageStringKey)
		{
		}

		public static IsURLAddressValidRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
		{
			return new IsURLAddressValidRule(domainObjectType, propertyName, errorMessageStringKey);
		}

		protected override bool ValidateRule(IDomainObject target, object propertyValue)
		{
			bool result = true;
			string text = propertyValue as string;
			if (!string.IsNullOrEmpty(text))
			{
				ContactInformation contactInformation = target as ContactInformation;
				if (contactInformation == null || contactInformation.IsPrimaryInstaller)
				{
					result = Uri.IsWellFormedUriString(text, UriKind.RelativeOrAbsolute);
				}
			}
			return result;
		}
	}
}
