/*
 * Holds the loop layout report data for the on-screen preview, reached through
 * Singleton<LoopLayoutReportDataForView>.Instance, with the common preview data as its shared
 * graphical data. Clearing it discards both the preview and the export singletons. A change of
 * page type is passed on to the area templates and shade drive reports, but only while those
 * reports are visible and loaded.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Linq;


namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Loop Layout Report data for View
    /// </summary>
    public class LoopLayoutReportDataForView : LoopLayoutReportData<LoopLayoutReportDataForView>
    {
        #region Constructor

        /// <summary>
        /// There is no public constructor, so instances are reached through the Singleton wrapper,
        /// as the rest of the document does.
        /// </summary>
        private LoopLayoutReportDataForView() { }

        #endregion Constructor

        #region Overridden methods

        /// <summary>
        /// Gets the graphical report common data.
        /// </summary>
        protected override IGraphicalReportCommonData GraphicalReportCommonData => Singleton<LoopLayoutReportCommonDataForView>.Instance;

        /// <summary>
        /// Clears the data.
        /// </summary>
        public override void ClearData()
        {
            // Clear data for general canvas and layers control for report preview and report print.
            Singleton<LoopLayoutReportDataForExport>.Cleanup();
            // The export singleton is cleaned up here too, so clearing the preview also drops the
            // data that print and PDF export read.
            Singleton<LoopLayoutReportDataForView>.Cleanup();
        }

        /// <summary>
        /// Called when [selected floor plan report page type changed].
        /// </summary>
        protected override void OnSelectedFloorPlanReportPageTypeChanged()
        {
            // The base handler runs first, so this instance's SelectedFloorPlanReportPageType is
            // settled before it is copied to the other reports.
            base.OnSelectedFloorPlanReportPageTypeChanged();

            //Update data for templates page and drive shades list page
            if (ReportOption.GetAllOptions().Any((report) => report.ReportType == ReportType.GraphicalAreaTemplates && report.IsReportVisible && report.IsReportLoaded))
            {
                // Skipped when no area templates report option is visible and loaded, which leaves
                // that report's page type as it was.
                Singleton<GraphicalAreaTemplatesReportData>.Instance.SelectedFloorPlanReportPageType = SelectedFloorPlanReportPageType;
            }
            if (ReportOption.GetAllOptions().Any((report) => report.ReportType == ReportType.ShadeDriveLayout && report.IsReportVisible && report.IsReportLoaded))
            {
                // Uses the same visible-and-loaded test for the shade drive layout report.
                Singleton<ShadeDriveLayoutReportData>.Instance.SelectedFloorPlanReportPageType = SelectedFloorPlanReportPageType;
            }
        }
        #endregion Overridden methods
    }
}
