/*
 * Parses a raw reply in two passes. It first reads the string as a plain LeapCommandResponse to
 * learn its address and kind. It then reduces the address to a token pattern and, if a reader
 * matches, reads the same string again into a specific reply model.
 */
using Belridor.Services.Core.LAPFramework.RequestResponseParameters;
using Belridor.Services.Core.LAPFramework.ResponseParsers;


namespace Belridor.Services.Core.LAPFramework
{
    internal static class ResponseParsingHelper
    {
        internal static T ParseResponse<T>(string responseString)
        {
            return JsonParsingHelper.Deserialize<T>(responseString);
        }

        internal static LeapCommandResponse ParseResponse(string responseString)
        {
            var commandResponse = ParseResponse<LeapCommandResponse>(responseString);

            if (commandResponse != null)
            {
                var parser = ResponseParserFactory.GetResponseParser(ResponseTokenizer.Tokenize(commandResponse.Header.Url));

                // With no matching pattern, the plain first-pass object is returned as the result.
                if (parser != null)
                {
                    commandResponse = parser.Parse(responseString, commandResponse);
                }
            }
            return commandResponse;
        }
    }
}
