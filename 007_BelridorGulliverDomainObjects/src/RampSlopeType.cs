/*
 * Ramp slope choices: Default 0, Conservative 1, Custom 2.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum RampSlopeType
    {
        Default = 0,
        Conservative = 1,
        Custom = 2
    }
}
