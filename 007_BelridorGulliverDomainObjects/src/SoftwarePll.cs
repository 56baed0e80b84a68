/*
 * Software PLL modes: Disabled 0, Hard 1, Normal 2.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum SoftwarePll
    {
        Disabled = 0,
        Hard = 1,
        Normal = 2
    }
}
