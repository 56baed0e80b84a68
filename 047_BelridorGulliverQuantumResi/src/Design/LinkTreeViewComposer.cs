/*
 * Composes the link tree view with its view model, passing the model to the base composer and
 * adding nothing else.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi.Common;


namespace Belridor.Gulliver.QuantumResi.Design
{
    public class LinkTreeViewComposer : CompositeViewComposer<LinkTreeView>
    {
        public LinkTreeViewComposer(LinkTreeViewModel linkTreeViewModel) : base(linkTreeViewModel)
        {
        }
    }
}
