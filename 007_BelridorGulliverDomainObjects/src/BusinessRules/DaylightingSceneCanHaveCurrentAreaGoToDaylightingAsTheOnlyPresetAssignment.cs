/*
 * Limits the preset assignments a daylighting scene can hold. Before an
 * AddNewPresetChildPresetAssignmentCommand runs, the scene may receive only an assignment whose
 * assignable object is an Area, and only if it has no child preset assignments yet. Scenes that
 * are not daylighting scenes are not restricted.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// <para>Business Rule to ensure Current Area being the only preset assignment for a daylighting preset.</para>
    /// </summary>
    internal class DaylightingSceneCanHaveCurrentAreaGoToDaylightingAsTheOnlyPresetAssignment : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="DaylightingSceneCanHaveCurrentAreaGoToDaylightingAsTheOnlyPresetAssignment"/> class
        /// </summary>
        /// <param name="domainObjectType">Associated Domain Object Type of the Business Rule.</param>
        /// <param name="commandType">Associated Command Type of the Business Rule.</param>
        /// <param name="errorMessageStringKey">I18NString to be displayed in the clinet application, if 
        /// the business rule is broken</param>
        private DaylightingSceneCanHaveCurrentAreaGoToDaylightingAsTheOnlyPresetAssignment(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Factory method to create an instance of this business rule.
        /// </summary>
        /// <param name="domainObjectType">Type of the associated Domain Object.</param>
        /// <param name="commandType">Type of the command to which the BR belongs.</param>
        /// <param name="errorMessageStringKey">StringKey in case of broken business rule here.</param>
        /// <returns>an instance of the <see cref="DaylightingSceneCanHaveCurrentAreaGoToDaylightingAsTheOnlyPresetAssignment"/>
        /// </returns>
        public static DaylightingSceneCanHaveCurrentAreaGoToDaylightingAsTheOnlyPresetAssignment
            Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new DaylightingSceneCanHaveCurrentAreaGoToDaylightingAsTheOnlyPresetAssignment(domainObjectType,
                                                                                                  commandType,
                                                                                                  errorMessageStringKey);
        }

        /// <summary>
        /// Performs the required processing to enforce this business rule for PreValidation.
        /// </summary>
        /// <param name="command">Command being validated</param>
        /// <param name="target">The domain object for whose property this business rule will check validity.</param>
        /// <returns>Boolean true if the condition associated with this business rule is met, false otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Expected to be an AddNewPresetChildPresetAssignmentCommand; it is read only when the
            // scene is a daylighting scene.
            AddNewPresetChildPresetAssignmentCommand command1 = command as AddNewPresetChildPresetAssignmentCommand;

            // target is expected to be a Scene, since IsDaylightingScene is read from it directly.
            Scene daylightingScene = target as Scene;

            if (daylightingScene.IsDaylightingScene)
            {
                // Either condition breaks the rule: the object is not an Area, or the scene
                // already has an assignment. Example: an empty daylighting scene accepts its first
                // Area assignment, but a second add sees Count 1 and fails, so the scene ends with
                // at most one assignment, always for an Area.
                if (!(command1.AssignableObject is Area) ||
                    daylightingScene.GetChildPresetAssignments().Count != 0)
                {
                    return false;
                }
            }

            // Reached for scenes that are not daylighting scenes, and for the first Area
            // assignment to a daylighting scene.
            return true;
        }
    }
}
