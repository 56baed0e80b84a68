/*
 * Pre-validation rule that limits how many processors an enclosure may take when a component is
 * added. ValidateRule lets every command except AddNewComponentCommand pass, and hands additions
 * to VerifyIfProcessorCanBeAdded. That method acts only when the enclosure has EnclosureInfo and
 * the added model has ProcessorInfo, then decides by enclosure type, counting placed processors
 * for the 18-bay type and reading the enclosure's IsProcessor flag for the two-bay types.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using GulliverCoreInfra = Belridor.Gulliver.CoreInfrastructure;

using System;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CoreInfrastructure;
using System.Windows.Controls;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// An 18 bay enclosure can hold up to two processors whereas
    /// the smaller supported enclosures can hold only one processor
    /// </summary>
    class MaximumNumberOfProcessorInEnclosure : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Constructor method for MaximumNumberOfProcessorInEnclosure class
        /// </summary>        
        private MaximumNumberOfProcessorInEnclosure(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }
        /// <summary>
        /// Creates a new instance of MaximumNumberOfProcessorInEnclosure
        /// </summary>
        /// <returns></returns>
        public static MaximumNumberOfProcessorInEnclosure Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaximumNumberOfProcessorInEnclosure(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// This method is used to validate the maximum number of processor component 
        /// placed in an given enclosure.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Any other command type, including property updates, is not checked by this rule.
            var addCommand = command as AddNewComponentCommand;
            if (addCommand != null)
            {
                Enclosure enclosure = target as Enclosure;
                return VerifyIfProcessorCanBeAdded(addCommand, enclosure);
            }
            return true;
        }

        /// <summary>
        /// This method will check if Processor can be added in existing enclosure.
        /// </summary>
        /// <param name="addComponentCommand"></param>
        /// <param name="targetEnclosure"></param>
        /// <returns></returns>
        private static bool VerifyIfProcessorCanBeAdded(AddNewComponentCommand addComponentCommand, Enclosure targetEnclosure)
        {
            // Models without ProcessorInfo are not processors, and an enclosure without
            // EnclosureInfo has no known type, so both cases pass.
            if ((targetEnclosure.ModelInfo.EnclosureInfo != null) && (addComponentCommand.ModelInfo.ProcessorInfo != null))
            {
                var enclosureType = targetEnclosure.ModelInfo.EnclosureInfo.EnclosureType;
                switch (enclosureType)
                {
                    // 2 Bay panel can accept only one processor
                    case (EnclosureType.MultiCompartment_2):
                    case (EnclosureType.Interface_Module_2):
                        // The two-bay types leave the switch here and are decided by the
                        // IsProcessor check after it.
                        break;

                    // 18 Bay panel can accept up to two processors
                    case (EnclosureType.MultiCompartment_18):
                        // Counts processors already placed: with one present, 1 < 2 accepts a
                        // second; with two present, the addition is refused.
                        if (targetEnclosure.ObservableProcessors.Count < 2)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }

                    default:
                        // Enclosure types not listed impose no processor limit in this rule.
                        return true;
                }

                // Reached only for MultiCompartment_2 and Interface_Module_2. The addition is
                // refused when the enclosure's IsProcessor flag is set, and allowed otherwise.
                if(targetEnclosure.IsProcessor)
                {
                    return false;
                }
            }
            return true;
        }

    }
}
