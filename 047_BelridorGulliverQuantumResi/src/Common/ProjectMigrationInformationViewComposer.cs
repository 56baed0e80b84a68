/*
 * Builds the project migration information view for a given view model. The model goes to the
 * ViewComposer base, and CreateView resolves the view through ServiceLocator by type and ViewName.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class ProjectMigrationInformationViewComposer : ViewComposer
    {
        public ProjectMigrationInformationViewComposer(ProjectMigrationInformationViewModel athenaMigrationInformationViewModel)
            : base(athenaMigrationInformationViewModel)
        {
        }

        protected override UIFramework.WpfCore.IView CreateView()
        {
            return ServiceLocator.GetView(typeof(ProjectMigrationInformationView), ViewName);
        }
    }
}
