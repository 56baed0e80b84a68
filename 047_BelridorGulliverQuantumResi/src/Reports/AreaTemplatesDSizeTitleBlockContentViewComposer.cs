/*
 * Composes the on-screen D-size title-block page. The title-block view model backs the composite
 * view, and the RCP and legend composers fill the regions named LoopLayoutRCPRegion and
 * LoopLayoutLegendRegion.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using ViewComposer = Belridor.Gulliver.UIFramework.WpfCore.ViewComposer;

namespace Belridor.Gulliver.QuantumResi.Reports
{
	public class AreaTemplatesDSizeTitleBlockContentViewComposer : CompositeViewComposer<AreaTemplatesDSizeTitleBlockContentView>
	{
		public AreaTemplatesDSizeTitleBlockContentViewComposer(AreaTemplatesTitleBlockViewModel titleBlockViewModel, ViewComposer<AreaTemplatesRCPViewModel, AreaTemplatesRCPView> rcpViewComposer, ViewComposer<AreaTemplatesLegendViewModel, AreaTemplatesLegendView> legendViewComposer) : base(titleBlockViewModel)
		{
			// The export variant of this composer leaves ViewName unset.
			ViewName = "AreaTemplatesDSizeTitleBlockContentView";
			
			AddViewComposerToRegion("LoopLayoutRCPRegion", rcpViewComposer);
			AddViewComposerToRegion("LoopLayoutLegendRegion", legendViewComposer);
		}
	}
}
