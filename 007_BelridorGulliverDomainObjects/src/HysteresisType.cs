/*
 * Hysteresis direction: Positive is zero and the default, Negative is one.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum HysteresisType
    {
        Positive = 0,
        Negative,
        // members named by 007, written here; numbers not in the first commit
        Add = 2
    }
}
