/*
 * Holds three processor lists, each created empty in the constructor and emptied together by
 * Reset, plus a constant response time.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.NetworkFormatter
{
    /// <summary>
    /// Validator for Internal ping. 
    /// </summary>
    class ProcessorOSVersionChecker
    {
        private const uint timeForProcessorToRespond = 30000;
        private List<Processor> processorsWithNoResponse;
        private List<Processor> processorsWithIncompatibleOS;
        private List<Processor> processorsWithNoOsInformation;
        public ProcessorOSVersionChecker()
        {
            // Creating all three lists here lets Reset call Clear without null checks.
            this.processorsWithNoResponse = new List<Processor>();
            this.processorsWithIncompatibleOS = new List<Processor>();
            this.processorsWithNoOsInformation = new List<Processor>();
        }

        /// <summary>
        /// Reset all the errors
        /// </summary>
        private void Reset()
        {
            // All three lists are cleared together, so no entries from an earlier run remain in
            // any of them.
            this.processorsWithNoResponse.Clear();
            this.processorsWithIncompatibleOS.Clear();
            this.processorsWithNoOsInformation.Clear();
        }
    }
}
