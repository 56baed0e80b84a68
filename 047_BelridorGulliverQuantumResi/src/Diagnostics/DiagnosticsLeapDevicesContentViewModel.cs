/*
 * Holds two flags for the content view: whether the application is in offline communication mode
 * and whether a link node is selected. The offline flag is computed on every read and re-announced
 * when an application-level mode change event arrives. The selection flag follows object-selected
 * events from the left tree or the processor view.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class DiagnosticsLeapDevicesContentViewModel : Gulliver.UIFramework.WpfCore.ViewModelBase
    {
        private bool isLinkNodeSelectedOnLeftView;

        /// <summary>
        /// The comparison ignores case, so "offline" and "OFFLINE" both give true.
        /// </summary>
        public bool IsCommunicationModeOffline => string.Compare(GulliverConfiguration.Instance.CommunicationMode, Transfer.TransferMode.Offline.ToString(), StringComparison.OrdinalIgnoreCase) == 0;

        public bool IsLinkNodeSelectedOnLeftView
        {
            get { return isLinkNodeSelectedOnLeftView; }
            set
            {
                // The guard stops repeated selections of the same kind from raising change
                // notifications.
                if (isLinkNodeSelectedOnLeftView != value)
                {
                    isLinkNodeSelectedOnLeftView = value;
                    RaisePropertyChangedEvent(nameof(IsLinkNodeSelectedOnLeftView));
                }
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCommunicationModeChange, QuantumResiUICommunicationType.CommunicationModePropertyChanged, args => args.UIContext == Gulliver.UIFramework.WpfCore.UIContext.Application);
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);
        }

        private void OnObjectSelected(UIEventArgs args)
        {
            // From the left view, any selection updates the flag, so picking a non-link node
            // clears it. From the processor view, only link nodes pass the test, so it can set the
            // flag but never clear it.
            if (args.UIContext == QuantumResiUIContext.DiagnosticsLeapDevicesLeftView ||
               (args.UIContext == QuantumResiUIContext.DiagnosticsProcessorView && args.Data is ModelViews.LinkNodeModelView))
            {
                IsLinkNodeSelectedOnLeftView = (args.Data is ModelViews.LinkNodeModelView);
            }
        }

        private void OnCommunicationModeChange(UIEventArgs args)
        {
            if (args != null)
            {
                RaisePropertyChangedEvent(nameof(IsCommunicationModeOffline));
            }
        }
    }
}
