/*
 * Connects the DMX schedule report to the report container UI. The composer places the parameters
 * view in the report parameter region and gives the container and the inner report view the same
 * view name. The view model supplies the single DMXSchedule template.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.ReportingFramework;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    #region View Composer Class

    /// <summary>
    /// Inherits from report container view Composer
    /// </summary>
    public class DMXScheduleViewComposer : ReportContainerViewComposer 
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DMXScheduleViewComposer"/> class. 
        /// </summary>
        /// <param name="dmxScheduleViewModel">
        /// The report viewmodel for DMX schedule report
        /// </param>
        /// <param name="dmxSchedulerReportParametersViewComposer">
        /// Composer for DMX schedule report parameter view
        /// </param>
        /// <param name="reportViewComposer">
        /// Report view composer
        /// </param>
        public DMXScheduleViewComposer(DMXScheduleViewModel dmxScheduleViewModel, ViewComposer<DMXScheduleReportParametersViewModel, DMXScheduleReportParametersView> dmxSchedulerReportParametersViewComposer, ReportViewComposer reportViewComposer)
            : base(dmxScheduleViewModel, reportViewComposer)
        {
            // Parameter controls are hosted in the region named ReportParameterRegion.
            this.AddViewComposerToRegion("ReportParameterRegion", dmxSchedulerReportParametersViewComposer);
            // The inner report view and this container share one view name.
            reportViewComposer.ViewName = "DMXScheduleReportView";
            this.ViewName = "DMXScheduleReportView";
        }
        #endregion Constructor
    }
    #endregion View Composer Class
    #region View Model Class

    /// <summary>
    /// Inherits from report container view model
    /// </summary>
    public class DMXScheduleViewModel:ReportContainerViewModel
    {  
        #region Methods.Overriden.

        /// <summary>
        /// Gets all report templates for list of parents.
        /// </summary>
        protected override ReportTemplateModelView[] ReportTemplates
        {
            // A new one-element array holding the project's DMXSchedule template is built on every
            // get, so callers always see exactly one template.
            get { return new[] { ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.DMXScheduleReport) }; }
        }
        #endregion
    }
    #endregion  View Model Class
}
