/*
 * Wraps the vacation tree view model in the shared assignable-object tree composer. It resolves
 * its view from the service locator as a VacationModeAssignableObjectTreeView under the current
 * ViewName.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class VacationModeAssignableObjectTreeViewComposer : AssignableObjectTreeViewComposer
    {
        public VacationModeAssignableObjectTreeViewComposer(VacationModeAssignableObjectTreeViewModel assignableObjectTreeViewModel) :
            base(assignableObjectTreeViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(VacationModeAssignableObjectTreeView), ViewName);
        }
    }
}
