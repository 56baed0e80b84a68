namespace Belridor.Gulliver.QuantumResi.Reports;

using Belridor.Gulliver.ModelViews;
using System.Linq;

/// <summary>
/// Manages Data Sync between Spec sheets reports models (Cover report and Detail report).
/// </summary>
public class SpecSheetReportDataSyncManager : ReportDataSyncManager<SpecSheetReportDataSyncManager>
{
    /// <summary>
    /// Prevents a default instance of the <see cref="SpecSheetReportDataSyncManager"/> class from being created.
    /// </summary>
    private SpecSheetReportDataSyncManager() { }
}
