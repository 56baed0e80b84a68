/*
 * Composes the large-size title-block page from the title-block view model. It names the view and
 * registers the RCP and legend composers under the region names LoopLayoutRCPRegion and
 * LoopLayoutLegendRegion.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;
public class DSizeTitleBlockContentViewComposer : CompositeViewComposer<DSizeTitleBlockContentView>
{
    public DSizeTitleBlockContentViewComposer(LoopLayoutTitleBlockViewModel loopLayoutTitleBlockViewModel, 
        ViewComposer<LoopLayoutRCPViewModel, LoopLayoutRCPView> loopLayoutRCPViewComposer,
        ViewComposer<LoopLayoutLegendViewModel, LoopLayoutLegendView> loopLayoutLegendViewComposer) : base(loopLayoutTitleBlockViewModel)
    {
        this.ViewName = "DSizeTitleBlockContentView";
        this.AddViewComposerToRegion("LoopLayoutRCPRegion", loopLayoutRCPViewComposer);
        this.AddViewComposerToRegion("LoopLayoutLegendRegion", loopLayoutLegendViewComposer);
    }
}
