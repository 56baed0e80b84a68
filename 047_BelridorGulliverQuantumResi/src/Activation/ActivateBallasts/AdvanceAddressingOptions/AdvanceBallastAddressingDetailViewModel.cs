/*
 * Reads and refreshes the settings of drivers on one selected DALI loop, flashes a driver so it
 * can be found, and sends drivers to a level for wiring checks. A whole-loop read first disables
 * the UI and enters activation mode. When the unaddressed-ballast response arrives,
 * FillBallastInfos builds the ballast list and QueryBallastsForUpdatedValue starts a chain of
 * single queries. Each query starts an 8-second timer, and ProcessQueryBallastResponse stores the
 * reply, advances the ballast/property cursor pair and sends the next query until the lists run
 * out. BallastRefreshMode chooses which command list and which completion reporting apply, and
 * Unknown means no query chain is running. SelectedLoop sets the shared loop and processor fields
 * that every command uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Autofac;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    /// <summary>
    /// Receives the loop communicator's callbacks (unaddressed-ballast, query, exit-addressing and
    /// timeout responses) through its base class overrides, and turns them into steps of the query
    /// chain.
    /// </summary>
    [BelridorLogging]
    public class AdvanceBallastAddressingDetailViewModel : AdvanceBallastAddressingCallbackReceiver
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        #region Fields
        private BallastInformationFetchStatus ballastInformationFetchStatus;
        /// <summary>
        /// Zero-based addresses of the drivers in the current query chain, visited in list order
        /// for each command type.
        /// </summary>
        private List<int> ballastsToQuery;
        /// <summary>
        /// Cursor into ballastsToQuery for the query now in flight; it is incremented per response
        /// and wraps to 0 when it passes the end of the list.
        /// </summary>
        private int ballastIndexBeingQueried;
        /// <summary>
        /// Cursor into BallastCommandTypesToQuery; it only advances after every address in
        /// ballastsToQuery has been queried for the current command.
        /// </summary>
        private int ballastPropertyBeingQueried;
        /// <summary>
        /// The driver the processor was last told to flash; a non-null value is what lets
        /// StopBallastFlashing send a stop.
        /// </summary>
        private AdvanceBallastInfo currentlyFlashingBallast;
        /// <summary>
        /// Lazily built cache behind AllBallastCommandTypes, so the full command list is created
        /// once per instance.
        /// </summary>
        private List<BallastCommandType> allBallastCommandTypes;
        private List<AdvanceBallastInfo> ballastsPresentOnDaliLoop;
        private AdvanceBallastInfo selectedBallast;
        private BallastRefreshMode ballastRefreshMode;
        /// <summary>
        /// The single command chosen by RefreshBallastsForSelectedProperty; it is read only while
        /// the mode is SinglePropertyForAllBallast.
        /// </summary>
        private BallastCommandType ballastCommandTypeToBeQueried;
        #endregion

        #region Properties

        public BallastRefreshMode BallastRefreshMode
        {
            get { return ballastRefreshMode; }
            set
            {
                if (value != ballastRefreshMode)
                {
                    ballastRefreshMode = value;
                    OnPropertyChanged("BallastRefreshMode");
                }
            }
        }
        public AdvanceBallastInfo SelectedBallast
        {
            get { return selectedBallast; }
            set
            {
                if (selectedBallast != value)
                {
                    selectedBallast = value;
                    OnPropertyChanged("SelectedBallast");
                }
            }
        }

        public AdvanceBallastInfo CurrentlyFlashingBallast
        {
            get { return currentlyFlashingBallast; }
            set
            {
                if (value != currentlyFlashingBallast)
                {
                    currentlyFlashingBallast = value;
                    RaisePropertyChangedEvent("CurrentlyFlashingBallast");
                }
            }
        }
        public ICommand FlashSelectedBallastCommand
        {
            get;
            private set;
        }
        public ICommand RefreshDataForSelectedBallastCommand
        {
            get;
            private set;
        }

        public ICommand RefreshBallastsForSelectedPropertyCommand
        {
            get;
            private set;
        }

        public ICommand ReadBallastValuesFromDaliLoopCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// The getter creates an empty list on first access, so callers can call Clear, Add or Sort
        /// without a null check. Setting a different list instance raises the change notification,
        /// but in-place edits raise none.
        /// </summary>
        public List<AdvanceBallastInfo> BallastsPresentOnDaliLoop
        {
            get
            {
                if (ballastsPresentOnDaliLoop == null)
                {
                    ballastsPresentOnDaliLoop = new List<AdvanceBallastInfo>();
                }
                return ballastsPresentOnDaliLoop;
            }
            set
            {
                if (ballastsPresentOnDaliLoop != value)
                {
                    ballastsPresentOnDaliLoop = value;
                    OnPropertyChanged("BallastsPresentOnDaliLoop");
                }
            }
        }

        public BallastInformationFetchStatus BallastInformationFetchStatus
        {
            get { return ballastInformationFetchStatus; }
            set
            {
                if (value != ballastInformationFetchStatus)
                {
                    ballastInformationFetchStatus = value;
                    RaisePropertyChangedEvent("BallastInformationFetchStatus");
                }
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// The loop's parent cast to an enclosure device; the direct cast throws if the parent is
        /// of another type, and null is returned when no loop is selected.
        /// </summary>
        private EnclosureDeviceModelView ESNForSelectedLoop
        {
            get
            {
                if (SelectedLoop == null)
                    return null;
                return (EnclosureDeviceModelView)SelectedLoop.ParentModelView;
            }
        }

        /// <summary>
        /// Switching loops stops flashing and exits activation mode before the fields change,
        /// because both calls act on the old daliLoopBeingQueried and processorBeingQueried. The
        /// processor is then taken from the enclosure device's controlling-processor link node.
        /// Fetch status and the ballast list are reset, so nothing from the old loop survives the
        /// switch.
        /// </summary>
        public LinkNodeModelView SelectedLoop
        {
            get { return daliLoopBeingQueried; }
            set
            {
                if (daliLoopBeingQueried != value)
                {
                    StopBallastFlashing();
                    ExitActivationMode();
                    daliLoopBeingQueried = value;
                    processorBeingQueried = ESNForSelectedLoop == null ? null : (ProcessorModelView)ESNForSelectedLoop.LinkNodeOnControllingProcessor.DeviceModelView; 
                    BallastInformationFetchStatus = BallastInformationFetchStatus.NotFetched;
                    BallastsPresentOnDaliLoop.Clear();
                    RaisePropertyChangedEvent("SelectedLoop");
                }
            }
        }

        private void StopBallastFlashing()
        {
            // A stop is only sent when a loop, a processor and a flashing driver are all known;
            // otherwise the call does nothing.
            if (daliLoopBeingQueried != null && processorBeingQueried != null && CurrentlyFlashingBallast != null)
            {
                    processorBeingQueried.BallastStopFlashing(daliLoopBeingQueried);
                    CurrentlyFlashingBallast = null;
            }
        }

        #endregion
        #region Private Methods
        /// <summary>
        /// In single-property mode the list is rebuilt on every read from the chosen command, plus
        /// the one GetAdditionalCommand returns when it has a value. In every other mode it is the
        /// shared full list. The query loop indexes this list with ballastPropertyBeingQueried, so
        /// its length sets how many passes over the ballasts are made.
        /// </summary>
        private List<BallastCommandType> BallastCommandTypesToQuery
        {
            get
            {
                List<BallastCommandType> commandTypeToQuery = null;
                if (BallastRefreshMode == BallastRefreshMode.SinglePropertyForAllBallast)
                {
                    commandTypeToQuery = new List<BallastCommandType>();
                    commandTypeToQuery.Add(ballastCommandTypeToBeQueried);
                    if (GetAdditionalCommand(ballastCommandTypeToBeQueried).HasValue)
                    {
                        commandTypeToQuery.Add(GetAdditionalCommand(ballastCommandTypeToBeQueried).Value);
                    }
                }
                else
                    commandTypeToQuery = AllBallastCommandTypes;
                return commandTypeToQuery;
            }
        }

        /// <summary>
        /// Eleven commands, queried in this order for each driver. QueryGroups0To7 comes before QueryGroups8To16
        /// on purpose: UpdateBallastProperty skips the QueryGroups8To16 reply when QueryGroups0To7 has already
        /// set a non-zero group number.
        /// </summary>
        private List<BallastCommandType> AllBallastCommandTypes
        {
            get
            {
                if (allBallastCommandTypes == null)
                {
                    allBallastCommandTypes = new List<BallastCommandType>();                    
                    allBallastCommandTypes.Add(BallastCommandType.QueryStatus);
                    allBallastCommandTypes.Add(BallastCommandType.QueryActualLevel);                    
                    allBallastCommandTypes.Add(BallastCommandType.QueryGroups0To7);
                    allBallastCommandTypes.Add(BallastCommandType.QueryGroups8To16);
                    allBallastCommandTypes.Add(BallastCommandType.QueryDeviceType);
                    allBallastCommandTypes.Add(BallastCommandType.QueryVersionNumber);
                    allBallastCommandTypes.Add(BallastCommandType.QueryPhysicalMinimumLevel);
                    allBallastCommandTypes.Add(BallastCommandType.QueryMaxLevel);
                    allBallastCommandTypes.Add(BallastCommandType.QueryMinLevel);
                    allBallastCommandTypes.Add(BallastCommandType.QuerySystemFailureLevel);                   
                    allBallastCommandTypes.Add(BallastCommandType.QueryFadeTimeFadeRate);
                }
                return allBallastCommandTypes;
            }
        }
        #endregion
        #region Constructor
        #endregion

        #region Overrides
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Both selection filters admit only the ballast-activation context and these five
            // model-view types. Among them, only a ballast link node actually changes the loop.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected, obj => (obj.UIContext == QuantumResiUIContext.ActivateBallasts && (obj.Data is LinkNodeModelView || obj.Data is AreaModelView || obj.Data is ProcessorModelView || obj.Data is EnclosureModelView || obj.Data is EnclosureDeviceModelView)));
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnObjectDeSelected, obj => (obj.UIContext == QuantumResiUIContext.ActivateBallasts && (obj.Data is LinkNodeModelView || obj.Data is AreaModelView || obj.Data is ProcessorModelView || obj.Data is EnclosureModelView || obj.Data is EnclosureDeviceModelView)));
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnReadBallastValuesFromDaliLoop, QuantumResiUICommunicationType.ReadBallastValuesFromDaliLoop, obj => obj.UIContext == QuantumResiUIContext.ActivateBallasts);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnVerifyWiring, QuantumResiUICommunicationType.VerifyBallastWiring, obj => obj.UIContext == QuantumResiUIContext.ActivateBallasts);            
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnActivationEvents, QuantumResiUICommunicationType.ActivationEvents, obj => obj.UIContext == QuantumResiUIContext.ActivateBallasts);
            SubscribeToEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(OnBallastStateChanging, args => args.UIContext == UIContext.Activate);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPerformingActionsOnBallasts, QuantumResiUICommunicationType.BallastStateChanging, obj => obj.UIContext == QuantumResiUIContext.ActivateBallasts);
            // Export completion re-enters activation mode only while isInActivationMode is true,
            // so an export finished outside activation mode leaves the loop alone.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(ReEnterActivationMode, QuantumResiUICommunicationType.DALIParametersExportCompleted, args => (args.UIContext == QuantumResiUIContext.ActivateBallasts) && isInActivationMode); 
        }

        protected override void ConfigureCommands()
        {           
            FlashSelectedBallastCommand = new DelegateCommand<object>(FlashSelectedBallast);
            RefreshDataForSelectedBallastCommand = new DelegateCommand<object>(RefreshDataForSelectedBallast);
            RefreshBallastsForSelectedPropertyCommand = new DelegateCommand<object>(RefreshBallastsForSelectedProperty);
            ReadBallastValuesFromDaliLoopCommand = new DelegateCommand<object>(OnReadBallastValuesFromDaliLoop);
        }

        /// <summary>
        /// On dispose, the communicator of the selected loop is asked to reset its expectancy
        /// parameters; with no loop selected, nothing is sent.
        /// </summary>
        protected override void OnDispose()
        {
            if (SelectedLoop != null)
                BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(SelectedLoop.LinkNode).ReSetExpectancyParametersAsNeeded();        
        }

        /// <summary>
        /// The loop's communicator is pointed at this instance before any query, so replies reach
        /// ProcessQueryBallastResponse. Choosing RefreshWholeLoop turns into a full whole-loop read
        /// instead of a per-property pass. Otherwise both cursors restart at 0, and every driver
        /// already listed is queried for the chosen command (and its additional command, if any).
        /// The UI stays disabled until the chain ends.
        /// </summary>
        private void RefreshBallastsForSelectedProperty(object commandParameter)
        {
            BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(SelectedLoop.LinkNode).ChangeReceiver(this);
            StopBallastFlashing();
            ballastCommandTypeToBeQueried = (BallastCommandType)commandParameter;
            if (ballastCommandTypeToBeQueried == BallastCommandType.RefreshWholeLoop)
            {
                OnReadBallastValuesFromDaliLoop(null);
                return;
            }
            ballastIndexBeingQueried = 0;
            ballastPropertyBeingQueried = 0;
            BallastRefreshMode = BallastRefreshMode.SinglePropertyForAllBallast;
            ballastsToQuery = BallastsPresentOnDaliLoop.Select(x => (int)x.ZeroBasedAddress).ToList();            
            DisableUI();
            QueryBallastsForUpdatedValue();
        }
        /// <summary>
        /// Acts as a toggle. Choosing the driver that is already flashing stops it; choosing
        /// another driver first stops the current one, so at most one driver flashes at a time.
        /// </summary>
        private void FlashSelectedBallast(object commmandParameter)
        {
            if (SelectedBallast == CurrentlyFlashingBallast)
                StopBallastFlashing();
            else
            {
                StopBallastFlashing();
                processorBeingQueried.BallastStartFlashing(SelectedLoop, SelectedBallast.ZeroBasedAddress);
                CurrentlyFlashingBallast = SelectedBallast;
            }
        }

        /// <summary>
        /// Queries all eleven commands for just the selected driver. With one address in
        /// ballastsToQuery, the index cursor wraps after every reply and the property cursor steps
        /// through the full list.
        /// </summary>
        private void RefreshDataForSelectedBallast(object commandParameter)
        {
            BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(SelectedLoop.LinkNode).ChangeReceiver(this);
            StopBallastFlashing();
            ballastIndexBeingQueried = 0;
            ballastPropertyBeingQueried = 0;
            ballastsToQuery = new List<int>() {(int)SelectedBallast.ZeroBasedAddress};
            BallastRefreshMode = BallastRefreshMode.AllPropertiesForSingleBallast;
            DisableUI();
            QueryBallastsForUpdatedValue();
        }

        /// <summary>
        /// Only a link node whose link type is ballast becomes the selected loop. Areas,
        /// processors, enclosures and other link nodes pass the filter but leave the current loop
        /// as it is.
        /// </summary>
        private void OnObjectSelected(UIEventArgs args)
        {
            if (args.UIContext == QuantumResiUIContext.ActivateBallasts && 
                (args.Data is LinkNodeModelView || args.Data is AreaModelView || args.Data is ProcessorModelView || args.Data is EnclosureModelView || args.Data is EnclosureDeviceModelView))
            {
                LinkNodeModelView linkNode = args.Data as LinkNodeModelView;
                if (linkNode != null && linkNode.IsLinkTypeBallast)
                    SelectedLoop = linkNode;
            }
            else if (args.UIContext == UIContext.Application && args.Data is ApplicationMainTab)
                OnBallastStateChanging(args);
        }

        /// <summary>
        /// Any deselection in this context clears the loop, and the SelectedLoop setter then stops
        /// flashing and exits activation mode.
        /// </summary>
        private void OnObjectDeSelected(UIEventArgs args)
        {
            SelectedLoop = null;
        }

        /// <summary>
        /// Expects exactly two parameters: the level as text and a VerifyWiringScope. If the level
        /// does not parse, it stays 0, so drivers are sent to level 0. WholeLoop addresses every
        /// driver on the loop; any other scope sends only the selected driver.
        /// </summary>
        private void OnVerifyWiring(UIEventArgs args)
        {
            var verifyWiringParameters = args.Data as object[];
            if (verifyWiringParameters != null && verifyWiringParameters.Length == 2)
            {
                ushort selectedVerifyWiringLevel = 0;
                ushort.TryParse(verifyWiringParameters[0].ToString(), out selectedVerifyWiringLevel);
                if (((VerifyWiringScope)verifyWiringParameters[1]) == VerifyWiringScope.WholeLoop)
                    processorBeingQueried.SendBallastsToLevel(SelectedLoop, selectedVerifyWiringLevel);
                else
                    processorBeingQueried.SendBallastsToLevel(SelectedLoop, SelectedBallast.ZeroBasedAddress, selectedVerifyWiringLevel);
            }
        }

        /// <summary>
        /// Starts a whole-loop read. The mode is written to the field directly, so no
        /// BallastRefreshMode change notification is raised here. Clearing the list and cursors
        /// comes before entering activation mode, so replies to the new read never mix with old
        /// data.
        /// </summary>
        private void OnReadBallastValuesFromDaliLoop(object obj)
        {
            DisableUI();            
            ballastRefreshMode = BallastRefreshMode.WholeLoop;
            ResetStates();
            InitializeAddressing();
        }

        private void OnBallastStateChanging(object obj)
        {
            StopBallastFlashing();
            ExitActivationMode();
        }

        private void OnPerformingActionsOnBallasts(object obj)
        {
            StopBallastFlashing();          
        }
        /// <summary>
        /// Every activation-mode change first stops flashing and leaves activation mode; only the
        /// Advanced mode then goes on to the prompt below.
        /// </summary>
        private void OnActivationEvents(UIEventArgs args)
        {
            if (args.Data is BallastActivationMode)
            {
                var ballastActivationMode = (BallastActivationMode)args.Data;
                OnBallastStateChanging(args);

                if (ballastActivationMode == BallastActivationMode.Advanced)
                {
                    OnAdvanceActivationViewLoaded(args);
                }
            }
        }

   
        /// <summary>
        /// Runs on the UI thread because it shows a dialog. If the loop has never been read, no
        /// prompt appears. Otherwise Yes starts a fresh whole-loop read, while No re-enters
        /// activation mode, but only when drivers are already listed.
        /// </summary>
        private void OnAdvanceActivationViewLoaded(object obj)
        {
            RunOnUIThreadAsync(() =>
            {
                if (BallastInformationFetchStatus != BallastInformationFetchStatus.NotFetched)
                {
                    if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.Ballast_FetchBallastPropertiesPromptMessage), CustomDialogIcons.Question, languageManager.GetString(I18NStringKey.Ballast_FetchBallastPropertiesPromptHeading)) == CustomDialogResults.Yes)
                    {
                        OnReadBallastValuesFromDaliLoop(null);
                    }
                    else
                    {
                        if (BallastsPresentOnDaliLoop.Count > 0)
                            ReEnterActivationMode(null);
                    }
                }
            });
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Only the cursors and the list are cleared; ballastsToQuery is rebuilt later by
        /// FillBallastInfos.
        /// </summary>
        private void ResetStates()
        {
            ballastIndexBeingQueried = 0;
            ballastPropertyBeingQueried = 0;
            BallastsPresentOnDaliLoop.Clear();            
        }

        private void InitializeAddressing()
        {
            // Status is set to in-progress before activation mode is entered, so watchers see the
            // read as running before any response can arrive.
            BallastInformationFetchStatus = BallastInformationFetchStatus.FetchingInProgress;            
            EnterActivationMode();
        }

        /// <summary>
        /// An addressing-mode error ends the read as though no drivers were found, and the UI is
        /// re-enabled so the installer can try again.
        /// </summary>
        protected override void UpdateDisplayOnAddressingModeError()
        {
            EnableUI();
            BallastInformationFetchStatus = BallastInformationFetchStatus.FetchingCompletedWithNoBallastFoundInSpace;
            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, QuantumResiUICommunicationType.BallastValuesFetchedFromDaliLoop, BallastInformationFetchStatus);
            EventMessenger.PublishUICommunicationEvent(args);
            return; 
        } 

        /// <summary>
        /// Only a timed-out whole-loop read publishes a result, reported as no drivers found. Every
        /// timeout resets the mode to Unknown, so a late reply is ignored by
        /// ProcessQueryBallastResponse.
        /// </summary>
        protected override void HandleCommandTimeout()
        {
            if (BallastRefreshMode == BallastRefreshMode.WholeLoop)
            {
                BallastInformationFetchStatus = BallastInformationFetchStatus.FetchingCompletedWithNoBallastFoundInSpace;
                UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, QuantumResiUICommunicationType.BallastValuesFetchedFromDaliLoop, BallastInformationFetchStatus.FetchingCompletedWithNoBallastFoundInSpace);
                EventMessenger.PublishUICommunicationEvent(args);
            }
            BallastRefreshMode = BallastRefreshMode.Unknown;
        }

        /// <summary>
        /// Walks ballasts first, then commands. With ballastsToQuery [0, 3] and two commands, the
        /// order is (command 0, address 0), (command 0, address 3), (command 1, address 0),
        /// (command 1, address 3). The index then reaches 2, wraps to 0, and the property cursor
        /// becomes 2; since 2 is not below the list count of 2, the chain ends. An empty
        /// ballastsToQuery goes straight to the completion branch.
        /// </summary>
        private void QueryBallastsForUpdatedValue()
        {
            if (ballastIndexBeingQueried >= ballastsToQuery.Count)
            {
                ballastIndexBeingQueried = 0;
                ballastPropertyBeingQueried++;
            }
            if (BallastCommandTypesToQuery.Count > ballastPropertyBeingQueried && ballastsToQuery.Count > 0)
            {                
                var ballastaddress = ballastsToQuery[ballastIndexBeingQueried];
                var commandType = BallastCommandTypesToQuery[ballastPropertyBeingQueried];
                // The 8000 ms timer guards one query; ProcessQueryBallastResponse disposes it, and
                // if it expires HandleCommandTimeout ends the chain.
                StartTimer(8000);
                Log.LogInformation("Sending QueryBallast command. Property number: {BallastPropertyBeingQueried}, Ballast Index: {BallastIndexBeingQueried}", ballastPropertyBeingQueried, ballastIndexBeingQueried);
                processorBeingQueried.QueryBallastProperty(SelectedLoop, (ushort)ballastaddress, commandType);
            }
            else
            {
                // Only a whole-loop read publishes a found/not-found result; single-driver and
                // single-property refreshes just re-enable the UI. Resetting to Unknown marks the
                // chain as finished.
                if (BallastRefreshMode == BallastRefreshMode.WholeLoop)
                {
                    if (BallastsPresentOnDaliLoop.Count > 0)
                        BallastInformationFetchStatus = BallastInformationFetchStatus.FetchingCompletedWithBallastFoundInSpace;
                    else
                        BallastInformationFetchStatus = BallastInformationFetchStatus.FetchingCompletedWithNoBallastFoundInSpace;
                    UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, QuantumResiUICommunicationType.BallastValuesFetchedFromDaliLoop, BallastInformationFetchStatus);
                    EventMessenger.PublishUICommunicationEvent(args);
                    EnableUI();
                    BallastRefreshMode = BallastRefreshMode.Unknown;                    
                }
                else if (BallastRefreshMode == BallastRefreshMode.AllPropertiesForSingleBallast || BallastRefreshMode == BallastRefreshMode.SinglePropertyForAllBallast)
                {
                    EnableUI();
                    BallastRefreshMode = BallastRefreshMode.Unknown;
                }
            }
        }

        /// <summary>
        /// Leaving addressing mode reports whether any drivers are listed. The status depends only
        /// on the list count, not on whether their properties were read.
        /// </summary>
        protected override void HandleExitAddressingModeResponse()
        {
            if (BallastsPresentOnDaliLoop.Count > 0)
                BallastInformationFetchStatus = BallastInformationFetchStatus.FetchingCompletedWithBallastFoundInSpace;
            else
                BallastInformationFetchStatus = BallastInformationFetchStatus.FetchingCompletedWithNoBallastFoundInSpace;
            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, QuantumResiUICommunicationType.BallastValuesFetchedFromDaliLoop, BallastInformationFetchStatus);
            EventMessenger.PublishUICommunicationEvent(args);
        }
        private void FetchBallastInfos()
        {
            FillBallastInfos();
            QueryBallastsForUpdatedValue();
        }
        /// <summary>
        /// TotalBallastsOnLoop is a flag per zero-based address, and only the set indices are kept.
        /// For example, flags true at indices 0 and 2 give ballastsToQuery [0, 2] and drivers with
        /// addresses 1 and 3. Each driver is linked to the load of the non-owner link node that has
        /// the same address on the link. Drivers added by FetchMIABallastsFromDALILoop are listed
        /// and sorted in, but their addresses are not in ballastsToQuery, so the whole-loop pass
        /// does not query them.
        /// </summary>
        private void FillBallastInfos()
        {
            var totalBallastsOnLoop = BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(SelectedLoop.LinkNode).TotalBallastsOnLoop;
            ballastsToQuery = Enumerable.Range(0, totalBallastsOnLoop.Count).Where(index => totalBallastsOnLoop[index]).Select(index => index).ToList();

            foreach (int addressIndex in ballastsToQuery)
            {
                var ballastInfo = new AdvanceBallastInfo();
                ballastInfo.Address = addressIndex + 1; //Its considered as 1 based addressing.
                var mivLinkNode = SelectedLoop.LinkAssignedTo.LinkNodeModelViewCollection.FirstOrDefault(linkNode => !linkNode.LinkNodeInfo.IsLinkOwner && linkNode.AddressOnLink == ballastInfo.Address);
                if (mivLinkNode != null)
                    ballastInfo.OwnerZonable = mivLinkNode.AssignedLoadModelView;
                BallastsPresentOnDaliLoop.Add(ballastInfo);
            }

            BallastsPresentOnDaliLoop.AddRange(FetchMIABallastsFromDALILoop(SelectedLoop));
            BallastsPresentOnDaliLoop.Sort((x, y) => x.Address.CompareTo(y.Address));
        }

        /// <summary>
        /// The unaddressed-ballast response is the point at which the whole-loop read builds its
        /// list and sends the first query.
        /// </summary>
        protected override void HandleUnaddressedBallastResponseCommand()
        {
            FetchBallastInfos();
        }

        /// <summary>
        /// Replies that arrive while the mode is Unknown are logged and dropped, which covers
        /// replies after a timeout or after a finished chain. Otherwise, the command and address
        /// come from the two cursors, which still point at the query just sent. The value is stored
        /// only if a listed driver matches that address. The index then advances and the next query
        /// is sent, even when no driver matched.
        /// </summary>
        public override void ProcessQueryBallastResponse(ushort data)
        {
            DisposeTimer();
            Log.LogInformation("Reponse received for QueryBallast command. Property number: {BallastPropertyBeingQueried}, Ballast Index: {BallastIndexBeingQueried}", ballastPropertyBeingQueried, ballastIndexBeingQueried);
            if ((BallastRefreshMode != BallastRefreshMode.Unknown))
            {
                var ballastCommandInProgress = BallastCommandTypesToQuery[ballastPropertyBeingQueried];
                var ballastAddress = ballastsToQuery[ballastIndexBeingQueried];
                var ballastBeingQueried = BallastsPresentOnDaliLoop.FirstOrDefault(ballast => ballast.ZeroBasedAddress == ballastAddress);
                if (ballastBeingQueried != null)
                {
                    UpdateBallastProperty(data, ballastCommandInProgress, ballastBeingQueried);
                }
                ballastIndexBeingQueried++;
                QueryBallastsForUpdatedValue();
            }
        }

        private static void UpdateBallastProperty(ushort data, BallastCommandType ballastCommandInProgress, Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common.AdvanceBallastInfo ballastBeingQueried)
        {
            switch (ballastCommandInProgress)
            {
                case BallastCommandType.QueryDeviceType:
                    ballastBeingQueried.DriverType = data;
                    break;
                case BallastCommandType.QueryVersionNumber:
                    ballastBeingQueried.DriverVersionNumber = data;
                    break;
                case BallastCommandType.QueryPhysicalMinimumLevel:
                    ballastBeingQueried.PhysicalMinimum = data;
                    break;
                case BallastCommandType.QueryActualLevel:
                    ballastBeingQueried.CurrrentLevel = data;
                    break;
                case BallastCommandType.QueryMaxLevel:
                    ballastBeingQueried.HighEndTrim = data;
                    break;
                case BallastCommandType.QueryMinLevel:
                    ballastBeingQueried.LowEndTrim = data;
                    break;
                case BallastCommandType.QueryFadeTimeFadeRate:
                    // One byte carries two nibbles: the upper nibble is the fade time and the
                    // lower nibble is the fade rate. For example, 0x37 gives a fade time of 3 and
                    // a fade rate of 7.
                    ballastBeingQueried.FadeTime = (ushort) ((data & 0xF0) >> 4);
                    ballastBeingQueried.FadeRate = (ushort) (data & 0xF);
                    break;
                case BallastCommandType.QuerySystemFailureLevel:
                    ballastBeingQueried.EmergencyLevel = data;
                    break;
                case BallastCommandType.QueryStatus:
                    ballastBeingQueried.Status = (DaliBallastStatus)data;
                    break;
                case BallastCommandType.QueryGroups0To7:
                    // If no bit is set, GroupNumber is left unchanged rather than reset.
                    var index = GetIndexOfFirstSetBit(data);
                    if (index == -1)
                        return;
                    ballastBeingQueried.GroupNumber = (uint)index;
                    break;
                case BallastCommandType.QueryGroups8To16:
                    // Runs only when QueryGroups0To7 left the group number at 0. The ushort shift moves
                    // the low byte into the high byte and drops the original high byte, so 0x0001
                    // becomes 0x0100 before the bit search.
                    if (ballastBeingQueried.GroupNumber != 0)
                        return;
                    index = GetIndexOfFirstSetBit((ushort)(data << 8));
                    if (index == -1)
                        return;
                    ballastBeingQueried.GroupNumber = (uint)index;
                    break;
            }
        }
        #endregion
    }   
}
