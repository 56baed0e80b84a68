/*
 * Written here from its one caller, the new-project wizard's options page, which asks whether a hotel integration
 * appliance is available and re-asks when the processor collection changes; inferred: a processor of that enclosure
 * type is assigned in one of the project's processor systems.
 */
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Project
    {
        /// <summary>
        /// True when a processor of the given enclosure type is assigned in any processor system of the project.
        /// </summary>
        public bool IsEnclosureTypeAvailable(EnclosureType enclosureType)
        {
            return AllProcessorSystems.Any(processorSystem => processorSystem.ObservableAssignedProcessors.Any(processor => processor.EnclosureType == enclosureType));
        }
    }
}
