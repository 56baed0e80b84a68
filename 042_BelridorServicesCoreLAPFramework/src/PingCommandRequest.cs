/*
 * Builds a bodyless read of /server/status/ping with no client tag.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class PingCommandRequest : LeapCommandRequest
    {
        public PingCommandRequest()
        {
            CommuniqueType = "ReadRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"/server/status/ping"
            };
        }
    }
}
