/*
 * Pre-validation rule that stops the off scene from being made a daylighting scene. It can be
 * registered two ways: by property name, so it runs when the property is set, or by command type,
 * where it inspects SetIconBasedScenePropertiesCommand. Both paths pass a property name and value
 * to ValidateRuleInternal. That method fails only when IsDaylightingScene is being set to true on
 * the scene whose number equals the configured off scene number.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// PEA-6729: Off scene cannot be made a daylighting scene
    /// </summary>
    internal class OffSceneCannotBeADaylightingScene
        : PreValidationBusinessRuleBase
    {

        private OffSceneCannotBeADaylightingScene(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }
        /// <summary>
        /// The public factory takes the domain object type first, but the base expects the command
        /// type first, so the arguments are swapped here.
        /// </summary>
        private OffSceneCannotBeADaylightingScene(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static OffSceneCannotBeADaylightingScene Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new OffSceneCannotBeADaylightingScene(domainObjectType, propertyName, errorMessageStringKey);
        }
        public static OffSceneCannotBeADaylightingScene Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new OffSceneCannotBeADaylightingScene(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {

            // The property path uses the property name the rule was registered with.
            return ValidateRuleInternal(target, this.PropertyName, propertyValue);
        }
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool returnValue = true;
            // Any other command type passes.
            if (command is SetIconBasedScenePropertiesCommand)
            {
                SetIconBasedScenePropertiesCommand iconBasedScenePropertiesCommand = (SetIconBasedScenePropertiesCommand)command;
                // The command path takes the property name and value from the command itself.
                returnValue = ValidateRuleInternal(target, iconBasedScenePropertiesCommand.PropertyName, iconBasedScenePropertiesCommand.PropertyValue);
            }
            return returnValue;
        }
        private bool ValidateRuleInternal(IDomainObject target, string propertyName, object propertyValue)
        {
            bool returnValue = true;
            // The match is exact and case-sensitive. Any other property name passes.
            if (propertyName.Equals("IsDaylightingScene", StringComparison.InvariantCulture))
            {
                // The direct cast requires the target to be a Scene once the property name
                // matches.
                Scene scene = (Scene)target;
                // The off scene number comes from the shared default assignable values.
                uint offSceneNumber = Singleton<DefaultAssignableObjectValues>.Instance.OffSceneNumber;
                // Setting the flag to false is always allowed. For example, a value of true,
                // "True" or 1 on the off scene fails, and the same value on any other scene
                // passes.
                if (scene.Number == offSceneNumber && Convert.ToBoolean(propertyValue))
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }
    }
}
