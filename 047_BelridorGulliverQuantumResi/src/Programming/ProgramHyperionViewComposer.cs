/*
 * Composite composer for the Hyperion programming screen, offered only for the QuantumResi and
 * QuantumCoreResi product types. It backs the screen with ProgramHyperionViewModel and places
 * three child composers, for the basic, advanced and override settings, into named regions of the
 * composite view.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QuantumResi, ProductType.QuantumCoreResi })]
    public class ProgramHyperionViewComposer : CompositeViewComposer
        <ProgramHyperionView>
    {
        public ProgramHyperionViewComposer
            ( ProgramHyperionViewModel programHyperionViewModel
            , HyperionBasicViewComposer hyperionBasicViewComposer
            , HyperionAdvancedViewComposer hyperionAdvancedViewComposer
            , HyperionOverrideViewComposer hyperionOverrideViewComposer
            )
            : base(programHyperionViewModel)
        {
            // Each child composer is given its view name before it is added to its region, so the
            // name is set by the time the region receives it.
            hyperionBasicViewComposer.ViewName = "HyperionBasicView";
            hyperionAdvancedViewComposer.ViewName = "HyperionAdvancedView";
            hyperionOverrideViewComposer.ViewName = "HyperionOverrideView";
            AddViewComposerToRegion("HyperionBasicViewRegion", hyperionBasicViewComposer);
            AddViewComposerToRegion("HyperionAdvancedViewRegion", hyperionAdvancedViewComposer);
            AddViewComposerToRegion("HyperionOverrideViewRegion", hyperionOverrideViewComposer);
        }
    }
}
