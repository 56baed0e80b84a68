/*
 * Builds the create request that asks the processor to generate a log package with processor files
 * and upload it over HTTPS to the given URL.
 */


namespace Belridor.Services.Core.LAPFramework.LeapRequests
{
    public class SupportFileRemoteRequest : SupportFileRequestBase
    {
        public SupportFileRemoteRequest(string url)
        {
            Header = new LeapCommandRequestHeader()
            {
                Url = "/system/commandprocessor"
            };

            // No client tag is set here, and url is passed through unchecked. The protocol string
            // is the https enum member's name from ToString, so renaming that member changes the
            // value sent.
            Body = new LeapCommandRequestBody()
            {
                Command = new RemoteSupportFileRequestCommand
                {
                    CommandType = CommandTypes.GenerateLogPackage,
                    GenerateLogPackageParameters = new GenerateLogPackageParameters
                    {
                        IncludeProcessorFiles = true,
                        UploadTo = new UploadTo
                        {
                            Protocol = FileTransferProtocolType.https.ToString(),
                            HttpsParameters = new HttpsParameters
                            {
                                Url = url
                            }
                        }
                    }
                }
            };
        }
    }
}
