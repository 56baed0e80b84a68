/*
 * Builds a paged read of expanded device status, filtered to devices whose first owned link
 * matches the given href. A continuation token is attached only when it is non-empty, so passing
 * null or an empty token requests the first page.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class DeviceStatusExpandedCommandRequest : LeapCommandRequest
    {
        public DeviceStatusExpandedCommandRequest(string linkHref, string continuationToken)
        {
            CommuniqueType = "ReadRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"/device/status/expanded?where=Device.OwnedLinks[0].href:\"{linkHref}\""
            };

            if (!string.IsNullOrEmpty(continuationToken))
            {
                Header.Paging = new Paging { ContinuationToken = continuationToken };
            }
        }
    }
}
