/*
 * Writes the PDF of the report shown in the document viewer: on the document thread, or through
 * the program started as a background service (ReportPdfProviderFactory).
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Writes the PDF of a report.
    /// </summary>
    public interface IReportPdfProvider
    {
        bool IsReady { get; }

        Task<Task> InitiateGenerationAsync(DocumentViewerDataContext dvDataContext, string outputPath, bool openPdf, CancellationToken ct);
    }
}
