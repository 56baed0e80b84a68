/*
 * Subscribes to a link's status by formatting the link id into the LinkStatus endpoint. No body is
 * set.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
	public class SubscribeLinkStatusRequest : LeapCommandRequest
	{
		public SubscribeLinkStatusRequest(uint linkId)
		{
			CommuniqueType = LeapCommuniqueType.SubscribeRequest.ToString();
			Header = new LeapCommandRequestHeader()
			{
				Url = String.Format(LeapEndPointProvider.LinkStatus, linkId)
			};
		}
	}
}
