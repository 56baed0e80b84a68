/*
 * Reads read replies on "/device/status/deviceheard" into DeviceHeardResponse; other reply kinds
 * use the base reader.
 */
namespace Belridor.Services.Core.LAPFramework
{
    class DeviceHeardStatusResponseParser : ResponseParserBase
    {

        protected override LeapCommandResponse ParseReadResponse(string responseString, LeapCommandResponse leapResponse)
        {
            return ResponseParsingHelper.ParseResponse<DeviceHeardResponse>(responseString);
        }
    }
}
