/*
 * Keeps one long-lived LeapCommunicationManager per processor to subscribe to and unsubscribe from
 * load controller status, and turns the manager's pushed responses and reconnect notices into two
 * events for listeners. The constructor creates the manager and hooks both handlers, so status can
 * arrive at any time after a subscription until Dispose. Requests never throw: a send failure is
 * logged and the method returns null. Dispose detaches the response handler, disposes and drops
 * the manager and clears both event lists, so later requests return null.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ModelViews.Utilities.LeapCommunication.RequestHandlers.SwitchLegIdentify;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.LeapRequests;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This class act as an intermediator between sender and callers
    /// Based on the request type, the LAP request will be formed and using the
    /// appropriate processor manager, the commands will be sent
    /// </summary>
    [BelridorLogging]
    public class LoadControllerStatusManager : IDisposable
    {
        #region Fields

        /// <summary>
        /// Instance of the processor that this LoadControllerStatusManager is associated with
        /// </summary>
        private readonly ProcessorModelView processor;

        /// <summary>
        /// LeapCommunicationManager that used to communicate with the processor
        /// </summary>
        private LeapCommunicationManager? communicationManager;

        /// <summary>
        /// Flag to check whether all resources are disposed
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Time out for the process action request
        /// </summary>
        private const int commandTimeOut = 5000;

        #endregion Fields

        /// <summary>
        /// New instance of LoadControllerStatusManager
        /// </summary>
        /// <param name="processor">Instance of the processor class</param>
        public LoadControllerStatusManager(ProcessorModelView processor)
        {
            this.processor = processor;
            // Unlike the per-call managers in the other handlers, this one is kept in a field and
            // shared by every request until Dispose; the extra true argument is passed only here.
            communicationManager = new LeapCommunicationManager(processor, true);
            // The handlers are attached before any request is sent, so status pushed in reply to
            // the first subscription is not missed.
            communicationManager.ResponseReceived += CommunicationManager_ResponseReceived;
            communicationManager.ProcessorReconnectEvent += CommunicationManager_ProcessorReconnectEvent;
        }
        /// <summary>
        /// Read request for the load controller status
        /// </summary>
        /// <param name="loadControllerId">load controller ID</param>
        /// <returns>SubscribeLoadControllerStatusCommandResponse</returns>
        public SubscribeLoadControllerStatusCommandResponse? ReadLoadControllerStatus(uint loadControllerId)
        {
            SubscribeLoadControllerStatusCommandResponse? response = null;
            try
            {
                // After Dispose the field is null, so the null-forgiving call throws
                // NullReferenceException, which the catch below logs and turns into a null result.
                // Only this request passes the 5000 ms commandTimeOut; unsubscribe uses the
                // manager's default.
                response = communicationManager!.SendRequestAndGetBackResponse<SubscribeLoadControllerStatusCommandResponse>(new SubscribeLoadControllerStatusRequest(loadControllerId), commandTimeOut);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "class: LoadControllerStatusManager | Error while sending Read Load Controller status subscription request for processor : {ProcessorId} and loadcontroller id : {LoadControllerId}", processor.Id, loadControllerId);
            }
            return response;
        }

        /// <summary>
        /// Get the processor with which this manager instsance is associated
        /// </summary>
        /// <returns>processor instance</returns>
        public ProcessorModelView GetProcessor()
        {
            return processor;
        }

        /// <summary>
        /// Method that removes the status subscription of the load controller
        /// with the processor.
        /// </summary>
        /// <param name="loadControllerId">Load controller to be unsubscribed</param>
        public LeapCommandResponse? UnsubscribeLoadControllerStatus(uint loadControllerId)
        {
            LeapCommandResponse? response = null;
            try
            {
                // After Dispose the manager is null, so the request is skipped and null is
                // returned without any log entry.
                if (communicationManager is not null)
                {
                    response = communicationManager.SendRequestAndGetBackResponse<LeapCommandResponse>(new UnsubscribeLoadControllerStatusRequest(loadControllerId));
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "class: LoadControllerStatusManager | Error while sending load controller status unsubscribe request for processor : {ProcessorId} and loadcontroller id : {LoadControllerId}", processor.Id, loadControllerId);
            }
            return response;
        }

        /// <summary>
        /// Called when Load Controller Status Received
        /// </summary>
        /// <param name="response">Response received</param>
        private void CommunicationManager_ResponseReceived(LeapCommandResponse response)
        {
            Log.LogInformation("LoadControllerStatusManager: read response recieved {Response}", response);
            // Other response types arriving on the shared manager are only logged; just a status
            // response with a body raises LoadControllerStatusReceieved.
            if (response is ReadLoadControllerStatusCommandResponse loadControllerStatus && loadControllerStatus.Body is not null)
            {
                // The id is the third part of the href split on '/': for "/x/12" the parts are "",
                // "x" and "12", giving 12. An href with fewer than three parts, or a non-numeric
                // third part, makes this line throw.
                LoadControllerStatusReceieved?.Invoke(new LoadControllerStatus { LoadControllerId = Convert.ToUInt32(loadControllerStatus.Body.LoadControllerStatus.Href.Split('/')[2]), ErrorCode = loadControllerStatus.Body.LoadControllerStatus.ErrorStatus.ErrorCode });
            }
        }

        /// <summary>
        /// Called when processor restart event occured during subscription. 
        /// The load controller status needs to read again and checked if the status change due to restart
        /// </summary>
        /// <param name="request">request send to reconnect the processor</param>
        private void CommunicationManager_ProcessorReconnectEvent(LeapCommandRequest request)
        {
            // Only reconnects caused by a status subscription or a ping are forwarded, so
            // listeners can re-read statuses that a processor restart may have changed; every
            // other request is dropped.
            if (request is SubscribeLoadControllerStatusRequest || request is PingCommandRequest)
            {
                ProcessorReconnectEventReceieved?.Invoke(request);
            }
        }

        #region Properties

        /// <summary>
        /// Flag to check whether all resources are disposed
        /// </summary>
        internal bool IsDisposed
        {
            get
            {
                // True only after Dispose(true) has run; Dispose(false) sets the flag but keeps
                // the manager, so this stays false.
                return isDisposed && communicationManager is null;
            }
        }

        #endregion Properties

        #region Event hanlder

        /// <summary>
        /// Notify the Load controller status received
        /// </summary>
        public event Action<LoadControllerStatus>? LoadControllerStatusReceieved;

        /// <summary>
        /// Notify the processor reconnection required to other involved components 
        /// </summary>
        public event Action<LeapCommandRequest>? ProcessorReconnectEventReceieved;

        #region Log ILogger instance

        /// <summary>
        /// Gets the ILogger instance
        /// </summary>
        private static ILogger<LoadControllerStatusManager> Log => BelridorLogging<LoadControllerStatusManager>.Log;

        #endregion Log ILogger instance

        #region Dispose

        /// <summary>
        /// Dispose the objects
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Release the resources
        /// </summary>
        /// <param name="disposing">Flag to check whether it is disposing call</param>
        protected void Dispose(bool disposing)
        {
            // Only the first call has effect, because the flag is set at the end whatever the
            // value of disposing.
            if (!isDisposed)
            {
                if (disposing)
                {
                    if (communicationManager is not null)
                    {
                        communicationManager.ResponseReceived -= CommunicationManager_ResponseReceived;
                        communicationManager.Dispose();
                        communicationManager = null;
                    }
                    // Clearing the events releases subscribers so this object no longer holds
                    // references to them.
                    LoadControllerStatusReceieved = null;
                    ProcessorReconnectEventReceieved = null;
                }
                isDisposed = true;
            }
        }

        #endregion Dispose

        #endregion Event hanlder
    }
}
