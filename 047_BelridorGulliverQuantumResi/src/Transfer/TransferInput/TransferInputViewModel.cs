/*
 * Drives the transfer screen: it keeps track of which processor systems are selected in this UI
 * context, pings their activated processors in background tasks, and runs a chain of user
 * confirmations before it publishes a transfer input object followed by a Start transfer event
 * through the event messenger. Transfer state events that come back through the same messenger
 * drive the Start, Cancel and Retry button flags, the file-publishing flag and the per-system
 * image status dictionary. Initialize must run before any command or handler fires, because it
 * creates the clock timer, the ping task list and the status dictionary. Every transfer request
 * resets the shared transferInputObject first, and the verification methods then add the systems
 * to transfer to. Other commands send a date/time command on a worker thread, publish databases
 * only, and open firmware-upgrade dialogs, and Start Transfer logs analytics in a fire-and-forget
 * task.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.ProjectUploadToCloud;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.FirmwareUpgrade;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.QuantumResi.Transfer.TransferDetails;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferInput
{
    /// <summary>
    /// Tree view model whose tree source is a one-element list holding the project model view; most
    /// values it exposes are read live from ProjectModelView.GetInstance, DomainModelView and the
    /// GulliverConfiguration singleton instead of local fields, so they only refresh in the UI when
    /// a property change is raised for them.
    /// </summary>
    [BelridorLogging]
    public class TransferInputViewModel : TreeViewModel
    {
        /// <summary>
        /// Nullable so the Select All check box can show an indeterminate state; it starts
        /// unchecked and only changes through the setter.
        /// </summary>
        private bool? selectAll = false;
        /// <summary>
        /// Set true when a Cancel state arrives and reset on Start, RetryComponentTransfer and
        /// ComponentTransferFinished; it lets ComponentTransferFinished leave the button layout
        /// that the Cancel case already set up.
        /// </summary>
        private bool transferCancelled;
        /// <summary>
        /// One-second timer created in Initialize; StartTimerOnTransferTab starts it only while the
        /// Transfer tab is shown and stops it on any other tab.
        /// </summary>
        private System.Timers.Timer clockTimer;

        private string currentDateTime;

        private bool showStartTransferButton = true;
        private bool showCancelTransferButton;

        /// <summary>
        /// One instance reused for every transfer: each request calls Reset, the verification
        /// methods add target systems to it, and InitializeAndPublishTransferInputObject publishes
        /// this same object with the SetTransferInput event.
        /// </summary>
        private TransferInputObject transferInputObject = new TransferInputObject();

        /// <summary>
        /// Starts true so the "select processors" warning stays hidden until
        /// RefreshSelectedProcessorStatus computes a real value.
        /// </summary>
        private bool isAnyProcessorSelected = true;
        /// <summary>
        /// Gets the open system monitor command.
        /// </summary>
        public ICommand OpenSystemMonitorCommand { get; private set; }

        /// <summary>
        /// Gets the deselect all systems command.
        /// </summary>
        public ICommand DeselectAllSystemsCommand { get; private set; }

        /// <summary>
        /// Gets the start transfer command.
        /// </summary>
        public ICommand StartTransferCommand { get; private set; }

        /// <summary>
        /// Gets the command to set the time in OMNIHUB
        /// </summary>
        public ICommand SetTimeCommand { get; private set; }

        /// <summary>
        /// Gets the Retry Transfer Command
        /// </summary>
        public ICommand RetryComponentTransferCommand { get; private set; }

        /// <summary>
        /// Gets the Cancel Transfer command
        /// </summary>
        public ICommand CancelTransferCommand { get; private set; }

        /// <summary>
        /// Gets the QSG OS Upgrade popup command.
        /// </summary>
        public ICommand ShowQSGOSUpgradePopUpCommand { get; private set; }

        public ICommand PublishOnlyCommand { get; private set; }
        /// <summary>
        /// Gets the DMX OS Upgrade popup command.
        /// </summary>
        public ICommand ShowDMXOSUpgradePopUpCommand { get; private set; }
        public ICommand ShowDPMOSUpgradePopupCommand { get; private set; }
        public ICommand ToggleProcessorSystemSelectionCommand { get; private set; }
        public ICommand SelectProcessorForTransferCommand { get; private set; }
        public ICommand RefreshProcessorConnectionStatusCommand { get; private set; }
        public bool IsAnyProcessorSelected
        {
            get
            {
                // The stored flag matters only for the Liveport product type; for every other
                // product the getter returns true, so the warning bound to it never appears there.
                return (GulliverConfiguration.Instance.ProductType != ProductType.Liveport) ||
                       isAnyProcessorSelected;
            }
            set
            {
                if (value != isAnyProcessorSelected)
                {
                    isAnyProcessorSelected = value;
                    RaisePropertyChangedEvent("IsAnyProcessorSelected");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the project has stand alone links or not
        /// </summary>
        public bool ProjectHasStandAloneLinks => ProjectModelView.GetInstance.DomainModelView.ProjectHasStandAloneLinks;
        private bool isBatteryPoweredTableTopKeypadIsPresent;

        /// <summary>
        /// Gets or sets a value indicating whether the project has Battery Powered
        /// Table Top Keypad or not.
        /// The Table Top Keypads are proximity based can only be used in battery mode hence
        /// should be prompted to the user on transfer tab that they need to be powered by use of battery.
        /// </summary>
        public bool IsBatteryPoweredTableTopKeypadIsPresent
        {
            get
            {
                return isBatteryPoweredTableTopKeypadIsPresent;
            }

            set
            {
                if (isBatteryPoweredTableTopKeypadIsPresent != value)
                {
                    isBatteryPoweredTableTopKeypadIsPresent = value;
                    RaisePropertyChangedEvent("IsBatteryPoweredTableTopKeypadIsPresent");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the AWN alert is to be hidden or not
        /// </summary>
        public bool ShouldHideAWNNaturalShowMinimumFWVersionAlert
        {
            get
            {
                // No backing field: the value lives on the fetched Project, so it is kept with the
                // project and is shared by every reader of that project; the setter raises change
                // even when the value is unchanged.
                return Project.Fetch().ShouldHideAWNNaturalShowMinimumFWVersionAlert;
            }

            set
            {
                Project.Fetch().ShouldHideAWNNaturalShowMinimumFWVersionAlert = value;
                RaisePropertyChangedEvent("ShouldHideAWNNaturalShowMinimumFWVersionAlert");
            }
        }

        /// <summary>
        /// Gets the TransferInputObject 
        /// </summary>
        internal TransferInputObject TransferInputObject
        {
            get { return transferInputObject; }
        }

        private bool needUpgradedInstuctionForQSG;
        /// <summary>
        /// Gets or sets a value indicating whether we need to show a message suggesting to upgrade the OS
        /// for QSG if they are running old version or not
        /// </summary>
        public bool NeedUpgradedInstuctionForQSG
        {
            get
            {
                return needUpgradedInstuctionForQSG;
            }

            set
            {
                if (needUpgradedInstuctionForQSG != value)
                {
                    needUpgradedInstuctionForQSG = value;
                    RaisePropertyChangedEvent("NeedUpgradedInstuctionForQSG");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether floorplan images are there or not in the project
        /// </summary>
        public bool AreFloorplanImagesAvailable
        {
            get
            {
                // Worked out on each read: true when at least one floor plan graphical item has a
                // non-empty ImagePath; with no floor plans it is false, which in turn forces
                // IsFloorplanPublishRequired to false.
                return Project.Fetch().GetFloorPlanGraphicalItems().Any(floorplan => !string.IsNullOrEmpty(floorplan.DrawingData.ImagePath));
            }
        }

        private bool disableVersionNumbers;
        /// <summary>
        /// Gets or sets a value indicating whether version numbers gets disabled or not
        /// </summary>
        public bool DisableVersionNumbers
        {
            get
            {
                return disableVersionNumbers;
            }

            set
            {
                if (value != disableVersionNumbers)
                {
                    disableVersionNumbers = value;
                    RaisePropertyChangedEvent("DisableVersionNumbers");
                }
            }
        }

        private bool needUpgradedInstuctionForDMX;
        /// <summary>
        /// Gets or sets a value indicating whether we need to show a message suggesting to upgrade the OS
        /// for DMX if they are running old version or not.
        /// </summary>
        public bool NeedUpgradedInstuctionForDMX
        {
            get
            {
                return needUpgradedInstuctionForDMX;
            }

            set
            {
                if (needUpgradedInstuctionForDMX != value)
                {
                    needUpgradedInstuctionForDMX = value;
                    RaisePropertyChangedEvent("NeedUpgradedInstuctionForDMX");
                }
            }
        }

        private bool needUpgradedInstuctionForDPM;
        /// <summary>
        /// Gets or sets a value indicating whether we need to show a message suggesting to upgrade the OS
        /// for DPM if they are running old version or not.
        /// </summary>
        public bool NeedUpgradedInstuctionForDPM
        {
            get
            {
                return needUpgradedInstuctionForDPM;
            }

            set
            {
                if (needUpgradedInstuctionForDPM != value)
                {
                    needUpgradedInstuctionForDPM = value;
                    RaisePropertyChangedEvent("NeedUpgradedInstuctionForDPM");
                }
            }
        }

        /// <summary>
        /// Gets the selected Project System count
        /// based on the isSelected flag updated
        /// on PSMV by user check/uncheck
        /// </summary>
        public int SelectedProcessorSystemsCount
        {
            // Counted fresh on each read from systems selected in this UI context; nothing
            // notifies automatically, so ToggleProcessorSystemSelection raises the change by name
            // after every toggle.
            get { return ProcessorSystemCollection.Where(system => IsProcessorSystemSelected(system)).Count(); }
        }

        private List<ProjectModelView> projectModelViews;

        /// <summary>
        /// Set in Initialize from configuration for Quantum or MyRoom products, otherwise DoNotLog;
        /// replaced when the transfer output popup returns a value, and copied into
        /// transferInputObject before each transfer.
        /// </summary>
        private NetworkWriterLoggingMode NetworkWriterLoggingMode { get; set; }
        private bool isTransferInProgress;
        public bool IsTransferInProgress
        {
            get
            {
                return isTransferInProgress;
            }

            // Private setter: only OnTransferStateEvent changes this flag, in reaction to transfer
            // state events, and the transfer output popup is refused while it is true.
            private set
            {
                if (isTransferInProgress != value)
                {
                    isTransferInProgress = value;
                    RaisePropertyChangedEvent("IsTransferInProgress");
                }
            }
        }

        private bool isOSUpgradeInProgress;
        public bool IsOSUpgradeInProgress
        {
            get
            {
                return isOSUpgradeInProgress;
            }

            private set
            {
                if (isOSUpgradeInProgress != value)
                {
                    isOSUpgradeInProgress = value;
                    RaisePropertyChangedEvent("IsOSUpgradeInProgress");
                }
            }
        }

        private PublishType PublishType
        {
            get
            {
                // Combines flags from the two publish options. Example: database publish on and
                // floor plan publish on gives PublishDatabase | PublishFloorplanWithoutTransform;
                // both off gives None. The value is rebuilt on each read and sent with every
                // list-form transfer event and with PublishOnly.
                PublishType publishType = PublishType.None;
                if (IsDatabasePublishRequired)
                {
                    publishType |= PublishType.PublishDatabase;
                }
                if (IsFloorplanPublishRequired)
                {
                    //As onlinedb and floorplan are independent, when the user checks 'Publish DB'
                    //but not 'Publish Floorplan'. The floorplan images should be just copied
                    publishType |= PublishType.PublishFloorplanWithoutTransform;
                }
                return publishType;
            }
        }

        private bool isFloorplanPublishRequired;
        private bool isTransformationRequired;
        private bool isDatabasePublishRequired;
        private bool showRetryFailedDevicesButton;
        public bool IsDatabasePublishRequired
        {
            get
            {
                // In any mode other than online the getter reports false while keeping the stored
                // choice, so switching back online brings the user's earlier choice back;
                // OnCommunicationModeChange raises the change for that reason.
                if (!IsCommunicationModeOnline)
                {
                    return false;
                }
                return this.isDatabasePublishRequired;
            }
            set
            {
                this.isDatabasePublishRequired = value;
                RaisePropertyChangedEvent("IsDatabasePublishRequired");
            }
        }
        public bool IsTransformationRequired
        {
            get { return this.isTransformationRequired; }
        }

        public bool IsFloorplanPublishRequired
        {
            get
            {
                // All four conditions must hold: Lutx support enabled in configuration, at least
                // one floor plan image, online mode, and the user's own choice; dropping any one
                // of them hides the floor plan publish flag from PublishType.
                return GulliverConfiguration.Instance.EnableLutxSupport &&
                    AreFloorplanImagesAvailable &&
                    IsCommunicationModeOnline &&
                    this.isFloorplanPublishRequired;
            }
            set
            {
                isFloorplanPublishRequired = value;
                RaisePropertyChangedEvent("IsFloorplanPublishRequired");
            }
        }

        /// <summary>
        /// Returns the DomainModelView instance
        /// </summary>
        public DomainModelView DomainModelView
        {
            get
            {
                return ProjectModelView.GetInstance.DomainModelView;
            }
        }

        /// <summary>
        /// Gets or sets processor system details with their response status
        /// Note: Value of each processor systems's status must be null till the
        /// time we get the response from each processor. Null value is required
        /// to wire it in the Transfer UI and display 
        /// </summary>
        public IDictionary<ProcessorSystemModelView, bool?> ProcessorSystemDictionary { get; private set; }

        /// <summary>
        /// Gets the current date time.
        /// </summary>
        public string CurrentDateTime
        {
            get
            {
                return currentDateTime;
            }

            private set
            {
                if (currentDateTime != value)
                {
                    currentDateTime = value;
                    RaisePropertyChangedEvent("CurrentDateTime");
                }
            }
        }

        /// <summary>  
        /// Gets the collection that is to be shown in the tree.  
        /// </summary>  
        public override ICollection SourceCollection
        {
            get
            {
                // Built once on first read and then reused, so it holds the ProjectModelView
                // instance that was current at that first access.
                if (this.projectModelViews == null)
                {
                    this.projectModelViews = new List<ProjectModelView>()
                    {
                        ProjectModelView.GetInstance
                    };
                }

                return this.projectModelViews;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the "Select All" check box.
        /// </summary>  
        public bool? SelectAll
        {
            get { return this.selectAll; }
            set
            {
                if (this.selectAll != value)
                {
                    this.selectAll = value;
                    RaisePropertyChangedEvent("SelectAll");
                }
            }
        }

        /// <summary>
        /// Gets the single system directions text.
        /// </summary>
        /// <value>Directions text to be shown for single system transfer</value>
        public string SingleSystemDirectionsText => languageManager.GetString(
            I18NStringKey.TransferInputViewTransferSystemStaticText,
            languageManager.GetString(I18NStringKey.TransferInputViewInstructionStaticTextSubstituteValueSystem));

        /// <summary>
        /// Gets the multi system directions text.
        /// </summary>
        /// <value>Directions text to be shown for multi system transfer</value>
        public string MultiSystemDirectionsText => languageManager.GetString(
            I18NStringKey.TransferInputViewTransferSystemsStaticText,
            languageManager.GetString(I18NStringKey.TransferInputViewInstructionStaticTextSubstituteValueSystem));

        /// <summary>
        /// Gets a value indicating whether [show start transfer button].
        /// </summary>
        public bool ShowStartTransferButton
        {
            get
            {
                return this.showStartTransferButton;
            }

            private set
            {
                if (this.showStartTransferButton != value)
                {
                    this.showStartTransferButton = value;
                    RaisePropertyChangedEvent("ShowStartTransferButton");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [show cancel transfer button].
        /// </summary>
        public bool ShowCancelTransferButton
        {
            get
            {
                return this.showCancelTransferButton;
            }

            private set
            {
                if (this.showCancelTransferButton != value)
                {
                    this.showCancelTransferButton = value;
                    RaisePropertyChangedEvent("ShowCancelTransferButton");
                }
            }
        }

        public bool ShowRetryFailedDevicesButton
        {
            get
            {
                return showRetryFailedDevicesButton;
            }
            private set
            {
                if (showRetryFailedDevicesButton != value)
                {
                    showRetryFailedDevicesButton = value;
                    RaisePropertyChangedEvent("ShowRetryFailedDevicesButton");
                }
            }
        }

        public bool IsCommunicationModeOnline
        {
            get
            {
                // Case-insensitive comparison against "Online"; any other configured mode,
                // including a null mode, counts as offline. Many guards in this class (date/time,
                // publish, inactive-processor prompts, pings) depend on this result.
                return string.Compare(
                    GulliverConfiguration.Instance.CommunicationMode,
                    "Online",
                    true) == 0;
            }
        }

        private bool isFilePublishing;
        public bool IsFilePublishing
        {
            get
            {
                return this.isFilePublishing;
            }
            set
            {
                if (this.isFilePublishing != value)
                {
                    this.isFilePublishing = value;
                    RaisePropertyChangedEvent("IsFilePublishing");
                }
            }
        }

        public ObservableCollection<ProcessorSystemModelView> ProcessorSystemCollection
        {
            get
            {
                return DomainModelView.AllProcessorSystemModelViewCollection;
            }
        }
        public ListCollectionView ProcessorSystemCollectionView
        {
            get
            {
                // The view is created lazily on first read. Its filter hides systems that have no
                // processors, its sort uses the alphanumeric processor-system comparer, and Name
                // is registered as a tracked property. The filter is not re-run when a system
                // gains or loses processors, which is why StartTimerOnTransferTab calls Refresh
                // when NeedRefreshSystemCollection says so.
                if (processorSystemCollectionView == null)
                {
                    processorSystemCollectionView = new ObservableCollectionView(DomainModelView.AllProcessorSystemModelViewCollection);
                    processorSystemCollectionView.PropertyChangedDescriptions.Add("Name");
                    processorSystemCollectionView.CustomSort = new ProcessorSystemAlphaNumericComparer();
                    processorSystemCollectionView.Filter = processorSystem => ((ProcessorSystemModelView)processorSystem).ProcessorModelViewCollection.Count > 0;
                }
                return processorSystemCollectionView.View;
            }
        }

        public ProcessorModelViewCollection ProcessorModelViewCollection
        {
            get
            {
                // Always reads the first system in the collection; the indexer needs at least one
                // processor system to exist.
                return DomainModelView.AllProcessorSystemModelViewCollection[0].ProcessorModelViewCollection;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the transfer to components has started.
        /// </summary>
        public bool IsTransferComponentsStarted
        {
            get => isTransferComponentsStarted;
            set
            {
                if (isTransferComponentsStarted != value)
                {
                    isTransferComponentsStarted = value;
                    RaisePropertyChangedEvent(nameof(IsTransferComponentsStarted));
                }
            }
        }

        private ObservableCollectionView processorSystemCollectionView;
        private bool isTransferComponentsStarted;

        /// <summary>
        /// Cast to I18NStringKey to fetch the title of the firmware-upgrade dialogs opened by the
        /// DMX and DPM popup commands.
        /// </summary>
        private const int upgradeProcessorFirmwareString = 11370;

        /// <summary>
        /// DoesPresetLimitExceededForShadeGroup blocks a transfer when a shade group is reached by
        /// more than this many distinct NaturalShow presets; exactly this many is still allowed.
        /// </summary>
        private const int maximumPresetLimitForShadeGroup = 255;

        /// <summary>
        /// Holds the running ping tasks: each task is added when started and removed in its
        /// continuation, and CanRefreshProcessorConnectionStatus enables the refresh command only
        /// when the list is empty or every task has completed.
        /// </summary>
        private ThreadSafeObservableCollection<Task> processorPingWorkersTasks;

        /// <summary>
        /// Set by the CollectionChanged handler when systems are added or removed, and cleared
        /// after the view is refreshed on the Transfer tab or on dispose.
        /// </summary>
        private bool processorSystemCollectionModified;
        private bool pingTaskInProgress;

        private static ILogger<TransferInputViewModel> Log => BelridorLogging<TransferInputViewModel>.Log;

        /// <summary>
        /// Passed to QuantumResiUtilities.StartProcessWithURL by OpenSystemMonitorCommand.
        /// </summary>
        private const string SystemMonitorUrl = "https://systems.monitor.example/systems"; 

        public bool PingTaskInProgress
        {
            get
            {
                return pingTaskInProgress;
            }

            // Written only by CanRefreshProcessorConnectionStatus, so the bound busy state updates
            // each time the refresh command's can-execute is queried.
            private set
            {
                if (pingTaskInProgress != value)
                {
                    pingTaskInProgress = value;
                    RaisePropertyChangedEvent("PingTaskInProgress");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether project processor has ccx ch 15 or not.
        /// </summary>
        public bool ProjectProcHasCCXCh15Link
        {
            // True when any link in the project is on channel 15; nothing raises this on its own,
            // so StartTimerOnTransferTab raises it on every visit to the Transfer tab.
            get => Project.Fetch().GetPegasusLinks().Any(pegasusLink => pegasusLink.Channel == 15);
        }
        /// <summary>  
        /// Method that is invoked on the start of the application.  
        /// </summary>  
        public override void Initialize()
        {
            // Order matters here: the timer and ping task list must exist before any command or
            // tab event uses them, and communication is reset before any ping.
            base.Initialize();
            clockTimer = new System.Timers.Timer(1000);
            clockTimer.Elapsed += new ElapsedEventHandler(clockTimer_Elapsed);
            processorPingWorkersTasks = new ThreadSafeObservableCollection<Task>();
            ModelViews.CommunicationHelper.ResetCommunication();
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                NetworkWriterLoggingMode = Project.GetNetworkWriterLoggingModeFromConfig();
            }
            else
            {
                NetworkWriterLoggingMode = NetworkWriterLoggingMode.DoNotLog;
            }
            // Every system starts with a null status (status not known yet) and selected in this
            // UI context, so a fresh screen targets all systems.
            ProcessorSystemDictionary = new ConcurrentDictionary<ProcessorSystemModelView, bool?>();
            foreach (var procSys in ProcessorSystemCollection)
            {
                ProcessorSystemDictionary.Add(procSys, null);
                procSys.IsSelected[UIContext] = true;
            }
            // Only Quantum or MyRoom products track collection changes; OnDispose removes the
            // handler under the same condition, so the subscribe and unsubscribe always pair up.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                DomainModelView.AllProcessorSystemModelViewCollection.CollectionChanged += AllProcessorSystemModelViewCollection_CollectionChanged;
            }
        }

        private void AllProcessorSystemModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            processorSystemCollectionModified = true;
        }

        /// <summary>
        /// Invoked on disposal of TransferInputViewModel.
        /// Removes the event subscriptions.
        /// </summary>
        protected override void OnDispose()
        {
            try
            {
                // Setting the list to null makes CanRefreshProcessorConnectionStatus skip its
                // completion check and report a ping in progress, which keeps the refresh command
                // disabled after disposal.
                processorPingWorkersTasks = null;
                foreach (var prcSys in ProcessorSystemCollection)
                {
                    RemoveProcessorSystem(prcSys);
                }

                if (clockTimer != null)
                {
                    // A new delegate to the same instance method compares equal to the one added
                    // in Initialize, so this removes the original handler.
                    clockTimer.Elapsed -= new ElapsedEventHandler(clockTimer_Elapsed);
                    clockTimer.Stop();
                    clockTimer.Dispose();
                }
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                {
                    DomainModelView.AllProcessorSystemModelViewCollection.CollectionChanged -= AllProcessorSystemModelViewCollection_CollectionChanged;
                    processorSystemCollectionModified = false;
                }

                // Any exception during cleanup is logged, not thrown, so base.OnDispose below
                // still runs.
                PlaceIntegrationSyncHelper.Instance.CancelSyncingOfPlaceIntegration();
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }

            base.OnDispose();
        }

        /// <summary>  
        /// Configure ICommand instances.  
        /// </summary>  
        protected override void ConfigureCommands()
        {
            // Wires every command to its handler; StartTransfer, SetTime, QSG upgrade, Publish and
            // refresh have can-execute checks, and the others are always enabled.
            base.ConfigureCommands();
            this.DeselectAllSystemsCommand = new DelegateCommand<object>(DeselectAllSystems);
            this.StartTransferCommand = new DelegateCommand<object>(StartTransfer, CanStartTransfer);
            // SetTime does its work on a thread-pool thread; the command is enabled only in online
            // mode, and OnCommunicationModeChange re-queries it when the mode changes.
            this.SetTimeCommand = new DelegateCommand<object>(async (x) => await SetTime(), CanSetDateTime);
            this.RetryComponentTransferCommand = new DelegateCommand<object>(RetryComponentTransfer);
            this.CancelTransferCommand = new DelegateCommand<object>(CancelTransfer);
            this.ShowQSGOSUpgradePopUpCommand = new DelegateCommand<object>(ShowQSGOSUpgradePopUp, CanShowQSGOSUpgradePopUp);
            ShowDMXOSUpgradePopUpCommand = new DelegateCommand<object>(ShowDMXOSUpgradePopUp);
            ShowDPMOSUpgradePopupCommand = new DelegateCommand<object>(ShowDPMOSUpgradePopup);
            PublishOnlyCommand = new DelegateCommand<object>(Publish, CanPublish);
            ToggleProcessorSystemSelectionCommand = new DelegateCommand<ProcessorSystemModelView>(ToggleProcessorSystemSelection);
            SelectProcessorForTransferCommand = new DelegateCommand<object>(RefreshSelectedProcessorStatus);
            // Refresh is disabled while any ping task started by
            // PingProcessorsOfSystemInBackground has not yet completed.
            RefreshProcessorConnectionStatusCommand = new DelegateCommand<object>(param => RefreshProcessorConnectionStatus(), param => CanRefreshProcessorConnectionStatus());
            OpenSystemMonitorCommand = new DelegateCommand<object>(param => QuantumResiUtilities.StartProcessWithURL(SystemMonitorUrl, null));
        }

        /// <summary>  
        /// Configure EventSubscriptions.  
        /// </summary>  
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // TransferEvents has no filter because OnTransferEvents routes by UIContext itself;
            // the other subscriptions filter by context, and two also check the payload type so
            // the casts in their handlers get the type they expect.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnTransferEvents,
                QuantumResiUICommunicationType.TransferEvents, null, false);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnTransferOuputOpenRequested,
                QuantumResiUICommunicationType.OpenTransferOutputPopUp, args => args.UIContext == UIContext.Transfer, false);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProcessorSystemImageInformationReceived,
                QuantumResiUICommunicationType.PublishProcessorSystemImageInformation,
                args => args.UIContext == UIContext.Transfer, false);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnTransferOutputValueRetuned, QuantumResiUICommunicationType.SetNetworkWriterLoggingMode,
                args => args.UIContext == (UIContext)QuantumResiUIContext.TransferOutputPopUp && args.Data is NetworkWriterLoggingMode, false);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnOSUpgradeStateChanged,
                QuantumResiUICommunicationType.ProcessorFirmwareUpgrade, args => args.UIContext == UIContext.Transfer &&
                args.Data is bool, false);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCommunicationModeChange,
                QuantumResiUICommunicationType.CommunicationModePropertyChanged, args => args.UIContext == UIContext.Application, false);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnTransferringComponentsStarts, QuantumResiUICommunicationType.TransferComponentStatusChanged, null, false);
        }

        /// <summary>
        /// Called when an object is selected.
        /// </summary>
        /// <param name="eventArguments">Events arguments.</param>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // Only main-tab changes at application level start or stop the clock and refresh the
            // tab's warnings and ping status.
            if (eventArguments.UIContext == UIContext.Application &&
                eventArguments.Data is Main.ApplicationMainTab)
            {
                StartTimerOnTransferTab(eventArguments);
            }

            base.OnObjectSelected(eventArguments);
        }

        protected void OnTransferringComponentsStarts(UIEventArgs args)
        {
            // The subscription has no filter, so the payload must be a bool; any other payload
            // makes this cast throw.
            IsTransferComponentsStarted = (bool)args.Data;
        }

        protected void OnCommunicationModeChange(UIEventArgs args)
        {
            // Raises every property that depends on the communication mode and re-queries
            // SetTimeCommand, because those getters read configuration directly and notify nothing
            // by themselves.
            if (args != null)
            {
                RaisePropertyChangedEvent("IsCommunicationModeOnline");
                RaisePropertyChangedEvent("IsDatabasePublishRequired");
                RaisePropertyChangedEvent("IsFloorplanPublishRequired");
                this.RaiseCanExecuteChanged(SetTimeCommand);
            }
        }
        protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
        {
            // Clears the all-systems-selected flag on the first domain's root area first and then
            // sets it on the current root area parent, so when both are the same object it ends up
            // true.
            ProjectModelView.GetInstance.DomainModelViewCollection[0].RootAreaModelView.AreAllChildProcessorSystemSelected = false;
            ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreAllChildProcessorSystemSelected = true;
        }
        private void StartTimerOnTransferTab(UIEventArgs args)
        {
            /*We do not want to keep clock timer running when user is not on transfer tab.
             Similarily, we need to refresh the project system collection every time user selects transfer tab.*/
            if ((Main.ApplicationMainTab)args.Data == Main.ApplicationMainTab.Transfer)
            {
                if (clockTimer != null && clockTimer.Enabled == false)
                {
                    clockTimer.Start();
                }
                SetNeedUpgradedInstuctionForQSG();
                SetNeedUpgradedInstuctionForDMX();
                SetNeedUpgradedInstuctionForDPM();
                SetNeedPlugInInstuctionForTableTopKeypad();
                RefreshProcessorConnectionStatus();
                RaisePropertyChangedEvent(nameof(ProjectProcHasCCXCh15Link));
                // The filtered view is refreshed only when systems changed or its contents no
                // longer match the processor counts, to avoid re-sorting on every visit.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && NeedRefreshSystemCollection())
                {
                    this.ProcessorSystemCollectionView.Refresh();
                    processorSystemCollectionModified = false;
                }
            }
            else
            {
                clockTimer?.Stop();
            }
        }
        private bool NeedRefreshSystemCollection()
        {
            // Needs a refresh when the collection changed, or when the view's count differs from
            // the number of systems with processors. Example: the view shows 3 systems but 4 now
            // have processors, so it refreshes. If the counts match, the loop still checks whether
            // a shown system has since dropped to zero processors.
            bool needRefresh = processorSystemCollectionModified ||
                this.ProcessorSystemCollectionView.Count != DomainModelView.AllProcessorSystemModelViewCollection.Where(system => system.ProcessorModelViewCollection.Count > 0).Count();
            if (!needRefresh)
            {
                foreach (ProcessorSystemModelView processorSystemModelView in this.ProcessorSystemCollectionView)
                {
                    if (processorSystemModelView.ProcessorModelViewCollection.Count == 0)
                    {
                        needRefresh = true;
                        break;
                    }
                }
            }
            return needRefresh;
        }

        private void SetNeedUpgradedInstuctionForQSG()
        {
            // Each lookup returns the first activated matching device or null; any non-null result
            // among the keypad and three lobby panel types turns the notice on.
            var qsgKeypad = DoesThisControlStationDeviceTypeNeedUpgrade(ControlStationDeviceType.GrafikEyeQS);

            // Lobby Panel variants
            var qsgLobbyPanel = DoesThisControlStationDeviceTypeNeedUpgrade(ControlStationDeviceType.QsgLobbyPanel10B);
            var qsgLobbyPanel5B = DoesThisControlStationDeviceTypeNeedUpgrade(ControlStationDeviceType.QsgLobbyPanel5B);
            var qsgLobbyPanel2B = DoesThisControlStationDeviceTypeNeedUpgrade(ControlStationDeviceType.QsgLobbyPanel2B);
            if (qsgKeypad != null || qsgLobbyPanel != null || qsgLobbyPanel5B != null || qsgLobbyPanel2B != null)
            {
                NeedUpgradedInstuctionForQSG = true;
            }
            else
            {
                NeedUpgradedInstuctionForQSG = false;
            }
        }

        private void SetNeedUpgradedInstuctionForDMX()
        {
            var dmxDimmer = DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.DigitalMobilityController);
            // Any matching enclosure device turns the notice on; for this type,
            // DoesThisEnclosureDeviceTypeNeedUpgrade also counts devices that are not activated.
            NeedUpgradedInstuctionForDMX = dmxDimmer != null;
        }

        /// <summary>
        /// This checks if a Table Top Keypad (TTKP) is present in the project and set
        /// the value accordingly.
        /// This is required as the TTKP has a PIR proximity sensor that
        /// can only work when kept powered by use of battery.
        /// </summary>
        private void SetNeedPlugInInstuctionForTableTopKeypad()
        {
            // Only devices whose ControlStationDeviceInfo is present are checked, so devices
            // without it are ignored rather than dereferenced.
            IsBatteryPoweredTableTopKeypadIsPresent = Project.Fetch().GetRootArea().GetAllControlStationDevices().Where(device =>
                                                        device.ModelInfo.ControlStationDeviceInfo != null &&
                                                        device.ModelInfo.ControlStationDeviceInfo.DeviceClassType.IsTableTopKeypad()).Any();
        }

        private void SetNeedUpgradedInstuctionForDPM()
        {
            // Checks eight enclosure device types; if any activated device of any of them is found
            // on an owned link, the DPM notice is shown.
            var LSReceptacle = DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.IShadeHub);
            var LightControlPlate = DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.QspTwinPlugToggle);
            var LightControlNoPlate = DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.QspSingleToggle);
            var LightControlWithOneDuplex = DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.QspTwinToggle);
            var LightControlWithTwoDuplex = DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.QspTriFinToggle);
            var DPM = DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.QspSingleFinToggle);
            var PiltPackagePlate = DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.SingleMWFV);
            var cueColorPlate = DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.QsnqcPlate);
            if (LSReceptacle != null || LightControlPlate != null ||
                LightControlNoPlate != null || LightControlWithOneDuplex != null ||
                LightControlWithTwoDuplex != null || DPM != null || PiltPackagePlate !=null || cueColorPlate !=null)
            {
                NeedUpgradedInstuctionForDPM = true;
                return;
            }
            NeedUpgradedInstuctionForDPM = false;
        }

        private List<AreaModelView> GetAllLeafAreas()
        {
            AreaModelView area = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            // Leaf areas are the direct children that are leaves plus the
            // ChildLeafAreaModelViewList of every non-leaf child; Union drops any area that shows
            // up in both parts.
            return area.AreaModelViewCollection.Where(p => p.IsLeaf).ToList().Union(area.AreaModelViewCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList)).ToList();
        }

        private DeviceModelViewBase DoesThisControlStationDeviceTypeNeedUpgrade(ControlStationDeviceType controlStationDeviceType)
        {
            // Returns the first activated device of the given type found in control stations of
            // the leaf areas, or null; callers only test it for null.
            var deviceTobeUpdated = GetAllLeafAreas()
                .SelectMany(p => p.ControlStationModelViewCollection)
                .SelectMany(q => q.DeviceModelViewCollection)
                .Where(device => device.IsActivated &&
                        device.ControlStationDeviceInfo.ControlStationDeviceType == controlStationDeviceType)
                        .FirstOrDefault();
            return deviceTobeUpdated;
        }

        private DeviceModelViewBase DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType enclosureDeviceType)
        {
            // Walks devices assigned to links that are not owner-less. Devices with no enclosure
            // info are skipped. DigitalMobilityController matches whether activated or not; every
            // other type must be activated.
            var deviceTobeUpdated = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.LinkModelViewCollection.Where(link => !link.LinkType.IsOwnerLess())
                   .SelectMany(link => link.AssignedDeviceNodes).Select(linkNode => linkNode.DeviceModelView).OfType<DeviceModelViewBase>().Where(device => device != null
                        && device.EnclosureDeviceInfo != null
                        && device.EnclosureDeviceInfo.EnclosureDeviceType == enclosureDeviceType
                        &&
                        (enclosureDeviceType == EnclosureDeviceType.DigitalMobilityController ||
                               device.IsActivated)).FirstOrDefault();
            return deviceTobeUpdated;
        }

        /// <summary>
        /// Client call back when Transfer Core has information about the image/configuration on a processor system
        /// </summary>
        /// <param name="args">Contains processor system image/configuration information. This is organized as 
        /// dictionary of processor system model view and a nullable bool. The dictionary contains an entry for every
        /// processor system, wherein can be false or true if its respective processor system is of the aforementioned
        /// state or null if unknown. Given it was getting generated into a plan dictionary, invoking the presented UI
        /// elements for particular processor systems was cumbersome, this required an explicit iteration over the dictionary
        /// which this processor system model view is to be considered for presenting in the UI and the image/configuration 
        /// for that particular system - thus the approach to make the dictionary a concurrent one as the updates would be 
        /// lazy than in real time </param>
        private void OnProcessorSystemImageInformationReceived(UICommunicationEventArgs args)
        {
            // Keys are copied with ToList before the loop. Each update is sent to the UI thread
            // with Dispatcher.Invoke and waits for it there, and only systems already in
            // ProcessorSystemDictionary get updated, so systems unknown to this screen are
            // ignored.
            ConcurrentDictionary<ProcessorSystemModelView, bool?> states = args.Data as ConcurrentDictionary<ProcessorSystemModelView, bool?>;
            //NOTE:The statement below (ToList()) fixes the issue where the For each operation on the keys is
            //'Collection modified, Enumeration might not execute' - this essentially fixed that issue,
            //but it has its own side effect: we may not be editing on the latest collection
            foreach (ProcessorSystemModelView processorSystem in states.Keys.ToList())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        bool? processorSystemMaintenanceModeState;
                        if (ProcessorSystemDictionary.ContainsKey(processorSystem) &&
                        states.TryGetValue(processorSystem, out processorSystemMaintenanceModeState))
                        {
                            ProcessorSystemDictionary[processorSystem] = processorSystemMaintenanceModeState;
                        }
                    }));
            }
        }

        /// <summary>
        /// This method is the handler for transfer event when Transfer output pop is requested
        /// </summary>
        /// <param name="args">UI communication event arguments</param>
        private void OnTransferOuputOpenRequested(UICommunicationEventArgs args)
        {
            if (IsTransferInProgress)
            {//Do not show Transfer Output Popup if the transfer is in progress
                return;
            }
            // The current logging mode is published before the modal opens so the popup starts
            // with it; the popup sends its choice back through SetNetworkWriterLoggingMode,
            // handled by OnTransferOutputValueRetuned.
            DialogHandle dialogHandle = PrepareDialog("TransferOutputKey");
            var eventArgs = new UICommunicationEventArgs(this.UIContext,
                QuantumResiUICommunicationType.SetNetworkWriterLoggingMode, NetworkWriterLoggingMode);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
            ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.TransferOutputViewCommunicationStaticText), false);
        }

        /// <summary>
        /// This method is the handler for transfer output event when transfer output value is returned.
        /// </summary>
        /// <param name="args">UI communication event arguments</param>
        private void OnTransferOutputValueRetuned(UICommunicationEventArgs args)
        {
            // The subscription filter already checks the payload type and popup context, so this
            // cast gets a NetworkWriterLoggingMode.
            NetworkWriterLoggingMode = (NetworkWriterLoggingMode)args.Data;
        }


        /// <summary>
        /// This method is the handler for os upgrade event.
        /// </summary>
        /// <param name="args">UI communication event arguments</param>
        private void OnOSUpgradeStateChanged(UICommunicationEventArgs args)
        {
            // The subscription filter requires a bool payload; PreCompile, Compile and WriteFile
            // states also clear this flag.
            IsOSUpgradeInProgress = (bool)args.Data;
        }

        /// <summary>
        /// This method is the handler for transfer events.
        /// </summary>
        /// <param name="args">UI communication event arguments</param>
        private void OnTransferEvents(UICommunicationEventArgs args)
        {
            // Routes by sender context. Transfer context with a TransferState or the list form
            // from PublishTransferEventWithPublishType updates this screen's state. Programming
            // Start runs a full transfer with device transfer. The activate-devices views start
            // either a component transfer or a transfer without device transfer. The Oblania view
            // goes through the processor-system path.
            if (args.UIContext == UIContext.Transfer && (args.Data is TransferState || args.Data is List<object>))
            {
                OnTransferStateEvent(args);
            }
            else if (args.UIContext == UIContext.Programming)
            {
                var data = args.Data;
                if (data is TransferState)
                {
                    TransferState transferState = (TransferState)data;
                    if (transferState == TransferState.Start)
                    {//i.e. We even need to transfer to system
                        OnTransferRequestedFromProgramTab(args);
                    }
                }
            }
            else if (args.UIContext == QuantumResiUIContext.ActivateDevicesDetailsView
                        || args.UIContext == QuantumResiUIContext.ActivateBallastsDetailsView
                        || args.UIContext == QuantumResiUIContext.ActivateQSMDevicesDetailsView)
            {
                var data = args.Data;
                if (data is TransferState)
                {
                    TransferState transferState = (TransferState)data;
                    if (transferState == TransferState.StartComponentTransfer)
                    {
                        OnComponentTransferRequestedFromActivateDevices(args);
                    }
                    else if (transferState == TransferState.Start)
                    {
                        OnTransferRequestedFromActivateDevices(args);
                    }
                }
            }
            else if (args.UIContext == QuantumResiUIContext.ActivateOblaniaDevicesDetailsView)
            {
                var data = args.Data;
                if (data is TransferState)
                {
                    TransferState transferState = (TransferState)data;
                    if (transferState == TransferState.StartComponentTransfer)
                    {
                        OnComponentTransferRequestedFromActivateDevices(args);
                    }
                }
                // Called for every Oblania event whatever its payload; the method itself acts only
                // on an object array whose first item is Start and whose second is a processor
                // system.
                OnTransferRequestedFromActivateDevicesWithProcessorSystem(args);
            }
        }

        /// <summary>
        /// Called when transfer state event is fired.
        /// </summary>
        /// <param name="args">UI communication event args.</param>
        private void OnTransferStateEvent(UICommunicationEventArgs args)
        {
            // Events another subscriber has cancelled are ignored, so the buttons keep their
            // current state.
            if (!args.Cancel)
            {
                TransferState transferState;

                if (args.Data is List<object>)
                {
                    // List form: index 0 holds the state and index 1 the PublishType, which this
                    // handler does not need.
                    transferState = (TransferState)((List<object>)args.Data)[0];
                }
                else
                {
                    transferState = (TransferState)args.Data;
                }

                switch (transferState)
                {
                    case TransferState.Start:
                        // A new transfer clears all per-system image statuses back to null and
                        // resets the cancelled flag, so results from an earlier transfer don't
                        // show.
                        IsTransferInProgress = true;
                        ShowStartTransferButton = false;
                        ShowCancelTransferButton = true;
                        ShowRetryFailedDevicesButton = false;
                        transferCancelled = false;
                        ClearProcessorSystemImages();
                        break;
                    case TransferState.ComponentTransfer:
                        // Processor transfer has ended, but component transfer goes on, so Cancel
                        // stays visible while Start stays hidden.
                        IsTransferInProgress = false;
                        ShowStartTransferButton = false;
                        ShowCancelTransferButton = true;
                        ShowRetryFailedDevicesButton = false;
                        break;
                    case TransferState.RetryComponentTransfer:
                        // Retry leaves the retry button's visibility as it was and marks
                        // components as started.
                        IsTransferInProgress = true;
                        ShowStartTransferButton = false;
                        ShowCancelTransferButton = true;
                        transferCancelled = false;
                        IsTransferComponentsStarted = true;
                        break;
                    case TransferState.Cancel:
                    case TransferState.Finish:
                    case TransferState.Fail:
                    case TransferState.FinishWithNoComponentToTransfer:
                        // All four end states restore the idle button layout; only Cancel records
                        // transferCancelled, which the later ComponentTransferFinished checks.
                        IsTransferInProgress = false;
                        ShowStartTransferButton = true;
                        ShowCancelTransferButton = false;
                        ShowRetryFailedDevicesButton = false;
                        if (transferState == TransferState.Cancel)
                        {
                            transferCancelled = true;
                        }
                        break;
                    case TransferState.ComponentTransferFinished:
                        // After a cancel the Cancel case has already restored the buttons, so they
                        // are left as they are here; the flag is then cleared for the next
                        // transfer.
                        if (!transferCancelled)
                        {
                            IsTransferInProgress = false;
                            ShowRetryFailedDevicesButton = false;
                            ShowCancelTransferButton = false;
                            ShowStartTransferButton = true;
                        }

                        IsTransferComponentsStarted = false;
                        this.transferCancelled = false;
                        break;
                    case TransferState.ComponentTransferFail:
                        // Only the retry button changes here; the other buttons keep their state
                        // until a later state event.
                        ShowRetryFailedDevicesButton = true;
                        break;
                    case TransferState.PreCompile:
                    case TransferState.Compile:
                    case TransferState.WriteFile:
                        IsOSUpgradeInProgress = false;
                        break;
                    case TransferState.StartFilePublishing:
                        IsFilePublishing = true;
                        break;
                    case TransferState.FilePublishingFinished:
                    case TransferState.FilePublishingFail:
                        IsFilePublishing = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Clears the images information on  every processor system
        /// </summary>
        private void ClearProcessorSystemImages()
        {
            // ProcessorSystemDictionary is a ConcurrentDictionary (made in Initialize), whose
            // enumeration does not throw when values are changed during the loop.
            foreach (var processorSystem in ProcessorSystemDictionary.Keys)
            {
                //Set it to null so that message is not displayed
                //to the user that we are getting the information
                //from each processor system (because that will
                //eliminate the existing status if any unforeseen 
                //condition is encountered
                ProcessorSystemDictionary[processorSystem] = null;
            }
        }

        #region Command Handlers
        void clockTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // This is being done this way because when OnElapsed happens, the current thread is 
            // actually not the "main" thread and is a sub thread. Was causing an exception that says
            // the operation process is not dispatched on the same thread.
            Dispatcher.BeginInvoke(new Action(UpdateCurrentDateTime));
        }

        /// <summary>
        /// Updates the current date time.
        /// </summary>
        private void UpdateCurrentDateTime()
        {
            // Uses the current culture's default format; the setter raises change only when the
            // text differs, which with seconds shown is every tick.
            this.CurrentDateTime = DateTime.Now.ToString();
        }

        /// <summary>
        /// Deselects all systems.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void DeselectAllSystems(object parameter)
        {
            // Clears the selection in this UI context only; neither SelectedProcessorSystemsCount
            // nor the StartTransfer can-execute is raised here.
            foreach (ProcessorSystemModelView processorSystem in this.ProcessorSystemCollection)
            {
                //Fire the event for observer aggregate to update
                processorSystem.IsSelected[UIContext] = false;
            }
        }

        ///<summary>
        /// This method is the handler for ProcessorModelView.IsSelectedForTransfer
        /// property change and refreshes the Select processors for transfer warning
        /// based on if at least one processor is selected for transfere in any of the selected
        /// processor system
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void RefreshSelectedProcessorStatus(object parameter)
        {
            // Looks at processors of every system, selected or not; the result affects the UI only
            // for Liveport, through the IsAnyProcessorSelected getter.
            this.IsAnyProcessorSelected = ProcessorSystemCollection.SelectMany(p => p.ProcessorModelViewCollection).ToList().Any(p => p.IsSelectedForTransfer);
        }

        ///<summary>
        /// This method is the handler for SelectProcessorSystemCommand
        /// command in RealisticTreeView
        /// </summary>
        /// <param name="processorSystemModelView">The processor system.</param>
        private void ToggleProcessorSystemSelection(ProcessorSystemModelView processorSystemModelView)
        {
            if (processorSystemModelView != null)
            {
                //Disable StartTransfer button if none of the system is selected
                if (processorSystemModelView.IsSelected.ContainsContext(UIContext))
                {
                    this.RaiseCanExecuteChanged(StartTransferCommand);
                }
                if (processorSystemModelView != null && IsProcessorSystemSelected(processorSystemModelView))
                {
                    PingProcessorsOfSystemInBackground(processorSystemModelView);
                }
            }
            RaisePropertyChangedEvent("SelectedProcessorSystemsCount");
        }

        /// <summary>
        /// Determines whether the start transfer command can execute or not.
        /// </summary>
        /// <param name="parameter">parameter</param>
        /// <returns>true/false</returns>
        private bool CanStartTransfer(object parameter)
        {
            bool canTransfer = true;
            // Processor-system-based products can always start; for the others at least one system
            // must be selected in this context, with ContainsContext checked before the indexer.
            if (!CurrentProductType.IsProcessorSystemBasedHierarchy())
            {
                canTransfer = this.ProcessorSystemCollection.Any(processorModelView => processorModelView.IsSelected.ContainsContext(UIContext) && processorModelView.IsSelected[UIContext]);
            }

            return canTransfer;
        }

        /// <summary>
        /// Determines whether [can set date time] [the specified arg].
        /// </summary>
        /// <param name="arg">The arg.</param>
        private bool CanSetDateTime(object arg)
        {
            return IsCommunicationModeOnline;
        }
        /// <summary>
        /// Sets the date time for the Omnihub.
        /// </summary>
        private Task SetTime()
        {
            return Task.Run(() =>
            {
                // The UI stays disabled for the whole run and EnableUI is the last step. The busy
                // indicator instance is fetched on the UI thread because it belongs to that
                // thread.
                DisableUI();
                ProcessorsResponse processorState = new ProcessorsResponse(DeviceResponseStateEnum.NotKnown);
                BusyAnimationIndicator.BusyText = string.Empty;
                //Dispatcher is used to overcome the following issue:
                //When Date Time command is executed it is done in a different
                //thread which is different from the main thread in which
                //busy animation indicator is kept. So if we specify a busy text property in
                //the following manner:
                //BusyAnimationIndicator.BusyText = "BusyText",
                //then "System.InvalidOperationException: The calling thread cannot access this object because a different thread owns it."
                //is thrown if we try to push the Busy Text from the Date Time thread.
                //As cause description above states the different thread of execution
                //it requires we just make porcess on the same thread of execution (main thread)
                using (BusyAnimationIndicator busyAnimationIndicator = Dispatcher.Invoke(() => BusyAnimationIndicator.Instance))
                {
                    //The Processor Response from the Project must have the latest response
                    //Send Ping Commands to all Activated Processors and populate the response state for evaluation
                    //This would have the latest status and suffice the requirement
                    List<ProcessorModelView> activeProcessors = DomainModelView.AllProcessorSystemModelViewCollection.SelectMany(system => system.ProcessorModelViewCollection)
                                                    .ToList();
                    // Only activated processors are pinged. With none, the state stays NotKnown,
                    // which below becomes status false and shows the "unsuccessful" error.
                    activeProcessors = activeProcessors.Where(proc => proc.IsActivated).ToList();
                    if (activeProcessors.Any())
                    {
                        ModelViews.CommunicationHelper.ResetCommunication();
                        processorState = DomainModelView.PingWithResponseState(activeProcessors);
                    }
                }

                bool? status = null;
                Log.LogInformation("{MethodName} processors response status:{ProcessorResponseStatus}", nameof(SetTime), processorState.ProcessorResponseStateEnum.ToString());
                // NotKnown counts as failure and Responding sends the command.
                // FirmwareNotSupported asks first. Any other state leaves status null, so no
                // result message appears.
                switch (processorState.ProcessorResponseStateEnum)
                {
                    case DeviceResponseStateEnum.NotKnown:
                        status = false;
                        break;
                    case DeviceResponseStateEnum.FirmwareNotSupported:
                        if (Dispatcher.Invoke(() =>
                            {
                                // Lists each processor whose firmware info value is null, one per
                                // line with a bullet and its angle-separated path; Yes sends the
                                // command anyway, and No leaves status null with no result
                                // message.
                                return MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DateTimeCommandFirmwareNotCompatible, $"{string.Concat(processorState.ProcessorsFirmwareInfo.Where(firmwareInfo => firmwareInfo.Value == null).Select(proc => Environment.NewLine + " • " + proc.Key.Path.FullPathWithoutRootAreaWithAngleSeparator))}"),
                                CustomDialogIcons.Exclamation, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ContinueAnywayButton));
                            }) == CustomDialogResults.Yes)
                        {
                            status = SendDateTimeCommand();
                        }
                        break;
                    case DeviceResponseStateEnum.Responding:
                        status = SendDateTimeCommand();
                        break;
                }
                if (status != null)
                {
                    Log.LogInformation("{MethodName} status on the processors: {Status}", nameof(SetTime), status.Value.ToString());

                    // true means the command reached all targets; both result dialogs are shown on
                    // the UI thread because this code runs on a worker.
                    if (status.Value)//status is true if command is sent to all
                    {
                        Dispatcher.Invoke(() =>
                            MessageDialogService.ShowInformation(
                            BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DateTimeCommandSentSuccessfully)));
                    }
                    else
                    {
                        Dispatcher.Invoke(() =>
                            MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DateTimeCommandSentUnsuccessfully)));
                    }
                }
                EnableUI();
            });
        }

        /// <summary>
        /// Sends the date time command.
        /// </summary>
        private bool SendDateTimeCommand()
        {
            // Targets every processor system in the project by Id, not only the ones selected on
            // this screen, and returns DomainModelView.SetDateTime's result as is.
            BusyAnimationIndicator.BusyText = string.Empty;
            bool status;
            using (BusyAnimationIndicator busyAnimationIndicator = Dispatcher.Invoke(() => BusyAnimationIndicator.Instance))
            {
                var processorSystems = ProjectModelView.GetInstance.ProcessorSystemsCollection.Select(system => system.Id).ToList();
                status = this.DomainModelView.SetDateTime(processorSystems);
            }

            return status;
        }

        /// <summary>
        /// Starts the transfer.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void StartTransfer(object parameter)
        {
            // Closes the audit popup and, when online, handles the whitelisted-user prompt before
            // anything else. Analytics and the duplicate-programming check run in a
            // fire-and-forget task, so they never delay or block the transfer.
            ClosePopupView("AuditResultsView");
            if (IsCommunicationModeOnline)
            {
                CheckForWhiteListedSystemUsers();
            }
            Task.Run(() =>
            {
                LogLEDLogicUsedWithProgrammingModelAnalytics();
                AddNLOProgrammingAnalytics();
                AddProcessorAnalytics();
                AddThirdPartyHvacDeviceAnalytics();
                CheckForDuplicateProgrammingInProject();
            });
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                // QuantumResi and RadioRa3 only: reorders daily HVAC schedules and resets the
                // transfer state of control station devices in the first system's leaf areas
                // before validation, so the compile sees them in order and with fresh status.
                AreaModelView root = DomainModelView.RootAreaModelView.ProcessorSystemModelViewCollection[0].RootAreaModelView;
                var leafArea = root.AreaModelViewCollection.Where(p => p.IsLeaf).
                                                Union(root.AreaModelViewCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList));
                foreach (var zone in leafArea.SelectMany(area => area.HVACZonesCollection).OfType<HVACZoneModelView>())
                {
                    zone.RearrangeChildHvacDailySchedules();
                }
                leafArea.SelectMany(area => area.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>()).ForEach(csd => csd.ResetTransferState());
            }
            // Runs the full validation chain, asks for transfer to devices as well, and records
            // the Transfer screen as the origin for analytics.
            this.ValidateAndStartTransfer(parameter, true, UIContext.Transfer.ToString());
        }

        private void AddProcessorAnalytics()
        {
            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                // RadioRa3 only; counts processors in the first processor system of the project.
                int processorCount = ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorModelViewCollection.Count;
                DaldeVoUtilities.LogAppCenterEvent("Total Processor Count",
                new Dictionary<string, string>()
                {
                            { "Processor Count", processorCount.ToString() },
                });
            }
        }

        private void AddThirdPartyHvacDeviceAnalytics()
        {
            // Groups third-party devices by manufacturer and, within that, by model. Example:
            // manufacturer A with devices of models X, X and Y gives a manufacturer count of 3, X
            // of 2 and Y of 1, all logged as one event per manufacturer.
            foreach (var thirdParty in GetAllThirdPartyHvacDevicesInProject().GroupBy(device => device.ManufacturerType).Select(group =>
                                new { Manufacturer = group.Key, ThirdPartyDeviceDetail = group.ToList() }).ToList())
            {
                Dictionary<string, string> deviceDetailsForManufacturer = new Dictionary<string, string>();
                deviceDetailsForManufacturer.Add("Devices Count for Manufacturer - " + thirdParty.Manufacturer.ToString(), thirdParty.ThirdPartyDeviceDetail.Count.ToString());
                foreach (var thirdPartyDeviceDetailBasedOnModel in thirdParty.ThirdPartyDeviceDetail.GroupBy(model => model.ThirdPartyHVACProperties.ModelNumber).Select(group =>
                                     new { ModelNumber = group.Key, ThirdPartyDeviceDetailBasedOnModel = group.ToList() }).ToList())
                {
                    deviceDetailsForManufacturer.Add("Devices Count for Model - " + thirdPartyDeviceDetailBasedOnModel.ModelNumber.ToString(), thirdPartyDeviceDetailBasedOnModel.ThirdPartyDeviceDetailBasedOnModel.Count.ToString());
                }
                List<ThirdPartyDevice> hvacDeviceAssignedOnThermostat = GetThirdPartyHvacDevicesAssignedOnThermostat(thirdParty.ThirdPartyDeviceDetail);
                deviceDetailsForManufacturer.Add("Number of Third Party Hvac Devices Assigned on Thermostat for - " + thirdParty.Manufacturer.ToString(), hvacDeviceAssignedOnThermostat.Count.ToString());
                List<ThirdPartyDevice> hvacDeviceAssignedOnThermostatThroughRemoteZone = GetThirdPartyHvacDevicesAssignedOnThermostatIncludingRemoteZone(thirdParty.ThirdPartyDeviceDetail);
                // The remote-zone figure is the including-remote count minus the direct count.
                // Example: 2 direct and 3 including remote zones logs 1.
                deviceDetailsForManufacturer.Add("Number of Third Party Hvac Devices Assigned on Thermostat as remote zone for - " + thirdParty.Manufacturer.ToString(), (hvacDeviceAssignedOnThermostatThroughRemoteZone.Count - hvacDeviceAssignedOnThermostat.Count).ToString());

                DaldeVoUtilities.LogAppCenterEvent("Total Number of Third Party Hvac Devices in Project for Manufacturer -" + thirdParty.Manufacturer.ToString(), deviceDetailsForManufacturer);

            }
        }

        private static List<ThirdPartyDevice> GetAllThirdPartyHvacDevicesInProject()
        {
            // Collects enclosure devices whose ObjectType is ThirdPartyDevice across the root
            // area's leaf areas and casts them.
            return Project.Fetch().GetRootArea().GetAllLeafAreas(false).SelectMany(enclosure => enclosure.GetAllEnclosureDevices()).Where(device => device.ObjectType == ObjectType.ThirdPartyDevice).Cast<ThirdPartyDevice>().ToList();
        }

        private List<ThirdPartyDevice> GetThirdPartyHvacDevicesAssignedOnThermostat(List<ThirdPartyDevice> devices)
        {
            // Counts only devices directly associated with a thermostat.
            return devices.Where(device => device.AssociatedPalladiomThermostat != null).ToList();
        }

        private List<ThirdPartyDevice> GetThirdPartyHvacDevicesAssignedOnThermostatIncludingRemoteZone(List<ThirdPartyDevice> devices)
        {
            // Takes each device's first switch leg controller and the zone of its assigned switch
            // leg. It keeps the device when that zone is a PhantomHVACZone assigned on a
            // thermostat, and devices without a controller drop out through the null checks.
            return devices.Cast<ThirdPartyDevice>()
                .Select(device => new { device, switchLegController = device.GetSwitchLegControllers().FirstOrDefault() }).Select(a => new { a, hvacZone = a.switchLegController?.AssignedSwitchLeg.AssociatedZone as PhantomHVACZone })
                .Where(a => a.hvacZone != null && a.hvacZone.IsAssignedOnHWQSThermostat).Select(a => a.a.device).ToList();
        }

        /// <summary>
        /// Log LED logic vs programming model combinations to app center
        /// </summary>
        private void LogLEDLogicUsedWithProgrammingModelAnalytics()
        {
            try
            {
                // Walks leaf areas, takes programmable devices that are neither DynamicKeypad nor
                // homeowner keypads, and logs the programming models of their buttons and of
                // contact closure inputs. It runs in a background task, so failures are only
                // logged.
                foreach (Area area in DomainModelView.RootAreaModelView.Area.GetAllLeafAreas(true))
                {
                    foreach (DomainDeviceBase keypad in area.GetAllDevices().Where(device => (device.IsProgrammableDevice)
                                           && !(device is DynamicKeypad)
                                           && !device.IsHomeownerKeypad))
                    {
                        foreach (KeypadButton button in keypad.GetChildButtons())
                        {
                            if (button.ProgrammingModel != null)
                            {
                                LogLEDlogicAppCenterEvent(button.ProgrammingModel);
                            }
                        }
                        foreach (SensorConnection sensorPoint in keypad.GetSensorConnections())
                        {
                            ContactClosureInputSensorConnection contactClosurePort = sensorPoint as ContactClosureInputSensorConnection;
                            if (contactClosurePort != null && contactClosurePort.ProgrammingModel != null)
                            {
                                LogLEDlogicAppCenterEvent(contactClosurePort.ProgrammingModel);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occur while logging programming model vs led logic on app center.");
            }
        }

        /// <summary>
        /// Checks for duplicate programming in project seen in each preset
        /// </summary>
        private void CheckForDuplicateProgrammingInProject()
        {
            try
            {
                // Presets are checked in parallel; an exception from any worker comes back from
                // Parallel.ForEach and is logged by the catch below.
                var presets = CacheManager.GetAll(ObjectType.Preset);
                Parallel.ForEach(presets, preset => CheckForDupilcatePresetAssignmentsAndLogAppCenterEvent(preset as Preset));
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occur while logging dupilcate PresetAssignment on app center.");
            }
        }

        private void CheckForDupilcatePresetAssignmentsAndLogAppCenterEvent(Preset preset)
        {
            // Assignments are duplicates when they share the parent Id and the assignable object.
            // Example: two assignments under parent 7 to the same zone form one group of 2, and
            // both are logged as separate events.
            IEnumerable<IGrouping<Tuple<uint, IAssignableObject>, PresetAssignment>> presetAssignmentGroupCollection = preset.GetChildPresetAssignments().GroupBy(p => new Tuple<uint, IAssignableObject>(p.BelridorParent.Id, p.AssignableObject)).Where(g => g.Count() > 1);
            foreach (var presetAssignmentGroup in presetAssignmentGroupCollection)
            {
                foreach (PresetAssignment presetAssignment in presetAssignmentGroup)
                {
                    var presetAssignmentId = presetAssignment.Id.ToString();
                    var parentType = presetAssignment.BelridorParent.ObjectType.ToString();
                    var assignableObjectId = presetAssignment.AssignableObject.ToString();
                    var assignableObjectType = presetAssignment.AssignableObjectType.ToString();

                    DaldeVoUtilities.LogAppCenterEvent("Duplicate Programming in Preset", new Dictionary<string, string>()
                    {
                        { "PresetAssignmentID" , presetAssignmentId},
                        { "ParentType", parentType},
                        { "AssignableObjectID", assignableObjectId },
                        { "AssignableObjectType", assignableObjectType }
                    });
                }
            }
        }

        private void AddNLOProgrammingAnalytics()
        {
            try
            {
                // One event per transfer if any shade group in any leaf area has NLO programming.
                bool isNlo = DomainModelView.RootAreaModelView.Area.GetAllLeafAreas(true).SelectMany(area => area.GetShadeGroups()).Any(shadeGroup => shadeGroup.HasNLOProgramming);
                if (isNlo)
                {
                    DaldeVoUtilities.LogAppCenterEvent("Transfer with NLO");
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occured while logging Transfer with NLO");
            }
        }

        private void LogLEDlogicAppCenterEvent(ProgrammingModel programmingModel)
        {
            string programmingModelName = GetProgrammingModelNameForAnalytics(programmingModel);
            string ledLogic = GetLedLogic(programmingModel);
            // Nothing is logged when either name is empty, which is the case for model types
            // missing from the mapping and for model object types with no LED logic.
            if (!String.IsNullOrEmpty(programmingModelName) && !String.IsNullOrEmpty(ledLogic))
            {
                DaldeVoUtilities.LogAppCenterEvent("LED Logic programming", new Dictionary<string, string>()
                {
                    {programmingModelName , ledLogic}
                });
            }
        }

        private static string GetProgrammingModelNameForAnalytics(ProgrammingModel programmingModel)
        {
            string programmingModelName = string.Empty;
            // SingleAction is split by lighting control type; the lower, raise and dual-action
            // variants each collapse to one label, and any type not listed maps to an empty
            // string.
            switch (programmingModel.ProgrammingModelType)
            {
                case ProgrammingModelType.SingleActionProgrammingModel:

                    programmingModelName = programmingModel.LightingControlType == LightingControlType.OpenStopCloseStop ? "Open/Stop/Close/Stop" : "Single Action";
                    break;
                case ProgrammingModelType.ToggleProgrammingModel:
                    programmingModelName = "Toggle";
                    break;
                case ProgrammingModelType.LowerToPresetOrOff:
                case ProgrammingModelType.LowerToLevel:
                case ProgrammingModelType.LowerToPresetOrOffAllInOne:
                case ProgrammingModelType.LowerToLevelAllInOne:
                    programmingModelName = "Lower";
                    break;
                case ProgrammingModelType.RaiseToPresetOrOn:
                case ProgrammingModelType.RaiseToLevel:
                case ProgrammingModelType.RaiseToPresetOrOnAllInOne:
                case ProgrammingModelType.RaiseToLevelAllInOne:
                    programmingModelName = "Raise";
                    break;
                case ProgrammingModelType.RaiseAndToggle:
                case ProgrammingModelType.RaiseAndLower:
                    programmingModelName = "Dual Action";
                    break;
                case ProgrammingModelType.Variable:
                    programmingModelName = "Variable";
                    break;
                case ProgrammingModelType.AdvancedConditionalProgramModel:
                    programmingModelName = "Advanced Conditional";
                    break;
            }

            return programmingModelName;
        }

        private string GetLedLogic(ProgrammingModel programmingModel)
        {
            string ledLogic = string.Empty;
            ObjectType objectType = programmingModel.ObjectType;
            // Raise/lower, raise/toggle and advanced conditional models return an empty string, so
            // they are never logged.
            if (objectType != ObjectType.RaiseAndLowerProgrammingModel && objectType != ObjectType.RaiseAndToggleProgrammingModel
                    && objectType != ObjectType.AdvancedConditionalProgrammingModel)
            {
                ledLogic = programmingModel.GetInvariantLedLogicDescription();
            }

            return ledLogic;
        }

        /// <summary>
        /// Handle the case when multiple systems are present, we need to check for whitelisted users for each system
        /// </summary>
        private void CheckForWhiteListedSystemUsers()
        {
            PromptForWhiteListedUser pressPreference = SystemUserManager.Instance.GetPromptPreferenceForWhiteListedUser();
            // Runs only when the stored preference asks for a check and whitelisted users exist.
            // The preference is set to NoActionRequired afterwards whatever the answer, so the
            // prompt is shown once.
            if (pressPreference == PromptForWhiteListedUser.CheckForWhiteListedUser && SystemUserManager.Instance.IsWhiteListedUserPresentInDatabase())
            {
                StringBuilder whiteListedLoginIds = new StringBuilder();

                // The message starts with two line breaks, then lists each login ID on its own
                // line.
                whiteListedLoginIds.Append(Environment.NewLine);
                whiteListedLoginIds.Append(Environment.NewLine);

                var whiteListedUsers = SystemUserManager.Instance.GetWhiteListedUsers();
                foreach (var systemUser in whiteListedUsers)
                {
                    whiteListedLoginIds.Append(systemUser.LoginId);
                    whiteListedLoginIds.Append(Environment.NewLine);
                }

                if (CheckIfCanBeDeleted(whiteListedLoginIds))
                {
                    SystemUserManager.Instance.DeleteWhiteListedUseers();
                    UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, UICommunicationType.UpdateTelnetLoginSceen);
                    EventMessenger.PublishUICommunicationEvent(args);
                }

                SystemUserManager.Instance.SetPromptPreferenceForWhiteListedUser(PromptForWhiteListedUser.NoActionRequired);
            }
        }

        /// <summary>
        /// Identify if white listed can be deleted and emit analytics
        /// </summary>
        /// <param name="whiteListedLoginIds">white listed login id</param>
        /// <returns>true/false</returns>
        private bool CheckIfCanBeDeleted(StringBuilder whiteListedLoginIds)
        {
            bool canDeleteUsers = true;

            var resultInfo = MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BeginTransferAsSomeUserIsWhitelisted, I18NManager.CurrentCulture, whiteListedLoginIds),
                CustomDialogIcons.Warning, null);
            // Only an explicit No keeps the users; any other dialog result counts as consent to
            // delete them.
            if (resultInfo == CustomDialogResults.No)
            {
                canDeleteUsers = false;
            }

            return canDeleteUsers;
        }
        private bool CanPublish(object parameter)
        {
            return IsCommunicationModeOnline;
        }
        private void Publish(object parameter)
        {
            // Stand-alone links block publishing outright. A project with unsaved changes must be
            // saved first, and declining or cancelling the save stops the publish. The event
            // carries the current PublishType flags.
            if (ProjectHasStandAloneLinks)
            {
                MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ProjectContainsStandAloneLink));
                return;
            }

            if (ProjectModelView.GetInstance.NeedsSave)
            {
                if (!SaveProject())
                {
                    return;
                }
            }
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext,
                QuantumResiUICommunicationType.PublishOnly, PublishType);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
        }
        private void RetryComponentTransfer(object parameter)
        {
            // Only asks for a retry; the button changes happen when the RetryComponentTransfer
            // state comes back through OnTransferStateEvent.
            var eventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.TransferEvents, TransferState.RetryComponentTransfer);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        private void OnTransferRequestedFromActivateDevices(UICommunicationEventArgs args)
        {
            // Selects the current system first, so the validation chain checks it, and transfers
            // without device transfer.
            SelectCurrentProcessorSystem();
            this.ValidateAndStartTransfer(null, false, args.UIContext.Name);
        }

        private void OnTransferRequestedFromActivateDevicesWithProcessorSystem(UICommunicationEventArgs args)
        {
            // Expects an object array of [TransferState, ProcessorSystemModelView]; the given
            // system is marked for transfer and passed on, so validation uses the single-system
            // path.
            object[] data = args.Data as object[];
            if (data != null && data.Length > 1)
            {
                var selectedProcessorSystem = data[1] as ProcessorSystemModelView;
                if (selectedProcessorSystem != null && (TransferState)data[0] == TransferState.Start)
                {
                    selectedProcessorSystem.IsSelectedForTransfer = true;
                    SelectCurrentProcessorSystem();
                    this.ValidateAndStartTransfer(selectedProcessorSystem, false, args.UIContext.Name);
                }
            }
        }

        private void OnComponentTransferRequestedFromActivateDevices(UICommunicationEventArgs args)
        {
            // Component transfer skips the confirmation chain and only checks that activated
            // processors exist.
            SelectCurrentProcessorSystem();
            TransferToComponents();
        }

        private void OnTransferRequestedFromProgramTab(UICommunicationEventArgs args)
        {
            SelectCurrentProcessorSystem();
            this.ValidateAndStartTransfer(null, true, args.UIContext.Name);
        }

        private void SelectCurrentProcessorSystem()
        {//Ideally, there should a common mechanism to foward/receive communication/events 
            //but since the project and view model are like two parallel projects with the fact that
            //XAML binding is allowed for view model and not for domain objects, there is that noticable
            //difference. On top of that, top level communication mechanism is not present. 
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                foreach (var procSys in ProcessorSystemCollection)
                {
                    if (procSys == ApplicationViewModel.Instance.SelectedRootAreaParentModelView as ProcessorSystemModelView)
                    {
                        procSys.IsSelected[UIContext] = true;
                    }
                    else
                    {
                        procSys.IsSelected[UIContext] = false;
                    }
                }
            }
        }

        /// <summary>
        /// Triggers a user prompt to obtain dealer information.
        /// </summary>
        /// <returns></returns>
        private bool TryGetDealerInformation()
        {
            // Calls itself until the required installer contact info exists or the user declines;
            // declining publishes TransferStopped and returns false.
            var response = MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.PromptForDealerInformation), CustomDialogIcons.Information, languageManager.GetString(I18NStringKey.ContinueButton));

            if (response == CustomDialogResults.Yes)
            {
                DialogHandle dialogHandle = PrepareDialog("ProjectInformationMainView");
                var eventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.OpeningProjectInformationDialog);
                EventMessenger.PublishUICommunicationEvent(eventArgs);
                ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.ProjectInformationDialogTitle));

                //If still the information has not been filled, ask again.
                if (!ProjectModelView.GetInstance.IsRequiredPrimaryInstallerContactInfoAvailable)
                {
                    Log.LogInformation("{Class} | User did not provide the Primary installer info ask again.", nameof(TransferInputViewModel));
                    return TryGetDealerInformation();
                }
                else
                {//If still the user has provided the information, return true.
                    return true;
                }
            }
            else
            {//If continue is not clicked.
                RaiseTransferStoppedEvent();
                return false;
            }
        }

        private void ValidateAndStartTransfer(object parameters, bool shouldTransferToDevices, string uiContextName)
        {
            // The analytics start event is logged before validation, so it is recorded even for
            // transfers the checks later stop.
            LogTransferStartForOnlineMode(uiContextName);
            ValidateAndStartTransfer(parameters, shouldTransferToDevices);
        }

        private void ValidateAndStartTransfer(object parameters, bool shouldTransferToDevices)
        {
            // Checks run in a fixed order, and each failure ends the transfer differently.
            // Selection and presence-detection refusals publish Cancel. A missing dealer info ends
            // silently, because TryGetDealerInformation has already published TransferStopped. AWN
            // and shade-group limit failures publish TransferStopped.
            if (!VerifyAllProcessorsSelection())
            {
                this.PublishTransferEventWithPublishType(TransferState.Cancel);
                return;
            }
            if (!DoesUserProceedWithoutPresenceDetectionForProc() || !DoesUserProceedWithoutPresenceDetectionForCCXDevice())
            {
                this.PublishTransferEventWithPublishType(TransferState.Cancel);
                return;
            }
            if (!ProjectModelView.GetInstance.IsRequiredPrimaryInstallerContactInfoAvailable && !TryGetDealerInformation())
            {
                Log.LogInformation("{Class} | Primary installer information is not available, so the transfer cannot proceed further.", nameof(TransferInputViewModel));
                return;
            }
            if (!DoesUserProceedWithoutUpgradingAWN())
            {
                RaiseTransferStoppedEvent();
                return;
            }

            if (DoesPresetLimitExceededForShadeGroup())
            {
                RaiseTransferStoppedEvent();
                return;
            }

            if (!(parameters is ProcessorSystemModelView))
            {//If processor system is not supplied in the parameters take the first one always
                ProcessorSystemModelView defaultSelectedProcessorSystem = ProcessorSystemCollection.First();
            }
            // Reset must come before the verification calls below, because they add the systems to
            // transfer to this object.
            transferInputObject.Reset();

            if (!IsCommunicationModeOnline)
            {
                MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.OfflineTransferWarningMessage, I18NManager.CurrentUICulture));
            }
            ProcessorSystemModelView processorSystemView = parameters as ProcessorSystemModelView;
            List<ProcessorSystem> processorSystems = new List<ProcessorSystem>();
            if (processorSystemView != null)
            {
                // Failure returns without a Cancel event; the verifier has already shown its error
                // when online.
                if (!VerifyActivatedProcessorsExistInGivenSystemView(processorSystemView))
                {
                    return;
                }
                // The inactive-processor prompt appears only online; choosing No publishes Cancel.
                if (IsCommunicationModeOnline && !VerifyInactiveProcessorsExist(processorSystemView))
                {
                    this.PublishTransferEventWithPublishType(TransferState.Cancel);
                    return;
                }
                processorSystems.Add(processorSystemView.ProcessorSystem);
            }
            else
            {
                if (!VerifyActivatedProcessorsExist())
                {
                    return;
                }
                // VerifyInactiveProcessorsExist reads the systems that
                // VerifyActivatedProcessorsExist has just added to transferInputObject, so these
                // two calls must stay in this order.
                if (IsCommunicationModeOnline && !VerifyInactiveProcessorsExist())
                {
                    this.PublishTransferEventWithPublishType(TransferState.Cancel);
                    return;
                }
                processorSystems = ProcessorSystemCollection
                .Where(ps => ps.IsSelected.ContainsContext(UIContext.Transfer) && ps.IsSelected[UIContext.Transfer])
                .Select(processorSystemMV => processorSystemMV.ProcessorSystem)
                .ToList();
            }

            if (ProjectModelView.GetInstance.NeedsSave)
            {
                if (!SaveProject())
                {
                    return;
                }
            }
            // After saving, the version manager and processor-to-system map are cleared so the
            // compile starts from current project data; the input object is published before Start
            // so receivers already have it.
            IPLVersionManager.Cleanup();
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ProcessorToSystemMap.Instance.Dispose();
            InitializeAndPublishTransferInputObject(shouldTransferToDevices);
            this.PublishTransferEventWithPublishType(TransferState.Start);
        }

        /// <summary>
        /// Checks for presets greater than 255 associated with shade group and notifies the user
        /// </summary>
        private bool DoesPresetLimitExceededForShadeGroup()
        {
            bool doesUserExceededPresetLimitForShadesGroup = false;

            // Only ShadeGroupPreset preset assignments are grouped by assignable object; for shade
            // groups the distinct parents are counted. Example: 256 distinct presets on one shade
            // group adds it to the warning; 255 does not, and repeated assignments from one preset
            // count once.
            var prestAssignmentsWithNaturalShowAssignmentCommandGroup = CacheManager.GetAll(ObjectType.PresetAssignment).OfType<PresetAssignment>().Where(pres => pres.AssignmentCommandGroup == AssignmentCommandGroup.ShadeGroupPreset).GroupBy(preset => preset.AssignableObject);
            var shadeGroups = new List<ShadeGroup>();

            foreach (var assignableObjectCollection in prestAssignmentsWithNaturalShowAssignmentCommandGroup)
            {
                if (assignableObjectCollection.Key is ShadeGroup)
                {
                    var shadeGroup = ((ShadeGroup)assignableObjectCollection.Key);
                    if (assignableObjectCollection.GroupBy(pre => pre.BelridorParent).Count() > maximumPresetLimitForShadeGroup)
                    {
                        shadeGroups.Add(shadeGroup);
                    }
                }
            }

            if (shadeGroups.Count != 0)
            {
                String errorMessage = languageManager.GetString(I18NStringKey.PresetLimitExceededForShadeGroup) + Environment.NewLine +
                                  string.Join(Environment.NewLine,
                                                        shadeGroups.Select(shade => "• " + shade.FullPath));
                MessageDialogService.ShowWarning(errorMessage);
                doesUserExceededPresetLimitForShadesGroup = true;
            }

            return doesUserExceededPresetLimitForShadesGroup;
        }

        private bool DoesUserProceedWithoutUpgradingAWN()
        {
            bool doesUserProceedWithoutUpgradingAWN = true;
            // The project counts as having NaturalShow programming when a NaturalShow assignment
            // has a controller file path value and its assignable object is a ChromaZone.
            bool doesProjectHaveNaturalShowProgramming = CacheManager.GetAll(ObjectType.PresetAssignment).
                                                            OfType<PresetAssignment>().
                                                            Where(pa => pa.AssignableObject.ControlType == ControlType.NaturalShow && pa.GetAssignmentCommandParameterActualValue(AssignmentCommandParameterType.NaturalShowFilePathOnController).HasValue).
                                                            Select(pa => pa.AssignableObject).
                                                            OfType<ChromaZone>().Distinct().Any();

            if (doesProjectHaveNaturalShowProgramming && !this.ShouldHideAWNNaturalShowMinimumFWVersionAlert)
            {
                ContinueCancelShowAgainResult continueCancelShowAgainResult = MessageDialogService.ShowCustomContinueCancelShowAgainMessageBox(
                    languageManager.GetString(I18NStringKey.NoticeOnUpgradingAnAWN),
                    languageManager.GetString(I18NStringKey.Warning),
                    languageManager.GetString(I18NStringKey.Continue),
                    languageManager.GetString(I18NStringKey.CancelButton),
                    CustomDialogIcons.Warning,
                    CustomDialogProminentButton.Right,
                    550);

                // Both Continue results allow the transfer and both Cancel results stop it; the
                // "do not show again" variants set the project flag so this prompt is skipped next
                // time.
                switch (continueCancelShowAgainResult)
                {
                    case ContinueCancelShowAgainResult.ContinueDontShowAgain:
                        ShouldHideAWNNaturalShowMinimumFWVersionAlert = true;
                        doesUserProceedWithoutUpgradingAWN = true;
                        break;
                    case ContinueCancelShowAgainResult.ContinueShowAgain:
                        ShouldHideAWNNaturalShowMinimumFWVersionAlert = false;
                        doesUserProceedWithoutUpgradingAWN = true;
                        break;
                    case ContinueCancelShowAgainResult.CancelDontShowAgain:
                        ShouldHideAWNNaturalShowMinimumFWVersionAlert = true;
                        doesUserProceedWithoutUpgradingAWN = false;
                        break;
                    case ContinueCancelShowAgainResult.CancelShowAgain:
                        ShouldHideAWNNaturalShowMinimumFWVersionAlert = false;
                        doesUserProceedWithoutUpgradingAWN = false;
                        break;
                }
            }
            return doesUserProceedWithoutUpgradingAWN;
        }

        /// <summary>
        /// Verifies whether the processor systems selected for transfer have inactive processors
        /// and, if so, asks the user whether to proceed.
        /// </summary>
        /// <returns>True/False</returns>
        private bool VerifyInactiveProcessorsExist()
        {
            bool foundInactiveProcessor = false;

            // Reads the systems added by the activated-processor verification and checks only
            // processors selected for transfer, stopping at the first inactive one.
            foreach (var processorSystem in this.transferInputObject.ProcessorSystemsToTransferTo)
            {
                foreach (var processorModelView in processorSystem.SelectedProcessorsForTransfer)
                {
                    if (!processorModelView.IsActivated)
                    {
                        foundInactiveProcessor = true;
                        break;
                    }
                }

                if (foundInactiveProcessor)
                {
                    break;
                }
            }

            if (foundInactiveProcessor)
            {
                CustomDialogResults dlgResult = MessageDialogService.ShowYesNo(
                    languageManager.GetString(I18NStringKey.TransferRequestWarningOnInactiveProcessor),
                    CustomDialogIcons.Warning,
                    null);

                // Only No refuses; any other dialog result lets the transfer go on.
                if (dlgResult == CustomDialogResults.No)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// If all the available processors have not been selected display a
        /// confirmation. The processors that are not selected will not have
        /// their programming updated in HWQS.
        /// </summary>
        /// <returns></returns>
        private bool VerifyAllProcessorsSelection()
        {
            // Counts every system, selected or not, where fewer processors are selected for
            // transfer than exist. Example: a system with 3 processors and 2 selected gives a
            // count of 1 and a confirmation prompt.
            int unselectedCount = this.ProcessorSystemCollection.Where(processorSystem =>
                !(processorSystem.ProcessorModelViewCollection.Count()
                    == processorSystem.SelectedProcessorsForTransfer.Count())).Count();

            if (unselectedCount > 0)
            {
                CustomDialogResults dlgResult = MessageDialogService.ShowYesNo(
                    languageManager.GetString(I18NStringKey.TransferProceedConfirmationText),
                    CustomDialogIcons.Warning,
                    null);

                if (dlgResult == CustomDialogResults.No)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Verifies whether the given processor system has inactive processors
        /// and, if so, asks the user whether to proceed.
        /// </summary>
        /// <param name="processorSystem"></param>
        /// <returns>True/False</returns>
        private bool VerifyInactiveProcessorsExist(ProcessorSystemModelView processorSystem)
        {
            bool foundInactiveProcessor = false;

            // This overload checks every processor in the given system, not only those selected
            // for transfer.
            foreach (var processorModelView in processorSystem.ProcessorModelViewCollection)
            {
                if (!processorModelView.IsActivated)
                {
                    foundInactiveProcessor = true;
                    break;
                }
            }

            if (foundInactiveProcessor)
            {
                CustomDialogResults dlgResult = MessageDialogService.ShowYesNo(
                    languageManager.GetString(I18NStringKey.TransferRequestWarningOnInactiveProcessor),
                    CustomDialogIcons.Warning,
                    null);

                if (dlgResult == CustomDialogResults.No)
                {
                    return false;
                }
            }

            return true;
        }

        private bool DoesUserProceedWithoutPresenceDetectionForProc()
        {
            // The warning applies only when processor auto-upgrade runs on rentable space
            // emptiness detection.
            bool isAutoUpgradeConfigTypeRentableSpace = AutoFirmwareUpgradeTypeGenerator.GetAutoFirmwareUpgradeConfigurationTypeForProc(Project.Fetch()) == AutoFirmwareUpgradeConfigurationType.AutoUpgradeOnRentableSpaceEmptinessDetect;
            return DoesUserProceedWithoutPresenceDetection(isAutoUpgradeConfigTypeRentableSpace, I18NStringKey.NoticeOnWirelessPresenceDetectionDisabled);
        }

        private bool DoesUserProceedWithoutPresenceDetectionForCCXDevice()
        {
            Project project = Project.Fetch();
            // Projects without CCX devices skip this check; otherwise the first domain's device
            // firmware update schedule decides the configuration type.
            if (!project.DoesCCXDeviceExistInProject)
            {
                return true;
            }
            bool isAutoUpgradeConfigTypeRentableSpace = AutoFirmwareUpgradeTypeGenerator.GetAutoFirmwareUpgradeConfigurationTypeForCCXDevice(project.GetDomains().First().DeviceFirmwareUpdateSchedule) ==
                AutoFirmwareUpgradeConfigurationType.AutoUpgradeOnRentableSpaceEmptinessDetect;
            return DoesUserProceedWithoutPresenceDetection(isAutoUpgradeConfigTypeRentableSpace, I18NStringKey.NoticeOnWirelessPresenceDetectionDisabledForCCXDevice);
        }

        private bool DoesUserProceedWithoutPresenceDetection(bool isAutoUpgradeConfigTypeRentableSpace, I18NStringKey warningMessageStringKey)
        {
            // Presence detection is read from the first rentable space of the first processor
            // system; with no rentable space it counts as disabled, so the warning shows.
            bool isPresenceDetectionEnabled = Project.Fetch().AllProcessorSystems.First().ObservableRentableSpaces?.FirstOrDefault()?.IsPresenceDetectionEnabled ?? false;
            if (isAutoUpgradeConfigTypeRentableSpace && !isPresenceDetectionEnabled)
            {
                var firstButtonStyle = new ButtonStyleForMessageDialog
                {
                        Content = languageManager.GetString(I18NStringKey.OkButtonContent),
                        Dock = Dock.Right
                };

                var secondButtonStyle = new ButtonStyleForMessageDialog
                {
                        Content = languageManager.GetString(I18NStringKey.CancelButtonContent),
                        Dock = Dock.Right,
                };

                // The Action1 result stops the transfer; any other result lets it go on.
                if (MessageDialogService.ShowUserDualStateMessageBox(
                        languageManager.GetString(warningMessageStringKey),
                        string.Empty,
                        firstButtonStyle,
                        secondButtonStyle,
                        CustomDialogIcons.Exclamation) == DualStateDialogResult.Button1)
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Method to Transfer to Components - Currently used to Activate Devices
        /// </summary>
        private void TransferToComponents()
        {
            // Resets the shared input, adds systems through the activated-processor checks, then
            // publishes the input with device transfer on, followed by a plain
            // StartComponentTransfer event without PublishType.
            transferInputObject.Reset();

            if (!VerifyActivatedProcessorsExist())
            {
                return;
            }

            InitializeAndPublishTransferInputObject(true);
            this.PublishTransferEvent(TransferState.StartComponentTransfer);
        }

        /// <summary>
        /// Cancels the transfer.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void CancelTransfer(object parameter)
        {
            // Uses the list form so the current PublishType travels with the Cancel state.
            this.PublishTransferEventWithPublishType(TransferState.Cancel);
        }

        /// <summary>
        /// Initializes the transfer input object and publishes it.
        /// </summary>
        /// <param name="shouldTransferToDevices">Whether it should transfer to devices or not.</param>
        private void InitializeAndPublishTransferInputObject(bool shouldTransferToDevices)
        {
            // Copies the screen's current settings into the shared object right before publishing,
            // so the receiver sees the values from the moment of the request.
            transferInputObject.NetworkWriterLoggingMode = NetworkWriterLoggingMode;
            transferInputObject.ShouldTransferToDevices = shouldTransferToDevices;
            transferInputObject.DisableVersionNumbers = DisableVersionNumbers;
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.SetTransferInput, transferInputObject);
            this.EventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        /// <summary>
        /// Publishes the transfer event.
        /// </summary>
        /// <param name="transferState">State of the transfer.</param>
        private void PublishTransferEvent(TransferState transferState)
        {
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.TransferEvents, transferState);
            this.EventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        private void PublishTransferEventWithPublishType(TransferState transferState)
        {
            // Index 0 must be the state and index 1 the PublishType; OnTransferStateEvent reads
            // index 0 as the state.
            List<object> data = new List<object>();
            data.Add(transferState);
            data.Add(PublishType);
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.TransferEvents, data);
            this.EventMessenger.PublishUICommunicationEvent(eventArgs);
        }
        /// <summary>
        /// Saves the project if dirty flags are true.
        /// </summary>
        /// <returns>a bool value depend on whether to save the project or not</returns>
        private bool SaveProject()
        {
            // Returns true only when the user agrees and no handler of the SaveProject event set
            // Cancel; a No answer or a cancelled save returns false and stops the caller.
            if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.YouHaveModifiedTheProjectToSave), CustomDialogIcons.Warning, null) == CustomDialogResults.Yes)
            {
                UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UICommunicationType.SaveProject);
                this.EventMessenger.PublishUICommunicationEvent(eventArgs);
                if (!eventArgs.Cancel)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Raises the transfer stopped event.
        /// </summary>
        private void RaiseTransferStoppedEvent()
        {
            // Queued on the UI thread without waiting, and always sent with the Transfer context
            // whatever this view model's own context is; the new object() is only the required
            // callback argument.
            UtilityFunctions.RunOnUIThreadAsync(this.Dispatcher, (DispatcherOperationCallback)((param) =>
            {
                var eventArgs = new UICommunicationEventArgs(UIContext.Transfer, QuantumResiUICommunicationType.TransferEvents, TransferState.TransferStopped);
                this.EventMessenger.PublishUICommunicationEvent(eventArgs);
                return null;
            }), DispatcherPriority.Normal, new object());
        }

        /// <summary>
        /// Method to Check whether there are Activated Processors in the entire structure
        /// or a Specific system - Mainly used to decide whether Activate
        /// Devices option should be visible in the MessageBox or not
        /// </summary>
        private bool VerifyActivatedProcessorsExist()
        {
            // More than one system uses the selection-based check; one or zero systems use the
            // single-system check, which returns false when there are none.
            if (ProcessorSystemCollection.Count > 1)
            {
                return VerifyActivatedProcessorsExistInMultiSystemView();
            }
            else
            {
                return VerifyActivatedProcessorsExistInSingleSystemView();
            }
        }

        bool CheckIfAnyProcessorIsActivatedInSystem(ProcessorSystemModelView processorSystem)
        {
            return processorSystem.ProcessorModelViewCollection.Any(processor => processor.IsActivated);
        }

        private bool VerifyActivatedProcessorsExistInGivenSystemView(ProcessorSystemModelView processorSystemModelView)
        {
            // Offline the activation check is skipped. On success the system is marked selected in
            // this context and added to the transfer input.
            if (ProcessorSystemCollection.Count == 0)
            {//Return false if there are no processor systems exist
                return false;
            }

            if (IsCommunicationModeOnline && !CheckIfAnyProcessorIsActivatedInSystem(processorSystemModelView))
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.NoProcessorsAreReadyForTransfer));
                return false;
            }
            processorSystemModelView.IsSelected[UIContext] = true;
            transferInputObject.ProcessorSystemsToTransferTo.Add(processorSystemModelView);
            return true;
        }

        private bool VerifyActivatedProcessorsExistInSingleSystemView()
        {
            if (ProcessorSystemCollection.Count == 0)
            {//Return false if there are no processor systems exist
                return false;
            }

            // Reads as (no processors and online) or (online and none activated), so in offline
            // mode the single system always passes.
            if (ProcessorSystemCollection[0].ProcessorModelViewCollection.Count == 0 && IsCommunicationModeOnline || (IsCommunicationModeOnline && !CheckIfAnyProcessorIsActivatedInSystem(ProcessorSystemCollection[0])))
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.NoProcessorsAreReadyForTransfer));
                return false;
            }
            // Selected here even when the user never selected it, since the only system is the
            // target.
            ProcessorSystemModelView processorSystem = ProcessorSystemCollection[0];
            //Mark it explicitly as selected because even though user may not selected it, it is implied
            //that it is selecrted since there is only one system/
            processorSystem.IsSelected[UIContext] = true;
            transferInputObject.ProcessorSystemsToTransferTo.Add(processorSystem);
            return true;

        }

        private bool VerifyActivatedProcessorsExistInMultiSystemView()
        {
            var inactiveSystems = new List<ProcessorSystemModelView>();
            bool allSystemsInactive = true;

            foreach (var processorSystem in ProcessorSystemCollection)
            {
                // Only systems selected in this context are considered; a system with zero
                // processors is inactive in any mode, while the activation test applies only
                // online.
                if (processorSystem.IsSelected.ContainsContext(UIContext)
                        && processorSystem.IsSelected[UIContext])
                {
                    if (processorSystem.ProcessorModelViewCollection.Count == 0 || (IsCommunicationModeOnline && !CheckIfAnyProcessorIsActivatedInSystem(processorSystem)))
                    {
                        inactiveSystems.Add(processorSystem);
                    }
                    else
                    {
                        transferInputObject.ProcessorSystemsToTransferTo.Add(processorSystem);
                        allSystemsInactive = false;
                    }
                }
            }

            // Also true when no system is selected at all, so that case shows the same error.
            if (allSystemsInactive)
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.NoActiveProcessorsForTransferResponse), false, null);
                return false;
            }

            if (inactiveSystems.Count > 0)
            {
                // Example: A is active and B is inactive, so A is added and B is listed in the
                // prompt; OK deselects B and goes on with A, and Cancel returns false even though
                // A was already added (the next request resets the list).
                CustomDialogResults response = MessageDialogService.ShowOkCancel(languageManager.GetString(I18NStringKey.UnselectProcessorSystemsMessage) + Environment.NewLine + GetNewLineSeparatedSystemNames(inactiveSystems), CustomDialogIcons.None);

                if (response == CustomDialogResults.OK)
                {
                    DeSelectProcessorSystems(inactiveSystems);
                    return true;
                }

                return false;
            }

            return true;
        }

        private void DeSelectProcessorSystems(List<ProcessorSystemModelView> systems)
        {
            foreach (var system in systems)
            {
                system.IsSelected[UIContext] = false;
            }

            if (systems.Count > 0)
            {
                // Removing any system from the selection means not all child systems are selected
                // any more, so that flag is cleared.
                ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreAllChildProcessorSystemSelected = false;
            }
        }

        private string GetNewLineSeparatedSystemNames(List<ProcessorSystemModelView> systems)
        {
            string systemNames = string.Empty;
            foreach (ProcessorSystemModelView system in systems)
            {
                // Each name gets a line break and "- " in front, so the result starts with a line
                // break. Example: systems A and B give a new line, "- A", a new line and "- B".
                systemNames = systemNames + Environment.NewLine + "- " + system.Name;
            }

            return systemNames;
        }

        private void RemoveProcessorSystem(ProcessorSystemModelView processorSystem)
        {
            // Null-conditional because dispose may run before Initialize has created the
            // dictionary.
            this.ProcessorSystemDictionary?.Remove(processorSystem);
        }

        /// <summary>
        /// Show the QSG OS Upgrade popup.
        /// </summary>
        /// <param name="param">The Parameter</param>
        private void ShowQSGOSUpgradePopUp(object param)
        {
            // Both the popup and its can-execute check go through the shared
            // GraficEyeFirmwareUpgradeToolHelper singleton.
            CoreInfrastructure.Singleton<GraficEyeFirmwareUpgradeToolHelper>.Instance.DisplayQSGOSUpgradeToolPopUp();
        }

        /// <summary>
        /// Determines whether the show QSG OS Upgrade popup command can execute or not.
        /// </summary>
        /// <param name="commandargs">Parameter.</param>
        /// <returns>true/false.</returns>
        private bool CanShowQSGOSUpgradePopUp(object commandargs)
        {
            return CoreInfrastructure.Singleton<GraficEyeFirmwareUpgradeToolHelper>.Instance.CanUpgradeQSGOS();
        }

        private void ShowDMXOSUpgradePopUp(object param)
        {
            if (ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView != null)
            {
                // Sets the device types the firmware dialog should cover before it opens, then
                // publishes the opening event so the dialog starts without device type selection;
                // with no root area nothing happens.
                ProjectModelView.GetInstance.DomainModelView.DeviceTypesToBeUpgraded = new List<DeviceClass>() { DeviceClass.EnclosureDigitalMobilityController };
                DialogHandle dialogHandle = PrepareDialog("FirmwareUpgradeMainViewKey");
                var eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.FirmwareUpgrade, QuantumResiUICommunicationType.OpeningFirmwareUpgradeDialog, FirmwareUpgradeScreenMode.WithoutDeviceTypeSelection);
                EventMessenger.PublishUICommunicationEvent(eventArgs);
                ShowViewAsModalDialog(dialogHandle, languageManager.GetString((I18NStringKey)upgradeProcessorFirmwareString));
            }
        }
        private void ShowDPMOSUpgradePopup(object param)
        {
            if (ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView != null)
            {
                // Same flow as the DMX popup, but with the full list of enclosure device classes
                // to upgrade.
                ProjectModelView.GetInstance.DomainModelView.DeviceTypesToBeUpgraded = new List<DeviceClass>() { DeviceClass.EnclosureQsnqcPlate,DeviceClass.EnclosureSingleFinToggle,
                DeviceClass.EnclosureTwinToggle,DeviceClass.EnclosureTriFinToggle,DeviceClass.EnclosureTwinFinToggle,DeviceClass.EnclosureTwinPlugToggle,DeviceClass.EnclosureSingleToggle,
                DeviceClass.EnclosureIShadeHub,DeviceClass.EnclosureQspTwinToggle,DeviceClass.EnclosureQspTriFinToggle,DeviceClass.EnclosureQspSingleFinToggle,DeviceClass.EnclosureQspTwinPlugToggle,
                DeviceClass.EnclosureQspSingleToggle,DeviceClass.EnclosureQspKeypad,DeviceClass.EnclosureSingleMWFV,DeviceClass.EnclosureWhite2Inch,DeviceClass.EnclosureWhite3Inch,
                DeviceClass.EnclosureWhite4Inch,DeviceClass.EnclosureClearAluminum2Inch,DeviceClass.EnclosureClearAluminum3Inch,
                DeviceClass.EnclosureClearAluminum4Inch }; 
                DialogHandle dialogHandle = PrepareDialog("FirmwareUpgradeMainViewKey");
                var eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.FirmwareUpgrade, QuantumResiUICommunicationType.OpeningFirmwareUpgradeDialog, FirmwareUpgradeScreenMode.WithoutDeviceTypeSelection);
                EventMessenger.PublishUICommunicationEvent(eventArgs);
                ShowViewAsModalDialog(dialogHandle, languageManager.GetString((I18NStringKey)upgradeProcessorFirmwareString));
            }
        }


        private void RefreshProcessorConnectionStatus()
        {
            // When any selected system does not use TCP, the UDP sender is reset once before any
            // ping starts. Parallel.ForEach only starts one ping task per selected system and
            // returns without waiting for the pings.
            if (ProcessorSystemCollection.Where(system => IsProcessorSystemSelected(system)).ToList().Where(p => !p.UseTcpConnection).Any())
            {
                QuantumResiUtilities.ResetUDPSender();
            }
            Parallel.ForEach(
                ProcessorSystemCollection.Where(system => IsProcessorSystemSelected(system)),
                processorSystem =>
                {
                    PingProcessorsOfSystemInBackground(processorSystem);
                });

        }

        private bool CanRefreshProcessorConnectionStatus()
        {
            // Starts by assuming a ping is running and clears that only when the task list is
            // empty or all tasks are done; with a null list (after dispose) it stays busy, so the
            // command stays disabled.
            PingTaskInProgress = true;
            if (processorPingWorkersTasks != null)
            {
                if (processorPingWorkersTasks.Count == 0 || processorPingWorkersTasks.All(worker => worker.IsCompleted))
                {
                    PingTaskInProgress = false;
                }
            }

            return !PingTaskInProgress;
        }

        /// <summary>
        /// Starts a background thread to ping processors in the given processor system
        /// </summary>
        /// <param name="processorSystem">processor system model view</param>
        private void PingProcessorsOfSystemInBackground(ProcessorSystemModelView processorSystem)
        {
            // Pings only in online mode. The continuation raises the processor state
            // notifications, re-queries the refresh command and drops the task from the list; the
            // finally block re-queries the command so it disables while the task runs.
            if (string.Compare(GulliverConfiguration.Instance.CommunicationMode,
                    "Online", StringComparison.OrdinalIgnoreCase) == 0)
            {
                try
                {
                    Task wrkr = Task.Run(() =>
                    {
                        PingProcessorsOnBackgroundThread(processorSystem);
                    });
                    wrkr.ContinueWith(t =>
                    {
                        this.ProcessorPingCompleted(processorSystem);
                        this.RaiseCanExecuteChanged(RefreshProcessorConnectionStatusCommand);
                        processorPingWorkersTasks?.Remove(wrkr);
                    });
                    processorPingWorkersTasks.Add(wrkr);
                }
                catch (ThreadAbortException exception)
                {
                    Log.LogError(exception);
                }
                catch (System.Net.Sockets.SocketException sex)
                {
                    Log.LogError(sex);
                }
                catch (Exception e)
                {
                    Log.LogError(e);
                    throw;
                }
                finally
                {
                    this.RaiseCanExecuteChanged(RefreshProcessorConnectionStatusCommand);
                }
            }
        }

        /// <summary>
        /// This method pings the processors on the processor system on a background thread
        /// only if the communication mode is online.
        /// </summary>
        private void PingProcessorsOnBackgroundThread(ProcessorSystemModelView processorSystem)
        {
            // Checks the mode again on the worker thread, since the mode may change between
            // scheduling and running.
            if (string.Compare(GulliverConfiguration.Instance.CommunicationMode,
                    "Online", StringComparison.OrdinalIgnoreCase) == 0)
            {
                PingProcessorsInProcessorSystem(processorSystem);
            }
        }

        /// <summary>
        /// This method just pings just the activated processors on the processor system passed as parameter
        /// </summary>
        private void PingProcessorsInProcessorSystem(ProcessorSystemModelView system)
        {
            // The query is lazy, so the activated filter runs again when the notifications are
            // raised; GetProcessorResponseState updates the processors' response state, and
            // CommunicationClientType is then re-raised for the UI.
            var processors = system.ProcessorModelViewCollection.Where(p => p.IsActivated);
            ProjectModelView.GetInstance.DomainModelView.GetProcessorResponseState(processors, true);
            processors.ForEach(p => p.OnPropertyChanged("CommunicationClientType"));
        }

        /// <summary>
        /// This method forces the model view base to send fresh property
        /// change notifications to ensure freshly bound UI
        /// </summary>
        /// <param name="processorSystem">processor system</param>
        private void ProcessorPingCompleted(ProcessorSystemModelView processorSystem)
        {
            // Only activated processors were pinged, so only their response state is re-announced
            // to bound views.
            foreach (ProcessorModelView processor in processorSystem.ProcessorModelViewCollection)
            {
                if (processor.IsActivated)
                {
                    processor.OnPropertyChanged("ProcessorResponseState");
                }
            }
        }

        /// <summary>
        /// Determines whether the given processor system is selected in this context.
        /// </summary>
        /// <param name="processorSystemModelView">processor system model view</param>
        /// <returns>true if the processor system is selected, false otherwise</returns>
        private bool IsProcessorSystemSelected(ProcessorSystemModelView processorSystemModelView)
        {
            // ContainsContext is checked first so that a system with no entry for this context
            // counts as not selected.
            return processorSystemModelView.IsSelected.ContainsContext(UIContext) && processorSystemModelView.IsSelected[UIContext];
        }

        private void LogTransferStartForOnlineMode(string uiContextName)
        {
            // Logged only in online mode, with the originating screen name and whether version
            // numbers are disabled, recorded as "Force Full".
            if (IsCommunicationModeOnline)
            {
                DaldeVoUtilities.LogAppCenterEvent("Transfer | Started", new Dictionary<string, string>()
                {
                    { "Screen Selected", uiContextName },
                    { "Force Full", DisableVersionNumbers.ToString() }
                });
            }
        }

        private void LogUserResponseOnSuppressedNotificationsWarning(string response)
        {
            DaldeVoUtilities.LogAppCenterEvent("User informed about suppressed notifications", new Dictionary<string, string>()
            {
                { "User response to suppressed notifications warnings", response }
            });
        }

        #endregion
    }
}
