/*
 * Composes the sensor diagnostics tab from its content view model and two injected child
 * composers. It places the left and right panes into the two regions that the content view's grid
 * declares, and names each pane's view.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class DiagnosticsSensorContentViewComposer:CompositeViewComposer<DiagnosticsSensorContentView>
    {
        public DiagnosticsSensorContentViewComposer(DiagnosticsSensorContentViewModel viewModel, ViewComposer<DiagnosticsSensorLeftViewModel,DiagnosticsSensorLeftView> diagnosticsSensorLeftViewComposer,
            ViewComposer<DiagnosticsSensorRightViewModel, DiagnosticsSensorRightView> diagnosticsSensorRightViewComposer) : base(viewModel)
        {
            // These region names must match the RegionName values in
            // DiagnosticsSensorContentView.xaml, or the panes are not placed in the grid.
            AddViewComposerToRegion("DiagnosticsSensorLeftRegion", diagnosticsSensorLeftViewComposer);
            AddViewComposerToRegion("DiagnosticsSensorRightRegion", diagnosticsSensorRightViewComposer);

            diagnosticsSensorLeftViewComposer.ViewName = "DiagnosticsSensorLeftView";
            diagnosticsSensorRightViewComposer.ViewName = "DiagnosticsSensorRightView";
        }
    }
}
