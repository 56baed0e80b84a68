/*
 * Maps a tokenized reply address to a new reader instance, one per call. Patterns are compared as
 * exact strings, so the caller must pass the output of ResponseTokenizer.Tokenize, such as
 * "/link/#U32/status" for "/link/7/status".
 */
namespace Belridor.Services.Core.LAPFramework
{
    static class ResponseParserFactory
    {
        internal static IResponseParser GetResponseParser(string tokenizedUrl)
        {
            IResponseParser responseParser;

            switch (tokenizedUrl)
            {
                // Both operation status addresses share one reader. "v2" stays literal because the
                // tokenizer replaces only digit runs that directly follow a slash.
                case "/operation/status":
                case "/v2/operation/status":
                    responseParser = new OperationStatusResponseParser();
                    break;
                case DatabaseCommandResponseParser.TokenizedUrl:
                    responseParser = new DatabaseCommandResponseParser();
                    break;
                case LinkStatusResponseParser.TokenizedUrl:
                    responseParser = new LinkStatusResponseParser();
                    break;
                case StartIdentifyCommandResponseParser.StartIdentifyUrl:
                    responseParser = new StartIdentifyCommandResponseParser();
                    break;
                case DeviceIdResponseParser.TokenizedUrl:
                    responseParser = new DeviceIdResponseParser();
                    break;
                case FirmwareInstallationResponseParser.TokenizedUrl:
                case FirmwareInstallationResponseParser.TokenizedDeviceFirmwareUrl:
                    responseParser = new FirmwareInstallationResponseParser();
                    break;
                case SupportFileCommandResponseParser.TokenizedUrl:
                    responseParser = new SupportFileCommandResponseParser();
                    break;
                case "/loadcontroller/#U32/status":
                    responseParser = new Belridor.Services.Core.LAPFramework.ResponseParsers.LoadControllerStatusCommandResponseParser();
                    break;
                case "/device/status/deviceheard":
                    responseParser = new DeviceHeardStatusResponseParser();
                    break;
                case LinkIdResponseParser.TokenizedUrl:
                    responseParser = new LinkIdResponseParser();
                    break;
                // A raw address such as "/link/3/memberdiscoverysession/@s1/status" tokenizes to
                // this pattern.
                case "/link/#U32/memberdiscoverysession/#STRID/status":
                    responseParser = new LinkDiscoveryResponseParser();
                    break;
                // Unmatched patterns, including any that end in "#QS" from a where clause, give
                // null, and the caller then keeps the plain first-pass reply.
                default:
                    responseParser = null;
                    break;
            };

            return responseParser;
        }
    }
}
