/*
 * Details composer for the GPD screen, limited to the product types listed in its attribute. It
 * puts the tree-and-grid composer into a named region and sets that composer's view name.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.RadioRAJI, ProductType.QuantumHC })]
    public class GPDDetailsViewComposer : CompositeViewComposer<GPDDetailsView>
    {
        public GPDDetailsViewComposer(GPDDetailsViewModel gpdDetailsViewModel, GPDTreeAndGridViewComposer gpdTreeAndGridViewComposer) : base(gpdDetailsViewModel)
        {
            AddViewComposerToRegion("PresetAssignmentTreeAndGridRegion", gpdTreeAndGridViewComposer);
            // Setting this replaces any view name the tree-and-grid composer had before, including
            // one set in its own constructor.
            gpdTreeAndGridViewComposer.ViewName = "GPDPresetAssignmentTreeAndGridView";
        }
    }
}
