/*
 * Checks a proposed visor position before an UpdateHyperionOverrideParameterCommand is applied to
 * an object that owns Hyperion override settings. ValidateRule picks the shadow or brightness
 * check from the generic type argument and asks the owner's settings container to judge the value.
 * The container answers with a ValidateOverrideVisorPositionsResult. A failed result becomes a
 * PreValidationException carrying the result's string key and expected value, so the user sees a
 * message with that value filled in rather than a plain false.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ValidateOverrideVisorPositions<HOS> : PreValidationBusinessRuleBase where HOS : HyperionOverrideSettings
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="commandType">command Type</param>
        /// <param name="domainObjectType">domain object Type</param>
        /// <param name="errorMessageStringKey">string key for error message</param>
        private ValidateOverrideVisorPositions(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) :
                                                          base(commandType, domainObjectType, errorMessageStringKey) { }

        /// <summary>
        /// returns a new instance
        /// </summary>
        /// <param name="commandType">command Type</param>
        /// <param name="domainObjectType">domain object Type</param>
        /// <param name="errorMessageStringKey">string key for error message</param>
        /// <returns>instance</returns>
        public static ValidateOverrideVisorPositions<HOS> Create(Type commandType,
                                                                 Type domainObjectType,
                                                                 I18NStringKey errorMessageStringKey)
        {
            // Callers must use this factory, since the constructor is private.
            return new ValidateOverrideVisorPositions<HOS>(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Only a change to the property named VisorPosition is checked; any other property passes
        /// with true, as does an HOS that is neither shadow nor brightness settings. The type test
        /// is exact equality, so a type derived from HyperionShadowSettings or
        /// HyperionBrightnessSettings matches neither branch.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            UpdateHyperionOverrideParameterCommand<HOS> _cmd = command as UpdateHyperionOverrideParameterCommand<HOS>;
            // The target must implement IHyperionOverrideSettingsOwner<HOS>; otherwise this cast
            // throws InvalidCastException.
            IHyperionOverrideSettingsContainer<HOS> hyperionOverrideSettings = ((IHyperionOverrideSettingsOwner<HOS>)target).HyperionOverrideSettingsContainer;

            if (_cmd.PropertyName == "VisorPosition")
            {
                if (typeof(HOS) == typeof(HyperionShadowSettings))
                {
                    ValidateOverrideVisorPositionsResult result = hyperionOverrideSettings.CheckDarkVisorPosition(_cmd.PropertyValue);
                    if (!result.IsValid)
                    {
                        // Failure is reported by throwing rather than by returning false, so the
                        // message can take the expected value as its format argument.
                        throw new PreValidationException(result.ErrorStringKey, new object[] { result.ExpectedValue });
                    }
                }
                else if (typeof(HOS) == typeof(HyperionBrightnessSettings))
                {
                    ValidateOverrideVisorPositionsResult result = hyperionOverrideSettings.CheckBrightVisorPosition(_cmd.PropertyValue);
                    if (!result.IsValid)
                    {
                        throw new PreValidationException(result.ErrorStringKey, new object[] { result.ExpectedValue });
                    }
                }
            }

            return true;
        }
    }

    /// <summary>
    /// The defaults describe a passing result: valid, no error key, and ExpectedValue at
    /// int.MaxValue. A check therefore only needs to set fields when it rejects a value.
    /// </summary>
    public class ValidateOverrideVisorPositionsResult
    {
        private bool isValid = true;
        internal bool IsValid
        {
            get { return isValid; }
            set { isValid = value; }
        }

        private uint expectedValue = int.MaxValue;
        internal uint ExpectedValue
        {
            get { return expectedValue; }
            set { expectedValue = value; }
        }

        private I18NStringKey errorStringKey = I18NStringKey.INVALID_STRING_KEY;
        internal I18NStringKey ErrorStringKey
        {
            get { return errorStringKey; }
            set { errorStringKey = value; }
        }
    }
}
