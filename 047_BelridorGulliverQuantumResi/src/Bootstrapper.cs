/*
 * Drives application startup in a fixed order. PreInit prepares packaging, machine identity,
 * proxy, feature flags, dialogs and resources, and then refuses a disallowed second copy. Init
 * checks the environment, sets the thread cultures and builds one resource dictionary per theme.
 * The base bootstrapper's run sequence then calls ConfigureContainer,
 * ConfigureRegionAdapterMappings, CreateShell and InitializeModules. The dialog service created in
 * PreInit is reused by every later error path, ConfigureContainer gives the shared ServiceLocator
 * the container that CreateShell needs, and CreateShell stores the composer that InitializeModules
 * uses. Step durations go out through AddAnalyticToBeLoggedIntoAnalyticEvent, and product-type
 * changes rebuild the application context.
 */
using Belridor.Gulliver.ModelViews;
using Unity.Injection;
using Autofac;
using CommunityToolkit.Mvvm.Messaging;
using Belridor.Gulliver.AthenaMigration;
using Belridor.Gulliver.BLEActivation;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Container;
using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.ExternalLibraries;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.FloorPlan.Import;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.Gulliver.Infrastructure.EnvironmentChecker;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities.IFileSystem;
using Belridor.Gulliver.Infrastructure.WebViewCommunication;
using Belridor.Gulliver.MyProjectsImportExport;
using Belridor.Gulliver.Notifications;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Activation;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Events;
using Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Services;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Main.Login;
using Belridor.Gulliver.QuantumResi.Main.Training;
using Belridor.Gulliver.QuantumResi.NetworkDiagnostics;
using Belridor.Gulliver.QuantumResi.PlaceDataServices;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Behaviours;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UsbCommunicationFramework;
using Belridor.PCDesigner.OnPremSupport;
using Belridor.PCDesigner.SystemSync.OverallProcess.DI;
using Belridor.PCDesigner.SystemSync.SyncFromCloud;
using Belridor.ProcessorTransfer;
using Microsoft.Extensions.Logging;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Composite.UnityExtensions;
using Unity;
using Unity.Lifetime;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Configures the core engine and defines the parameters and strategies for starting up the composite application.
    /// </summary>
    [BelridorLogging]
    public class Bootstrapper : UnityBootstrapper
    {
        #region DLL Imports
        // Following function definition appears incorrect (since lpClassName parameter is
        // never set to null by Gulliver except for the last parameter). Changing
        // the second parameter to 'ref string' caused calls from external
        // applications to always pass null to that parameter. Hence keeping it
        // as 'string' for now.
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        #endregion

        /// <summary>
        /// Kept in a field for the life of the bootstrapper so the named mutex, and with it this
        /// process's single-instance claim, is not closed by garbage collection.
        /// </summary>
        private Mutex mutex;
        /// <summary>
        /// Created in PreInit and used by every later error dialog, including the permission exits
        /// during ConfigureContainer and the catalogue-load failure reported from a background
        /// thread. It is null until PreInit runs.
        /// </summary>
        private IMessageDialogService messageDialogService;
        /// <summary>
        /// Set in CreateShell and read by InitializeModules, so modules can only be loaded after
        /// the shell exists.
        /// </summary>
        private ShellViewComposer shellViewComposer;

        /// <summary>
        /// Cast to I18NStringKey in CheckForPermissions and shown when reading the documents-folder
        /// path raises UnauthorizedAccessException.
        /// </summary>
        private const int StringForUnauthorisedUser = 34706;
        /// <summary>
        /// Cast to I18NStringKey for the exit message shown both for a guest user and when the
        /// principal check raises SecurityException.
        /// </summary>
        private const int StringForGuestUserLogin = 23979;

        /// <summary>
        /// Raised by AddActionExecutionTimeToAnalytic with a step label and its elapsed
        /// milliseconds. With no subscriber the timings are dropped.
        /// </summary>
        public event Action<string, double> AddAnalyticToBeLoggedIntoAnalyticEvent;


        /// <summary>
        /// Runs before Init and before the base run sequence. Every step above the single-instance
        /// check also runs in a second copy that CheckMultipleInstance then ends.
        /// </summary>
        public virtual void PreInit()
        {
            CheckIfRunningAsWindowsPackage();
            UserManager.Instance.CreateMachineId();
            SetChannelNameAndApplicationInformation();
            ProxyConfigurationProvider.ReadProxySettings();

            // The feature-flag service starts on a background thread and is not awaited, so
            // nothing later in PreInit can rely on it being ready.
            UtilityFunctions.RunOnBackgroundThread(() =>
            {
                FeatureFlagServiceHandler.InitializeFeatureFlagService();
            });

            // Must be assigned before CheckMultipleInstance and CheckForPermissions, which report
            // errors through it.
            messageDialogService = GetMessageDialogService();

            string processName = Process.GetCurrentProcess().ProcessName;
            // The SSO credential copy is attempted only when FirstTimeAccessInfoProvider reports
            // the first access to the folder holding the credential file.
            if (FirstTimeAccessInfoProvider.IsFirstTimeAccessToPath(Path.GetDirectoryName(UserManager.GetSSOCredentialFilePath())))
            {
                UserManager.CopySSOCredentialToCommonPathIfRequired();
            }
            string adminString = QuantumResiUtilities.IsAdminUser() ? "Admin User" : "non Admin User";
            Log.LogInformation("Started {ProcessName} as {AdminString}", processName, adminString);

            if (GulliverConfiguration.Instance.LogCPUAndMemoryUsage)
            {
                AddActionExecutionTimeToAnalytic(() => CPUAndMemoryUtilizationLogger.Instance.LogCPUAndMemoryUsage(),
                 "Duration: Bootstrapper.PreInit > Log CPU And Memory Usage");
            }

            AddActionExecutionTimeToAnalytic(() => ResourceHelper.AddResources(), "Duration: Bootstrapper.PreInit > Add Application Resources");

            // First/Only Instance check.
            CheckMultipleInstance();
        }

        /// <summary>
        /// Makes two separate decisions. A second copy is refused when multiple instances are not
        /// supported. PDFEngine processes are killed only when no other copy is running, because
        /// the kill matches every process of that name.
        /// </summary>
        protected virtual void CheckMultipleInstance()
        {
            // IsOnlyInstanceOfApplication is evaluated first, so the mutex is always created and
            // the first-instance flag always recorded, even when multiple instances are supported.
            if (!IsOnlyInstanceOfApplication() && !QuantumResiUtilities.IsMultipleInstancesSupported())
            {
                // The error dialog appears before
                // SingleInstanceHelper.SetCurrentProcessIntoForegroundAndKill is called.
                messageDialogService.ShowError(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.IDS_ALREADY_RUNNING), false);
                // Set Existing instance to foreground.
                SingleInstanceHelper.SetCurrentProcessIntoForegroundAndKill();
            }
            if (!QuantumResiUtilities.IsMultipleInstancesOfAppIsRunning())
            {
                KillRunningPDFEngineProcesses();
            }
        }

        private void CheckIfRunningAsWindowsPackage()
        {
            // MSIX-specific startup runs only when the process is running as a Windows package.
            if (CoreInfrastructureUtilities.IsRunningAsWindowsPackage)
            {
                Singleton<MsixApp>.Instance.OnStartup();
            }
        }

        /// <summary>
        /// The out flag is true only for the process that creates the named mutex first; it is
        /// created with initial ownership. A later copy in the same session opens the existing
        /// mutex and gets false. The result is also published to CommunicationUtilities.
        /// </summary>
        protected virtual bool IsOnlyInstanceOfApplication()
        {
            // app specific GUID for this application.
            mutex = new Mutex(true, "a6979113-730a-4c51-b5b0-401e5156ca9f", out bool mutexCreatedMutexCreated);
            CommunicationUtilities.IsFirstInstanceOfApplication = mutexCreatedMutexCreated;
            return mutexCreatedMutexCreated;
        }

        protected virtual IMessageDialogService GetMessageDialogService()
        {
            return new ThreadSafeMessageDialogService();
        }

        /// <summary>
        /// Runs after PreInit. The cultures set here apply only to the calling thread; threads
        /// started later are unaffected.
        /// </summary>
        public virtual void Init()
        {
            // Below code is added to prevent currently running installer from crashing gulliver.
            ICheckSystem envChecker = new EnvironmentChecker();
            // The environment check runs before any theme or container work.
            envChecker.Check();

            Thread.CurrentThread.CurrentCulture = I18NManager.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = I18NManager.CurrentUICulture;

            // Strictly, this code belongs in CreateShell() because it deals with the Shell.
            AddActionExecutionTimeToAnalytic(() =>
            {
                // Loaded once and merged into every theme, so all themes share this one common
                // dictionary instance.
                ResourceDictionary commonResourceDict = GetCommonResources();

                foreach (string theme in QuantumResiConstants.ThemeNames)
                {
                    ResourceDictionary themeDict = new ResourceDictionary();
                    // For a theme named X the folder is "Resources/XTheme/", and each
                    // theme-specific resource name is appended to it.
                    string folderName = string.Format($"Resources/{theme + "Theme/"}");

                    foreach (string themeResourceName in QuantumResiConstants.ThemeSpecificResourceNames)
                    {
                        // LoadComponent throws if the relative URI names no compiled resource, and
                        // the cast throws if the result is not a ResourceDictionary. Either
                        // failure aborts Init.
                        ResourceDictionary resourceDict = (ResourceDictionary)Application.LoadComponent(new Uri(folderName + themeResourceName, UriKind.Relative));
                        themeDict.MergedDictionaries.Add(resourceDict);
                    }

                    // Added last, so when keys clash, WPF lookups find the common resource ahead
                    // of the theme-specific one.
                    themeDict.MergedDictionaries.Add(commonResourceDict);
                    // Each finished theme is stored in Application.Current.Properties under its
                    // theme name.
                    Application.Current.Properties[theme] = themeDict;
                }
            }, "Duration: Bootstrapper.Init > Load Theme Skins");

            // Every product-type change rebuilds the application context through
            // SetApplicationContext.
            GulliverConfiguration.Instance.ProductTypeChanged += new GulliverConfiguration.ProductTypeChangedEventHandler(GulliverConfiguration_PropertyChanged);
        }

        /// <summary>
        /// Merges each entry of CommonResourceNames, loaded from under "Resources/", into one
        /// dictionary. An empty list gives an empty dictionary.
        /// </summary>
        protected virtual ResourceDictionary GetCommonResources()
        {

            ResourceDictionary resources = new ResourceDictionary();
            foreach (string commonResourceName in QuantumResiConstants.CommonResourceNames)
            {
                ResourceDictionary resourceDict = (ResourceDictionary)Application.LoadComponent(new Uri(string.Format($"Resources/{commonResourceName}"), UriKind.Relative));
                resources.MergedDictionaries.Add(resourceDict);
            }

            return resources;
        }


        /// <summary>
        /// Needs the container that RegisterAndInitializeServices gives to ServiceLocator, so
        /// ConfigureContainer must already have run. The composer is resolved and initialized
        /// inside the timed block; its view then becomes the main window and is shown before any
        /// module loads into its regions.
        /// </summary>
        protected override DependencyObject CreateShell()
        {
            AddActionExecutionTimeToAnalytic(() =>
            {
                shellViewComposer = Singleton<ServiceLocator>.Instance.GetViewComposer<ShellViewComposer>();
                shellViewComposer.Initialize();
            }, "Duration: Bootstrapper.Run > Create And Initialize Shell");

            // The composer's view must be a Window; for anything else the as cast yields null.
            Window windowInformation = shellViewComposer.View as Window;
            Application.Current.MainWindow = windowInformation;
            windowInformation.Show();
            return windowInformation;
        }

        /// <summary>
        /// Permissions are checked before base.ConfigureContainer, so a rejected user exits before
        /// any service is registered. The application's own services are registered after the base
        /// framework registrations.
        /// </summary>
        protected override void ConfigureContainer()
        {
            CheckForPermissions();
            base.ConfigureContainer();
            RegisterAndInitializeServices();
        }

        /// <summary>
        /// Order matters here. The container reaches ServiceLocator and the factory providers
        /// before the sub-containers initialize. CoreServicesContainer initializes before its
        /// preference manager is passed on. IAppMonitorServiceConfigProvider is registered first so
        /// InitAppMonitorServices can resolve it. RegisterTypeIfMissing with true registers a
        /// singleton and leaves any earlier mapping of the same interface in place.
        /// </summary>
        protected virtual void RegisterAndInitializeServices()
        {
            Container.RegisterInstance(typeof(IMessenger), WeakReferenceMessenger.Default);
            Container.RegisterType<IUIThreadDispatcher, UIThreadDispatcher>();
            // With ExternalControlledLifetimeManager the container keeps only a weak reference, so
            // the instance lives only while something else holds it.
            Container.RegisterType<IUIEventMessenger, UIEventMessenger>(new ExternalControlledLifetimeManager());
            Container.RegisterType<IAppMonitorServiceConfigProvider, AppMonitorServiceConfigProvider>();

            Container.RegisterInstance<IExtendedMouseOperations>(new ExtendedMouseOperations(), new ExternalControlledLifetimeManager());
            Container.RegisterInstance<IExtendedKeyboardOperations>(new ExtendedKeyboardOperations(), new ExternalControlledLifetimeManager());

            Container.RegisterInstance<Infrastructure.Configuration.IGulliverConfiguration>(GulliverConfiguration.Instance);

            // From this point, code that resolves through ServiceLocator uses this container.
            Singleton<ServiceLocator>.Instance.Container = Container;

            RegisterTypeIfMissing(typeof(IPrerequisiteChecker), typeof(PrerequisiteChecker), true);
            Container.RegisterType<IDeviceFinder, iOSDeviceFinder>("iOS");
            Container.RegisterType<IDeviceFinder, MTPDeviceFinder>("MTP");
            // The USB manager receives an array containing both named finders, "iOS" first and
            // then "MTP".
            Container.RegisterType<IUsbDeviceManager, UsbDeviceManager>(
                          new InjectionConstructor(new ResolvedArrayParameter<IDeviceFinder>(new ResolvedParameter<IDeviceFinder>("iOS"), new ResolvedParameter<IDeviceFinder>("MTP"))));

            CommonServicesContainer.Init();
            Singleton<CommunicationClientFactoryProvider>.Instance.Container = Container;
            Singleton<Belridor.Gulliver.ModelViews.DatabaseDownloaderFactoryProvider>.Instance.Container = Container;
            Singleton<Belridor.Gulliver.ModelViews.Utilities.ProcessorLogsDownload.Factory.ProcessorLogsDownloaderFactoryProvider>.Instance.Container = Container;
            Singleton<TransferManagerFactoryProvider>.Instance.Container = Container;
            CoreServicesContainer.Instance.Init();
            // One preference-manager instance from CoreServicesContainer is shared with
            // InstanceContainer and OnPremSupportContainer and is also registered in the container
            // further down.
            INonProductSpecificGlobalPreferenceManager nonProdSpecificGlobalPrefManager = CoreServicesContainer.Instance.GetNonProductSpecificGlobalPreferenceManager();
            InstanceContainer.Init(nonProdSpecificGlobalPrefManager);
            OnPremSupportContainer.Init(nonProdSpecificGlobalPrefManager);
            TelsaTra.TelsaTraContainer.Init();
            PlaceDataServicesContainer.Init();
            EngravingServicesContainer.Init();
            MyProjectExportServicesContainer.Init();
            NotificationServicesContainer.Init();
            ActivationStepContainer.Init();
            EngravingInputProviderContainer.Init();
            PlaceFirstServicesContainer.Init();
            Belridor.Gulliver.TemplateProjectFramework.TemplatedProjectServicesContainer.Init();
            UnifiedBomQuoteLogicContainer.Instance.Init();
            PolarisProductTranslatorAdapterContainer.Instance.Init();
            SystemSyncContainer.Instance.Init();
            CloudSyncContainer.Instance.Init();
            AddActionExecutionTimeToAnalytic(() => InitAppMonitorServices(), "Duration: Bootstrapper.Run > Initialize Analytics Service");
            // UpdateProductTypeBasedSettings returns at its first await. This timing therefore
            // covers setting the application context and starting the catalogue load, not the load
            // itself.
            AddActionExecutionTimeToAnalytic(() => UpdateProductTypeBasedSettings(), "Duration: Update Product Type Based Settings");

            GulliverConfiguration.Instance.ProductTypeChanged += new GulliverConfiguration.ProductTypeChangedEventHandler(GulliverConfiguration_PropertyChanged);

            RegisterTypeIfMissing(typeof(ISupportDataCreator), typeof(Belridor.Gulliver.ModelViews.Utilities.SupportDataCreator), true);

            // Takes effect only if no IMessageDialogService mapping exists yet. The field instance
            // from PreInit is a separate object from the one the container resolves.
            RegisterTypeIfMissing(typeof(IMessageDialogService), typeof(ThreadSafeMessageDialogService), true);
            RegisterTypeIfMissing(typeof(IOpenFileService), typeof(OpenFileService), true);
            RegisterTypeIfMissing(typeof(ISaveFileService), typeof(SaveFileService), true);
            RegisterTypeIfMissing(typeof(IDialogService), typeof(DialogService), true);
            RegisterTypeIfMissing(typeof(IFolderBrowserService), typeof(FolderBrowserService), true);

            RegisterTypeIfMissing(typeof(IBleapDataConfigurator), typeof(BleapDataConfigurator), true);

            RegisterTypeIfMissing(typeof(Belridor.Gulliver.ModelViews.ICommunicationClientFactory), typeof(Belridor.Gulliver.ModelViews.CommunicationClientFactory), true);

            RegisterTypeIfMissing(typeof(Belridor.Gulliver.ModelViews.ITransferManagerFactory), typeof(Belridor.Gulliver.ModelViews.TransferManagerFactory), true);
            RegisterTypeIfMissing(typeof(Belridor.Gulliver.ModelViews.IDatabaseDownloaderFactory), typeof(Belridor.Gulliver.ModelViews.DatabaseDownloaderFactory), true);
            RegisterTypeIfMissing(typeof(Belridor.Gulliver.ModelViews.Utilities.ProcessorLogsDownload.Factory.IProcessorLogsDownloaderFactory), typeof(Belridor.Gulliver.ModelViews.Utilities.ProcessorLogsDownload.Factory.ProcessorLogsDownloaderFactory), true);
            RegisterTypeIfMissing(typeof(Belridor.Gulliver.ModelViews.Utilities.IProcessorLogsUploader), typeof(Belridor.Gulliver.ModelViews.Utilities.ProcessorLogsUploader), true);

            RegisterTypeIfMissing(typeof(IFilterEventsService<>), typeof(FilterEventService<EventCategory>), true);
            RegisterTypeIfMissing(typeof(ISystemConnectionEvaluatorService), typeof(SystemConnectionEvaluatorService), true);
            RegisterTypeIfMissing(typeof(ICrossConnectionEvaluator), typeof(CrossSystemConnectionEvaluator), true);

            Container.RegisterType<ITrainingFileSaveHandler, TrainingFileSaveHandler>();

            RegisterTypeIfMissing(typeof(IDirectorySystem), typeof(DefaultDirectorySystem), true);
            RegisterTypeIfMissing(typeof(IFileSystem), typeof(DefaultFileSystem), true);
            RegisterTypeIfMissing(typeof(IXpsToPdfConverter), typeof(OutOfProcessXpsToPdfConverter), true);
            RegisterTypeIfMissing(typeof(IAuthorizationFlowService), typeof(Belridor.Gulliver.QuantumResi.Main.Login.WebView2AuthorizationFlowService), true);
            // Resolves the singleton just registered and hands it to the sign-in service manager,
            // so both use the same authorization flow instance.
            Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService.myBelridorServiceManager.RegisterAuthorizationService(Container.Resolve<IAuthorizationFlowService>());

            // Floor plan configuration
            FloorPlanManager.Instance.ConfigureFloorPlan();

            // ZXing QR Code
            QRCodeProviderManager.Instance.SetQRCodeProvider(new ZXingProvider());
            Container.RegisterInstance(CoreServicesContainer.Instance.GetNonProductSpecificGlobalPreferenceManager());
            Container.RegisterInstance<Belridor.Gulliver.QuantumResi.Activation.ICCADeviceActivationManager>(new CCADeviceActivationManager());
            Container.RegisterInstance<IAppSyncManager>(new Activation.AppSyncManager());
            Container.RegisterType<ICCXDeviceActivationManager, CCXDeviceActivationManager>();
            Container.RegisterType<IDesignerToServerNetworkValidator, DesignerToServerNetworkValidator>();
            // A different CCADeviceActivationManager instance from the one registered for
            // ICCADeviceActivationManager, so the two interfaces resolve to separate objects.
            Container.RegisterInstance<IUnassociatedDeviceDiscoveryManager>(new CCADeviceActivationManager());
            Container.RegisterInstance<IWebViewRequestService>(new PlaceFirstRequestService(Belridor.Gulliver.TemplateProjectFramework.TemplatedProjectServicesContainer.GetTemplateMessageProcessingService(), Belridor.Gulliver.TemplateProjectFramework.TemplatedProjectServicesContainer.GetTemplatedSystemMessageProcessingService()));
            // The sequencer is bound to the application's dispatcher, so this line needs
            // Application.Current to be set.
            Container.RegisterInstance<IWorkSequencer>(new DefaultWorkSequencer(Application.Current.Dispatcher));
            Container.RegisterInstance(typeof(IPreferenceManager), Singleton<PreferenceManager>.Instance);

            // Runs after every registration above.
            Belridor.Gulliver.ModelViews.UnityContainerRegistration.Register(Container);
        }

        /// <summary>
        /// When authentication is enabled, a guest user, or a SecurityException during the check,
        /// ends the process, and an admin skips the folder check. When authentication is disabled,
        /// isAdminUser stays false, so the documents-folder check always runs. Example:
        /// authentication off gives a non-admin path, then the path read, then an exit on
        /// UnauthorizedAccessException.
        /// </summary>
        protected virtual void CheckForPermissions()
        {
            bool isAdminUser = false;
            if (GulliverConfiguration.Instance.IsAuthenticationEnabled)
            {
                try
                {
                    // Sets the thread principal policy for this domain to WindowsPrincipal before
                    // the guest and admin checks run.
                    AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);

                    if (QuantumResiUtilities.IsGuestUser())
                    {
                        // ShowMessageAndExitApplication never returns, so only non-guests reach
                        // the admin check.
                        ShowMessageAndExitApplication((I18NStringKey)StringForGuestUserLogin);
                    }
                    else
                    {
                        isAdminUser = QuantumResiUtilities.IsAdminUser();
                    }
                }
                catch (SecurityException)
                {
                    ShowMessageAndExitApplication((I18NStringKey)StringForGuestUserLogin);
                }
            }

            if (!isAdminUser)
            {
                try
                {
                    //1. Try to get the paths in myDocuments folder, if user doesnt have permission on path, below inner exception will be received
                    //  -System.IO.FileNotFoundException: Could not find file 'C:\Users\<user>\Documents\Belridor Plato\InstallationPkg\pc\AllowedColors.xml'.
                    //  ---> System.IO.FileNotFoundException: Could not find file 'C:\Users\<user>\Documents\Belridor Plato\InstallationPkg\pc\AllowedColors.xml'
                    //2. Since we are checking for Server GUID, if we cant read the file, then we ask come admin.
                    _ = GulliverConfiguration.Instance.ApplicationVersionIndependentFolderPathWRTMyDocuments;
                }
                catch (UnauthorizedAccessException)
                {
                    // Only UnauthorizedAccessException is handled here; any other exception from
                    // the path read propagates out of ConfigureContainer.
                    ShowMessageAndExitApplication((I18NStringKey)StringForUnauthorisedUser);
                }
            }
        }

        /// <summary>
        /// Both clients are initialized with their configuration before the failure handler is
        /// attached. Enabling then follows the user's privacy settings, and cached events and
        /// crashes are sent only after that. A null client is skipped. Any exception is logged and
        /// skips the remaining steps without stopping startup.
        /// </summary>
        private void InitAppMonitorServices()
        {
            try
            {
                AppMonitorServices.DaldeVoContainer.Init();
                IAppMonitorServiceConfigProvider appMonitorServiceProvider = Container.Resolve<IAppMonitorServiceConfigProvider>();
                CrashReporting.IBelridorCrashReporting crashReportingClient = AppMonitorServices.DaldeVoContainer.GetBelridorCrashReporting();
                AnalyticsReporting.IBelridorAnalytics analyticsClient = AppMonitorServices.DaldeVoContainer.GetBelridorAnalytics();
                if (crashReportingClient != null)
                {
                    // If the config provider is null, a null configuration is passed. Client
                    // errors are routed to the log through the callback.
                    crashReportingClient.Init(appMonitorServiceProvider?.GetAppMonitorConfig(AppMonitorServices.DaldeVoContainer.GetAppMonitorServiceTypeProvider().CrashReportingServiceType), (object sender, Exception ex) => { Log.LogError(ex); });
                }
                if (analyticsClient != null)
                {
                    analyticsClient.Init(appMonitorServiceProvider?.GetAppMonitorConfig(AppMonitorServices.DaldeVoContainer.GetAppMonitorServiceTypeProvider().AnalyticsServiceType), (object sender, Exception ex) => { Log.LogError(ex); });
                }
                if (crashReportingClient != null)
                {
                    crashReportingClient.OnFailedToSendCrashReport += BelridorCrashReporting_OnFailedToSendCrashReport;
                }
                if (crashReportingClient != null)
                {
                    crashReportingClient.SetEnableAsync(UserPrivacySettingsProvider.Instance.ShareCrashReport);
                }
                if (analyticsClient != null)
                {
                    analyticsClient.SetEnableAsync(UserPrivacySettingsProvider.Instance.ShareUsageData, DaldeVoUtilities.GetUserInfo(UserManager.Instance.GetCurrentUser()));
                }
                DaldeVoUtilities.LogCachedAppCenterEvent();
                DaldeVoUtilities.ReportCachedCrashes();
                DaldeVoUtilities.ReportCachedNonCriticalCrashes();
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }

        private void BelridorCrashReporting_OnFailedToSendCrashReport(object sender, Exception e)
        {
            // A null exception is ignored. Otherwise its message is logged with the exception.
            if (e != null)
            {
                Log.LogError(e, "Failed to send crash report. {NewLine}{ExceptionMessage}", Environment.NewLine, e.Message);
            }
        }

        /// <summary>
        /// Logging is shut down before Environment.Exit ends the process with exit code -1, so this
        /// method never returns to its caller.
        /// </summary>
        private void ShowMessageAndExitApplication(I18NStringKey stringKey)
        {
            messageDialogService.ShowError(VisualIdManager.GetManager().GetI18NManager().GetString(stringKey), false);
            CoreInfrastructure.Logging.BelridorLogging.ShutdownLogging();
            Environment.Exit(-1);
        }

        protected override void InitializeModules()
        {
            // Uses the composer stored by CreateShell to load its views into the regions of the
            // resolved IRegionManager.
            AddActionExecutionTimeToAnalytic(() => shellViewComposer.LoadViewsIntoRegions(Container.Resolve<IRegionManager>()), "Duration: Bootstrapper.Run > Initialize Modules");
        }

        protected override RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            // If RegionAdapterMappings cannot be resolved, TryResolve yields null, and null is
            // returned without any mapping.
            RegionAdapterMappings mappings = UnityContainerHelper.TryResolve<RegionAdapterMappings>(Container);

            if (mappings != null)
            {
                mappings.RegisterMapping(typeof(Selector), Container.Resolve<SelectorRegionAdapter>());
                mappings.RegisterMapping(typeof(ItemsControl), Container.Resolve<ItemsControlRegionAdapter>());
                // ContentControl regions use SelectorTypeContentControlRegionAdapter instead of a
                // plain content adapter.
                mappings.RegisterMapping(typeof(ContentControl), Container.Resolve<SelectorTypeContentControlRegionAdapter>());
                mappings.RegisterMapping(typeof(TransitionControl), Container.Resolve<TransitionPresenterRegionAdapater>());
            }

            return mappings;
        }

        private void GulliverConfiguration_PropertyChanged()
        {
            // Each product-type change replaces the application context with a new one for the
            // current product type.
            SetApplicationContext();
        }
        private async void UpdateProductTypeBasedSettings()
        {
            // The context is set synchronously. The catalogue load then runs on the thread pool
            // with one retry allowed, and the caller continues without waiting for it.
            SetApplicationContext();

            await Task.Run(() =>
            {
                LoadAllModelInfosInBackground(true);
            });

        }
        protected void SetApplicationContext()
        {
            // Each listed product type gets its own context built on the container. Any other
            // value falls back to DesignToolApplicationContext; for example, Quantum gives
            // QuantumApplicationContext.
            switch (GulliverConfiguration.Instance.ProductType)
            {
                case ProductType.StandaloneQS:
                    Singleton<ServiceLocator>.Instance.ApplicationContext = new StandaloneQSApplicationContext(Container);
                    break;
                case ProductType.Quantum:
                    Singleton<ServiceLocator>.Instance.ApplicationContext = new QuantumApplicationContext(Container);
                    break;
                case ProductType.MyRoom:
                    Singleton<ServiceLocator>.Instance.ApplicationContext = new MyRoomApplicationContext(Container);
                    break;
                case ProductType.QuantumResi:
                    Singleton<ServiceLocator>.Instance.ApplicationContext = new HWQSApplicationContext(Container);
                    break;
                case ProductType.RadioRA2:
                    Singleton<ServiceLocator>.Instance.ApplicationContext = new RA3ApplicationContext(Container);
                    break;

                default:
                    Singleton<ServiceLocator>.Instance.ApplicationContext = new DesignToolApplicationContext(Container);
                    break;
            }
        }
        /// <summary>
        /// Loads eight catalogue sets in a fixed order. On any exception the whole sequence
        /// restarts once with retry false, repeating calls that already succeeded. Trace: the first
        /// pass fails and is logged, the second pass runs; if it succeeds nothing is shown, and if
        /// it fails too the error dialog appears.
        /// </summary>
        private void LoadAllModelInfosInBackground(bool retry)
        {
            try
            {
                ModelInfoController.GetController().GetCertificationInfos();
                ModelInfoController.GetController().GetLinkNodeInfoToLinkTypeIDs();
                ModelInfoController.GetController().GetColorInfos();
                ModelInfoController.GetController().GetVoltageInfos();
                ModelInfoController.GetController().GetFamilyCategoryAllModelInfos();
                ModelInfoController.GetController().GetButtonPositionInfos();
                ModelInfoController.GetController().GetButtonInfos();
                ModelInfoController.GetController().GetLinkNode();
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception on loading the model info data.");
                if (retry)
                {
                    LoadAllModelInfosInBackground(false);
                    return;
                }
                else
                {
                    string message = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.IDS_ERR_CORRUPTED_SETTINGS);
                    // For an SQLInvalidDatabaseException with the NOT_A_DATABASE_ERROR code, the
                    // generic message is replaced by the inner exception's message, or by its own
                    // when there is no inner exception.
                    if (ex is SQLInvalidDatabaseException sqlException && sqlException.SQLErrorCode == (int)SQLErrorCode.NOT_A_DATABASE_ERROR)
                    {
                        message = sqlException.InnerException != null ? sqlException.InnerException.Message : sqlException.Message;
                    }
                    // This runs on a pool thread, so the dialog is dispatched to the UI thread.
                    UtilityFunctions.RunOnUIThread(
                       Application.Current.Dispatcher,
                       () =>
                       {
                           messageDialogService.ShowError(message, false);
                       });
                }
            }
        }

        private void AddActionExecutionTimeToAnalytic(Action action, string eventPropertyName)
        {
            // Measures wall-clock time with DateTime.Now. For example, a step taking 250 ms raises
            // the event with its label and about 250. A null action reports about zero. If the
            // action throws, no timing is raised and the exception propagates.
            DateTime startTime = DateTime.Now;
            action?.Invoke();
            AddAnalyticToBeLoggedIntoAnalyticEvent?.Invoke(eventPropertyName, (DateTime.Now - startTime).TotalMilliseconds);
        }

        private static void SetChannelNameAndApplicationInformation()
        {
            // Packaged builds fill ABOUT_TITLE with a channel name: MSIX_TITLE_SUFFIX_QUANTUM for
            // the Quantum package type, otherwise QuantumResiUtilities' channel name. Unpackaged
            // builds use ABOUT_TITLE_MSI. The process path is logged in both cases.
            if (CoreInfrastructureUtilities.IsRunningAsWindowsPackage)
            {
                string channelName = AppAutoUpdater.CurrentPackageInfo.Instance.PackageType == AppAutoUpdater.Enum.MSIXPackageType.Quantum ?
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MSIX_TITLE_SUFFIX_QUANTUM)
                    : QuantumResiUtilities.GetChannelNameForMSIXPackages();

                CoreInfrastructureUtilities.ApplicationInformation = BelridorI18NReader.GetReader().GetInstance().GetString(
                    I18NStringKey.ABOUT_TITLE,
                    channelName);
                Log.LogInformation("MSIX build, {Channel} channel", AppAutoUpdater.CurrentPackageInfo.Instance.PackageType);
            }
            else
            {
                CoreInfrastructureUtilities.ApplicationInformation = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ABOUT_TITLE_MSI);
                Log.LogInformation("Non-MSIX build");
            }
            Log.LogInformation("Process path: {ProcessPath}", Environment.ProcessPath);
        }

        /// <summary>
        /// Kill running PDFEngine processes
        /// </summary>
        private void KillRunningPDFEngineProcesses()
        {
            try
            {
                // Matches by name across the whole machine. The first Kill that throws stops the
                // loop and leaves later processes running; the error is then logged.
                Process[] processes = Process.GetProcessesByName("PDFEngine");

                foreach (var proc in processes)
                {
                    proc.Kill();
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error occurred while killing PDFEngine process.");
            }
        }

        /// <summary>
        /// A static logger shared by all bootstrapper instances and used from the static and
        /// background paths as well.
        /// </summary>
        private static ILogger<Bootstrapper> Log => BelridorLogging<Bootstrapper>.Log;
    }
}
