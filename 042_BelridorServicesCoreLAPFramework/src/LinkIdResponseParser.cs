/*
 * Reads replies on "/link/#U32". Creates give BeginUnassociatedDeviceDiscoveryResponse, updates
 * give LinkUpdateResponse, and all other reply kinds use the base reader.
 */
namespace Belridor.Services.Core.LAPFramework
{
    class LinkIdResponseParser : ResponseParserBase
    {
        internal const string TokenizedUrl = "/link/#U32";
        protected override LeapCommandResponse ParseCreateResponse(string responseString, LeapCommandResponse leapResponse)
        {
            return ResponseParsingHelper.ParseResponse<BeginUnassociatedDeviceDiscoveryResponse>(responseString);
        }

        protected override LeapCommandResponse ParseUpdateResponse(string responseString, LeapCommandResponse leapResponse)
        {
            return ResponseParsingHelper.ParseResponse<LinkUpdateResponse>(responseString);
        }
    }
}
