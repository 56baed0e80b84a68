/*
 * Extends the zone adapter with an HVAC zone's power figures: three heat stages, emergency heat,
 * two cool stages and three fan speeds, each returned unchanged from the HVACZone. The typed
 * reference comes from the same object given to the base; if that object is not an HVACZone, every
 * getter throws NullReferenceException.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class HvacZoneData : ZoneData
	{
		private HVACZone hvacZone;

		public HvacZoneData(IDomainObject domainObject) : base(domainObject)
		{
			this.hvacZone = domainObject as HVACZone;
		}

		public long HeatStage1Power
		{
			get { return hvacZone.Heat1Power; }
		}

		public long HeatStage2Power
		{
			get { return hvacZone.Heat2Power; }
		}

		public long HeatStage3Power
		{
			get { return hvacZone.Heat3Power; }
		}

		public long EmergencyHeatPower
		{
			get { return hvacZone.EmergencyHeatPower; }
		}

		public long CoolStage1Power
		{
			get { return hvacZone.Cool1Power; }
		}

		public long CoolStage2Power
		{
			get { return hvacZone.Cool2Power; }
		}

		public long FanHighPower
		{
			get { return hvacZone.FanHighPower; }
		}

		public long FanMediumPower
		{
			get { return hvacZone.FanMediumPower; }
		}

		public long FanLowPower
		{
			get { return hvacZone.FanLowPower; }
		}

		protected override void Dispose(bool disposing)
		{
			if(!isDisposed)
			{
				if(disposing)
				{
					hvacZone = null;
				}
				base.Dispose(disposing);
			}
		}
	}
}
