/*
 * Builds the project information host view and places the project information view, composed from
 * the ProjectWizard namespace, into its ProjectInformationRegion; the child composer is named
 * before it is added to the region.
 */
using Belridor.Gulliver.QuantumResi.ProjectWizard;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    public class ProjectInformationMainViewComposer : CompositeViewComposer<ProjectInformationMainView>
    {
        public ProjectInformationMainViewComposer(ProjectInformationMainViewModel viewModel, ProjectInformationViewComposer projectInformationViewComposer)
            : base(viewModel)
        {
            projectInformationViewComposer.ViewName = "ProjectInformationView";
            AddViewComposerToRegion("ProjectInformationRegion", projectInformationViewComposer);
        }
    }
}
