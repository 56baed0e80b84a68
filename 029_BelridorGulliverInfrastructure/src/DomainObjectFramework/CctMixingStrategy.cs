/*
 * Linear is 0, so an unset strategy mixes linearly; BlackBody is 1.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Defines how to mix the fixture between cool CCT and warm CCT (between the two boundary colors).
    /// </summary>
    public enum CctMixingStrategy
    {
        Linear = 0,
        BlackBody = 1
    }
}
