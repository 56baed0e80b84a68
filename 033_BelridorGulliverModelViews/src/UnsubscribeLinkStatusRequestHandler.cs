/*
 * Asks a processor to stop sending status for one link id and hands back the raw reply.
 */
using System;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;


namespace Belridor.Gulliver.ModelViews;

[BelridorLoggingAttribute]
public class UnsubscribeLinkStatusRequestHandler
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// Only 204 NoContent is logged as success, but the reply is returned either way, so callers
    /// must check its status; null comes back when the manager returns none or an exception is
    /// caught.
    /// </summary>
    public LeapCommandResponse UnsubscribeToLinkStatus(ProcessorModelView procesor, uint linkId)
    {
        LeapCommandResponse response = null;
        try
        {
            // The manager lives only for this call.
            using (LeapCommunicationManager communicationManager = new LeapCommunicationManager(procesor))
            {
                UnsubscribeLinkStatusRequest request = new UnsubscribeLinkStatusRequest(linkId);
                response = communicationManager.SendRequestAndGetBackResponse<LeapCommandResponse>(request);

                if (response is not null && response.Header is not null && response.Header.StatusCode == "204 NoContent")
                {
                    Log.LogInformation("Unsubscribed the shade limit of Processor: {IPAddress} for link id {LinkId}", procesor.IPAddress, linkId);
                }
                else
                {
                    Log.LogInformation("Failed to unsubscribed the shade limit of Processor: {IPAddress} for link id {LinkId}", procesor.IPAddress, linkId);
                }
            }
        }
        catch (Exception e)
        {
            Log.LogError(e, "Exception occurred while unsubscribing the shade limit of processor: {ProcessorIPAddress} for link id {LinkId}", procesor.IPAddress, linkId);
        }
        return response;
    }
}
