/*
 * Turns a shading-automation processor's settings into numbers. The integration and BACnet IDs and
 * the default window type go through the base's GetDefaultValue, and GetDefaultID turns the
 * default area parameters into an ID. The fudge values, six light-level thresholds and
 * sensor-grouping settings are returned as stored. Every getter reads the typed HyperionInfo
 * reference, which is cleared on dispose.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class HyperionData : DataObjectBase
	{
		private HyperionInfo hyperion;

		public HyperionData(IDomainObject hyperionObject) : base(hyperionObject)
		{
			this.hyperion = hyperionObject as HyperionInfo;
		}

		public long IntegrationID
		{
			get { return base.GetDefaultValue(hyperion.IntegrationId); }
		}

		public long BacnetId
		{
			get { return base.GetDefaultValue(hyperion.BACNetId); }
		}

		public long DefaultAreaParameters
		{
			get { return GetDefaultID(hyperion.HyperionSettings); }
		}

		/// <summary>
		/// The window type comes from a processor-specific getter on the model, not from a stored
		/// field.
		/// </summary>
		public long DefaultWindowType
		{
			get { return base.GetDefaultValue(hyperion.GetDefaultWindowTypeForProcessor()); }
		}

		public long FudgeTime
		{
			get { return hyperion.FudgeTime; }
		}

		public long FudgePosition
		{
			get { return hyperion.FudgePosition; }
		}

		public long PartiallyCloudyLightLevel
		{
			get { return hyperion.PartiallyCloudyLightLevel; }
		}

		public long MostlyCloudyLightLevel
		{
			get { return hyperion.MostlyCloudyLightLevel; }
		}

		public long CompletelyCloudyLightLevel
		{
			get { return hyperion.CompletelyCloudyLightLevel; }
		}

		public long PartiallyBrightLightLevel
		{
			get { return hyperion.PartiallyBrightLightLevel; }
		}

		public long MostlyBrightLightLevel
		{
			get { return hyperion.MostlyBrightLightLevel; }
		}

		public long CompletelyBrightLightLevel
		{
			get { return hyperion.CompletelyBrightLightLevel; }
		}

		public long SensorGroupingMethod
		{
			// The grouping method is cast to uint first, so the long returned is never negative.
			get { return (uint)hyperion.SensorGroupingMethod; }
		}

		public long OverrideModeDelayTimerSynchronizationToleranceSeconds
		{
			// The tolerance is read from the model's synchronization-time property.
			get { return hyperion.OverrideModeDelayTimerSynchronizationTimeSeconds; }
		}

		public long SensorGroupingAllowedPercentDifference
		{
			get { return hyperion.SensorGroupingAllowedPercentDifference; }
		}

		protected override void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				if(disposing)
				{
					hyperion = null;
				}
				base.Dispose(disposing);
			}
		}
	}
}
