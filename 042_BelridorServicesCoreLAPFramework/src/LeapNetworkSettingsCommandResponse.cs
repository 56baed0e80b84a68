/*
 * Models a network-interface reply with IPv4, IPv6 and SOCKS5 proxy settings, plus links to
 * progress resources in its header. The same property classes also serve as requests. Each one can
 * say whether it asks for any change, and can check a later reply to confirm the device applied
 * what was asked.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
	public class NetworkSettingCommandResponse : LeapCommandResponse
	{
		/// <summary>
		/// Header is typed as ProgressResponseHeader so the reply's ProgressResources links are
		/// read with the header.
		/// </summary>
		public ProgressResponseHeader Header { get; set; }
		public NetworkSettingResponseBody Body { get; set; }
	}

	public class ProgressResponseHeader : LeapCommandResponseHeader
	{
		public ProgressResource[] ProgressResources { get; set; }
	}

	public class NetworkSettingResponseBody
	{
		public NetworkInterface NetworkInterface { get; set; }
	}

	public class NetworkInterface
	{
		public string href { get; set; }
		public string AdapterType { get; set; }
		public string MACAddress { get; set; }
		public Ipv4Properties IPv4Properties { get; set; }
		public IPv6Properties IPv6Properties { get; set; }
		public Socks5ProxyProperties SOCKS5ProxyProperties { get; set; }

		public override string ToString() => $"href: {href} AdapterType: {AdapterType} MACAddress: {MACAddress} IPv4Properties: {IPv4Properties} IPv6Properties: {IPv6Properties}";
	}

	public class Ipv4Properties
	{
		public string? Type { get; set; }
		public string? IP { get; set; }
		public string? SubnetMask { get; set; }
		public string? Gateway { get; set; }
		public string? DNS1 { get; set; }
		public string? DNS2 { get; set; }
		public string? DNS3 { get; set; }

		/// <summary>
		/// A null field means the value is left unchanged, so the request changes something when at
		/// least one field, DNS3 included, is set.
		/// </summary>
		public bool IsAnyPropertyUpdated() => Type is not null ||
			IP is not null ||
			SubnetMask is not null ||
			Gateway is not null ||
			DNS1 is not null ||
			DNS2 is not null ||
			DNS3 is not null;

		public bool VerifyIPv4ResponseIsValid(NetworkSettingCommandResponse networkSettingCommandResponse) =>
			(Type is null || networkSettingCommandResponse?.Body?.NetworkInterface?.IPv4Properties?.Type == Type) &&
		 (IP is null || networkSettingCommandResponse?.Body?.NetworkInterface?.IPv4Properties?.IP == IP) &&
		 (SubnetMask is null || networkSettingCommandResponse?.Body?.NetworkInterface?.IPv4Properties?.SubnetMask == SubnetMask) &&
		 (Gateway is null || networkSettingCommandResponse?.Body?.NetworkInterface?.IPv4Properties?.Gateway == Gateway) &&
		 (DNS1 is null || networkSettingCommandResponse?.Body?.NetworkInterface?.IPv4Properties?.DNS1 == DNS1) &&
		 (DNS2 is null || networkSettingCommandResponse?.Body?.NetworkInterface?.IPv4Properties?.DNS2 == DNS2) &&
		 (DNS3 is null || networkSettingCommandResponse?.Body?.NetworkInterface?.IPv4Properties?.DNS3 == DNS3);

		public override string ToString() => $"Type: {Type} IP: {IP}";
	}

	public class IPv6Properties
	{
		public required List<string> UniqueLocalUnicastAddresses { get; set; }

		/// <summary>
		/// True for any non-null list, even an empty one.
		/// </summary>
		public bool IsAnyPropertyUpdated() => UniqueLocalUnicastAddresses is not null;

		/// <summary>
		/// Returns false when the reply has no IPv6 properties. Otherwise a null request list
		/// passes, and a list passes when every requested address appears in the reply, ignoring
		/// order and extra addresses. For example, [fd00::1] against [fd00::1, fd00::2] is true,
		/// and an empty list always passes.
		/// </summary>
		public bool VerifyIPv6ResponseIsValid(NetworkSettingCommandResponse networkSettingCommandResponse)
		{
			if (networkSettingCommandResponse.Body?.NetworkInterface?.IPv6Properties != null)
			{
				return !(UniqueLocalUnicastAddresses is not null) ||
					UniqueLocalUnicastAddresses.TrueForAll(x => networkSettingCommandResponse.Body.NetworkInterface.IPv6Properties.UniqueLocalUnicastAddresses.Contains(x));
			}

			return false;
		}

		public override string ToString() => $"UniqueLocalUnicastAddresses: {string.Join(", ", UniqueLocalUnicastAddresses)}";
	}

	public class Socks5ProxyProperties
	{
		public string EnabledState { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Include)]
		public string? Hostname { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Include)]
		public ushort? Port { get; set; }

		/// <summary>
		/// All three values must match the reply exactly, nulls included, so a requested null
		/// Hostname needs a null Hostname in the reply too.
		/// </summary>
		public bool VerifySOCKS5ProxyPropertiesResponseIsValid(NetworkSettingCommandResponse networkSettingCommandResponse)
			=> EnabledState == networkSettingCommandResponse?.Body?.NetworkInterface?.SOCKS5ProxyProperties?.EnabledState
			&& Hostname == networkSettingCommandResponse?.Body?.NetworkInterface?.SOCKS5ProxyProperties?.Hostname
			&& Port == networkSettingCommandResponse?.Body?.NetworkInterface?.SOCKS5ProxyProperties?.Port;
	}

	public class ProgressResource
	{
		public string href { get; set; }
	}

	/// <summary>
	/// Result flags for a settings update: whether it succeeded and whether a network restart is
	/// expected.
	/// </summary>
	public struct NetworkSettingsUpdateReponse
	{
		public bool IsSuccessful { get; set; }
		public bool IsNetworkRestartExpected { get; set; }
	}
}
