/*
 * Composes the device preferences screen by passing its view model to the base composer.
 */
using Belridor.Gulliver.QuantumResi.ProjectSetting;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    public class DevicePreferencesViewComposer : ViewComposer
    {
        public DevicePreferencesViewComposer(DevicePreferencesViewModel viewModel) : base(viewModel)
        {
        }

        protected override IView CreateView()
        {
            // The view is resolved through the ServiceLocator by its type rather than constructed
            // here.
            return this.ServiceLocator.GetView(typeof(DevicePreferencesView));
        }
    }
}
