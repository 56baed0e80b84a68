/*
 * Reads create replies whose address reduces to "/zone/#U32", such as "/zone/12", into
 * IdentifyRequestResponse; other reply kinds on that address take the base reader's plain path.
 */
using Belridor.Services.Core.LAPFramework.RequestResponseParameters;
namespace Belridor.Services.Core.LAPFramework
{
    internal class StartIdentifyCommandResponseParser : ResponseParserBase
    {
        internal const string StartIdentifyUrl = "/zone/#U32";

        protected override LeapCommandResponse ParseCreateResponse(string responseString, LeapCommandResponse leapResponse)
        {
            return ResponseParsingHelper.ParseResponse<IdentifyRequestResponse>(responseString);
        }
    }
}
