/*
 * Fails any value that is null, empty or only whitespace, using the InputIsRequired text, and
 * accepts everything else by its ToString form.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System.Globalization;
using System.Windows.Controls;
 
namespace Belridor.Gulliver.UIFramework.WpfCore.Validation
{
    public class NotEmptyValidationRule : ValidationRule
    {
        /// <summary>
        /// Fetched once per rule instance, when the rule is constructed.
        /// </summary>
        protected IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        private string boundValue;

        public string BoundValue
        {
            get { return boundValue; }
            set { boundValue = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            bool success = false;
            string validationMessage = null;

            // Example: "  " trims to length 0 and fails; "0", or a non-string whose ToString is
            // not blank, passes.
            if (value == null || value.ToString().Trim().Length.Equals(0))
            {
                validationMessage = stringManager.GetString(I18NStringKey.InputIsRequired);
            }
            else
            {
                success = true;
            }
            return new ValidationResult(success, validationMessage);
        }
    } // End of class NotEmptyValidationRule
}
