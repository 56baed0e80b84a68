/*
 * Drives the prerequisite-installation screen: on load it warns non-administrators and relaunches
 * the application elevated, and the install command hands each missing prerequisite to the
 * installer on a background task. A two-second timer polls each entry's IsInstalled and flips it
 * to Installed. Once nothing is Pending or Installing, the timer is stopped and, on the UI thread,
 * the application restarts if everything installed, or a retry warning is shown. The Prerequisites
 * dictionary is shared by the timer thread, the install task and the UI, so every status write is
 * marshalled to the application dispatcher.
 */
using Timer = System.Timers.Timer;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.PrerequisiteInstallation;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Utils = Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.PrerequisiteInstallation
{
    [BelridorLogging]
    public class PrerequisiteInstallationViewModel : ViewModelBase
    {
        /// <summary>
        /// Polling period in milliseconds, so the status check runs every 2 seconds.
        /// </summary>
        private const int InstallationStatusCheckInterval = 2000;

        /// <summary>
        /// Null until installation starts and again after DisposeTimer; it is never created in test
        /// mode.
        /// </summary>
        private Timer timer;
        private bool isInstallationInProgress;
        private ObservableDictionary<IPrerequisite, InstallationStatus> prerequisites;
        private readonly IPrerequisiteInstaller prerequisiteInstaller;
        /// <summary>
        /// Cached result of the rights check; null means it has not been asked yet.
        /// </summary>
        private bool? isAdminUser;
        private readonly IMessageDialogService messageDialogService;
        /// <summary>
        /// Set on the background install task and read later in the UI-thread completion callback;
        /// once true it is never reset.
        /// </summary>
        private bool localDBRegistryNeedsToBeInstalled = false;              // Flag that indicates whether WindowsDatabase registry key needs to be installed.


        public ICommand CancelCommand { get; private set; }

        public ICommand LoadedCommand { get; private set; }

        public ICommand InstallPrerequisiteCommand { get; private set; }

        public bool IsAdminUser
        {
            get
            {
                // The rights check runs at most once per instance; later reads reuse the stored
                // answer.
                if (!isAdminUser.HasValue)
                {
                    isAdminUser = QuantumResiUtilities.IsAdminUser();
                }

                return isAdminUser.Value;
            }
        }

        public PrerequisiteInstallationViewModel(IPrerequisiteInstaller installer,
            IMessageDialogService messageDialogService)
        {
            this.prerequisiteInstaller = installer;
            this.messageDialogService = messageDialogService;
            this.Initialize();
        }

        protected override void ConfigureCommands()
        {
            // Only the install command has a CanExecute predicate; it is re-queried whenever
            // IsInstallationInProgress changes.
            InstallPrerequisiteCommand = new DelegateCommand<object>(InstallPrerequisites, CanExecuteInstallPrerequisites);
            CancelCommand = new DelegateCommand<object>(Cancel);
            LoadedCommand = new DelegateCommand<object>(Loaded);
        }

        public bool IsInstallationInProgress
        {
            get { return isInstallationInProgress; }
            set
            {
                // Notifications are raised only on a real change, so repeated sets to the same
                // value do nothing.
                if (isInstallationInProgress != value)
                {
                    isInstallationInProgress = value;
                    RaiseCanExecuteChanged(InstallPrerequisiteCommand);
                    OnPropertyChanged(nameof(IsInstallationInProgress));
                }
            }
        }

        public ObservableDictionary<IPrerequisite, InstallationStatus> Prerequisites
        {
            get
            {
                // Built once on first read: only prerequisites not installed at that moment are
                // listed, each starting as Pending. A null list from the installer leaves the
                // dictionary empty, and an empty dictionary counts as all installed.
                if (prerequisites == null)
                {
                    prerequisites = new ObservableDictionary<IPrerequisite, InstallationStatus>();

                    var installPrerequisites = prerequisiteInstaller.GetPrerequisites()?.Where(p => !p.IsInstalled());
                    if (installPrerequisites != null)
                    {
                        foreach (var prerequisite in installPrerequisites)
                        {
                            prerequisites.Add(prerequisite, InstallationStatus.Pending);
                        }
                    }
                }

                return prerequisites;
            }
        }

        private void InitializeTimer()
        {
            // In test mode no timer exists, so status is never polled and the completion logic in
            // Timer_Elapsed never runs.
            if (!UtilityFunctions.IsInTestMode)
            {
                this.timer = new Timer(InstallationStatusCheckInterval);
                this.timer.Elapsed += Timer_Elapsed;
                this.timer.Start();
            }
        }

        private void DisposeTimer()
        {
            if (this.timer != null)
            {
                // The handler is detached and the field cleared, so a second call is a no-op.
                this.timer.Elapsed -= Timer_Elapsed;
                this.timer.Dispose();
                this.timer = null;
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why UI work below
        /// is sent to the dispatcher.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.CheckPrerequisiteInstallationStatus();

            // Failed does not count as pending, so one failed entry ends polling once the others
            // have settled.
            bool isAnyPrerequisitesPending = IsAnyPrerequisitePending();

            if (!isAnyPrerequisitesPending)
            {
                IsInstallationInProgress = false;
                DisposeTimer();

                // Dialogs and shutdown must run on the UI thread; they are queued at
                // ApplicationIdle priority.
                UtilityFunctions.RunOnUIThreadAsync(Application.Current.Dispatcher,
                    new Action(() =>
                    {
                        // Example: with two entries, one Installed and one Failed, the warning is
                        // shown; when both are Installed the application restarts.
                        if (AreAllPrerequisitesInstalled())
                        {
                            if (localDBRegistryNeedsToBeInstalled)
                            {
                                messageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.PreRequisitesRequireSystemRestart), null, false);
                            }

                            this.RestartApplication();
                        }
                        else
                        {
                            messageDialogService.ShowWarning(languageManager.GetString(I18NStringKey.PreRequisitesInstallationFailedRestartAndRetryMessage));
                        }
                    }),
                    DispatcherPriority.ApplicationIdle
                    );
            }
        }

        private void CheckPrerequisiteInstallationStatus()
        {
            // Only upgrades entries to Installed, including one previously marked Failed that now
            // reports itself installed.
            foreach (var prerequisite in Prerequisites.Keys.Where(p => p.IsInstalled()))
            {
                UtilityFunctions.RunOnUIThread(Application.Current?.Dispatcher, () =>
                {
                    Prerequisites[prerequisite] = InstallationStatus.Installed;
                });
            }
        }

        private void Cancel(object obj)
        {
            Shutdown();
        }

        private void Loaded(object obj)
        {
            // Non-administrators see the warning and the application relaunches elevated, shutting
            // down this instance.
            if (!IsAdminUser)
            {
                UtilityFunctions.RunOnUIThreadAsync(Application.Current?.Dispatcher,
                        new Action(() =>
                        {
                            messageDialogService.ShowWarning(
                                languageManager.GetString(I18NStringKey.PrerequisitesRequireAdministratorProvileges));

                            RestartApplicationAsAdmin();
                        }),
                        DispatcherPriority.ApplicationIdle
                );
            }
        }

        internal void Shutdown()
        {
            Shutdown(restartApplication: false, runAsAdmin: false);
        }

        internal void RestartApplication()
        {
            Shutdown(restartApplication: true, runAsAdmin: false);
        }

        internal void RestartApplicationAsAdmin()
        {
            Shutdown(restartApplication: true, runAsAdmin: true);
        }

        private void Shutdown(bool restartApplication, bool runAsAdmin)
        {
            // The installer is disposed even in test mode; the timer, relaunch and shutdown are
            // skipped there.
            this.prerequisiteInstaller?.Dispose();

            if (!Utils.UtilityFunctions.IsInTestMode)
            {
                DisposeTimer();

                if (restartApplication)
                {
                    // The new instance is launched before the current application shuts down.
                    QuantumResiUtilities.RestartApplication(runAsAdmin);
                }

                Application.Current.Shutdown();
            }
        }

        private bool CanExecuteInstallPrerequisites(object obj)
        {
            // Enabled only for administrators, while no entry is Installing and at least one is
            // not Installed.
            bool canExecute = IsAdminUser;

            if (Prerequisites.Any(p => p.Value == InstallationStatus.Installing) || AreAllPrerequisitesInstalled())
            {
                canExecute = false;
            }

            return canExecute;
        }

        private bool IsAnyPrerequisitePending()
        {
            return Prerequisites.Any(p => p.Value == InstallationStatus.Pending || p.Value == InstallationStatus.Installing);
        }

        private bool AreAllPrerequisitesInstalled()
        {
            return Prerequisites.All(p => p.Value == InstallationStatus.Installed);
        }

        // Install the prerequisites for app to run.
        private async void InstallPrerequisites(object obj)
        {
            // The timer starts before the work, so polling overlaps the installs.
            this.InitializeTimer();
            this.IsInstallationInProgress = true;
            await Utils.UtilityFunctions.RunAsync(BeginInstallation());
        }

        private Task BeginInstallation()
        {
            // Prerequisites are installed one after another on a single background task; an
            // exception marks only that entry Failed and the loop continues.
            return Task.Run(() =>
            {
                foreach (var prerequisite in Prerequisites.Keys)
                {
                    // This checks whether prerequsite to be installed is LocalDB base product.
                    // If the LocalDB_b.msi install fails the first time due to admin rights not granted but UAC accepted,
                    // then we need to manually install WindowsDatabase registry key at Local machine for all users. 
                    // Otherwise, QR would crash when trying to connect to DB.
                    if (!localDBRegistryNeedsToBeInstalled)
                    {
                        // Looks for the installation whose first condition is the required LocalDB
                        // version check.
                        var baseSQLInstall = prerequisite.Installations?.FirstOrDefault(
                            i => i.InstallConditions?.FirstOrDefault()?.ConditionType == InstallationConditionType.IS_REQUIRED_VERSION_OF_SQL_LOCALDB_INSTALLED);

                        if (baseSQLInstall != null)
                        {
                            var isInstalled = prerequisite.IsInstalled(baseSQLInstall);

                            // The flag is set when that base install is not present as this run
                            // reaches it; it then stays set, so later prerequisites skip the
                            // check.
                            if (isInstalled == PrerequisiteInstallStatus.NotInstalled)
                            {
                                localDBRegistryNeedsToBeInstalled = true;
                            }
                        }
                    }
                    
                    // This lambda runs off the UI thread, so the status write goes through the
                    // dispatcher.
                    UtilityFunctions.RunOnUIThread(Application.Current?.Dispatcher, () =>
                    {
                        Prerequisites[prerequisite] = InstallationStatus.Installing;
                    });

                    try
                    {
                        // An entry only becomes Installed when the timer sees IsInstalled return
                        // true, never from this call returning.
                        this.prerequisiteInstaller.BeginInstallation(prerequisite);
                    }
                    catch (Exception exc)
                    {
                        UtilityFunctions.RunOnUIThread(Application.Current?.Dispatcher, () =>
                        {
                            Prerequisites[prerequisite] = InstallationStatus.Failed;
                        });

                        Log.LogError(exc);
                    }
                }
            });
        }

        /// <summary>
        /// The logger is taken from the shared BelridorLogging holder on each access.
        /// </summary>
        private static ILogger<PrerequisiteInstallationViewModel> Log => BelridorLogging<PrerequisiteInstallationViewModel>.Log;
    }
}
