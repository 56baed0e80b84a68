/*
 * Passes the options view model to the base composer; CreateView fetches a ProjectOptionsView from
 * the service locator under ViewName.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard
{
    public class ProjectOptionsViewComposer : ViewComposer
    {
        public ProjectOptionsViewComposer(ProjectOptionsViewModel projectOptionsViewModel) : base(projectOptionsViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(ProjectOptionsView), ViewName);
        }
    }
}
