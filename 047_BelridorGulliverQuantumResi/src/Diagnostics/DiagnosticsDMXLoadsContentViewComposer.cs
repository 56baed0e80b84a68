/*
 * Builds the DMX loads content view from two child composers. The tree composer is placed in the
 * left region and the details composer in the right region, and each child view is given a fixed
 * name. The content view model passed in is handed to the composite base. The child composers are
 * supplied by the caller.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Composite ViewComposer for DiagnosticsDMXLoadsContentView view consisting of DiagnosticsDMXLoadsTreeView and DiagnosticsDMXLoadsDetailsView
    /// </summary>
    public class DiagnosticsDMXLoadsContentViewComposer : CompositeViewComposer<DiagnosticsDMXLoadsContentView>
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewModel">view model for DiagnosticsDMXLoadsContent</param>
        /// <param name="diagnosticsDMXLoadsLeftViewComposer">view Composer for Diagnostics DMX Loads Tree View</param>
        /// <param name="diagnosticsDMXLoadsRightViewComposer">view Composer for Diagnostics DMX Loads Details View</param>
        public DiagnosticsDMXLoadsContentViewComposer(
            DiagnosticsDMXLoadsContentViewModel viewModel,
            ViewComposer<DiagnosticsDMXLoadsTreeViewModel, DiagnosticsDMXLoadsTreeView> diagnosticsDMXLoadsLeftViewComposer,
            ViewComposer<DiagnosticsDMXLoadsDetailsViewModel, DiagnosticsDMXLoadsDetailsView> diagnosticsDMXLoadsRightViewComposer):
            base(viewModel)
        {
            // The region names are plain strings. A mismatch with the regions the content view
            // declares is not caught when the code is compiled.
            AddViewComposerToRegion("DiagnosticsDMXLoadsLeftRegion", diagnosticsDMXLoadsLeftViewComposer);
            AddViewComposerToRegion("DiagnosticsDMXLoadsRightRegion", diagnosticsDMXLoadsRightViewComposer);

            // These view names are fixed strings, separate from the region names above; code that
            // looks up either view by name must use exactly these values.
            diagnosticsDMXLoadsLeftViewComposer.ViewName = "DiagnosticsDMXLoadsTreeView";
            diagnosticsDMXLoadsRightViewComposer.ViewName = "DiagnosticsDMXLoadsDetailsView";
        }

        #endregion
    }
}
