/*
 * Hysteresis direction: Positive is zero and the default, Negative is one.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum HysteresisType
    {
        Positive = 0,
        Negative
    }
}
