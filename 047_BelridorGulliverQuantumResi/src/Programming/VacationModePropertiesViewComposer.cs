/*
 * Wraps the properties view model and, when its view is needed, resolves a
 * VacationModePropertiesView from the service locator under the composer's current ViewName.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class VacationModePropertiesViewComposer : ViewComposer
    {
        public VacationModePropertiesViewComposer(VacationModePropertiesViewModel vacationModePropertiesViewModel) :
            base(vacationModePropertiesViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(VacationModePropertiesView), ViewName);
        }
    }
}
