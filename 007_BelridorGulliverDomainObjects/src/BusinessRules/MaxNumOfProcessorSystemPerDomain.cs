/*
 * Caps processor systems in a domain at 1000, counting the system numbers reserved for the
 * installer below 1000 toward that cap. The rule reacts only to AddNewChildCommand creating a
 * ProcessorSystem. It resolves the domain from a Domain target or from an Area's Domain ancestor.
 * It never returns false: when the cap is reached, it throws PreValidationException carrying the
 * number of processor systems still allowed. Every other child type passes.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using System.Linq;

    using Commands;

    using Infrastructure.I18N;

    using Infrastructure.BusinessRuleFramework;
    using Infrastructure.CommandFramework;
    using Infrastructure.DomainObjectFramework;

    /// <summary>
    /// Processor System Per Domain limit rules so that the maximum number of ProcessorSystem should not cross 1000 including installer reserved managed system.
    /// </summary>
    /// <remarks>
    /// Attached to AddNewChildCommand
    /// </remarks>
    internal class MaxNumOfProcessorSystemPerDomain : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Written on every validation with the command's child type, so it holds only the value
        /// from the latest call.
        /// </summary>
        private ObjectType childObjectType;

        private MaxNumOfProcessorSystemPerDomain(Type domainObjectType, // The target of the command
            Type commandType,
            I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Create a new instance of the <see cref="MaxNumOfProcessorSystemPerDomain"/> business rule.
        /// </summary>
        /// <param name="domainObjectType">The target of the command.</param>
        /// <param name="commandType">Type of command</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>The instance of created business rule</returns>
        public static MaxNumOfProcessorSystemPerDomain Create(Type domainObjectType,
            Type commandType,
            I18NStringKey errorMessageStringKey)
        {
            return new MaxNumOfProcessorSystemPerDomain(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Validate rule. Rule will prevent adding of ProcessorSystem exceeding 1000 in the choosen Domain.
        /// </summary>
        /// <param name="command">The command that triggered this rule, can be used to examine what action is being/was taken.</param>
        /// <param name="target">The domain object that triggered this rule, can be used to examine what action is being/was taken.</param>
        /// <returns>Validation of rule.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The direct cast assumes the rule is attached only to AddNewChildCommand; any other
            // command type throws InvalidCastException here.
            AddNewChildCommand childCommand = (AddNewChildCommand)command;
            //do not proceed unless the command is for ProcessorSystem
            childObjectType = childCommand.ChildObjectType;
            if (childObjectType == ObjectType.ProcessorSystem)
            {
                Domain domain = null;
                // A Domain target is used as is, and an Area target is resolved by walking up to
                // its Domain ancestor. Any other target type leaves domain null.
                switch (target.ObjectType)
                {
                    case ObjectType.Domain:
                        domain = target as Domain;
                        break;
                    case ObjectType.Area:
                        domain = ((Area)target).GetAncestorObject(ObjectType.Domain) as Domain;
                        break;
                }
                //Total number of system  installer reserved managed system
                int totalNumberOfSystem = ProcessorSystem.InvalidSystemNumbersOneBased.Where(num => num < 1000u).Count();
                int installerReservedNumber = totalNumberOfSystem;

                //Check whether the number of processor systems in the domain along with the installer reserved system count reaches 1000.
                //If it does, throw an exception with the number of processor systems that may exist.
                if (domain.GetChildProcessorSystems().Count + installerReservedNumber >= 1000)
                {
                    // For example, with 3 reserved numbers, a domain holding 996 systems passes
                    // (996 + 3 = 999), while one holding 997 throws (997 + 3 = 1000), with 1000 −
                    // 3 = 997 as the allowed count in the message.
                    throw new PreValidationException(I18NStringKey.AddNewProcessorSystemCommand_BeyondMaximumValue, 1000 - installerReservedNumber);
                }
                return true;
            }
            return true;
        }       
    }
}
