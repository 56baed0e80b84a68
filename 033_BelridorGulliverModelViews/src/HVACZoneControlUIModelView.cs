/*
 * Model view for an HVAC zone control UI that adds temperature units and two LED intensity
 * settings to the general zone control UI model view. Each property reads and writes the domain
 * object under its concrete type, which the private accessor casts on every use. No change
 * notification is raised here, so any refresh depends on notifications from elsewhere.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
namespace Belridor.Gulliver.ModelViews
{
	public class HVACZoneControlUIModelView : ZoneControlUIModelView
	{
        private HeatingVentilationAirConditioningZoneControlUI HeatingVentilationAirConditioningZoneControlUI
        {
            get
            {
                return (HeatingVentilationAirConditioningZoneControlUI)DomainObject;
            }
        }

        public TemperatureUnitType TemperatureUnits 
        {
            get
            {
                return HeatingVentilationAirConditioningZoneControlUI.TemperatureUnits;
            }

            set
            {
                HeatingVentilationAirConditioningZoneControlUI.TemperatureUnits = value;
            }
        }

        public SeeTempModeLedIntensityType SeeTempModeLedIntensity
        {
            get
            {
                return HeatingVentilationAirConditioningZoneControlUI.SeeTempModeLedIntensity;
            }

            set
            {
                HeatingVentilationAirConditioningZoneControlUI.SeeTempModeLedIntensity = value;
            }
        }

        public TemperatureLedIntensityType TemperatureLedIntensity
        {
            get
            {
                return HeatingVentilationAirConditioningZoneControlUI.TemperatureLedIntensity;
            }

            set
            {
                HeatingVentilationAirConditioningZoneControlUI.TemperatureLedIntensity = value;
            }
        }
	}
}
