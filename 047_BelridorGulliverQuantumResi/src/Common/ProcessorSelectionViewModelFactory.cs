/*
 * Hands out processor-selection view models through its one shared instance. The private
 * constructor keeps other code from creating factories.
 */
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class ProcessorSelectionViewModelFactory : Singleton<ProcessorSelectionViewModelFactory>
    {
        private ProcessorSelectionViewModelFactory()
        {
        }

        public IProcessorSelectionViewModel GetProcessorSelectionViewModel()
        {
            // Returns a new ProcessorSelectionChangeViewModel on every call.
            return new ProcessorSelectionChangeViewModel();
        }
    }
}
