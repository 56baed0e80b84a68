/*
 * LEAPCommunicationHelpers: absent from the first commit; written from its one caller
 * (ActivateProcessorsRightViewModel.EstablishProcessorConnection, which starts it on the thread pool
 * for each processor with one shared cancellation token). Inferred from its name and that caller:
 * it asks the processor for its communication client (ProcessorModelView, as an IClientManager,
 * hands out and caches one) until a client reports itself connected or the token is cancelled,
 * dropping a client that did not connect and waiting between tries. The pause is not the product's.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi
{
    public static class LEAPCommunicationHelpers
    {
        /// <summary>Pause between two connection attempts.</summary>
        public static readonly TimeSpan RetryDelay = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Returns true once the processor's communication client is connected, false when the
        /// token is cancelled first.
        /// </summary>
        public static async Task<bool> EstablishConnectionWithCustomRetry(ProcessorModelView processor, CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                if (processor.GetCommunicationClient()?.IsConnected == true)
                {
                    return true;
                }
                processor.RemoveCommunicationClient();
                try
                {
                    await Task.Delay(RetryDelay, cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
            }
            return false;
        }
    }
}
