/*
 * Builds the report package settings view for its view model, resolving the view type through the
 * base composer's service locator.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ReportPackageParametersViewComposer : ViewComposer
    {
        public ReportPackageParametersViewComposer(ReportPackageParametersViewModel reportPackageParametersViewModel)
            : base(reportPackageParametersViewModel)
        {

        }

        protected override IView CreateView()
        {
            return this.ServiceLocator.GetView(typeof(ReportPackageParametersView));
        }
    }
}
