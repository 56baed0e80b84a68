/*
 * Hears that the document viewer's paginator for a non-empty report was made.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Hears that a report's paginator was made.
    /// </summary>
    public delegate void PaginatorCreatedDelegate();
}
