/*
 * Carries the result of a processor connectivity check: the overall status, the processor system,
 * and which processors cannot reach which others.
 */
using Belridor.Gulliver.ModelViews;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class ProcessorInterConnectionResult
    {
        public ProcessorInterConnectionStatus ProcessorInterConnectionStatus { get; set; }
        /// <summary>
        /// Each tuple pairs one processor with the list of processors it cannot communicate with.
        /// </summary>
        public List<System.Tuple<ProcessorModelView, List<ProcessorModelView>>> ProcessorsToListOfProcNotAbleToCommunicate { get; set; }
        public ProcessorSystemModelView ProcessorSystemModelView { get; set; }
    }
}
