/*
 * Builds a read of a link's associated link nodes in expanded form. The second constructor chains
 * to the first, then adds a paging token and an addressed-state filter, each only when the given
 * text is non-empty.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class LinkNodeExpandedDefinitonRequest : LeapCommandRequest
    {
        public LinkNodeExpandedDefinitonRequest(string linkHref)
        {
            CommuniqueType = "ReadRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"{linkHref}/associatedlinknode/expanded"
            };
        }

        public LinkNodeExpandedDefinitonRequest(string linkHref, string continuationToken, string addressState) : this(linkHref)
        {
            if (!string.IsNullOrEmpty(continuationToken))
            {
                Header.Paging = new Paging { ContinuationToken = continuationToken };
            }

            if (!string.IsNullOrEmpty(addressState))
            {
                // The filter is appended to the URL the first constructor built; for example,
                // state Addressed adds ?where=Parent.AddressedState:"Addressed".
                Header.Url = Header.Url + $"?where=Parent.AddressedState:\"{addressState}\"";
            }
        }
    }
}
