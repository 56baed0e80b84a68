/*
 * Leaves a wall station out of the cloud export when every one of its devices is a touchscreen
 * keypad model.
 */
namespace Belridor.Gulliver.Quote.Common
{
    using DomainObjects;
    using InfoObjects.ModelInfo;
    using System.Linq;
    public class BelridorCloudControlStationDataFilter : IBelridorCloudDataFilter<ControlStation>
    {
        public bool IsIncluded(ControlStation controlStation)
        {
            var shouldInclude = true;
            // All returns true on an empty collection, so a station with no devices is also
            // excluded.
            if (controlStation.ObservableControlStationDevices.All(device => device.ModelInfo.IsScarletMacawTouchScreenKeypad()))
            {
                shouldInclude = false;
            }

            return shouldInclude;
        }
    }
}
