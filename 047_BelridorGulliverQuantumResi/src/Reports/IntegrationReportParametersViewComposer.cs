/*
 * Links the integration report parameters view model to its view: the base composer receives the
 * view model, and CreateView resolves IntegrationReportParametersView through the service locator
 * by type.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class IntegrationReportParametersViewComposer : ViewComposer
    {
        public IntegrationReportParametersViewComposer(IntegrationReportParametersViewModel integrationReportParametersViewModel)
            : base(integrationReportParametersViewModel)
        {
        }

        protected override IView CreateView()
        {
            return base.ServiceLocator.GetView(typeof(IntegrationReportParametersView));
        }
    }
}
