/*
 * Assembles the load wiring report screen. The parameters view composer is placed in
 * "ReportParameterRegion", and both this container and the supplied report view composer are named
 * "LoadWiringReportView".
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;
/// <summary>
/// Container Composer class for Load Wiring Report
/// </summary>
public class LoadWiringViewComposer : ReportContainerViewComposer
{
    #region Constructors
    /// <summary>
    /// Constructor for Load Wiring Container Composer
    /// </summary>
    /// <param name="loadWiringViewModel">The load wiring view model.</param>
    /// <param name="loadWiringReportParametersViewComposer">The load wiring report parameters view composer.</param>
    /// <param name="reportViewComposer">The report view composer.</param>
    public LoadWiringViewComposer(LoadWiringViewModel loadWiringViewModel, ViewComposer<LoadWiringReportParametersViewModel, LoadWiringReportParametersView> loadWiringReportParametersViewComposer,
        ReportViewComposer reportViewComposer)
        : base(loadWiringViewModel, reportViewComposer)
    {
        this.AddViewComposerToRegion("ReportParameterRegion", loadWiringReportParametersViewComposer);
        // The supplied report view composer is renamed here, replacing any name it had before.
        reportViewComposer.ViewName = "LoadWiringReportView";
        //set the ViewName property
        this.ViewName = "LoadWiringReportView";
    }
    #endregion        
}
