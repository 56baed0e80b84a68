/*
 * Accepts only unsigned decimal text with at most two fractional digits, using a dot as the
 * separator whatever the culture. Blank input, too many digits and a match timeout each fail with
 * their own localized message.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;
 
namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class DecimalPrecisionValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string inputValue = value?.ToString() ?? string.Empty;

            if (string.IsNullOrWhiteSpace(inputValue))
            {
                return new ValidationResult(false, VisualIdManager.GetManager().GetString(I18NStringKey.NumericSysVariableTxt));
            }

            try
            {
                // Regular expression that allows numbers with up to 2 decimal places
                Regex regex = new Regex(@"^\d+(\.\d{1,2})?$", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500));
                // Examples: "12", "12.5" and "12.34" pass; "12.345", "-1", "1.", ".5" and "1,5"
                // fail.
                if (!regex.IsMatch(inputValue))
                {
                    return new ValidationResult(false, VisualIdManager.GetManager().GetString(I18NStringKey.InputExceedsPrecision));
                }
            }
            catch (RegexMatchTimeoutException)
            {
                // The 500 ms limit given to the regex raises this exception, so slow matching ends
                // as a validation failure instead of blocking.
                return new ValidationResult(false, VisualIdManager.GetManager().GetString(I18NStringKey.MatchingFailedDueToTimeout));
            }

            return ValidationResult.ValidResult;
        }
    }
}
