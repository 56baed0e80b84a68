/*
 * Guards assigning processors to a processor system when the project supports multiple systems.
 * Every processor in a panel must end up in the same system, and a system may hold at most 16
 * processors. ValidateRule takes the processor from an AssignItemCommand and compares it with its
 * sibling processors in the parent panel. On an overflow it switches the shared
 * errorMessageStringKey so the limit message is shown. With multiple systems enabled, any target
 * other than a ProcessorSystem throws instead of returning.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.Commands;


namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class validates if processor can be assigned to processor system
    /// 
    /// 1. If a Processor is assigned to a Processor system, all the other processors in that panel should belong to the same Processor system
    /// 2. A Processor system can not hold more than 16 processors
    /// 
    /// </summary>
    #region Execution flow

    #endregion Execution flow

    internal class CanAssignOrUnAssignProcessorToProcessorSystem : PreValidationBusinessRuleBase
    {
        #region CONSTRUCTOR

        private CanAssignOrUnAssignProcessorToProcessorSystem(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CanAssignOrUnAssignProcessorToProcessorSystemRule;
        }

        #endregion CONSTRUCTOR

        #region FACTORY METHODS

        public static CanAssignOrUnAssignProcessorToProcessorSystem Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CanAssignOrUnAssignProcessorToProcessorSystem(commandType, domainObjectType, errorMessageStringKey);
        }

        #endregion FACTORY METHODS

        #region INTERNAL BEHAVIORS

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Without multi-system support the rule does nothing and always passes.
            if (Project.IsMultiSystemSupported)
            {
                if (target.ObjectType == ObjectType.ProcessorSystem)
                {
                    ProcessorSystem processorSystem = (ProcessorSystem)target;

                    if (command is AssignItemCommand)
                    {
                        AssignItemCommand doCommand = command as AssignItemCommand;
                        ProjectDomainObjectBase projObj = doCommand.Child;

                        //If the processor is being assigning another processor system then raise error
                        //Error Message:"The selected processor is already assigned as part of another processor system."
                        //Whereas assigning the same is allowed
                        Processor processorToAssign = projObj as Processor;
                        if (processorToAssign != null)
                        {
                            ReadOnlyCollection<Processor> processorsWithinPanel = processorToAssign.ParentPanel.GetChildProcessors();
                            // Siblings are compared by reference to exclude the processor itself.
                            // Any other processor in the panel already in a different system, by
                            // Id, blocks the assignment, while siblings in this same system or
                            // unassigned are allowed.
                            if (processorsWithinPanel.Any(proc => (object)proc != (object)processorToAssign && proc.ProcessorSystemAssignedTo != null && proc.ProcessorSystemAssignedTo.Id != processorSystem.Id))
                            {
                                return false;//"The selected processor is already assigned as part of another processor system."
                            }
                            else if (processorsWithinPanel.Count(proc => proc.ProcessorSystemAssignedTo == null) + processorSystem.GetAssignedProcessors().Count > 16)
                            {
                                // Replaces the message key given at creation so this failure shows
                                // the processor-limit message instead.
                                this.errorMessageStringKey = I18NStringKey.CannotAssignMoreThanThresholdNumberOfProcessorsInSystem;
                                return false;//"The project can have a maximum of 16 processors in a processor system.  Cannot assign selected device(s) as it would exceed processor limit.
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    // A non-ProcessorSystem target is treated as misuse and raises an exception
                    // carrying the target's object type for the message.
                    throw new Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(
                    I18NStringKey.CannotAssignOperationToTheTypeDevice,
                        new object[] {
                        target.ObjectType.ToString()
                     });
                }
            }
            return true;
        }


        #endregion INTERNAL BEHAVIORS
    }
}
