/*
 * A WPF validation rule that reuses the inherited not-empty check. It changes only the failure
 * message, which becomes the localized button kit name string.
 */
using System.Globalization;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary> 
    /// Validation rule for button kit number
    /// </summary>
    public class ButtonKitNumberValidationRule : Belridor.Gulliver.UIFramework.WpfCore.Validation.NotEmptyValidationRule
    {
        #region Public Methods

        /// <summary>
        /// Validates the button kit number
        /// </summary>
        /// <param name="value">Value to Validate Checking for text can't be empty</param>
        /// <param name="cultureInfo">Current Culture Info</param>
        /// <returns></returns>
        public override System.Windows.Controls.ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            bool inputValidated = false;
            string errorMessage = null;
            // Only IsValid is taken from the base result. The base class's own error content is
            // dropped in favour of the localized message below.
            if (!base.Validate(value, cultureInfo).IsValid)
            {
                errorMessage = stringManager.GetString(I18NStringKey.String_SNAPSHOT_ButtonKitName, null);
            }
            else
            {
                inputValidated = true;
            }
            // On success errorMessage stays null, giving ValidationResult(true, null). That is the
            // same outcome as ValidationResult.ValidResult.
            return new System.Windows.Controls.ValidationResult(inputValidated, errorMessage);
        }
        #endregion
    }
}
