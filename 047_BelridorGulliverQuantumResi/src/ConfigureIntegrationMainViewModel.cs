/*
 * Backs the integration popup's three tabs. Each tab's visibility comes from what the configured
 * product type supports, and the selected tab follows either user clicks or ObjectSelectedEvent
 * messages. Closing the popup or switching tabs first publishes a telnet-login update that
 * listeners can cancel.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Controls;

namespace Belridor.Gulliver.QuantumResi
{
    public class ConfigureIntegrationMainViewModel : ViewModelBase
    {
        private int selectedTabIndex;
        public int SelectedTabIndex
        {
            get { return selectedTabIndex; }
            set
            {
                if (selectedTabIndex != value)
                {
                   
                    selectedTabIndex = value; 
                    RaisePropertyChangedEvent("SelectedTabIndex");
                    
                }
            }
        }

        /// <summary>
        /// Static because the markup binds it through x:Static, so the value is read when the
        /// binding is made and never raises change notification. It is true only when third-party
        /// devices are supported and IsRadioRa3Product is false.
        /// </summary>
        public static bool ThirdPartyCommandTabVisible
        {
            get { return GulliverConfiguration.Instance.ProductType.IsThirdPartyDeviceSupported() && !GulliverConfiguration.Instance.ProductType.IsRadioRa3Product(); }
        }

        public bool IsIntegrationTabVisible
        {
            get { return GulliverConfiguration.Instance.ProductType.IsIntegrationSupported(); }
        }

        public bool IsTelnetTabVisible
        {
            get { return GulliverConfiguration.Instance.ProductType.IsTelnetLoginSupported(); }
        }

        public ICommand CloseConfigureIntegrationPopupWindowCommand { get; private set; }

        public ICommand BeforeTabSelectionCommand { get; private set; }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Only events from the Design or Application context whose data is a
            // ConfigureIntegrationTab reach the handler, which is why its cast cannot fail.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnSelectedTabIndexChanged,
               args => (args.UIContext == UIContext.Design || args.UIContext == UIContext.Application) && args.Data is ConfigureIntegrationTab);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            CloseConfigureIntegrationPopupWindowCommand = new DelegateCommand<object>(CloseConfigureIntegrationPopupWindow);
            BeforeTabSelectionCommand = new DelegateCommand<object>(BeforeTabSelection);
        }

        /// <summary>
        /// Casts the tab enum to an integer index. An index of 2 selects the third item, Telnet
        /// Logins, even when an earlier tab is hidden, because collapsed tab items keep their
        /// positions.
        /// </summary>
        private void OnSelectedTabIndexChanged(UIEventArgs objUIEventArguments)
        {
            var activeTab = (ConfigureIntegrationTab)objUIEventArguments.Data;
            SelectedTabIndex = (int)activeTab;
        }

        private void CloseConfigureIntegrationPopupWindow(object parameter)
        {
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(
                UIContext, UICommunicationType.UpdateTelnetLoginSceen);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
            if (!eventArgs.Cancel)
            {
                ClosePopupView(nameof(ConfigureIntegrationMainView));
            }
        }

        /// <summary>
        /// Unlike the BACnet popup, this publishes the same telnet-login update used on close, not
        /// a tab-change event carrying indexes. A listener's Cancel is copied back to keep the
        /// current tab. Parameters that are not an array with a TabChangeEventArgs second are
        /// ignored.
        /// </summary>
        private void BeforeTabSelection(object parameter)
        {
            object[] parameters = parameter as object[];
            if (parameters != null && parameters.Count() > 1)
            {
                var tabChangeArgs = parameters[1] as TabChangeEventArgs;
                if (tabChangeArgs != null)
                {
                    UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(
                        UIContext, UICommunicationType.UpdateTelnetLoginSceen);
                    EventMessenger.PublishUICommunicationEvent(eventArgs);
                    tabChangeArgs.Cancel = eventArgs.Cancel;
                }
            }
        }
    }
}
