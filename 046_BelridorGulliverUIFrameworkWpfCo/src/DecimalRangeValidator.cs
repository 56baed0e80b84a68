/*
 * Checks that the text parses as a double and lies between Min and Max inclusive. A parse failure
 * and an out-of-range value return the same localized message.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System.Globalization;
using System.Windows.Controls;
 
namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class DecimalRangeValidator : ValidationRule
    {
        public DecimalRangeValidator()
        {
        }

        /// <summary>
        /// The defaults span the whole double range, so when Min and Max are not set, any parseable
        /// number passes.
        /// </summary>
        double minRange = double.MinValue;
        public double Min
        {
            get { return minRange; }
            set { minRange = value; }
        }
        double maxRange = double.MaxValue;
        public double Max
        {
            get { return maxRange; }
            set { maxRange = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double inputValue = 0;
            try
            {
                // Empty text skips parsing and is tested as 0: it fails when Min is 1 and passes
                // with the defaults. A null or non-string value throws inside the try and is
                // reported as invalid. double.Parse here uses the current culture, not
                // cultureInfo.
                if (((string)value).Length > 0)
                    inputValue = double.Parse((string)value);
            }
            catch (System.Exception)
            {
                return new ValidationResult(false, VisualIdManager.GetManager().GetString(I18NStringKey.InteRestRictionRangeeTxt));
            }

            if ((inputValue < Min) || (inputValue > Max))
            {
                return new ValidationResult(false, VisualIdManager.GetManager().GetString(I18NStringKey.InteRestRictionRangeeTxt));
            }

            return new ValidationResult(true, null);
        }

    }
}
