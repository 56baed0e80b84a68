/*
 * Composes the letter-size floor-plan page from the title-block view model. It names the view and
 * registers the RCP and legend composers under LoopLayoutRCPRegion and LoopLayoutLegendRegion.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;
public class LetterSizeFloorPlanContentViewComposer : CompositeViewComposer<LetterSizeFloorPlanContentView>
{
    public LetterSizeFloorPlanContentViewComposer(LoopLayoutTitleBlockViewModel loopLayoutTitleBlockViewModel, 
        ViewComposer<LoopLayoutRCPViewModel, LoopLayoutRCPView> loopLayoutRCPViewComposer,
        ViewComposer<LoopLayoutLegendViewModel, LoopLayoutLegendView> loopLayoutLegendViewComposer) : base(loopLayoutTitleBlockViewModel)
    {
        this.ViewName = "LetterSizeFloorPlanContentView";
        this.AddViewComposerToRegion("LoopLayoutRCPRegion", loopLayoutRCPViewComposer);
        this.AddViewComposerToRegion("LoopLayoutLegendRegion", loopLayoutLegendViewComposer);
    }
}
