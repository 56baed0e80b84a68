/*
 * Forces a setting to one fixed value for its application. Fix writes expectedValue whenever the
 * stored value differs, ignoring case, so "true" is left as it is against True, while a missing
 * value is written.
 */
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
	internal class AbsoluteValueConfigurationRule : ConfigurationRule
	{
		string expectedValue;

		public AbsoluteValueConfigurationRule(GulliverApplicationId applications, bool isVital, string expectedValue)
			: base(applications, isVital)
		{
			this.expectedValue = expectedValue;
		}

		public override List<string> FindVitalErrors(string key, string actualValue)
		{

			List<string> errors = new List<string>();
			// Reports an error only when the rule is vital and both the stored and the expected
			// values are empty.
			if (string.IsNullOrEmpty(actualValue) && string.IsNullOrEmpty(this.expectedValue) && IsVital)
			{
				errors.Add("Key - " + key + " : Value does not exist");
			}

			return errors;
		}

		public override void Fix(string key, string actualValue)
		{
			if (string.Compare(this.expectedValue, actualValue, true) != 0)
			{
				GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair(key, this.expectedValue);
			}
		}
	}
}
