/*
 * Hands the project-location view model to the base ViewComposer and, when a view is needed, gets
 * a ProjectLocationView from ServiceLocator by that type and ViewName.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard
{
    public class ProjectLocationViewComposer : ViewComposer
    {
        public ProjectLocationViewComposer(ProjectLocationViewModel projectLocatonViewModel)
            : base(projectLocatonViewModel)
        { }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(ProjectLocationView), ViewName);
        }
    }
}
