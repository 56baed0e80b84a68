/*
 * Lists the identifiable loads and shades of the selected area, makes one load flash on request,
 * sets load levels, and reports each load controller's fault status. Loads and shades are cached
 * per area when the area is selected, and the filter option picks which cached list the view sees.
 * Identify, stop and level commands run on background tasks stored in sendCommandTask, and
 * AbortCurrentlyRunningOperations waits on that task before stopping any flashing load. While a
 * load flashes, a repeating timer resends the identify request. When the DiagnoseLoadController
 * flag is on, selecting an area starts a cancellable task that finds a responding processor, wraps
 * it in a LoadControllerStatusManager, reads each load's status and then listens for status and
 * reconnect events; leaving the tab or action, closing the project or changing communication mode
 * tears this down.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;

using Belridor.Gulliver.DomainObjects;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Diagnostics.Enums;
using Belridor.Gulliver.ModelViews.Utilities.LeapCommunication.RequestHandlers.SwitchLegIdentify;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Services.Core.LAPFramework;
using Belridor.Gulliver.FeatureFlagServiceProvider;

using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    [BelridorLogging]
    public class DiagnosticsIdentifyLoadsRightViewModel : ViewModelBase
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        #region Fields
        /// <summary>
        /// Area to identify data for its switch legs and emitters that pass GetValidLoadsFromArea.
        /// Each area is built once by UpdateLocalAreaCache and is only rebuilt after
        /// ClearLocalAreaCache on tab deselection. The same instances receive status codes and
        /// level resets, so every read of a cached list sees those updates.
        /// </summary>
        private readonly Dictionary<AreaModelView, List<IIdentifyLoad>> areaLoadsCache = new Dictionary<AreaModelView, List<IIdentifyLoad>>();
        /// <summary>
        /// Area to identify data for its activated shade zones; only the Shades filter reads it.
        /// </summary>
        private readonly Dictionary<AreaModelView, List<IIdentifyLoad>> areaShadesCache = new Dictionary<AreaModelView, List<IIdentifyLoad>>();
        /// <summary>
        /// Last action reported by the action selector; DiagnosticsActionChanged compares against
        /// it before overwriting, so it holds the previous action during that check.
        /// </summary>
        private DiagnosticsAction currentDiagnosticsAction;
        private bool isDiagnosticsTabSelected;
        private ListCollectionView allDiagnosticTreeFilterOptionsWithCategory;

        /// <summary>
        /// Created by StartPeriodicIdentifyTimer each time a load starts flashing; stopped, not
        /// discarded, by StopPeriodicIdentifyTimer.
        /// </summary>
        private System.Timers.Timer resendStartIdentifyCommandTimer;
        /// <summary>
        /// 45 * 1000 = 45000 milliseconds, so the identify request is resent every 45 seconds.
        /// </summary>
        private const uint ResendStartIdentifyCommandTimerInterval = 45 * 1000;

        private IdentifyLoadsDiagnosticFilterOption selectedIdentifyLoadsFilterOption;

        /// <summary>
        /// The one load whose identify is active, or null when nothing flashes; written only
        /// through SetCurrentFlashingLoad.
        /// </summary>
        private IIdentifyLoad currentFlashingLoad;
        private bool isCommandInProgress;
        /// <summary>
        /// The last background command (or its continuation), kept so
        /// AbortCurrentlyRunningOperations can wait for it.
        /// </summary>
        private Task sendCommandTask;
        private string identifyProgressText;
        /// <summary>
        /// Guards only the create-or-replace logic in SetLoadControllerStatusManager, which runs on
        /// background tasks.
        /// </summary>
        protected readonly object loadControllerStatusManagerLockObject = new object();
        private LoadControllerStatusManager loadControllerStatusManager;
        /// <summary>
        /// Replaced on each SubscribeLoadControllerStatus call; its token is passed to Task.Run and
        /// checked before each load in SendLoadControllerStatusCommand.
        /// </summary>
        private CancellationTokenSource subscribeLoadControllercancelTokenSource;
        /// <summary>
        /// Replaced on each UnsubscribeAreaLoadControllerStatus call; checked before each
        /// unsubscribe and cancelled on processor reconnect.
        /// </summary>
        private CancellationTokenSource unsubscribeLoadControllerCancelTokenSource;
        private bool isDisposed;
        /// <summary>
        /// Static backing list shared by all instances; null until first read and again after
        /// ResetLoadTypesSupportingActionColumn.
        /// </summary>
        private static IEnumerable<string> loadTypesSupportingActionColumn;
        #endregion

        #region Properties

        /// <summary>
        /// Builds the three load type names on first read and returns the same list afterwards,
        /// until a reset sets the field back to null and the next read rebuilds it.
        /// </summary>
        public static IEnumerable<string> LoadTypesSupportingActionColumn => loadTypesSupportingActionColumn ?? (loadTypesSupportingActionColumn = new List<string>
        {
            "Dimmed",
            "ReceptacleSwitch",
            "Switched"
        });

        /// <summary>
        /// Evaluated on every access, so each check sees the current flag value rather than one
        /// captured at construction.
        /// </summary>
        public bool DiagnoseLoadController => FeatureFlagType.DiagnoseLoadController.IsFeatureFlagEnabled();
        /// <summary>
        /// Set from background tasks and continuations; the change notice is raised only when the
        /// value actually flips.
        /// </summary>
        public bool IsCommandInProgress
        {
            get => isCommandInProgress;
            set
            {
                if (isCommandInProgress != value)
                {
                    isCommandInProgress = value;
                    RaisePropertyChangedEvent(nameof(IsCommandInProgress));
                }
            }
        }

        /// <summary>
        /// Holds the wait message only while AbortCurrentlyRunningOperations runs and is cleared to
        /// an empty string afterwards.
        /// </summary>
        public string IdentifyProgressText
        {
            get => identifyProgressText;
            set
            {
                if (identifyProgressText != value)
                {
                    identifyProgressText = value;
                    RaisePropertyChangedEvent(nameof(IdentifyProgressText));
                }
            }
        }

        /// <summary>
        /// Returns a new empty list when no area is selected; otherwise the filtered list, which
        /// for All and Shades is the cached list itself rather than a copy. Reading it requires
        /// that UpdateLocalAreaCache has already added the selected area to both caches.
        /// </summary>
        public List<IIdentifyLoad> IdentifiableLoads
        {
            get
            {
                List<IIdentifyLoad> returnList = new List<IIdentifyLoad>();
                if (SelectedArea != null)
                {
                    returnList = GetFilteredIdentifiables();
                }
                return returnList;
            }
        }

        private AreaModelView selectedArea;
        public AreaModelView SelectedArea
        {
            get
            {
                return selectedArea;
            }
            // The order matters: the cache for the new area is built before the subscribe task
            // needs it, and the previous area is kept so its loads can be unsubscribed and have
            // their levels cleared. Setting null skips the cache update and the new subscription.
            set
            {
                if (value != selectedArea)
                {
                    AreaModelView previousSelectedArea = selectedArea;
                    selectedArea = value;
                    UpdateLocalAreaCache();
                    if (DiagnoseLoadController)
                    {
                        // selectedArea already holds the new area here, so
                        // ResetLoadControllerStatusTask marks the new area's loads as Processing
                        // while it cancels the running subscribe task; the unsubscribe uses the
                        // previous area's loads.
                        CancelAreaTaskAndUnsubscribeAreaLoads(previousSelectedArea);
                        UnsubscribeProcessorReconnectAndReadResponse();
                        SubscribeLoadControllerStatus();
                    }
                    ResetSelectedLevel(previousSelectedArea);
                }
            }
        }

        public IdentifyLoadsDiagnosticFilterOption SelectedIdentifyLoadsFilterOption
        {
            get
            {
                return selectedIdentifyLoadsFilterOption;
            }
            set
            {
                // Changing the filter first waits for any running command and stops a flashing
                // load, then tells the view to reread the load list before the option itself.
                if (selectedIdentifyLoadsFilterOption != value)
                {
                    selectedIdentifyLoadsFilterOption = value;
                    AbortCurrentlyRunningOperations();
                    RaisePropertyChangedEvent("IdentifiableLoads");
                    RaisePropertyChangedEvent("SelectedIdentifyLoadsFilterOption");
                }
            }

        }

        /// <summary>
        /// Built once and then reused. Each enum value, in Enum.GetValues order, maps to a header
        /// string: Shades gets one header and every other option gets another. Grouping on "Value",
        /// the header of each key/value pair, shows the options under those two headings.
        /// </summary>
        public ListCollectionView AllDiagnosticTreeFilterOptionsWithCategory
        {

            get
            {
                if (allDiagnosticTreeFilterOptionsWithCategory == null)
                {
                    Dictionary<IdentifyLoadsDiagnosticFilterOption, string> tempIdentifyLoadsDiagnosticFilterOptionList
                                                                            = new Dictionary<IdentifyLoadsDiagnosticFilterOption, string>();

                    foreach (IdentifyLoadsDiagnosticFilterOption diagnosticFilterOption in Enum.GetValues(typeof(IdentifyLoadsDiagnosticFilterOption)))
                    {
                        if (diagnosticFilterOption == IdentifyLoadsDiagnosticFilterOption.Shades)
                        {
                            tempIdentifyLoadsDiagnosticFilterOptionList.Add(IdentifyLoadsDiagnosticFilterOption.Shades,
                                                                            BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DIAGNOSTICS_IDENTIFY_LOADS_COMMON_HEADER_TEXT));
                        }
                        else
                        {
                            tempIdentifyLoadsDiagnosticFilterOptionList.Add(diagnosticFilterOption,
                                                                            BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DIAGNOSTICS_IDENTIFY_LOADS_INTERFACE_HEADER_TEXT));
                        }
                    }

                    allDiagnosticTreeFilterOptionsWithCategory = new ObservableListCollectionView(tempIdentifyLoadsDiagnosticFilterOptionList.ToList(), "DiagnosticsIdentifyLoadsRightView");

                    allDiagnosticTreeFilterOptionsWithCategory.GroupDescriptions.Add(new PropertyGroupDescription("Value"));
                }
                return allDiagnosticTreeFilterOptionsWithCategory;
            }
        }
        /// <summary>
        /// Clears the static load type list so the next read of LoadTypesSupportingActionColumn
        /// builds a new one; called from OnDispose.
        /// </summary>
        public static void ResetLoadTypesSupportingActionColumn()
        {
            loadTypesSupportingActionColumn = null;
        }
        #endregion


        #region Commands
        public ICommand StartIdentifyCommand { get; private set; }
        public ICommand StopIdentifyCommand { get; private set; }
        public ICommand OpenResolutionLinkCommand { get; private set; }
        public ICommand ActionLevelCommand { get; private set; }
        /// <summary>
        /// Expects a sequence whose first item is the load and whose second is the selection change
        /// holding the chosen ParameterValueDisplayObject as its first added item; any other shape
        /// is ignored without a message.
        /// </summary>
        private void ActionLevelChanged(object parameter)
        {
            if (parameter is IEnumerable<object> args && args.Count() >= 2)
            {
                if (args.ElementAt(0) is IIdentifyLoad load)
                {
                    if (args.ElementAt(1) is SelectionChangedEventArgs selectionParameter && selectionParameter.AddedItems != null && selectionParameter.AddedItems.Count > 0)
                    {
                        if (selectionParameter.AddedItems[0] is ParameterValueDisplayObject displayObject)
                        {
                            // Stored so AbortCurrentlyRunningOperations can wait for the level
                            // change. A failure while stopping the flashing load is logged and
                            // swallowed so the level is still applied, and the finally always
                            // clears IsCommandInProgress.
                            this.sendCommandTask = Task.Run(() =>
                            {
                                try
                                {
                                    this.IsCommandInProgress = true;

                                    //Stop any currently flashing loads
                                    try
                                    {
                                        StopFlashingLoad();
                                    }
                                    catch (Exception ex)
                                    {
                                        Log.LogError(ex, "SendSwitchLegsToLevel| Error while stopping the flashing load:{LoadId}", currentFlashingLoad?.Load?.Id);
                                    }
                                    // Records a usage event tagged as a level change before the
                                    // level is sent.
                                    DaldeVoUtilities.LogAppCenterEvent(BelridorDesignerAnalyticsConstants.Event_Diagnostics_VerifyLoads, new Dictionary<string, string> { { "Operation Performed", "Load Level Changed" } });
                                    load.UpdateLevel(displayObject);
                                }
                                finally
                                {
                                    this.IsCommandInProgress = false;
                                }
                            });
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Base commands are configured first, then each command is bound to its handler here.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            this.StartIdentifyCommand = new DelegateCommand<IIdentifyLoad>(this.StartIdentifyNodeCommandHandler);
            this.StopIdentifyCommand = new DelegateCommand<object>(this.StopIdentifyNodeCommandHandler);
            this.OpenResolutionLinkCommand = new DelegateCommand<object>(this.OnOpenResolutionLinkCommand);
            this.ActionLevelCommand = new DelegateCommand<object>(this.ActionLevelChanged);
        }

        /// <summary>
        /// Opens the troubleshooting guide only when a link is returned; a null link does nothing.
        /// </summary>
        protected override void OpenTroubleshootingLink(object parameter)
        {
            string helpLink = QSInterfaceTroubleshootingLink;
            if (helpLink != null)
            {
                QuantumResiUtilities.StartProcessWithURL(helpLink, null);
            }
        }

        /// <summary>
        /// Recomputed from QuantumResiUtilities on every read.
        /// </summary>
        public string QSInterfaceTroubleshootingLink
        {
            get
            {
                return QuantumResiUtilities.QSInterfaceTroubleShootingGuideLink();
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Handlers are detached before disposal so the old manager cannot call back into this view
        /// model, and the field is nulled so the next SendLoadControllerStatusCommand creates a
        /// fresh manager. Both cancellation sources are cancelled and disposed even when no manager
        /// exists, but the fields keep their references.
        /// </summary>
        private void DisposeLoadController()
        {
            if (loadControllerStatusManager is not null)
            {
                Log.LogInformation("Disposing LoadControllerStatusManager of processor:{ProcessorIPAddress}", loadControllerStatusManager.GetProcessor().IPAddress);
                loadControllerStatusManager.ProcessorReconnectEventReceieved -= LoadControllerStatusManager_ProcessorReconnect;
                loadControllerStatusManager.LoadControllerStatusReceieved -= LoadControllerStatusManager_ReadResponseRecieved;
                loadControllerStatusManager.Dispose();
                loadControllerStatusManager = null;
            }
            DisposeCancellationTokenSource(subscribeLoadControllercancelTokenSource);
            DisposeCancellationTokenSource(unsubscribeLoadControllerCancelTokenSource);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// isDisposed makes the teardown run once even if OnDispose is called again; the base
        /// OnDispose runs every time.
        /// </summary>
        protected override void OnDispose()
        {
            if (!isDisposed)
            {
                ResetLoadTypesSupportingActionColumn();
                DisposeLoadController();
                isDisposed = true;
            }
            base.OnDispose();
        }
        /// <summary>
        /// Project close and application close share one handler. Object selection covers both the
        /// Diagnostics main tab and areas from the left view, deselection is filtered to the
        /// Diagnostics main tab, and a communication mode change is handled like a project close.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectClosed,
                                                                UICommunicationType.CloseProject,
                                                                args => args.UIContext == UIContext.Application,
                                                                false);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectClosed,
                                                                UICommunicationType.ApplicationClosed,
                                                                args => args.UIContext == UIContext.Application,
                                                                false);

            SubscribeToEvent<ActionSelectorChangedEvent<DiagnosticsAction>, UIEventArgs<DiagnosticsAction>>(DiagnosticsActionChanged, null, false);
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected, null, false);
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnDiagnosticsTabDeSelected, args => args.UIContext == UIContext.Application && args.Data is ApplicationMainTab && (ApplicationMainTab)args.Data == ApplicationMainTab.Diagnostics, false);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCommunicationModeChange,
                                                (UICommunicationType)QuantumResiUICommunicationType.CommunicationModePropertyChanged,
                                                args => args.UIContext == UIContext.Application,
                                                false);
        }

        /// <summary>
        /// Refreshes only when the current action is DiagnoseIndividualLoads. After a tab
        /// deselection selectedArea is null, so the cache update does nothing until an area is
        /// picked again.
        /// </summary>
        private void OnDiagnosticsTabSelected(UIEventArgs args)
        {
            isDiagnosticsTabSelected = true;
            if (currentDiagnosticsAction == DiagnosticsAction.DiagnoseIndividualLoads)
            {
                UpdateLocalAreaCache();
                RaisePropertyChangedEvent("SelectedArea");
                RaisePropertyChangedEvent("IdentifiableLoads");
            }
        }

        /// <summary>
        /// Waits for running commands, stops flashing, then disposes the status manager and its
        /// cancellation sources.
        /// </summary>
        private void OnProjectClosed(UIEventArgs args)
        {
            AbortCurrentCommandAndDisposeLoadController();
        }

        /// <summary>
        /// Leaving DiagnoseIndividualLoads while the tab is open waits for commands, unsubscribes
        /// the area's loads and disposes the manager. Entering it rebuilds the cache and, with the
        /// flag on and an area selected, restarts the status reads. Selecting any other action
        /// while another non-individual action was current does nothing.
        /// </summary>
        private void DiagnosticsActionChanged(UIEventArgs<DiagnosticsAction> eventArgs)
        {
            if (eventArgs.Data != DiagnosticsAction.DiagnoseIndividualLoads)
            {
                if (isDiagnosticsTabSelected && currentDiagnosticsAction == DiagnosticsAction.DiagnoseIndividualLoads)
                {
                    AbortCurrentlyRunningOperations();
                    if (DiagnoseLoadController)
                    {
                        CancelAreaTaskAndUnsubscribeAreaLoads(SelectedArea);
                        UnsubscribeProcessorReconnectAndReadResponse();
                    }
                    DisposeLoadController();
                }
            }
            else
            {
                UpdateLocalAreaCache();
                if (DiagnoseLoadController && (SelectedArea != null))
                {
                    SubscribeLoadControllerStatus();
                }
                RaisePropertyChangedEvent("SelectedArea");
                RaisePropertyChangedEvent("IdentifiableLoads");
            }

            // Saved last so the branches above compare against the previous action.
            currentDiagnosticsAction = eventArgs.Data;
        }

        private void OnCommunicationModeChange(UIEventArgs args)
        {
            AbortCurrentCommandAndDisposeLoadController();
        }

        /// <summary>
        /// Shared teardown for project close and communication mode change; commands are settled
        /// before the manager goes away.
        /// </summary>
        private void AbortCurrentCommandAndDisposeLoadController()
        {
            AbortCurrentlyRunningOperations();
            DisposeLoadController();
        }

        /// <summary>
        /// Status events are detached before the area's loads are unsubscribed, and the manager is
        /// disposed only after both are requested.
        /// </summary>
        private void OnDiagnosticsTabDeSelected(UIEventArgs args)
        {
            isDiagnosticsTabSelected = false;
            AbortCurrentlyRunningOperations();
            if (DiagnoseLoadController)
            {
                UnsubscribeProcessorReconnectAndReadResponse();
                CancelAreaTaskAndUnsubscribeAreaLoads(SelectedArea);
            }
            DisposeLoadController();
            // Emptying both caches means the next visit rebuilds the load lists from the area's
            // current contents.
            ClearLocalAreaCache();
            // Reset the selectedArea so that when user clicks on the same area inside Diagnostics (after moving between tabs)
            // the same area should be handled fresh
            selectedArea = null;
        }

        /// <summary>
        /// Routes selection events: the Diagnostics main tab in the application context means the
        /// tab opened, and an area from the left view means the area changed; other selections are
        /// ignored.
        /// </summary>
        private void OnObjectSelected(UIEventArgs args)
        {
            if ((args.UIContext == UIContext.Application) && (args.Data is ApplicationMainTab) && (ApplicationMainTab)args.Data == ApplicationMainTab.Diagnostics)
            {
                OnDiagnosticsTabSelected(args);
            }
            else if (args.UIContext == QuantumResiUIContext.DiagnosticsIdentifyLoadsLeftView && args.Data is AreaModelView)
            {
                SelectedAreaChanged(args);
            }
        }

        /// <summary>
        /// The setter does nothing when the same area is chosen again, but running commands are
        /// still settled and both properties are raised. The abort runs after the setter, so the
        /// new status subscription has already started.
        /// </summary>
        private void SelectedAreaChanged(UIEventArgs args)
        {
            SelectedArea = args.Data as AreaModelView;

            AbortCurrentlyRunningOperations();
            OnPropertyChanged("IdentifiableLoads");
            RaisePropertyChangedEvent("SelectedArea");
        }

        /// <summary>
        /// Clears the chosen level on every cached load of the given area; areas never cached are
        /// skipped.
        /// </summary>
        private void ResetSelectedLevel(AreaModelView area)
        {
            if (area != null && areaLoadsCache.ContainsKey(area))
            {
                foreach (IIdentifyLoad load in this.areaLoadsCache[area])
                {
                    load.SelectedLevel = null;
                }
            }
        }

        /// <summary>
        /// Cancels the running subscribe task, then starts a background unsubscribe for the area's
        /// cached loads if the area was cached.
        /// </summary>
        private void CancelAreaTaskAndUnsubscribeAreaLoads(AreaModelView area)
        {
            ResetLoadControllerStatusTask();
            if (area != null && areaLoadsCache.ContainsKey(area))
            {
                UnsubscribeAreaLoadControllerStatus(areaLoadsCache[area]);
            }
        }

        /// <summary>
        /// Acts only when a subscribe task exists, has not been cancelled yet and an area is
        /// selected; that area must already be in areaLoadsCache. Loads are shown as Processing
        /// before cancelling, and the subscribe loop stops at its next token check.
        /// </summary>
        private void ResetLoadControllerStatusTask()
        {
            if (subscribeLoadControllercancelTokenSource != null && !subscribeLoadControllercancelTokenSource.IsCancellationRequested && SelectedArea != null)
            {
                foreach (IIdentifyLoad load in areaLoadsCache[SelectedArea])
                {
                    load.SwitchLegControllerStatusCode = SwitchLegControllerStatusCode.Processing;
                }
                subscribeLoadControllercancelTokenSource.Cancel();
            }
        }

        /// <summary>
        /// A new source replaces the previous one on every call. Because the token is passed to
        /// Task.Run, a cancellation before the task starts means the task never runs; exceptions
        /// during unsubscribing are logged and swallowed.
        /// </summary>
        private void UnsubscribeAreaLoadControllerStatus(IEnumerable<IIdentifyLoad> loads)
        {
            unsubscribeLoadControllerCancelTokenSource = new CancellationTokenSource();
            Task.Run(() =>
            {
                try
                {
                    UnsubscribeLoadsControllerStatus(loads);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                }
            }, unsubscribeLoadControllerCancelTokenSource.Token);
        }

        /// <summary>
        /// Does nothing when no manager exists; otherwise unsubscribes each load's controllable
        /// object id and stops early once the current unsubscribe token is cancelled.
        /// </summary>
        private void UnsubscribeLoadsControllerStatus(IEnumerable<IIdentifyLoad> loads)
        {
            if (loadControllerStatusManager is not null)
            {
                foreach (IIdentifyLoad load in loads)
                {
                    if (unsubscribeLoadControllerCancelTokenSource.Token.IsCancellationRequested)
                    {
                        return;
                    }
                    loadControllerStatusManager.UnsubscribeLoadControllerStatus(load.ControllableObjectId);
                }
            }
        }

        /// <summary>
        /// Needs a selected area. The task reads SelectedArea when it runs, so it uses whichever
        /// area is selected at that moment; any exception from the status reads is logged and ends
        /// the task.
        /// </summary>
        private void SubscribeLoadControllerStatus()
        {
            if (SelectedArea != null)
            {
                subscribeLoadControllercancelTokenSource = new CancellationTokenSource();

                Task.Run(() =>
                {
                    try
                    {
                        SendLoadControllerStatusCommand(areaLoadsCache[SelectedArea]);
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex);
                    }
                    return;
                }, subscribeLoadControllercancelTokenSource.Token);
            }
        }

        /// <summary>
        /// With no manager, one is created for a responding processor, or the field stays null if
        /// none responds. With a manager, its processor's response state is refreshed; a processor
        /// that is no longer locally connected is replaced only when another responding processor
        /// is found, otherwise the old manager is kept. Replacing goes through
        /// DisposeLoadController, which also cancels and disposes both cancellation sources.
        /// </summary>
        private void SetLoadControllerStatusManager()
        {
            lock (loadControllerStatusManagerLockObject)
            {
                if (loadControllerStatusManager == null)
                {
                    ProcessorModelView firstConnectedProcessor = GetFirstConnectedProcessor();
                    if (firstConnectedProcessor != null)
                    {
                        loadControllerStatusManager = new LoadControllerStatusManager(firstConnectedProcessor);
                    }
                }
                else
                {
                    // RefreshProcessorResponseState
                    loadControllerStatusManager.GetProcessor().RefreshProcessorResponseState(null);
                    // If the previous processor is not connected locally
                    if (!loadControllerStatusManager.GetProcessor().IsConnectedLocally)
                    {
                        // We will also check if we find a new processor
                        ProcessorModelView firstConnectedProcessor = GetFirstConnectedProcessor();
                        // if we do
                        if (firstConnectedProcessor != null)
                        {
                            // then will will dispose the load controller status manager for previous processor
                            DisposeLoadController();
                            // and create a new load controller status manager for the responding processor
                            loadControllerStatusManager = new LoadControllerStatusManager(firstConnectedProcessor);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// The order is manager, then event handlers, then device refresh, then per-load reads, so
        /// every read checks an up-to-date device state. GetLoadControllerErrorStatus casts each
        /// load's Load to SwitchLegModelView, so the list is expected to hold switch-leg loads.
        /// Without a processor, every load is marked ProcessorNotConnected and nothing is read.
        /// </summary>
        internal void SendLoadControllerStatusCommand(List<IIdentifyLoad> loads)
        {
            if (DiagnoseLoadController)
            {
                // Initialize the load controller status manager if it is not already done
                SetLoadControllerStatusManager();
                // Check if we were able to find a connected processor
                if (loadControllerStatusManager?.GetProcessor() != null)
                {
                    // If yes, then only subscribe to the processor reconnect and read response
                    SubscribeProcessorReconnectAndReadResponse();
                    // Also update the device status on the loads
                    UpdateDeviceStatusOnLoads(loads);
                    // and then subscribe to the load controller status
                    foreach (IIdentifyLoad load in loads)
                    {
                        // The source can be null when this is reached without
                        // SubscribeLoadControllerStatus, in which case every load is read without
                        // a cancellation check.
                        if (subscribeLoadControllercancelTokenSource != null)
                        {
                            if (subscribeLoadControllercancelTokenSource.Token.IsCancellationRequested)
                            {
                                return;
                            }
                        }

                        GetLoadControllerErrorStatus(load);
                    }
                }
                else
                {
                    // If we were not able to find a connected processor then set the status to ProcessorNotConnected
                    foreach (IIdentifyLoad load in loads)
                    {
                        load.SwitchLegControllerStatusCode = SwitchLegControllerStatusCode.ProcessorNotConnected;
                    }
                }
            }
        }

        /// <summary>
        /// Takes activated processors from all processor systems, refreshes their response state in
        /// one call, then scans them in parallel for one with a communication client. Break stops
        /// scheduling new iterations, but with a parallel scan the processor returned when several
        /// respond is not fixed by list order. Returns null when none responds.
        /// </summary>
        private ProcessorModelView GetFirstConnectedProcessor()
        {
            ProcessorModelView respondingProcessor = null;
            List<ProcessorModelView> allProcessors = ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection.SelectMany(system => system.ProcessorModelViewCollection, (system, processor) => new { system, processor })
                                .Where(a => a.processor.IsActivated).Select(a => a.processor).ToList();
            ProjectModelView.GetInstance.DomainModelView.GetProcessorResponseState(allProcessors, true);
            Parallel.ForEach(allProcessors, (proc, state) =>
            {
                if (proc.GetCommunicationClient() != null)
                {
                    respondingProcessor = proc;
                    // break the foreach loop if we find a connected processor
                    state.Break();
                }
            });
            return respondingProcessor;
        }

        /// <summary>
        /// Parallel.ForEach returns only after every distinct device has been refreshed, so the
        /// status reads that follow see refreshed states. Devices that are neither enclosures nor
        /// control stations are skipped.
        /// </summary>
        private void UpdateDeviceStatusOnLoads(List<IIdentifyLoad> loads)
        {
            // OfType keeps only loads backed by a SwitchLegModelView, so emitter and shade data
            // are dropped here.
            IEnumerable<SwitchLegModelView> switchLegList = loads.Select(x => x.Load).OfType<SwitchLegModelView>();
            // Since multiple loads can be controlled by the same device, we will take distinct of the devices to avoid refreshing the device multiple times
            Parallel.ForEach(switchLegList.Select(x => x.SwitchLegControllerAssignedTo.DeviceModelView).Distinct(), device =>
            {
                // depending on the device type, we will refresh the device state
                if (device is EnclosureDeviceModelView enclosureDeviceModelView)
                {
                    enclosureDeviceModelView.RefreshDeviceState();
                }
                else if (device is ControlStationDeviceModelView controlStationDeviceModelView)
                {
                    controlStationDeviceModelView.RefreshDeviceState();
                }
            });
        }

        /// <summary>
        /// A device that does not respond (NotResponding) gives DeviceDisconnected without asking the processor. An
        /// ExceptionResponse gives Unknown, and a body with an error status is mapped by name, so
        /// its ErrorCode member names must exist in SwitchLegControllerStatusCode or Enum.Parse
        /// throws. A null response, or a body without an error status, leaves the load's current
        /// code unchanged, for example still Processing.
        /// </summary>
        private void GetLoadControllerErrorStatus(IIdentifyLoad identifyLoad)
        {
            if (((SwitchLegModelView)identifyLoad.Load).SwitchLegControllerAssignedTo.DeviceModelView.DeviceResponseState == DeviceResponseStateEnum.NotResponding)
            {
                identifyLoad.SwitchLegControllerStatusCode = SwitchLegControllerStatusCode.DeviceDisconnected;
                return;
            }
            SubscribeLoadControllerStatusCommandResponse response = loadControllerStatusManager.ReadLoadControllerStatus(identifyLoad.ControllableObjectId);
            if (response != null)
            {
                if (response.CommuniqueType == "ExceptionResponse")
                {
                    identifyLoad.SwitchLegControllerStatusCode = SwitchLegControllerStatusCode.Unknown;
                }
                else if (response.Body != null && response.Body.LoadControllerStatus.ErrorStatus != null)
                {
                    identifyLoad.SwitchLegControllerStatusCode = (SwitchLegControllerStatusCode)Enum.Parse(typeof(SwitchLegControllerStatusCode), response.Body.LoadControllerStatus.ErrorStatus.ErrorCode.ToString());
                }
            }
        }

        /// <summary>
        /// Cancels only a source that exists and is not already cancelled.
        /// </summary>
        private void CancelUnsubscribeLoadControllerStatusTask()
        {
            if (unsubscribeLoadControllerCancelTokenSource != null && !unsubscribeLoadControllerCancelTokenSource.IsCancellationRequested)
            {
                unsubscribeLoadControllerCancelTokenSource.Cancel();
            }
        }

        /// <summary>
        /// Detaches both manager handlers; with no manager there is nothing to detach.
        /// </summary>
        private void UnsubscribeProcessorReconnectAndReadResponse()
        {
            if (loadControllerStatusManager is not null)
            {
                loadControllerStatusManager.LoadControllerStatusReceieved -= LoadControllerStatusManager_ReadResponseRecieved;
                loadControllerStatusManager.ProcessorReconnectEventReceieved -= LoadControllerStatusManager_ProcessorReconnect;
            }
        }

        /// <summary>
        /// Removing before adding keeps exactly one registration of each handler even when this is
        /// called on every status pass, because removing an unregistered delegate has no effect.
        /// </summary>
        private void SubscribeProcessorReconnectAndReadResponse()
        {
            if (loadControllerStatusManager is not null)
            {
                loadControllerStatusManager.LoadControllerStatusReceieved -= LoadControllerStatusManager_ReadResponseRecieved;
                loadControllerStatusManager.ProcessorReconnectEventReceieved -= LoadControllerStatusManager_ProcessorReconnect;

                loadControllerStatusManager.LoadControllerStatusReceieved += LoadControllerStatusManager_ReadResponseRecieved;
                loadControllerStatusManager.ProcessorReconnectEventReceieved += LoadControllerStatusManager_ProcessorReconnect;
            }
        }

        /// <summary>
        /// Detaches from the old manager first so no further events arrive from it, cancels any
        /// unsubscribe work and the running read (marking loads Processing), then disposes the
        /// manager. SubscribeLoadControllerStatus then starts a new read that creates a fresh
        /// manager through SetLoadControllerStatusManager. The request argument is not used.
        /// </summary>
        private void LoadControllerStatusManager_ProcessorReconnect(LeapCommandRequest request)
        {
            if (loadControllerStatusManager is not null)
            {
                loadControllerStatusManager.ProcessorReconnectEventReceieved -= LoadControllerStatusManager_ProcessorReconnect;
                loadControllerStatusManager.LoadControllerStatusReceieved -= LoadControllerStatusManager_ReadResponseRecieved;
            }
            CancelUnsubscribeLoadControllerStatusTask();
            ResetLoadControllerStatusTask();
            // No need to Unsubscribe because we initialize a new instance of Load Controller monitor
            if (loadControllerStatusManager is not null)
            {
                loadControllerStatusManager.Dispose();
                loadControllerStatusManager = null;
            }
            SubscribeLoadControllerStatus();
        }

        /// <summary>
        /// Matches the pushed status by LoadControllerId against the selected area's cached loads
        /// and updates the first match; statuses for loads outside that area are ignored. The code
        /// is mapped by enum member name, as in GetLoadControllerErrorStatus.
        /// </summary>
        private void LoadControllerStatusManager_ReadResponseRecieved(LoadControllerStatus response)
        {
            if (response != null && SelectedArea != null)
            {
                IIdentifyLoad identifyLoad = areaLoadsCache[SelectedArea].FirstOrDefault(x => x.ControllableObjectId == response.LoadControllerId);
                if (identifyLoad != null)
                {
                    identifyLoad.SwitchLegControllerStatusCode = (SwitchLegControllerStatusCode)Enum.Parse(typeof(SwitchLegControllerStatusCode), response.ErrorCode.ToString());
                }
            }
        }

        /// <summary>
        /// Cancels before disposing so any task still watching the token stops; null is ignored,
        /// and the caller's field keeps pointing at the disposed source.
        /// </summary>
        private void DisposeCancellationTokenSource(CancellationTokenSource cancellationTokenSource)
        {
            if (cancellationTokenSource != null)
            {
                if (!cancellationTokenSource.IsCancellationRequested)
                {
                    cancellationTokenSource.Cancel();
                }
                cancellationTokenSource.Dispose();
            }
        }

        /// <summary>
        /// IsCommandInProgress is set on the calling thread before the work is queued. The
        /// background part stops any flashing load, logs a usage event and sends the identify
        /// request. The continuation runs whether or not that part failed: a load left Flashing
        /// starts the resend timer and becomes current, anything else shows the error and clears
        /// the current load. The catch only sees failures raised while scheduling.
        /// </summary>
        private void StartIdentifyNodeCommandHandler(IIdentifyLoad node)
        {
            try
            {
                this.IsCommandInProgress = true;
                this.sendCommandTask = System.Threading.Tasks.Task.Run(() =>
                {
                    //Stop any currently flashing loads
                    StopFlashingLoad();

                    DaldeVoUtilities.LogAppCenterEvent(BelridorDesignerAnalyticsConstants.Event_Diagnostics_VerifyLoads, new Dictionary<string, string> { { "Operation Performed", "Identify Load" } });

                    node.StartIdentify();
                }).ContinueWith((result) =>
                {
                    if (node.IdentifyState is LoadIdentificationState.Flashing)
                    {
                        StartPeriodicIdentifyTimer();
                        SetCurrentFlashingLoad(node);
                    }
                    else
                    {
                        ShowCommunicationErrorMessage();
                        SetCurrentFlashingLoad(null);
                    }

                    this.IsCommandInProgress = false;
                });

            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                this.IsCommandInProgress = false;
            }
        }

        /// <summary>
        /// AutoReset makes Elapsed fire every 45 seconds until stopped; each call creates a new
        /// timer and attaches the handler to it.
        /// </summary>
        private void StartPeriodicIdentifyTimer()
        {
            this.resendStartIdentifyCommandTimer = new System.Timers.Timer(ResendStartIdentifyCommandTimerInterval);
            this.resendStartIdentifyCommandTimer.AutoReset = true;
            this.resendStartIdentifyCommandTimer.Elapsed += ResendStartIdentifyCommandTimer_Elapsed;
            this.resendStartIdentifyCommandTimer.Start();
        }

        /// <summary>
        /// Runs on a timer thread. The identify request is resent, and when the load no longer
        /// reports Flashing the timer stops, the error is shown and no load is left current.
        /// </summary>
        private void ResendStartIdentifyCommandTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.currentFlashingLoad.StartIdentify();
            if (this.currentFlashingLoad.IdentifyState != LoadIdentificationState.Flashing)
            {
                StopPeriodicIdentifyTimer();
                ShowCommunicationErrorMessage();
                SetCurrentFlashingLoad(null);
            }
        }

        /// <summary>
        /// Stops the timer only when it exists and is running; the timer object itself is kept.
        /// </summary>
        private void StopPeriodicIdentifyTimer()
        {
            if ((this.resendStartIdentifyCommandTimer != null) && (this.resendStartIdentifyCommandTimer.Enabled))
            {
                this.resendStartIdentifyCommandTimer.Stop();
            }
        }

        /// <summary>
        /// Callers run on background or timer threads, so the dialog is posted to the UI
        /// dispatcher; BeginInvoke returns without waiting for the dialog.
        /// </summary>
        private void ShowCommunicationErrorMessage()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ERROR_IDENTIFY_NODE_NOT_RESPONSIVE));
            }));
        }
        /// <summary>
        /// Opens a fixed document link through the shell; a launch failure is logged and otherwise
        /// ignored.
        /// </summary>
        private void OnOpenResolutionLinkCommand(object obj)
        {
            // Launch the link
            try
            {
                // Use ProcessStartInfo class
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = "https://docs.example/a/documents/048803.pdf",
                    UseShellExecute = true // UseShellExecute must be true to open the URL with the default browser.
                };

                // Start the process
                Process.Start(startInfo);
            }

            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }
        /// <summary>
        /// Same pattern as starting: the stop is queued on a background task and the continuation
        /// clears IsCommandInProgress whether or not the stop succeeded.
        /// </summary>
        private void StopIdentifyNodeCommandHandler(object obj)
        {
            try
            {
                this.IsCommandInProgress = true;
                sendCommandTask = Task.Run(() =>
                {
                    StopFlashingLoad();
                }).ContinueWith((result) =>
                {
                    this.IsCommandInProgress = false;
                });

            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                this.IsCommandInProgress = false;
            }
        }

        /// <summary>
        /// Skipped entirely in test mode. While the wait message shows, the last command task is
        /// waited on with WaitWithPumping if one is in progress, then a stop is queued for any
        /// flashing load. That stop is not waited for, so this returns while it may still be
        /// running, and the finally always clears the message.
        /// </summary>
        private void AbortCurrentlyRunningOperations()
        {
            if (!UtilityFunctions.IsInTestMode)
            {
                try
                {
                    this.IdentifyProgressText = languageManager.GetString(I18NStringKey.DIAGNOSTICS_WAIT_MESSAGE);

                    if (this.IsCommandInProgress)
                    {
                        this.sendCommandTask?.WaitWithPumping();
                    }

                    if (this.currentFlashingLoad != null)
                    {
                        StopIdentifyNodeCommandHandler(null);
                    }
                }
                finally
                {
                    this.IdentifyProgressText = string.Empty;
                }
            }
        }

        /// <summary>
        /// Does nothing when no load flashes. The timer is stopped before the stop request so no
        /// further resend is scheduled for this load.
        /// </summary>
        private void StopFlashingLoad()
        {
            if (this.currentFlashingLoad != null)
            {
                StopPeriodicIdentifyTimer();
                this.currentFlashingLoad.StopIdentify();
                SetCurrentFlashingLoad(null);
            }
        }
        #endregion

        #region Internal/private methods

        /// <summary>
        /// Every case except Shades reads areaLoadsCache for SelectedArea, so the area must already
        /// be cached. All and Shades return the cached lists themselves, while the other options
        /// return new lists. Example: an area with Dimmed, Remote_Power_Supply and ReceptacleSwitch
        /// loads gives three for All, one for Integration and one for Receptacles. An enum value
        /// with no case yields an empty list.
        /// </summary>
        private List<IIdentifyLoad> GetFilteredIdentifiables()
        {
            List<IIdentifyLoad> filteredLoads = new List<IIdentifyLoad>();
            switch (SelectedIdentifyLoadsFilterOption)
            {
                case IdentifyLoadsDiagnosticFilterOption.All:
                    filteredLoads = areaLoadsCache[SelectedArea];
                    break;
                case IdentifyLoadsDiagnosticFilterOption.Integration:
                    filteredLoads = areaLoadsCache[SelectedArea].Where(load => load.ControlType == ControlType.Remote_Power_Supply).ToList();
                    break;
                case IdentifyLoadsDiagnosticFilterOption.Lights:
                    filteredLoads = areaLoadsCache[SelectedArea].Where(load => load.ControlType.IsLightingControlType()).ToList();
                    break;
                case IdentifyLoadsDiagnosticFilterOption.Shades:
                    filteredLoads = areaShadesCache[SelectedArea];
                    break;
                case IdentifyLoadsDiagnosticFilterOption.WhiteTune:
                    filteredLoads = areaLoadsCache[SelectedArea].Where(load => load.ControlType == ControlType.Scenemaster_Color).ToList();
                    break;
                case IdentifyLoadsDiagnosticFilterOption.Receptacles:
                    filteredLoads = areaLoadsCache[SelectedArea].Where(load => load.ControlType == ControlType.ReceptacleSwitch).ToList();
                    break;
            }
            return filteredLoads;
        }

        /// <summary>
        /// Fills each cache only for a missing key, so revisiting an area reuses its existing
        /// identify data; does nothing when no area is selected.
        /// </summary>
        private void UpdateLocalAreaCache()
        {
            if (SelectedArea != null)
            {
                //Add area to all areas cache if not added yet.
                if (!areaLoadsCache.ContainsKey(SelectedArea))
                {
                    List<IIdentifyLoad> identifiableLoads = GetValidLoadsFromArea(SelectedArea);

                    areaLoadsCache.Add(SelectedArea, identifiableLoads);
                }

                //Add area shades to shades cache if not added yet
                if (!areaShadesCache.ContainsKey(SelectedArea))
                {
                    // Only activated shade zones are included, each wrapped by CreateIdentifyData.
                    areaShadesCache.Add(SelectedArea, SelectedArea.ShadesCollection.Where(sz => sz.IsActivated).Select(sz => CreateIdentifyData(sz)).ToList());
                }
            }
        }

        private void ClearLocalAreaCache()
        {
            areaLoadsCache.Clear();
            areaShadesCache.Clear();
        }

        /// <summary>
        /// The only writer of currentFlashingLoad; called from command tasks, continuations and the
        /// timer thread.
        /// </summary>
        private void SetCurrentFlashingLoad(IIdentifyLoad identifyLoad)
        {
            this.currentFlashingLoad = identifyLoad;
        }

        /// <summary>
        /// The zonable check comes first, so an object that is both zonable and a shade zone
        /// becomes LoadIdentifyData. An object that is neither returns null.
        /// </summary>
        static internal IIdentifyLoad CreateIdentifyData(AssignableObjectModelViewBase assignableObjectModelViewBase)
        {
            if (assignableObjectModelViewBase is IZonableModelView zonableModelView)
            {
                return new LoadIdentifyData(zonableModelView);
            }
            if (assignableObjectModelViewBase is ShadeZoneModelView shadeZoneModelView)
            {
                return new ShadeIdentifyData(shadeZoneModelView);
            }
            return null;
        }

        /// <summary>
        /// Switch legs and emitters pass the same three checks: a supported control type,
        /// activation and DoesZoneSupportDiagnosticOperation. In the result, switch legs come
        /// first, then emitters.
        /// </summary>
        private List<IIdentifyLoad> GetValidLoadsFromArea(AreaModelView area)
        {
            //Filter out the list of valid loads & polulate the data items with load association.
            IEnumerable<IIdentifyLoad> identifiableSwitchLegLoads = area.NonShadeZoneSwitchLegModelViews
                                                                              .Where(swl => IsControlTypeSupported(swl.ControlType) && swl.IsActivated && DoesZoneSupportDiagnosticOperation(swl))
                                                                              .Select(CreateIdentifyData);

            IEnumerable<IIdentifyLoad> identifiableEmitterLoads = area.EmitterModelViewCollection
                                                                              .Where(em => IsControlTypeSupported(em.ControlType) && em.IsActivated && DoesZoneSupportDiagnosticOperation(em))
                                                                              .Select(CreateIdentifyData);
            List<IIdentifyLoad> identifiableLoads = [];
            identifiableLoads.AddRange(identifiableSwitchLegLoads);
            identifiableLoads.AddRange(identifiableEmitterLoads);
            return identifiableLoads;
        }

        /// <summary>
        /// Seven control types are accepted: Dimmed, Switched, Wall_Switch, Remote_Power_Supply,
        /// ReceptacleSwitch, Scenemaster_Color and PhantomRemoteDimmer. Any other type returns
        /// false.
        /// </summary>
        internal static bool IsControlTypeSupported(ControlType controlType)
        {
            bool isSupported = false;
            switch (controlType)
            {
                case ControlType.Dimmed:
                case ControlType.Switched:
                case ControlType.Wall_Switch:
                case ControlType.Remote_Power_Supply:
                case ControlType.ReceptacleSwitch:
                case ControlType.Scenemaster_Color:
                case ControlType.PhantomRemoteDimmer:
                    isSupported = true;
                    break;
            }
            return isSupported;
        }

        /// <summary>
        /// Anything not zonable gives false. A zonable object starts as true only when it has a
        /// controller. The lifted ! on the nullable result plus ?? false means a missing controller
        /// or device skips the second test. When the device is not IsClearConnectTypeXDevice, the
        /// result stays true only for a RRCD4p5 enclosure with a CCO load type.
        /// </summary>
        public bool DoesZoneSupportDiagnosticOperation(AssignableObjectModelViewBase assignableObjectModelViewBase)
        {
            bool ret = false;
            if (assignableObjectModelViewBase is IZonableModelView zone)
            {
                ret = zone.ZonableControllerModelView is not null;
                // Worked cases: controller on a type-X device gives true; a RRCD4p5 enclosure with
                // a CCO load gives true; the same enclosure with a non-CCO load gives false; a
                // controller without a device gives true; no controller gives false.
                if (!zone.ZonableControllerModelView?.DeviceModelView?.ModelInfo.IsClearConnectTypeXDevice() ?? false)
                {
                    if (zone.ZonableControllerModelView?.DeviceModelView is not EnclosureDeviceModelView enclosure || enclosure.EnclosureDeviceType != EnclosureDeviceType.RRCD4p5 || !zone.LoadType.IsCCOLoadType())
                    {
                        ret = false;
                    }
                }
            }
            return ret;
        }
        #endregion

    }
}
