/*
 * Provides the view and export versions of the loop layout report's common data, each tied to the
 * matching layout data singleton. Private constructors keep other code from building them
 * directly, so they are reached through Singleton<T>.Instance.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
namespace Belridor.Gulliver.QuantumResi.Reports
{
    #region LoopLayoutReportCommonDataForView

    public class LoopLayoutReportCommonDataForView : GraphicalReportCommonDataForView<LoopLayoutReportCommonDataForView>
    {
        private LoopLayoutReportCommonDataForView()
        {
        }

        /// <summary>
        /// The view-side common data pairs with the view-side layout data, never the export one.
        /// </summary>
        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get { return Singleton<LoopLayoutReportDataForView>.Instance; }
        }

        /// <summary>
        /// Clearing passes this class's own singleton to Singleton cleanup; the export class adds
        /// no ClearData of its own.
        /// </summary>
        public override void ClearData()
        {
            Singleton<LoopLayoutReportCommonDataForView>.Cleanup();
        }
    }
    #endregion //LoopLayoutReportCommonDataForView

    #region LoopLayoutReportCommonDataForExport

    public class LoopLayoutReportCommonDataForExport : GraphicalReportCommonDataForExport<LoopLayoutReportCommonDataForExport>
    {
        private LoopLayoutReportCommonDataForExport()
        {
        }

        /// <summary>
        /// The export-side common data pairs with the export-side layout data singleton.
        /// </summary>
        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get { return Singleton<LoopLayoutReportDataForExport>.Instance; }
        }
    }
    #endregion //LoopLayoutReportCommonDataForExport
}
