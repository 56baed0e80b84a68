/*
 * A pre-validation rule for the SerialNumber property of smart lamps. A nonzero value must not
 * exceed 0xEFFFFFFF and must not already belong to another cached smart lamp of any available
 * type. Other property names, non-lamp targets and zero are accepted without a check. An
 * out-of-range number returns false here instead of throwing.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using System;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This Business Rules checkes for Serial Number uniqueness in the system.
    /// This Business Rule is invoked to check Serial Number uniqueness of Oblania Device.
    /// </summary>
    internal class SerialNumberUniqueForOblaniaDevicesRule : PreValidationBusinessRuleBase
    {

        /// <summary>
        /// Private Constructor of the class.
        /// </summary>
        /// <param name="domainObjectType">DomainObjectType</param>
        /// <param name="propertyName">propertyName</param>
        /// <param name="errorMessageStringKey">I18NStringKey</param>
        private SerialNumberUniqueForOblaniaDevicesRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
             businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SerialNumberUniqueForOblaniaDeviceException;
        }

        /// <summary>
        /// Creates an instance of the SerialNumberUniqueForOblaniaDevicesRule
        /// </summary>
        /// <param name="domainObjectType">Type of the DomainObject</param>
        /// <param name="propertyName">Name of the property being validated</param>
        /// <param name="errorMessageStringKey">I18N key of the user-facing message to be configured in Error messages.xml</param>
        /// <returns>An instance of the SerialNumberUniqueForOblaniaDevicesRule implementation.</returns>
        public static SerialNumberUniqueForOblaniaDevicesRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new SerialNumberUniqueForOblaniaDevicesRule(domainObjectType, propertyName, errorMessageStringKey);
        }


        /// <summary>
        /// Validates the rule about the target object being validated is unique serial number.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValidated = true;
            SmartLampBase smartLamp = target as SmartLampBase;            
            if (smartLamp != null)
            {
                // Only a property named SerialNumber is checked; any other PropertyName passes.
                if (PropertyName == "SerialNumber")
                {
                    uint serialNumber = (uint)propertyValue;
                    // Zero is accepted as unset here, before IsSerialNumberValid, which would
                    // itself reject zero.
                    if (serialNumber != uint.MinValue)
                    {
                        isValidated = IsSerialNumberValid(serialNumber);
                        if (isValidated)
                        {
                            // Rejects when the helper returns another lamp holding the same
                            // number; the lamp being edited is skipped there.
                            isValidated = SerialNumberHelper.CheckSerialNumberUniquenessForOblaniaDevices(smartLamp, (uint)propertyValue) == null;
                        }
                    }
                }                
            }
            return isValidated;
        }
        private bool IsSerialNumberValid(uint number)
        {
            // False for 0 and for anything above 0xEFFFFFFF. For example, 0xEFFFFFFF is valid and
            // 0xF0000000 is not.
            return number == uint.MinValue ? false : number > 0xEFFFFFFF ? false : true;
        }
    }
}
