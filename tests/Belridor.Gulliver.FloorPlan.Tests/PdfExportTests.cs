using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using WebSupergoo.ABCpdf13.Internal;
using Xunit;

namespace Belridor.Gulliver.FloorPlan.Tests;

public class PdfExportTests
{
    /// <summary>The monitor the PDF export reports its errors to, recording what it hears.</summary>
    private sealed class RecordingMonitor : IAppMonitor
    {
        public List<Exception> Warnings { get; } = new();

        public void LogAppCenterEvent(string eventName) => throw new InvalidOperationException(eventName);

        public void ReportCrash(Exception ex, IDictionary<string, string> properties) => throw new InvalidOperationException("not a crash", ex);

        public void ReportNonCriticalCrashAsWarning(Exception ex) => Warnings.Add(ex);
    }

    /// <summary>
    /// The floor-plan PDF export (and the print, which exports first) starts from a D-size sheet when the plan has no
    /// underlay: its document opens behind ABCpdf's licence, which is refused, so no PDF is made. A PDF error the
    /// export carries on past reaches the monitor as a non-critical crash.
    /// </summary>
    [Fact]
    public void PdfExportStopsAtTheLicenceAndReportsPdfErrorsToTheMonitor()
    {
        PDFException refused = Assert.Throws<PDFException>(() => PDFProvider.GetPDFDocument(34, 22));

        RecordingMonitor monitor = new();
        PDFProvider.OnPdfException("Error in creating floorplan image! Page 1.", refused, monitor);

        Assert.Same(refused, Assert.Single(monitor.Warnings));
    }
}
