/*
 * Checks text values against either a regular expression or a maximum length. The regex-based
 * constructors leave stringLength at 0, which selects pattern matching, while the length
 * constructor sets a limit and leaves no pattern. Both property-level and command-level checks go
 * through ValidateRuleInternal or through Regex.IsMatch with the stored pattern. The command path
 * checks the name carried by child-adding and shade-fixture commands, and the new Icon carried by
 * icon property changes.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Text.RegularExpressions;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.ApplicationData;
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class StringValidationRules : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Used only in pattern mode. Regex.IsMatch finds a match anywhere in the text unless the
        /// pattern itself anchors the start and end.
        /// </summary>
        string regexPattern;
        /// <summary>
        /// Zero means pattern mode, and any other value is an inclusive maximum length.
        /// </summary>
        uint stringLength;

        protected StringValidationRules(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey,string regexPattern)
            :base(domainObjectType,propertyName, errorMessageStringKey)
        {
            this.regexPattern = regexPattern;
        }

        /// <summary>
        /// Shares the pattern setup through the protected constructor, then sets the error code
        /// reported on failure.
        /// </summary>
        private StringValidationRules(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, string regexPattern, BusinessRulesErrorCodeEnum errorCode)
            : this(domainObjectType, propertyName, errorMessageStringKey, regexPattern)
        {
            this.businessRulesErrorCodeEnum = errorCode;
        }

        private StringValidationRules(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey, string regexPattern)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.regexPattern = regexPattern;
        }

        private StringValidationRules(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey,uint stringLength)
            :base(domainObjectType,propertyName,errorMessageStringKey)
        {
            this.stringLength = stringLength;
        }

        public static StringValidationRules Create(Type domainObjectType, string propertyName, 
            I18NStringKey errorMessageStringKey, string regexPattern, BusinessRulesErrorCodeEnum errorCode)
        {
            return new StringValidationRules(domainObjectType, propertyName, errorMessageStringKey, regexPattern, errorCode);
        }

        public static StringValidationRules Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, string regexPattern)
        {
            return new StringValidationRules(domainObjectType, propertyName, errorMessageStringKey, regexPattern);
        }

        public static StringValidationRules Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, uint stringLength)
        {
            return new StringValidationRules(domainObjectType, propertyName, errorMessageStringKey, stringLength);
        }
        public static StringValidationRules Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey, string regexPattern)
        {
            return new StringValidationRules(domainObjectType, commandType, errorMessageStringKey, regexPattern);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            return ValidateRuleInternal(propertyValue);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool result = true;
            // Only these command types are checked, and any other command returns true.
            if (command is AddNewChildCommand)
            {
                AddNewChildCommand addNewChildCommand = command as AddNewChildCommand;
                if (command != null)
                {
                    // A missing child name fails rather than reaching Regex.IsMatch.
                    result = addNewChildCommand.ChildName != null && System.Text.RegularExpressions.Regex.IsMatch(addNewChildCommand.ChildName, regexPattern);
                }
            }
            else if (command is AddNewShadeFixtureCommand)
            {
                AddNewShadeFixtureCommand addNewShadeFixtureCommand = command as AddNewShadeFixtureCommand;
                if (command != null)
                {
                    result = addNewShadeFixtureCommand.Name != null && System.Text.RegularExpressions.Regex.IsMatch(addNewShadeFixtureCommand.Name, regexPattern);
                }
            }
            else if (command is SetIconBasedScenePropertiesCommand)
            {
                var scenePropertiesCommand = (SetIconBasedScenePropertiesCommand)command;
                var domainObjectScene = (Scene)target;
                // nameof yields the text Icon, so only a change to that property is checked, and
                // the value checked is the new one the command carries.
                if (scenePropertiesCommand.PropertyName.Equals(nameof(domainObjectScene.Icon), StringComparison.InvariantCulture))
                {
                    result = ValidateRuleInternal(scenePropertiesCommand.PropertyValue);
                }
            }
            return result;
        }

        private bool ValidateRuleInternal(object propertyValue)
        {
            // Pattern mode is used when no length was given. In both modes a null value fails
            // before ToString is called.
            if (this.stringLength == 0)
                return propertyValue != null
                    && System.Text.RegularExpressions.Regex.IsMatch(propertyValue.ToString(), regexPattern);

            // The limit is inclusive: with a length of 10, a 10-character name passes and an
            // 11-character one fails.
            return (propertyValue != null) && (propertyValue.ToString().Length <= this.stringLength);
        }
    }
}
