/*
 * Rejects adding a colour swatch whose colour values fail the check in ColorModel. ValidateRule
 * takes the CCT value and the CIE 1931 x and y values from AddNewColorSwatchCommand and returns
 * ColorModel.IsValidColorValuesForColorSwatch for them; the target is not read. The constructor
 * sets no error code of its own.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// class <c>CannotAddColorSwatchTempateWithInvalidColor</c>
    /// </summary>
    internal class CannotAddColorSwatchTempateWithInvalidColor : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Constructor of CannotAddColorSwatchTempateWithInvalidColor
        /// </summary>
        /// <param name="domainObjectType">Initialized with specific domain object type.</param>
        /// <param name="commandType">Initialized with specific command type.</param>
        /// <param name="errorMessageStringKey">Sets an i18N string key for the error.</param>
        private CannotAddColorSwatchTempateWithInvalidColor(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            :
            base(commandType, domainObjectType, errorMessageStringKey)
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Create method of CannotAddColorSwatchTempateWithInvalidColor
        /// </summary>
        /// <param name="domainObjectType">Initialized with specific domain object type.</param>
        /// <param name="commandType">Initialized with specific command type.</param>
        /// <param name="errorMessageStringKey">Sets an i18N string key for the error.</param>
        /// <returns>CannotAddColorSwatchTempateWithInvalidColor</returns>
        public static CannotAddColorSwatchTempateWithInvalidColor Create(Type domainObjectType, Type commandType,
            I18NStringKey errorMessageStringKey)
        {
            // Create is the only way to build the rule because the constructor is private; the
            // constructor then hands the types to the base with the command type first.
            return new CannotAddColorSwatchTempateWithInvalidColor(domainObjectType, commandType, errorMessageStringKey);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Validation rule method to determine whether a <c>ColorSwatchVM</c> can be added with color values.
        /// </summary>
        /// <param name="command">The <c>ICommand</c> that is being validated.</param>
        /// <param name="target">The <c>IDomainObject</c> being validated.</param>
        /// <returns>True if color values are valid, False otherwise</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Starts false, so any command other than AddNewColorSwatchCommand fails this rule,
            // unlike the other rules here whose default is true.
            bool isColorValid = false;
            if (command is AddNewColorSwatchCommand newColorSwatchCommand)
            {
                // The range rules live in ColorModel.IsValidColorValuesForColorSwatch; this rule
                // only forwards the three values in CCT, x, y order and returns the answer
                // unchanged.
                isColorValid = ColorModel.IsValidColorValuesForColorSwatch(newColorSwatchCommand.CCTColor,
                    newColorSwatchCommand.CIE1931X, newColorSwatchCommand.CIE1931Y);
            }

            return isColorValid;
        }
        #endregion
    }
}
