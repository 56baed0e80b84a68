/*
 * Binds the load-shed assignable-object tree view model to its view: the constructor passes the
 * model to the base composer, and CreateView returns a LoadShedAssignableObjectTreeView looked up
 * under ViewName.
 */
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common;

public class LoadShedAssignableObjTreeViewComposer : AssignableObjectTreeViewComposer
{
    #region Constructor
    public LoadShedAssignableObjTreeViewComposer(LoadShedAssignableObjectTreeViewModel assignableObjectTreeViewModel) : base(assignableObjectTreeViewModel)
    {
    }
    #endregion

    /// <summary>
    /// Used API from CompositionServiceLocator to create the required view instance
    /// </summary>
    protected override IView CreateView()
    {
        return ServiceLocator.GetView(typeof(LoadShedAssignableObjectTreeView), ViewName);
    }
}
