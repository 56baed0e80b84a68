/*
 * Allows a CopySceneCommand only when the copied scene already belongs to the target scene
 * controller, or when the scene's ObjectType is RepeaterSceneController. ValidateRule casts the
 * target to SceneController and compares it with the scene's parent, so validation of any other
 * command fails. No error code is set, so the base class decides how a failure is reported.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using System;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// A business rule class to define scenario: CannotCopySceneToDifferentParent
    /// </summary>
    internal class CannotCopySceneToDifferentParent : PreValidationBusinessRuleBase
    {
        #region Constructors

        private CannotCopySceneToDifferentParent(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        #endregion

        #region Static Methods

        public static CannotCopySceneToDifferentParent Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotCopySceneToDifferentParent(commandType, domainObjectType, errorMessageStringKey);
        }

        #endregion

        #region CommandBased
        /// <summary>
        /// Checks whether a scene may be copied to the target scene controller.
        /// </summary>
        /// <param name="command">A reference to the CopySceneCommand command.</param>
        /// <param name="target">A reference to the SceneController.</param>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The direct cast throws InvalidCastException for a target that is not a
            // SceneController; a null target stays null.
            var sceneController = (SceneController)target;

            if (command is CopySceneCommand)
            {
                var sceneToCopyFrom = ((CopySceneCommand)command).SceneToCopyFrom;
                // The parent is compared with ==. A scene whose ObjectType is
                // RepeaterSceneController passes whatever its parent is.
                if (sceneToCopyFrom.ObjectType == ObjectType.RepeaterSceneController || sceneController == sceneToCopyFrom.BelridorParent)
                {
                    return true;
                }
            }

            // Copies to a different controller and every other command type are refused.
            return false;
        }
        #endregion
    }
}
