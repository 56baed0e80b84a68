/*
 * Accepts a new window base height only when it is strictly below the window's current
 * WindowHeight.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	class WindowBaseHeightLessThanWindowHeight : PreValidationBusinessRuleBase
	{
		 
		private WindowBaseHeightLessThanWindowHeight(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
			: base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

		public static WindowBaseHeightLessThanWindowHeight Create(Type domainObjectType, string propertyName,
															 I18NStringKey errorMessageStringKey)
        {
			return new WindowBaseHeightLessThanWindowHeight(domainObjectType, propertyName, errorMessageStringKey);
        }

		protected override bool ValidateRule(Infrastructure.DomainObjectFramework.IDomainObject target, object propertyValue)
		{
			WindowType window = (WindowType)target;
	    
			if (Convert.ToDouble(propertyValue) < window.WindowHeight)
				return true;
			else
				return false;
			
		}
	}
}
