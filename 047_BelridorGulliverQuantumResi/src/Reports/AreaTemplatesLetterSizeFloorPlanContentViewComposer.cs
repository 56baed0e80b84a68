/*
 * Composes the on-screen letter-size floor-plan page. The title-block view model backs the
 * composite view, and the RCP and legend composers fill the regions named LoopLayoutRCPRegion and
 * LoopLayoutLegendRegion.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using ViewComposer = Belridor.Gulliver.UIFramework.WpfCore.ViewComposer;

namespace Belridor.Gulliver.QuantumResi.Reports
{
	public class AreaTemplatesLetterSizeFloorPlanContentViewComposer : CompositeViewComposer<AreaTemplatesLetterSizeFloorPlanContentView>
	{
		public AreaTemplatesLetterSizeFloorPlanContentViewComposer(AreaTemplatesTitleBlockViewModel titleBlockViewModel, ViewComposer<AreaTemplatesRCPViewModel, AreaTemplatesRCPView> rcpViewComposer, ViewComposer<AreaTemplatesLegendViewModel, AreaTemplatesLegendView> legendViewComposer) : base(titleBlockViewModel)
		{
			// The export variant leaves ViewName unset.
			ViewName = "AreaTemplatesLetterSizeFloorPlanContentView";
			
			AddViewComposerToRegion("LoopLayoutRCPRegion", rcpViewComposer);
			AddViewComposerToRegion("LoopLayoutLegendRegion", legendViewComposer);
		}
	}
}
