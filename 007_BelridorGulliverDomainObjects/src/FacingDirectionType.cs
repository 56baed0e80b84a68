/*
 * Facing directions stored as ushort; Normal is zero and therefore the default.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Specifies graphical object facing direction.
    /// </summary>
    public enum FacingDirectionType : ushort
    {
        Normal = 0,
        Dummy = 1,
    }
}
