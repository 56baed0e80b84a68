/*
 * Composer that gets the sensor reading view from the service locator and hands the injected view
 * model to the ViewComposer base, for the Quantum and QSQuantumWired product types.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    [ValidProductTypesAttribute(ProductTypes = new[] { ProductType.Quantum, ProductType.QSQuantumWired })]
    public class DiagnosticsSensorReadingViewComposer : ViewComposer
    {
        protected override IView CreateView()
        {
            // Looks the view up by its type and ViewName; the as cast gives null if the result is
            // not an IView.
            return ServiceLocator.GetView(typeof(DiagnosticsSensorReadingView), ViewName) as IView;
        }

        public DiagnosticsSensorReadingViewComposer(DiagnosticsSensorReadingViewModel diagnosticsSensorReadingViewModel) : base(diagnosticsSensorReadingViewModel)
        {
        }
    }
}
