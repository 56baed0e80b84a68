/*
 * Backs the paste-special popup for device locations. When the popup opens, a UI communication
 * event for the same UI context carries a bool. This flag chooses which set of paste options the
 * popup lists. The Paste and Close commands send UI communication events back on the same context,
 * so the view model that opened the popup can paste or cancel. The commands and the subscription
 * are set up through the base class's ConfigureCommands and ConfigureEventSubscriptions overrides.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;

using Belridor.Gulliver.Quote.Common;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class PasteSpecialDeviceLocationViewModel : ViewModelBase
    {
        #region Commands
        /// <summary>
        /// The setters are private, and the commands are assigned only in ConfigureCommands.
        /// </summary>
        public ICommand PasteSpecialCommand { get; private set; }
        public ICommand ClosePopupCommand { get; private set; }
        #endregion

        #region  Private Fields
        /// <summary>
        /// Defaults to false, so phase-specific options are shown until an open event carries true.
        /// </summary>
        private bool isPasteSpecialForDeviceLocations;

        #endregion

        #region Commands Boot
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            this.ClosePopupCommand = new DelegateCommand<object>(this.ClosePopup);
            // CanExecutePasteSpecial always returns true, so Paste is always enabled.
            this.PasteSpecialCommand = new DelegateCommand<object>(this.PasteSpecial, CanExecutePasteSpecial);
        }
        #endregion

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // The filter on UIContext keeps popups opened in other design contexts from changing
            // this instance.
            this.SubscribeToUICommunicationEvent(args => PopupOpened(args), QuantumResiUICommunicationType.PasteSpecialDeviceLocationPopupOpened, args => args.UIContext == this.UIContext);
        }
        #region Private Methods
        /// <summary>
        /// Cancels Paste Special popup
        /// </summary>
        /// <param name="parameter"></param>
        private void ClosePopup(object parameter)
        {
            // Send an UICommunicationEvent to tell the Design's ViewModelBase which called the PasteSpecial dialog there has been a cancellation
            var uiCommunicationEventArgs = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.PasteSpecialPopupClosed);
            this.EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
        }

        private bool CanExecutePasteSpecial(object sender)
        {
            return true;
        }

        /// <summary>
        /// Pastes in the Room View the selected object(s)
        /// </summary>
        /// <param name="parameter"></param>
        private void PasteSpecial(object parameter)
        {
            // Send an UICommunicationEvent to tell the Design's ViewModelBase which called the PasteSpecial dialog to paste the device location(s)
            var uiCommunicationEventArgs = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.PasteSpecialDeviceLocation);
            this.EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
        }

        private void PopupOpened(UICommunicationEventArgs args)
        {
            // A non-bool payload, including null, is ignored and the current flag is kept.
            if (args.Data is bool)
            {
                this.IsPasteSpecialForDeviceLocations = (bool)args.Data;

            }
        }

        public bool IsPasteSpecialForDeviceLocations
        {
            get
            {
                return this.isPasteSpecialForDeviceLocations;
            }
            set
            {
                // Change notification is raised only on a real change.
                // PasteSpecialOptionsCollection is notified too, because its getter depends on
                // this flag.
                if (value != this.isPasteSpecialForDeviceLocations)
                {
                    this.isPasteSpecialForDeviceLocations = value;
                    this.OnPropertyChanged("IsPasteSpecialForDeviceLocations");
                    this.OnPropertyChanged("PasteSpecialOptionsCollection");
                }
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Not cached: each read asks PasteSpecialPreferenceFactory again. Example: a flag of true
        /// gives the DeviceLocation options, and false gives the PhaseSpecificDeviceLocation
        /// options.
        /// </summary>
        public ObservableCollection<PasteSpecialOption> PasteSpecialOptionsCollection
        {
            get
            {
                if (this.IsPasteSpecialForDeviceLocations)
                    return PasteSpecialPreferenceFactory.GetPreferenceOptions(PasteTypes.DeviceLocation);
                else
                    return PasteSpecialPreferenceFactory.GetPreferenceOptions(PasteTypes.PhaseSpecificDeviceLocation);

            }
        }
        #endregion
    }
}
