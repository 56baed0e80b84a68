/*
 * Maps indirect-brightness settings, for a facade the sun is off, to processor values. Both
 * thresholds and the visor position come from the model's processor-specific getters, and the
 * override time and sunny timeout from their own getters. The shadow settings adapter uses the
 * same getter names, so both kinds of settings are read the same way.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class HyperionIndirectBrightnessSettingsData : DataObjectBase
	{
		private HyperionIndirectBrightnessSettings hyperionIndirectBrightnessSettingsData;
		public HyperionIndirectBrightnessSettingsData(IDomainObject hyperionIndirectBrightnessSettingsObject) : base(hyperionIndirectBrightnessSettingsObject)
		{
			this.hyperionIndirectBrightnessSettingsData = hyperionIndirectBrightnessSettingsObject as HyperionIndirectBrightnessSettings;
		}

		public long SunnyToBrightThresholdSunOffFacade
		{
			// Sunny-to-bright reads the light-level threshold, and the reverse direction reads the
			// sunny-level threshold.
			get { return hyperionIndirectBrightnessSettingsData.GetLightLevelThreshholdForProcessor(); }
		}

		public long BrightToSunnyThresholdSunOffFacade
		{
			get { return hyperionIndirectBrightnessSettingsData.GetSunnyLevelThreshholdForProcessor(); }
		}

		public long TimeUntilOverride
		{
			get { return hyperionIndirectBrightnessSettingsData.GetTimeUntilOverride(); }
		}

		public long SunnyTimeout
		{
			get { return hyperionIndirectBrightnessSettingsData.GetSunnyTimeout(); }
		}

		public long BrightVisorSunOffFacade
		{
			get { return hyperionIndirectBrightnessSettingsData.GetVisorPositionForProcessor(); }
		}

		protected override void Dispose(bool disposing)
		{
			if(!isDisposed)
			{
				if (disposing)
				{
					hyperionIndirectBrightnessSettingsData = null;
				}
				base.Dispose(disposing);
			}
		}
	}
}
