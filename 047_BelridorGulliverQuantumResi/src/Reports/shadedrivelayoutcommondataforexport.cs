/*
 * Export-side common data for the shade drive layout, which reads its layout data from the
 * ShadeDriveLayoutReportData singleton. The private constructor stops direct construction.
 */
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutCommonDataForExport : GraphicalReportCommonDataForExport<ShadeDriveLayoutCommonDataForExport>
    {
        private ShadeDriveLayoutCommonDataForExport()
        {
        }

        protected override IGraphicalReportLayoutData GraphicalLayoutReportData => Singleton<ShadeDriveLayoutReportData>.Instance;
    }
}
