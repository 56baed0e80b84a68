/*
 * Runs application startup and shutdown. OnStartup first hooks up the crash handlers. It then
 * either passes the command-line run to the background-service runner, or loads the GUI behind a
 * splash screen, timing each stage into one shared analytics dictionary that is sent as a single
 * event once loading ends. A restart relaunches the executable with the restart marker, optionally
 * followed by a retry token. The new instance waits for the old one to exit, and the retry count
 * decides whether a crash during startup exits silently. Dispatcher and AppDomain exceptions go to
 * FatalExceptionManager, processor exceptions go to the dialog service, and OnExit treats exit
 * code 2 as a restart.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.RealisticControls;
using Microsoft.Extensions.Configuration;
using Unity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Belridor.Gulliver.QuantumResi.Main;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.QuantumResi.PrerequisiteInstallation;
using Belridor.Gulliver.HardwareInformation;
using System.Threading.Tasks;
using Microsoft.Win32;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.PrerequisiteInstallation;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Common.DesignerAsBackgroundService;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.ActionParsing;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Practices.Composite.Events;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System.Security.Claims;
using Belridor.Gulliver.WpfResources;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    [BelridorLogging]
    public partial class App : Application
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Exact argument that marks a relaunch. CheckForCommandLineArgumentsUsedInGUI also uses
        /// its presence to keep startup on the GUI path instead of the background service.
        /// </summary>
        private const string restartArgs = "RestartRequest";
        /// <summary>
        /// Prefix of the retry token. The text after the comma is parsed as an integer, so
        /// RerunApplication produces a token such as "Retry,1".
        /// </summary>
        private const string retryArgs = "Retry,";
        /// <summary>
        /// Assigned in OnStartup. ExceptionProcessor_ExceptionEventHandler depends on it having
        /// been set before it runs.
        /// </summary>
        internal IExceptionDialogService exceptionDialogService;

        /// <summary>
        /// Acts only when there are one or two arguments and the first is exactly the restart
        /// marker; the optional second is the retry token. It waits for the process that
        /// SingleInstanceHelper reports. If one is still found afterwards, logging is shut down and
        /// this process kills itself rather than running alongside it.
        /// </summary>
        private void WaitForConflictingProcessToExitIfRestarting(string[] args)
        {
            if (args != null)
            {
                if ((args.Length == 1 || args.Length == 2) && args[0].Equals(restartArgs))
                {
                    var conflictingProcess = SingleInstanceHelper.GetConflictingProcess();
                    if (conflictingProcess != null)
                    {
                        conflictingProcess.WaitForExit(20000); // Maximum 20 sec to wait for conflicting process to reach exit state

                        if (SingleInstanceHelper.GetConflictingProcess() != null)
                        {
                            // Logging is shut down first because Kill ends the process without
                            // running OnExit.
                            BelridorLogging.ShutdownLogging();
                            Process.GetCurrentProcess().Kill();
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Starts a fresh copy with only the restart marker and no retry token, then kills this
        /// process at once. The new copy waits for this one to disappear through
        /// WaitForConflictingProcessToExitIfRestarting.
        /// </summary>
        private void Restart()
        {
            Process.Start(GetCurrentProcessExePath(), restartArgs);
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Unlike Restart, this leaves the current process running and passes the current
        /// RetryCount. For example, RetryCount 1 gives the arguments "RestartRequest Retry,1", and
        /// the child parses that and sets its own RetryCount to 2.
        /// </summary>
        public static void RerunApplication()
        {
            Process.Start(GetCurrentProcessExePath(), restartArgs + " " + retryArgs + RetryCount);
        }

        /// <summary>
        /// Maps startup stage names to bucketed durations. It is filled during OnStartup, also by
        /// the bootstrapper through its event, and sent once by
        /// LogApplicationStatupTimeToAppCenter. A repeated name replaces the earlier entry.
        /// </summary>
        private Dictionary<string, string> analyticsProperties = new Dictionary<string, string>();

        private bool prerequisiteInstallationFailed;

        public App()
        {
            // Set in the constructor so it is in place before any TextBox is created.
            FrameworkCompatibilityPreferences.KeepTextBoxDisplaySynchronizedWithTextProperty = false;
        }

        /// <summary>
        /// Number of relaunches already attempted, parsed from the retry token plus one. It is
        /// reset to 0 once the GUI finishes loading. While it is above 0, a dispatcher exception
        /// that occurs with no real main window exits the process with code 1.
        /// </summary>
        public static int RetryCount { get; set; }

        public static string Title
        {
            get { return QuantumResiUtilities.GetAppDisplayName() + " " + QuantumResiUtilities.GetAppDisplayVersion(); }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            BelridorLogging.InitializeLogging(BelridorLogging.ConfigureBelridorDefaultLogging);
            // Handlers are hooked before anything else so that failures in the rest of startup
            // reach FatalExceptionManager.
            AppDomain.CurrentDomain.UnhandledException += AppDomainUnhandledExceptionHandler;
            Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;

            // Removing the handler before adding it keeps exactly one subscription on this static
            // event, even if OnStartup runs more than once.
            ExceptionProcessor.ExceptionEventHandler -= ExceptionProcessor_ExceptionEventHandler;
            ExceptionProcessor.ExceptionEventHandler += ExceptionProcessor_ExceptionEventHandler;

            // Initialize the exception dialog service
            exceptionDialogService = new ExceptionDialogService();

            // Handle command line arguments
            if (e.Args.Length > 0 && !CheckForCommandLineArgumentsUsedInGUI(e))
            {
                // Any argument set without the restart marker sends the process into
                // background-service mode, and the GUI startup below is skipped entirely. The
                // check that decides this also sets RetryCount from any retry token.
                DesignerAsBackgroundServiceApplication dasApplication = new DesignerAsBackgroundServiceApplication();
                dasApplication.RunDesignerAsBackgroundService(e.Args, Current);
                return;
            }
            
            // This outer timing wraps the whole GUI load and is recorded as "Duration: Load
            // Application"; the inner calls record their own stages.
            AddActionExecutionTimeToAnalytic(() =>
            {
                AddActionExecutionTimeToAnalytic(() => WaitForConflictingProcessToExitIfRestarting(e.Args), "Duration: Wait For Conflicting Process");

                // Bootstrapper Init
                Bootstrapper bootstrapper = new Bootstrapper();
                // Subscribed only while loading, so the bootstrapper can add its own timings to
                // the same collection. It is unsubscribed at the end of this block.
                bootstrapper.AddAnalyticToBeLoggedIntoAnalyticEvent += AddAnalyticEventPropertyToCollection;
                AddActionExecutionTimeToAnalytic(() => bootstrapper.PreInit(), "Duration: Bootstrapper PreInit Call");

                // Log pc uptime (time elapsed since boot)
                TimeSpan uptime = TimeSpan.FromMilliseconds(Environment.TickCount64);
                // Environment.TickCount64 counts milliseconds since boot. For example, 93,780,000
                // ms prints as "1d 2h 3m".
                Log.LogInformation("PC uptime: {FormattedUptime} ({UptimeInMs}ms)", uptime.ToString("d\\d\\ h\\h\\ m\\m"), uptime.TotalMilliseconds);

                // Log windows OS username for security analytics
                Log.LogInformation("User Name: {UserName}", Environment.UserName);
                Log.LogInformation("Is Valid User Name: {IsValidUserName}", GulliverCoreConfiguration.Instance.VerifyIfLoggedInUserNameIsValid());


                // Install prerequisites if not installed
                AddActionExecutionTimeToAnalytic(() => InstallPrerequisitesIfAnyMissing(), "Duration: Install Prerequisites");
                if (prerequisiteInstallationFailed)
                    return;

                // Shown only after prerequisites are handled, so any installation dialog appears
                // without the splash.
                SplashScreen splash = new SplashScreen();
                splash.Show();

                AddActionExecutionTimeToAnalytic(() =>
                {
                    // LocalDB repair runs only if one of the three configured connection strings
                    // mentions localdb. It runs before bootstrapper Init.
                    if (IsConnectionStringContainsLocalDB())
                        DatabaseRepairManager.CheckAndFixLocalDBCorruption();
                }, "Duration: Check And Fix Local DB If Found Corrupted");

                // The stopwatch covers only Init through event configuration, not the earlier
                // stages, so the 3-second splash minimum is measured from here.
                Stopwatch sw = new Stopwatch();
                sw.Start();
                AddActionExecutionTimeToAnalytic(() => bootstrapper.Init(), "Duration: Bootstrapper Init Call");
                AddActionExecutionTimeToAnalytic(() => bootstrapper.Run(), "Duration: Bootstrapper Run Call");
                AddActionExecutionTimeToAnalytic(() => InitializeResourceManagers(), "Duration: Initialize Resource Managers");
                AddActionExecutionTimeToAnalytic(() => InitializeExceptionHandlers(), "Duration: Initialize Exception Handlers");

                if (CoreInfrastructureUtilities.IsRunningAsWindowsPackage) // AppAutoUpdater
                    Singleton<MsixApp>.Instance.ConfigureEvents();

                sw.Stop();
                // If that span was 1200 ms, the thread sleeps 1800 ms so the splash stays up for
                // at least 3 seconds. At 3000 ms or more there is no sleep.
                long elapsedTime = sw.ElapsedMilliseconds;

                // Ensure minimum splash screen time 
                if (elapsedTime < 3000)
                    System.Threading.Thread.Sleep((int)(TimeSpan.FromSeconds(3).TotalMilliseconds - elapsedTime));

                splash.Close();

                // Reaching this line means loading succeeded, so later dispatcher exceptions no
                // longer take the silent exit path.
                RetryCount = 0;

                AddActionExecutionTimeToAnalytic(() => Windows11FixHelper.RecordWindows11SectorSizeFix(), "Duration: Record Windows11 Sector Size Fix");
                Belridor.Gulliver.Notifications.NotificationManager.Instance.ApplicationInitializing();

                // This is to make sure all screens that use the ViewModelBase class can use the FireActionAndHittingNewSingeActionIdentifier method specified in the Quantum application
                // This should work fine becuase when viewmodels are created earlier in each screen instead and placed in constructors, they are triggered after this method has been called
                ActionSourceIdentifier.SetDerivedUserActionIdentifiable(new DerivedUserActionIdentifier());

                //To Handle if any exceptions occur in language changed service
                LanguageManager.OnException += LanguageManager_OnException;
              


                bootstrapper.AddAnalyticToBeLoggedIntoAnalyticEvent -= AddAnalyticEventPropertyToCollection;
            }, "Duration: Load Application");

            // Sent after the load block so the collection holds every stage, including Load
            // Application.
            LogApplicationStatupTimeToAppCenter();

            // System-information events run off the UI thread. Their failures are logged here and
            // never reach the crash handlers.
            Task.Run(() =>
            {
                try
                {
                    LogAppRunModeAndSystemInformation();
                    LogSystemInformation();
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Failed to log the system information analytics events");
                }
            });
        }

        /// <summary>
        /// Sets up theme events, the resource helper and four singleton resource managers. It runs
        /// after bootstrapper Run.
        /// </summary>
        private void InitializeResourceManagers()
        {
            ThemeManager.ConfigureEvents();
            ResourceHelper.Initialize();
            Singleton<BrushResourceManager>.Instance.ConfigureEventSubscriptions();
            Singleton<ControlResourceManager>.Instance.ConfigureEventSubscriptions();
            Singleton<IconResourceManager>.Instance.ConfigureEventSubscriptions();
            Singleton<ScalingResourceManager>.Instance.ConfigureEventSubscriptions();
        }

        /// <summary>
        /// The empty catch keeps a logging failure from escaping the language manager's exception
        /// event.
        /// </summary>
        private void LanguageManager_OnException(object sender, Exception e)
        {
            try
            {
                Log.LogError(e);
            }
            catch
            {
            }
        }

     
    

        /// <summary>
        /// Only Windows-package runs check prerequisites. The installation view is shown modally
        /// only when at least one prerequisite reports that it is not installed; a null list counts
        /// as nothing missing. Any exception is logged, an error is shown and the application is
        /// asked to shut down.
        /// </summary>
        private void InstallPrerequisitesIfAnyMissing()
        {
            if (!CoreInfrastructureUtilities.IsRunningAsWindowsPackage)
                return;

            var messageDialogService = new MessageDialogService();
            try
            {
                using (var installer = new PrerequisiteInstaller())
                {
                    if (installer.GetPrerequisites()?.Any(p => p.IsInstalled() == false) == true)
                    {
                        new PrerequisiteInstallationView(installer, messageDialogService).ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                messageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PrerequisiteInstallerMessageTitle), false);
                prerequisiteInstallationFailed = true;
                Application.Current.Shutdown();
            }
        }

       
        /// <summary>
        /// The match ignores case because of ToLower, and any one of the three connection strings
        /// containing "localdb" is enough to return true.
        /// </summary>
        private bool IsConnectionStringContainsLocalDB()
        {
            if (GulliverCoreConfiguration.Instance.CommonReferenceInfoConnectionString.ToLower().Contains("localdb") ||
                GulliverCoreConfiguration.Instance.CommonModelInfoConnectionString.ToLower().Contains("localdb") ||
                GulliverConfiguration.Instance.CommonGlobalReferenceDataSQLConnectionString.ToLower().Contains("localdb"))
                return true;
            return false;
        }


        /// <summary>
        /// Connects FatalExceptionManager to the message dialog, to Application shutdown and to
        /// project-file cleanup. This happens during startup after bootstrapper Run.
        /// </summary>
        private void InitializeExceptionHandlers()
        {
            FatalExceptionManager.ShowError = (message, topmost) => Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(message, topmost);
            FatalExceptionManager.ShutDown = Application.Current.Shutdown;
            FatalExceptionManager.CleanUpProjectFiles = CleanUpProjectFiles;
        }

        private static void CleanUpProjectFiles() => Singleton<ProjectFileAccessProvider>.Instance.OnApplicationClose();

        // this catches all exusases caught by typical wpf exception mechanisms which there are some because our code is sketch
        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // An error message is requested only while no real main window exists, meaning none
            // yet or still the splash, which covers the startup phase.
            bool shouldDisplayErrorMessage = Application.Current == null || Application.Current.MainWindow == null || Application.Current.MainWindow is SplashScreen;

            // On a retried launch, a failure in that phase exits with code 1 straight away instead
            // of going through fatal handling.
            if (RetryCount > 0 && shouldDisplayErrorMessage)
            {
                BelridorLogging.ShutdownLogging();
                Environment.Exit(1);
            }

            FatalExceptionManager.HandleFatalException(e.Exception, shouldDisplayErrorMessage);
            // Marking the exception handled stops WPF from ending the process, leaving the outcome
            // to FatalExceptionManager.
            e.Handled = true;
        }

        private void AppDomainUnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            // Passes false, so no error message is requested from this path.
            FatalExceptionManager.HandleFatalException((Exception)e.ExceptionObject, false);
        }

        // this function handles exceptions "handled" by the equipment designer registered exceptino handler
        public void ExceptionProcessor_ExceptionEventHandler(ExceptionEventArgs e)
        {
            // PreValidationException is never reported as a crash, and crash reporting also
            // depends on CommunicationUtilities.LogExceptionInAppcenter. The specific-event
            // logging below runs for every exception.
            if (!(e.Exception is PreValidationException) && CommunicationUtilities.LogExceptionInAppcenter)
            {
                DaldeVoUtilities.ReportCrash(e.Exception.GetBaseException());
            }

            AppCenterEventLogger.LogSpecificEvent(e.Exception);

            Action tempFunction = () =>
            {
                // While the main window is missing or still the splash, the product type is first
                // set from configuration, before the dialog service handles the exception.
                if (Application.Current == null || Application.Current.MainWindow == null || Application.Current.MainWindow is SplashScreen)
                {
                    GulliverConfiguration.Instance.SetProductType(FindHighestLevelProductTypeInConfiguration());
                }

                exceptionDialogService.HandleExceptionForNonStandaloneProduct(e);
            };

            // The dialog work runs on the dispatcher thread. Calls from other threads are queued
            // with BeginInvoke and return before the dialog is shown.
            if (!Dispatcher.Thread.ManagedThreadId.Equals(System.Threading.Thread.CurrentThread.ManagedThreadId))
                Dispatcher.BeginInvoke(tempFunction);
            else
                tempFunction();
        }

        /// <summary>
        /// Cleanup runs before the exit-code check, so a restart also disposes feature flags and
        /// shuts down logging. Exit code 2 goes through Restart, which kills this process, so
        /// base.OnExit and Environment.Exit are not reached on that path.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            ThemeManager.Cleanup();
            FeatureFlagServiceFactory.DisposeService();
            BelridorLogging.ShutdownLogging();

            if (e.ApplicationExitCode == 2)
            {
                Restart();
                return;
            }

            base.OnExit(e);
            Environment.Exit(e.ApplicationExitCode);
        }

        // exmaple: QuantumPro.exe /runDesignerAsBackgroundService /loadpreset ProductionFlow_1.cmd
        //          QuantumPro.exe /runDesignerAsBackgroundService /runPreset ProductionFlow_2.cmd
        private bool CheckForCommandLineArgumentsUsedInGUI(StartupEventArgs e)
        {
            // Returns true only when some argument equals the restart marker, which keeps startup
            // on the GUI path. As a side effect, a "Retry,N" argument sets RetryCount to N+1, so
            // "Retry,0" gives 1, even without the marker. StartsWith guarantees a comma exists;
            // text after it that is not an integer makes Convert.ToInt32 throw.
            bool shouldRestart = false;
            foreach (string argument in e.Args)
            {
                if (argument.Equals(restartArgs))
                {
                    shouldRestart = true;
                }
                if (argument.StartsWith(retryArgs))
                {
                    RetryCount = Convert.ToInt32(argument.Split(",")[1]) + 1;
                }
            }
            return shouldRestart;
        }

        private static void CommandLinePrint(string msg)
        {
            System.Console.WriteLine(msg);
        }

       

      
        /// <summary>
        /// Method checks all the productTypes in ProductTypesOrders and matches with productTypes enabled in App.Config file. 
        /// Then it will return the highest level productType in the config file.
        /// </summary>
        /// <returns>The first Product Type of ProductTypesOrders ( Highest Precedence -> Lowest Precedence) that is enabled in the configuration.</returns>
        private ProductType FindHighestLevelProductTypeInConfiguration()
        {


            // Walks productTypesOrders from the highest precedence and returns the first
            // authorised type. When none is authorised, it falls back to eStandalone.
            ProductType productTypeToReturn = ProductType.eStandalone;
            for (int productTypeIndex = 0; productTypeIndex < productTypesOrders.Length; productTypeIndex++)
            {
                if (AppConfiguration.AuthorisedProductTypes.Contains(productTypesOrders[productTypeIndex]))
                {
                    productTypeToReturn = productTypesOrders[productTypeIndex];
                    break;
                }
            }
            return productTypeToReturn;
        }

        /// <summary>
        /// Precedence order for FindHighestLevelProductTypeInConfiguration; the first entry has the
        /// highest precedence.
        /// </summary>
        private static ProductType[] productTypesOrders = { ProductType.PlaceByBelridor, ProductType.eStandalone,ProductType.eRealizeMyLighting, ProductType.ePCDesignerOQPlus, ProductType.eContractorUI };

        private static string GetCurrentProcessExePath()
        {
            return Environment.ProcessPath;
        }

        /// <summary>
        /// Times the action with wall-clock DateTime.Now, so a clock change during the action skews
        /// the result. If the action throws, nothing is recorded for that stage and the exception
        /// propagates.
        /// </summary>
        private void AddActionExecutionTimeToAnalytic(Action action, string eventPropertyName)
        {
            var startTime = DateTime.Now;

            action?.Invoke();

            AddAnalyticEventPropertyToCollection(eventPropertyName, (DateTime.Now - startTime).TotalMilliseconds);
        }

        /// <summary>
        /// Durations are stored as the range text from ConvertTimeIntoTimeRange, not as raw
        /// milliseconds. Failures are logged and swallowed, so recording a timing never interrupts
        /// startup.
        /// </summary>
        private void AddAnalyticEventPropertyToCollection(string eventPropertyName, double timeTakenInMs)
        {
            try
            {
                if (analyticsProperties.ContainsKey(eventPropertyName))
                    analyticsProperties.Remove(eventPropertyName);

                analyticsProperties.Add(eventPropertyName, QuantumResiUtilities.ConvertTimeIntoTimeRange(timeTakenInMs));
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "Failed to add '{EventPropertyName}' analytic event", eventPropertyName);
            }
        }

        private void LogApplicationStatupTimeToAppCenter()
        {
            DaldeVoUtilities.LogAppCenterEvent("Application Boot Time Analysis", analyticsProperties);
        }

        /// <summary>
        /// Sends the system information together with the run mode. The channel type is filled only
        /// for Windows-package runs and is empty otherwise.
        /// </summary>
        private static void LogAppRunModeAndSystemInformation()
        {
            var isRunningAsWindowsPackage = CoreInfrastructureUtilities.IsRunningAsWindowsPackage;
            var eventProperties = new Dictionary<string, string>(GetSystemInformation())
            {
                { "App Run Mode", isRunningAsWindowsPackage ? "Windows Package" : "Not Windows Package" },
                { "MSIX Channel Type", isRunningAsWindowsPackage ? AppAutoUpdater.CurrentPackageInfo.Instance.PackageType.ToString() : string.Empty }
            };

            DaldeVoUtilities.LogAppCenterEvent("App Auto Update", eventProperties); // Respecting user privacy decision, analytic event name shortened.
        }

        /// <summary>
        /// Reads the system information again for both the log line and its own event. A missing
        /// manufacturer or model logs as null through GetValueOrDefault.
        /// </summary>
        private static void LogSystemInformation()
        {
            var systemInfo = GetSystemInformation();

            Log.LogInformation("System Manufacturer: {SystemManufacturer}, System Model: {SystemModel}",
                systemInfo.GetValueOrDefault("System Manufacturer"), systemInfo.GetValueOrDefault("System Model"));
            DaldeVoUtilities.LogAppCenterEvent("System Information", systemInfo);
        }

        /// <summary>
        /// The two architecture entries are always present. Manufacturer and model are added only
        /// when reading them succeeds, so callers must cope with missing keys.
        /// </summary>
        private static Dictionary<string, string> GetSystemInformation()
        {
            // Container for the system information
            var systemInformation = new Dictionary<string, string>
            {
                { "OS Architecture", RuntimeInformation.OSArchitecture.ToString() },
                { "Process Architecture", RuntimeInformation.ProcessArchitecture.ToString() }
            };

            try
            {
                systemInformation["System Manufacturer"] = ComputerSystemInfoProvider.Manufacturer;
                systemInformation["System Model"] = ComputerSystemInfoProvider.Model;
            }
            catch (Exception ex)
            {
                Log.LogWarning(ex, "Failed to read the computer system manufacturer and model for analytics");
            }

            return systemInformation;
        }
    }
}
