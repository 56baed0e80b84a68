/*
 * Validates a BACnet device ID entered in the integration settings. The value must pass the
 * inherited non-empty check, parse as an unsigned 32-bit integer, and be nonzero; each failure
 * returns its own localized message.
 */
using System.Globalization;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Validation;

namespace Belridor.Gulliver.QuantumResi
{
    public class BACnetIdValidationRule : NotEmptyValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            bool isValid = false;
            string error = null;

            if (!base.Validate(value, cultureInfo).IsValid)
            {
                error = stringManager.GetString(I18NStringKey.ConfigureBACnetIntegrationBACnetIDMustBeGreaterThanZeroValidationError, null);
            }
            else if (!uint.TryParse(value.ToString(), out uint id))
            {
                error = stringManager.GetString(I18NStringKey.ConfigureBACnetIntegrationBACnetIDInvalidFormatValidationError, null);
            }
            else if (id == 0)
            {
                error = stringManager.GetString(I18NStringKey.ConfigureBACnetIntegrationBACnetIDMustBeGreaterThanZeroValidationError, null);
            }
            else
            {
                isValid = true;
            }

            return new ValidationResult(isValid, error);
        }
    }
}
