/*
 * Wraps a network-settings reply with the sender's MAC address and a timestamp, all kept as
 * optional text.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class MulticastNetworkSettingsHttpResponse
	{
		public string? SourceMACAddress { get; set; }
		public string? Timestamp { get; set; }
		public NetworkSettingCommandResponse? Payload { get; set; }
	}
}
