/*
 * Models a network proxy reply and the HTTPS proxy settings inside it. A requested
 * HttpsProxyProperties record can be compared with a later reply to confirm the device applied it.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
	public class NetworkProxyCommandResponse : LeapCommandResponse
	{
		public NetworkProxyResponseBody? Body { get; init; }
	}

	public record NetworkProxyResponseBody
	{
		public NetworkProxy NetworkProxy { get; init; }
	}

	public record NetworkProxy
	{
		public string href { get; init; }
		public HttpsProxyProperties HTTPSProxyProperties { get; init; }
	}

	public record HttpsProxyProperties
	{
		/// <summary>
		/// EnabledState starts as the text of SettingsState.Disabled, so a record built without
		/// setting it reads as disabled.
		/// </summary>
		public HttpsProxyProperties() => EnabledState = SettingsState.Disabled.ToString();

		public string EnabledState { get; init; }

		/// <summary>
		/// Include makes a null address serialize as an explicit JSON null instead of being left
		/// out.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Include)]
		public ServerNetworkAddress? ServerNetworkAddress { get; set; }

		/// <summary>
		/// Record value equality compares EnabledState and the address, itself a record compared by
		/// Host and Port. A missing body, proxy or properties gives null, and so false.
		/// </summary>
		public bool VerifyHttpsProxyPropertiesResponseIsValid(NetworkProxyCommandResponse networkProxyCommandResponse) =>
			Equals(networkProxyCommandResponse?.Body?.NetworkProxy?.HTTPSProxyProperties);
	}

	public record ServerNetworkAddress
	{
		[JsonProperty(NullValueHandling = NullValueHandling.Include)]
		public string? Host { get; init; }

		[JsonProperty(NullValueHandling = NullValueHandling.Include)]
		public ushort? Port { get; init; }
	}
}
