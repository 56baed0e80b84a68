/*
 * What the document viewer's background paginator is being made for.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// What the document viewer's background paginator is made for.
    /// </summary>
    public enum FlowDocumentThreadTask
    {
        None,
        GetXPSDocuments,
        PrintToPDF
    }
}
