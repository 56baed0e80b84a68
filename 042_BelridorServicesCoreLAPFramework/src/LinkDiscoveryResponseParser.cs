/*
 * Reads read replies on a link member discovery session status address into
 * SubscribeLinkDiscoveryStatusResponse; subscribe replies still take the base path.
 */
namespace Belridor.Services.Core.LAPFramework
{
    class LinkDiscoveryResponseParser : ResponseParserBase
    {

        protected override LeapCommandResponse ParseReadResponse(string responseString, LeapCommandResponse leapResponse)
        {
            return ResponseParsingHelper.ParseResponse<SubscribeLinkDiscoveryStatusResponse>(responseString);
        }
    }
}
