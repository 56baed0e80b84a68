/*
 * Validates the width text typed in the popup. Text that does not parse as Int32 gets the
 * invalid-width hint. A parsed width for which DomainObjectUtilities returns a warning key gets
 * the width tooltip. Any other text is valid with an empty message.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Text;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ShadePopupWidthValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string validationResult = "";
            bool isWidthValid = true;
            int width = 0;
           
            var instance = BelridorI18NReader.GetReader().GetInstance();                       
            
            // Accepts whole numbers only; "12.5" or an empty box fails here, before the range
            // check.
            if (!Int32.TryParse((string)value, out width))
            {
                validationResult = instance.GetString(I18NStringKey.FP_POPUP_INVALID_WIDTH_HINT);
                isWidthValid = false;
            }
            else if (DomainObjectUtilities.GetShadeSwitchlegWindowWidthValidationWarningStringKey(width) != null)
            {
                validationResult = instance.GetString(I18NStringKey.FP_POPUP_WIDTH_INVALID_TOOLTIP);
                isWidthValid = false;
            }
            return new ValidationResult(isWidthValid, validationResult);
        }
    }
}
