/*
 * Validates a base instance entry: the inherited not-empty check runs first, then the text must
 * parse as an unsigned 64-bit integer greater than zero, each failure giving its own localised
 * message.
 */
using System.Globalization;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore.Validation;
using System;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class BaseInstanceValidationRule : NotEmptyValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var isValid = false;
            string errorString = null;

            var notEmptyRuleValidationResult = base.Validate(value, cultureInfo);
            if (!notEmptyRuleValidationResult.IsValid)
            {
                errorString = stringManager.GetString(I18NStringKey.BASE_INSTANCE_IS_NULL);
            }
            else
            {
                // Example: "12" passes, while "0", "-3" and "abc" all get the zero message, since
                // a failed parse is reported the same way as zero.
                if (!UInt64.TryParse(value.ToString(), out var parsedValue) || parsedValue == 0)
                {
                    errorString = stringManager.GetString(I18NStringKey.BASE_INSTANCE_IS_ZERO);
                }
                else
                {
                    isValid = true;
                }
            }

            return new ValidationResult(isValid, errorString);
        }
    }
}
