/*
 * Builds a bodyless read of the status resource under the given href, so /database/1 reads
 * /database/1/status.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class ReadDatabaseStatusRequest : LeapCommandRequest
    {
        public ReadDatabaseStatusRequest(string href)
        {
            CommuniqueType = "ReadRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"{href}/status"
            };
        }
    }
}
