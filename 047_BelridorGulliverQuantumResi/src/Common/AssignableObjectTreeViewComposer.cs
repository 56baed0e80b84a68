/*
 * Abstract base that passes the tree view model to the shared composite composer for
 * AssignableObjectTreeView.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public abstract class AssignableObjectTreeViewComposer : Belridor.Gulliver.UIFramework.WpfCore.CompositeViewComposer<AssignableObjectTreeView>
    {
        public AssignableObjectTreeViewComposer(AssignableObjectTreeViewModel assignableObjectTreeViewModel)
            : base(assignableObjectTreeViewModel)
        {
        }
    }
}
