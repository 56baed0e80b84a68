/*
 * A WPF validation rule for a custom faceplate's model number. It keeps the inherited not-empty
 * check and changes only the failure message, which becomes the localized model number string.
 */
using System.Globalization;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Validation rules for Cnaova Faceplate
    /// </summary>
    public class CustomFaceplateModelNumberValidationRule : Belridor.Gulliver.UIFramework.WpfCore.Validation.NotEmptyValidationRule
    {
        #region Public Methods

        /// <summary>
        /// Validates the Model Number
        /// </summary>
        /// <param name="value">Value to Validate Checking for text can't be empty</param>
        /// <param name="cultureInfo">Current Culture Info</param>
        /// <returns></returns>
        public override System.Windows.Controls.ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            bool inputValidated = false;
            string errorMessage = null;
            // Only IsValid from the base rule is used. Its error content is replaced by the string
            // fetched below.
            if (!base.Validate(value, cultureInfo).IsValid)
            {
                errorMessage = stringManager.GetString(I18NStringKey.String_SNAPSHOT_ModelNumber, null);
            }
            else
            {
                inputValidated = true;
            }
            // A passing value yields ValidationResult(true, null), and a failing one yields false
            // with the localized text.
            return new System.Windows.Controls.ValidationResult(inputValidated, errorMessage);
        }
        #endregion
    }
}
