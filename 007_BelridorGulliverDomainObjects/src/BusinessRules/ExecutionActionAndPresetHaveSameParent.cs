/*
 * Lets an item be assigned to an ExecutionAction only when it is a Preset under the same Zone as
 * the action. The command overload of ValidateRule reads the preset from the AssignItemCommand
 * parameters and compares the nearest Zone ancestors of both objects; the internal factory builds
 * the rule for a given command type and domain type.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This is the class for rule to check if execution action and preset has same parent zone.
    /// </summary>
    internal class ExecutionActionAndPresetHaveSameParent : PreValidationBusinessRuleBase
    {
        #region constant

        /// <summary>
        /// StringID for rule failure.
        /// </summary>
        private const int errorMessageStringId = 20469;

        #endregion

        #region constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        private ExecutionActionAndPresetHaveSameParent( Type commandType,
            Type domainObjectType,
            I18NStringKey errorMessageStringKey )
            : base( commandType, domainObjectType, errorMessageStringKey )
        {
        }

        #endregion

        #region methods

        protected override bool ValidateRule( ICommand command, IDomainObject target )
        {
            // Starts false, so the assignment is refused unless both zones match.
            bool isValid = false;
            ExecutionAction executionAction = target as ExecutionAction;
            // The command must be an AssignItemCommand whose CommandParameters is an object array
            // with the Preset first; anything else makes the casts throw.
            Preset preset = ( Preset )( ( object[] )( command as AssignItemCommand ).CommandParameters )[0];
            ObjectType type = ObjectType.Zone;

            // Equality of the nearest Zone ancestors decides the result: an action and a preset
            // under the same zone pass, while a preset from another zone fails.
            if ( executionAction.GetAncestorObject( type ).Equals( preset.GetAncestorObject( type ) ) )
            {
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// Method to create an instance of ExecutionActionAndPresetHaveSameParent class.
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        internal static ExecutionActionAndPresetHaveSameParent Create( Type commandType, Type domainObjectType,
            I18NStringKey errorMessageStringKey )
        {
            // Arguments reach the base in the same command-then-domain order as the constructor.
            ExecutionActionAndPresetHaveSameParent executionActionAndPresetHaveSameParent = new( commandType, domainObjectType,
                errorMessageStringKey );
            return executionActionAndPresetHaveSameParent;

        }
        #endregion

    }
}
