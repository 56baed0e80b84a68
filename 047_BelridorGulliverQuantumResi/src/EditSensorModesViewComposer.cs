/*
 * Pairs the injected EditSensorModesViewModel with an EditSensorModesView: the base composer
 * receives the view model, and CreateView asks the service locator for the view.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    public class EditSensorModesViewComposer : ViewComposer
    {
        public EditSensorModesViewComposer(EditSensorModesViewModel editSensorModesViewModel)
            : base(editSensorModesViewModel)
        {
        }

        protected override IView CreateView()
        {
            return this.ServiceLocator.GetView(typeof(EditSensorModesView));
        }
    }
}
