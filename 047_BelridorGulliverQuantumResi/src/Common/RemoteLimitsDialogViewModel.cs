/*
 * Runs the shade limit-setting dialog. It is a tree view model that lets the user pick an
 * activated shade and asks that shade's processor to enter limit-set mode; from there the user can
 * jog or identify the shade, send lift and tilt to typed percentages, and save open, closed or
 * horizontal-reference limits. Opening comes from the OpenRemoteLimitSetDialog event, passes a
 * firmware check and picks a shade, and the SelectedShade setter enters the mode; closing goes
 * through CleanUp, which exits only if exitRemoteLimitSetModeOnClose shows the enter succeeded.
 * After a successful enter, a link-status subscription reports when the processor leaves the mode.
 * Jogging pairs a start command with a one-second WinForms timer that sends continue commands
 * until a stop, keyed by the shared action and state fields. Every processor reply is judged
 * alike: null means failure or timeout, a non-204 header with a body means rejection, and anything
 * else is success.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using System.Windows.Input;
    using Autofac;
    using Belridor.Services.Core.LAPFramework;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.GuiFramework;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Autofac.Core;
    using Microsoft.Extensions.Logging;
    using System.Threading.Tasks;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
    using Belridor.Services.Core.LAPFramework.Enums;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using System.Threading;


    /// <summary>
    /// View model for remote Limit set.
    /// </summary>
    [BelridorLoggingAttribute]
    public class RemoteLimitsDialogViewModel : TreeViewModel, ICommandReceiver, ISynchronizeInvoke
    {
        #region Fields

        /// <summary>
        /// Root area whose AreaModelViewCollection backs SourceCollection. ReInitializeSettings
        /// sets it during Initialize, so SourceCollection can only be read after Initialize has
        /// run.
        /// </summary>
        private AreaModelView areaModelView;
        /// <summary>
        /// Backing field for SelectedShade. CommandReceived reads it directly to match ping replies
        /// against the selected shade's zone.
        /// </summary>
        private DeviceModelViewBase selectedShade;
        private AreaModelView selectedArea;
        private bool setLimitsForVenetians;
        private bool setLimitsForSoftsheer;
        /// <summary>
        /// Backing flags for the bindable Enable* properties. AssignRemoteLimits and the set-mode
        /// helpers clear them while a request is outstanding, and EnableGui turns all four back on.
        /// </summary>
        private bool enableCommands;
        private bool enableShadeSelection;
        private bool enableShadeWiggle;
        private bool enableLimitSetting;
        private bool setCustomLimits;
        /// <summary>
        /// These five flags and isLimitSetUnsuccessful drive the per-button success and failure
        /// indicators. ResetStatus clears all six together, so any action that calls it hides the
        /// earlier results.
        /// </summary>
        private bool isLiftOpenLimitSet;
        private bool isTiltOpenLimitSet;
        private bool isLiftCloseLimitSet;
        private bool isTiltCloseLimitSet;
        private bool isTiltLimitsAroundHorizontalReferenceSet;
        private bool isLimitSetUnsuccessful;
        /// <summary>
        /// Levels are stored on a 0 to 65279 scale, not as percentages. This initializer works out
        /// to 100 * 65279 / 100 = 65279, which the Level getter shows as 100 percent; lift and tilt
        /// start the same way.
        /// </summary>
        private double levelValue = MAX_LEVEL * 65279 / 100;
        private double liftValue = MAX_LEVEL * 65279 / 100;
        private double tiltValue = MAX_LEVEL * 65279 / 100;
        private bool remoteLimitSetModeActive = false; // variable which says that the remote limit set mode was started
        /// <summary>
        /// Only EnterRemoteLimitSetModeOnSelectedShade sets this to true, after a successful enter.
        /// ExitRemoteLimitSetModeOnSelectedShade and HandleLinkStatusResponse clear it again.
        /// </summary>
        private bool exitRemoteLimitSetModeOnClose;
        // variable which says that the remote limit set mode was set on the limit set dialog. This is set to false on the limit set dialog close so that
        // on closing this dialog w/o explicitly exiting the remote limit set mode, we do not do it again.
        private RemoteLimitSetOperation lastRemoteLimitSetOperation = RemoteLimitSetOperation.None;
        /// <summary>
        /// Axis (lift or tilt) of the jog in progress. The raise and lower methods set it, the
        /// timer tick reads it to send the matching continue command, and AssignRemoteLimits also
        /// overwrites it.
        /// </summary>
        private RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction action;
        /// <summary>
        /// Direction (raise or lower) of the jog in progress. The tick and the stop methods read
        /// it, so the continue and stop commands always match the start that was sent.
        /// </summary>
        private RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerState state;
        /// <summary>
        /// Created anew each time the dialog opens, with a 1000 ms interval. Until then it is null,
        /// so the jog methods that start it need the dialog to have been opened.
        /// </summary>
        private System.Windows.Forms.Timer remoteLimitSetContinueRaiseLowerTimer;
        /// <summary>
        /// Gates the tick handler. The stop path clears it before stopping the timer, so a tick
        /// that is already queued sends nothing.
        /// </summary>
        private bool isTimerRunning;
        /// <summary>
        /// Preset level names mapped to their values, filled lazily on the first read of
        /// LevelValues.
        /// </summary>
        private readonly Dictionary<string, double> levelValues = new Dictionary<string, double>();
        /// <summary>
        /// One-shot timer armed when a ping reply arrives. Any incoming command and its own expiry
        /// both dispose it.
        /// </summary>
        private System.Threading.Timer commandWaitTimer;
        /// <summary>
        /// Milliseconds the one-shot command timer waits before CommandTimeOut runs, i.e. five
        /// seconds.
        /// </summary>
        private const int CommandTimeOutInterval = 5000;
        /// <summary>
        /// Percent bounds that GetLevel clamps typed values to before scaling them to the stored
        /// range.
        /// </summary>
        private const double MIN_LEVEL = 0d;
        private const double MAX_LEVEL = 100d;
        private const int systemInSafeModeErrorMessage = 17106;//There was a problem completing this operation, therefore the system has been set to OFFLINE.
        //After correcting the problem, please go back ONLINE.
        private const int communicationModeOfflineErrorMessage = 12544; //The system needs to be online to perform this operation.
        private const int processorsUnresponsiveErrorMessage = 17072; //The system is not responding
        private const int linkNotIdleErrorMessage = 17140; //The system is currently in use
        private const int systemNotGUIProgrammedErrorMessage = 16927; //The system is not Pre-Programmed. It should be Pre-Programmed to execute this command
        private const int confirmExitRemoteLimitSetModeMessage = 17103; //If you EXIT before completing the steps to save the lower limit, the limit will not be saved. Do you wish to exit now?
        private const int shadeOfflineErrorMessage = 17104; //The selected shade is either OFFLINE or did not respond to the high end trim
        private const int systemOfflineErrorMessage = 17105; //The system is OFFLINE or did not respond to the low end trim
        private const int remoteLimitSetModeTimeOutErrorMessage = 17107; //Action Time Out
        private const int firmwareupdaterequired = 34510; // This feature is only available on Quantum Residential in processors running software version 2.3.0 or greater. Update the processor and continue to use this feature
        /// <summary>
        /// Resource id of the dialog title passed to ShowViewAsModalDialog.
        /// </summary>
        private const int SetShadeLimitsViewTitle = 16858;
        private const string processorRejectedErrorMessage = "shadeLimit.limitSetMode.processorRejectedError"; //The processor rejected the command: {0}
        /// <summary>
        /// Compared case-insensitively against the configured communication mode; any other value
        /// counts as offline.
        /// </summary>
        private const string ONLINE_MODE = "Online";
        /// <summary>
        /// Region name used both to prepare the modal dialog and to close it, so the two calls must
        /// use the same name.
        /// </summary>
        private const string RemoteLimitsDialogRegion = "RemoteLimitsDialogView";

        /// <summary>
        /// The single shared link-status subscription. A null value means no link status is
        /// subscribed, which IsLinkStatusSubscribed reports.
        /// </summary>
        private SubscribeLinkStatusRequestHandler subscribeLinkStatusRequestHandler;
        #endregion Fields
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteLimitsDialogViewModel"/> class.
        /// </summary>
        public RemoteLimitsDialogViewModel()
        {
            // The link-status handler created in SubscribeForLinkStatus receives this sequencer,
            // so its work is queued through this view model's Dispatcher.
            this.WorkSequencer = new DefaultWorkSequencer(this.Dispatcher);
        }

        #endregion Constructors
        #region Properties

        /// <summary>
        /// The setter only stores the area and raises no change notification.
        /// </summary>
        internal AreaModelView AreaModelView
        {
            get 
            {
                return this.areaModelView; 
            }
            set 
            {
                if (this.areaModelView != value)
                {
                    this.areaModelView = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected shade.
        /// </summary>
        public DeviceModelViewBase SelectedShade
        {
            get
            {
                return this.selectedShade;
            }
            set
            {
                if (this.selectedShade != value)
                {
                    // Blocks the calling thread, polling every 10 ms, until the communications
                    // manager reports no command in progress. This keeps the shade switch from
                    // interleaving with an outstanding request.
                    while (QSAddressingCommunicationsManager.Instance.GetIsCommandInProgress())
                    {
                        Thread.Sleep(10);
                    }
                    if (this.selectedShade != null)
                    {
                        // The IsSelected indexer is keyed by UIContext, so only this dialog's
                        // selection marker is cleared on the old shade.
                        this.selectedShade.IsSelected[UIContext] = false;
                    }
                    this.selectedShade = value;
                    if (this.selectedShade != null)
                    {
                        this.selectedShade.IsSelected[UIContext] = true;
                        // The venetian and soft-sheer flags are set before the enter request, so
                        // the view shows the right controls even when entering fails.
                        this.SetPropertiesBasedOnShade();
                        // Only a non-null shade triggers an enter; clearing the selection sends
                        // nothing. The caller must therefore exit the mode on the old shade first,
                        // as SelectedItemChanged does. The enter call itself does nothing unless
                        // remoteLimitSetModeActive is true.
                        EnterRemoteLimitSetModeOnSelectedShade();
                    }

                    this.RaisePropertyChangedEvent("SelectedShade");
                }
            }
        }

        /// <summary>
        /// Exposes the live subscription handler, which is null when no link status is subscribed.
        /// </summary>
        internal SubscribeLinkStatusRequestHandler SubscribeLinkStatusRequestHandler
        {
            get { return subscribeLinkStatusRequestHandler; }
        }

        private Zone SelectedZone
        {
            get
            {
                // Follows the chain shade, device, first switch-leg controller, its switch leg,
                // its zone. A null at any step yields null, and most commands below treat a null
                // zone as the signal to do nothing.
                return this.SelectedShade?.GetDevice()?.GetSwitchLegControllers()?.FirstOrDefault()?.AssignedSwitchLeg?.AssociatedZone;
            }
        }

        private uint? SelectedShadeLoadControllerId
        {
            get
            {
                return GetShadeLoadControllerId(this.SelectedShade);
            }
        }

        /// <summary>
        /// Returns the id of the device's first switch-leg controller. It returns null when the
        /// shade, its device, the controller list or its first entry is missing; an empty list also
        /// gives null through FirstOrDefault. A non-null SelectedZone implies a first controller
        /// exists, so the command methods that check the zone first can read .Value.
        /// </summary>
        private static uint? GetShadeLoadControllerId(DeviceModelViewBase shade)
        {
            if (shade == null)
            {
                return null;
            }

            DomainDeviceBase device = shade.GetDevice();
            if (device == null)
            {
                return null;
            }

            var switchLegControllers = device.GetSwitchLegControllers();
            if (switchLegControllers == null)
            {
                return null;
            }

            return switchLegControllers.FirstOrDefault()?.Id;
        }

        /// <summary>
        /// Gets or sets the selected area.
        /// </summary>
        public AreaModelView SelectedArea
        {
            get
            {
                return this.selectedArea;
            }
            // Selecting a non-null area puts the dialog into a choose-a-shade state: commands off,
            // shade selection on, default cursor, results cleared. Setting null only records the
            // value and raises the notification.
            set
            {
                if (this.selectedArea != value)
                {
                    this.selectedArea = value;
                    if (this.selectedArea != null)
                    {
                        this.EnableCommands = false;
                        this.EnableShadeSelection = true;
                        UtilityFunctions.SetDefaultCursor();
                        this.ResetStatus();
                    }
                    this.RaisePropertyChangedEvent("SelectedArea");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether SetLimitsForVenetians.
        /// </summary>
        public bool SetLimitsForVenetians
        {
            get
            {
                return this.setLimitsForVenetians;
            }

            private set
            {
                // Notifications fire only when the value actually changes. The same pattern holds
                // for every flag property below.
                if (this.setLimitsForVenetians != value)
                {
                    this.setLimitsForVenetians = value;
                    this.RaisePropertyChangedEvent("SetLimitsForVenetians");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether SetLimitsForSoftSheer.
        /// </summary>
        public bool SetLimitsForSoftSheer
        {
            get
            {
                return this.setLimitsForSoftsheer;
            }

            private set
            {
                if (this.setLimitsForSoftsheer != value)
                {
                    this.setLimitsForSoftsheer = value;
                    this.RaisePropertyChangedEvent("SetLimitsForSoftSheer");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether EnableCommands.
        /// </summary>
        public bool EnableCommands
        {
            get
            {
                return this.enableCommands;
            }

            private set
            {
                if (this.enableCommands != value)
                {
                    this.enableCommands = value;
                    this.RaisePropertyChangedEvent("EnableCommands");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether EnableShadeSelection.
        /// </summary>
        public bool EnableShadeSelection
        {
            get
            {
                return this.enableShadeSelection;
            }

            private set
            {
                if (this.enableShadeSelection != value)
                {
                    this.enableShadeSelection = value;
                    this.RaisePropertyChangedEvent("EnableShadeSelection");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether EnableShadeWiggle.
        /// </summary>
        public bool EnableShadeWiggle
        {
            get
            {
                return this.enableShadeWiggle;
            }

            private set
            {
                if (this.enableShadeWiggle != value)
                {
                    this.enableShadeWiggle = value;
                    this.RaisePropertyChangedEvent("EnableShadeWiggle");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether EnableLimitSetting.
        /// </summary>
        public bool EnableLimitSetting
        {
            get
            {
                return this.enableLimitSetting;
            }

            private set
            {
                if (this.enableLimitSetting != value)
                {
                    this.enableLimitSetting = value;
                    this.RaisePropertyChangedEvent("EnableLimitSetting");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether SetCustomLimits.
        /// </summary>
        public bool SetCustomLimits
        {
            get
            {
                return this.setCustomLimits;
            }

            private set
            {
                if (this.setCustomLimits != value)
                {
                    this.setCustomLimits = value;
                    this.RaisePropertyChangedEvent("SetCustomLimits");

                }
            }
        }

        /// <summary> Gets a value indicating whether IsLiftOpenLimitSet. </summary>
        public bool IsLiftOpenLimitSet
        {
            get
            {
                return this.isLiftOpenLimitSet;
            }
            private set
            {
                if (this.isLiftOpenLimitSet != value)
                {
                    this.isLiftOpenLimitSet = value;
                    this.RaisePropertyChangedEvent("IsLiftOpenLimitSet");
                }
            }
        }

        /// <summary> Gets a value indicating whether IsTiltOpenLimitSet. </summary>
        public bool IsTiltOpenLimitSet
        {
            get
            {
                return this.isTiltOpenLimitSet;
            }
            private set
            {
                if (this.isTiltOpenLimitSet != value)
                {
                    this.isTiltOpenLimitSet = value;
                    this.RaisePropertyChangedEvent("IsTiltOpenLimitSet");
                }
            }
        }

        /// <summary> Gets a value indicating whether IsLiftCloseLimitSet. </summary>
        public bool IsLiftCloseLimitSet
        {
            get
            {
                return this.isLiftCloseLimitSet;
            }
            private set
            {
                if (this.isLiftCloseLimitSet != value)
                {
                    this.isLiftCloseLimitSet = value;
                    this.RaisePropertyChangedEvent("IsLiftCloseLimitSet");
                }
            }
        }

        /// <summary> Gets a value indicating whether IsTiltCloseLimitSet. </summary>
        public bool IsTiltCloseLimitSet
        {
            get
            {
                return this.isTiltCloseLimitSet;
            }
            private set
            {
                if (this.isTiltCloseLimitSet != value)
                {
                    this.isTiltCloseLimitSet = value;
                    this.RaisePropertyChangedEvent("IsTiltCloseLimitSet");
                }
            }
        }

        /// <summary> Gets a value indicating whether IsTiltLimitsAroundHorizontalReferenceSet. </summary>
        public bool IsTiltLimitsAroundHorizontalReferenceSet
        {
            get
            {
                return this.isTiltLimitsAroundHorizontalReferenceSet;
            }
            private set
            {
                if (this.isTiltLimitsAroundHorizontalReferenceSet != value)
                {
                    this.isTiltLimitsAroundHorizontalReferenceSet = value;
                    this.RaisePropertyChangedEvent("IsTiltLimitsAroundHorizontalReferenceSet");
                }
            }
        }

        /// <summary> Gets a value indicating whether IsLimitSetUnsuccessful. </summary>
        public bool IsLimitSetUnsuccessful
        {
            get
            {
                return this.isLimitSetUnsuccessful;
            }
            private set
            {
                if (this.isLimitSetUnsuccessful != value)
                {
                    this.isLimitSetUnsuccessful = value;
                    this.RaisePropertyChangedEvent("IsLimitSetUnsuccessful");
                }
            }
        }

        /// <summary> Gets the level value. </summary>
        public double LevelValue
        {
            get
            {
                return this.levelValue;
            }
        }

        /// <summary> Gets the lift value. </summary>
        public double LiftValue
        {
            get
            {
                return this.liftValue;
            }
        }

        /// <summary> Gets the tilt value. </summary>
        public double TiltValue
        {
            get
            {
                return this.tiltValue;
            }
        }

        /// <summary> Gets the level values. </summary>
        public Dictionary<string, double> LevelValues
        {
            // The first read fills the dictionary from the shade defaults. If that source yields
            // nothing, the fill runs again on every read.
            get
            {
                if (this.levelValues.Count == 0)
                {
                    this.FillLevelValues();
                }

                return this.levelValues;
            }
        }

        /// <summary> Gets or sets the level. </summary>
        /// <value> The level. </value>
        public string Level 
        { 
            get
            {
                // Shown as a percent: a stored 32639.5 becomes 32639.5 * 100 / 65279 = 50,
                // formatted with the fixed-point "f" specifier in the current I18N culture.
                return string.Format(I18NManager.CurrentCulture, "{0:f}%", ConvertLevelToDisplayValue(this.levelValue));
            }
            set
            {
                // GetLevel parses the text, clamps it to 0..100 and scales it, so typing "50%"
                // stores 32639.5. No command is sent until a go-to command runs.
                this.levelValue = this.GetLevel(value);
                this.RaisePropertyChangedEvent("Level");
            }
        }

        /// <summary> Gets or sets the lift. </summary>
        /// <value> The lift. </value>
        public string Lift
        {
            get 
            {
                return string.Format(I18NManager.CurrentCulture, "{0:f}%", ConvertLevelToDisplayValue(this.liftValue));
            }
            set 
            {
                // Parsed the same way. GoToLift sends this value to lift-with-tilt shades.
                this.liftValue = this.GetLevel(value);
                this.RaisePropertyChangedEvent("Lift");
            }
        }

        /// <summary> Gets or sets the work sequencer. </summary>
        /// <value> The work sequencer. </value>
        public IWorkSequencer WorkSequencer { get; set; }

        /// <summary> Gets or sets the tilt. </summary>
        /// <value> The tilt. </value>
        public string Tilt 
        { 
            get
            {
                return string.Format(I18NManager.CurrentCulture, "{0:f}%", ConvertLevelToDisplayValue(this.tiltValue));
            }
            set
            {
                // Used only by GoToTilt. The tilt-only branch of GoToLevel sends LevelValue
                // instead.
                this.tiltValue = this.GetLevel(value);
                this.RaisePropertyChangedEvent("Tilt");
            }
        }
        /// <summary>
        /// Gets the close set shade limits dialog command.
        /// </summary>
        public ICommand CloseSetShadeLimitsDialogCommand
        {
            // All command properties are assigned once, in ConfigureCommands; the private setters
            // keep views from replacing them.
            get;
            private set;
        }
        /// <summary>
        /// Gets or sets clean up command
        /// </summary>
        public ICommand CleanUpCommand
        {
            get;
            private set;
        }

        /// <summary> Gets or sets the start remote limit set wiggle command. </summary>
        /// <value> The start remote limit set wiggle command. </value>
        public ICommand StartRemoteLimitSetWiggleCommand
        {
            get;
            private set;
        }

        /// <summary> Gets or sets the stop remote limit set wiggle command. </summary>
        /// <value> The stop remote limit set wiggle command. </value>
        public ICommand StopRemoteLimitSetWiggleCommand
        {
            get;
            private set;
        }

        /// <summary> Gets or sets the assign lift open limit command. </summary>
        /// <value> The assign lift open limit command. </value>
        public ICommand AssignLiftOpenLimitCommand
        {
            get;
            private set;
        }
        
        /// <summary> Gets or sets the assign lift close limit command. </summary>
        /// <value> The assign lift close limit command. </value>
        public ICommand AssignLiftCloseLimitCommand
        {
            get;
            private set;
        }
        
        /// <summary> Gets or sets the assign tilt open limit command. </summary>
        /// <value> The assign tilt open limit command. </value>
        public ICommand AssignTiltOpenLimitCommand
        {
            get;
            private set;
        }
        
        /// <summary> Gets or sets the assign tilt close limit command. </summary>
        /// <value> The assign tilt close limit command. </value>
        public ICommand AssignTiltCloseLimitCommand
        {
            get;
            private set;
        }
        
        /// <summary> Gets or sets the assign tilt limits around horizontal reference command. </summary>
        /// <value> The assign tilt limits around horizontal reference command. </value>
        public ICommand AssignTiltLimitsAroundHorizontalReferenceCommand
        {
            get;
            private set;
        }

        /// <summary> Gets or sets the remote limit go to level command. </summary>
        /// <value> The remote limit go to level command. </value>
        public ICommand RemoteLimitGoToLevelCommand
        {
            get;
            private set;
        }
        
        /// <summary> Gets or sets the remote limit go to lift command. </summary>
        /// <value> The remote limit go to lift command. </value>
        public ICommand RemoteLimitGoToLiftCommand
        {
            get;
            private set;
        }
        
        /// <summary> Gets or sets the remote limit go to tilt command. </summary>
        /// <value> The remote limit go to tilt command. </value>
        public ICommand RemoteLimitGoToTiltCommand
        {
            get;
            private set;
        }

        /// <summary> Gets or sets a command to show custom limits controls. </summary>
        /// <value> The show custom limits command. </value>
        public ICommand ShowCustomLimitsCommand
        {
            get;
            private set;
        }
        /// <summary> Gets or sets a command to show horizontal reference controls. </summary>
        /// <value> The show horizontal reference command. </value>
        public ICommand ShowHorizontalReferenceCommand
        {
            get;
            private set;
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Chooses which limit panel the view shows from the device class. The two motorized
        /// interior classes get the venetian controls, the two SSRB classes get the soft-sheer
        /// controls, and any other class hides both. It requires SelectedShade and its device to be
        /// non-null; the setter calls it only after its null check.
        /// </summary>
        private void SetPropertiesBasedOnShade()
        {
            switch (this.SelectedShade.GetDevice().DeviceClassType)
            {
                case DeviceClass.MotorizationInteriorShadeClass: // Soft_sheer_motorized
                case DeviceClass.MotorizationInteriorWithTiltShadeClass: // Venetian_motorized             
                    // Each case clears the other flag before setting its own, so the two flags are
                    // never both true after this runs.
                    this.SetLimitsForSoftSheer = false;
                    this.SetLimitsForVenetians = true;
                    break;

                case DeviceClass.SSRBShadeClass:
                case DeviceClass.SSRBWithTiltShadeClass:
                    this.SetLimitsForVenetians = false;
                    this.SetLimitsForSoftSheer = true;
                    break;

                default:
                    this.SetLimitsForSoftSheer = false;
                    this.SetLimitsForVenetians = false;
                    break;
            }
        }
        #region Start - Setup Methods

        /// <summary> Configure commands. </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // Every handler bound here ignores its command parameter.
            this.CloseSetShadeLimitsDialogCommand = new DelegateCommand<object>(this.CloseSetShadeLimitsDialog);
            this.CleanUpCommand = new DelegateCommand<object>(this.CleanUp);
            this.StartRemoteLimitSetWiggleCommand = new DelegateCommand<object>(this.StartRemoteLimitSetWiggle);
            this.StopRemoteLimitSetWiggleCommand = new DelegateCommand<object>(this.StopRemoteLimitSetWiggle);
            this.AssignLiftOpenLimitCommand = new DelegateCommand<object>(this.AssignLiftOpenLimit);
            this.AssignLiftCloseLimitCommand = new DelegateCommand<object>(this.AssignLiftCloseLimit);
            this.AssignTiltOpenLimitCommand = new DelegateCommand<object>(this.AssignTiltOpenLimit);
            this.AssignTiltCloseLimitCommand = new DelegateCommand<object>(this.AssignTiltCloseLimit);
            this.AssignTiltLimitsAroundHorizontalReferenceCommand = new DelegateCommand<object>(this.AssignTiltLimitsAroundHorizontalReference);
            this.RemoteLimitGoToLevelCommand = new DelegateCommand<object>(this.GoToLevel);
            this.RemoteLimitGoToLiftCommand = new DelegateCommand<object>(this.GoToLift);
            this.RemoteLimitGoToTiltCommand = new DelegateCommand<object>(this.GoToTilt);
            this.ShowCustomLimitsCommand = new DelegateCommand<object>(this.ShowCustomLimitsControls);
            this.ShowHorizontalReferenceCommand = new DelegateCommand<object>(this.ShowHorizontalReferenceControls);
        }

        /// <summary>
        /// Method to initialize the dialog view.
        /// </summary>
        public override void Initialize()
        {
            // The root area is captured only after base initialization, so SourceCollection is
            // valid only after this method returns.
            base.Initialize();
            this.ReInitializeSettings();
        }

        /// <summary> Configure event subscriptions. </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // These subscriptions drive the dialog's life: EnterRemoteLimitSetMode pings
            // processors, OpenRemoteLimitSetDialog shows the view, and the other three report
            // device or command timeouts.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.HandleEnterRemoteLimitSetModeSubscription, UICommunicationType.EnterRemoteLimitSetMode);
            // holdMessage is passed as false only for the open request; the other subscriptions
            // use the default.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.HandleOpenRemoteLimitSetDialogSubscription, UICommunicationType.OpenRemoteLimitSetDialog);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.HandleDeviceDidNotRespondSubscription, UICommunicationType.DeviceDidNotRespond);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.HandlePingDeviceCommandTimeOutSubscription, UICommunicationType.PingDeviceCommandTimeOut);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(HandleRemoteLimitSetModeCommandTimeOutSubscription, UICommunicationType.RemoteLimitSetModeCommandTimeOut);
        }

        private void FillLevelValues()
        {
            // Cleared first so a refill cannot hit a duplicate-key exception from Add. A display
            // string repeated within one parameter list would still throw ArgumentException.
            this.levelValues.Clear();

            var defaultListOfParameters =
                AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.QSShade);
            foreach (Belridor.Gulliver.InfoObjects.ReferenceInfo.ParameterValueDisplayObject value in defaultListOfParameters)
            {
                // The "Unaffected" entry is left out, so it is never offered as a target level.
                if (value.DisplayString != "Unaffected")
                {
                    this.levelValues.Add(value.DisplayString, value.DisplayValue);
                }
            }
        }
        #endregion Start - Setup Methods
        #region OverriddenCommandMethods
        /// <summary>
        /// Scales a stored level to percent: 65279 becomes 100, 32639.5 becomes 50, and 0 stays 0.
        /// </summary>
        private static double ConvertLevelToDisplayValue(double actualLevel)
        {
            return actualLevel * MAX_LEVEL / 65279;
        }

        /// <summary>
        /// Inverse of the display conversion: 25 becomes 25 * 65279 / 100 = 16319.75. There is no
        /// rounding, so stored values may be fractional.
        /// </summary>
        private static double ConvertLevelToActualValue(double displayLevel)
        {
            return displayLevel * 65279 / MAX_LEVEL;
        }

        /// <summary>
        /// Turns typed text into a stored level. Null or empty gives 0. Otherwise one trailing
        /// culture percent sign is stripped, and the number is parsed, clamped to 0..100 and
        /// scaled. For example "75%" becomes 75, stored as 48959.25; "150" clamps to 100, stored as
        /// 65279; "-5" clamps to 0.
        /// </summary>
        private double GetLevel(string level)
        {
            double value;
            if (string.IsNullOrEmpty(level))
            {
                value = MIN_LEVEL;
            }
            else
            {
                string editableValueFromUser = level;
                if (editableValueFromUser.EndsWith(I18NUtilities.PercentSymbol, false, I18NManager.CurrentCulture))
                {
                    editableValueFromUser = editableValueFromUser.Substring(0, editableValueFromUser.Length - 1);
                }

                try
                {
                    // double.Parse uses the thread's current culture, which may differ from
                    // I18NManager.CurrentCulture used for the percent check and for display.
                    value = double.Parse(editableValueFromUser);
                }
                catch (Exception ex)
                {
                    // Text that is not a number, such as "abc", takes the inner else branch and
                    // becomes 100 percent, not 0. An OverflowException becomes 0 when the text
                    // starts with the culture's negative sign, and 100 otherwise.
                    if (ex is OverflowException)
                    {
                        if (editableValueFromUser.StartsWith(I18NUtilities.NegativeSign, false, I18NManager.CurrentCulture))
                        {
                            value = MIN_LEVEL;
                        }
                        else
                        {
                            value = MAX_LEVEL;                            
                        }
                    }
                    else
                    {
                        value = MAX_LEVEL;
                    }
                }   

                // The clamp also catches parsed values outside the range, so the result always
                // lies between 0 and 65279 once scaled.
                if (value < MIN_LEVEL)
                {
                    value = MIN_LEVEL;
                }
                else if (value > MAX_LEVEL)
                {
                    value = MAX_LEVEL;
                }
            }

            return ConvertLevelToActualValue(value);
        }

        /// <summary> Resets the status. </summary>
        private void ResetStatus()
        {
            // Because the last operation becomes None, a StopRemoteLimitSetWiggle issued after
            // this sends no stop command.
            this.lastRemoteLimitSetOperation = RemoteLimitSetOperation.None;
            this.IsLiftOpenLimitSet = false;
            this.IsTiltOpenLimitSet = false;
            this.IsLiftCloseLimitSet = false;
            this.IsTiltCloseLimitSet = false;
            this.IsTiltLimitsAroundHorizontalReferenceSet = false;
            this.IsLimitSetUnsuccessful = false;
        }

        /// <summary>
        /// Finds the first activated shade that has a controlling processor, searching the
        /// top-level areas in order. A leaf area is searched directly and a non-leaf area through
        /// its child leaf list. Areas whose DescendantActivatedShadeCount is zero are skipped
        /// without looking at their devices. Returns null when no shade qualifies.
        /// </summary>
        private DeviceModelViewBase GetFirstActivatedShadeInDatabase()
        {
            DeviceModelViewBase shadeToReturn = null;
            foreach (AreaModelView areaToCheck in ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection)
            {
                if (areaToCheck.IsLeaf)
                {
                    if (areaToCheck.DescendantActivatedShadeCount >= 1)
                    {
                        foreach (DeviceModelViewBase deviceModelViewToCheck in areaToCheck.DeviceModelViewCollection)
                        {
                            if (deviceModelViewToCheck.IsShade && deviceModelViewToCheck.IsActivated && deviceModelViewToCheck.ControllingProcessor != null)
                            {
                                shadeToReturn = deviceModelViewToCheck;
                                // This break leaves only the device loop; the null checks after
                                // the inner loops carry the exit out through the outer loops.
                                break;
                            }
                        }
                    }
                }
                else
                {
                    foreach (AreaModelView childLeafAreaModelView in areaToCheck.ChildLeafAreaModelViewList)
                    {
                        if (childLeafAreaModelView.DescendantActivatedShadeCount >= 1)
                        {
                            foreach (DeviceModelViewBase deviceModelViewInChildLeafAreaModelView in childLeafAreaModelView.DeviceModelViewCollection)
                            {
                                if (deviceModelViewInChildLeafAreaModelView.IsShade && deviceModelViewInChildLeafAreaModelView.IsActivated && deviceModelViewInChildLeafAreaModelView.ControllingProcessor != null)
                                {
                                    shadeToReturn = deviceModelViewInChildLeafAreaModelView;
                                    break;
                                }
                            }

                            if (shadeToReturn != null)
                            {
                                break;
                            }
                        }
                    }
                }

                if (shadeToReturn != null)
                {
                    break;
                }
            }

            return shadeToReturn;
        }

        private void HandleEnterRemoteLimitSetModeSubscription(UICommunicationEventArgs e)
        {
            // Any mode other than "Online", in any letter case, counts as offline: the user sees
            // the offline error and the modal dialog is cleared instead of any processor being
            // pinged.
            if (!string.Equals(GulliverConfiguration.Instance.CommunicationMode, ONLINE_MODE, StringComparison.OrdinalIgnoreCase))
            {
                MessageDialogService.ShowError(
                    BelridorI18NReader.GetReader().GetInstance().GetString(communicationModeOfflineErrorMessage), false);

                var communicationsEventArgs = new UICommunicationEventArgs(UICommunicationType.ClearModalDialog);
                EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(communicationsEventArgs);
            }
            else
            {
                EnterRemoteLimitSetMode();
            }
        }

        /// <summary>
        /// Pings every processor of the first processor system, copying the collection into a new
        /// list first. Index 0 requires at least one processor system to exist. With no processors,
        /// nothing is pinged and the cursor is left unchanged.
        /// </summary>
        private void EnterRemoteLimitSetMode()
        {
            List<ProcessorModelView> gsusToPing = new List<ProcessorModelView>(ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection[0].ProcessorModelViewCollection);
            if (gsusToPing.Count > 0)
            {
                UtilityFunctions.SetWaitCursor();
                var status = ProjectModelView.GetInstance.DomainModelView.PingWithResponseState(gsusToPing);
                // The unresponsive-system error and the ClearModalDialog event follow only when
                // the returned state is one of the listed states, among them the timed-out and
                // partial answers this ping gives. When it is none of them, this method does
                // nothing further.
                if (status.ProcessorResponseStateEnum == DeviceResponseStateEnum.ResponseTimedOut ||
                    status.ProcessorResponseStateEnum == DeviceResponseStateEnum.PartialResponse ||
                    status.ProcessorResponseStateEnum == DeviceResponseStateEnum.DeviceDidNotRespond ||
                    status.ProcessorResponseStateEnum == DeviceResponseStateEnum.CommunicationFailed ||
                    status.ProcessorResponseStateEnum == DeviceResponseStateEnum.SystemOnDifferentVersion ||
                    status.ProcessorResponseStateEnum == DeviceResponseStateEnum.SystemBusy ||
                    status.ProcessorResponseStateEnum == DeviceResponseStateEnum.SystemInDifferentMode ||
                    status.ProcessorResponseStateEnum == DeviceResponseStateEnum.InstallationRunning ||
                    status.ProcessorResponseStateEnum == DeviceResponseStateEnum.SystemDBTooOldForThisVersion)
                {
                    UtilityFunctions.SetDefaultCursor();
                    MessageDialogService.ShowError(
                        BelridorI18NReader.GetReader().GetInstance().GetString(processorsUnresponsiveErrorMessage), false);

                    var communicationsEventArgs = new UICommunicationEventArgs(UICommunicationType.ClearModalDialog);
                    EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(communicationsEventArgs);
                }
            }
        }

        private void HandleOpenRemoteLimitSetDialogSubscription(UICommunicationEventArgs e)
        {
            // Set before anything else, because both the exit check and the enter call below
            // return early unless the mode is flagged active.
            remoteLimitSetModeActive = true;
            UtilityFunctions.SetWaitCursor();
            Log.LogInformation("Set shade limit mode view opened and GUI will check for processor leap version now.");
            // Any processor that needs a firmware update stops the dialog from opening; the check
            // shows its own error.
            bool isLeapVersionOfProcessorValid = CheckLeapVersionOfProcessor();
            if (isLeapVersionOfProcessorValid)
            {
                Log.LogInformation("Set shade limit mode view - processor leap version is valid.");
                // With no shade yet, assigning the first activated shade runs the SelectedShade
                // setter, which enters the mode. If no shade qualifies, the dialog opens with
                // nothing selected.
                if (this.SelectedShade == null)
                {
                    DeviceModelViewBase firstActivatedShade = GetFirstActivatedShadeInDatabase();
                    if (firstActivatedShade != null)
                    {
                        this.SelectedShade = firstActivatedShade;
                    }
                }
                else
                {
                    // A shade kept from an earlier session may still be in limit-set mode on the
                    // processor, so any leftover mode is exited before entering again.
                    ExitRemoteLimitSetModeIfRequired(this.SelectedShade);
                    EnterRemoteLimitSetModeOnSelectedShade();
                }

                // A new timer is made on every open, replacing any earlier one. It starts
                // disabled, and once started it ticks once a second.
                remoteLimitSetContinueRaiseLowerTimer = new System.Windows.Forms.Timer();
                remoteLimitSetContinueRaiseLowerTimer.Enabled = false;
                remoteLimitSetContinueRaiseLowerTimer.Interval = 1000;
                isTimerRunning = false;

                UtilityFunctions.SetDefaultCursor();
                // The view is prepared and shown only after the selected shade's enter request has
                // completed.
                DialogHandle dialogHandle = this.PrepareDialog(RemoteLimitsDialogRegion);
                this.ShowViewAsModalDialog(dialogHandle, ViewModelBase.languageManager.GetString(SetShadeLimitsViewTitle));
            }
            else
            {
                Log.LogInformation("Set shade limit mode view - processor leap version is invalid, so view not opened.");
            }
        }

        /// <summary>
        /// Change the existing Instance of the RemoteLimitSetTimer and then Start it
        /// </summary>
        private void StartFineTuneContinueTimer()
        {
            isTimerRunning = true;
            // Removing and then re-adding the handler keeps exactly one subscription, even when
            // start is called again without a stop. The timer must already exist, so this needs
            // the dialog to have been opened.
            remoteLimitSetContinueRaiseLowerTimer.Tick -= remoteLimitSetContinueRaiseLowerTimer_Tick;
            remoteLimitSetContinueRaiseLowerTimer.Tick += remoteLimitSetContinueRaiseLowerTimer_Tick;
            remoteLimitSetContinueRaiseLowerTimer.Start();
        }

        private void StopFineTuneContinueTimer()
        {
            // Cleared before the timer stops so a queued tick is ignored. The null check lets
            // CleanUp and Dispose call this when the dialog never created a timer.
            isTimerRunning = false;
            if (remoteLimitSetContinueRaiseLowerTimer != null)
            {
                remoteLimitSetContinueRaiseLowerTimer.Tick -= remoteLimitSetContinueRaiseLowerTimer_Tick;
                remoteLimitSetContinueRaiseLowerTimer.Stop();
            }
        }

        /// <summary>
        /// Subscribing to link status is how this method learns the link's current operating modes.
        /// If the reply lists RemoteLimitSet (any case), the subscription is dropped and an exit is
        /// sent for the shade's load controller; otherwise only the subscription is dropped. It
        /// does nothing unless the mode is flagged active and the shade has a controlling
        /// processor.
        /// </summary>
        private void ExitRemoteLimitSetModeIfRequired(DeviceModelViewBase shadeToBeSelected)
        {
            if (remoteLimitSetModeActive && shadeToBeSelected != null && shadeToBeSelected.ControllingProcessor != null)
            {
                // The log reads LinkNodeOnControllingProcessor.LinkNumber, so the shade must have
                // a link node at this point.
                Log.LogInformation("Set shade limit mode - on view open - Sending SubscribeForLinkStatus for processor {ProcessorFullPath} for link number {LinkNumber}",
                    shadeToBeSelected.ControllingProcessor.FullPathWithoutRootArea,
                    shadeToBeSelected.LinkNodeOnControllingProcessor.LinkNumber);
                var subscribeResponse = SubscribeForLinkStatus(shadeToBeSelected.ControllingProcessor,shadeToBeSelected);
                if (subscribeResponse != null && subscribeResponse.Body != null && subscribeResponse.Body.LinkStatus != null && subscribeResponse.Body.LinkStatus.OperatingModes != null)
                {
                    if (subscribeResponse.Body.LinkStatus.OperatingModes.Any(_ => string.Compare(_, OperatingMode.RemoteLimitSet.ToString(), true) == 0))
                    {
                        // Unsubscribing before the exit keeps the resulting mode change from
                        // reaching HandleLinkStatusResponse, which would otherwise show the
                        // timeout prompt.
                        UnsubscribeForLinkStatus(shadeToBeSelected.ControllingProcessor, shadeToBeSelected);
                        uint? loadControllerId = GetShadeLoadControllerId(shadeToBeSelected);
                        if (loadControllerId != null)
                        {
                            ExitRemoteLimitSetModeOnShade(shadeToBeSelected.ControllingProcessor, loadControllerId.Value);
                        }
                        else
                        {
                            Log.LogError("Set shade limit mode - could not resolve a load controller for shade with device id {DeviceId} on processor {ProcessorPath}; ExitShadeLimitSetMode was not sent and the shade may remain in limit-set mode.",
                                shadeToBeSelected.Id,
                                shadeToBeSelected.ControllingProcessor.FullPathWithoutRootArea);
                        }

                        // Returns so the unconditional unsubscribe below is not sent a second
                        // time.
                        return;
                    }
                }

                Log.LogInformation("Set shade limit mode - Sending UnsubscribeForLinkStatus without sending ExitRemoteLimitSetModeOnShade");
                UnsubscribeForLinkStatus(shadeToBeSelected.ControllingProcessor, shadeToBeSelected);
            }
        }

        /// <summary>
        /// Reads the firmware status of every distinct processor that controls an activated shade,
        /// in parallel. Any FirmwareUpgradeRequired makes the result false and shows a single error.
        /// With no activated shades, nothing is read and the result is true.
        /// </summary>
        private bool CheckLeapVersionOfProcessor()
        {
            List<DeviceModelViewBase> activatedShades = GetListOfActivatedShades();
            List<ProcessorModelView> distinctProcessorOfActivatedShades = GetListOfDistinctProcessorsFromActivatedShades(activatedShades);
            bool isLeapVersionValid = true;
            Parallel.ForEach(distinctProcessorOfActivatedShades,
                (processor) =>
                {
                    if(processor.ReadLeapVersion() == ProcessorStatus.FirmwareUpgradeRequired)
                    {
                        // The parallel bodies only ever write false to this shared flag, so the
                        // outcome does not depend on the order they finish in.
                        isLeapVersionValid = false;
                    }
                });
            if (!isLeapVersionValid)
            {
                MessageDialogService.ShowError(
                BelridorI18NReader.GetReader().GetInstance().GetString(firmwareupdaterequired), false);
            }

            return isLeapVersionValid;
        }

        private List<ProcessorModelView> GetListOfDistinctProcessorsFromActivatedShades(List<DeviceModelViewBase> activatedShades)
        {
            List<ProcessorModelView> distinctProcessors = new List<ProcessorModelView>();
            foreach (DeviceModelViewBase shade in activatedShades)
            {
                // List.Contains compares with Equals, so duplicates are judged by the model views'
                // equality. The order follows the first shade seen for each processor.
                if (shade.ControllingProcessor != null && !distinctProcessors.Contains(shade.ControllingProcessor))
                {
                    distinctProcessors.Add(shade.ControllingProcessor);
                }
            }

            return distinctProcessors;
        }

        /// <summary>
        /// Collects every activated shade with a controlling processor across all leaf areas,
        /// unlike GetFirstActivatedShadeInDatabase, which stops at the first.
        /// </summary>
        private List<DeviceModelViewBase> GetListOfActivatedShades()
        {
            List<DeviceModelViewBase> activatedShades = new List<DeviceModelViewBase>();
            foreach (AreaModelView areaToCheck in ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas(false))
            {
                if (areaToCheck.DescendantActivatedShadeCount >= 1)
                {
                    foreach (DeviceModelViewBase deviceModelViewToCheck in areaToCheck.DeviceModelViewCollection)
                    {
                        if (deviceModelViewToCheck.IsShade && deviceModelViewToCheck.IsActivated && deviceModelViewToCheck.ControllingProcessor != null)
                        {
                            activatedShades.Add(deviceModelViewToCheck);
                        }
                    }
                }
            }

            return activatedShades;
        }

        private void ShowCustomLimitsControls(object parameter)
        {
            // Switching panels clears earlier results, so ticks from the other panel do not carry
            // over.
            this.ResetStatus();
            this.SetCustomLimits = true;
        }

        private void ShowHorizontalReferenceControls(object parameter)
        {
            this.ResetStatus();
            // False selects the horizontal-reference panel; it is the same flag the custom-limits
            // command sets to true.
            this.SetCustomLimits = false;
        }

        #endregion OverriddenCommandMethods

        #region EventHandlers

        /// <summary>
        /// Returns the dialog to its ready state after a successful request. It calls ResetStatus,
        /// so any result flag must be set after this call, as AssignRemoteLimits and
        /// EnableGuiOnShadeOpenClosedCommandSuccess do.
        /// </summary>
        private void EnableGui()
        {
            UtilityFunctions.SetDefaultCursor();
            this.ResetStatus();
            this.EnableCommands = true;
            this.EnableShadeSelection = true;
            this.EnableShadeWiggle = true;
            this.EnableLimitSetting = true;
        }

        private void HandleDeviceDidNotRespondSubscription(UICommunicationEventArgs e)
        {
            // Acts only when the last operation was a ping, or when the event's type is
            // DisableButtonsOnEnterRemoteLimitSetModeFails. A DeviceDidNotRespond raised from
            // other flows is ignored.
            if (lastRemoteLimitSetOperation == RemoteLimitSetOperation.PingDeviceMode ||
                e.UICommunicationType == QuantumResiUICommunicationType.DisableButtonsOnEnterRemoteLimitSetModeFails)
            {
                HandleDeviceNotRespondingError();
            }
        }

        /// <summary>
        /// Re-enables only shade selection; the action buttons stay disabled, so the user picks a
        /// shade again before retrying.
        /// </summary>
        private void HandleDeviceNotRespondingError()
        {
            this.EnableShadeSelection = true;
            UtilityFunctions.SetDefaultCursor();
            this.ResetStatus();
            MessageDialogService.ShowError(
                BelridorI18NReader.GetReader().GetInstance().GetString(shadeOfflineErrorMessage), false);
        }

        /// <summary>
        /// Also serves as the common failure path, called with a null argument when a request
        /// returns null or throws. The argument is never read.
        /// </summary>
        private void HandlePingDeviceCommandTimeOutSubscription(UICommunicationEventArgs e)
        {
            UtilityFunctions.SetDefaultCursor();
            this.ResetStatus();
            this.EnableShadeSelection = true;
            MessageDialogService.ShowError(
                BelridorI18NReader.GetReader().GetInstance().GetString(systemOfflineErrorMessage), false);
        }

        /// <summary>
        /// Shows the systemInSafeModeErrorMessage text, then publishes ClearModalDialog for the
        /// open dialog.
        /// </summary>
        private void HandleRemoteLimitSetModeCommandTimeOutSubscription(UIEventArgs eventArgs)
        {
            UtilityFunctions.SetDefaultCursor();
            MessageDialogService.ShowError(
                    BelridorI18NReader.GetReader().GetInstance().GetString(systemInSafeModeErrorMessage), false);

            var communicationsEventArgs = new UICommunicationEventArgs(UICommunicationType.ClearModalDialog);
            EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(communicationsEventArgs);
        }

        /// <summary>
        /// Escape key pressed on input
        /// </summary>
        /// <param name="parameter">parameter sent with the command</param>
        protected override void EscapeKeyPressed(object parameter)
        {
            // Escape asks for confirmation instead of closing directly; the close command below
            // does not ask.
            this.PromptSubmitSetShadeLimits();
        }

        /// <summary>
        /// Delegate that is called on pressing the close command
        /// </summary>
        private void CloseSetShadeLimitsDialog(object parameter)
        {
            // Closes the popup region with no confirmation prompt.
            this.ClosePopupView(RemoteLimitsDialogRegion);
        }
        /// <summary>
        /// Function to perform all operations that need to be done when the dialog is closed
        /// </summary>
        private void CleanUp(object parameter)
        {
            // The pending command timer and the jog timer are stopped first, so neither fires
            // while the mode is being left.
            this.DisposeCommandTimer();
            this.StopFineTuneContinueTimer();
            RemoteLimitSetOperation operationToStop = this.lastRemoteLimitSetOperation;
            // True only after a successful enter that has not since been exited or timed out, so a
            // failed enter never sends an exit on close.
            if (exitRemoteLimitSetModeOnClose)
            {
                ExitRemoteLimitSetModeOnSelectedShade();
                QSAddressingCommunicationsManager.Instance.ReSetExpectancyParametersAsNeeded();
            }
            else 
            {
                // Without a successful enter, only the link-status subscription is dropped, and
                // only when a processor and a zone can be found.
                ProcessorModelView selectedProcessor = GetAssignedProcessorForSelectedShade();
                if (selectedProcessor != null && this.SelectedZone != null)
                {
                    UnsubscribeForLinkStatus(selectedProcessor, this.SelectedShade);
                }
            }

            // Cleared after the exit, because ExitRemoteLimitSetModeOnSelectedShade does nothing
            // while this flag is false.
            remoteLimitSetModeActive = false;
            // Sends the stop for the last go-to or identify, if any. StopRemoteLimitSetWiggle does
            // not check the mode flag, so it still runs here.
            this.lastRemoteLimitSetOperation = operationToStop;
            StopRemoteLimitSetWiggle(null);
        }

        /// <summary>
        /// Prompt the user to confirm the regressive operation
        /// </summary>
        internal void PromptSubmitSetShadeLimits()
        {
            CustomDialogResults results = MessageDialogService.ShowYesNo(
                ProjectModelView.GetI18NString(confirmExitRemoteLimitSetModeMessage), CustomDialogIcons.Question, null, true);
            // Any answer other than Yes leaves the dialog open and the mode unchanged.
            if (results == CustomDialogResults.Yes)
            {
                this.ClosePopupView(RemoteLimitsDialogRegion);
            }
        }

        #region GoToLevel Region

        /// <summary>
        /// delegate to Go to Level
        /// </summary>
        private void GoToLevel(object parameter)
        {
            this.GoToLevel();
        }

        /// <summary>
        /// Method to Go to Level of Shade
        /// </summary>
        internal void GoToLevel()
        {
            // Sends LevelValue as a percent through the command that fits the processor control
            // type: tilt-when-closed and lift-with-tilt send it as lift with tilt 0, while
            // lift-only and tilt-only send it alone. For example, a stored 48959.25 goes out as
            // 75. If no type matches, nothing is sent, although the previous operation has already
            // been reset.
            var shadeZone = this.SelectedZone as ShadeZone;
            if (shadeZone != null)
            {
                this.ResetOperationsBeforeShadeAdjust();
                // Recorded as a lift operation, so a later stop sends the lift stop command, even
                // for the tilt-only branch.
                this.lastRemoteLimitSetOperation = RemoteLimitSetOperation.GoToLiftLevelMode;

                var processorControlType = shadeZone.ShadeGroupAssignedTo.ShadeType.GetControlTypeForProcessor(shadeZone.ShadeGroupAssignedTo.ControlType);

                if (processorControlType.IsTiltWhenClosedControlType())
                {
                    // The lift and tilt values are passed already converted to percent; the helper
                    // does no scaling.
                    ShadeGoToShadeLevelWithTiltWhenClosedCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value, ConvertLevelToDisplayValue(this.LevelValue), 0);
                }
                else if (processorControlType.IsLiftOnlyControlType())
                {
                    // This helper reads LevelValue itself rather than taking it as an argument.
                    ShadeGotoShadeLevelCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                }
                else if (processorControlType.IsLiftWithTiltControlType())
                {
                    ShadeGoToShadeLevelWithTiltCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value, ConvertLevelToDisplayValue(this.LevelValue), 0);
                }
                else if (processorControlType.IsTiltOnlyControlType())
                {
                    // The tilt-only branch also sends LevelValue, not TiltValue.
                    ShadeGotoTiltCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                }
            }
        }

        #endregion GoToLevel Region
        #region GoToLift Region

        /// <summary>
        /// delegate to Go to Lift
        /// </summary>
        private void GoToLift(object parameter)
        {
            this.GoToLift();
        }

        /// <summary>
        /// Method to Go to Lift of Shade
        /// </summary>
        internal void GoToLift()
        {
            var shadeZone = this.SelectedZone as ShadeZone;
            if (shadeZone != null)
            {
                this.ResetOperationsBeforeShadeAdjust();
                this.lastRemoteLimitSetOperation = RemoteLimitSetOperation.GoToLiftLevelMode;
                if (shadeZone.ShadeGroupAssignedTo.ShadeType.GetControlTypeForProcessor(shadeZone.ShadeGroupAssignedTo.ControlType).IsLiftWithTiltControlType())
                {
                    // Only lift-with-tilt types move here; the lift percent goes out with tilt 0.
                    // Other types are only logged.
                    ShadeGoToShadeLevelWithTiltCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value, ConvertLevelToDisplayValue(this.LiftValue), 0);
                }
                else
                {
                    Log.LogInformation("Set Shade Limit Mode - GoToLift method called for shade group control type {ShadeGroupControlType} and shade zone control type {ShadeZoneControlType}",
                        shadeZone.ShadeGroupAssignedTo?.ControlType,
                        shadeZone.ControlType);
                }
            }
        }

        #endregion GoToLift Region
        #region GoToTilt Region

        /// <summary>
        /// delegate to Go to Tilt
        /// </summary>
        private void GoToTilt(object parameter)
        {
            this.GoToTilt();
        }

        /// <summary>
        /// Method to Go to Tilt of Shade
        /// </summary>
        internal void GoToTilt()
        {
            var shadeZone = this.SelectedZone as ShadeZone;
            if (shadeZone != null)
            {
                this.ResetOperationsBeforeShadeAdjust();
                // Recorded as tilt, so a stop sends the tilt stop command.
                this.lastRemoteLimitSetOperation = RemoteLimitSetOperation.GoToTiltLevelMode;
                if (shadeZone.ShadeGroupAssignedTo.ShadeType.GetControlTypeForProcessor(shadeZone.ShadeGroupAssignedTo.ControlType).IsLiftWithTiltControlType())
                {
                    // Lift goes out as 0 alongside the tilt percent.
                    ShadeGoToShadeLevelWithTiltCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value, 0, ConvertLevelToDisplayValue(this.TiltValue));
                }
                else
                {
                    Log.LogInformation("Set Shade Limit Mode - GoToLift method called for shade group control type {ShadeGroupControlType} and shade zone control type {ShadeZoneControlType}",
                        shadeZone.ShadeGroupAssignedTo?.ControlType,
                        shadeZone.ControlType);
                }
            }
        }

        #endregion GoToTilt Region
        /// <summary>
        /// Ends an identify (wiggle) in progress and re-enables its buttons, then clears status.
        /// Clearing status also sets the last operation to None, so callers record their own
        /// operation after this call.
        /// </summary>
        private void ResetOperationsBeforeShadeAdjust()
        {
            if (this.lastRemoteLimitSetOperation == RemoteLimitSetOperation.WiggleMode)
            {
                ShadeStopIdentifyCommand(SelectedShade.ControllingProcessor,this.SelectedShadeLoadControllerId.Value);
                EnableShadeWiggle = true;
                EnableLimitSetting = true;
            }

            this.ResetStatus();
        }

        /// <summary>
        /// Handler for assign lift open limit command
        /// </summary>
        /// <param name="parameter"> parameter sent with the command </param>
        private void AssignLiftOpenLimit(object parameter)
        {
            var shadeZone = this.SelectedZone as ShadeZone;
            if (shadeZone != null)
            {
                // On a tilt-only shade the lift buttons save tilt limits; every other control type
                // saves lift.
                if (shadeZone.ShadeGroupAssignedTo.ShadeType.GetControlTypeForProcessor(shadeZone.ShadeGroupAssignedTo.ControlType).IsTiltOnlyControlType())
                {
                    AssignRemoteLimits(RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Tilt, (RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimit.AssignOpenLimit));
                }
                else
                {
                    AssignRemoteLimits(RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Lift, (RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimit.AssignOpenLimit));
                }
            }
        }

        /// <summary>
        /// Handler for assign lift close limit command
        /// </summary>
        /// <param name="parameter"> parameter sent with the command </param>
        private void AssignLiftCloseLimit(object parameter)
        {
            var shadeZone = this.SelectedZone as ShadeZone;
            if (shadeZone != null)
            {
                if (shadeZone.ShadeGroupAssignedTo.ShadeType.GetControlTypeForProcessor(shadeZone.ShadeGroupAssignedTo.ControlType).IsTiltOnlyControlType())
                {
                    AssignRemoteLimits(RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Tilt, (RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimit.AssignClosedLimit));
                }
                else
                {
                    AssignRemoteLimits(RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Lift, (RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimit.AssignClosedLimit));
                }
            }
        }

        /// <summary>
        /// Handler for assign tilt open limit command
        /// </summary>
        /// <param name="parameter"> parameter sent with the command </param>
        private void AssignTiltOpenLimit(object parameter)
        {
            // The tilt buttons always save tilt, whatever the control type.
            AssignRemoteLimits(
                RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Tilt,
                RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimit.AssignOpenLimit);
        }

        /// <summary>
        /// Handler for assign tilt close limit command
        /// </summary>
        /// <param name="parameter"> parameter sent with the command </param>
        private void AssignTiltCloseLimit(object parameter)
        {
            AssignRemoteLimits(
                RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Tilt,
                RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimit.AssignClosedLimit);
        }

        /// <summary>
        /// Handler for assign tilt limits around horizontal reference command
        /// </summary>
        /// <param name="parameter"> parameter sent with the command </param>
        private void AssignTiltLimitsAroundHorizontalReference(object parameter)
        {
            AssignRemoteLimits(
                RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Tilt,
                RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimit.HorizontalReference);
        }

        /// <summary>
        /// Saves the horizontal reference. Exceptions are logged and turned into a null reply,
        /// which AssignRemoteLimits reports like a timeout.
        /// </summary>
        private ShadeRequestResponse AssignTiltLimitsAroundHorizontalReference(ProcessorModelView processor, uint loadControllerId)
        {
            ShadeRequestResponse response = null;
            ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
            try
            {
                response = shadeRequestHandler.ShadeLimitSaveHorizontalReferenceCommand(processor, loadControllerId.ToString());
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while sending ShadeLimitSaveHorizontalReference command on processor: {ProcessorId}.", processor.Id);
            }

            return response;
        }

        /// <summary>
        /// Method to assign remote limits
        /// </summary>
        private void AssignRemoteLimits(
            RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction action,
            RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimit limit)
        {
            // Sends the chosen save command and waits for its reply on this thread. Before
            // sending, all buttons are disabled, the wait cursor is shown, the axis is recorded
            // and the operation is set to SetLimitMode, which CommandTimeOut excludes from its
            // mode-timeout event.
            var shadeZone = this.SelectedZone as ShadeZone;
            if (this.SelectedShade != null && shadeZone != null)
            {
                this.ResetStatus();
                this.EnableCommands = false;
                this.EnableShadeSelection = false;
                this.EnableShadeWiggle = false;
                this.EnableLimitSetting = false;

                this.action = action;
                this.lastRemoteLimitSetOperation = RemoteLimitSetOperation.SetLimitMode;

                UtilityFunctions.SetWaitCursor();

                ShadeRequestResponse limitSetResponse = null;

                // The outer switch picks open, closed or horizontal reference, and the inner one
                // picks the axis; horizontal reference ignores the axis.
                switch (limit)
                {
                    case RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimit.AssignOpenLimit:

                        switch (action)
                        {
                            case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Lift:
                                limitSetResponse = AssignShadeLimitSaveOpenLift(
                                    SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                                break;

                            case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Tilt:
                                limitSetResponse = AssignShadeLimitSaveOpenTilt(
                                    SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                                break;
                        }

                        break;
                    case RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimit.AssignClosedLimit:
                        switch (action)
                        {
                            case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Lift:
                                limitSetResponse = AssignShadeLimitSaveClosedLift(
                                    SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                                break;

                            case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Tilt:
                                limitSetResponse = AssignShadeLimitSaveClosedTilt(
                                    SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                                break;
                        }

                        break;
                    case RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimit.HorizontalReference:
                        limitSetResponse = AssignTiltLimitsAroundHorizontalReference(
                            SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                        break;
                }

                // Handle only a normal response
                if (limitSetResponse != null)
                {
                    // Failure means a header whose status is not "204 NoContent" together with a
                    // non-null body; a missing header or a missing body counts as success.
                    // EnableGui runs first because it clears the flags, and the failure flag is
                    // set afterwards.
                    if (limitSetResponse.Header != null && limitSetResponse.Header.StatusCode != "204 NoContent" && limitSetResponse.Body != null)
                    {
                        EnableGui();
                        this.IsLimitSetUnsuccessful = true;
                    }
                    else
                    {
                        EnableGuiOnShadeOpenClosedCommandSuccess(action, limit, shadeZone);
                    }
                }
                else
                {
                    // A null reply, from a thrown exception or from no response, is reported as
                    // the system being offline, with shade selection re-enabled.
                    HandlePingDeviceCommandTimeOutSubscription(null);
                }
            }
        }

        /// <summary>
        /// Marks which save succeeded. On a tilt-only shade, a tilt save lights the lift indicator,
        /// matching the lift button that sent it.
        /// </summary>
        private void EnableGuiOnShadeOpenClosedCommandSuccess(
            RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction action,
            RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimit limit,
            ShadeZone shadeZone)
        {
            this.EnableGui();

            // Set the specific IsLimitSet
            var processorControlType = shadeZone.ShadeGroupAssignedTo.ShadeType.GetControlTypeForProcessor(shadeZone.ShadeGroupAssignedTo.ControlType);
            switch (limit)
            {
                case RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimit.AssignOpenLimit:
                    switch (action)
                    {
                        case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Lift:
                            this.IsLiftOpenLimitSet = true;
                            break;

                        case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Tilt:
                            if (processorControlType.IsTiltOnlyControlType())
                            {
                                this.IsLiftOpenLimitSet = true;
                            }
                            else
                            {
                                this.IsTiltOpenLimitSet = true;
                            }
                            break;
                    }

                    break;
                case RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimit.AssignClosedLimit:
                    switch (action)
                    {
                        case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Lift:
                            this.IsLiftCloseLimitSet = true;
                            break;

                        case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Tilt:
                            if (processorControlType.IsTiltOnlyControlType())
                            {
                                this.IsLiftCloseLimitSet = true;
                            }
                            else
                            {
                                this.IsTiltCloseLimitSet = true;
                            }
                            break;
                    }

                    break;
                case RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimit.HorizontalReference:
                    // Horizontal reference has its own indicator, independent of the axis.
                    this.IsTiltLimitsAroundHorizontalReferenceSet = true;
                    break;
            }
        }
        /// <summary>
        /// Handler for start wiggle command
        /// </summary>
        /// <param name="parameter"> parameter sent with the command </param>
        private void StartRemoteLimitSetWiggle(object parameter)
        {
            // Starts identify on the selected shade. The wiggle and limit buttons stay disabled
            // until a stop or the next adjustment re-enables them. The request is sent without
            // waiting for a reply.
            if (this.SelectedShade != null)
            {
                this.ResetStatus();
                this.lastRemoteLimitSetOperation = RemoteLimitSetOperation.WiggleMode;
                this.EnableShadeWiggle = false;
                this.EnableLimitSetting = false;
                ShadeStartIdentifyCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
            }
        }

        /// <summary>
        /// Handler for stop wiggle command
        /// </summary>
        /// <param name="parameter"> parameter sent with the command </param>
        private void StopRemoteLimitSetWiggle(object parameter)
        {
            // Sends the stop for whatever the last operation was: the lift raise-stop after a
            // level or lift go-to, the tilt raise-stop after a tilt go-to, and stop-identify after
            // a wiggle. With None, nothing is sent. Status is cleared afterwards, so a second call
            // sends nothing.
            if (this.SelectedZone != null)
            {
                if (this.lastRemoteLimitSetOperation == RemoteLimitSetOperation.GoToLiftLevelMode)
                {
                    ShadeLimitRaiseLiftStopCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                }
                else if (this.lastRemoteLimitSetOperation == RemoteLimitSetOperation.GoToTiltLevelMode)
                {
                    ShadeLimitRaiseTiltStopCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                }
                else if (this.lastRemoteLimitSetOperation == RemoteLimitSetOperation.WiggleMode)
                {
                    ShadeStopIdentifyCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                    EnableShadeWiggle = true;
                    EnableLimitSetting = true;
                }

                this.ResetStatus();
            }
        }

        #region RemoteLimitSetRaise Region

        /// <summary>
        /// Remote Limit Set Raise the Lift
        /// </summary>
        internal void RemoteLimitLiftSetRaise()
        {
            // Starts a lift raise jog: it ends any identify, sends the start without waiting,
            // records lift and raise for the tick and the stop, then starts the one-second
            // continue timer.
            if (this.SelectedZone != null)
            {
                this.ResetOperationsBeforeShadeAdjust();

                ShadeLimitRaiseLiftStartCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                this.action = RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Lift;
                this.state = RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerState.Raise;
                this.StartFineTuneContinueTimer();
            }
        }
        /// <summary>
        /// Remote Limit Set Raise the Tilt
        /// </summary>
        internal void RemoteLimitTiltSetRaise()
        {
            // Same sequence as the lift raise, on the tilt axis.
            if (this.SelectedZone != null)
            {
                this.ResetOperationsBeforeShadeAdjust();

                ShadeLimitRaiseTiltStartCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                this.action = RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Tilt;
                this.state = RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerState.Raise;
                this.StartFineTuneContinueTimer();
            }
        }

        #endregion RemoteLimitSetRaise Region

        #region RemoteLimitSetLower Region

        /// <summary>
        /// Remote Limit Set Lower the Lift
        /// </summary>
        internal void RemoteLimitLiftSetLower()
        {
            // Same sequence with the lower direction on lift; the tick then sends lift
            // continue-lower commands.
            if (this.SelectedZone != null)
            {
                this.ResetOperationsBeforeShadeAdjust();

                ShadeLimitLowerLiftStartCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                this.action = RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Lift;
                this.state = RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerState.Lower;
                this.StartFineTuneContinueTimer();
            }
        }

        /// <summary>
        /// Remote Limit Set Lower the Tilt
        /// </summary>
        internal void RemoteLimitTiltSetLower()
        {
            // Same sequence with the lower direction on tilt.
            if (this.SelectedZone != null)
            {
                this.ResetOperationsBeforeShadeAdjust();

                ShadeLimitLowerTiltStartCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                this.action = RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Tilt;
                this.state = RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerState.Lower;
                this.StartFineTuneContinueTimer();
            }
        }

        #endregion RemoteLimitSetLower Region

        #region RemoteLimitSetContinueRaise Region

        /// <summary>
        /// Called by the timer tick once a second while a lift raise jog runs.
        /// </summary>
        internal void RemoteLimitLiftSetContinueRaise()
        {
            if (this.SelectedZone != null)
            {
                ShadeLimitRaiseLiftContinueCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
            }
        }

        /// <summary>
        /// Tilt counterpart of the continue-raise call, also driven by the tick.
        /// </summary>
        internal void RemoteLimitTiltSetContinueRaise()
        {
            if (this.SelectedZone != null)
            {
                ShadeLimitRaiseTiltContinueCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
            }
        }

        #endregion RemoteLimitSetContinueRaise Region

        #region RemoteLimitSetContinueLower Region

        /// <summary>
        /// Called by the tick while a lift lower jog runs.
        /// </summary>
        internal void RemoteLimitLiftSetContinueLower()
        {
            if (this.SelectedZone != null)
            {
                ShadeLimitLowerLiftContinueCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
            }
        }

        internal void RemoteLimitTiltSetContinueLower()
        {
            if (this.SelectedZone != null)
            {
                ShadeLimitLowerTiltContinueCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
            }
        }

        #endregion RemoteLimitSetContinueLower Region

        #region RemoteLimitSetRaiseLowerStop Region

        internal void RemoteLimitLiftSetRaiseLowerStop()
        {
            // The timer stops before any stop command goes out, so no continue command follows the
            // stop.
            this.StopFineTuneContinueTimer();
            if (this.SelectedZone != null)
            {
                // The stop command matches the recorded direction; a state other than raise or
                // lower sends nothing.
                switch (this.state)
                {
                    case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerState.Lower:
                        ShadeLimitLowerLiftStopCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                        break;

                    case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerState.Raise:
                        ShadeLimitRaiseLiftStopCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                        break;
                }
            }
        }

        internal void RemoteLimitTiltSetRaiseLowerStop()
        {
            // Same ordering as the lift stop: the timer first, then the tilt stop matching the
            // recorded direction.
            this.StopFineTuneContinueTimer();
            if (this.SelectedZone != null)
            {
                switch (this.state)
                {
                    case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerState.Lower:
                        ShadeLimitLowerTiltStopCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                        break;

                    case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerState.Raise:
                        ShadeLimitRaiseTiltStopCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                        break;
                }
            }
        }

        #region TiltOrLift Region

        /// <summary>
        /// On tilt-only shades the lower button drives tilt; otherwise it drives lift. The two
        /// methods below apply the same choice to stop and raise.
        /// </summary>
        internal void RemoteLimitTiltOrLiftSetLower()
        {
            var shadeZone = this.SelectedZone as ShadeZone;
            if (shadeZone != null)
            {
                if (shadeZone.ShadeGroupAssignedTo.ShadeType.GetControlTypeForProcessor(shadeZone.ShadeGroupAssignedTo.ControlType).IsTiltOnlyControlType())
                {
                    RemoteLimitTiltSetLower();
                }
                else
                {
                    RemoteLimitLiftSetLower();
                }
            }
        }

        internal void RemoteLimitTiltOrLiftSetRaiseLowerStop()
        {
            var shadeZone = this.SelectedZone as ShadeZone;
            if (shadeZone != null)
            {
                if (shadeZone.ShadeGroupAssignedTo.ShadeType.GetControlTypeForProcessor(shadeZone.ShadeGroupAssignedTo.ControlType).IsTiltOnlyControlType())
                {
                    RemoteLimitTiltSetRaiseLowerStop();
                }
                else
                {
                    RemoteLimitLiftSetRaiseLowerStop();
                }
            }
        }


        internal void RemoteLimitTiltOrTiltSetRaise()
        {
            var shadeZone = this.SelectedZone as ShadeZone;
            if (shadeZone != null)
            {
                if (shadeZone.ShadeGroupAssignedTo.ShadeType.GetControlTypeForProcessor(shadeZone.ShadeGroupAssignedTo.ControlType).IsTiltOnlyControlType())
                {
                    RemoteLimitTiltSetRaise();
                }
                else
                {
                    RemoteLimitLiftSetRaise();
                }
            }
        }

        #endregion TiltOrLift Region

        #endregion RemoteLimitSetRaiseLowerStop Region

        #region CommandTimer Region

        /// <summary>
        /// Timer expiry handler
        /// </summary>
        /// <param name="stateObject"> state object </param>
        private void CommandTimeOut(object stateObject)
        {
            // Runs on a thread-pool thread when the one-shot timer expires. It disposes the timer
            // and resets the communications manager's expectancy parameters before deciding what
            // to publish.
            this.DisposeCommandTimer();
            QSAddressingCommunicationsManager.Instance.ReSetExpectancyParametersAsNeeded();
            // While the mode is active, only a pending ping is reported, as a ping timeout. Once
            // the mode is not active, a mode timeout is reported for any last operation other than
            // ping and limit save.
            if (remoteLimitSetModeActive)
            {
                if (lastRemoteLimitSetOperation == RemoteLimitSetOperation.PingDeviceMode)
                {
                    var commandEventArgs = new UICommunicationEventArgs(UICommunicationType.PingDeviceCommandTimeOut);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(commandEventArgs);
                }
            }
            else
            {
                if(lastRemoteLimitSetOperation != RemoteLimitSetOperation.PingDeviceMode &&
                    lastRemoteLimitSetOperation != RemoteLimitSetOperation.SetLimitMode)
                {
                    var commandEventArgs = new UICommunicationEventArgs(UICommunicationType.RemoteLimitSetModeCommandTimeOut);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(commandEventArgs);
                }
            }
        }

        private void DisposeCommandTimer()
        {
            // Tolerates a null timer; the field still holds its reference after disposal.
            if (this.commandWaitTimer != null)
            {
                this.commandWaitTimer.Dispose();
            }
        }

        #endregion CommandTimer Region

        /// <summary>
        /// The processor is taken from the shade's link node parent. It is null when there is no
        /// shade, no link node, or a parent that is not a ProcessorModelView.
        /// </summary>
        private ProcessorModelView GetAssignedProcessorForSelectedShade()
        {
            if (this.SelectedShade != null)
            {
                var linkNode = this.SelectedShade.LinkNodeOnControllingProcessor;
                if (linkNode != null)
                {
                    return linkNode.ParentModelView as ProcessorModelView;
                }
            }

            return null;
        }

        /// <summary>
        /// Ticks once a second while a jog runs and sends the continue command matching the
        /// recorded direction and axis. Nothing is sent once isTimerRunning is false.
        /// </summary>
        private void remoteLimitSetContinueRaiseLowerTimer_Tick(object sender, EventArgs e)
        {
            if (isTimerRunning)
            {
                switch (this.state)
                {
                    case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerState.Lower:
                        {
                            switch (this.action)
                            {
                                case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Lift:
                                    RemoteLimitLiftSetContinueLower();
                                    break;

                                case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Tilt:
                                    RemoteLimitTiltSetContinueLower();
                                    break;
                            }
                        }

                        break;

                    case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerState.Raise:
                        {
                            switch (this.action)
                            {
                                case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Lift:
                                    RemoteLimitLiftSetContinueRaise();
                                    break;

                                case RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction.Tilt:
                                    RemoteLimitTiltSetContinueRaise();
                                    break;
                            }
                        }

                        break;
                }
            }
        }

        /// <summary> Command received. </summary>
        /// <param name="command"> The command. </param>
        /// <param name="sender">  (Optional) The sender. </param>
        public void CommandReceived(IncomingCommandValue command, object sender = null)
        {
            try
            {
                // Any incoming command cancels the pending timeout before the command is examined.
                this.DisposeCommandTimer();
                // Only QSD responses carrying a ping result are handled; everything else is
                // dropped after the timer is disposed.
                if (command.IncomingCommandIdentifier.IncomingCommandType == IncomingCommandType.QSDResponse && command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.QSDDeviceRespondingForPing))
                {
                    PingLinkDeviceStatusCommand.Status responseStatus = (PingLinkDeviceStatusCommand.Status)Convert.ToUInt32(command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.QSDDeviceRespondingForPing), I18NManager.CurrentCulture);
                    // The reply's zone number must also equal the selected shade's zone id, so
                    // pings about other devices are ignored. With no selected shade this lookup
                    // throws, and the catch passes the exception to ExceptionProcessor.
                    if (command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.ZoneNumberOfResponseRequestedDevice) &&
                        Convert.ToUInt32(command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ZoneNumberOfResponseRequestedDevice)) == this.selectedShade.GetDevice().GetSwitchLegControllers()[0].AssignedSwitchLeg.AssociatedZone.Id)
                    {
                        switch (responseStatus)
                        {
                            case PingLinkDeviceStatusCommand.Status.DeviceDidNotRespond:
                                {
                                    // A shade that did not answer the ping is reported through
                                    // DeviceDidNotRespond, which
                                    // HandleDeviceDidNotRespondSubscription filters.
                                    var eventArgsDidNotRespond = new UICommunicationEventArgs(UICommunicationType.DeviceDidNotRespond);
                                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgsDidNotRespond);
                                    break;

                                }
                            case PingLinkDeviceStatusCommand.Status.DeviceResponded:
                                {
                                    // A one-shot timer: the constructor gives no period, and
                                    // Change sets a 5000 ms due time with Timeout.Infinite as the
                                    // period, so it fires once.
                                    commandWaitTimer = new System.Threading.Timer(
                                        new System.Threading.TimerCallback(this.CommandTimeOut));
                                    commandWaitTimer.Change(CommandTimeOutInterval, System.Threading.Timeout.Infinite);

                                    // The timer is armed before the enter request, so its five
                                    // seconds run alongside that request.
                                    EnterRemoteLimitSetModeOnSelectedShade();
                                    break;
                                }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Error);
            }
        }

        private void EnterRemoteLimitSetModeOnSelectedShade()
        {
            var processorModelView = this.GetAssignedProcessorForSelectedShade();
            // Sends EnterShadeLimitSetMode for the selected shade and processes the reply. It
            // needs the mode flag, a processor and a zone, or it does nothing.
            if (remoteLimitSetModeActive && processorModelView != null && SelectedZone != null)
            {
                // Cleared before sending, so that if the enter fails, closing the dialog does not
                // send an exit.
                exitRemoteLimitSetModeOnClose = false;
                // The GUI stays disabled during the request and is re-enabled only by EnableGui on
                // success or by the error handlers.
                EnableDisableGuiBeforeSetModeCommand(false);
                try
                {
                    ShadeRequestResponse response = EnterRemoteLimitSetModeOnShade(processorModelView, this.SelectedShadeLoadControllerId.Value);
                    if (response != null)
                    {
                        if (response.Header != null && response.Header.StatusCode != "204 NoContent" && response.Body != null)
                        {
                            HandleErrorForShadeLimitSetMode(response);
                        }
                        else
                        {
                            exitRemoteLimitSetModeOnClose = true;
                            // Subscribing only after success means the link-status watch covers
                            // exactly the time the shade is in limit-set mode.
                            SubscribeForLinkStatus(processorModelView, SelectedShade);
                            this.EnableGui();
                        }
                    }
                    else
                    {
                        // A null reply is reported as the system being offline, the same as an
                        // exception below.
                        HandlePingDeviceCommandTimeOutSubscription(null);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Exception occurred while sending EnterRemoteLimitSetModeOnShade.");
                    HandlePingDeviceCommandTimeOutSubscription(null);
                }
            }
        }

        /// <summary>
        /// Sets commands and shade selection together, clears status and shows the matching cursor.
        /// </summary>
        private void EnableDisableGuiBeforeSetModeCommand(bool enable)
        {
            EnableCommands = enable;
            EnableShadeSelection = enable;
            ResetStatus();
            if (enable)
            {
                UtilityFunctions.SetDefaultCursor();
            }
            else 
            {
                UtilityFunctions.SetWaitCursor();
            }
        }

        private void ExitRemoteLimitSetModeOnSelectedShade()
        {
            var processorModelView = this.GetAssignedProcessorForSelectedShade();
            if (remoteLimitSetModeActive && processorModelView != null && SelectedZone != null)
            {
                // True while the exit request runs, then set false whatever the outcome, so a
                // later close does not try again.
                exitRemoteLimitSetModeOnClose = true;
                EnableDisableGuiBeforeSetModeCommand(false);
                // Unsubscribing before the exit keeps the processor's mode change from arriving as
                // a link status and triggering the timeout prompt.
                UnsubscribeForLinkStatus(processorModelView, this.SelectedShade);
                try
                {
                    ShadeRequestResponse response = ExitRemoteLimitSetModeOnShade(processorModelView, this.SelectedShadeLoadControllerId.Value);
                    exitRemoteLimitSetModeOnClose = false;
                    if (response != null)
                    {
                        if (response.Header != null && response.Header.StatusCode != "204 NoContent" && response.Body != null)
                        {
                            HandleErrorForShadeLimitSetMode(response);
                        }
                        else
                        {
                            // Success re-enables only shade selection; the commands stay off until
                            // a shade enters the mode again.
                            EnableShadeSelection = true;
                            this.ResetStatus();
                            UtilityFunctions.SetDefaultCursor();
                        }
                    }
                    else
                    {
                        HandlePingDeviceCommandTimeOutSubscription(null);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Exception occurred while sending ExitRemoteLimitSetModeOnShade.");
                    HandlePingDeviceCommandTimeOutSubscription(null);
                }
            }
        }

        private void HandleErrorForShadeLimitSetMode(ShadeRequestResponse response)
        {
            string errorMessage = string.Empty;
            UICommunicationEventArgs communicationsEventArgs = null;
            UtilityFunctions.SetDefaultCursor();
            // Callers pass only replies with a non-null Body, because ErrorCode is read from it
            // here.
            switch ((ShadeLimitSetModeErrorCode)response.Body.ErrorCode)
            {
                // The unrated-processor and link-not-idle errors also publish ClearModalDialog
                // after the message is shown.
                case ShadeLimitSetModeErrorCode.UnratedProcessorShade:
                    errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(systemNotGUIProgrammedErrorMessage);
                    communicationsEventArgs =
                        new UICommunicationEventArgs(UICommunicationType.ClearModalDialog);
                    break;
                case ShadeLimitSetModeErrorCode.LinkNotIdle:
                    errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(linkNotIdleErrorMessage);
                    communicationsEventArgs =
                        new UICommunicationEventArgs(UICommunicationType.ClearModalDialog);
                    break;
                // A shade-offline error keeps the dialog open and lets the user pick another
                // shade.
                case ShadeLimitSetModeErrorCode.ShadeIsOfflineError:
                    EnableShadeSelection = true;
                    this.ResetStatus();
                    errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(shadeOfflineErrorMessage);
                    break;
                // Any other code shows the processor-rejected text built from the reply.
                default:
                    this.ResetStatus();
                    EnableShadeSelection = true;
                    errorMessage = GetProcessorRejectionErrorMessage(response);
                    break;
            }

            // Empty or whitespace messages are not shown. The ClearModalDialog event, when set, is
            // published after the message box.
            if(!string.IsNullOrWhiteSpace(errorMessage))
            {
                MessageDialogService.ShowError(errorMessage, false);
            }

            if (communicationsEventArgs != null)
            {
                this.EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(communicationsEventArgs);
            }
        }

        private static string GetProcessorRejectionErrorMessage(ShadeRequestResponse response)
        {
            // Prefers the body's message. When that is null or whitespace, the header status code
            // is used instead; with neither present, null goes to the format.
            string upstreamErrorMessage = string.IsNullOrWhiteSpace(response.Body?.Message) ? response.Header?.StatusCode : response.Body.Message;
            return BelridorI18NReader.GetReader().GetInstance().GetString(processorRejectedErrorMessage, upstreamErrorMessage);
        }

        /// <summary>
        /// These two ICommandReceiver callbacks take no action; timeouts are handled by
        /// CommandTimeOut instead.
        /// </summary>
        public void CommandTimeoutExpired(object sender = null)
        {
        }

        public void CommunicationFailed(object sender = null)
        {
        }

        /// <summary> Begin invoke. </summary>
        /// <param name="method"> Describes the method to use. </param>
        /// <param name="args">   The arguments. </param>
        /// <returns> An IAsyncResult. </returns>
        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            // Runs the delegate synchronously on the calling thread and casts its return value to
            // IAsyncResult, so the delegate must return one or null.
            return (IAsyncResult)method.DynamicInvoke(args);
        }

        /// <summary> End invoke. </summary>
        /// <param name="result"> The result. </param>
        /// <returns> An object. </returns>
        public object EndInvoke(IAsyncResult result)
        {
            // Returns the AsyncState of whatever BeginInvoke produced.
            return result.AsyncState;
        }

        /// <summary> Invokes. </summary>
        /// <param name="method"> Describes the method to use. </param>
        /// <param name="args">   The arguments. </param>
        /// <returns> An object. </returns>
        public object Invoke(Delegate method, object[] args)
        {
            // Invoke also runs the delegate directly on the caller's thread.
            return method.DynamicInvoke(args);
        }

        /// <summary> Gets a value indicating whether invoke required. </summary>
        /// <value> true if invoke required, false if not. </value>
        public bool InvokeRequired
        {
            get
            {
                // Always true, so callers that check it always take the Invoke or BeginInvoke
                // path.
                return true;
            }
        }

        /// <summary>
        /// Gets source collection.
        /// </summary>
        /// <value> The source collection. </value>
        public override System.Collections.ICollection SourceCollection
        {
            get
            {
                // Needs Initialize to have set AreaModelView first.
                return this.AreaModelView.AreaModelViewCollection;
            }
        }

        #endregion EventHandlers

        #region Helper Methods

        /// <summary>
        /// Method to initialize the view model
        /// </summary>
        private void ReInitializeSettings()
        {
            // Captures the current root area, assigning the field directly.
            this.areaModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
        }

        private SubscribeLinkStatusCommandResponse SubscribeForLinkStatus(ProcessorModelView processor, DeviceModelViewBase shade)
        {
            SubscribeLinkStatusCommandResponse subscribeResponse = null;

            if (shade != null)
            {
                // The handler is created once, bound to the processor and the shade's
                // communications-master link from the first call. Later calls reuse it until
                // UnsubscribeForLinkStatus clears it, even when passed another processor.
                if (subscribeLinkStatusRequestHandler == null)
                {
                    subscribeLinkStatusRequestHandler = new SubscribeLinkStatusRequestHandler(processor, shade.LinkToCommunicationsMasterDevice.Id, WorkSequencer);
                }
                // Removing and re-adding the event handler keeps it attached exactly once.
                subscribeLinkStatusRequestHandler.LinkStatusReceived -= LinkStatusHandler_ResponseReceived;
                subscribeLinkStatusRequestHandler.LinkStatusReceived += LinkStatusHandler_ResponseReceived;
                // Returns the processor's subscribe reply; ExitRemoteLimitSetModeIfRequired reads
                // its operating modes.
                subscribeResponse = subscribeLinkStatusRequestHandler.SubscribeToLinkStatus();
            }
            else
            {
                Log.LogInformation("Set Shade Limit Mode - given shade is null, so could not SubscribeForSystemStatus");
            }

            return subscribeResponse;
        }

        private void UnsubscribeForLinkStatus(ProcessorModelView processor, DeviceModelViewBase shade)
        {
            if (shade != null)
            {
                // Acts only if a subscription exists. It sends the unsubscribe for the shade's
                // link, then detaches, disposes and clears the handler, so the next subscribe
                // creates a new one.
                if (subscribeLinkStatusRequestHandler != null)
                {
                    Log.LogInformation("Stack trace:\r\n{StackTrace}", System.Environment.StackTrace);
                    var unsubscribeRequestHandler = new UnsubscribeLinkStatusRequestHandler();
                    unsubscribeRequestHandler.UnsubscribeToLinkStatus(processor, shade.LinkToCommunicationsMasterDevice.Id);
                    try
                    {
                        subscribeLinkStatusRequestHandler.LinkStatusReceived -= LinkStatusHandler_ResponseReceived;
                        subscribeLinkStatusRequestHandler.Dispose();
                        subscribeLinkStatusRequestHandler = null;
                        Log.LogInformation("Set Shade Limit Mode - cleared subscribeLinkStatusRequestHandler before sending UnsubscribeToLinkStatus");
                    }
                    catch (Exception ex)
                    {
                        // If disposing throws, the error is logged and the field keeps its value.
                        Log.LogError(ex, "Exception occurred while clearing subscribeLinkStatusRequestHandler.");
                    }
                }
            }
            else
            {
                Log.LogInformation("Set Shade Limit Mode - given shade is null, so could not UnsubscribeForSystemStatus");
            }
        }

        /// <summary>
        /// True while a link-status handler exists.
        /// </summary>
        internal bool IsLinkStatusSubscribed()
        {
            return subscribeLinkStatusRequestHandler != null;
        }

        private void LinkStatusHandler_ResponseReceived(object sender, LinkStatus response)
        {
            // Link status may arrive off the UI thread, so valid updates are posted to the
            // Dispatcher. Updates without OperatingModes are dropped here, which is why
            // HandleLinkStatusResponse reads OperatingModes without a null check.
            if (response.OperatingModes != null)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    HandleLinkStatusResponse(response);
                }));
            }
            else
            {
                Log.LogInformation("Set Shade Limit Mode - response.OperatingModes == null");
            }
        }

        private void HandleLinkStatusResponse(LinkStatus response)
        {
            if (response != null)
            {
                // Operating modes that lack RemoteLimitSet (any case) mean the link has left
                // limit-set mode, so the user is asked whether to continue.
                if (response.OperatingModes.Any(_ => string.Compare(_, OperatingMode.RemoteLimitSet.ToString(), true) == 0) == false)
                {
                    UtilityFunctions.SetDefaultCursor();
                    // Cleared so that closing after this does not send an exit for a mode that has
                    // already ended.
                    exitRemoteLimitSetModeOnClose = false;
                    CustomDialogResults results = MessageDialogService.ShowYesNo(
                        ProjectModelView.GetI18NString(remoteLimitSetModeTimeOutErrorMessage), CustomDialogIcons.Question, null, true);

                    if (results == CustomDialogResults.Yes)
                    {
                        Log.LogInformation("Set Shade Limit Mode - System timed out, so sending the unsubscribe and enter set limit command again.");
                        ProcessorModelView selectedProcessor = GetAssignedProcessorForSelectedShade();
                        if (selectedProcessor != null && this.SelectedShade != null)
                        {
                            // The old subscription is dropped first, so the enter below creates a
                            // new one through SubscribeForLinkStatus.
                            EnableDisableGuiBeforeSetModeCommand(false);
                            UnsubscribeForLinkStatus(selectedProcessor, this.SelectedShade);
                        }
                        // Runs even when no processor or shade was found; its own guard then makes
                        // it do nothing.
                        EnterRemoteLimitSetModeOnSelectedShade();
                    }
                    else
                    {
                        Log.LogInformation("Set Shade Limit Mode - System timed out, so closing the view.");
                        // Closes the popup region; exitRemoteLimitSetModeOnClose is already false,
                        // so no exit is sent.
                        this.ClosePopupView(RemoteLimitsDialogRegion);
                    }
                }
            }
        }

        /// <summary>Handles selected item change.</summary>
        /// <param name="parameter">Describes the parameter to use.</param>
        protected override void SelectedItemChanged(object parameter)
        {
            // A selection change disables all actions, stops the current shade's identify, waits
            // for communications to go idle, and exits the mode on the current shade before
            // applying the new selection.
            this.EnableCommands = false;
            EnableShadeWiggle = false;
            EnableLimitSetting = false;
            if (this.SelectedShade != null)
            {
                if(lastRemoteLimitSetOperation == RemoteLimitSetOperation.WiggleMode)
                {
                    ShadeStopIdentifyCommand(SelectedShade.ControllingProcessor, this.SelectedShadeLoadControllerId.Value);
                }
                // Polls every 10 ms on the calling thread until no command is in progress.
                while (QSAddressingCommunicationsManager.Instance.GetIsCommandInProgress())
                {
                    //wait till the comm is closed on this
                    Thread.Sleep(10);
                }
                ExitRemoteLimitSetModeOnSelectedShade();
            }
            // Selecting a shade enters the mode through the SelectedShade setter and then clears
            // the area. Selecting an area clears the shade, which only deselects it.
            if (parameter is DeviceModelViewBase)
            {
                this.SelectedShade = parameter as DeviceModelViewBase;
                this.SelectedArea = null;
            }
            else if (parameter is AreaModelView)
            {
                this.SelectedArea = parameter as AreaModelView;
                this.SelectedShade = null;
            }
        }

        /// <summary> Dispose. </summary>
        /// <param name="isDisposing"> Information describing if the is disposing. </param>
        protected override void Dispose(bool isDisposing)
        {
            // Stops the jog timer and releases the link-status handler without sending an
            // unsubscribe request to the processor, then disposes the jog timer.
            this.StopFineTuneContinueTimer();
            if (subscribeLinkStatusRequestHandler != null)
            {
                subscribeLinkStatusRequestHandler.LinkStatusReceived -= LinkStatusHandler_ResponseReceived;                
                subscribeLinkStatusRequestHandler.Dispose();
                subscribeLinkStatusRequestHandler = null;
                Log.LogInformation("Set Shade Limit Mode - cleared subscribeLinkStatusRequestHandler in Dispose");
            }
            remoteLimitSetContinueRaiseLowerTimer?.Dispose();
            remoteLimitSetContinueRaiseLowerTimer = null;
            base.Dispose(isDisposing);
        }
        #endregion #region Helper Methods

        /// <summary>
        /// Each call makes its own request handler and logs the current stack trace before sending.
        /// Exceptions are logged and turned into a null reply, which callers report as offline.
        /// </summary>
        private ShadeRequestResponse EnterRemoteLimitSetModeOnShade(ProcessorModelView processor, uint loadControllerId)
        {
            ShadeRequestResponse response = null;
            ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
            Log.LogInformation("Stack trace:\r\n{StackTrace}", System.Environment.StackTrace);
            try
            {
                response = shadeRequestHandler.EnterShadeLimitSetMode(processor, loadControllerId.ToString());
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while sending EnterShadeLimitSetMode command on processor: {ProcessorId}.", processor.Id);
            }

            return response;
        }

        /// <summary>
        /// Same pattern for leaving the mode; a null reply is again reported as offline by the
        /// caller.
        /// </summary>
        private ShadeRequestResponse ExitRemoteLimitSetModeOnShade(ProcessorModelView processor, uint loadControllerId)
        {
            ShadeRequestResponse response = null;
            ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
            Log.LogInformation("Stack trace:\r\n{StackTrace}", System.Environment.StackTrace);
            try
            {
                response = shadeRequestHandler.ExitShadeLimitSetMode(processor, loadControllerId.ToString());
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while sending ExitShadeLimitSetMode command on processor: {ProcessorId}.", processor.Id);
            }

            return response;
        }

        /// <summary>
        /// The four limit-save helpers share this pattern: a synchronous request, a logged
        /// exception, and null on failure.
        /// </summary>
        private ShadeRequestResponse AssignShadeLimitSaveOpenLift(ProcessorModelView processor, uint loadControllerId)
        {
            ShadeRequestResponse response = null;
            ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
            try
            {
                response = shadeRequestHandler.ShadeLimitSaveOpenLiftCommand(processor, loadControllerId.ToString());
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while sending ShadeLimitSaveOpenLift command on processor: {ProcessorId}.", processor.Id);
            }
            return response;
        }

        private ShadeRequestResponse AssignShadeLimitSaveOpenTilt(ProcessorModelView processor, uint loadControllerId)
        {
            ShadeRequestResponse response = null;
            ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
            try
            {
                response = shadeRequestHandler.ShadeLimitSaveOpenTiltCommand(processor, loadControllerId.ToString());
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while sending ShadeLimitSaveOpenTilt command on processor: {ProcessorId}.", processor.Id);
            }

            return response;
        }

        private ShadeRequestResponse AssignShadeLimitSaveClosedLift(ProcessorModelView processor, uint loadControllerId)
        {
            ShadeRequestResponse response = null;
            ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
            try
            {
                response = shadeRequestHandler.ShadeLimitSaveClosedLiftCommand(processor, loadControllerId.ToString());
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while sending ShadeLimitSaveClosedLift command on processor: {ProcessorId}.", processor.Id);
            }

            return response;
        }

        private ShadeRequestResponse AssignShadeLimitSaveClosedTilt(ProcessorModelView processor, uint loadControllerId)
        {
            ShadeRequestResponse response = null;
            ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
            try
            {
                response = shadeRequestHandler.ShadeLimitSaveClosedTiltCommand(processor, loadControllerId.ToString());
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while sending ShadeLimitSaveClosedTilt command on processor: {ProcessorId}.", processor.Id);
            }

            return response;
        }

        /// <summary>
        /// The jog helpers are fire-and-forget: each runs its request on the thread pool while the
        /// caller continues without waiting, and the reply is not examined.
        /// </summary>
        private async void ShadeLimitRaiseLiftStartCommand(ProcessorModelView processor, uint loadControllerId)
        {
            await Task.Run(() =>
            {
                ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
                shadeRequestHandler.ShadeLimitRaiseLiftStartCommand(processor, loadControllerId.ToString());
            });
        }

        private async void ShadeLimitRaiseTiltStartCommand(ProcessorModelView processor, uint loadControllerId)
        {
            await Task.Run(() =>
            {
                ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
                shadeRequestHandler.ShadeLimitRaiseTiltStartCommand(processor, loadControllerId.ToString());
            });
        }

        private async void ShadeLimitLowerLiftStartCommand(ProcessorModelView processor, uint loadControllerId)
        {
            await Task.Run(() =>
            {
                ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
                shadeRequestHandler.ShadeLimitLowerLiftStartCommand(processor, loadControllerId.ToString());
            });
        }

        private async void ShadeLimitLowerTiltStartCommand(ProcessorModelView processor, uint loadControllerId)
        {
            await Task.Run(() =>
            {
                ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
                Log.LogInformation("Sending ShadeLimitLowerTiltStartCommand for load controller {LoadControllerId}", loadControllerId);
                // Only this jog helper logs a null reply.
                ShadeRequestResponse response = shadeRequestHandler.ShadeLimitLowerTiltStartCommand(processor, loadControllerId.ToString());
                if (response == null)
                {
                    Log.LogInformation("Reponse for command ShadeLimitLowerTiltStartCommand is null");
                }
            });
        }

        private async void ShadeLimitRaiseLiftContinueCommand(ProcessorModelView processor, uint loadControllerId)
        {
            await Task.Run(() =>
            {
                ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
                shadeRequestHandler.ShadeLimitRaiseLiftContinueCommand(processor, loadControllerId.ToString());
            });
        }

        private async void ShadeLimitRaiseTiltContinueCommand(ProcessorModelView processor, uint loadControllerId)
        {
            await Task.Run(() =>
            {
                ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
                shadeRequestHandler.ShadeLimitRaiseTiltContinueCommand(processor, loadControllerId.ToString());
            });
        }

        private async void ShadeLimitLowerLiftContinueCommand(ProcessorModelView processor, uint loadControllerId)
        {
            await Task.Run(() =>
            {
                ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
                shadeRequestHandler.ShadeLimitLowerLiftContinueCommand(processor, loadControllerId.ToString());
            });
        }

        private async void ShadeLimitLowerTiltContinueCommand(ProcessorModelView processor, uint loadControllerId)
        {
            await Task.Run(() =>
            {
                ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
                shadeRequestHandler.ShadeLimitLowerTiltContinueCommand(processor, loadControllerId.ToString());
            });
        }

        private async void ShadeLimitRaiseLiftStopCommand(ProcessorModelView processor, uint loadControllerId)
        {
            await Task.Run(() =>
            {
                ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
                shadeRequestHandler.ShadeLimitRaiseLiftStopCommand(processor, loadControllerId.ToString());
            });
        }

        private async void ShadeLimitRaiseTiltStopCommand(ProcessorModelView processor, uint loadControllerId)
        {
            await Task.Run(() =>
            {
                ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
                shadeRequestHandler.ShadeLimitRaiseTiltStopCommand(processor, loadControllerId.ToString());
            });
        }

        private async void ShadeLimitLowerLiftStopCommand(ProcessorModelView processor, uint loadControllerId)
        {
            await Task.Run(() =>
            {
                ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
                shadeRequestHandler.ShadeLimitLowerLiftStopCommand(processor, loadControllerId.ToString());
            });
        }

        private async void ShadeLimitLowerTiltStopCommand(ProcessorModelView processor, uint loadControllerId)
        {
            await Task.Run(() =>
            {
                ShadeRequestHandler shadeRequestHandler = new ShadeRequestHandler();
                shadeRequestHandler.ShadeLimitLowerTiltStopCommand(processor, loadControllerId.ToString());
            });
        }

        /// <summary>
        /// Reads LevelValue itself and sends it as a percent, synchronously on the caller's thread;
        /// a null reply is only logged.
        /// </summary>
        private void ShadeGotoShadeLevelCommand(ProcessorModelView processor, uint loadControllerId)
        {
            double displayLevel = ConvertLevelToDisplayValue(this.LevelValue);
            Log.LogInformation("Sending GoToShadeLevel Command for load controller {LoadControllerId} with LevelValue {Level}",
                loadControllerId, displayLevel);
            ShadeRequestResponse response = new ShadeRequestHandler().GoToShadeLevelCommand(processor, loadControllerId.ToString(), displayLevel);
            if (response == null)
            {
                Log.LogInformation("Reponse for command GoToShadeLevelCommand is null");
            }
        }

        /// <summary>
        /// Also sends LevelValue rather than TiltValue; only the tilt-only branch of GoToLevel uses
        /// it.
        /// </summary>
        private void ShadeGotoTiltCommand(ProcessorModelView processor, uint loadControllerId)
        {
            double displayLevel = ConvertLevelToDisplayValue(this.LevelValue);
            Log.LogInformation("Sending GotoTilt Command for load controller {LoadControllerId} with LevelValue {Level}",
                loadControllerId, displayLevel);
            ShadeRequestResponse response = new ShadeRequestHandler().GoToTiltCommand(processor, loadControllerId.ToString(), displayLevel);
            if (response == null)
            {
                Log.LogInformation("Reponse for command GotoTiltCommand is null");
            }
        }

        /// <summary>
        /// Values arrive already in percent, because callers convert before calling.
        /// </summary>
        private void ShadeGoToShadeLevelWithTiltCommand(ProcessorModelView processor, uint loadControllerId, double liftValue, double tiftValue)
        {
            Log.LogInformation("Sending GoToShadeLevelWithTilt Command for load controller {LoadControllerId} with liftValue {LiftValue} and tiltValue {TiltValue}",
                loadControllerId, liftValue, tiftValue);
            ShadeRequestResponse response = new ShadeRequestHandler().GoToShadeLevelWithTiltCommand(processor, loadControllerId.ToString(), liftValue, tiftValue);
            if (response == null)
            {
                Log.LogInformation("Reponse for command GoToShadeLevelWithTiltCommand is null");
            }
        }

        /// <summary>
        /// Same as the lift-with-tilt helper but with the tilt-when-closed request; the values are
        /// already percentages.
        /// </summary>
        private void ShadeGoToShadeLevelWithTiltWhenClosedCommand(ProcessorModelView processor, uint loadControllerId, double liftValue, double tiftValue)
        {
            Log.LogInformation("Sending GoToShadeLevelWithTiltWhenClosed Command for load controller {LoadControllerId} with liftValue {LiftValue} and tiltValue {TiltValue}",
                loadControllerId, liftValue, tiftValue);
            ShadeRequestResponse response = new ShadeRequestHandler().GoToShadeLevelWithTiltWhenClosedCommand(processor, loadControllerId.ToString(), liftValue, tiftValue);
            if (response == null)
            {
                Log.LogInformation("Reponse for command GoToShadeLevelWithTiltWhenClosedCommand is null");
            }
        }

        /// <summary>
        /// Identify start and stop run on the thread pool; the caller does not wait for the reply.
        /// </summary>
        private async void ShadeStartIdentifyCommand(ProcessorModelView processor, uint loadControllerId)
        {
            await Task.Run(() =>
            {
                Log.LogInformation("Sending ShadeStartIdentifyCommand Command for load controller {LoadControllerId}", loadControllerId);
                ShadeRequestResponse response = new ShadeRequestHandler().StartIdentifyShadeCommand(processor, loadControllerId.ToString());
                if (response == null)
                {
                    Log.LogInformation("Reponse for command ShadeStartIdentifyCommand is null");
                }
            });
        }

        private async void ShadeStopIdentifyCommand(ProcessorModelView processor, uint loadControllerId)
        {
            await Task.Run(() =>
            {
                Log.LogInformation("Sending ShadeStopIdentifyCommand Command for load controller {LoadControllerId}", loadControllerId);
                ShadeRequestResponse response = new ShadeRequestHandler().StopIdentifyShadeCommand(processor, loadControllerId.ToString());
                if (response == null)
                {
                    Log.LogInformation("Reponse for command ShadeStopIdentifyCommand is null");
                }
            });
        }

        /// <summary>
        /// Static logger shared by all instances.
        /// </summary>
        private static ILogger<RemoteLimitsDialogViewModel> Log
        {
            get {  return BelridorLogging<RemoteLimitsDialogViewModel>.Log; }
        }

        /// <summary>
        /// Records the last user action and becomes None after ResetStatus. PingDeviceMode and
        /// SetLimitMode decide how CommandTimeOut reports a timeout; the go-to and wiggle values
        /// decide which stop command StopRemoteLimitSetWiggle sends.
        /// </summary>
        private enum RemoteLimitSetOperation
        {
            None = 0,
            PingDeviceMode = 1,
            GoToLiftLevelMode = 2,
            GoToTiltLevelMode = 3,
            SetLimitMode = 4,
            WiggleMode = 5,
        }
    }

    #endregion Class
}
