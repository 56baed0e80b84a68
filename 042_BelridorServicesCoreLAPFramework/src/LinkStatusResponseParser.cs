/*
 * Overrides the shared fallback so that every reply kind on "/link/#U32/status" becomes
 * SubscribeLinkStatusCommandResponse. The exceptions are updates, which are read as
 * EnterOrExitAddressingModeResponse, and exception replies.
 */
namespace Belridor.Services.Core.LAPFramework
{
    class LinkStatusResponseParser : ResponseParserBase
    {
        internal const string TokenizedUrl = "/link/#U32/status";

       protected override LeapCommandResponse ParseResponse(string responseString, LeapCommandResponse leapResponse)
        {
            return ResponseParsingHelper.ParseResponse<SubscribeLinkStatusCommandResponse>(responseString);
        }

        protected override LeapCommandResponse ParseUpdateResponse(string responseString, LeapCommandResponse leapResponse)
        {
            return ResponseParsingHelper.ParseResponse<EnterOrExitAddressingModeResponse>(responseString);
        }
    }
}
