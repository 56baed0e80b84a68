/*
 * Declares the BOM report data sync manager on ReportDataSyncManager closed over itself; its
 * constructor is private, so outside code cannot call new on it.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class BOMReportDataSyncManager : ReportDataSyncManager<BOMReportDataSyncManager>
    {
        #region Ctor
        private BOMReportDataSyncManager()
            : base()
        {
            
        }
        #endregion
    }
}
