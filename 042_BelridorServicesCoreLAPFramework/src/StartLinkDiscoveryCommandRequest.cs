/*
 * Builds a create request that starts member discovery on a link. The URL is the given link href
 * with the command-processor path appended, and nothing is inserted between them.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class StartLinkDiscoveryCommandRequest : LeapCommandRequest
	{
		public StartLinkDiscoveryCommandRequest(string linkHref)
		{
			CommuniqueType = LeapCommuniqueType.CreateRequest.ToString();
			Header = new LeapCommandRequestHeader()
			{
				Url = linkHref + LeapEndPointProvider.CommandProcessor
			};
			Body = new LeapCommandRequestBody()
			{
				Command = new LeapCommand()
				{
					CommandType = LeapCommandTypes.BeginLinkMemberDiscovery
				}
			};
		}
	}
}
