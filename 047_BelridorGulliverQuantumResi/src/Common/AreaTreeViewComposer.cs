/*
 * Composes the area tree view around the given AreaTreeViewModel, leaving all the work to the
 * CompositeViewComposer base.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class AreaTreeViewComposer : CompositeViewComposer<AreaTreeView>
    {
        public AreaTreeViewComposer(AreaTreeViewModel areaTreeViewModel)
            : base(areaTreeViewModel)
        {

        }
    }
}
