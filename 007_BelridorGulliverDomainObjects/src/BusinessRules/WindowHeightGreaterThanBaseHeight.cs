/*
 * Accepts a new window height only when it is strictly above the window's current BaseHeight.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	class WindowHeightGreaterThanBaseHeight : PreValidationBusinessRuleBase
	{
		 
		private WindowHeightGreaterThanBaseHeight(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
			: base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

		public static WindowHeightGreaterThanBaseHeight Create(Type domainObjectType, string propertyName,
															 I18NStringKey errorMessageStringKey)
        {
			return new WindowHeightGreaterThanBaseHeight(domainObjectType, propertyName, errorMessageStringKey);
        }

		protected override bool ValidateRule(Infrastructure.DomainObjectFramework.IDomainObject target, object propertyValue)
		{
			WindowType window = (WindowType)target;
	    
			// The value is converted to double, and equal heights fail: a height of 40 with a base
			// of 40 is rejected, while 40.5 passes.
			if (Convert.ToDouble(propertyValue) > window.BaseHeight)
				return true;
			else
				return false;
			
		}
	}
}
