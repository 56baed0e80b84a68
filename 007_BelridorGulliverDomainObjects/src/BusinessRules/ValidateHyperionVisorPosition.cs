/*
 * Checks a visor position value for a ShadeGroup. The value 65280 is accepted as is. Any other
 * value must be a percentage from 0 to 100 and must lie between the brightness and shadow visor
 * positions already set. Failures are raised as PreValidationException with their own message keys
 * and error codes. Because of that, the method returns true whenever it completes, and the key
 * passed to Create is not what these failure paths report.
 */
using System;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// A pre-validation business rule to validate whether the Hyperion Visor Position value is valid
    /// </summary>
    internal class ValidateHyperionVisorPosition : PreValidationBusinessRuleBase
    {
        #region Fields
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ValidateHyperionVisorPosition class.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        private ValidateHyperionVisorPosition(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Create method of ValidateHyperionVisorPosition instance,you must use this method to create instance.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        /// <returns>ValidateHyperionVisorPosition instance.</returns>
        public static ValidateHyperionVisorPosition Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // The private constructor makes this the only way to build the rule, and the key
            // passed here goes unchanged to the base class.
            return new ValidateHyperionVisorPosition(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion

        #region User Methods
        /// <summary>
        /// Validate rule execution.
        /// </summary>
        /// <param name="target">Target domain object.</param>
        /// <param name="property">Propery Value.</param>
        /// <returns>If the rule has been validate.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // This is a direct cast, so any target that is not a ShadeGroup throws
            // InvalidCastException.
            ShadeGroup shadeGroupObject = ((ShadeGroup)target);

            // Convert.ToInt32 turns a null value into 0, which then goes through the range checks
            // like any ordinary position.
            int dbValue = Convert.ToInt32(propertyValue);
            // The value 65280 bypasses every check below.
            if (dbValue != 65280)
            {
                // The range is inclusive: 0 and 100 pass, while -1 and 101 throw the out-of-range
                // error.
                if (dbValue < 0 || dbValue > 100)
                    throw new PreValidationException(I18NStringKey.BusinessRuleErrorMessage_OverrideSettingVisorPositionOutOfRange, BusinessRulesErrorCodeEnum.BurbankRadioRa3OverrideSettingVisorPositionOutOfRange);
                var shadeDO = shadeGroupObject.HyperionShadowSettingsContainer;
                // The shadow check runs only when the container exists and its owning ShadeGroup
                // has shadow settings.
                if (shadeDO != null && ((IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>)(ShadeGroup)shadeDO.Owner).Settings != null)
                {
                    // The new position may not exceed the shadow position. With a shadow position
                    // of 80, a value of 90 throws and shows 80 in the message, while 80 itself
                    // passes.
                    if (shadeDO.VisorPosition < dbValue)
                        throw new PreValidationException(I18NStringKey.BusinessRuleErrorMessage_ShadeDownSetting, BusinessRulesErrorCodeEnum.BurbankRadioRa3ShadeDownSettingInvalid, new object[] { shadeDO.VisorPosition });
                }
                var brightnessDO = shadeGroupObject.HyperionBrightnessSettingsContainer;
                // The brightness check runs only when the container exists and its owning
                // ShadeGroup has brightness settings.
                if (brightnessDO != null && ((IHyperionOverrideSettingsRealOwner<HyperionBrightnessSettings>)(ShadeGroup)brightnessDO.Owner).Settings != null)
                {
                    // The new position may not be below the brightness position. With brightness
                    // at 20, a value of 10 throws and shows 20, while 20 passes. Together with the
                    // shadow check, this keeps the value between the two, for example 20, 50, 80.
                    if (dbValue < brightnessDO.VisorPosition)
                        throw new PreValidationException(I18NStringKey.BusinessRuleErrorMessage_BrightnessUpSetting, BusinessRulesErrorCodeEnum.BurbankRadioRa3BrightnessUpSettingInvalid, new object[] { brightnessDO.VisorPosition });
                }
            }
            // This is reached only when nothing above has thrown, so the method never returns
            // false.
            return true;
        }
    }
    #endregion
}
