/*
 * Claims a discovered processor as an activation step. The step runs only when communication mode
 * is online. Outside test mode it needs DiscoveredProcessor set before Execute, and it refuses to
 * claim when this machine reports no MAC address. Dispose only clears the processor reference.
 */
using Belridor.Gulliver.HardwareInformation;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.ModelViews;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.QuantumResi.Activate
{
    [BelridorLogging]
    public partial class ProcessorActivationStep : IProcessorActivationStep
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Discovered processor
        /// </summary>
        public DiscoveredProcessorModelView DiscoveredProcessor { get; set; }

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <param name="processor">The processor.</param>
        /// <returns>
        /// True when the communication mode is online.
        /// </returns>
        public bool CanExecute(ProcessorModelView processor)
        {
            // The processor argument is not consulted; the gate depends only on global
            // configuration.
            return GulliverConfiguration.Instance.IsCommunicationModeOnline;
        }

        /// <summary>
        /// Executes activation step.
        /// </summary>
        /// <param name="processorModelView">The processor.</param>
        public Task<ProcessorStatus> Execute(ProcessorModelView processorModelView, System.Threading.CancellationTokenSource cancellationTokenSource)
        {
            Log.LogInformation("Processor claiming started for processor id {ProcessorId}", processorModelView.Id);
            // In test mode, a null DiscoveredProcessor is allowed through to the claim.
            if (!UtilityFunctions.IsInTestMode && DiscoveredProcessor is null)
            {
                throw new System.NotSupportedException("Please set discoveredProcessor before claiming processor");
            }

            // An empty or whitespace MAC address cancels the caller's token source and returns
            // ConfigurationFileReadError as an already completed task, without throwing.
            if (string.IsNullOrWhiteSpace(NetworkAdapterConfigurationInfoProvider.GetMACAddress()))
            {
                Log.LogInformation("Processor claiming aborted for processor id {ProcessorId}. MAC Address cannot be null or empty", processorModelView.Id);
                cancellationTokenSource.Cancel();
                return Task.FromResult(ProcessorStatus.ConfigurationFileReadError);
            }
            // The claim and its resulting status come from ProcessorModelView.ClaimProcessor,
            // using the same token source.
            return processorModelView.ClaimProcessor(DiscoveredProcessor, cancellationTokenSource);
        }

        /// <summary>
        /// Dispose all instances
        /// </summary>
        public void Dispose()
        {
            DiscoveredProcessor = null;
        }
    }
}
