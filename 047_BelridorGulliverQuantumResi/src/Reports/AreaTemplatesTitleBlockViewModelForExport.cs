/*
 * Reuses the title block heading and refresh logic but swaps the common data for the export
 * singleton. An exported title block therefore reads the export selection while its layout data
 * stays shared with the view.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.CoreInfrastructure;

    /// <summary>View model for exporting title block - [ Outer Most ]</summary>
    public class AreaTemplatesTitleBlockViewModelForExport : AreaTemplatesTitleBlockViewModel
    {
        #region GraphicalTitleBlockViewModel implementation

        /// <summary>Gets CommonDataForView to expose data.</summary>
        protected override IGraphicalReportCommonData ReportCommonData
        {
            get
            {
                return Singleton<GraphicalAreaTemplatesCommonDataForExport>.Instance;
            }
        }
        #endregion
    }
}
