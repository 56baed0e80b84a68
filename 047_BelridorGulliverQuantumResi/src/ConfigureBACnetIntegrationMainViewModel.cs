/*
 * Backs the BACnet configuration popup's tab control: it holds the selected tab index and exposes
 * whether the BACnet tab is shown. It also turns closing and tab switching into UI communication
 * events, which listeners can cancel through the event arguments. Both configuration overrides
 * call the base implementation before adding their own commands or subscriptions.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Controls;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi
{
    public class ConfigureBACnetIntegrationMainViewModel : ViewModelBase
    {
        private int selectedTabIndex;
        public int SelectedTabIndex
        {
            get => selectedTabIndex;
            set
            {
                if(selectedTabIndex != value)
                {
                    selectedTabIndex = value;
                    RaisePropertyChangedEvent(nameof(SelectedTabIndex));
                }
            }
        }

        /// <summary>
        /// Read from ProjectModelView on every get with no backing field, so the bound tab's
        /// visibility refreshes only when OnBACnetReportEnabled raises the change notification.
        /// </summary>
        public bool IsBACnetTabVisible
        {
            get { return ProjectModelView.IsBACnetVisible; }
        }

        public ICommand CloseConfigureBACnetIntegrationPopupWindowCommand { get; private set; }

        public ICommand BeforeTabSelectionCommand { get; private set; }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnBACnetReportEnabled, (UICommunicationType)QuantumResiUICommunicationType.BACnetReportEnabled);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            CloseConfigureBACnetIntegrationPopupWindowCommand = new DelegateCommand<object>(CloseConfigureBACnetIntegrationPopupWindow);
            BeforeTabSelectionCommand = new DelegateCommand<object>(BeforeTabSelection);
        }

        /// <summary>
        /// Cancel is checked right after publishing, so a listener that sets it keeps the popup
        /// open; otherwise the popup is closed by the view's name.
        /// </summary>
        private void CloseConfigureBACnetIntegrationPopupWindow(object parameter)
        {
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(
                UIContext, UICommunicationType.UpdateTelnetLoginSceen);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
            if (!eventArgs.Cancel)
            {
                ClosePopupView(nameof(ConfigureBACnetIntegrationMainView));
            }
        }

        private void OnBACnetReportEnabled(object parameter)
        {
            RaisePropertyChangedEvent(nameof(IsBACnetTabVisible));
        }

        /// <summary>
        /// Expects an object array whose second item is a TabChangeEventArgs; any other parameter
        /// is ignored and the switch proceeds. The old and new indexes are cast straight to
        /// ConfigureBACnetTab, so moving from the first tab to the second publishes values 0 and 1.
        /// A listener's Cancel is copied back onto the tab arguments to veto the switch.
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
                        UIContext, (UICommunicationType)QuantumResiUICommunicationType.BeforeTabChange, (ConfigureBACnetTab)tabChangeArgs.OldIndex, (ConfigureBACnetTab)tabChangeArgs.NewIndex);
                    EventMessenger.PublishUICommunicationEvent(eventArgs);
                    tabChangeArgs.Cancel = eventArgs.Cancel;
                }
            }
        }
    }
}
