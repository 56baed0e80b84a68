/*
 * Supplies a default of 100 for DelayBetweenCommands when it is missing, and forces the delay to 0
 * in offline communication mode; it never reports errors.
 */
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
	class DelayBetweenCommandsConfigurationRule : ConfigurationRule
	{
		public DelayBetweenCommandsConfigurationRule(GulliverApplicationId application)
			: base(application, false)
		{
		}

		#region ConfigurationRule Members

		public override List<string> FindVitalErrors(string key, string actualValue)
		{
			return new List<string>();
		}
		public override void Fix(string key, string actualValue)
		{
			if (string.IsNullOrEmpty(actualValue))
			{
				GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair("DelayBetweenCommands", "100");
			}
			// Compared in upper case, so any casing of Offline matches; this runs even right after
			// the default was written.
			if (GulliverConfiguration.Instance.CommunicationMode.ToUpperInvariant() == "OFFLINE")
			{
				GulliverConfiguration.Instance.DelayBetweenCommands = 0;
			}
		}

		#endregion
	}
}
