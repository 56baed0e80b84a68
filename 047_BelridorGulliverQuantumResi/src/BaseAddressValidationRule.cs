/*
 * Checks that a base address parses as an unsigned integer inside an inclusive range. A failed
 * parse returns the localized required message, and an out-of-range number returns a message built
 * from the two bounds.
 */
using System.Globalization;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi
{
    public class BaseAddressValidationRule : ValidationRule
    {
        private const uint MinValidBaseAddress = 1;
        private const uint MaxValidBaseAddress = 419;
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            bool isValid = false;
            string error = null;

            if (uint.TryParse(value.ToString(), out _))
            {
                uint baseAddress = System.Convert.ToUInt32(value);
                // Both bounds are inclusive, so 1 and 419 pass, while 0 and 420 parse but get the
                // range message; "-1" and "abc" fail the parse and get the required message
                // instead.
                if (baseAddress >= MinValidBaseAddress && baseAddress <= MaxValidBaseAddress)
                {
                    isValid = true;
                }
                else
                {
                    error = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ConfigureBACnetIntegrationBaseAddressCustomValidationError, MinValidBaseAddress, MaxValidBaseAddress);
                }
            }
            else
            {
                error = stringManager.GetString(I18NStringKey.ConfigureBACnetIntegrationBaseAddressRequiredRule, null);
            }

            return new ValidationResult(isValid, error);
        }
    }
}
