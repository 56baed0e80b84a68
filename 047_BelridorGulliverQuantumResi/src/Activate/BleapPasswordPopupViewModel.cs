/*
 * Shows a generated three-word password in a popup. Initialize creates the first password, and the
 * regenerate command replaces it. Continuing closes the popup and then publishes an
 * ActivationEvents message in the Oblania activate context, with this view model as the payload.
 */
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class BleapPasswordPopupViewModel : ViewModelBase
    {
        public ICommand ContinueWithPasswordCommand { get; private set; }
        public ICommand ClosePopupCommand { get; private set; }
        public ICommand GenerateNewPasswordCommand { get; private set; }

        /// <summary>
        /// The setter raises no change notification itself, so any code that changes the password
        /// after binding must raise it.
        /// </summary>
        public string RandomBleapPassword { get; private set; }

        public override void Initialize()
        {
            base.Initialize();

            RollNewPassword();
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            ClosePopupCommand = new DelegateCommand<object>(ClosePopup);
            GenerateNewPasswordCommand = new DelegateCommand<object>(GenerateNewPassword);
            ContinueWithPasswordCommand = new DelegateCommand<object>(ContinueWithPassword);
        }

        private void GenerateNewPassword(object obj)
        {
            RollNewPassword();

            // Without this notification the view would keep showing the old password.
            RaisePropertyChangedEvent("RandomBleapPassword");
        }

        private void ContinueWithPassword(object obj)
        {
            ClosePopupView("BleapPasswordPopupView");

            // The payload is the popup view model itself, so a listener can read
            // RandomBleapPassword from it.
            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevices, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, this);

            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        private void ClosePopup(object obj)
        {
            ClosePopupView("BleapPasswordPopupView");
        }

        private void RollNewPassword()
        {
            // The argument 3 is the number of words in the password.
            RandomBleapPassword = RandomWordPassword.GenerateRandomWordPassword(3);
        }
    }
}
