/*
 * Reply to a link update whose body carries the updated CcxLink; its ResponseType reports it as
 * LinkUpdateResponse.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
	public class LinkUpdateResponse : LeapCommandResponse
	{
		public LinkUpdateResponseBody Body { get; set; }

		public override LeapResponseType ResponseType => LeapResponseType.LinkUpdateResponse;
	}

	public class LinkUpdateResponseBody : LeapCommandResponseBody
	{
		public CcxLink Link { get; set; }
	}
}
