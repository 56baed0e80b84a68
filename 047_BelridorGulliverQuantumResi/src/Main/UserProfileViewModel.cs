/*
 * Backs the user profile panel by exposing the signed-in user and a bindable internet flag, plus
 * commands for logout, closing the panel and rechecking connectivity. Initialize seeds the flag
 * from RemoteServiceUtilities and subscribes to its static status-changed event, which keeps the
 * flag current afterwards, and OnDispose removes that handler again. Logout and close do not act
 * directly; they publish UI communication events for other handlers to act on. The refresh command
 * disables itself while a background check runs.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public class UserProfileViewModel : ViewModelBase
    {
        private bool isConnectedToInternet = false;
        private bool isInternetRefreshInProgress;

        /// <summary>
        /// Not cached: every read asks UserManager, so raising a change notice for this property is
        /// enough to show a newly signed-in user.
        /// </summary>
        public User CurrentUser => UserManager.Instance.GetCurrentUser();

        public bool IsConnectedToInternet
        {
            get => isConnectedToInternet;
            set
            {
                // Only a real change raises PropertyChanged, so repeated identical status reports
                // cause no rebinding.
                if (isConnectedToInternet != value)
                {
                    isConnectedToInternet = value;
                    this.OnPropertyChanged(nameof(IsConnectedToInternet));
                }
            }
        }
        public ICommand UserLogOutCommand { get; private set; }
        public ICommand CloseUserProfileCommand { get; private set; }
        public ICommand RefreshInternetCommand { get; private set; }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            UserLogOutCommand = new DelegateCommand<object>(UserLogOut);
            CloseUserProfileCommand = new DelegateCommand<object>(CloseUserProfile);
            // The lambda ignores the command parameter and does not await the refresh; whether the
            // command can run depends only on isInternetRefreshInProgress.
            RefreshInternetCommand = new DelegateCommand<object>(x => RefreshInternetStatusAsync(), CanRereshInternetStatus);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            this.SubscribeToUICommunicationEvent(OnLoginSuccessful, (UICommunicationType)QuantumResiUICommunicationType.LoginSuccessful);
        }

        public override void Initialize()
        {
            base.Initialize();
            IsConnectedToInternet = RemoteServiceUtilities.IsconnectedToInternet;
            // Removing before adding leaves exactly one handler even if Initialize runs more than
            // once, because removing a handler that is not attached does nothing.
            RemoteServiceUtilities.OnInternetStatusChanged -= InternetStatusChanged;
            RemoteServiceUtilities.OnInternetStatusChanged += InternetStatusChanged;
        }

        private void UserLogOut(object args)
        {
            CustomDialogResults CustomDialogResult = MessageDialogService.ShowContinueCancel(
                               languageManager.GetString(I18NStringKey.ConfirmLogOutforuser),
                               languageManager.GetString(I18NStringKey.LogOut),
                               CustomDialogProminentButton.Continue,
                               CustomDialogIcons.Question);
            // Any other result, such as Cancel, leaves the user signed in and publishes nothing.
            if (CustomDialogResult == CustomDialogResults.Continue)
            {
                this.EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(this.UIContext, UICommunicationType.Logout, true));
            }
        }

        private void InternetStatusChanged(object sender, bool isInternetAvailable)
        {
            this.IsConnectedToInternet = isInternetAvailable;
        }

        private bool CanRereshInternetStatus(object arg)
        {
            return !isInternetRefreshInProgress;
        }

        async private void RefreshInternetStatusAsync()
        {
            // The flag must be set before CanExecuteChanged is raised, so the re-query sees false,
            // greys out the command and prevents overlapping refreshes.
            isInternetRefreshInProgress = true;

            if (this.RefreshInternetCommand != null)
            {
                this.RaiseCanExecuteChanged(this.RefreshInternetCommand);
            }

            // The check runs on a thread-pool thread to keep the UI responsive; its return value
            // is not read here, so the displayed flag changes only through InternetStatusChanged.
            await Task.Run(() =>
            {
                RemoteServiceUtilities.GetInternetStatus();
            });

            // Clearing the flag and raising CanExecuteChanged again re-enables the command once
            // the check has finished.
            isInternetRefreshInProgress = false;

            if (this.RefreshInternetCommand != null)
            {
                this.RaiseCanExecuteChanged(this.RefreshInternetCommand);
            }
        }
        private void CloseUserProfile(object args)
        {
            this.EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(this.UIContext, (UICommunicationType)QuantumResiUICommunicationType.CloseUserProfilePopUp));
        }

        private void OnLoginSuccessful(UICommunicationEventArgs obj)
        {
            this.OnPropertyChanged(nameof(CurrentUser));
        }

        protected override void OnDispose()
        {
            // The static event holds a reference to this view model, so the handler must be
            // detached for the instance to be released.
            RemoteServiceUtilities.OnInternetStatusChanged -= InternetStatusChanged;
            base.OnDispose();
        }
    }
}
