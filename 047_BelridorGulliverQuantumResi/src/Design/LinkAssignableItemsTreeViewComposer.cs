/*
 * Passes the tree's view model to the base composer and supplies its view by resolving
 * LinkAssignableItemsTreeView through the service locator.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class LinkAssignableItemsTreeViewComposer : ViewComposer
    {
        public LinkAssignableItemsTreeViewComposer(LinkAssignableItemsTreeViewModel linkAssignableItemsTreeViewModel)
            : base(linkAssignableItemsTreeViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof (LinkAssignableItemsTreeView));
        }
    }
}
