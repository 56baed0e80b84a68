/*
 * Extends the zone-controller user-interface adapter with HVAC display settings: temperature units
 * and the mode and temperature LED intensities, each cast from the model's value to long. The
 * typed reference is set from the same domain object given to the base and is cleared on dispose
 * before the base disposes.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class HvacZoneControllerUiData : ZoneControllerUserInterfaceData
	{
		private HeatingVentilationAirConditioningZoneControlUI hvacZoneControllerUi;

		public HvacZoneControllerUiData(IDomainObject domainObject) : base(domainObject) 
		{
			this.hvacZoneControllerUi = domainObject as HeatingVentilationAirConditioningZoneControlUI;
		}

		public long TemperatureUnits
		{
			get { return (long)hvacZoneControllerUi.TemperatureUnits; }
		}

		public long ModeLedIntensity
		{
			get { return (long)hvacZoneControllerUi.SeeTempModeLedIntensity; }
		}

		public long TemperatureLedIntensity
		{
			get { return (long)hvacZoneControllerUi.TemperatureLedIntensity; }

		}

		protected override void Dispose(bool disposing)
		{
			if(!isDisposed)
			{
				if(disposing)
				{
					hvacZoneControllerUi = null;
				}
				base.Dispose(disposing);
			}
		}
	}
}
