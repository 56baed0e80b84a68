/*
 * Fails an RF channel that is not among the channels listed for the frequency of the RF controller
 * that owns it, reading the list from the shared channel data provider. Targets that are not RF
 * controllers always pass.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	class IsRFChannelValidForDeviceFrequency:PreValidationBusinessRuleBase
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="domainObjectType">Type of domain object holding the property to be validated</param>
		/// <param name="propertyName">Name of property on domain object being validated</param>
		/// <param name="errorMessageStringKey">I18N key to error message to display if rule fails</param>
		IsRFChannelValidForDeviceFrequency(
			Type domainObjectType,
			string propertyName,
			I18NStringKey errorMessageStringKey)
			: base(domainObjectType, propertyName, errorMessageStringKey)
		{
			// Error code the framework reports when the channel check fails.
			businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.IsRFChannelValidForDeviceFrequency;
		}


		/// <summary>
		/// Factory method - instantiates a IsRFChannelValidForDeviceFrequency.
		/// </summary>
		/// <param name="domainObjectType">Type of domain object holding the property to be validated</param>
		/// <param name="propertyName">Name of property on domain object being validated</param>
		/// <param name="errorMessageStringKey">I18N key for the error message associated with this business rule</param>
		/// <returns>A new instance of a IsRFChannelValidForDeviceFrequency</returns>
		public static IsRFChannelValidForDeviceFrequency Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
		{
			return new IsRFChannelValidForDeviceFrequency(domainObjectType, propertyName, errorMessageStringKey);
		}

		/// <summary>
		/// Checks that the RF channel is one of the channels available for the controller's RF frequency
		/// </summary>
		/// <param name="target">The IDomainObject which owns the property being validated</param>
		/// <param name="propertyValue">The RF channel being validated</param>
		/// <returns>A bool, indicating whether the property value passes this business rule</returns>
		protected override bool ValidateRule(IDomainObject target, object propertyValue)
		{
			var rfController = target as RFController;


			if (rfController != null)
			{
				// The property value is unboxed as a byte, so the property must hold a byte.
				var channel = (byte)propertyValue;
				RFFrequencyType rfFrequency = rfController.RFFrequencyType;
				// The allowed channels depend on the controller's current frequency, so the same
				// channel number can pass for one frequency and fail for another.
				var channelInfo = RFChannelInfoDataProvider.GetProvider().GetRFChannels(rfFrequency);
				// Passes when any listed entry has a matching Channel; an empty list for the
				// frequency fails every channel.
				if (channelInfo.FirstOrDefault(p => p.Channel == channel) == null)
					return false;
			}

			return true;
		}
	}
}
