/*
 * Adds an extension check on a sensor that looks only at its first connected device, that device's
 * parent station and the station's link type, returning false as soon as any step fails.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    internal static class OneLineSensorExtensions
    {
        public static bool IsPocessorRefTextBlockValid(this IOneLineSensor oneLinkSensor)
        {
            // A missing device list or an empty one yields null here, so the type test below fails
            // and the method returns false.
            var firstDeviceConnectedTo = oneLinkSensor.DevicesConnectedTo?.FirstOrDefault();
            if (firstDeviceConnectedTo is IOneLineControlStationDevice device && !device.DeviceClassType.IsWirelessTransmitter())
            {
                var station = device.Parent;

                if (station != null && station.Link.LinkType.IsHomeWorksQuantumLink())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
