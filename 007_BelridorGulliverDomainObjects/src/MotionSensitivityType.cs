/*
 * Written for the build: occupancy-sensor connections store this sensitivity in the project database
 * as a byte, but the first commit declares it nowhere. Only the members that the callers name are
 * listed: Null is 0, since a connection without a sensitivity writes 0x00 (WriteNullProperties).
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>The sensitivity of an occupancy sensor.</summary>
    public enum MotionSensitivityType : byte
    {
        Null = 0,
        Default = 1,
        High = 2,
    }
}
