/*
 * Hands its view model to the base composer, then builds the matching view by asking the service
 * locator for ProjectInformationView under this composer's view name.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard
{
    public class ProjectInformationViewComposer : ViewComposer
    {
        #region Constructors

        public ProjectInformationViewComposer(ProjectInformationViewModel projectInformationViewModel)
            : base(projectInformationViewModel)
        {
        }

        #endregion Constructors

        #region Overrides

        protected override IView CreateView()
        {
            // The lookup uses the view type together with ViewName.
            return this.ServiceLocator.GetView(typeof(ProjectInformationView),ViewName);
        }

        #endregion Overrides
    }
}
