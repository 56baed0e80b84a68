/*
 * Subscribes to a load controller's status by formatting its id into the LoadControllerStatus
 * endpoint. No body is set.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
	public class SubscribeLoadControllerStatusRequest : LeapCommandRequest
	{
		public SubscribeLoadControllerStatusRequest(uint loadControllerId)
		{
			CommuniqueType = LeapCommuniqueType.SubscribeRequest.ToString();
			Header = new LeapCommandRequestHeader()
			{
				Url = String.Format(LeapEndPointProvider.LoadControllerStatus, loadControllerId)
			};
		}
	}
}
