/*
 * Deactivates an activated processor by logging the request and delegating to the model view's
 * UnclaimProcessor, returning that call's task directly.
 */
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ModelViews;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    [BelridorLogging]
    public class ProcessorDeactivationStep : IProcessorDeactivationStep
    {
        public bool CanExecute(ProcessorModelView processor)
        {
            return processor.IsActivated;
        }

        public Task<ProcessorStatus> Execute(ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource)
        {
            Log.LogInformation("Processor unclamming started for processor id {ProcessorId}", processorModelView.Id);
            // No wrapping or continuation is added, so the returned task's result, cancellation
            // and any fault come straight from UnclaimProcessor.
            return processorModelView.UnclaimProcessor(cancellationTokenSource);
        }

        public void Dispose() { }

        private static ILogger<ProcessorDeactivationStep> Log => BelridorLogging<ProcessorDeactivationStep>.Log;
    }
}
