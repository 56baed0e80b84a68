/*
 * Export variant of the letter-size floor-plan composer. It takes the export view models,
 * registers only the legend composer, and sets no ViewName.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;
public class LetterSizeFloorPlanContentViewComposerForExport : CompositeViewComposer<LetterSizeFloorPlanContentView>
{
    public LetterSizeFloorPlanContentViewComposerForExport(LoopLayoutTitleBlockViewModelForExport loopLayoutTitleBlockViewModel,
        ViewComposer<LoopLayoutLegendViewModelForExport, LoopLayoutLegendView> loopLayoutLegendViewComposer) : base(loopLayoutTitleBlockViewModel)
    {
        this.AddViewComposerToRegion("LoopLayoutLegendRegion", loopLayoutLegendViewComposer);
    }
}
