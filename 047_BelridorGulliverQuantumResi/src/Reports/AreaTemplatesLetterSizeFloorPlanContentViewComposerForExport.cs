/*
 * Export counterpart of the letter-size floor-plan composer. It takes the export title-block view
 * model and only a legend composer bound to the export legend view model, so no RCP region is
 * filled and ViewName is not set.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using ViewComposer = Belridor.Gulliver.UIFramework.WpfCore.ViewComposer;

namespace Belridor.Gulliver.QuantumResi.Reports
{
	public class AreaTemplatesLetterSizeFloorPlanContentViewComposerForExport : CompositeViewComposer<AreaTemplatesLetterSizeFloorPlanContentView>
	{
		public AreaTemplatesLetterSizeFloorPlanContentViewComposerForExport(AreaTemplatesTitleBlockViewModelForExport titleBlockViewModel, ViewComposer<AreaTemplatesLegendViewModelForExport, AreaTemplatesLegendView> legendViewComposer) : base(titleBlockViewModel)
		{
			AddViewComposerToRegion("LoopLayoutLegendRegion", legendViewComposer);
		}
	}
}
