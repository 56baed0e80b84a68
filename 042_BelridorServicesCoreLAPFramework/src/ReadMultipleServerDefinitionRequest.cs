/*
 * Builds a bodyless read of /server, the same URL GetSupportedProtocolsRequest reads, but without
 * a client tag.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class ReadMultipleServerDefinitionRequest : LeapCommandRequest
    {
        public ReadMultipleServerDefinitionRequest()
        {
            CommuniqueType = "ReadRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = "/server"
            };
        }
    }
}
