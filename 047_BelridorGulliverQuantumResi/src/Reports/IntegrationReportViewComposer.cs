/*
 * Composes the integration report screen on top of the report container composer. The parameters
 * panel's composer is placed in the ReportParameterRegion, and both this composer and the inner
 * report composer get the view name IntegrationReportView.
 */
using System.Windows;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Class defining Content Region for Integration REport
    /// </summary>
    public class IntegrationReportViewComposer : ReportContainerViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the IntegrationReportViewComposer class
        /// </summary>
        /// <param name="integrationReportViewModel">IntegrationReport view Model</param>
        /// <param name="integrationReportParametersViewComposer">Integration report parameters view composer</param>
        /// <param name="reportViewComposer">Report view composer</param>
        public IntegrationReportViewComposer(IntegrationReportViewModel integrationReportViewModel, IntegrationReportParametersViewComposer integrationReportParametersViewComposer, ReportViewComposer reportViewComposer)
            : base(integrationReportViewModel, reportViewComposer)
        {

            // The region gets exactly one composer, the integration parameters panel.
            this.AddViewComposerToRegion("ReportParameterRegion", new ViewComposer[] { integrationReportParametersViewComposer });

            // The inner report composer and this container share one view name, set after the
            // region is filled.
            reportViewComposer.ViewName = "IntegrationReportView";
            ViewName = "IntegrationReportView";
        }
    }
}
