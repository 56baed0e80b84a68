/*
 * Builds an update request that writes the client's major version to the client-setting endpoint.
 * Unlike the command requests here, its body holds a ClientSetting object instead of a Command.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class SetLeapVersionCommandRequest : LeapCommandRequest
    {
		public SetLeapVersionCommandRequest(int clientMajorVersion)
        {
			CommuniqueType = LeapCommuniqueType.UpdateRequest.ToString();
			Header = new LeapCommandRequestHeader()
			{
				Url = LeapEndPointProvider.ClientSetting
			};
            // The version is nested as Body.ClientSetting.ClientMajorVersion, and no range check
            // is made on it.
            Body = new SetLeapVersionCommandRequestBody()
            {
                ClientSetting = new ClientSetting()
				{
					ClientMajorVersion = clientMajorVersion
                }
            };
		}
	}

	public class SetLeapVersionCommandRequestBody : LeapCommandRequestBody
	{
		public ClientSetting ClientSetting { get; set; }
    }

    public class ClientSetting
	{
		public int ClientMajorVersion { get; set; }
	}
}
