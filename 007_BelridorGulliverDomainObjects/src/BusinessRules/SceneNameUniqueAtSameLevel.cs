/*
 * Rejects a scene name that, once trimmed, matches another scene under the same scene controller,
 * ignoring case under the invariant culture. The rule can be bound either to a property or to a
 * command, and both paths reach one shared check. Templates are compared only with sibling
 * templates, and ordinary scenes only with sibling scenes. When the controller sits under a shade
 * group, a duplicate raises a dedicated exception instead of returning false.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// The SceneNameUniqueAtSameLevel business rule class
    /// </summary>
    class SceneNameUniqueAtSameLevel : PreValidationBusinessRuleBase
    {
        #region constructor/destructor

        /// <summary>
        /// Property-bound form: the base class keeps the property name, which is later read back as
        /// PropertyName.
        /// </summary>
        private SceneNameUniqueAtSameLevel(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) :
            base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Command-bound form: the first two arguments are passed to the base constructor in the
        /// reverse order from how they are received.
        /// </summary>
        private SceneNameUniqueAtSameLevel(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) :
            base(commandType, domainObjectType, errorMessageStringKey)
        {
        }
        #endregion

        #region methods

        public static SceneNameUniqueAtSameLevel Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new SceneNameUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static SceneNameUniqueAtSameLevel Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new SceneNameUniqueAtSameLevel(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// This rule validates the same Scene Name whether the chid bridge scenes are identical or not - DE8119
        /// Ideally this rule should be validating the child bridge scenes are identical for all child bridges 
        /// belonging to the parent control station that the scene is programmed in.
        /// This rule is currently not validating this scenario.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            return ValidateRuleInternal(PropertyName, target, propertyValue);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isCommandValid = true;
            // Commands other than SetIconBasedScenePropertiesCommand, and that command when it is
            // not renaming through the Name property, pass without any check.
            if (command is SetIconBasedScenePropertiesCommand)
            {
                var cmd = (SetIconBasedScenePropertiesCommand)command;
                if (cmd.IsNameChangeRequired && cmd.PropertyName == "Name")
                {
                    isCommandValid = ValidateRuleInternal(cmd.PropertyName, target, cmd.PropertyValue);
                }             
            }
            return isCommandValid;
        }


        private bool ValidateRuleInternal(string propertyName, IDomainObject target, object propertyValue)
        {
            bool isValid = true;
            Scene sceneToValidate = (Scene)target;
            // The scene's parent is taken as the controller whose children form the comparison
            // set.
            SceneController sceneControllerToValidate = (SceneController)sceneToValidate.BelridorParent;


            string proposedSceneName = String.Empty;

            if (propertyValue != null)
            {
                // A null value becomes an empty name; otherwise surrounding spaces are removed, so
                // " Morning " is compared as "Morning" and clashes with an existing "morning".
                proposedSceneName = propertyValue.ToString().Trim(); //trimmed to DE13594 
            }

            //Added as a part of Template DE8119: Programming > Bridging > "Select All Bridges" scenario.
            if (target is SceneTemplate)
            {

                foreach (var sceneTemplate in sceneControllerToValidate.GetChildSceneTemplates())
                {
                    // The scene being renamed is excluded by Equals, so keeping its own name
                    // passes; the loop does not stop at the first match, but the result only ever
                    // changes to false.
                    if (!sceneToValidate.Equals(sceneTemplate) &&
                         string.Compare(proposedSceneName, sceneTemplate.Name, true, I18NManager.InvariantCulture) == 0)
                    {
                        isValid = false;   //DE-6785
                    }

                }
            }
            else
            {
                foreach (var scene in sceneControllerToValidate.GetChildScenes())
                {
                    if (!sceneToValidate.Equals(scene) && //compare All Scene to Scene ignore the case  
                        string.Compare(proposedSceneName, scene.Name, true, I18NManager.InvariantCulture) == 0)
                    {
                        isValid = false;
                    }
                }

                // Only for ordinary scenes: a duplicate under a shade-group controller surfaces as
                // a PreValidationException with the shade-group warning key and the rule's current
                // error code, instead of a plain false.
                if (!isValid && sceneControllerToValidate.BelridorParent is ShadeGroup)
                {

                    throw new PreValidationException(I18NStringKey.DUPLICATE_SHADE_GROUP_SCENE_NAME_WARNING, businessRulesErrorCodeEnum);
                }
            }

            return isValid;
        }
        #endregion
    }
}
