/*
 * Parses load controller status replies into ReadLoadControllerStatusCommandResponse through the
 * shared helper. It ignores the response object it is passed.
 */
using Belridor.Services.Core.LAPFramework.RequestResponseParameters;

namespace Belridor.Services.Core.LAPFramework.ResponseParsers
{
    internal class LoadControllerStatusCommandResponseParser : ResponseParserBase
    {
        /// <summary>
        /// #U32 sits in the place where UnsubscribeLoadControllerStatusRequest puts the numeric
        /// controller id.
        /// </summary>
        internal const string TokenizedUrl = "/loadcontroller/#U32/status";

        protected override LeapCommandResponse ParseResponse(string responseString, LeapCommandResponse leapResponse)
        {
            return ResponseParsingHelper.ParseResponse<ReadLoadControllerStatusCommandResponse>(responseString);
        }
    }
}
