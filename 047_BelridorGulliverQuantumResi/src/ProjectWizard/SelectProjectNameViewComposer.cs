/*
 * Pairs the project-name view model with its view, which it gets from the service locator when the
 * view is created.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard
{
    public class SelectProjectNameViewComposer : ViewComposer
    {
        public SelectProjectNameViewComposer(SelectProjectNameViewModel SelectProjectNameViewModel)
            : base(SelectProjectNameViewModel)
        {
        }

        protected override IView CreateView()
        {
            return base.ServiceLocator.GetView(typeof(SelectProjectNameView));
        }
    }
}
