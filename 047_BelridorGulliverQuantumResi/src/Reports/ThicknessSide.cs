/*
 * The sides of a thickness the value-to-thickness converter sets.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The sides of a thickness the value-to-thickness converter sets.
    /// </summary>
    [System.Flags]
    public enum ThicknessSide
    {
        None = 0,
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8
    }
}
