/*
 * Export variant of the large-size title-block composer. It takes the export view models,
 * registers only the legend composer, and sets no ViewName.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;
public class DSizeTitleBlockContentViewComposerForExport : CompositeViewComposer<DSizeTitleBlockContentView>
{
    public DSizeTitleBlockContentViewComposerForExport(LoopLayoutTitleBlockViewModelForExport loopLayoutTitleBlockViewModel,
        ViewComposer<LoopLayoutLegendViewModelForExport, LoopLayoutLegendView> loopLayoutLegendViewComposer) : base(loopLayoutTitleBlockViewModel)
    {
        this.AddViewComposerToRegion("LoopLayoutLegendRegion", loopLayoutLegendViewComposer);
    }
}
