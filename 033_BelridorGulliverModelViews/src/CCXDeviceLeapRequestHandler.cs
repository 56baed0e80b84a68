/*
 * Unaddresses a CCX device by sending one UnaddressCCXDeviceRequest over a manager opened and
 * disposed within the call. It waits up to two minutes for the reply.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.LeapRequests;
using Microsoft.Extensions.Logging;
using Belridor.Services.Core.LAPFramework.Enums;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Class for CCX device leap request handler
/// </summary>
[BelridorLogging]
public class CCXDeviceLeapRequestHandler: ICCXDeviceLeapRequestHandler
{
    /// <summary>
    /// Reply timeout in milliseconds passed to the send call; 120000 ms is two minutes.
    /// </summary>
    private readonly int ResponseWaitTimeoutforUnaddressDeviceInMilliSecond = 120000;

    private static ILogger<CCXDeviceLeapRequestHandler> Log => BelridorLogging<CCXDeviceLeapRequestHandler>.Log;


    public bool UnaddressCCXDeviceOnLink(ProcessorModelView processor, uint deviceId)
    {
        bool successfulUnaddress = false;
        using (LeapCommunicationManager communicationManager = new LeapCommunicationManager(processor))
        {
            UnaddressCCXDeviceRequest unaddressCCXDeviceRequest = new UnaddressCCXDeviceRequest(deviceId);
            var response = communicationManager.SendRequestAndGetBackResponse<LeapCommandResponse>(unaddressCCXDeviceRequest, ResponseWaitTimeoutforUnaddressDeviceInMilliSecond);
            // Only a NoContent status counts as success. A null response or any other status is
            // logged with the device id and gives false.
            if (response != null && response.Header?.StatusCode == ProcessorResponseStatusCode.NoContent)
            {
                successfulUnaddress = true;
            }
            else
            {
                Log.LogInformation("Due to invalid response for deviceID: {DeviceId}, Device not deactivated", deviceId);
            }
        }
        return successfulUnaddress;
    }
}
