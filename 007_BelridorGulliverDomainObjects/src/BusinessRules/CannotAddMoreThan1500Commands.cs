/*
 * Caps the integration commands in one IntegrationCommandSet at 1500. ValidateRule only acts when
 * an AddNewChildCommand adds an IntegrationCommand to an IntegrationCommandSet target; every other
 * command, child type or target passes, and the constructor fixes the error code reported on
 * failure.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Class <c>CannotAddMoreThan1500Commands</c> 
    /// validates no more than 1500 commands per project
    /// </summary>
    internal class CannotAddMoreThan1500Commands : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Constructor of <c>CannotAddMoreThan1500Commands</c>
        /// </summary>
        /// <param name="domainObjectType">Initialized with specific domain object type.</param>
        /// <param name="commandType">Initialized with specific command type.</param>
        /// <param name="errorMessageStringKey">Sets an i18N string key for the error.</param>
        private CannotAddMoreThan1500Commands(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            :
            base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Fixed here, so every rejection by this rule reports this code.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.FailedToCreateMaximumLimitedIntegrationForCommand;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Create method of <c>CannotAddMoreThan1500Commands</c>
        /// </summary>
        /// <param name="domainObjectType">Initialized with specific domain object type.</param>
        /// <param name="commandType">Initialized with specific command type.</param>
        /// <param name="errorMessageStringKey">Sets an i18N string key for the error.</param>
        /// <returns>CannotAddMoreThan1500Commands</returns>
        public static CannotAddMoreThan1500Commands Create(Type commnadType, Type domainObjectType,
            I18NStringKey errorMessageStringKey)
        {
            // The private constructor makes Create the only way to build the rule; it passes the
            // command type first, as the base constructor takes it.
            return new CannotAddMoreThan1500Commands(commnadType, domainObjectType, errorMessageStringKey);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Validation rule method to determine whether a <c>Command</c> can be 
        /// added with 1500 commands per <c>IntegrationCommandSet</c>.
        /// maximum
        /// </summary>
        /// <param name="command">The <c>ICommand</c> that is being validated.</param>
        /// <param name="target">The <c>IDomainObject</c> being validated.</param>
        /// <returns>False if number of commands added
        /// per <c>IntegrationCommandSet</c>.
        ///  is greater  than 1500, otherwise True</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Defaults to true so only the single case below can refuse.
            bool canAdd = true;
            // Both as casts yield null for other types, so mismatched commands or targets pass
            // instead of throwing.
            AddNewChildCommand newCmd = command as AddNewChildCommand;

            IntegrationCommandSet parent = target as IntegrationCommandSet;
            if (newCmd != null && parent != null)
            {
                // The count is compared for equality with 1500 before the new child exists: with
                // 1499 commands the add passes and the set reaches 1500, and the next add is
                // refused. Adding children of other object types is never limited here.
                if (newCmd.ChildObjectType == ObjectType.IntegrationCommand && parent.ObservableIntegrationCommands.Count == 1500)
                {
                    canAdd = false;
                }
            }

            return canAdd;
        }
        #endregion
    }
}
