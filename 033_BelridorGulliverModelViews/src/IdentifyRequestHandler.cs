/*
 * Starts and stops the identify action on a device through a processor, either by URL alone or by
 * URL plus serial number and link id. Stop requests are sent synchronously and their reply is
 * returned. A start request is sent on a background task that listens to the communication
 * manager's replies and reports progress through DeviceStartIdentifyResponseRecieved. Replies are
 * matched to this handler by clientTag: 202 Accepted reports the start, and 204 NoContent, any
 * other status or the wait running out ends it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews.Utilities.LeapCommunication.RequestHandlers;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

[BelridorLoggingAttribute]
public class IdentifyRequestHandler
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// Duration text for the URL-only form, paired with the 60 * 1000 = 60,000 ms wait for the
    /// start reply sequence.
    /// </summary>
    private const string AddressedDeviceIdentificationTimeout = "00:01:00.00";
    private const int AddressedDeviceStartIdentifyResponseWaitTimeout = 60 * 1000;
    /// <summary>
    /// Duration text for the serial-number-and-link form, paired with the 10 * 60 * 1000 = 600,000
    /// ms wait; stop requests reuse the text of their start counterpart.
    /// </summary>
    private const string UnaddressedDeviceIdentificationTimeout = "00:10:00.00";
    private const int UnaddressedDeviceStartIdentifyResponseWaitTimeout = 10 * 60 * 1000;
    /// <summary>
    /// Set by Response_Recieved on 204 NoContent or a failure status so the background start task
    /// stops waiting; created unsignalled and shared by every start call on this instance.
    /// </summary>
    private readonly ManualResetEvent responseWaitHandle = new ManualResetEvent(false);

    /// <summary>
    /// A fresh GUID per instance, replaced by the start request's header tag when a start is sent,
    /// and compared against every incoming reply header.
    /// </summary>
    public string clientTag = Guid.NewGuid().ToString();

    #region Events
    /// <summary>
    /// Raised with true on acceptance, false on 204 NoContent, and a localized error text on any
    /// other status or on timeout; it can fire on a thread-pool thread.
    /// </summary>
    public event EventHandler<IdentifyResponseRecievedEventArgs> DeviceStartIdentifyResponseRecieved;
    #endregion

    public IdentifyRequestResponse StartIdentifyCommand(ProcessorModelView processor, string url)
    {
        StartIdentifyRequest request = new StartIdentifyRequest(url, null, AddressedDeviceIdentificationTimeout, clientTag);
        return SendStartIdentifyCommand<IdentifyRequestResponse>(processor, request, AddressedDeviceStartIdentifyResponseWaitTimeout);
    }

    public IdentifyRequestResponse StartIdentifyCommand(ProcessorModelView processor, string url, uint serialNumber, uint linkId)
    {
        // A non-null serial number plus link id selects this form, which uses the Unaddressed
        // duration and the 600,000 ms wait.
        StartIdentifyRequest request = new StartIdentifyRequest(url, serialNumber, UnaddressedDeviceIdentificationTimeout, linkId, clientTag);
        return SendStartIdentifyCommand<IdentifyRequestResponse>(processor, request, UnaddressedDeviceStartIdentifyResponseWaitTimeout);
    }

    public IdentifyRequestResponse StopIdentifyCommand(ProcessorModelView processor, string url)
    {
        // Stop carries no client tag and never raises the event; its direct reply is returned, or
        // null on an exception.
        StopIdentifyRequest request = new StopIdentifyRequest(url, null, AddressedDeviceIdentificationTimeout);
        return SendCommand<IdentifyRequestResponse>(processor, request);
    }

    public IdentifyRequestResponse StopIdentifyCommand(ProcessorModelView processor, string url, uint serialNumber, uint linkId)
    {
        StopIdentifyRequest request = new StopIdentifyRequest(url, serialNumber, UnaddressedDeviceIdentificationTimeout, linkId);
        return SendCommand<IdentifyRequestResponse>(processor, request);
    }

    /// <summary>
    /// Opens a communication manager for this call only and disposes it afterwards. Null, invalid
    /// and throwing cases are only logged, so the caller gets null after an exception and must
    /// check IsValid on anything else.
    /// </summary>
    private T SendCommand<T>(ProcessorModelView processor, IdentifyLeapCommandRequestBase request) where T : LeapCommandResponse
    {
        T response = null;
        try
        {
            using LeapCommunicationManager communicationManager = new LeapCommunicationManager(processor);
            response = communicationManager.SendRequestAndGetBackResponse<T>(request);
            if (response == null)
                Log.LogInformation("Reponse for command {CommandName} is null", request.GetName());
            else if (response.IsValid())
                Log.LogInformation("{CommandName} is sent successfully for Processor: {IPAddress}", request.GetName(), processor.IPAddress);
            else
                Log.LogInformation("{CommandName} failed on Processor: {IPAddress}", request.GetName(), processor.IPAddress);
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "class: " + nameof(IdentifyRequestHandler) + " | Error while sending {RequestName} command for processor: {ProcessorPath}",
                request.GetName(), processor.FullPathWithoutRootArea);
        }

        return response;
    }

    /// <summary>
    /// Queues the work on a background task and returns without waiting for it; outcomes arrive
    /// through the event. A null processor sends nothing and only logs.
    /// </summary>
    private T SendStartIdentifyCommand<T>(ProcessorModelView processor, IdentifyLeapCommandRequestBase request, int timeOut) where T : LeapCommandResponse
    {
        T response = null;
        if (processor is not null)
        {
            Task.Run(() =>
            {
                using LeapCommunicationManager communicationManager = new LeapCommunicationManager(processor);
                try
                {
                    // Hooked before sending so replies raised through ResponseReceived while the
                    // request is in flight reach Response_Recieved.
                    communicationManager.ResponseReceived += Response_Recieved;
                    clientTag = request.Header.ClientTag;
                    responseWaitHandle.Reset();
                    response = communicationManager.SendRequestAndGetBackResponse<T>(request);
                    // The direct reply counts as acceptance only with 202 Accepted and the
                    // matching tag, the same test Response_Recieved applies.
                    if (response == null)
                        Log.LogInformation("Reponse for command {CommandName} is null", request.GetName());
                    else if (response.Header.StatusCode == "202 Accepted" && response.Header.ClientTag != null && response.Header.ClientTag.Equals(clientTag))
                    {
                        Log.LogInformation($"{nameof(IdentifyRequestHandler)} | {nameof(SendStartIdentifyCommand)} - Invoking Delegate for 1st response");
                        DeviceStartIdentifyResponseRecieved?.Invoke(this, new IdentifyResponseRecievedEventArgs(true));
                    }
                    // Blocks the background task until the handle is set or the wait expires; the
                    // URL-only form gives up after 60,000 ms and reports the error text.
                    if (!responseWaitHandle.WaitOne(timeOut))
                    {
                        Log.LogInformation($"{nameof(IdentifyRequestHandler)} | {nameof(SendStartIdentifyCommand)} - Invoking Delegate for 2nd response");
                        DeviceStartIdentifyResponseRecieved?.Invoke(this, new IdentifyResponseRecievedEventArgs(VisualIdManager.GetManager().GetString(I18NStringKey.Error)));
                        communicationManager.ResponseReceived -= Response_Recieved;
                        Log.LogInformation("TimeOut happened for {CommandName} for Processor: {IPAddress}", request.GetName(), processor.IPAddress);
                    }
                    else
                    {
                        communicationManager.ResponseReceived -= Response_Recieved;
                        Log.LogInformation("{CommandName} is sent successfully for Processor: {IPAddress}", request.GetName(), processor.IPAddress);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "class: " + nameof(IdentifyRequestHandler) + " | Error while sending {RequestName} command for processor: {ProcessorPath}",
                        request.GetName(), processor.FullPathWithoutRootArea);
                }
                finally
                {
                    // Unhooking again here also covers the exception path.
                    Log.LogInformation("Unhooking Response received event");
                    communicationManager.ResponseReceived -= Response_Recieved;
                }
            });
        }
        else
            Log.LogInformation("Command {CommandName} is not sent as controlling processor is null", request.GetName());
        return response;
    }

    /// <summary>
    /// Replies without the matching tag are logged and ignored. A 202 Accepted only reports
    /// progress and leaves the wait running; 204 NoContent and every other status both end it.
    /// </summary>
    private void Response_Recieved(LeapCommandResponse response)
    {
        if (response != null && response.Header != null && response.Header.ClientTag != null && response.Header.ClientTag.Equals(clientTag))
        {
            if (response.Header.StatusCode == "202 Accepted")
            {
                Log.LogInformation($"{nameof(IdentifyRequestHandler)} | {nameof(Response_Recieved)} - Invoking Delegate for 1st response");
                DeviceStartIdentifyResponseRecieved?.Invoke(this, new IdentifyResponseRecievedEventArgs(true));
            }
            else if (response.Header.StatusCode == "204 NoContent")
            {
                Log.LogInformation($"{nameof(IdentifyRequestHandler)} | {nameof(Response_Recieved)} - Invoking Delegate for 2nd response");
                DeviceStartIdentifyResponseRecieved?.Invoke(this, new IdentifyResponseRecievedEventArgs(false));
                responseWaitHandle.Set();
            }
            else
            {
                Log.LogInformation(nameof(Response_Recieved) + " | StartIdentifyCommandResponse failed on Processor for response Header url {HeaderUrl} and Client {ClientTag}", response.Header?.Url, clientTag);
                DeviceStartIdentifyResponseRecieved?.Invoke(this, new IdentifyResponseRecievedEventArgs(VisualIdManager.GetManager().GetString(I18NStringKey.Error)));
                responseWaitHandle.Set();
            }
        }
        else
            Log.LogInformation(nameof(Response_Recieved) + " | StartIdentifyCommandResponse Ignore for Processor for response Header url {HeaderUrl} & Client {ClientTag}", response?.Header?.Url, clientTag);
    }
}
