/*
 * Builds the diagnostics content view by placing three child view composers (the left tree, the
 * right pane and the processor view) into named regions of the composite view, with the content
 * view model going to the base composer. It also sets each child composer's view name to its view
 * type's name.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class DiagnosticsLeapDevicesContentViewComposer : CompositeViewComposer<DiagnosticsLeapDevicesContentView>
    {
        public DiagnosticsLeapDevicesContentViewComposer(DiagnosticsLeapDevicesContentViewModel viewModel,
            ViewComposer<DiagnosticsLeapDevicesLeftViewModel, DiagnosticsLeapDevicesLeftView> DiagnosticsLeapDevicesLeftViewComposer,
            ViewComposer<DiagnosticsLeapDevicesRightViewModel, DiagnosticsLeapDevicesRightView> DiagnosticsLeapDevicesRightViewComposer,
            ViewComposer<DiagnosticsProcessorViewModel, DiagnosticsProcessorView> DiagnosticsProcessorViewComposer)
            : base(viewModel)
        {
            // The region key strings are the only link between a child composer and its slot, so
            // each key must be matched by text.
            AddViewComposerToRegion("DiagnosticsLeapDevicesLeftRegion", DiagnosticsLeapDevicesLeftViewComposer);
            AddViewComposerToRegion("DiagnosticsLeapDevicesRightRegion", DiagnosticsLeapDevicesRightViewComposer);
            AddViewComposerToRegion("DiagnosticsProcessorRegion", DiagnosticsProcessorViewComposer);

            // The view names come from nameof, so they follow the view classes when those are
            // renamed.
            DiagnosticsLeapDevicesLeftViewComposer.ViewName = nameof(DiagnosticsLeapDevicesLeftView);
            DiagnosticsLeapDevicesRightViewComposer.ViewName = nameof(DiagnosticsLeapDevicesRightView);
            DiagnosticsProcessorViewComposer.ViewName = nameof(DiagnosticsProcessorView);
        }
    }
}
