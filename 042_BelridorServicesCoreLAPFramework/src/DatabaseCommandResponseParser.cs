/*
 * Reads create replies on "/database/#STRID" by body type. "OneBeginTransferSessionDefinition"
 * gives BeginTransferSessionResponse, while any other body type, or a missing header, gives
 * DatabaseCommandResponse. Other reply kinds use the base reader.
 */
namespace Belridor.Services.Core.LAPFramework
{
    class DatabaseCommandResponseParser : ResponseParserBase
    {
        internal const string TokenizedUrl = "/database/#STRID";

        protected override LeapCommandResponse ParseCreateResponse(string responseString, LeapCommandResponse leapResponse)
        {
            if (leapResponse.Header != null && leapResponse.Header.MessageBodyType == "OneBeginTransferSessionDefinition")
            {
                return ResponseParsingHelper.ParseResponse<BeginTransferSessionResponse>(responseString);
            }
            else
            {
                return ResponseParsingHelper.ParseResponse<DatabaseCommandResponse>(responseString);
            }
        }
    }
}
