/*
 * Overrides the shared fallback so that every reply kind on the operation status addresses, except
 * exception replies, becomes OperationStatusCommandResponse.
 */
namespace Belridor.Services.Core.LAPFramework
{
    class OperationStatusResponseParser : ResponseParserBase
    {
        protected override LeapCommandResponse ParseResponse(string responseString, LeapCommandResponse leapResponse)
        {
            return ResponseParsingHelper.ParseResponse<OperationStatusCommandResponse>(responseString);
        }
    }
}
