/*
 * Reads create replies on "/system" by trying SupportFileRequestResponse first. When no
 * FilePackage came back, it reads the same string again as RemoteSupportFileRequestResponse.
 */
namespace Belridor.Services.Core.LAPFramework
{
    class SupportFileCommandResponseParser : ResponseParserBase
    {
        internal const string TokenizedUrl = "/system";

        protected override LeapCommandResponse ParseCreateResponse(string responseString, LeapCommandResponse leapResponse)
        {
            var supportFileResponse = ResponseParsingHelper.ParseResponse<SupportFileRequestResponse>(responseString);

            // A body that holds only a GenerateLogPackageSession token also fails this test and is
            // read again.
            if (supportFileResponse.Body != null && supportFileResponse.Body.FilePackage != null)
            {
                return supportFileResponse;
            }

            return ResponseParsingHelper.ParseResponse<RequestResponseParameters.RemoteSupportFileRequestResponse>(responseString);
        }
    }
}
