/*
 * Subscribes to a discovery session's status by appending "/status" to the session href, so
 * "{href}" becomes "{href}/status". No body is set.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
	public class SubscribeLinkDiscoveryStatusRequest : LeapCommandRequest
	{
		public SubscribeLinkDiscoveryStatusRequest(string discoverySessionHref)
		{
			CommuniqueType = LeapCommuniqueType.SubscribeRequest.ToString();
			Header = new LeapCommandRequestHeader()
			{
				Url = String.Format("{0}/status", discoverySessionHref)
			};
		}
	}
}
