/*
 * Sends a set-version request built with the value 3 to a processor and, on a 200 OK reply,
 * records the client major and minor version that the processor reports back. Any other reply
 * leaves the result marked invalid, and exceptions are logged rather than thrown.
 */
using System;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;


namespace Belridor.Gulliver.ModelViews;

[BelridorLoggingAttribute]
public class LeapVersionHandler
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    public LeapVersionResult ReadLeapVersion(ProcessorModelView processor)
    {
        // When an exception is caught, the caller gets this object with whatever defaults
        // LeapVersionResult sets, because the catch sets neither property.
        LeapVersionResult leapVersionResult = new LeapVersionResult();
        try
        {
            using var communicationManager = new LeapCommunicationManager(processor);

            SetLeapVersionCommandRequest setSystemLeapVersionRequest = new SetLeapVersionCommandRequest(3);

            ClientSettingCommandResponse response = communicationManager.SendRequestAndGetBackResponse<ClientSettingCommandResponse>(setSystemLeapVersionRequest);

            if (response is not null && response.Header is not null && response.Header.StatusCode == "200 OK")
            {
                // Built from the reply's major and minor fields: for example, 3 and 1 give version
                // 3.1.
                leapVersionResult.ProcLeapVersion = new Version(response.Body.ClientSetting.ClientMajorVersion,
                    response.Body.ClientSetting.ClientMinorVersion);

                // Only a 200 OK reply with a header marks the version as valid.
                leapVersionResult.IsVersionValid = true;

                Log.LogInformation("Leap Version successfully updated to {LeapVersion} | Processor: {IPAddress} | StatusCode: {StatusCode}",
                    response.Body.ClientSetting.ClientMajorVersion, processor.IPAddress, response.Header.StatusCode);
            }
            else if (response is null)
            {
                leapVersionResult.IsVersionValid = false;
                leapVersionResult.ProcLeapVersion = null;
                Log.LogError("Error in updating Leap Version | Processor: {IPAddress} | No StatusCode",
                    processor.IPAddress);
            }

            else
            {
                leapVersionResult.IsVersionValid = false;
                leapVersionResult.ProcLeapVersion = null;
                Log.LogError("Error in updating Leap Version to {LeapVersion} | Processor: {IPAddress} | StatusCode: {StatusCode}",
                    response.Body?.ClientSetting?.ClientMajorVersion, processor.IPAddress, response.Header?.StatusCode);
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Exception occurred while reading while setting of processor: {IPAddress}", processor.IPAddress);
        }
        return leapVersionResult;
    }
}
