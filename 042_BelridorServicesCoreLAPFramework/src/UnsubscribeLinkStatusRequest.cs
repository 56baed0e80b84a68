/*
 * Ends a link-status subscription. It uses the same LinkStatus URL as the subscribe request, so
 * the same link id must be passed.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
    public class UnsubscribeLinkStatusRequest : LeapCommandRequest
    {
        public UnsubscribeLinkStatusRequest(uint linkId)
        {
            CommuniqueType = LeapCommuniqueType.UnsubscribeRequest.ToString();
            Header = new LeapCommandRequestHeader()
            {
                Url = String.Format(LeapEndPointProvider.LinkStatus, linkId)
            };
        }
    }
}
