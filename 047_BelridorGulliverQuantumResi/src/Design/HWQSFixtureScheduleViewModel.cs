/*
 * Extends the base fixture schedule view model so that either voltage event, primary or alternate,
 * makes bindings re-read LED support and fixture tab visibility. Neither property stores state:
 * both read the project and configuration on each get.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class HWQSFixtureScheduleViewModel : FixtureScheduleViewModel
    {
        protected override void ConfigureEventSubscriptions()
        {
            // The base subscriptions are kept, and these two are added after them.
            base.ConfigureEventSubscriptions();

            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnSelectedVoltageChanged, QuantumResiUICommunicationType.SelectedVoltageChanged);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnSelectedVoltageChanged, QuantumResiUICommunicationType.SelectedAlternateVoltageChanged);
        }

        private void OnSelectedVoltageChanged(UIEventArgs eventArgs)
        {
            OnPropertyChanged(nameof(IsLEDFixtureSupported));
            // Tab visibility depends on LED support, so it is raised too, even when the Oblania or
            // product-type terms alone decide it.
            OnPropertyChanged(nameof(IsFixtureTabVisible));
        }

        public override bool IsLEDFixtureSupported
        {
            get
            {
                return (ProjectModelView.GetInstance.IsLEDFixtureSupported);
            }
        }

        public override bool IsFixtureTabVisible
        {
            get
            {
                return IsLEDFixtureSupported || IsOblaniaFixtureSupported || GulliverConfiguration.Instance.ProductType.IsRadioRa3Product();
            }
        }
    }
}
