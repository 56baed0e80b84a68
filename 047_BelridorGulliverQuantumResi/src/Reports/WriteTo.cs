/*
 * The output a report writer writes to.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The output a report is written to.
    /// </summary>
    public enum WriteTo
    {
        DocumentViewer,
        Pdf,
        Excel,
        Csv
    }
}
