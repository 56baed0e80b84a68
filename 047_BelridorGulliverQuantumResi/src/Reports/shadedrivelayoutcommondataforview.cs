/*
 * View-side common data for the shade drive layout, backed by the ShadeDriveLayoutReportData
 * singleton, with a private constructor. ClearData calls Singleton Cleanup for this type rather
 * than clearing individual fields.
 */
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutCommonDataForView : GraphicalReportCommonDataForView<ShadeDriveLayoutCommonDataForView>
    {
        private ShadeDriveLayoutCommonDataForView()
        {
        }

        protected override IGraphicalReportLayoutData GraphicalLayoutReportData => Singleton<ShadeDriveLayoutReportData>.Instance;

        public override void ClearData()
        {
            Singleton<ShadeDriveLayoutCommonDataForView>.Cleanup();
        }
    }
}
