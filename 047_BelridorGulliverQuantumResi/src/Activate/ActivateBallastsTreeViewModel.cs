/*
 * Drives the ballast addressing screen: it keeps the selected loop and the light-level,
 * wiring-check and custom-level choices, and turns each button into a UI communication event
 * published in the ActivateBallasts context, then updates itself from the events that come back.
 * CurrentActivationSection is the shared state: it moves from Start to Preparing when addressing
 * starts, to Exit once ballasts are prepared, and back to Start when addressing ends, and the
 * level commands and the count mismatch flag only respond in the Exit section.
 * InitializeBallastsState decides whether flash and exit requests go over the advanced addressing
 * channel or the regular activation channel. TotalBallastsToBeActivated, reported as an int
 * payload, enables the flash commands. ConfigureCommands must run before any setter or handler
 * that refreshes command state, because those cast the command properties.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Threading;
using System.Globalization;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;
using Belridor.Gulliver.Infrastructure.I18N;
using LME = Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.QuantumResi.Main;
using LC = Belridor.Gulliver.ModelViews.LinkNodeModelView;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;


namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Represents the view model used for activating ballasts.
    /// </summary>
    public class ActivateBallastsTreeViewModel : ActivateTreeViewModel
    {
        #region Fields

        /// <summary>
        /// These three constants are only used as string table keys: they are cast to I18NStringKey
        /// and looked up through the I18N reader to title the communication-verification dialogs
        /// and the advanced addressing dialog.
        /// </summary>
        private const int DialogHeaderStringIdForCustomerVerification = 27711;
        private const int DialogHeaderStringIdForEngineerVerification = 27719;
        private const int DialogHeaderStringIdForAdvanceAddressing = 27703;

        /// <summary>
        /// Choices offered for addressed and unaddressed ballasts; Initialize fills this from the
        /// enum without Flash and NA, so neither of those two levels can be set to flash.
        /// </summary>
        private IEnumerable<BallastAddressingLightLevel> ballastAddressingLightEnums;
        /// <summary>
        /// Choices offered for the selected ballast; Initialize removes only NA, so Flash is
        /// available here and is the default.
        /// </summary>
        private IEnumerable<BallastAddressingLightLevel> ballastAddressingLightEnumsForSelected;
        /// <summary>
        /// These three levels are sent together, in a fixed order, by
        /// SendBallastAddressingLightLevels whenever addressing or verification starts.
        /// </summary>
        private BallastAddressingLightLevel addressedBallastLightLevel;
        private BallastAddressingLightLevel unaddressedBallastLightLevel;
        private BallastAddressingLightLevel selectedBallastLightLevel;
        /// <summary>
        /// Created lazily by their getters and then reused for the lifetime of the view model.
        /// </summary>
        private IEnumerable<BallastLevel> ballastLevelCollection;
        private IEnumerable<VerifyWiringScope> verifyWiringScopeCollection;
        private IEnumerable<CustomLevelFormat> customLevelFormats;
        private BallastLevel selectedBallastLevel;
        private VerifyWiringScope selectedWiringScope;
        private CustomLevelFormat selectedCustomBallastLevelFormat;
        /// <summary>
        /// Raw text typed by the user; VerifyWiring parses it according to
        /// selectedCustomBallastLevelFormat, and it is reset to "0" whenever that format changes.
        /// </summary>
        private string customLevelValue;
        /// <summary>
        /// ExitActivationSection means addressing is running; CanChangeBallastsLevel,
        /// IsUnaddressedBallastsCountMismatch and the selection-change prompt all key off this
        /// value.
        /// </summary>
        private ActivationSection currentActivationSection;
        private ActivationState currentActivationVerificationState;
        /// <summary>
        /// Count reported by the presenter through int payloads on the activation channel; the
        /// flash commands are enabled only while it is above zero.
        /// </summary>
        private int totalBallastsToBeActivated;
        private bool isWaitIconShown;
        /// <summary>
        /// Set to IntializeBasic whenever the Activate tab is selected; FlashNextBallast,
        /// FlashPreviousBallast and ExitActivation use the AdvanceBallastAddressing channel only
        /// when it is IntializeAdvanced.
        /// </summary>
        private DevOrLinkInitializeCommand.InitializeState initializeBallastState;
        /// <summary>
        /// selectedActivationMode is the mode chosen on screen and is published when it changes;
        /// activationMode is the mode applied from incoming events, which never takes Advanced from
        /// them.
        /// </summary>
        private BallastActivationMode selectedActivationMode;
        private BallastInformationFetchStatus ballastInformationFetchStatus;
        private AdvanceBallastParametersVisibility advanceBallastParametersVisibility;
        private BallastActivationMode activationMode;

        #endregion

        /// <summary>
        /// Starts enabled; only EnableDisbaleScreen and EnableScreenAndShowBasicGrid change it.
        /// </summary>
        private bool isScreenEnabled = true;
        #region Properties

        /// <summary>
        /// Gets whether the modes are unaddressed. Use in triggering balloon message.
        /// </summary>
        public bool IsUnaddressedBallastsCountMismatch
        {
            get
            {
                // Stays false unless a link node is selected and addressing is running.
                bool isUnaddressedBallasts = false;
                if (SelectedNode is LC)
                {
                    LC selectedLinkNode = (LC)SelectedNode;

                    int activatedBallasts = selectedLinkNode.LinkAssignedTo.NumberOfActivatedDevices;
                    // Unaddressed is assigned minus activated: with 10 assigned devices and 4
                    // activated this gives 6, and if the presenter last reported 5 ballasts left
                    // to address the counts differ and the result is true.
                    int unaddressedBallasts = selectedLinkNode.LinkAssignedTo.AssignedDeviceNodes.Count - activatedBallasts;
                    int countOfBallastInSelectedLoopWithoutDLA = TotalBallastsToBeActivated;

                    // Only the Exit section can report a mismatch; the CurrentActivationSection
                    // setter and SelectedNodeChanged re-raise this computed property so the bound
                    // balloon re-evaluates.
                    if (CurrentActivationSection == ActivationSection.ExitActivationSection &&
                        unaddressedBallasts != countOfBallastInSelectedLoopWithoutDLA)
                    {
                        isUnaddressedBallasts = true;
                    }
                }
                return isUnaddressedBallasts;
            }
        }

        /// <summary>
        /// Gets or sets the Ballast Activation Mode
        /// </summary>
        public BallastActivationMode ActivationMode
        {
            get { return activationMode; }
            set
            {
                // Set only from OnBallastActivationEvents and EnableScreenAndShowBasicGrid; the
                // equality check avoids raising a change notification for the same mode.
                if (activationMode != value)
                {
                    activationMode = value;
                    RaisePropertyChangedEvent("ActivationMode");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Wait Icon Shown property. Used to preset Wait Icon till the completion of Processor Process Operation
        /// </summary>
        public bool IsWaitIconShown
        {
            get
            {
                return isWaitIconShown;
            }
            set
            {
                // Set true by StartActivation and ExitActivation, and cleared when the presenter
                // replies that ballasts are prepared or addressing has exited, when the tab is
                // reselected, or when a screen enable/disable event arrives.
                if (isWaitIconShown != value)
                {
                    isWaitIconShown = value;
                    RaisePropertyChangedEvent("IsWaitIconShown");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether screen is enabled.
        /// </summary>
        public bool IsScreenEnabled
        {
            get { return isScreenEnabled; }
            set
            {
                // When this is false, EnableScreenAndShowBasicGrid re-enables the screen and
                // re-publishes basic mode.
                if (isScreenEnabled != value)
                {
                    isScreenEnabled = value;
                    RaisePropertyChangedEvent("IsScreenEnabled");
                }
            }
        }

        /// <summary>
        /// Gets or sets Initialize Ballasts Command State
        /// </summary>
        public DevOrLinkInitializeCommand.InitializeState InitializeBallastsState
        {
            get { return initializeBallastState; }
            set
            {
                if (initializeBallastState != value)
                {
                    initializeBallastState = value;
                    RaisePropertyChangedEvent("InitializeBallastsState");
                }
            }
        }

        /// <summary>
        /// Gets or sets the total number of ballasts to be activated
        /// </summary>
        public int TotalBallastsToBeActivated
        {
            get { return totalBallastsToBeActivated; }
            set
            {
                // Raising CanExecuteChanged makes the bound flash buttons re-query
                // CanFlashNextBallast and CanFlashPreviousBallast; the casts need
                // ConfigureCommands to have created both commands as DelegateCommand<object>.
                if (totalBallastsToBeActivated != value)
                {
                    totalBallastsToBeActivated = value;
                    ((DelegateCommand<object>)FlashNextBallastCommand).RaiseCanExecuteChanged();
                    ((DelegateCommand<object>)FlashPreviousBallastCommand).RaiseCanExecuteChanged();
                    RaisePropertyChangedEvent("TotalBallastsToBeActivated");
                }
            }
        }

        /// <summary>
        /// Gets or sets the section of the activation that is currently active
        /// </summary>
        public ActivationSection CurrentActivationSection
        {
            get { return currentActivationSection; }
            set
            {
                if (currentActivationSection != value)
                {
                    currentActivationSection = value;
                    // Other listeners hear of the new section before bindings do; this event is
                    // sent with the UIContext property, not the fixed ActivateBallasts context the
                    // other publications use.
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(
                        UIContext,
                        QuantumResiUICommunicationType.ActivationEvents,
                        currentActivationSection));
                    RaisePropertyChangedEvent("CurrentActivationSection");
                    // The mismatch flag depends on the section, so it is refreshed together with
                    // it.
                    RaisePropertyChangedEvent("IsUnaddressedBallastsCountMismatch");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the selected loop is an ESN loop that has ballasts in its assigned device nodes
        /// </summary>
        public bool SelectedLoopHasBallasts => SelectedNode is LinkNodeModelView linkNodeModelView &&
                linkNodeModelView.LinkAssignedTo != null &&
                linkNodeModelView.LinkAssignedTo.AssignedDeviceNodes.Count > 0;

        /// <summary>
        /// Gets the first ballast controlling device that is an ESN in its online state 
        /// ordered by the areas ordinal no.
        /// </summary>
        public DeviceModelViewBase FirstActivatedESN
        {
            get
            {
                // If CommunicationMode is Offline, return the first device (disregard ESN filter)
                if (IsCommunicationModeOffline)
                {
                    // Offline: walks non-template leaf areas, their enclosures and devices in
                    // collection order and returns the device of the first owning ballast link
                    // that has assigned devices, with no activation or interface-type check.
                    return RootAreaModelView.ChildLeafAreaModelViewList.Where(a => !a.IsTemplateArea)
                        .SelectMany(p => p.EnclosureModelViewCollection)
                        .SelectMany(q => q.DeviceModelViewCollection)
                        .Where(device => device.EnclosureDeviceInfo.EnclosureDeviceType.IsBallastControllingDevice() && device.LinkNodeOnCommunicationsMasterDevice != null)
                        .SelectMany(p => p.LinkNodeModelViewCollection)
                        .Where(p => p.IsLinkTypeBallast && p.IsLinkOwner && p.LinkAssignedTo.AssignedDeviceNodes.Any())
                        .Select(p => p.DeviceModelView)
                        .OfType<DeviceModelViewBase>()
                        .FirstOrDefault();
                }
                else
                {
                    // Online: the same walk, but the device must either be of the interface
                    // enclosure type named here or already activated; returns null when nothing
                    // qualifies. Every read re-runs the whole query.
                    return RootAreaModelView.ChildLeafAreaModelViewList.Where(a => !a.IsTemplateArea)
                        .SelectMany(p => p.EnclosureModelViewCollection)
                        .SelectMany(q => q.DeviceModelViewCollection)
                        .Where(device => device.EnclosureDeviceInfo.EnclosureDeviceType.IsBallastControllingDevice() && device.LinkNodeOnCommunicationsMasterDevice != null)
                        .SelectMany(p => p.LinkNodeModelViewCollection)
                        .Where(p => p.IsLinkTypeBallast && p.IsLinkOwner && p.LinkAssignedTo.AssignedDeviceNodes.Any())
                        .Select(p => p.DeviceModelView)
                        .OfType<DeviceModelViewBase>()
                        .FirstOrDefault(device => device.EnclosureDeviceInfo.EnclosureDeviceType == LME.BelridorSeeTouchESNInterface || device.IsActivated);
                }
            }
        }

        /// <summary>
        /// Gets the current Mtv path.
        /// </summary>
        public DomainObjectModelViewBase SelectedNodePath
        {
            get
            {
                // For a link node: its parent if that is a processor, otherwise the device of the
                // link node on its controlling processor. For a processor: its parent. Anything
                // else, including null, is returned as it is.
                if (SelectedNode is LC)
                {
                    if (SelectedNode.ParentModelView is ProcessorModelView)
                    {
                        return SelectedNode.ParentModelView;
                    }
                    else
                    {
                        return ((DomainObjectModelViewBase)(SelectedNode as LC).DeviceModelView.LinkNodeOnControllingProcessor.DeviceModelView);
                    }
                }
                else if (SelectedNode is ProcessorModelView)
                {
                    return SelectedNode.ParentModelView;
                }
                return SelectedNode;
            }
        }

        /// <summary>
        /// Gets or sets the section of the activation verification that is currently active
        /// </summary>
        public ActivationState CurrentActivationVerificationState
        {
            get { return currentActivationVerificationState; }
            set
            {
                if (currentActivationVerificationState != value)
                {
                    currentActivationVerificationState = value;
                    RaisePropertyChangedEvent("CurrentActivationVerificationState");
                }
            }
        }
        /// <summary>
        /// Gets ot sets Ballast Light Level for addresssing for Initialize command in basic
        /// mode. Value can be High or Low, and default is High.
        /// </summary>
        public IEnumerable<BallastAddressingLightLevel> BallastAddressingLightEnums
        {
            get { return ballastAddressingLightEnums; }
            set { ballastAddressingLightEnums = value; }
        }

        /// <summary>
        /// Gets or sets Flash, High, Low values for Addressed/ Unaddressed Ballasts when 
        /// selected device is ballast, to check physically addressed values of selected ballast
        /// </summary>
        public IEnumerable<BallastAddressingLightLevel> BallastAddressingLightEnumsForSelected
        {
            get { return ballastAddressingLightEnumsForSelected; }
            set { ballastAddressingLightEnumsForSelected = value; }
        }

        /// <summary>
        /// Gets the levels to which a ballast can be set at.
        /// </summary>
        public IEnumerable<BallastLevel> BallastLevelCollection
        {
            get
            {
                if (ballastLevelCollection == null)
                {
                    // The order of this list is the order in which the levels are offered.
                    ballastLevelCollection = new List<BallastLevel>()
                    {
                        BallastLevel.HighEndTrim,
                        BallastLevel.MaximumLevel,
                        BallastLevel.MinimumLevel,
                        BallastLevel.Custom
                    };
                }
                return ballastLevelCollection;
            }
        }

        /// <summary>
        /// Gets or sets the selected ballast level
        /// </summary>
        public BallastLevel SelectedBallastLevel
        {
            get { return selectedBallastLevel; }
            set
            {
                if (SelectedBallastLevel != value)
                {
                    selectedBallastLevel = value;
                    RaisePropertyChangedEvent("SelectedBallastLevel");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected custom ballast level format
        /// </summary>
        public CustomLevelFormat SelectedCustomBallastLevelFormat
        {
            get { return selectedCustomBallastLevelFormat; }
            set
            {
                if (selectedCustomBallastLevelFormat != value)
                {
                    // Resetting the value keeps text typed for one format from being read under
                    // the other; for example "10" would be 16 as hex but 10 as a percentage.
                    selectedCustomBallastLevelFormat = value;
                    CustomLevelValue = "0";
                    RaisePropertyChangedEvent("SelectedCustomBallastLevelFormat");
                }
            }
        }

        /// <summary>
        /// Gets or sets the custom level value
        /// </summary>
        public string CustomLevelValue
        {
            get { return customLevelValue; }
            set
            {
                if (customLevelValue != value)
                {
                    customLevelValue = value;
                    RaisePropertyChangedEvent("CustomLevelValue");
                }
            }
        }

        /// <summary>
        /// Gets a collection of scopes to which the wiring verification can be sent.
        /// </summary>
        public IEnumerable<VerifyWiringScope> VerifyWiringScopeCollection
        {
            get
            {
                if (verifyWiringScopeCollection == null)
                {
                    verifyWiringScopeCollection = new List<VerifyWiringScope>()
                    {
                        VerifyWiringScope.SelectedBallast,
                        VerifyWiringScope.WholeLoop
                    };
                }
                return verifyWiringScopeCollection;
            }
        }

        /// <summary>
        /// Gets a collection of custom level formats
        /// </summary>
        public IEnumerable<CustomLevelFormat> CustomLevelFormats
        {
            get
            {
                if (customLevelFormats == null)
                {
                    // Enum.GetValues runs once here; only the Cast projection is re-run each time
                    // the stored sequence is enumerated.
                    customLevelFormats = Enum.GetValues(typeof(CustomLevelFormat)).Cast<CustomLevelFormat>();
                }
                return customLevelFormats;
            }
        }

        /// <summary>
        /// Gets or sets the selected verify wiring scope
        /// </summary>
        public VerifyWiringScope SelectedWiringScope
        {
            get { return selectedWiringScope; }
            set
            {
                if (selectedWiringScope != value)
                {
                    selectedWiringScope = value;
                    RaisePropertyChangedEvent("SelectedWiringScope");
                }
            }
        }

        /// <summary>
        /// Gets or sets addressed ballast light level in activation mode
        /// </summary>
        public BallastAddressingLightLevel AddressedBallastLightLevel
        {
            get { return addressedBallastLightLevel; }
            set
            {
                // Unlike most properties here, these three setters notify even when the value is
                // unchanged, and they use OnPropertyChanged rather than RaisePropertyChangedEvent.
                addressedBallastLightLevel = value;
                OnPropertyChanged("AddressedBallastLightLevel");
            }
        }

        /// <summary>
        /// Gets or sets unaddressed ballast light level in activation mode
        /// </summary>
        public BallastAddressingLightLevel UnaddressedBallastLightLevel
        {
            get { return unaddressedBallastLightLevel; }
            set
            {
                unaddressedBallastLightLevel = value;
                OnPropertyChanged("UnaddressedBallastLightLevel");
            }
        }

        /// <summary>
        /// Gets or sets the selected ballast light level in activation mode
        /// </summary>
        public BallastAddressingLightLevel SelectedBallastLightLevel
        {
            get { return selectedBallastLightLevel; }
            set
            {
                selectedBallastLightLevel = value;
                OnPropertyChanged("SelectedBallastLightLevel");
            }
        }

        /// <summary>
        /// Gets or sets the activation mode
        /// </summary>
        public BallastActivationMode SelectedActivationMode
        {
            get { return selectedActivationMode; }
            set
            {
                if (value != selectedActivationMode) // don't set same values
                {
                    // The change is published in the ActivateBallasts context on the activation
                    // channel, which matches this class's own subscription filter, so
                    // OnBallastActivationEvents can receive it and mirror a non-Advanced value
                    // into ActivationMode.
                    selectedActivationMode = value;
                    RaisePropertyChangedEvent("SelectedActivationMode");
                    UICommunicationEventArgs e = new UICommunicationEventArgs(
                        QuantumResiUIContext.ActivateBallasts,
                        QuantumResiUICommunicationType.ActivationEvents,
                        selectedActivationMode);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(e);
                }
            }
        }

        /// <summary>
        /// Gets or sets the ballast information fetch status
        /// </summary>
        public BallastInformationFetchStatus BallastInformationFetchStatus
        {
            get { return ballastInformationFetchStatus; }
            set
            {
                // Reset to NotFetched on every selection change, set to FetchingInProgress by
                // ReadBallastValues, then replaced by the status carried in
                // BallastValuesFetchedFromDaliLoop events.
                if (value != ballastInformationFetchStatus)
                {
                    ballastInformationFetchStatus = value;
                    RaisePropertyChangedEvent("BallastInformationFetchStatus");
                }
            }
        }

        /// <summary>
        /// Gets or sets the advance ballast parameters visibility.
        /// </summary>
        public AdvanceBallastParametersVisibility AdvanceBallastParametersVisibility
        {
            get { return advanceBallastParametersVisibility; }
            set
            {
                // Flag-style value; ToggleAdvanceBallastParametersVisibility flips individual
                // parts of it with XOR.
                if (value != advanceBallastParametersVisibility)
                {
                    advanceBallastParametersVisibility = value;
                    RaisePropertyChangedEvent("AdvanceBallastParametersVisibility");
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the command to toggle advance ballast parameters visibility
        /// </summary>
        public ICommand ToggleAdvanceBallastParametersVisibilityCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command to show advance addressing options.
        /// </summary>
        public ICommand ShowAdvanceAddressingOptionsCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command to verify ballast communication.
        /// </summary>
        public ICommand VerifyBallastCommunicationCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command to read ballast values.
        /// </summary>
        public ICommand ReadBallastValuesCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command to send ballasts to high end.
        /// </summary>
        public ICommand SendBallastsToHighEndCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command to send ballasts to low end.
        /// </summary>
        public ICommand SendBallastsToLowEndCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command to verify wiring.
        /// </summary>
        public ICommand VerifyWiringCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command to send ballasts to off.
        /// </summary>
        public ICommand SendBallastsToOffCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command to start activation.
        /// </summary>
        public ICommand StartActivationCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command to verify activation.
        /// </summary>
        public ICommand VerifyActivationCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command to process activation verification.
        /// </summary>
        public ICommand ProcessActivationVerificationCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command to exit activation verification.
        /// </summary>
        public ICommand ExitActivationVerificationCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command to exit activation.
        /// </summary>
        public ICommand ExitActivationCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command to flash next ballast.
        /// </summary>
        public ICommand FlashNextBallastCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command to flash previous ballast.
        /// </summary>
        public ICommand FlashPreviousBallastCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the command to change selected ballast light level during activation
        /// </summary>
        public ICommand ChangeSelectedBallastLightLevelInActivationCommand { get; set; }

        #endregion

        #region Overrides

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // These defaults are what SendBallastAddressingLightLevels sends if the user changes
            // nothing: addressed High, selected Flash, unaddressed Low.
            AddressedBallastLightLevel = BallastAddressingLightLevel.High;
            UnaddressedBallastLightLevel = BallastAddressingLightLevel.Low;
            SelectedBallastLightLevel = BallastAddressingLightLevel.Flash;
            // Where is deferred, so the NA filter runs each time a binding enumerates the
            // sequence; NA never appears, and Flash appears only in the selected-ballast list.
            BallastAddressingLightEnumsForSelected = Enum
                .GetValues(typeof(BallastAddressingLightLevel))
                .Cast<BallastAddressingLightLevel>()
                .Where(arg => arg != BallastAddressingLightLevel.NA);
            BallastAddressingLightEnums = Enum
                .GetValues(typeof(BallastAddressingLightLevel))
                .Cast<BallastAddressingLightLevel>()
                .Where(arg => arg != BallastAddressingLightLevel.Flash && arg != BallastAddressingLightLevel.NA);

            // The fields are set directly, so no change notification is raised for these initial
            // values.
            selectedBallastLevel = BallastLevel.HighEndTrim;
            selectedWiringScope = VerifyWiringScope.SelectedBallast;
        }

        /// <summary>
        /// Executed when the selected node changes in the MTV.
        /// </summary>
        protected override void SelectedNodeChanged()
        {
            base.SelectedNodeChanged();
            // Values read from the previous loop no longer describe the new selection.
            BallastInformationFetchStatus = BallastInformationFetchStatus.NotFetched;

            LinkNodeModelView selectedLinkNode = SelectedNode as LinkNodeModelView;

            // If we made the activation mode return to basic before
            // the screen was redrawn completely, there could be situations
            // where addressing mode was advanced and the selected node changed to ESN.
            // Setting the activation mode to basic will lead the users back to a situation where 
            // advanced ballast addressing will be blocked.
            if (selectedLinkNode == null || !selectedLinkNode.LinkType.IsDaliLink())
            {
                SelectedActivationMode = BallastActivationMode.Basic;
            }

            // These properties are computed from SelectedNode, so bindings are told to read them
            // again.
            RaisePropertyChangedEvent("SelectedLoopHasBallasts");
            RaisePropertyChangedEvent("SelectedNodePath");
            RaisePropertyChangedEvent("IsUnaddressedBallastsCountMismatch");
        }
        protected override void OnShowActivationRequiringLinksChanged()
        {
            //Showing all the ballast controlling devices.
        }
        /// <summary>
        /// Filters the displayed areas to show, only the ones that contain a processor other than a ClearConnect gateway.
        /// </summary>
        protected override bool FilterAreas(AreaModelView areaModelView)
        {
            // An area with no processors, or with only gateway processors, makes Any return false
            // and is hidden.
            return areaModelView.Area.GetAllProcessors().Any(proc => !proc.EnclosureDeviceType.IsClearConnectGateway());
        }
        #endregion

        #region Configuration Methods

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // Only the three level commands and the two flash commands get CanExecute predicates;
            // every other command here is always enabled.
            VerifyWiringCommand = new DelegateCommand<object>(VerifyWiring);
            SendBallastsToHighEndCommand = new DelegateCommand<object>(SendBallastsToHighEnd, CanSendBallastsToHighEnd);
            SendBallastsToLowEndCommand = new DelegateCommand<object>(SendBallastsToLowEnd, CanSendBallastsToLowEnd);
            SendBallastsToOffCommand = new DelegateCommand<object>(SendBallastsToOff, CanSendBallastsToOff);
            StartActivationCommand = new DelegateCommand<object>(StartActivation);
            ExitActivationCommand = new DelegateCommand<object>(ExitActivation);
            FlashNextBallastCommand = new DelegateCommand<object>(FlashNextBallast, CanFlashNextBallast);
            FlashPreviousBallastCommand = new DelegateCommand<object>(FlashPreviousBallast, CanFlashPreviousBallast);
            VerifyActivationCommand = new DelegateCommand<object>(VerifyActivation);
            ProcessActivationVerificationCommand = new DelegateCommand<object>(ProcessActivationVerification);
            ExitActivationVerificationCommand = new DelegateCommand<object>(ExitActivationVerification);
            ReadBallastValuesCommand = new DelegateCommand<object>(ReadBallastValues);
            // This command takes the enum type as its parameter, so the bound CommandParameter
            // must resolve to an AdvanceBallastParametersVisibility value.
            ToggleAdvanceBallastParametersVisibilityCommand =
                new DelegateCommand<AdvanceBallastParametersVisibility>(ToggleAdvanceBallastParametersVisibility);
            VerifyBallastCommunicationCommand = new DelegateCommand<object>(VerifyBallastCommunication);
            ChangeSelectedBallastLightLevelInActivationCommand = new DelegateCommand<object>(ChangeSelectedLightLevelDuringActivation);
            ShowAdvanceAddressingOptionsCommand = new DelegateCommand<object>(ShowAdvanceAddressingOptions);
        }

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Reacts to the Activate action selector only when it targets ActivateBallasts in the
            // Activate context; the handler's argument type selects the
            // UIEventArgs<ActivateAction> overload of OnActivateTabSelected.
            SubscribeToEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(
                OnActivateTabSelected,
                args => args.UIContext == UIContext.Activate && args.Data.Equals(ActivateAction.ActivateBallasts));

            // Activation events carry several payload types on one channel;
            // OnBallastActivationEvents dispatches on the payload's type.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnBallastActivationEvents,
                QuantumResiUICommunicationType.ActivationEvents,
                args =>
                    args.UIContext == QuantumResiUIContext.ActivateBallasts);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnBallastValuesFetchedFromDaliLoop,
                QuantumResiUICommunicationType.BallastValuesFetchedFromDaliLoop,
                args =>
                    args.UIContext == QuantumResiUIContext.ActivateBallasts);
            // The filter requires Boolean data, which is what lets EnableDisbaleScreen cast the
            // payload without checking it.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                EnableDisbaleScreen,
                QuantumResiUICommunicationType.EnableDisbaleLeftBallastActivationScreen,
                args =>
                    args.UIContext == QuantumResiUIContext.ActivateBallasts &&
                    args.Data is Boolean);
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Triggered when an object is selected.
        /// </summary>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // Selecting the Activate main tab at application level goes to the non-generic
            // OnActivateTabSelected, which also resets the screen to basic mode; base handling
            // runs afterwards in every case.
            if (eventArguments.UIContext == UIContext.Application)
            {
                ApplicationMainTab applicationMainTab = eventArguments.Data as ApplicationMainTab;

                // this selected object is routed to current screen.
                if (applicationMainTab != null && applicationMainTab == ApplicationMainTab.Activate)
                {
                    OnActivateTabSelected(eventArguments);
                }
            }

            base.OnObjectSelected(eventArguments);
        }

        /// <summary>
        /// Called when ballast values are fetched from a dali loop.
        /// </summary>
        /// <param name="args">The ui communication event arguments.</param>
        private void OnBallastValuesFetchedFromDaliLoop(UICommunicationEventArgs args)
        {
            // A null event or a payload that is not a fetch status leaves the current status
            // unchanged.
            if (args != null && args.Data is BallastInformationFetchStatus)
            {
                BallastInformationFetchStatus = (BallastInformationFetchStatus)args.Data;
            }
        }


        /// <summary>
        /// Handler to enable disable screen
        /// </summary>
        /// <param name="args"></param>
        private void EnableDisbaleScreen(UICommunicationEventArgs args)
        {
            // Any enable/disable notice ends a pending wait, whichever value it carries.
            IsWaitIconShown = false;
            IsScreenEnabled = (bool)args.Data;
        }

        /// <summary>
        /// Toggle advance ballast parameter visibility
        /// </summary>
        /// <param name="parametersToToggle">The parameters whose visibility is to be toggled</param>
        private void ToggleAdvanceBallastParametersVisibility(AdvanceBallastParametersVisibility parametersToToggle)
        {
            // XOR flips only the flags passed in: if parts A and B are visible and A is toggled, A
            // is hidden and B stays; toggling A again shows it.
            AdvanceBallastParametersVisibility ^= parametersToToggle;
        }

        /// <summary>
        /// Handler for sending a command to verify ballast communication.
        /// </summary>
        /// <param name="verificationMode">The verification mode</param>
        private void VerifyBallastCommunication(object verificationMode)
        {
            DialogHandle verifyBallastDialog = PrepareDialog("VerifyBallastCommunicationView");
            I18NStringKey dialogHeader = null;
            // Going through ToString lets the parameter be either the enum value or its name as a
            // string; a name that is not a BallastVerificationMode member makes Enum.Parse throw.
            BallastVerificationMode ballastVerificationMode =
                (BallastVerificationMode)Enum.Parse(typeof(BallastVerificationMode), verificationMode.ToString());
            if (ballastVerificationMode == BallastVerificationMode.VerificationByCustomer)
            {
                dialogHeader = (I18NStringKey)DialogHeaderStringIdForCustomerVerification;
            }
            else if (ballastVerificationMode == BallastVerificationMode.VerificationByEngineer)
            {
                dialogHeader = (I18NStringKey)DialogHeaderStringIdForEngineerVerification;
            }
            // Subscribers first hear that ballast state is changing, then receive the verification
            // mode in the window-opening event, and only then is the dialog shown.
            OnBallastStateChanging();
            UICommunicationEventArgs args =
                new UICommunicationEventArgs(
                    QuantumResiUIContext.ActivateBallasts,
                    QuantumResiUICommunicationType.VerifyBallastCommunicationWindowOpening,
                    ballastVerificationMode);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);

            //-- Show dialog
            ShowViewAsModalDialog(verifyBallastDialog, BelridorI18NReader.GetReader().GetInstance().GetString(dialogHeader));
        }

        /// <summary>
        /// Everything that needs to be done when ballast state is about to change.
        /// Set before any of the ballast activation mode buttons are pressed except keyboard shortcuts
        /// </summary>
        private void OnBallastStateChanging()
        {
            // Carries no data; its only content is the BallastStateChanging type in the
            // ActivateBallasts context.
            UICommunicationEventArgs args = new UICommunicationEventArgs(
                       QuantumResiUIContext.ActivateBallasts,
                       QuantumResiUICommunicationType.BallastStateChanging);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// show Advance Addressing dialog window
        /// </summary>
        /// <param name="obj"></param>
        private void ShowAdvanceAddressingOptions(object obj)
        {
            DialogHandle advanceAddressingDialog = PrepareDialog("AdvanceAddressingOptionsView");
            // Same order as VerifyBallastCommunication: the state-change notice goes out before
            // the dialog is shown.
            OnBallastStateChanging();
            ShowViewAsModalDialog(advanceAddressingDialog,
                BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)DialogHeaderStringIdForAdvanceAddressing));
            // The usage event is logged after the dialog call returns.
            DaldeVoUtilities.LogAppCenterEvent("ESN | Advanced Addressing Options");
        }

        /// <summary>
        /// Handler for reading ballast values.
        /// </summary>
        private void ReadBallastValues(object obj)
        {
            // The status is set before publishing so the UI shows progress at once; the result
            // arrives later through OnBallastValuesFetchedFromDaliLoop.
            BallastInformationFetchStatus = BallastInformationFetchStatus.FetchingInProgress;
            UICommunicationEventArgs args =
                new UICommunicationEventArgs(
                    QuantumResiUIContext.ActivateBallasts,
                    QuantumResiUICommunicationType.ReadBallastValuesFromDaliLoop);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// Handler for VerifyWiringCommand
        /// </summary>
        private void VerifyWiring(object obj)
        {
            // 0 is the result for empty or unparsable custom text, because TryParse writes 0 when
            // it fails.
            ushort brightnessInDali = 0;
            if (SelectedBallastLevel == BallastLevel.Custom)
            {
                if (SelectedCustomBallastLevelFormat == CustomLevelFormat.HexDecimal)
                {
                    // Hex text such as "FE" gives 254; a "0x" prefix or a value beyond the ushort
                    // range fails parsing and leaves 0.
                    ushort.TryParse(customLevelValue, NumberStyles.HexNumber, I18NManager.CurrentCulture, out brightnessInDali);
                }
                else //CustomLevelFormat.Percentage
                {
                    // Percentage text is parsed as a plain unsigned integer; a decimal point or
                    // sign makes it fail and leave 0.
                    ushort.TryParse(customLevelValue, out brightnessInDali);
                    if (brightnessInDali > 0)
                    {
                        // Maps a percentage p to (log10(p) + 1) × 253 / 3 + 1, truncated by the
                        // cast: 100 gives 254, 10 gives 168 (from 168.67) and 1 gives 85 (from
                        // 85.33). A value of 0 skips this step and stays 0.
                        brightnessInDali = (ushort)(((Math.Log10(brightnessInDali)) + 1) * 253 / 3 + 1);
                    }
                }
            }
            else
            {
                // Predefined levels are sent as the numeric value of the BallastLevel enum member.
                brightnessInDali = (ushort)SelectedBallastLevel;
            }

            OnBallastStateChanging();
            // Brightness and scope travel together in a single VerifyBallastWiring event.
            UICommunicationEventArgs args =
                new UICommunicationEventArgs(
                    QuantumResiUIContext.ActivateBallasts,
                    QuantumResiUICommunicationType.VerifyBallastWiring,
                    brightnessInDali, SelectedWiringScope);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// Change the ballast level of the selected ballast during activation
        /// </summary>
        /// <param name="arg"></param>
        public void ChangeSelectedLightLevelDuringActivation(object arg)
        {
            // The parameter must be a BallastAddressingLightLevel value; unboxing anything else,
            // such as a string, throws. The published level is a payload type that
            // OnBallastActivationEvents ignores.
            SelectedBallastLightLevel = (BallastAddressingLightLevel)arg;
            var ballastLevelChangedArgs = new UICommunicationEventArgs(
                QuantumResiUIContext.ActivateBallasts,
                    QuantumResiUICommunicationType.ActivationEvents,
                    SelectedBallastLightLevel);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(ballastLevelChangedArgs);
        }

        /// <summary>
        /// Handler for SendBallastsToHighEndCommand
        /// </summary>
        private void SendBallastsToHighEnd(object obj)
        {
            // The three send commands publish only the requested ActivationState;
            // CanChangeBallastsLevel limits them to the Exit section.
            UICommunicationEventArgs args =
                new UICommunicationEventArgs(
                    QuantumResiUIContext.ActivateBallasts,
                    QuantumResiUICommunicationType.ActivationEvents,
                    ActivationState.SendingBallastsToHighEnd);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// Handler determining if SendBallastsToHighEndCommand can execute.
        /// </summary>
        private bool CanSendBallastsToHighEnd(object obj)
        {
            return CanChangeBallastsLevel();
        }

        /// <summary>
        /// Handler for SendBallastsToLowEndCommand
        /// </summary>
        private void SendBallastsToLowEnd(object obj)
        {
            UICommunicationEventArgs args =
                new UICommunicationEventArgs(
                    QuantumResiUIContext.ActivateBallasts,
                    QuantumResiUICommunicationType.ActivationEvents,
                    ActivationState.SendingBallastsToLowEnd);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// Handler determining if SendBallastsToLowEndCommand can execute.
        /// </summary>
        private bool CanSendBallastsToLowEnd(object obj)
        {
            return CanChangeBallastsLevel();
        }

        /// <summary>
        /// Handler for SendBallastsToOffCommand
        /// </summary>
        private void SendBallastsToOff(object obj)
        {
            UICommunicationEventArgs args =
                new UICommunicationEventArgs(
                    QuantumResiUIContext.ActivateBallasts,
                    QuantumResiUICommunicationType.ActivationEvents,
                    ActivationState.SendingBallastsToOff);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// Handler determining if SendBallastsToOffCommand can execute.
        /// </summary>
        private bool CanSendBallastsToOff(object obj)
        {
            return CanChangeBallastsLevel();
        }

        /// <summary>
        /// Handler for Start Activation
        /// </summary>
        private void StartActivation(object obj)
        {
            // Moving to the preparing section first means RecalculateCommandsExecutionState then
            // disables the level commands; the initialize state and the light levels follow, and
            // the presenter's BallastsPreparedForActivation reply moves the screen to the Exit
            // section.
            CurrentActivationSection = ActivationSection.BallastPreparingForActivationSection;
            IsWaitIconShown = true;
            RecalculateCommandsExecutionState();
            UICommunicationEventArgs args1 =
                new UICommunicationEventArgs(
                    QuantumResiUIContext.ActivateBallasts,
                    QuantumResiUICommunicationType.ActivationEvents,
                    InitializeBallastsState);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args1);
            // The light levels are published after the initialize state.
            SendBallastAddressingLightLevels();
        }

        /// <summary>
        /// Sends list of ballast light levels to ballast presenter
        /// </summary>
        private void SendBallastAddressingLightLevels()
        {
            // list of 3 elements. index 0 contains AddressedBallastLightLevel,
            // index 1 contains SelectedBallastLightLevel, index 2 contains
            // UnaddressedBallastLightLevel
            List<BallastAddressingLightLevel> ballastLightLevels = new List<BallastAddressingLightLevel>(3);

            // Addressed Ballast Light Level
            ballastLightLevels.Add(AddressedBallastLightLevel);

            // Selected Ballast Light Level
            ballastLightLevels.Add(SelectedBallastLightLevel);

            // Unaddressed Ballast Light Level
            ballastLightLevels.Add(UnaddressedBallastLightLevel);

            // Receivers read positions 0, 1 and 2 as addressed, selected and unaddressed, so the
            // order of the Adds above is part of the message; this class's own handler ignores
            // list payloads.
            UICommunicationEventArgs args1 =
                new UICommunicationEventArgs(
                    QuantumResiUIContext.ActivateBallasts,
                    QuantumResiUICommunicationType.ActivationEvents,
                    ballastLightLevels);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args1);
        }

        /// <summary>
        /// Handler for Verify Activation.
        /// </summary>
        private void VerifyActivation(object obj)
        {
            // Section and state are set first, the light levels are sent next, and the initiate
            // state event goes out last.
            CurrentActivationSection = ActivationSection.VerifyActivationSection;
            CurrentActivationVerificationState = ActivationState.InitiateActivationVerification;

            SendBallastAddressingLightLevels();

            UICommunicationEventArgs args =
                new UICommunicationEventArgs(
                    QuantumResiUIContext.ActivateBallasts,
                    QuantumResiUICommunicationType.ActivationEvents,
                    CurrentActivationVerificationState);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// Handler for Process Activation Verification.
        /// </summary>
        private void ProcessActivationVerification(object obj)
        {
            // Fallback: if the current state is none of the four handled below, the next state is
            // Initiate.
            ActivationState newVerificationState = ActivationState.InitiateActivationVerification;

            // Cycle: Initiate → Start → Pause → Resume → Pause → Resume …, so after the first
            // start the same command alternates pause and resume.
            switch (CurrentActivationVerificationState)
            {
                case ActivationState.InitiateActivationVerification:
                    newVerificationState = ActivationState.StartActivationVerification;
                    break;
                case ActivationState.StartActivationVerification:
                    newVerificationState = ActivationState.PauseActivationVerification;
                    break;
                case ActivationState.PauseActivationVerification:
                    newVerificationState = ActivationState.ResumeActivationVerification;
                    break;
                case ActivationState.ResumeActivationVerification:
                    newVerificationState = ActivationState.PauseActivationVerification;
                    break;
            }

            UICommunicationEventArgs args =
                new UICommunicationEventArgs(
                    QuantumResiUIContext.ActivateBallasts,
                    QuantumResiUICommunicationType.ActivationEvents,
                    newVerificationState);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);

            // The state only advances if no handler set Cancel while the event was delivered;
            // otherwise the current state stays and the next press requests the same transition
            // again.
            if (!args.Cancel)
            {
                CurrentActivationVerificationState = newVerificationState;
            }
        }

        /// <summary>
        /// Handler for exiting activation verification.
        /// </summary>
        private void ExitActivationVerification(object obj)
        {
            // Resets locally before telling others; if the same ExitActivationVerification state
            // comes back through OnBallastActivationEvents, the repeated reset raises nothing
            // because the setters compare values first.
            CurrentActivationVerificationState = ActivationState.InitiateActivationVerification;
            CurrentActivationSection = ActivationSection.StartActivationSection;

            UICommunicationEventArgs args =
                new UICommunicationEventArgs(
                    QuantumResiUIContext.ActivateBallasts,
                    QuantumResiUICommunicationType.ActivationEvents,
                    ActivationState.ExitActivationVerification);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }


        /// <summary>
        /// Handler when exit activation mode has been clicked.
        /// </summary>
        /// <param name="obj"></param>
        private void ExitActivation(object obj)
        {
            // The cast assumes the selected node is a link node; the communicator for its link is
            // asked whether a command is still running.
            LinkNodeModelView linkNodeModelView = (LinkNodeModelView)SelectedNode;
            if (BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(linkNodeModelView.LinkNode)
                .IsCommandInProgress)
            {
                // In that case nothing is published and the wait icon is not shown.
                MessageDialogService.ShowInformation("Command is already in progress", null, false);
            }
            else
            {
                // The wait icon stays until an AddressingModeExited reply reaches
                // OnExitActivationMode.
                IsWaitIconShown = true;
                RecalculateCommandsExecutionState();
                // Advanced sessions are exited over the AdvanceBallastAddressing channel and basic
                // ones over the activation channel; the payload is the same in both.
                if (InitializeBallastsState == DevOrLinkInitializeCommand.InitializeState.IntializeAdvanced)
                {
                    UICommunicationEventArgs args =
                        new UICommunicationEventArgs(
                            QuantumResiUIContext.ActivateBallasts,
                            QuantumResiUICommunicationType.AdvanceBallastAddressing,
                            ActivationState.ExitingAddressingModeCorrectly);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                }
                else
                {
                    UICommunicationEventArgs args =
                        new UICommunicationEventArgs(
                            QuantumResiUIContext.ActivateBallasts,
                            QuantumResiUICommunicationType.ActivationEvents,
                            ActivationState.ExitingAddressingModeCorrectly);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                }
            }
        }

        /// <summary>
        /// Determines if FlashNextBallastCommand can execute.
        /// </summary>
        private bool CanFlashNextBallast(object obj)
        {
            bool returnValue = false;
            // Zero or a negative count disables the command.
            if (TotalBallastsToBeActivated > 0)
            {
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Asks the user whether to continue with a selection change while the selected loop is in addressing mode.
        /// </summary>
        /// <param name="newToBeSelectedItem"></param>
        /// <returns></returns>
        public bool VerifyIfSelectedLoopIsInAddressingModeAndUserWantsContinueWithSelectionChange(DomainObjectModelViewBase newToBeSelectedItem)
        {
            bool isDeviceSelectionChangeAllowed = true;
            // Reselecting the node that is already selected never prompts.
            if (newToBeSelectedItem != SelectedNode)
            {
                // The prompt appears only while addressing is running; answering No blocks the
                // change and any other result allows it.
                if (CurrentActivationSection == ActivationSection.ExitActivationSection)
                {
                    CustomDialogResults dialogResult = MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString((I18NStringKey)22680), CustomDialogIcons.Caution);
                    if (dialogResult == CustomDialogResults.No)
                    {
                        isDeviceSelectionChangeAllowed = false;
                    }
                }
            }
            return isDeviceSelectionChangeAllowed;
        }

        /// <summary>
        /// Handler for FlashNextBallastCommand
        /// </summary>
        private void FlashNextBallast(object obj)
        {
            // Routed like ExitActivation: advanced sessions use the AdvanceBallastAddressing
            // channel, basic ones the activation channel.
            if (InitializeBallastsState == DevOrLinkInitializeCommand.InitializeState.IntializeAdvanced)
            {
                UICommunicationEventArgs args =
                    new UICommunicationEventArgs(
                        QuantumResiUIContext.ActivateBallasts,
                        QuantumResiUICommunicationType.AdvanceBallastAddressing,
                        ActivationState.FlashingNextBallast);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
            }
            else
            {
                UICommunicationEventArgs args =
                    new UICommunicationEventArgs(
                        QuantumResiUIContext.ActivateBallasts,
                        QuantumResiUICommunicationType.ActivationEvents,
                        ActivationState.FlashingNextBallast);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
            }
        }

        /// <summary>
        /// Handler for FlashPreviousBallastCommand
        /// </summary>
        private void FlashPreviousBallast(object obj)
        {
            // Same routing as FlashNextBallast, with the previous-ballast state.
            if (InitializeBallastsState == DevOrLinkInitializeCommand.InitializeState.IntializeAdvanced)
            {
                UICommunicationEventArgs args =
                    new UICommunicationEventArgs(
                        QuantumResiUIContext.ActivateBallasts,
                        QuantumResiUICommunicationType.AdvanceBallastAddressing,
                        ActivationState.FlashingPreviousBallast);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
            }
            else
            {
                UICommunicationEventArgs args =
                    new UICommunicationEventArgs(
                        QuantumResiUIContext.ActivateBallasts,
                        QuantumResiUICommunicationType.ActivationEvents,
                        ActivationState.FlashingPreviousBallast);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
            }
        }

        /// <summary>
        /// Determines if FlashPreviousBallastCommand can execute.
        /// </summary>
        private bool CanFlashPreviousBallast(object obj)
        {
            bool returnValue = false;
            if (TotalBallastsToBeActivated > 0)
            {
                returnValue = true;
            }

            return returnValue;
        }

        #region Activation

        /// <summary>
        /// Handler when the Activate tab has been selected.
        /// </summary>
        private void OnActivateTabSelected(UIEventArgs args)
        {
            // Order: reset the section and wait icon, pick a usable loop, fall back to basic
            // initialization, then force basic mode and re-enable the screen.
            OnActivateAction();
            SelectFirstESNLoopIfAvailable();
            InitializeBallastsState = DevOrLinkInitializeCommand.InitializeState.IntializeBasic;
            EnableScreenAndShowBasicGrid();
        }

        /// <summary>
        /// Handler when the Activate tab has been selected.
        /// </summary>
        private void OnActivateAction()
        {
            CurrentActivationSection = ActivationSection.StartActivationSection;
            IsWaitIconShown = false;
        }

        /// <summary>
        /// IF the basic screen is not visible, enable the screen and show the basic grid.
        /// </summary>
        private void EnableScreenAndShowBasicGrid()
        {
            // ActivationMode is set directly; setting SelectedActivationMode also publishes the
            // change when it differs.
            this.ActivationMode = BallastActivationMode.Basic;

            SelectedActivationMode = BallastActivationMode.Basic;

            // Basic mode is only re-published when the screen had been disabled.
            if (!IsScreenEnabled)
            {
                IsScreenEnabled = true;
                ShowBasicGrid();
            }
        }

        /// <summary>
        /// Asynchronously invoke basic grid mode to "show" basic grid, so this bypassed any pending events caused
        /// from setting some UI visibilities to false
        /// </summary>
        private void ShowBasicGrid()
        {
            // Background priority runs the publish after pending higher-priority dispatcher work;
            // the new object() is only the unused callback parameter, and returning null satisfies
            // the callback's object return type.
            Dispatcher.BeginInvoke(
                new DispatcherOperationCallback(
                    param =>
                    {
                        UICommunicationEventArgs args =
                            new UICommunicationEventArgs(
                                QuantumResiUIContext.ActivateBallasts,
                                QuantumResiUICommunicationType.ActivationEvents,
                                BallastActivationMode.Basic);
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                        return null;
                    }), DispatcherPriority.Background, new object());
        }

        /// <summary>
        /// Handler for the ballast activation events.
        /// </summary>
        /// <param name="args">The ui communication event arguments.</param>
        private void OnBallastActivationEvents(UICommunicationEventArgs args)
        {
            object data = args.Data;

            // ActivationState replies, int counts and BallastActivationMode values are handled;
            // other payloads on this channel, such as light level lists, initialize states or
            // single light levels, are ignored, as are ActivationState values without a case
            // below.
            if (data is ActivationState)
            {
                ActivationState activationState = (ActivationState)data;

                switch (activationState)
                {
                    case (ActivationState.BallastsPreparedForActivation):
                        OnBallastsPreparedForActivation(args);
                        break;
                    case (ActivationState.AddressingModeExited):
                        OnExitActivationMode(args);
                        break;
                    case (ActivationState.ExitActivationVerification):
                        OnExitVerificationMode(args);
                        break;
                }
            }
            else if (data is int)
            {
                // Any int payload on this channel is taken as the number of ballasts left to
                // address.
                OnInactivatedBallastCountChanged(args);
            }
            else if (data is BallastActivationMode)
            {
                var mode = (BallastActivationMode)data;
                // Advanced mode is not applied here
                if (mode != BallastActivationMode.Advanced)
                {
                    // An incoming Advanced value leaves ActivationMode as it was.
                    ActivationMode = mode;
                }
            }
        }

        /// <summary>
        /// Activation sequence continues, show exit activation UI.
        /// </summary>
        private void OnBallastsPreparedForActivation(object obj)
        {
            // Reply to StartActivation; the Exit section enables the level commands and the
            // mismatch check.
            CurrentActivationSection = ActivationSection.ExitActivationSection;
            IsWaitIconShown = false;
            RecalculateCommandsExecutionState();
        }

        /// <summary>
        /// Activation verification is done, exit activation verification.
        /// </summary>
        private void OnExitVerificationMode(object obj)
        {
            // Same reset as ExitActivationVerification, without publishing anything.
            CurrentActivationVerificationState = ActivationState.InitiateActivationVerification;
            CurrentActivationSection = ActivationSection.StartActivationSection;
        }

        /// <summary>
        /// Activation is done, start activation pattern again.
        /// </summary>
        private void OnExitActivationMode(object obj)
        {
            // Reply to ExitActivation; refreshing command state disables the level commands now
            // that the section is no longer Exit.
            CurrentActivationSection = ActivationSection.StartActivationSection;
            IsWaitIconShown = false;
            RecalculateCommandsExecutionState();
        }

        /// <summary>
        /// Handler for a change in the number of 
        /// inactivated ballasts connected to the 
        /// selected ESN.
        /// </summary>
        /// <param name="eventArgs">The arguments for the ui communication event that notified about the change.</param>
        private void OnInactivatedBallastCountChanged(UICommunicationEventArgs eventArgs)
        {
            // The cast holds because OnBallastActivationEvents calls this only for int payloads.
            TotalBallastsToBeActivated = (int)eventArgs.Data;
        }
        #endregion

        /// <summary>
        /// Handler for the activate tab's selected UI event.
        /// </summary>
        private void OnActivateTabSelected(UIEventArgs<ActivateAction> obj)
        {
            // Unlike the non-generic overload, this leaves the wait icon, the activation mode and
            // the screen's enabled state untouched.
            CurrentActivationSection = ActivationSection.StartActivationSection;
            SelectFirstESNLoopIfAvailable();
            RaisePropertyChangedEvent("SelectedLoopHasBallasts");
            InitializeBallastsState = DevOrLinkInitializeCommand.InitializeState.IntializeBasic;
        }

        /// <summary>
        /// Selects the first ESN loop if any exists for the ActivateBallasts UI context.
        /// </summary>
        private void SelectFirstESNLoopIfAvailable()
        {
            LC linkNodeModelView = SelectedNode as LC;
            // The current selection is kept when it is a ballast link with assigned devices and
            // either the tool is offline, its device is activated, or its device is of the
            // interface type; otherwise a replacement is chosen.
            if (linkNodeModelView == null ||
                !linkNodeModelView.IsLinkTypeBallast ||
                !linkNodeModelView.LinkAssignedTo.AssignedDeviceNodes.Any() ||
                (!IsCommunicationModeOffline && !linkNodeModelView.DeviceModelView.IsActivated && !(linkNodeModelView.DeviceModelView is DeviceModelViewBase && (linkNodeModelView.DeviceModelView as DeviceModelViewBase).EnclosureDeviceInfo.EnclosureDeviceType == LME.BelridorSeeTouchESNInterface))
                )
            {
                if (SelectedNode != null)
                {
                    // The old node's selection flag is cleared in the ActivateBallasts context
                    // before it is replaced.
                    SelectedNode.IsSelected[QuantumResiUIContext.ActivateBallasts] = false;
                }

                // FirstActivatedESN re-runs its query on every read, so it is evaluated twice
                // here.
                if (FirstActivatedESN != null)
                {
                    // Takes the device's first ballast link with assigned devices; unlike the
                    // query behind FirstActivatedESN, this does not require the link to be the
                    // owner.
                    SelectedNode =
                    FirstActivatedESN.LinkNodeModelViewCollection
                        .First(p => p.IsLinkTypeBallast && p.LinkAssignedTo.AssignedDeviceNodes.Any());

                    SelectedNode.IsSelected[QuantumResiUIContext.ActivateBallasts] = true;
                }
                else
                {
                    // Leaves nothing selected when no device qualifies.
                    SelectedNode = null;
                }
            }

            // Raised every time because the property is computed and the model may have changed.
            RaisePropertyChangedEvent("FirstActivatedESN");
        }

        /// <summary>
        /// Determines if the levels of ballasts can be changed.
        /// </summary>
        private bool CanChangeBallastsLevel()
        {
            bool returnValue = true;
            // Levels can only be changed while addressing is running, that is, in the Exit
            // section.
            if (CurrentActivationSection != ActivationSection.ExitActivationSection)
            {
                returnValue = false;
            }
            return returnValue;
        }

        /// <summary>
        /// Recalculates whether the different commands can be executed.
        /// </summary>
        private void RecalculateCommandsExecutionState()
        {
            ((DelegateCommand<object>)SendBallastsToHighEndCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)SendBallastsToLowEndCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)SendBallastsToOffCommand).RaiseCanExecuteChanged();
        }

        #endregion
    }
}
