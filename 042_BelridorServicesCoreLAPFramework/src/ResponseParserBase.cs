/*
 * Chooses a reply model by communique type for one address pattern. Parse sends each known type to
 * a virtual hook, and every hook except the exception hook defaults to ParseResponse, which reads
 * the whole string again as a plain LeapCommandResponse. A subclass overrides one hook to change
 * one reply kind, or overrides ParseResponse to change every kind but exceptions at once. The
 * leapResponse argument only guides the choice, and each hook here builds its result from
 * responseString.
 */
namespace Belridor.Services.Core.LAPFramework
{
    class ResponseParserBase : IResponseParser
    {
        public LeapCommandResponse Parse(string responseString, LeapCommandResponse leapResponse)
        {
            LeapCommandResponse commandResponse;

            // Type names must match exactly; an unknown or null type goes to the default branch.
            switch (leapResponse.CommuniqueType)
            {
                case "CreateResponse":
                    commandResponse = ParseCreateResponse(responseString, leapResponse);
                    break;
                case "ReadResponse":
                    commandResponse = ParseReadResponse(responseString, leapResponse);
                    break;
                case "SubscribeResponse":
                    commandResponse = ParseSubscribeResponse(responseString, leapResponse);
                    break;
                case "DeleteResponse":
                    commandResponse = ParseDeleteResponse(responseString, leapResponse);
                    break;
                case "UpdateResponse":
                    commandResponse = ParseUpdateResponse(responseString, leapResponse);
                    break;
                case "ExceptionResponse":
                    commandResponse = ParseExceptionResponse(responseString, leapResponse);
                    break;
                default:
                    commandResponse = ParseResponse(responseString, leapResponse);
                    break;
            }

            return commandResponse;
        }

        protected virtual LeapCommandResponse ParseSubscribeResponse(string responseString, LeapCommandResponse leapResponse)
        {
            return ParseResponse(responseString, leapResponse);
        }

        protected virtual LeapCommandResponse ParseCreateResponse(string responseString, LeapCommandResponse leapResponse)
        {
            return ParseResponse(responseString, leapResponse);
        }

        protected virtual LeapCommandResponse ParseReadResponse(string responseString, LeapCommandResponse leapResponse)
        {
            return ParseResponse(responseString, leapResponse);
        }

        protected virtual LeapCommandResponse ParseDeleteResponse(string responseString, LeapCommandResponse leapResponse)
        {
            return ParseResponse(responseString, leapResponse);
        }

        /// <summary>
        /// This is the shared fallback: it deserializes the whole reply again as a plain
        /// LeapCommandResponse and drops the first-pass object.
        /// </summary>
        protected virtual LeapCommandResponse ParseResponse(string responseString, LeapCommandResponse leapResponse)
        {
            return ResponseParsingHelper.ParseResponse<LeapCommandResponse>(responseString);
        }

        protected virtual LeapCommandResponse ParseUpdateResponse(string responseString, LeapCommandResponse leapResponse)
        {
            return ParseResponse(responseString, leapResponse);
        }

        /// <summary>
        /// Not routed through ParseResponse, so a subclass that overrides ParseResponse still
        /// returns ExceptionResponse for exception replies.
        /// </summary>
        protected virtual LeapCommandResponse ParseExceptionResponse(string responseString, LeapCommandResponse leapResponse)
        {
            return ResponseParsingHelper.ParseResponse<RequestResponseParameters.ExceptionResponse>(responseString);
        }
    }
}
