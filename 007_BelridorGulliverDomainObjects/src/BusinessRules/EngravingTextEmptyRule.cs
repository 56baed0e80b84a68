/*
 * Requires engraving text to be non-blank, where blank means null, empty or whitespace, and the
 * rule that applies depends on where the EngravingPosition sits. Under a VoiceCommandKeypad the
 * value is a scene name and must not be blank; under a KeypadButton whose alias text is supported
 * and cannot be empty, either Text or Text2 must be non-blank; otherwise only the Text and
 * LargeText options need text. The first two branches replace errorMessageStringKey and clear
 * tokenReplacementValues, and the last puts back the key given at creation, so the message
 * matches the branch taken.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Instances come only from Create, and the constructor tags failures with
    /// EngravingTextEmptyRuleFailed.
    /// </summary>
    internal class EngravingTextEmptyRule : PreValidationBusinessRuleBase
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="EngravingTextEmptyRule"/> class.
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        private EngravingTextEmptyRule( Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey )
            : base( domainObjectType, propertyName, errorMessageStringKey )
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.EngravingTextEmptyRule;
            this.defaultErrorMessageStringKey = errorMessageStringKey;
        }

        /// <summary>
        /// The key given at creation, put back by the last branch after the others replaced it.
        /// </summary>
        private readonly I18NStringKey defaultErrorMessageStringKey;
        #endregion

        #region Methods

        public static EngravingTextEmptyRule Create( Type domainObjectType,
            string propertyName, I18NStringKey errorMessageStringKey )
        {
            EngravingTextEmptyRule engravingTextEmptyRule = new EngravingTextEmptyRule( domainObjectType, propertyName, errorMessageStringKey );
            return engravingTextEmptyRule;
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// This method validates raised property changed events with the rule.
        /// Currently this rule will be called when text1 is empty.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyValue"></param>
        /// <returns>
        /// true - if propertyValue is not null OR if the EngravingPosition button engraving option is NOT "Text".
        /// false- if propertyValue is null AND if the EngravingPosition button engraving option is "Text".
        /// </returns>
        protected override bool ValidateRule( IDomainObject target, object propertyValue )
        {
            bool status = true;

            // Any other target passes.
            if ( target is EngravingPosition )
            {
                EngravingPosition engravingPosition = ( EngravingPosition )target;
                // The as-cast yields null for a ControlStationDevice ancestor that is not a
                // VoiceCommandKeypad, which sends control to the else branch.
                VoiceCommandKeypad voiceCommandKeypad = engravingPosition.GetAncestorObject( ObjectType.ControlStationDevice ) as VoiceCommandKeypad;

                if( voiceCommandKeypad != null )
                {
                    errorMessageStringKey = I18NStringKey.GulliverCommon_CommonErrorMessages_Scene_SceneNameEmpty;
                    tokenReplacementValues = null;
                    // Non-string values count as blank because the as-cast yields null.
                    status = !string.IsNullOrWhiteSpace( propertyValue as string );
                }
                else
                {
                    // processorSystem holds the nearest KeypadButton ancestor, or null when there
                    // is none.
                    var processorSystem = engravingPosition.GetAncestorObject( ObjectType.Button)  as KeypadButton;
                    if (processorSystem != null && processorSystem.IsAliasTextSupported && !processorSystem.CanHaveEmptyAliasText)
                    {
                        errorMessageStringKey = I18NStringKey.GulliverCommon_CommonErrorMessages_AliasTextEntriesCannotBeEmpty;
                        tokenReplacementValues = null;

                        if (PropertyName == nameof(EngravingPosition.Text))
                        {
                            // One of the two lines is enough: a blank new Text passes when the
                            // stored Text2 has text, e.g. Text "" with Text2 "Off" passes, and
                            // both blank fails.
                            status = !string.IsNullOrWhiteSpace(propertyValue as string) || !string.IsNullOrWhiteSpace(engravingPosition.Text2);
                        }
                        else if (PropertyName == nameof(EngravingPosition.Text2))
                        {
                            // Mirror of the Text case; any other property name leaves status true.
                            status = !string.IsNullOrWhiteSpace(propertyValue as string) || !string.IsNullOrWhiteSpace(engravingPosition.Text);
                        }
                    }
                    else
                    {
                        errorMessageStringKey = defaultErrorMessageStringKey;
                        global::Belridor.Gulliver.InfoObjects.ModelInfo.ButtonEngravingOption buttonEngravingOption = engravingPosition.ButtonEngravingOption;
                        // SmallText, Icon and IconAndText pass even with blank text.
                        if ( buttonEngravingOption == global::Belridor.Gulliver.InfoObjects.ModelInfo.ButtonEngravingOption.TextOnly 
                            || buttonEngravingOption == global::Belridor.Gulliver.InfoObjects.ModelInfo.ButtonEngravingOption.LargeText )
                        {
                            status = !string.IsNullOrWhiteSpace( propertyValue as string );
                        }
                    }
                }
            }
            return status;
        }
        #endregion
    }
}
