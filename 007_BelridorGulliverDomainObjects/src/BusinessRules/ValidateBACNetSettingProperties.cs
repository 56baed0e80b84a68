/*
 * Checks a new BACnet setting before it is assigned, choosing the check from PropertyName. Network
 * numbers must lie in 1 to 65534 and be unused by any processor in the project. Ports go to
 * BACNetProperties.IsPortValid, and BBMD IP addresses must not start with 127 or with a first byte
 * above 223. Any other property name passes.
 */
using System;
using System.Linq;
using System.Net;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	/// <summary>
    /// Class to represent the ValidateBACNetSettingProperties business rule.
    /// </summary>
    internal class ValidateBACNetSettingProperties : PreValidationBusinessRuleBase
    {
        #region Constructors
        /// <summary>
        /// Private, so instances come only through Create, which supplies the property name that
        /// ValidateRule switches on.
        /// </summary>
        private ValidateBACNetSettingProperties(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {

        }
        #endregion

        #region Methods

        #region Create
        /// <summary>
        /// Create a new instance of this business rule.
        /// </summary>
        public static ValidateBACNetSettingProperties Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ValidateBACNetSettingProperties(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion
        #region ValidateRule

        /// <summary>
        /// Verifies the BACnet network number, port and BBMD IP address settings.
        /// </summary>
        /// <param name="target">The target on which to run the business rule.</param>
        /// <param name="propertyValue">The new value about to be assigned to property.</param>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isProtertyValid = true;
            // PropertyName is fixed at construction, so each instance checks only one of the three
            // settings.
            switch (PropertyName)
            {
                case nameof(BACNetProperties.NetworkNumber):
                    isProtertyValid = IsNetworkNumberValid(target, propertyValue);
                    break;
                case nameof(BACNetProperties.Port):
                    // Convert.ToUInt16 throws for values outside 0 to 65535 or not convertible,
                    // before IsPortValid sees them.
                    isProtertyValid = BACNetProperties.IsPortValid(Convert.ToUInt16(propertyValue));
                    break;
                case nameof(BACNetProperties.BBMDIPAddress):
                    isProtertyValid = IsValidBBMDAddress(propertyValue);
                    break;
            }
            return isProtertyValid;
        }
        #endregion

        private bool IsNetworkNumberValid(IDomainObject target, object propertyValue)
        {
            // Convert.ToUInt16 already limits the value to 0..65535, so the range test below only
            // has to reject 0 and 65535.
            ushort networkNumber = Convert.ToUInt16(propertyValue);
            //Range 1-65534
            bool isProtertyValid = networkNumber <= 65534
                   && networkNumber >= 1;
            // A clash is reported by throwing PreValidationException with its own message key
            // instead of returning false. The project-wide search runs only when the number is
            // already in range. Example: 5 used by any processor throws, while 0 returns false
            // without searching.
            if (isProtertyValid
                && Project.Fetch().GetRootArea().GetAllProcessors().Any(proc=>proc.BACNetProperties.NetworkNumber == networkNumber))
            {
                throw new PreValidationException(I18NStringKey.BACNetNetworkNumberAlreadyInUse);
            }
            return isProtertyValid;
        }

        private bool IsValidBBMDAddress(object propertyValue)
        {
            bool isProtertyValid = true;
            // A value that is null or not an IPAddress becomes null here and passes.
            IPAddress ipaddress = propertyValue as IPAddress;
            if (ipaddress != null)
            {
                byte[] ipAddressBytes = ipaddress.GetAddressBytes();
                //To check the IP should not be from loopback
                if (ipAddressBytes[0] == 127 || ipAddressBytes[0] > 223)
                {
                    isProtertyValid = false;
                }
            }
            return isProtertyValid;
        }
        #endregion
    }
}
