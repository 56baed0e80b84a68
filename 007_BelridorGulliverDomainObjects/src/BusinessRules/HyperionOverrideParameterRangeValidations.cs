/*
 * Range-checks override parameters of HOS settings when an UpdateHyperionOverrideParameterCommand
 * for HOS is validated. The target is treated as the owner of the HOS settings, the constants for
 * HOS are looked up on each call, and the check of the property name and value is delegated to
 * HyperionOverrideValidationsHelper. Other command types pass without any check.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// HyperionOverrideParameterRangeValidations business rule ensures that the input value
    /// to be validated falls within a specific range.
    /// </summary>
    /// <remarks>
    /// This business rule is a PreValidationBusinessRule.
    /// </remarks>
    internal class HyperionOverrideParameterRangeValidations<HOS> : PreValidationBusinessRuleBase where HOS : HyperionOverrideSettings
    {             
        #region Private Variables

        /// <summary>
        /// This field is refreshed from the HOS type on every validation and is not read elsewhere
        /// in this class.
        /// </summary>
        private HyperionOverrideConstants hyperionOverrideConstants;
        
        #endregion

        #region Constructors

        /// <summary>
        /// Creates an instance of <see cref="HyperionOverrideParameterRangeValidations{HOS}"/> business rule.
        /// </summary>
        /// <param name="commandType">Type of the command involved in the business rule.</param>
        /// <param name="domainObjectType">Type of the domain object involved in the business rule.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        private HyperionOverrideParameterRangeValidations(Type commandType,Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base( commandType, domainObjectType, errorMessageStringKey )
        {}

        #endregion
        
        #region Public Method

        /// <summary>
        /// Creates an instance of <see cref="HyperionOverrideParameterRangeValidations{HOS}"/> business rule.
        /// </summary>
        /// <param name="commandType">Type of the command involved in the business rule.</param>
        /// <param name="domainObjectType">Type of the domain object involved in the business rule.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>HyperionOverrideParameterRangeValidations.</returns>
        public static HyperionOverrideParameterRangeValidations<HOS> Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey )
        {
            return new HyperionOverrideParameterRangeValidations<HOS>( commandType, domainObjectType, errorMessageStringKey );
        }
        
        #endregion

        #region Protected Methods
        
        /// <summary>
        /// Validates the input value to be within a specific range.
        /// </summary>
        /// <param name="command">The <see cref="ICommand"/> instance.</param>
        /// <param name="target">The <see cref="IDomainObject"/> instance.</param>
        /// <returns><c>true</c> if validation passes; <c>false</c> otherwise.</returns>
        protected override bool ValidateRule( ICommand command, IDomainObject target )
        {
            // This is a direct cast, so the code requires the target to implement
            // IHyperionOverrideSettingsOwner for the same HOS.
            var domainObject = ( IHyperionOverrideSettingsOwner<HOS> )target;
            // The constants depend only on HOS, so each call reloads the same set for this rule's
            // type argument.
            hyperionOverrideConstants = HyperionOverrideConstants.GetHyperionOverrideConstants(typeof(HOS));

            // If command is Update Command
            var updateOverrideSettingsCommand = command as UpdateHyperionOverrideParameterCommand<HOS>;

            // Nothing in this method changes this value, so the method returns true on every path.
            var validationResult = true;

            // Only the update command for this same HOS is range-checked; any other command skips
            // the helper.
            if ( updateOverrideSettingsCommand != null )
            {
                // The helper receives the HOS type, the name and new value of the property being
                // updated, and this rule's error message key and error code.
                HyperionOverrideValidationsHelper.ValidateOverrideParametersRange(typeof(HOS), updateOverrideSettingsCommand.PropertyName, updateOverrideSettingsCommand.PropertyValue,
                    errorMessageStringKey, businessRulesErrorCodeEnum);
            }

            return validationResult;
        }
        
        #endregion        
    }//class
}//namespace
