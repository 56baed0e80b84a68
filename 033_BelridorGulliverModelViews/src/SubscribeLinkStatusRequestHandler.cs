/*
 * Keeps a long-lived subscription to one link's status on a processor and forwards each status
 * push to listeners. The constructor creates a LeapCommunicationManager tied to the given work
 * sequencer and hooks its ResponseReceived event before any request is sent. SubscribeToLinkStatus
 * then sends the subscription request for the link id, and later pushes of type SubscribeResponse
 * raise LinkStatusReceived. Dispose unhooks and disposes the manager, removes every
 * LinkStatusReceived subscriber and marks the instance as disposed.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public sealed class SubscribeLinkStatusRequestHandler : IDisposable
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private readonly ProcessorModelView processor;
        private readonly uint linkId;
        private LeapCommunicationManager? communicationManager;
        private bool isDisposed = false;

        /// <summary>
        /// Raised only for pushes whose body and LinkStatus are both non-null.
        /// </summary>
        public event EventHandler<LinkStatus>? LinkStatusReceived;

        public SubscribeLinkStatusRequestHandler(ProcessorModelView processor, uint linkId, IWorkSequencer workSequencer)
        {
            this.processor = processor;
            this.linkId = linkId;
            communicationManager = new LeapCommunicationManager(processor, true)
            {
                WorkSequencer = workSequencer
            };
            communicationManager.ResponseReceived += CommunicationManager_ResponseReceived;
        }

        /// <summary>
        /// This method will subscribe to shade limit set changes.
        /// </summary>
        public SubscribeLinkStatusCommandResponse? SubscribeToLinkStatus()
        {
            // Stays null if the handler was already disposed, since the manager is then null, or
            // if the send throws. The exception is logged, not rethrown.
            SubscribeLinkStatusCommandResponse? response = null;

            try
            {
                if (communicationManager is not null)
                {
                    response = communicationManager
                    .SendRequestAndGetBackResponse<SubscribeLinkStatusCommandResponse>(new SubscribeLinkStatusRequest(linkId));
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "class: SubscribeLinkStatusRequestHandler | Error while sending shade limit set subscription request for processor: {ProcessorPath} and link id {LinkId}", processor.FullPathWithoutRootArea, linkId);
            }
            return response;
        }

        private void CommunicationManager_ResponseReceived(LeapCommandResponse? response)
        {
            // Every SubscribeResponse is cast straight to SubscribeLinkStatusCommandResponse;
            // other response types are ignored.
            if (response != null && response.ResponseType == LeapResponseType.SubscribeResponse)
            {
                SubscribeLinkStatusCommandResponse statusResponse = (SubscribeLinkStatusCommandResponse)response;
                if (statusResponse.Body is not null && statusResponse.Body.LinkStatus is not null)
                {
                    LinkStatusReceived?.Invoke(this, statusResponse.Body.LinkStatus);
                }
            }
        }

        /// <summary>
        /// True only after DisposeInternal has run and cleared the manager.
        /// </summary>
        internal bool IsDisposed => isDisposed && communicationManager is null;

        #region IDisposable Support
        public void Dispose()
        {
            DisposeInternal();
            // Dispose already released everything, so the finalizer is not needed afterwards.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose the communication manager here
        /// </summary>
        private void DisposeInternal()
        {
            Log.LogInformation("Shade limit set mode - Disposing SubscribeLinkStatusRequestHandler");

            // A second call finds the manager already null and skips this block.
            if (communicationManager is not null)
            {
                communicationManager.ResponseReceived -= CommunicationManager_ResponseReceived;
                communicationManager.Dispose();
                communicationManager = null;
            }

            if (LinkStatusReceived != null)
            {
                // ToList copies the invocation list first, because each removal replaces the
                // event's delegate.
                foreach (Delegate subscriber in LinkStatusReceived.GetInvocationList().ToList())
                {
                    LinkStatusReceived -= subscriber as EventHandler<LinkStatus>;
                }
            }

            isDisposed = true;
        }

        /// <summary>
        /// Finalizer for communication manager
        /// </summary>
        ~SubscribeLinkStatusRequestHandler()
        {
            // Runs only when Dispose was never called, because Dispose suppresses finalization.
            DisposeInternal();
        }
        #endregion
    }
}
