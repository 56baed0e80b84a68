/*
 * Rejects a processor position inside a processor system that another processor there already
 * uses, compared by AddressOfProcessorInSystemZeroBased. The command path checks an
 * AssignItemCommand that assigns a processor to a processor system. The property path checks a new
 * system number on a processor against the processors of the system it is assigned to. Each path
 * accepts only one target object type and throws BelridorInvalidArgumentException for any other.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	internal class ProcessorAssignedToProcessorSystem : PreValidationBusinessRuleBase 
	{
		 private ProcessorAssignedToProcessorSystem(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey )
			: base(commandType, domainObjectType, errorMessageStringKey)
		 {
			
		 }
		 private ProcessorAssignedToProcessorSystem(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey )
			: base(domainObjectType, propertyName, errorMessageStringKey )
		 {
			
		 }
        public static ProcessorAssignedToProcessorSystem Create( Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
		 {
            return new ProcessorAssignedToProcessorSystem(domainObjectType, commandType, errorMessageStringKey);
		 }
        public static ProcessorAssignedToProcessorSystem Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
		 {
			 return new ProcessorAssignedToProcessorSystem(domainObjectType, propertyName, errorMessageStringKey);
		 }
		 protected override bool ValidateRule(ICommand command, IDomainObject target)
		 {
			 // Because the cast is direct, the rule must be bound only to AssignItemCommand; any
			 // other command throws InvalidCastException.
			 AssignItemCommand assignCommand = (AssignItemCommand)command;
			 switch (target.ObjectType)
			 {
				 case ObjectType.ProcessorSystem:
					 // Assigning anything other than a processor passes.
					 if (assignCommand.Child is Processor)
					 {
						 Processor processor = (Processor)assignCommand.Child;
						 foreach (Processor pro in ((ProcessorSystem)target).GetAssignedProcessors())
						 {
							 // Example: if an assigned processor already has zero-based address 3,
							 // assigning another processor with address 3 fails, while address 4
							 // passes.
							 if (processor.AddressOfProcessorInSystemZeroBased == pro.AddressOfProcessorInSystemZeroBased)
							 {
								 return false;
							 }
						 }
					 }
					 return true;
				 default:
					 throw new BelridorInvalidArgumentException((I18NStringKey)7763, target.ObjectType.ToString());
			 }
		 }
        protected override bool ValidateRule( IDomainObject target, Object propertyValue )
        {
            // The new value is compared directly with the zero-based addresses of the processors
            // assigned to the same system.
            UInt32 systemNumber = Convert.ToUInt32( propertyValue );
            switch (target.ObjectType)
            {
                case ObjectType.Processor:
                    Processor processor = (Processor)target;
                    // A processor not yet assigned to any processor system has nothing to clash
                    // with, so it passes.
                    if (processor.ProcessorSystemAssignedTo != null)
                    {
                        foreach (Processor pro in (processor.ProcessorSystemAssignedTo).GetAssignedProcessors())
                        {
                            if (!ReferenceEquals(pro, processor) && systemNumber == pro.AddressOfProcessorInSystemZeroBased)
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                    else
                    {
                        return true;
                    }
                default:
                    throw new BelridorInvalidArgumentException((I18NStringKey)7763, target.ObjectType.ToString());
            }
        }

    }

}
