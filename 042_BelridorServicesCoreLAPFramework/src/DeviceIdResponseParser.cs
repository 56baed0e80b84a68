/*
 * Reads create replies on "/device/#U32" by body type. "OneDeviceStatus" gives
 * ReadDeviceStatusCommandResponse and "OneFirmwareUpdateSessionDefinition" gives
 * BeginFirmwareUpdateSessionCommandResponse.
 */
namespace Belridor.Services.Core.LAPFramework
{
    class DeviceIdResponseParser : ResponseParserBase
    {
        internal const string TokenizedUrl = "/device/#U32";

        protected override LeapCommandResponse ParseCreateResponse(string responseString, LeapCommandResponse leapResponse)
        {
            LeapCommandResponse leapCommandResponse = null;

            // The null-conditional chain lets a null reply or a null header skip both typed
            // branches.
            if (leapResponse?.Header?.MessageBodyType == "OneDeviceStatus")
            {
                leapCommandResponse = ResponseParsingHelper.ParseResponse<ReadDeviceStatusCommandResponse>(responseString);
            }
            else if (leapResponse?.Header?.MessageBodyType == "OneFirmwareUpdateSessionDefinition")
            {
                leapCommandResponse = ResponseParsingHelper.ParseResponse<BeginFirmwareUpdateSessionCommandResponse>(responseString);
            }
            else
            {
                // Any other body type, or a missing header, falls through the base chain to a
                // plain LeapCommandResponse.
                leapCommandResponse = base.ParseCreateResponse(responseString, leapResponse);
            }

            return leapCommandResponse;
        }
    }
}
