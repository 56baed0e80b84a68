/*
 * Abstract base for shading-override settings that gives each subclass six solar-elevation
 * cutoffs, three for sunrise and three for sunset, read from the model's dark-ramp start,
 * low-angle cutoff and ramp-end getters. The field is private, so subclasses keep their own typed
 * reference to the same domain object and clear it in their own Dispose.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public abstract class HyperionOverrideSettingsData : DataObjectBase
	{
		/// <summary>
		/// Set only in the constructor and cleared when disposing; it stays null if the object is
		/// not a HyperionOverrideSettings.
		/// </summary>
		HyperionOverrideSettings hyperionOverrideSettingsData;

		public HyperionOverrideSettingsData(IDomainObject domainObject) : base(domainObject)
		{
			this.hyperionOverrideSettingsData = domainObject as HyperionOverrideSettings;
		}

		public long SunriseBelowHorizonSolarElevation
		{
			get { return hyperionOverrideSettingsData.GetSunriseDarkRampStart(); }

		}

		public long SunriseUnreliableCutoffSolarElevation
		{
			get { return hyperionOverrideSettingsData.GetSunriseDarkLowAngleCutOff(); }
		}

		public long SunriseThresholdCutoffSolarElevation
		{
			get { return hyperionOverrideSettingsData.GetSunriseDarkRampEnd(); }
		}

		public long SunsetBelowHorizonSolarElevation
		{
			get { return hyperionOverrideSettingsData.GetSunsetDarkRampStart(); }
		}

		public long SunsetUnreliableCutoffSolarElevation
		{
			get { return hyperionOverrideSettingsData.GetSunsetDarkLowAngleCutOff(); }
		}

		public long SunsetThresholdCutoffSolarElevation
		{
			get { return hyperionOverrideSettingsData.GetSunsetDarkRampEnd(); }
		}

		protected override void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				if (disposing)
				{
					hyperionOverrideSettingsData = null;
				}
				base.Dispose(disposing);
			}
		}
	}
}
