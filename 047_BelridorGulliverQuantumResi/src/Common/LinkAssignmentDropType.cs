/*
 * Positions at which a device can be dropped onto a link: relative to an existing device, on a
 * T-tap, or as power supply output.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum LinkAssignmentDropType
    {
        // For pre assigned device (like ballasts) they can be assigned as daisy chain after a device, add new as daisy chain after a device, ttap, power supplying device
        Unknown = 0,
        DaisyChainAfterDevice = 1,
        TTap = 2,
        PowerSupplyingDevice = 3,
        // For Power supply, they will be assigned as output 
        PowerSupplyOutput = 4,
        /// <summary>
        /// Numbered 5, after PowerSupplyOutput, so the values do not follow before-and-after order.
        /// </summary>
        DaisyChainBeforeDevice = 5,
    }
}
