/*
 * Builds the template view around its view model and nests the area tree composer inside it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class AreaTemplateViewComposer : CompositeViewComposer<AreaTemplateView>
    {      
        public AreaTemplateViewComposer(AreaTemplateViewModel areaTemplateViewModel,
                                        AreaFunctionsAreasTreeViewComposer areaFunctionsAreasTreeViewComposer) : base(areaTemplateViewModel)
        {
            // The region name must match the name that the view's layout declares for the
            // associated-areas tree.
            AddViewComposerToRegion("AreaFunctionsAssociatedAreasRegion", areaFunctionsAreasTreeViewComposer);
        }
    }
}
