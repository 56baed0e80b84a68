/*
 * Builds the ballast diagnostics content view from its view model and two child view composers,
 * one placed in a left region and one in a right region.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class DiagnosticsBallastContentViewComposer : CompositeViewComposer<DiagnosticsBallastContentView>
    {
        public DiagnosticsBallastContentViewComposer(DiagnosticsBallastContentViewModel viewModel, 
            ViewComposer<DiagnosticsBallastLeftViewModel, DiagnosticsBallastLeftView> diagnosticsBallastLeftViewComposer,
            ViewComposer<DiagnosticsBallastRightViewModel, DiagnosticsBallastRightView> diagnosticsBallastRightViewComposer) :
            base(viewModel)
        {
            // Children are tied to regions only by these string literals, so renaming a region
            // means changing these strings as well.
            AddViewComposerToRegion("DiagnosticsBallastLeftRegion", diagnosticsBallastLeftViewComposer);
            AddViewComposerToRegion("DiagnosticsBallastRightRegion", diagnosticsBallastRightViewComposer);
            diagnosticsBallastLeftViewComposer.ViewName = "DiagnosticsBallastLeftView";
            diagnosticsBallastRightViewComposer.ViewName = "DiagnosticsBallastRightView";
        }
    }
}
