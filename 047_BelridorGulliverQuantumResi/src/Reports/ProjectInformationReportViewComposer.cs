/*
 * Builds the project-information report container. The report view model and the shared report
 * view composer go to the base class, and the parameters view composer is placed in the region
 * named ReportParameterRegion. This container's view and the inner report view are both given the
 * name ProjectInformationReportView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Reports view composer is to compose content of numerous report view.
/// Based on preferences of report(any change happens in preference), content for respective report view gets composed.
/// </summary>
public class ProjectInformationReportViewComposer : ReportContainerViewComposer
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ProjectInformationReportViewComposer"/> class.
    /// </summary>
    /// <param name="projectInfoReportViewModel">The project info report view model.</param>
    /// <param name="projectInfoReportParametersViewComposer">The project info report parameters view composer.</param>
    public ProjectInformationReportViewComposer(ProjectInformationReportViewModel projectInfoReportViewModel, ViewComposer<ProjectInformationReportParametersViewModel, ProjectInformationReportParametersView> projectInfoReportParametersViewComposer, ReportViewComposer reportViewComposer) : base(projectInfoReportViewModel, reportViewComposer)
    {
        AddViewComposerToRegion("ReportParameterRegion", projectInfoReportParametersViewComposer);
        // The inner report composer and this container are given the same view name.
        reportViewComposer.ViewName = "ProjectInformationReportView";
        ViewName = "ProjectInformationReportView";
    }
}
