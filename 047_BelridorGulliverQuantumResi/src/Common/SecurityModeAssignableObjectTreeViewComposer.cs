/*
 * Binds the security-mode tree view model to its view: the constructor hands the model to the base
 * composer, and CreateView looks up a SecurityModeAssignableObjectTreeView under ViewName.
 */
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common;

public class SecurityModeAssignableObjectTreeViewComposer : AssignableObjectTreeViewComposer
{
    public SecurityModeAssignableObjectTreeViewComposer(SecurityModeAssignableObjectTreeViewModel assignableObjectTreeViewModel) : base(assignableObjectTreeViewModel)
    {
    }

    protected override IView CreateView()
    {
        return ServiceLocator.GetView(typeof(SecurityModeAssignableObjectTreeView), ViewName);
    }
}
