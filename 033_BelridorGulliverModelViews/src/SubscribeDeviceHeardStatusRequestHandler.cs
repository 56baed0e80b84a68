/*
 * Keeps a long-lived LEAP connection to one processor open for unassociated-device (device heard)
 * events and re-raises them as DeviceHeardResponse objects. The constructor creates the manager
 * and hooks its ResponseReceived event, but events are only expected once SubscribeDeviceHeard has
 * sent the subscribe request. A reconnect attempt that fails on a ping raises ProcReconnectEvent
 * so the owner can subscribe again. Dispose unhooks both manager events, disposes the manager and
 * drops every DeviceHeardReceived subscriber. After that, SubscribeDeviceHeard returns null
 * without sending.
 */
using System;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using Belridor.Services.Core.LAPFramework.Enums;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Leap request handler to receive the device heard events
/// </summary>
[BelridorLogging]
public class SubscribeDeviceHeardStatusRequestHandler : ISubscribeDeviceHeardStatusRequestHandler, IDisposable
{
    private readonly ProcessorModelView processor;
    private LeapCommunicationManager? communicationManager;
    private bool isDisposed;
    private static ILogger<SubscribeDeviceHeardStatusRequestHandler> Log
    {
        get { return BelridorLogging<SubscribeDeviceHeardStatusRequestHandler>.Log; }
    }

    /// <summary>
    /// Event raised to notify the SRS to create/update DeviceHeard data form messages received
    /// </summary>
    public event Action<DeviceHeardResponse>? DeviceHeardReceived;

    /// <summary>
    /// Event raised to intimate the SRS about the processor reconnection to subscribe for device heard.
    /// </summary>
    public event Action? ProcReconnectEvent;

    /// <summary>
    /// Initializes a new instance of the <see cref="SubscribeDeviceHeardStatusRequestHandler"/> class.
    /// </summary>
    /// <param name="processor">The Processor model view.</param>
    public SubscribeDeviceHeardStatusRequestHandler(ProcessorModelView processor)
    {
        this.processor = processor;
        // This manager lives until Dispose, unlike the per-call managers in the other handlers.
        communicationManager = new LeapCommunicationManager(processor, true);
        communicationManager.ResponseReceived += CommunicationManager_ResponseReceived;
    }

    /// <summary>
    /// Sends the device heard subscribe request.
    /// </summary>
    /// <returns>
    /// The response when the subscription succeeded; otherwise null.
    /// </returns>
    public DeviceHeardResponse? SubscribeDeviceHeard()
    {
        DeviceHeardResponse? response = null;
        try
        {
            if (communicationManager != null)
            {
                // Removing before adding keeps exactly one reconnect handler attached, however
                // often subscription is repeated.
                communicationManager.ProcessorReconnectEvent -= OnProcessorReconnection;
                communicationManager.ProcessorReconnectEvent += OnProcessorReconnection;

                response = communicationManager.SendRequestAndGetBackResponse<DeviceHeardResponse>(new SubscribeDeviceHeardCommandRequest());
                // Only a NoContent status counts as subscribed; any other status returns null. Any
                // exception thrown in the try block is logged and also ends in null.
                response = response.Header.StatusCode.Equals(ProcessorResponseStatusCode.NoContent) ? response : null;
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Error while sending device heard subscription request for processor: {ProcessorPath}", processor.FullPathWithoutRootArea);
        }
        return response;
    }

    /// <summary>
    /// Handles the ResponseReceived event of the CommunicationManager control.
    /// </summary>
    /// <param name="response">The response.</param>
    private void CommunicationManager_ResponseReceived(LeapCommandResponse? response)
    {
        // Only unassociated-device events with a 200 OK status are converted and forwarded; all
        // other traffic on this connection is ignored.
        if (response != null && response.ResponseType == LeapResponseType.UnassociatedDeviceEvent && response.Header.StatusCode == "200 OK")
        {
            var deviceHeard = response.To<DeviceHeardResponse>();
            DeviceHeardReceived?.Invoke(deviceHeard);
        }
    }

    private void OnProcessorReconnection(LeapCommandRequest request)
    {
        Log.LogInformation("OnProcessorReconnection | Processor connection failure occurred. Attempting to reconnect. Request Url: {RequestUrl}", request.Header.Url);
        // Every reconnect attempt is logged, but the owner is notified only when the failing
        // request was a ping.
        if (request is PingCommandRequest)
        {
            Log.LogInformation("OnProcessorReconnection | ProcReconnectEvent is raised for processor ID ({ProcessorId})", processor.Id);
            ProcReconnectEvent?.Invoke();
        }
    }

    /// <summary>
    /// Determines whether this instance is disposed.
    /// </summary>
    internal bool IsDisposed => isDisposed && communicationManager == null;

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool isDisposing)
    {
        // Repeat calls return here, so a second Dispose does nothing.
        if (isDisposed)
        {
            return;
        }
        Log.LogInformation("Disposing {HandlerName}", nameof(SubscribeDeviceHeardStatusRequestHandler));
        if (communicationManager != null)
        {
            communicationManager.ResponseReceived -= CommunicationManager_ResponseReceived;
            communicationManager.ProcessorReconnectEvent -= OnProcessorReconnection;
            communicationManager.Dispose();
            communicationManager = null;
        }
        if (DeviceHeardReceived != null && DeviceHeardReceived.GetInvocationList() != null)
        {
            // The invocation list is copied and each handler is removed in turn, leaving the event
            // empty so this handler keeps no references to its subscribers.
            foreach (var subscriber in DeviceHeardReceived.GetInvocationList().ToList())
            {
                DeviceHeardReceived -= subscriber as Action<DeviceHeardResponse>;
            }
        }
        isDisposed = true;
    }
}
