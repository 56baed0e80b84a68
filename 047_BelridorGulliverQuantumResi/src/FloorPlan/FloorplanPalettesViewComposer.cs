/*
 * Written here (not in the first commit): composes the floor plan's palettes, which
 * CanvasContentViewComposer places in the "FloorPlanPalettesRegion": each palette's content composer
 * goes into the region its PaletteData names (the navigation palette's region is filled by
 * CanvasContentViewComposer itself). The layers palette has no view model in the first commit, so it
 * gets no content here.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class FloorplanPalettesViewComposer : CompositeViewComposer<FloorPlanPalettesView>
    {
        public FloorplanPalettesViewComposer(
            FloorPlanPalettesViewModel floorPlanPalettesViewModel,
            ViewComposer<FloorPlanDevicePanelViewModel, FloorPlanDevicePanelContentView> devicePanelViewComposer,
            ViewComposer<FloorPlanFixturePanelViewModel, FloorPlanFixturePanelContentView> fixturePanelViewComposer,
            ViewComposer<ToolsPanelViewModel, ToolsPanelContentView> toolsPanelViewComposer,
            AreaTemplatePanelViewComposer areaTemplatePanelViewComposer,
            ShadePanelViewComposer shadePanelViewComposer,
            ViewComposer<FloorPlanRiserPanelContentViewModel, FloorPlanRiserPanelContentView> riserPanelViewComposer,
            ViewComposer<FloorPlanSmartLightsPanelViewModel, FloorPlanSmartLightsPanelContentView> smartLightsPanelViewComposer)
            : base(floorPlanPalettesViewModel)
        {
            AddViewComposerToRegion("CanvasDevicePanelContentRegion", devicePanelViewComposer);
            AddViewComposerToRegion("FloorPlanFixturePanelContentRegion", fixturePanelViewComposer);
            AddViewComposerToRegion("FloorPlanToolsPanelContentRegion", toolsPanelViewComposer);
            AddViewComposerToRegion("FloorPlanAreaTemplatePanelContentRegion", areaTemplatePanelViewComposer);
            AddViewComposerToRegion("FloorPlanShadePanelContentRegion", shadePanelViewComposer);
            AddViewComposerToRegion("FloorPlanRiserPanelContentRegion", riserPanelViewComposer);
            AddViewComposerToRegion("FloorPlanSmartLightsPanelContentRegion", smartLightsPanelViewComposer);
        }
    }
}
