/*
 * Export variant of the shade drive title block view model that changes only the common data
 * source, reading the selected page from the export singleton instead of the on-screen one.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// This View Model is used for exporting PDF Layout Report when Export/Print option is selected from Graphical Reports
    /// </summary>
    public class ShadeDriveLayoutTitleBlockViewModelForExport : ShadeDriveLayoutTitleBlockViewModel
    {
        protected override IGraphicalReportCommonData ReportCommonData
        {
            get
            {
                return Singleton<ShadeDriveLayoutCommonDataForExport>.Instance;
            }
        }
    }
}
