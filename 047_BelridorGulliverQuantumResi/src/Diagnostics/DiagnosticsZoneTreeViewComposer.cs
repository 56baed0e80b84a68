/*
 * Builds the zone tree panel: the view model goes to the base ViewComposer, and CreateView gets
 * the view from the service locator.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class DiagnosticsZoneTreeViewComposer : ViewComposer
    {
        public DiagnosticsZoneTreeViewComposer(DiagnosticsZoneTreeViewModel viewModel) : base(viewModel) { }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(DiagnosticsZoneTreeView));
        }
    }
}
