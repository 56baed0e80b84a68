/*
 * Reads the master device list and server definitions from a processor and switches on secure web
 * sockets there. Each method opens its own LeapCommunicationManager for the given processor, sends
 * one request, logs the outcome and disposes the manager before returning. No state is kept
 * between calls, so the three methods can be called in any order and on any number of processors.
 * Results come back as the raw response, a list, null or false, and the caller decides what to do
 * next.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Holds no instance fields, so one instance can serve many processors without calls affecting each
/// other.
/// </summary>
[BelridorLogging]
internal class PostActivationSettingsRequestHandler
{
    private static ILogger<PostActivationSettingsRequestHandler> Log => BelridorLogging<PostActivationSettingsRequestHandler>.Log;

    internal ReadMasterDeviceListResponse ReadMasterDeviceList(ProcessorModelView procesor)
    {
        // Stays null if creating the manager or sending throws, so a null result covers both a
        // failed connection and any other exception.
        ReadMasterDeviceListResponse deviceListResponse = null;
        try
        {
            using (var leapCommunicationManager = new LeapCommunicationManager(procesor))
            {
                deviceListResponse = leapCommunicationManager.SendRequestAndGetBackResponse<ReadMasterDeviceListResponse>(new ReadMasterDeviceListRequest());
                // The status must equal the text "200 OK" exactly. Any other status only changes
                // the log line; the response is still returned, so callers must check it
                // themselves.
                if (deviceListResponse != null && deviceListResponse.Header != null && deviceListResponse.Header.StatusCode == "200 OK")
                {
                    Log.LogInformation("Master device read of Processor: {IPAddress}", procesor.IPAddress);
                }
                else
                {
                    Log.LogInformation("Failed to read master device list of Processor: {IPAddress}", procesor.IPAddress);
                }
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Exception occurred while reading white list data of processor: {IPAddress}", procesor.IPAddress);
        }

        return deviceListResponse;
    }

    internal IList<ServerDefinition> ReadMultipleServerDefinitions(ProcessorModelView processor)
    {
        // Stays null unless the response passes IsValid, so callers get null for an exception, a
        // null response and an invalid one alike.
        IList<ServerDefinition> serverDefiinitions = null;
        try
        {
            using (var leapCommunicationManager = new LeapCommunicationManager(processor))
            {
                var leapCommandResponse = leapCommunicationManager.SendRequestAndGetBackResponse<MultipleServerDefinitionResponse>(new ReadMultipleServerDefinitionRequest());
                if (leapCommandResponse != null && leapCommandResponse.IsValid())
                {
                    // Only the Servers list from the body is kept; the header and the rest of the
                    // response are dropped.
                    serverDefiinitions = leapCommandResponse.Body.Servers;
                }
                else
                {
                    Log.LogError("Error in getting Supported Protocols | IP Address: {IPAddress}", processor.IPAddress);
                }
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Exception occurred while enabling WSS on processor: {ProcessorId}", processor.Id);
        }

        return serverDefiinitions;
    }

    internal bool EnableWSS(ProcessorModelView processor)
    {
        var isEnableWSSSuccessful = false;
        using (var leapCommunicationManager = new LeapCommunicationManager(processor))
        {
            var leapCommandResponse = leapCommunicationManager.SendRequestAndGetBackResponse<LeapCommandResponse>(new EnableWssCommandRequest());
            // All three checks must pass, including a status of exactly "204 NoContent". A valid
            // response with any other status, e.g. "200 OK", still yields false.
            if (leapCommandResponse != null && leapCommandResponse.IsValid() && leapCommandResponse.Header.StatusCode == "204 NoContent")
            {
                isEnableWSSSuccessful = true;
                Log.LogInformation("WSS is now enabled for Processor: {IPAddress}", processor.IPAddress);
            }
            else
            {
                Log.LogInformation("Failed to enable WSS on Processor: {IPAddress}", processor.IPAddress);
            }
        }
        return isEnableWSSSuccessful;
    }
}
