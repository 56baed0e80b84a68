/*
 * Keeps a processor-system number within 1 to 1000 inclusive. The property path converts the
 * proposed value of a processor or processor-system property with Convert.ToUInt32, and throws
 * BelridorInvalidArgumentException for any other object type. The command path reads
 * AddressOfSystemInDomainOneBased from an AddNewProcessorSystemCommand. Create has one overload
 * for each path.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ProcessorSystemAddressRangeChecking : PreValidationBusinessRuleBase
    {
        private ProcessorSystemAddressRangeChecking(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// The base constructor takes the command type first, so the arguments are passed on in
        /// swapped order.
        /// </summary>
        private ProcessorSystemAddressRangeChecking(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
           : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }
        public static ProcessorSystemAddressRangeChecking Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ProcessorSystemAddressRangeChecking(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static ProcessorSystemAddressRangeChecking Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new ProcessorSystemAddressRangeChecking(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, Object propertyValue)
        {
            // Convert.ToUInt32 throws OverflowException for negative values. It converts null to
            // 0, which then fails the lower bound.
            UInt32 addressSystem = Convert.ToUInt32(propertyValue);
            switch (target.ObjectType)
            {
                case ObjectType.Processor:
                case ObjectType.ProcessorSystem:
                    // Example: 0 and 1001 fail, while 1 and 1000 pass.
                    if (addressSystem < 1 || addressSystem > 1000)
                    {
                        return false;
                    }
                    return true;
                default:
                    throw new BelridorInvalidArgumentException((I18NStringKey)7763, target.ObjectType.ToString());
            }
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Any command other than AddNewProcessorSystemCommand makes ps null and passes.
            AddNewProcessorSystemCommand ps = command as AddNewProcessorSystemCommand;
            if (ps != null)
            {
                UInt32 addressSystem = ps.AddressOfSystemInDomainOneBased;
                if (addressSystem < 1 || addressSystem > 1000)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
