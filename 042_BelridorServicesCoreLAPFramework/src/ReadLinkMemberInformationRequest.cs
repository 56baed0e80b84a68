/*
 * Builds a bodyless read of the member information status under a link href, for example
 * /link/2/memberinfo/status.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class ReadLinkMemberInformationRequest : LeapCommandRequest
    {
        public ReadLinkMemberInformationRequest(string linkHref)
        {
            CommuniqueType = "ReadRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"{linkHref}/memberinfo/status"
            };
        }
    }
}
