/*
 * Hears that the document viewer's paginator made a fixed page (or, with page 0 and no page, that
 * the report was cancelled).
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows.Documents;

    /// <summary>
    /// Hears that a fixed page was made.
    /// </summary>
    public delegate void FixedPageGeneratedDelegate(int pageNumber, FixedPage fixedPage, DocumentViewerDataContext sender);
}
