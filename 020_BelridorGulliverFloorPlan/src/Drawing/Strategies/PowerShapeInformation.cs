/*
 * Holds a device's power value, whether it supplies power, and whether devices are assigned to it,
 * all set once by the internal constructor.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    public class PowerShapeInformation
    {
        internal double Power;
        internal bool IsPowerSupplyingDevice;
        internal bool IsDevicesAssigned;

        internal PowerShapeInformation(double power, bool isPowerSupplyDevice, bool isDevicesAssigned)
        {
            Power = power;
            IsPowerSupplyingDevice = isPowerSupplyDevice;
            IsDevicesAssigned = isDevicesAssigned;
        }
    }
}
