/*
 * Chooses how a report is turned into a PDF: report types that support sub-process PDF generation
 * get a BackgroundServiceReportPdfProvider built for that type, and every other type gets a new
 * FlowDocumentThreadReportPdfProvider, which is given no report type.
 */
using CommunityToolkit.Mvvm.Messaging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Unity;

namespace Belridor.Gulliver.QuantumResi.Reports.Core.Generation
{
    public static class ReportPdfProviderFactory
    {
        public static IReportPdfProvider GetReportPdfProvider(ReportType reportType)
        {
            if (reportType.SupportsSubProcessPDfGeneration())
            {
                return new BackgroundServiceReportPdfProvider(reportType);
            }
            else
            {
                return new FlowDocumentThreadReportPdfProvider();
            }
        }
    }
}
