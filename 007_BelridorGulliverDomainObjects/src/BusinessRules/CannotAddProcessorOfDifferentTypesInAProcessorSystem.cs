/*
 * Blocks adding a processor whose enclosure type the surrounding processor system does not accept.
 * ValidateRule finds the target's EnclosureContainer ancestor and, only when that is a
 * ProcessorSystem, takes the model info from an AddNewAreaChildCommand or
 * AddNewEnclosureChildCommand. Only model infos with processor info are checked, and
 * ProcessorSystem.CanAddProcessorOfTheType makes the decision; the constructor fixes the error
 * code reported on failure.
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
    /// Class <c>CannotAddProcessorOfDifferentTypesInAProcessorSystem</c>  To block the user from adding processor of different types inside a processor system.
    /// </summary>
    internal class CannotAddProcessorOfDifferentTypesInAProcessorSystem : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Constructor of CannotAddProcessorOfDifferentTypesInAProcessorSystem
        /// </summary>
        /// <param name="domainObjectType">Initialized with specific domain object type.</param>
        /// <param name="commandType">Initialized with specific command type.</param>
        /// <param name="errorMessageStringKey">Sets an i18N string key for the error.</param>
        private CannotAddProcessorOfDifferentTypesInAProcessorSystem(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            :
            base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Fixed once, so every refusal by this rule reports this code.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.FailedToCreateProcessorTypeDifferent;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Create method of CannotAddProcessorOfDifferentTypesInAProcessorSystem
        /// </summary>
        /// <param name="domainObjectType">Initialized with specific domain object type.</param>
        /// <param name="commandType">Initialized with specific command type.</param>
        /// <param name="errorMessageStringKey">Sets an i18N string key for the error.</param>
        /// <returns>CannotAddProcessorOfDifferentTypesInAProcessorSystem</returns>
        public static CannotAddProcessorOfDifferentTypesInAProcessorSystem Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            // Create is the only way to build the rule, and it keeps the command-type-first order
            // of the base constructor.
            return new CannotAddProcessorOfDifferentTypesInAProcessorSystem(commandType, domainObjectType, errorMessageStringKey);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Validation rule method to determine whether a processor can be added inside processor system with conditions check for processor system type.
        /// </summary>
        /// <param name="command">The <c>ICommand</c> that is being validated.</param>
        /// <param name="target">The <c>IDomainObject</c> being validated.</param>
        /// <returns>False if processor added is different type inside a processor system, otherwise True</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Defaults to true, so only the processor-system case below can refuse.
            bool canAdd = true;
            // The target is cast to DomainObjectBase without a type test; an ancestor that is
            // missing or not a ProcessorSystem makes the as cast null and the add passes.
            var processorSystem = ((DomainObjectBase)target).GetAncestorObject(ObjectType.ProcessorSystem) as ProcessorSystem;
            if (processorSystem != null)
            {
                ModelInfo modelInfo = null;
                // Other command types leave the model info null and pass.
                if (command is AddNewAreaChildCommand)
                {
                    modelInfo = ((AddNewAreaChildCommand)command).ModelInfo;
                }
                else if (command is AddNewEnclosureChildCommand)
                {
                    modelInfo = ((AddNewEnclosureChildCommand)command).ModelInfo;
                }
                // Adding anything that carries no processor info passes.
                if (modelInfo != null && modelInfo.ProcessorInfo != null)
                {
                    // The type handed on is the model's enclosure type from EnclosureInfo, not a
                    // value from ProcessorInfo; which types may mix is decided by the processor
                    // system.
                    canAdd = processorSystem.CanAddProcessorOfTheType(modelInfo.EnclosureInfo.EnclosureType);
                }
            }
            return canAdd;
        }
        #endregion
    }
}
