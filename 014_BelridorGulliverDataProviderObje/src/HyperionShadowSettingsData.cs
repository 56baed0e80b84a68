/*
 * Adds the shadow thresholds, timeouts and dark visor level to the override-settings base, reading
 * them from the model's processor-specific getters. It keeps a second reference, typed as
 * HyperionShadowSettings, to the object passed to the base. Its Dispose clears that reference
 * first and then lets the base clear its own.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class HyperionShadowSettingsData : HyperionOverrideSettingsData
	{
		private HyperionShadowSettings hyperionShadowSettingsData;

		public HyperionShadowSettingsData(IDomainObject hyperionShadowSettingsData) : base(hyperionShadowSettingsData)
		{
			this.hyperionShadowSettingsData = hyperionShadowSettingsData as HyperionShadowSettings;
		}

		public long SunnyToDarkThreshold
		{
			// Sunny-to-dark uses the light-level threshold, and dark-to-sunny uses the sunny-level
			// threshold.
			get { return hyperionShadowSettingsData.GetLightLevelThreshholdForProcessor(); }
		}

		public long DarkToSunnyThreshold
		{
			get { return hyperionShadowSettingsData.GetSunnyLevelThreshholdForProcessor(); }
		}

		public long SunnyToDarkTimeout
		{
			get { return hyperionShadowSettingsData.GetTimeUntilOverride(); }
		}

		public long DarkToSunnyTimeout
		{
			get { return hyperionShadowSettingsData.GetSunnyTimeout(); }
		}

		public long DarkVisorLevel
		{
			get { return hyperionShadowSettingsData.GetVisorPositionForProcessor(); }
		}

		protected override void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				if (disposing)
				{
					hyperionShadowSettingsData = null;
				}
				base.Dispose(disposing);
			}
		}
	}
}
