/*
 * The orientation of a report's pages.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The orientation of a report's pages.
    /// </summary>
    public enum DocumentPageOrientation
    {
        Portrait,
        Landscape
    }
}
