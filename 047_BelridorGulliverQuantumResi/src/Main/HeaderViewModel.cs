/*
 * Backs the header with bindable state for the design-only-build warning, the theme selector and
 * the notification center. The warning shows while the application-wide build flag is set and a
 * global-preference acknowledgement is not. Commands are created in ConfigureCommands.
 * ConfigureEventSubscriptions hooks NotificationManager, ThemeManager and UI communication events,
 * and each handler raises property changes so bindings re-read values derived from those
 * singletons.
 */
#region Using Directives
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Notifications;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

#endregion

namespace Belridor.Gulliver.QuantumResi.Main
{
    public class HeaderViewModel : ViewModelBase
    {
        private bool isWarningOpen;
        private bool isNotificationBannerVisible;
        private bool isNotificationCenterOpen;

        private bool IsWarningAcknowledged
        {
            get
            {
                // The stored preference is cast directly to bool, so it must hold a boolean.
                return (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(Infrastructure.Utilities.PreferenceInfoType.DesignOnlyBuildAcknowledged, PreferenceTypes.Global);
            }

            set
            {
                // Writes and saves only on a real change, but always raises IsWarningVisible,
                // which has no backing field and is recomputed from this value.
                if (IsWarningAcknowledged != value)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(Infrastructure.Utilities.PreferenceInfoType.DesignOnlyBuildAcknowledged, PreferenceTypes.Global, value);
                    Singleton<PreferenceManager>.Instance.SaveGlobalPreferences();
                }

                OnPropertyChanged("IsWarningVisible");
            }
        }

        public bool IsWarningVisible
        {
            get
            {
                return IsDesignOnlyBuild && !IsWarningAcknowledged;
            }
        }

        public bool IsDesignOnlyBuild
        {
            get
            {
                return ApplicationViewModel.Instance.IsDesignOnlyBuild;
            }
        }

        public bool IsWarningOpen
        {
            get
            {
                return isWarningOpen;
            }

            set
            {
                isWarningOpen = value;
                OnPropertyChanged("IsWarningOpen");
            }
        }

        public ICommand ToggleWarningPopupCommand { get; private set; }
        public ICommand AcknowledgeWarningCommand { get; private set; }
        public ICommand OpenReleaseNotesCommand { get; private set; }

        public bool IsThemeChangeOptionAvailable
        {
            get
            {
                // Dummy users never get the option. Other users always do, except with a project
                // open in the Classic view, where
                // ThemeManager.IsThemeSupportedForCanvasViewEnabled decides.
                bool isThemeChangeSupported = UserManager.Instance.IsCurrentUserADummyUser() is false;

                if (isThemeChangeSupported)
                {
                    if (ProjectModelView.IsProjectNull is false && ApplicationViewModel.Instance.CurrentApplicationView == Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.ApplicationView.Classic)
                    {
                        isThemeChangeSupported = ThemeManager.IsThemeSupportedForCanvasViewEnabled;
                    }
                }

                return isThemeChangeSupported;
            }
        }
        public Themes SelectedTheme
        {
            get
            {
                return ThemeManager.SelectedTheme;
            }

            set
            {
                // Reselecting the current theme does nothing. Only a real change is assigned and
                // logged through LogAppCenterEvent with the theme name.
                if (ThemeManager.SelectedTheme != value)
                {
                    ThemeManager.SelectedTheme = value;

                    // Firing the Application Center Event
                    DaldeVoUtilities.LogAppCenterEvent("Selected Theme", new Dictionary<string, string>
                    {
                        { "Selected Theme Name", value.ToString() }
                    });
                }
            }
        }

        /// <summary>
        /// Fires when ThemeManager's theme changes from any source, so the selector follows changes
        /// made outside this setter.
        /// </summary>
        private void OnSelectedThemeChanged(object sender, Themes e)
        {
            this.RaisePropertyChangedEvent(nameof(SelectedTheme));
        }

        public bool IsNotificationBannerVisible
        {
            get => isNotificationBannerVisible;
            set
            {
                isNotificationBannerVisible = value;
                OnPropertyChanged(nameof(IsNotificationBannerVisible));
            }
        }

