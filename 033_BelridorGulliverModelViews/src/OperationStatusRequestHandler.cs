/*
 * Keeps one communication manager open to a processor for the handler's lifetime, subscribes to
 * operation status in either the original or the V2 request form, and passes broadcast updates on
 * through OperationStatusReceived. The constructor hooks the manager's response event, and the
 * subscribe and unsubscribe calls reuse that same connection. Dispose unhooks the event and
 * releases the connection, so unsubscribing has to come before Dispose.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;


namespace Belridor.Gulliver.ModelViews;

[BelridorLoggingAttribute]
public class OperationStatusRequestHandler : IDisposable
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    #region Events

    /// <summary>
    /// Raised with the status list from each reply whose type is EventBroadcast.
    /// </summary>
    public event EventHandler<List<OperationStatus>> OperationStatusReceived;

    #endregion

    #region Member Variables

    private readonly ProcessorModelView processor;
    /// <summary>
    /// Created once in the constructor with true as its second argument and shared by all calls
    /// until Dispose.
    /// </summary>
    private readonly LeapCommunicationManager communicationManager = null;

    #endregion

    #region Constructor
    public OperationStatusRequestHandler(ProcessorModelView processor)
    {
        this.processor = processor;
        communicationManager = new LeapCommunicationManager(processor, true);
        communicationManager.ResponseReceived += CommunicationManager_ResponseReceived;
    }

    #endregion

    #region public Methods

    /// <summary>
    /// Returns the direct reply to the subscription, or null if sending throws; later updates
    /// arrive through the event, not through this return value.
    /// </summary>
    public OperationStatusCommandResponse SubscribeForOperationStatus()
    {
        OperationStatusCommandResponse response = null;
        try
        {
            if (communicationManager != null)
            {
                response = communicationManager.SendRequestAndGetBackResponse<OperationStatusCommandResponse>(new SubscribeOperationStatusRequest());
            }
        }
        catch (Exception e)
        {
            Log.LogError(e, "class: " + nameof(OperationStatusRequestHandler) + " | Error while sending operation status subscription request for processor: {ProcessorPath}",
                         processor.FullPathWithoutRootArea);
        }

        return response;
    }

    /// <summary>
    /// SendRequest hands back no reply here, so true only means the request went out without an
    /// exception, not that the processor confirmed it.
    /// </summary>
    public bool UnsubscribeOperationStatus()
    {
        bool unsubscribed = false;
        try
        {
            if (communicationManager != null)
            {
                communicationManager.SendRequest(new UnsubscribeOperationStatusRequest());
                unsubscribed = true;
            }
        }
        catch (Exception e)
        {
            Log.LogError(e, "class: " + nameof(OperationStatusRequestHandler) + " | Error while sending operation status unsubscribe request for processor: {ProcessorPath}",
                         processor.FullPathWithoutRootArea);
        }

        return unsubscribed;
    }

    /// <summary>
    /// Same flow as SubscribeForOperationStatus but sends the V2 subscription request.
    /// </summary>
    public OperationStatusCommandResponse SubscribeForOperationStatusWithV2()
    {
        OperationStatusCommandResponse response = null;
        try
        {
            if (communicationManager != null)
            {
                response = communicationManager.SendRequestAndGetBackResponse<OperationStatusCommandResponse>(new SubscribeOperationStatusRequestWithV2());
            }
        }
        catch (Exception e)
        {
            Log.LogError(e, "class: " + nameof(OperationStatusRequestHandler) + " | Error while sending operation status subscription request for processor: {ProcessorPath}",
                         processor.FullPathWithoutRootArea);
        }
        return response;
    }

    public bool UnsubscribeOperationStatusWithV2()
    {
        bool unsubscribed = false;
        try
        {
            if (communicationManager != null)
            {
                communicationManager.SendRequest(new UnsubscribeOperationStatusRequestWithV2());
                unsubscribed = true;
            }
        }
        catch (Exception e)
        {
            Log.LogError(e, "class: " + nameof(OperationStatusRequestHandler) + " | Error while sending operation status unsubscribe request for processor: {ProcessorPath}",
                         processor.FullPathWithoutRootArea);
        }
        return unsubscribed;
    }

    #endregion

    #region private Methods

    private void CommunicationManager_ResponseReceived(LeapCommandResponse response)
    {
        // Only fetch the broadcast events from processors.
        if (response is not null && response.ResponseType == LeapResponseType.EventBroadcast)
        {
            // Broadcasts on this connection are expected to be operation status replies; the
            // direct cast throws for any other type.
            OperationStatusCommandResponse operationStatusResponse = (OperationStatusCommandResponse)response;
            // An empty status list is still passed on; only a missing body or list is dropped.
            if (operationStatusResponse.Body is not null && operationStatusResponse.Body.OperationStatuses is not null)
            {
                if (OperationStatusReceived != null)
                {
                    OperationStatusReceived(this, operationStatusResponse.Body.OperationStatuses);
                }
            }
        }
    }

    #endregion

    #region IDisposable

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the disposing path touches the manager, so the finalizer's call here does nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing && communicationManager != null)
        {
            communicationManager.ResponseReceived -= CommunicationManager_ResponseReceived;
            communicationManager.Dispose();
        }
    }

    ~OperationStatusRequestHandler()
    {
        Dispose(false);
    }

    #endregion
}
