/*
 * A pre-validation rule that compares a proposed processor serial number with those of all other
 * processors assigned in the processor systems of the first domain. ValidateRule receives the
 * target and the proposed value before it is stored, and returns false on a clash. Zero is exempt,
 * so any number of processors may leave the serial unset.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This Business Rules checkes for Serial Number uniqueness in the system.
    /// This Business Rule is invoked to check Serial Number uniqueness of the processors.
    /// </summary>
    internal class SerialNumberUniqueForAllProcessors : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Parameterized constructor of the class.
        /// </summary>
        /// <param name="domainObjectType">type of DomainObject on which the validation must be peformed.</param>
        /// <param name="propertyName">Property/Field which is being validated.</param>
        /// <param name="errorMessageStringKey">I18N key of the user-facing message.</param>
        private SerialNumberUniqueForAllProcessors(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            :base(domainObjectType,propertyName, errorMessageStringKey)
        {}

        /// <summary>
        /// Creates an instance of the SerialNumberUniqueForAllProcessors
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object</param>
        /// <param name="propertyName">Name of the property being validated.</param>
        /// <param name="errorMessageStringKey">I18N key of the user-facing message to be configured in Error messages.xml</param>
        /// <returns>An instance of the SerialNumberUniqueForAllProcessors implementation.</returns>
        public static SerialNumberUniqueForAllProcessors Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // The constructor is private, so this factory is the only way to build the rule.
            return new SerialNumberUniqueForAllProcessors(domainObjectType, propertyName, errorMessageStringKey);
        }

        
        /// <summary>
        /// Validates the rule about Serial Number of the pimecontroller or lipController
        /// Entire project is scanned to check if the SerialNumber is unisue
        /// </summary>
        /// <param name="target">target is Processor</param>
        /// <param name="propertyValue">propertyValue is SerialNumber</param>
        /// <returns>True if Serial Number is unique else false</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // If the target is not a Processor this is null, the skip below never matches, and
            // every assigned processor is compared.
            Processor processor = target as Processor;
            // The value is unboxed straight to uint, so a boxed value of any other type throws
            // InvalidCastException.
            uint serialNumber = (uint)propertyValue;
            // Zero stands for an unset serial and is always accepted.
            if (serialNumber == 0)
            {
                return true;
            }
            // Only processor systems directly under domain index 0 are searched. For example, with
            // processors A=100 and B=200, setting A to 200 hits B and returns false. Setting A to
            // 100 skips A itself and returns true.
            foreach (ProcessorSystem processorSystem in Project.Fetch().GetDomains()[0].GetChildProcessorSystems())
            {
                foreach (Processor assignedProcessor in processorSystem.GetAssignedProcessors())
                {
                    //Skip The validation of processor, which is being assigned
                    if (processor == assignedProcessor)
                    {
                        continue;
                    }
                    if (assignedProcessor.SerialNumber == serialNumber)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
