/*
 * Builds the wiring report screen. It hands the wiring view model and the shared report composer
 * to the container base, places the parameters composer into its region, and gives the report and
 * container views the same name.
 */
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Wiring View Composer
    /// </summary>
    public class WiringViewComposer : ReportContainerViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the WiringViewComposer class.
        /// </summary>
        /// <param name="wiringViewModel">The Wiring view model.</param>
        /// <param name="wiringReportParametersViewComposer">The wiring report parameters view composer.</param>
        /// <param name="reportViewComposer">The report view composer.</param>
        public WiringViewComposer(
            WiringViewModel wiringViewModel,
            WiringReportParametersViewComposer wiringReportParametersViewComposer,
            ReportViewComposer reportViewComposer)
            : base(wiringViewModel, reportViewComposer)
        {
            // This runs after the base constructor has received the view model and report
            // composer, so the region is filled on a container that is already set up.
            this.AddViewComposerToRegion("ReportParameterRegion", wiringReportParametersViewComposer);
            // The inner report composer and this container both get the view name
            // WiringReportView.
            reportViewComposer.ViewName = "WiringReportView";
            this.ViewName = "WiringReportView";
        }
    }
}