        private void ToggleIsNotificationBannerVisible(UICommunicationEventArgs args)
        {
            // Payloads that are not a bool are ignored.
            if (args.Data is bool visible)
            {
                IsNotificationBannerVisible = visible;
            }
        }

        private void OnContentViewLoaded(UICommunicationEventArgs args)
        {
            // IsThemeChangeOptionAvailable depends on the open project and the current view, so it
            // is re-evaluated each time a content view finishes loading.
            this.RaisePropertyChangedEvent(nameof(IsThemeChangeOptionAvailable));
        }

        //--------------Notification Center--------------
        public bool IsNotificationCenterAvailable => FeatureFlagType.QuantumDRDesignNotificationCenter.IsFeatureFlagEnabled() && NotificationManager.Instance.AreNotificationsEnabled;
        public bool ShowUnreadNotificationIcon => NotificationManager.Instance.NotificationCenterList.Any(notification => notification.Status == NotificationStatusType.Unseen);
        /// <summary>
        /// The center is closed when the feature is unavailable, the list is empty, or the event
        /// carries any strings. A null or empty argument alone leaves it open. Both derived
        /// properties are then refreshed because neither has a backing field.
        /// </summary>
        private void NotificationCenterChanged(object sender, IEnumerable<string> e)
        {
            //Closing the notification center if needed.
            if (!IsNotificationCenterAvailable || !NotificationManager.Instance.NotificationCenterList.Any() || (e != null && e.Any()))
            {
                IsNotificationCenterOpen = false;
            }
            this.RaisePropertyChangedEvent(nameof(IsNotificationCenterAvailable));
            this.RaisePropertyChangedEvent(nameof(ShowUnreadNotificationIcon));
        }

        public ICommand ShowNotificationCenterCommand { get; private set; }
        public bool IsNotificationCenterOpen
        {
            get => isNotificationCenterOpen;
            set
            {
                isNotificationCenterOpen = value;
                OnPropertyChanged(nameof(IsNotificationCenterOpen));
            }
        }

        /// <summary>
        /// Serves both the command and the NotificationCenterHideShow event, so its parameter is
        /// object and is never read.
        /// </summary>
        private void ToggleIsNotificationCenterOpen(object args)
        {
            IsNotificationCenterOpen = !IsNotificationCenterOpen;
        }
        //-------------End Notification Center-----------

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            ToggleWarningPopupCommand = new DelegateCommand<object>(ToggleWarning);
            AcknowledgeWarningCommand = new DelegateCommand<object>(AcknowledgeWarning);
            OpenReleaseNotesCommand = new DelegateCommand<object>(OpenReleaseNotes);
            ShowNotificationCenterCommand = new DelegateCommand<object>(ToggleIsNotificationCenterOpen);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Removing each handler before adding it keeps a single subscription even if this
            // method runs more than once, so no handler fires twice.
            NotificationManager.Instance.NotificationEvent -= NotificationCenterChanged;
            NotificationManager.Instance.NotificationEvent += NotificationCenterChanged;

            ThemeManager.SelectedThemeChanged -= OnSelectedThemeChanged;
            ThemeManager.SelectedThemeChanged += OnSelectedThemeChanged;


            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                    ToggleIsNotificationBannerVisible, UICommunicationType.NotificationBannerHideShow, null);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                    ToggleIsNotificationCenterOpen, UICommunicationType.NotificationCenterHideShow, null);
            // The QuantumResiUICommunicationType value is cast so it fits the UICommunicationType
            // parameter.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                    OnContentViewLoaded, (UICommunicationType)QuantumResiUICommunicationType.ContentViewLoaded, null);
        }

        private void ToggleWarning(object args)
        {
            IsWarningOpen = !IsWarningOpen;
        }

        private void AcknowledgeWarning(object args)
        {
            // The acknowledgement is saved first, which hides the warning icon. The popup is then
            // toggled, closing it when it was open.
            IsWarningAcknowledged = true;
            ToggleWarning(args);
        }

        private void OpenReleaseNotes(object args)
        {
            ApplicationViewModel.Instance.OpenReleaseNotesCommand.Execute(null);
            // The popup is closed whatever its previous state.
            IsWarningOpen = false;
        }
    }
}
