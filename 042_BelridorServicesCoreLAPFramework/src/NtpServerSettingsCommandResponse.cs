/*
 * Models the time-server settings reply and lets one settings record check that another matches
 * it.
 */
using System.Linq;

namespace Belridor.Services.Core.LAPFramework
{
	public class NtpServerSettingsCommandResponse : LeapCommandResponse
	{
		public NtpServerSettingResponseBody Body { get; init; }
	}

	public class NtpServerSettingResponseBody : LeapCommandResponseBody
	{
		public NtpServerSettings NTPServer { get; init; }
	}

	public record NtpServerSettings
	{
		/// <summary>
		/// When not set, href stays /ntpserver and the server list stays empty rather than null.
		/// </summary>
		public NtpServerSettings()
		{
			href = "/ntpserver";
			StaticNTPServers = [];
		}

		public string href { get; init; }

		public string ConfigurationType { get; init; }

		public NtpServerAddress[] StaticNTPServers { get; init; }

		/// <summary>
		/// Compares field by field because record equality would compare the arrays by reference.
		/// Servers must match in order, each by Host, and a null argument returns false.
		/// </summary>
		public bool ValidateNtpServerSettingsResponse(NtpServerSettings newSettings)
		{
			return newSettings != null
				&& href == newSettings.href
				&& ConfigurationType == newSettings.ConfigurationType
				&& StaticNTPServers.SequenceEqual(newSettings.StaticNTPServers);
		}
	}

	public record NtpServerAddress
	{
		public string Host { get; init; }
	}
}
