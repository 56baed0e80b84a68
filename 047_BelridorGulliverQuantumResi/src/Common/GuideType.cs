/*
 * Unknown is 3 rather than 0, so default(GuideType) is Troubleshooting, not Unknown.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Represents the type of guide
    /// </summary>
    public enum GuideType
    {
        Troubleshooting = 0,
        Installation = 1,
        Knowledge = 2,
        Unknown = 3,
    }
}
