/*
 * Checks a processor's keypad ECP address or RIS ECP address when its RS-232 connection is set to
 * two-way Belridor ECP communication. In that mode, the value must lie between 2 and 31 and must
 * differ from the processor's other ECP address. In any other connection mode every value passes.
 * Both helpers receive the result flag, which is false at that point, and only ever raise it to
 * true. So a helper that finds no matching case returns false.
 */
using System;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validate the Keypad ECP and RIS ECP address.
    /// </summary>
    internal class ValidateKeypadEcpAndRisEcpAddress : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the ValidateKeypadEcpAndRisEcpAddress class.
        /// </summary>
        /// <param name="domainObjectType">Type of domain object.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        private ValidateKeypadEcpAndRisEcpAddress(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // The error code is fixed here, independent of the message key passed to Create.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.BrightRuleViolationEcpAddressValueRange;
        }

        /// <summary>
        /// Create method of ValidateKeypadEcpAndRisEcpAddress instance,you must use this method to create instance.
        /// </summary>
        /// <param name="domainObjectType">Type of domain object.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        /// <returns>ValidateKeypadEcpAndRisEcpAddress instance</returns>
        public static ValidateKeypadEcpAndRisEcpAddress Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // The private constructor makes this the only way to build the rule.
            return new ValidateKeypadEcpAndRisEcpAddress(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Validate rule execution.
        /// </summary> 
        /// <param name="target">Target domain object.</param>
        /// <param name="property">Propery Value.</param> 
        /// <returns>If the rule has been validate.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The rule reads processor settings from the target, so it needs a Processor target.
            Processor processor = target as Processor;
            bool result = false;
            // Both helpers are joined with &&, so the inequality test runs only when the range
            // test passes.
            if (processor.RS232ConnectionType == RS232ConnectionType.BelridorEcp_2WayCommunication)
            {
                /* Check if the value is in the range of 02 - 31 */
                result = ValidateRangeFrom2To31(propertyValue, result) 
                    && ValidateKeypadAndRisAddressAreUnequal(propertyValue, processor, result);
            }
            else
            {
                // Other connection modes accept any address, including equal addresses and values
                // outside 2 to 31.
                result = true;
            }
            return result;
        }

        private static bool ValidateRangeFrom2To31(object propertyValue, bool result)
        {
            // Unboxing to byte needs a boxed byte, so a boxed int throws InvalidCastException.
            byte dbValue = (byte)propertyValue;
            // The range is inclusive: 2 and 31 pass, while 1 and 32 fail.
            if (dbValue >= 2 && dbValue <= 31)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Compares the new value with the stored address of the other kind, chosen by
        /// PropertyName. Under any other property name, the incoming false is returned.
        /// </summary>
        private bool ValidateKeypadAndRisAddressAreUnequal(object propertyValue, Processor processor, bool result)
        {
            /* Compare against the other value, it should not be equal */
            if (this.PropertyName == DBFieldNames.KeypadEcpAddress)
            {
                // For example, a new keypad address of 5 fails when the RIS address is already 5,
                // and passes when it is 6.
                if (processor.RisEcpAddress != (byte)propertyValue)
                {
                    result = true;
                }
            }
            else if (this.PropertyName == DBFieldNames.RisEcpAddress)
            {
                // The same test runs in the other direction: a new RIS address must differ from
                // the stored keypad address.
                if (processor.KeypadEcpAddress != (byte)propertyValue)
                {
                    result = true;
                }
            }
            return result;
        }
    }
}
