/*
 * Assembles the PoE connection report screen on top of ReportContainerViewComposer. The base
 * receives the PoE connection report view model and the shared report view composer. The
 * constructor then puts the PoE parameters composer into the parameter region. It names both
 * composers with the same view name.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using System.Windows;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// PoEConnectionReportViewComposer class.
    /// </summary>
    public class PoEConnectionReportViewComposer : ReportContainerViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PoEConnectionReportViewComposer" /> class.
        /// </summary>
        /// <param name="poeConnectionReportViewModel">The PoEConnection report view model.</param>
        /// <param name="poeConnectionReportParametersViewComposer">The PoEConnection report parameters view composer.</param>
        /// <param name="reportViewComposer">The report view composer.</param>
        public PoEConnectionReportViewComposer(
            PoEConnectionReportViewModel poeConnectionReportViewModel,
            ViewComposer<PoEConnectionReportParametersViewModel, PoEConnectionReportParametersView> poeConnectionReportParametersViewComposer,
            ReportViewComposer reportViewComposer)
            : base(poeConnectionReportViewModel, reportViewComposer)
        {
            // The PoE parameters view goes into "ReportParameterRegion", which the container view
            // must provide.
            AddViewComposerToRegion("ReportParameterRegion", poeConnectionReportParametersViewComposer);
            // The inner report composer is renamed to "PoEConnectionReportView" to match this
            // composer's own view name.
            reportViewComposer.ViewName = "PoEConnectionReportView";
            ViewName = "PoEConnectionReportView";
        }
    }
}
