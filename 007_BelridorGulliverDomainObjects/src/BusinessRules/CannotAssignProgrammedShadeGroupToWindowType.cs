/*
 * Refuses changes that would drop shade presets still used in programming. This covers assigning a
 * shade group to a window type that has fewer scene templates than the group has scenes, and
 * deleting a scene template from a window type that has shade groups assigned. A violation throws
 * PreValidationException with the rule's errorMessageStringKey and the affected preset number;
 * otherwise ValidateRule always returns true.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Implements business rule for can not assign Programmed Shade Group to Window Type whose Upper Limit  is lower than assigned Shade Cycle presets
    /// </summary>
    internal class CannotAssignProgrammedShadeGroupToWindowType : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CannotAssignProgrammedShadeGroupToWindowType" /> class.
        /// </summary>
        /// <param name="commandType">Command type.</param>
        /// <param name="domainObjectType">Domain object type.</param>
        /// <param name="errorMessageStringKey">string key to be used to get resource string for error message.</param>
        private CannotAssignProgrammedShadeGroupToWindowType(
            System.Type commandType, 
            System.Type domainObjectType,
            I18NStringKey errorMessageStringKey) :
            base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        #region Public Method

        /// <summary>
        /// Creates instance of <see cref="CannotAssignProgrammedShadeGroupToWindowType"/> class.
        /// </summary>
        /// <param name="commandType">Command type.</param>
        /// <param name="domainObjectType">Domain object type.</param>
        /// <param name="errorMessageStringKey">String key to be used to get resource string for error message.</param>
        /// <returns>Instance of <see cref="CannotAssignProgrammedShadeGroupToWindowType"/> class.</returns>
        public static CannotAssignProgrammedShadeGroupToWindowType Create(
            System.Type commandType,
            System.Type domainObjectType,
            I18NStringKey errorMessageStringKey) => new(commandType, domainObjectType, errorMessageStringKey);

        #endregion

        /// <summary>
        /// Validates command against business rule.
        /// </summary>
        /// <param name="target">Target on which command is to be validated.</param>
        /// <param name="command">Command to be validated.</param>
        /// <returns>Returns true if command passes the validation, false otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            ShadeGroup shadeGroup = null;

            switch (command)
            {
                case AssignItemCommand:
                    {
                        shadeGroup = ((AssignItemCommand)command).Child as ShadeGroup;
                        WindowType windowType = target as WindowType;

                        // Both casts can give null, and the check is skipped unless the child is a
                        // ShadeGroup and the target is a WindowType.
                        if (shadeGroup != null && windowType != null)
                        {
                            //Get number of scenes being remove from windowtype while assigning new windowType
                            int numberOfScenesRemoved = shadeGroup.SceneController.ObservableScenes.Count - windowType.SceneTemplate.ObservableSceneTemplates.Count;
                            // Scenes are only removed when the window type has fewer templates
                            // than the group has scenes; with equal or more, nothing is checked.
                            if (windowType.SceneTemplate.ObservableSceneTemplates.Count < shadeGroup.SceneController.ObservableScenes.Count)
                            {
                                for (int i = 0; i < numberOfScenesRemoved; i++)
                                {
                                    // Scenes are looked up by number Count - 2 - i, counting down.
                                    // For example, 5 scenes against 3 templates gives
                                    // numberOfScenesRemoved 2, so scene numbers 3 and then 2 are
                                    // checked, and the first one used in programming throws.
                                    Scene scene = shadeGroup.SceneController.GetChildSceneByNumber(shadeGroup.SceneController.ObservableScenes.Count - 2 - i);
                                    if (shadeGroup.IsPresetUsedInProgramming(scene.Number, true))
                                    {
                                        // The message receives scene.Number + 2 and the group's
                                        // FullPath; for scene number 3 it receives 5.
                                        throw new PreValidationException(errorMessageStringKey, new object[] { scene.Number + 2, shadeGroup.FullPath });
                                    }
                                }
                            }
                        }
                        break;
                    }
                case DeleteCommand:
                    {
                        SceneTemplate sceneTemplate = target as SceneTemplate;
                        // The window type is taken from the template's grandparent; if that is not
                        // a WindowType, the as-cast gives null and the delete passes.
                        WindowType windowType = sceneTemplate.BelridorParent.BelridorParent as WindowType;

                        if (windowType != null)
                        {
                            foreach (ShadeGroup assignedShadeGroup in windowType.GetAssignedShadeGroups())
                            {
                                // This call passes true as the second argument, unlike the assign
                                // path. The first assigned group that uses this template number
                                // stops the delete, and a window type with no assigned groups
                                // passes.
                                if (assignedShadeGroup.IsPresetUsedInProgramming(sceneTemplate.Number, true))
                                {
                                    throw new PreValidationException(errorMessageStringKey,
                                        new object[] { sceneTemplate.Number + 2 });
                                }
                            }
                        }
                        break;
                    }
            }

            // Reached only when nothing was thrown, so this rule never fails by returning false.
            return true;
        }
    }
}
