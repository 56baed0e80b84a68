/*
 * Drives a modal dialog that reads and changes one shade's IHA fabric-thickness and tube-diameter
 * settings over a live connection to the processors. HandleOpenRemoteIHADialog opens it only when
 * the communication mode is online and every processor answers a ping. Picking a shade runs
 * PingShade, which pings the shade on its link and requests its properties. Each outgoing request
 * records a RemoteIHAOperation and starts a one-shot commandWaitTimer. Replies through
 * CommandReceived or property-change notifications dispose that timer, and CommandTimeOut reports
 * whichever operation is still pending.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using DeviceClassType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// View model for the dialog's area and shade tree and its controls. It is also the
    /// ICommandReceiver handed to PingShadeOnLink, so ping replies come back through
    /// CommandReceived.
    /// </summary>
    public class RemoteIHADialogViewModel : TreeViewModel, ICommandReceiver,
        ISynchronizeInvoke
    {
        #region Constants

        /// <summary>
        /// The request now waiting for a reply. CommandTimeOut, CommandReceived and the
        /// property-change handler branch on it, and ResetGUI returns it to None, so a late reply
        /// no longer completes a ping or a save.
        /// </summary>
        private enum RemoteIHAOperation { None, ShadePinged, DefaultIHASettingsSaved, IHASettingsSaved };

        /// <summary>
        /// Raw levels passed to GoToLevel and GoToLevelOnProcessor by the close, calibration and
        /// open buttons; CALIBRATION_POINT also serves the half-way button for all shades.
        /// </summary>
        private const double CLOSE_LIMIT = 0;
        private const double CALIBRATION_POINT = 32639;
        private const double OPEN_LIMIT = 65279;

        /// <summary>
        /// Milliseconds commandWaitTimer waits for a reply before CommandTimeOut runs, so 5000
        /// gives five seconds.
        /// </summary>
        private const int COMMAND_TIMEOUT_INTERVAL = 5000;

        /// <summary>
        /// I18N string keys. Each is cast to I18NStringKey and looked up through the I18N reader
        /// for error dialogs, warnings and unit labels.
        /// </summary>
        private const int communicationModeOfflineErrorMessage = 12544;
        private const int processorsUnresponsiveErrorMessage = 17072;
        private const int shadeOfflineErrorMessage = 17104;
        private const int systemOfflineErrorMessage = 17105;
        private const int alignmentSettingsNotSaved = 18262;
        private const int alignmentSettingsNotFetched = 18268;
        private const int venetianBlindsNotSupportedErrorMessage = 26586;
        private const int cellularShadesNotSupportedErrorMessage = 18246;
        private const int draperyTracksNotSupportedErrorMessage = 18001;
        private const int qedShadesNotSupportedErrorMessage = 26955;
        private const int tensionShadesNotSupportedErrorMessage = 18002;
        private const int roller200CWLimitedIHASupportMessage = 18003;
        private const int presetForIHANotCreatedErrorMessage = 18183;
        private const int invalidFabricThicknessErrorMessage = 18005;
        private const int invalidTubeDiameterErrorMessage = 18006;
        private const int invalidMeasurementsErrorMessage = 18007;
        private const int confirmCloseRemoteIHADialogMessage = 17640;
        private const int measurementUnit = 17678;
        private const int smallMeasurementUnit = 17682;
        private const int metricMeasurementUnit = 17738;
        private const int metricSmallMeasurementUnit = 17739;
        private const int fashionShadesNotSupportedErrorMessage = 23819;
        private const int sawDustShadesNotSupportedErrorMessage = 33971;
        private const int notIHASupportedErrorMessage = 36546;

        /// <summary>
        /// Compared case-insensitively with the configured communication mode; any other mode keeps
        /// the dialog from opening.
        /// </summary>
        private const string ONLINE_MODE = "Online";

        #endregion

        #region Fields

        /// <summary>
        /// Root of the area tree shown in the dialog; Initialize fills it, and SourceCollection
        /// reads its child areas.
        /// </summary>
        private AreaModelView areaModelView;
        /// <summary>
        /// Runtime object of the selected shade's first switch-leg controller. Every shade request
        /// goes through it, and the current tube radius, fabric thickness and roller type are read
        /// from it.
        /// </summary>
        private SwitchLegControllerRuntimeDomainObject selectedShadeRuntimeDomainObject;
        /// <summary>
        /// Stored measurement record of that controller's switch leg. The metric branches multiply
        /// by 25.4 when reading it and divide when writing it, and a negative limit means none has
        /// been recorded.
        /// </summary>
        private ShadeSwitchLeg selectedShadeSwitchLeg;
        private DeviceModelViewBase selectedShade;
        private AreaModelView selectedArea;
        private bool isDefaultIHASettingEnabled;
        private bool areDefaultIHASettingsSaved;
        private bool isGoToLevelEnabled;
        private bool isIHASettingsCalculationEnabled;
        private bool areMeasurementsSaved;
        private bool isShadeSelectionEnabled;
        private bool areCurrentIHASettingsVisible;
        private bool isIHASettingEnabled;
        private bool areIHASettingsSaved;
        /// <summary>
        /// Measured positions in display units. -1 marks an empty or unparsable entry, which the
        /// string properties show as empty text.
        /// </summary>
        private double closeLimit;
        private double calibrationPoint;
        private double openLimit;
        /// <summary>
        /// Settings in display units: fabricThickness is a whole number and tubeDiameter is shown
        /// to three decimals. -1 again means empty.
        /// </summary>
        private int fabricThickness;
        private double tubeDiameter;
        /// <summary>
        /// Pending request, always set just before a timer is started.
        /// </summary>
        private RemoteIHAOperation lastRemoteIHAOperation;
        /// <summary>
        /// A fresh instance is created for each request; DisposeCommandTimer stops it when a reply
        /// or a new request arrives.
        /// </summary>
        private Timer commandWaitTimer;
        /// <summary>
        /// Formatted values read back from the shade, shown next to the editable settings.
        /// </summary>
        private string currentFabricThickness = string.Empty;
        private string currentTubeDiameter = string.Empty;

        #endregion

        #region Constructor

        public RemoteIHADialogViewModel()
        {
        }
        #endregion //constructor

        #region Properites

        /// <summary>
        /// Raises a change only when a different instance is assigned.
        /// </summary>
        internal AreaModelView AreaModelView
        {
            get { return areaModelView; }
            set
            {
                if (areaModelView != value)
                {
                    areaModelView = value;
                    RaisePropertyChangedEvent("AreaModelView");
                }
            }
        }


        /// <summary>
        /// Changing the shade first deselects the old one in this UI context and unsubscribes its
        /// runtime values.
        /// </summary>
        public DeviceModelViewBase SelectedShade
        {
            get { return selectedShade; }
            set
            {
                if (selectedShade != value)
                {
                    if (selectedShade != null)
                    {
                        selectedShade.IsSelected[UIContext] = false;

                        if (selectedShadeRuntimeDomainObject != null)
                        {
                            selectedShadeRuntimeDomainObject.UnSubsribePropertyValue();
                            RemovePropertyChangeListener(selectedShadeRuntimeDomainObject, SwitchLegControllerRuntimeDomainObject_PropertyChanged);
                        }
                    }

                    selectedShade = value;

                    // A null shade, or a device without switch-leg controllers, is stored without
                    // being highlighted or pinged.
                    if ((selectedShade?.GetDevice() != null) && selectedShade.GetDevice().GetSwitchLegControllers().Any())
                    {
                        selectedShade.IsSelected[UIContext] = true;

                        // The first controller supplies both the runtime object and the switch
                        // leg. If the assigned switch leg is not a ShadeSwitchLeg, the as-cast
                        // yields null.
                        selectedShadeRuntimeDomainObject = selectedShade.GetDevice().GetSwitchLegControllers()[0].RuntimeDomainObject as SwitchLegControllerRuntimeDomainObject;
                        selectedShadeSwitchLeg = selectedShade.GetDevice().GetSwitchLegControllers()[0].AssignedSwitchLeg as ShadeSwitchLeg;

                        // PingShade clears the controls and measurements and starts the
                        // ping-and-fetch sequence for the new shade.
                        PingShade();
                    }

                    RaisePropertyChangedEvent("SelectedShade");
                }
            }
        }


        public AreaModelView SelectedArea
        {
            get
            {
                return selectedArea;
            }
            set
            {
                if (selectedArea != value)
                {
                    selectedArea = value;

                    // Picking an area clears every control and entered value. Setting null, as
                    // SelectedItemChanged does after a shade pick, leaves them untouched.
                    if (selectedArea != null)
                    {
                        DisableControls();
                        ResetGUI();
                        ResetMeasurements();
                    }

                    RaisePropertyChangedEvent("SelectedArea");
                }
            }
        }


        /// <summary>
        /// Enables the send-defaults button; set when the shade does not already hold default
        /// settings.
        /// </summary>
        public bool IsDefaultIHASettingEnabled
        {
            get
            {
                return isDefaultIHASettingEnabled;
            }
            private set
            {
                if (isDefaultIHASettingEnabled != value)
                {
                    isDefaultIHASettingEnabled = value;
                    RaisePropertyChangedEvent("IsDefaultIHASettingEnabled");
                }
            }
        }


        /// <summary>
        /// True once the shade is known to hold defaults; only HandleDefaultIHASettingsSaved sets
        /// it.
        /// </summary>
        public bool AreDefaultIHASettingsSaved
        {
            get
            {
                return areDefaultIHASettingsSaved;
            }
            private set
            {
                if (areDefaultIHASettingsSaved != value)
                {
                    areDefaultIHASettingsSaved = value;
                    RaisePropertyChangedEvent("AreDefaultIHASettingsSaved");
                }
            }
        }


        /// <summary>
        /// Enables the per-shade go-to buttons. Only HandleDefaultIHASettingsSaved turns it on, so
        /// the shade must hold defaults first.
        /// </summary>
        public bool IsGoToLevelEnabled
        {
            get
            {
                return isGoToLevelEnabled;
            }
            private set
            {
                if (isGoToLevelEnabled != value)
                {
                    isGoToLevelEnabled = value;
                    RaisePropertyChangedEvent("IsGoToLevelEnabled");
                }
            }
        }


        /// <summary>
        /// Set by RecallMeasurements, and set to the result by every CheckForValid measurement
        /// check.
        /// </summary>
        public bool IsIHASettingsCalculationEnabled
        {
            get
            {
                return isIHASettingsCalculationEnabled;
            }
            private set
            {
                if (isIHASettingsCalculationEnabled != value)
                {
                    isIHASettingsCalculationEnabled = value;
                    RaisePropertyChangedEvent("IsIHASettingsCalculationEnabled");
                }
            }
        }


        /// <summary>
        /// True when the switch leg holds non-negative limits, or after a successful calculation
        /// writes them back.
        /// </summary>
        public bool AreMeasurementsSaved
        {
            get
            {
                return areMeasurementsSaved;
            }
            private set
            {
                if (areMeasurementsSaved != value)
                {
                    areMeasurementsSaved = value;
                    RaisePropertyChangedEvent("AreMeasurementsSaved");
                }
            }
        }


        /// <summary>
        /// Cleared while a ping is in flight so another shade cannot be picked mid-request.
        /// Replies, timeouts and rejected shades turn it back on.
        /// </summary>
        public bool IsShadeSelectionEnabled
        {
            get
            {
                return isShadeSelectionEnabled;
            }
            private set
            {
                if (isShadeSelectionEnabled != value)
                {
                    isShadeSelectionEnabled = value;
                    RaisePropertyChangedEvent("IsShadeSelectionEnabled");
                }
            }
        }


        /// <summary>
        /// Shown once the shade's current settings have been read, and hidden while a save is in
        /// flight.
        /// </summary>
        public bool AreCurrentIHASettingsVisible
        {
            get
            {
                return areCurrentIHASettingsVisible;
            }
            private set
            {
                if (areCurrentIHASettingsVisible != value)
                {
                    areCurrentIHASettingsVisible = value;
                    RaisePropertyChangedEvent("AreCurrentIHASettingsVisible");
                    // Raises AreShadeMovementButtonsVisible as well, so anything bound to it reads
                    // it again on each change.
                    RaisePropertyChangedEvent("AreShadeMovementButtonsVisible");
                }
            }
        }


        /// <summary>
        /// Depends only on the configured product type, not on dialog state.
        /// </summary>
        public bool AreShadeMovementButtonsVisible
        {
            get
            {
                return !GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct();
            }
        }


        public int AreaShadeRowSpan
        {
            get
            {
                // Two rows when the movement buttons are visible, three when they are hidden.
                return (AreShadeMovementButtonsVisible) ? 2 : 3;
            }
        }


        /// <summary>
        /// Enables the send-settings button. It is set by the settings checks, by a successful
        /// calculation, or by HandleDefaultIHASettingsSaved.
        /// </summary>
        public bool IsIHASettingEnabled
        {
            get
            {
                return isIHASettingEnabled;
            }
            private set
            {
                if (isIHASettingEnabled != value)
                {
                    isIHASettingEnabled = value;
                    RaisePropertyChangedEvent("IsIHASettingEnabled");
                }
            }
        }


        /// <summary>
        /// True once the shade confirms the sent settings, or when it already held them.
        /// </summary>
        public bool AreIHASettingsSaved
        {
            get
            {
                return areIHASettingsSaved;
            }
            private set
            {
                if (areIHASettingsSaved != value)
                {
                    areIHASettingsSaved = value;
                    RaisePropertyChangedEvent("AreIHASettingsSaved");
                }
            }
        }


        public string CloseLimit
        {
            get
            {
                // Fixed-point text using the culture's default number of decimals, or empty text
                // for -1.
                return (closeLimit < 0) ? string.Empty :
                    string.Format(I18NManager.CurrentCulture, "{0:f}", closeLimit);
            }
            // Unlike the flag properties, this setter raises the change even when the value is
            // unchanged.
            set
            {
                // Empty or unparsable text becomes -1, and negative text becomes 0. For example,
                // "-3" stores 0 and "abc" stores -1.
                closeLimit = GetPositiveDoubleValueFromText(value);
                RaisePropertyChangedEvent("CloseLimit");
            }
        }


        public string CalibrationPoint
        {
            get
            {
                return (calibrationPoint < 0) ? string.Empty :
                    string.Format(I18NManager.CurrentCulture, "{0:f}", calibrationPoint);
            }
            set
            {
                calibrationPoint = GetPositiveDoubleValueFromText(value);
                RaisePropertyChangedEvent("CalibrationPoint");
            }
        }


        public string OpenLimit
        {
            get
            {
                return (openLimit < 0) ? string.Empty :
                    string.Format(I18NManager.CurrentCulture, "{0:f}", openLimit);
            }
            set
            {
                openLimit = GetPositiveDoubleValueFromText(value);
                RaisePropertyChangedEvent("OpenLimit");
            }
        }


        public string FabricThickness
        {
            get
            {
                return (fabricThickness < 0) ? string.Empty :
                    string.Format(I18NManager.CurrentCulture, "{0:d}", fabricThickness);
            }
            set
            {
                // Parsed through the integer helper, so "12.7" is truncated to 12; the "{0:d}"
                // format then shows a whole number.
                fabricThickness = GetPositiveIntegerValueFromText(value);
                RaisePropertyChangedEvent("FabricThickness");
            }
        }


        public string TubeDiameter
        {
            get
            {
                // Always three fixed decimals, so 1.5 shows as 1.500.
                return (tubeDiameter < 0) ? string.Empty :
                    string.Format(I18NManager.CurrentCulture, "{0:0.000}", tubeDiameter);
            }
            set
            {
                tubeDiameter = GetPositiveDoubleValueFromText(value);
                RaisePropertyChangedEvent("TubeDiameter");
            }
        }


        /// <summary>
        /// Filled from the shade's runtime values by SetCurrentFabricThickness.
        /// </summary>
        public string CurrentFabricThickness
        {
            get
            {
                return currentFabricThickness;
            }
            set
            {
                if (currentFabricThickness != value)
                {
                    currentFabricThickness = value;
                    RaisePropertyChangedEvent("CurrentFabricThickness");
                }
            }
        }


        /// <summary>
        /// Filled from the shade's runtime values by SetCurrentTubeDiameter.
        /// </summary>
        public string CurrentTubeDiameter
        {
            get
            {
                return currentTubeDiameter;
            }
            set
            {
                if (currentTubeDiameter != value)
                {
                    currentTubeDiameter = value;
                    RaisePropertyChangedEvent("CurrentTubeDiameter");
                }
            }
        }


        public string MeasurementUnit
        {
            get
            {
                // Uses the same RegionInfo.CurrentRegion.IsMetric test as the value conversions,
                // so the unit label matches the numbers.
                return (RegionInfo.CurrentRegion.IsMetric) ?
                    BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)metricMeasurementUnit) :
                    BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)measurementUnit);
            }
        }

        public string SmallMeasurementUnit
        {
            get
            {
                return (RegionInfo.CurrentRegion.IsMetric) ?
                    BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)metricSmallMeasurementUnit) :
                    BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)smallMeasurementUnit);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Bound by the view; ConfigureCommands creates each command.
        /// </summary>
        public ICommand OpenAllShadesCommand
        {
            get;
            private set;
        }

        public ICommand OpenAllShadesHalfWayCommand
        {
            get;
            private set;
        }

        public ICommand CloseAllShadesCommand
        {
            get;
            private set;
        }

        public ICommand GoToCloseLimitCommand
        {
            get;
            private set;
        }

        public ICommand GoToCalibrationPointCommand
        {
            get;
            private set;
        }

        public ICommand GoToOpenLimitCommand
        {
            get;
            private set;
        }

        public ICommand RecallMeasurementsCommand
        {
            get;
            private set;
        }

        public ICommand CalculateIHASettingsCommand
        {
            get;
            private set;
        }

        public ICommand SendIHASettingsToShadeCommand
        {
            get;
            private set;
        }

        public ICommand SendDefaultIHASettingsToShadeCommand
        {
            get;
            private set;
        }

        public ICommand CloseRemoteIHADialogCommand
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// No CanExecute delegate is given, so each command always reports itself as executable.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            OpenAllShadesCommand = new DelegateCommand<object>(OpenAllShades);
            OpenAllShadesHalfWayCommand = new DelegateCommand<object>(OpenAllShadesHalfWay);
            CloseAllShadesCommand = new DelegateCommand<object>(CloseAllShades);
            GoToCloseLimitCommand = new DelegateCommand<object>(GoToCloseLimit);
            GoToCalibrationPointCommand = new DelegateCommand<object>(GoToCalibrationPoint);
            GoToOpenLimitCommand = new DelegateCommand<object>(GoToOpenLimit);
            RecallMeasurementsCommand = new DelegateCommand<object>(RecallMeasurements);
            CalculateIHASettingsCommand = new DelegateCommand<object>(CalculateIHASettings);
            SendIHASettingsToShadeCommand = new DelegateCommand<object>(SendIHASettingsToShade);
            SendDefaultIHASettingsToShadeCommand = new DelegateCommand<object>(SendDefaultIHASettingsToShade);
            CloseRemoteIHADialogCommand = new DelegateCommand<object>(CloseRemoteIHADialog);
        }

        public override void Initialize()
        {
            base.Initialize();

            // Writes the field directly, which bypasses the property setter and its change
            // notification.
            areaModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The dialog opens in response to the OpenRemoteIHADialog UI-communication event,
            // which runs HandleOpenRemoteIHADialog.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(HandleOpenRemoteIHADialog, (UICommunicationType)QuantumResiUICommunicationType.OpenRemoteIHADialog);
        }

        /// <summary>
        /// Turns off every action flag. IsShadeSelectionEnabled is left alone, because PingShade
        /// and the reply handlers manage it.
        /// </summary>
        private void DisableControls()
        {
            AreCurrentIHASettingsVisible = false;
            IsDefaultIHASettingEnabled = false;
            AreDefaultIHASettingsSaved = false;
            IsGoToLevelEnabled = false;
            IsIHASettingsCalculationEnabled = false;
            AreMeasurementsSaved = false;
            IsIHASettingEnabled = false;
        }

        /// <summary>
        /// Forgets the pending request, so later replies and timeouts belong to no operation, and
        /// clears the settings-saved marker.
        /// </summary>
        private void ResetGUI()
        {
            lastRemoteIHAOperation = RemoteIHAOperation.None;
            AreIHASettingsSaved = false;
        }

        /// <summary>
        /// Assigning empty strings goes through the setters, where parsing fails and each field
        /// becomes -1.
        /// </summary>
        private void ResetMeasurements()
        {
            CloseLimit = string.Empty;
            CalibrationPoint = string.Empty;
            OpenLimit = string.Empty;
            FabricThickness = string.Empty;
            TubeDiameter = string.Empty;
        }

        /// <summary>
        /// The search is two levels deep. Top-level leaf areas are checked directly, and other
        /// areas only through their ChildLeafAreaModelViewList. The first activated shade that has
        /// a controlling processor wins; if none is found, SelectedShade is left unchanged.
        /// </summary>
        private void SelectFirstActivatedShadeInDatabase()
        {
            foreach (AreaModelView areaDbItem in ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection)
            {
                if (areaDbItem.IsLeaf)
                {
                    // Areas without any activated shade are skipped before their devices are
                    // walked.
                    if (areaDbItem.DescendantActivatedShadeCount >= 1)
                    {
                        foreach (DeviceModelViewBase deviceDbItem in areaDbItem.DeviceModelViewCollection)
                        {
                            if (deviceDbItem.IsShade && deviceDbItem.IsActivated && (deviceDbItem.ControllingProcessor != null))
                            {
                                // Assigning through the property starts PingShade for this shade.
                                SelectedShade = deviceDbItem;
                                return;
                            }
                        }
                    }
                }
                else
                {
                    foreach (AreaModelView child in areaDbItem.ChildLeafAreaModelViewList)
                    {
                        if (child.DescendantActivatedShadeCount >= 1)
                        {
                            foreach (DeviceModelViewBase deviceDbItem in child.DeviceModelViewCollection)
                            {
                                if (deviceDbItem.IsShade && deviceDbItem.IsActivated && (deviceDbItem.ControllingProcessor != null))
                                {
                                    SelectedShade = deviceDbItem;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns -1 for any text Double.Parse rejects, including empty and null text. Negatives
        /// pass through unchanged, unlike the positive variant. Used to test candidate entries
        /// before they are stored.
        /// </summary>
        private double GetDoubleValueFromText(String text)
        {
            double retval = 0;

            try
            {
                retval = Double.Parse(text);
            }
            catch
            {
                retval = -1;
            }

            return retval;
        }

        /// <summary>
        /// Clamps negatives to 0, so -1 stays reserved for empty or unparsable input. For example,
        /// "abc" gives -1, "-2.5" gives 0 and "2.5" gives 2.5.
        /// </summary>
        private double GetPositiveDoubleValueFromText(String text)
        {
            double retval = 0;

            try
            {
                retval = Double.Parse(text);

                if (retval < 0)
                    retval = 0;
            }
            catch
            {
                retval = -1;
            }

            return retval;
        }

        /// <summary>
        /// Parses as a double and truncates toward zero, so "7.9" gives 7 and "-0.5" gives 0;
        /// rejected text gives -1.
        /// </summary>
        private int GetIntegerValueFromText(String text)
        {
            int retval = 0;

            try
            {
                retval = (int)Double.Parse(text);
            }
            catch
            {
                retval = -1;
            }

            return retval;
        }

        /// <summary>
        /// Same truncation, then negatives are clamped to 0: "-3" gives 0, and empty text gives -1.
        /// </summary>
        private int GetPositiveIntegerValueFromText(String text)
        {
            int retval = 0;

            try
            {
                retval = (int)Double.Parse(text);

                if (retval < 0)
                    retval = 0;
            }
            catch
            {
                retval = -1;
            }

            return retval;
        }

        private void HandleOpenRemoteIHADialog(UICommunicationEventArgs e)
        {
            // Refuses unless the mode is online. Every refusal publishes ClearModalDialog after
            // the error so the pending modal state is released.
            if (!string.Equals(GulliverConfiguration.Instance.CommunicationMode, ONLINE_MODE, StringComparison.OrdinalIgnoreCase))
            {
                //Communication Mode Should be Online.
                MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)communicationModeOfflineErrorMessage));

                //OK the Dialog to clear Modal Dialog
                UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(UICommunicationType.ClearModalDialog);
                EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(uiCommunicationEventArgs);

                return;
            }

            var processors = new List<ProcessorModelView>();

            // Products passing IsQuantumOrMyRoomProduct ping every processor of every processor
            // system; all others ping only the processors of the first system.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                foreach (ProcessorSystemModelView processorSystemModelView in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection)
                {
                    foreach (ProcessorModelView processorModelView in processorSystemModelView.ProcessorModelViewCollection)
                    {
                        processors.Add(processorModelView);
                    }
                }
            }
            else
            {
                processors = ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection[0].ProcessorModelViewCollection.ToList();
            }

            // With no processors, nothing is pinged and no dialog opens; ClearModalDialog is
            // still published.
            if (processors.Count > 0)
            {
                // PingWithResponseState returns its result directly, so the wait cursor covers the
                // whole ping.
                UtilityFunctions.SetWaitCursor();
                ProcessorsResponse pingResult = ProjectModelView.GetInstance.DomainModelView.PingWithResponseState(processors);
                UtilityFunctions.SetDefaultCursor();
                switch (pingResult.ProcessorResponseStateEnum)
                {
                    case DeviceResponseStateEnum.PartialResponse:
                    case DeviceResponseStateEnum.None:
                    case DeviceResponseStateEnum.ResponseTimedOut:
                    case DeviceResponseStateEnum.SomeOrAllProcessorCommunicationModeOffline:
                        // If any processors in the system are not online, the Remote IHA Tool cannot be operated.
                        MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)processorsUnresponsiveErrorMessage));

                        //OK the Dialog to clear Modal Dialog
                        UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(UICommunicationType.ClearModalDialog);
                        EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(uiCommunicationEventArgs);

                        break;
                    // Only a full response opens the dialog. An existing selection is pinged again
                    // so its state is fresh; otherwise the first suitable shade is chosen, and the
                    // setter pings it.
                    case DeviceResponseStateEnum.ResponseReceived:
                        if (SelectedShade == null)
                        {
                            SelectFirstActivatedShadeInDatabase();
                        }
                        else
                        {
                            PingShade();
                        }

                        // The view is shown after the shade ping has been sent, so replies may
                        // arrive while the dialog is open.
                        DialogHandle dialogHandle = PrepareDialog("RemoteIHADialogView");
                        ShowViewAsModalDialog(dialogHandle, languageManager.GetString((I18NStringKey)17639), false);
                        break;
                }
            }
            else
            {
                UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(UICommunicationType.ClearModalDialog);
                EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(uiCommunicationEventArgs);
            }
        }

        /// <summary>
        /// Shared by the property-change handler and CheckForDefaultIHASettings. It marks defaults
        /// as saved, shows the current values and enables the go-to buttons.
        /// </summary>
        private void HandleDefaultIHASettingsSaved()
        {
            ResetGUI();
            IsDefaultIHASettingEnabled = false;
            AreCurrentIHASettingsVisible = true;
            AreDefaultIHASettingsSaved = true;
            IsGoToLevelEnabled = true;
            // Sending is re-enabled only if both entered values are present and in range. The
            // false isValueUserEntered arguments keep this validation silent.
            if (!string.IsNullOrEmpty(FabricThickness) && !string.IsNullOrEmpty(TubeDiameter) &&
                CheckForValidFabricThickness(fabricThickness, false, true, false) && CheckForValidTubeDiameter(tubeDiameter, false, false, false))
            {
                IsIHASettingEnabled = true;
            }
        }

        /// <summary>
        /// The three all-shades buttons move the IHA preset to one level on each processor
        /// involved.
        /// </summary>
        private void OpenAllShades(object parameter)
        {
            ResetGUI();
            SendShadesToLevel(OPEN_LIMIT);
        }

        private void OpenAllShadesHalfWay(object parameter)
        {
            ResetGUI();
            SendShadesToLevel(CALIBRATION_POINT);
        }

        private void CloseAllShades(object parameter)
        {
            ResetGUI();
            SendShadesToLevel(CLOSE_LIMIT);
        }

        /// <summary>
        /// Finds the one preset flagged IsIHAPreset and gathers the distinct processors whose links
        /// host its zones' shades. It then calls GoToLevelOnProcessor once per processor.
        /// SingleOrDefault throws if more than one preset is flagged.
        /// </summary>
        private void SendShadesToLevel(double level)
        {
            bool retval = true;

            //Create a list of unique processors to receive the action request.
            var processorModelViews = new List<ProcessorModelView>();

            PresetModelView iHAPreset;
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                // Products passing IsQuantumOrMyRoomProduct search every preset in the domain;
                // others search only the first processor system's presets.
                iHAPreset = ProjectModelView.GetInstance.DomainModelView.PresetModelViewCollection.SingleOrDefault(preset => preset.IsIHAPreset);
            }
            else
            {
                iHAPreset = ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection[0].PresetModelViewCollection.SingleOrDefault(preset => preset.IsIHAPreset);
            }

            if (iHAPreset != null)
            {
                foreach (PresetAssignmentModelView assignment in iHAPreset.PresetAssignmentModelViewCollection)
                {
                    // Each assignment is cast to ZoneModelView and followed through its first
                    // assigned switch leg to the device's link node on its controlling processor.
                    LinkNodeModelView linkModelView = ((ZoneModelView)assignment.AssignableObjectModelView).GetAssignedSwitchLegModelViews().First().SwitchLegControllerAssignedTo.DeviceModelView.LinkNodeOnControllingProcessor;
                    // Processors are deduplicated by Id, so two zones on one processor produce a
                    // single request.
                    if (linkModelView != null && !processorModelViews.Exists(s => s.Id == linkModelView.ParentModelView.Id))
                    {
                        processorModelViews.Add((ProcessorModelView)linkModelView.ParentModelView);
                    }
                }

                foreach (ProcessorModelView processor in processorModelViews)
                {
                    processor.GoToLevelOnProcessor(iHAPreset, level);
                }
            }
            else
            {
                //Preset "IHAPreset" not found.
                retval = false;
            }

            // Only a missing preset is reported; the processor calls return nothing that is
            // checked here.
            if (!retval)
            {
                MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)presetForIHANotCreatedErrorMessage));
            }
        }

        /// <summary>
        /// Moves only the selected shade; SelectedShade and its ControllingProcessor must be set.
        /// </summary>
        private void GoToCloseLimit(object parameter)
        {
            ResetGUI();
            SelectedShade.ControllingProcessor.GoToLevel(SelectedShade, CLOSE_LIMIT);
        }

        private void GoToCalibrationPoint(object parameter)
        {
            ResetGUI();
            SelectedShade.ControllingProcessor.GoToLevel(SelectedShade, CALIBRATION_POINT);
        }

        private void GoToOpenLimit(object parameter)
        {
            ResetGUI();
            SelectedShade.ControllingProcessor.GoToLevel(SelectedShade, OPEN_LIMIT);
        }

        /// <summary>
        /// Loads the limits last stored on the switch leg. Metric regions multiply by 25.4
        /// (millimetres per inch), so a stored 25 becomes 635. A negative stored value stays
        /// negative and therefore shows as empty.
        /// </summary>
        private void RecallMeasurements(object parameter)
        {
            ResetGUI();

            if (RegionInfo.CurrentRegion.IsMetric)
            {
                closeLimit = selectedShadeSwitchLeg.CloseLimit * 25.4;
                calibrationPoint = selectedShadeSwitchLeg.CalibrationPoint * 25.4;
                openLimit = selectedShadeSwitchLeg.OpenLimit * 25.4;
            }
            else
            {
                closeLimit = selectedShadeSwitchLeg.CloseLimit;
                calibrationPoint = selectedShadeSwitchLeg.CalibrationPoint;
                openLimit = selectedShadeSwitchLeg.OpenLimit;
            }

            // The fields were written directly, bypassing the parsing setters, so the change
            // events are raised here.
            RaisePropertyChangedEvent("CloseLimit");
            RaisePropertyChangedEvent("CalibrationPoint");
            RaisePropertyChangedEvent("OpenLimit");

            // Enables calculation without checking the order of the limits; CalculateIHASettings
            // validates again before using them.
            IsIHASettingsCalculationEnabled = true;
        }

        /// <summary>
        /// Runs only when close &lt; calibration &lt; open. The runtime utility derives fabric
        /// thickness and tube diameter, and both are kept only if they fall inside the roller's
        /// ranges.
        /// </summary>
        private void CalculateIHASettings(object parameter)
        {
            ResetGUI();

            if (CheckForValidMeasurements())
            {
                int tubeDiaMinRespectToFabric;
                double newTubeDiameter;
                // Note the argument order: open limit, calibration point, close limit.
                RuntimeUtilities.CalculateShadeSpeedAlignmentSettings(selectedShadeRuntimeDomainObject, openLimit, calibrationPoint, closeLimit, out tubeDiaMinRespectToFabric, out newTubeDiameter);

                if (RegionInfo.CurrentRegion.IsMetric)
                {
                    // In metric regions the computed thickness is divided by 10 and rounded with
                    // Math.Round's default half-to-even rule. So 127 gives 13, 125 gives 12 and
                    // 135 gives 14.
                    tubeDiaMinRespectToFabric = (int)Math.Round(tubeDiaMinRespectToFabric / 10.0, 0);
                }

                // Both checks are silent. A failure shows one message containing both computed
                // values.
                if (CheckForValidFabricThickness(tubeDiaMinRespectToFabric, false, true, false) &&
                    CheckForValidTubeDiameter(newTubeDiameter, false, false, false))
                {
                    fabricThickness = tubeDiaMinRespectToFabric;
                    tubeDiameter = newTubeDiameter;
                    RaisePropertyChangedEvent("FabricThickness");
                    RaisePropertyChangedEvent("TubeDiameter");
                    IsIHASettingEnabled = true;

                    // Measurements are written back to the switch leg only after a successful
                    // calculation, converted to the stored unit. A metric 635 is stored as 25.
                    if (RegionInfo.CurrentRegion.IsMetric)
                    {
                        selectedShadeSwitchLeg.CloseLimit = closeLimit / 25.4;
                        selectedShadeSwitchLeg.CalibrationPoint = calibrationPoint / 25.4;
                        selectedShadeSwitchLeg.OpenLimit = openLimit / 25.4;
                    }
                    else
                    {
                        selectedShadeSwitchLeg.CloseLimit = closeLimit;
                        selectedShadeSwitchLeg.CalibrationPoint = calibrationPoint;
                        selectedShadeSwitchLeg.OpenLimit = openLimit;
                    }

                    AreMeasurementsSaved = true;
                }
                else
                {
                    MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)invalidMeasurementsErrorMessage, tubeDiaMinRespectToFabric, newTubeDiameter));
                }
            }
        }

        /// <summary>
        /// Skips the round trip when the entered values already match what the shade reports, using
        /// the same conversions as the current-value display. Otherwise it calls the bool overload.
        /// </summary>
        private void SendIHASettingsToShade(object parameter)
        {
            ResetGUI();
            IsIHASettingEnabled = false;

            if (RegionInfo.CurrentRegion.IsMetric)
            {
                // Metric comparison: the shade's diameter is 2 times ShadeTubeRadius divided by
                // 100, rounded to three decimals, so radius 3175 gives 63.5. Thickness is compared
                // raw.
                if (tubeDiameter == Math.Round(2.0 * selectedShadeRuntimeDomainObject.ShadeTubeRadius / 100, 3, MidpointRounding.AwayFromZero)
                    && fabricThickness == selectedShadeRuntimeDomainObject.ShadeFabricThickness)
                {
                    AreIHASettingsSaved = true;
                }
                else
                {
                    SendIHASettingsToShade(true);
                }
            }
            else
            {
                // Imperial comparison: the diameter is 2 times the radius divided by 2540, so 3175
                // gives 2.5. Thickness is the raw value divided by 2.54 and rounded, so 25 gives
                // 10.
                if (tubeDiameter == Math.Round((2.0 * selectedShadeRuntimeDomainObject.ShadeTubeRadius) / 2540.0, 3, MidpointRounding.AwayFromZero)
                    && fabricThickness == (int)Math.Round((selectedShadeRuntimeDomainObject.ShadeFabricThickness / 2.54), 0, MidpointRounding.AwayFromZero))
                {
                    AreIHASettingsSaved = true;
                }
                else
                {
                    SendIHASettingsToShade(false);
                }
            }
        }

        private void SendDefaultIHASettingsToShade(object parameter)
        {
            ResetGUI();
            IsDefaultIHASettingEnabled = false;
            AreCurrentIHASettingsVisible = false;
            // The pending operation is set before sending, so the property-change reply or the
            // timeout knows a default save was requested.
            lastRemoteIHAOperation = RemoteIHAOperation.DefaultIHASettingsSaved;

            UtilityFunctions.SetWaitCursor();
            commandWaitTimer = new Timer(CommandTimeOut);
            // A due time of 5000 and a period of -1 make the timer fire only once.
            commandWaitTimer.Change(COMMAND_TIMEOUT_INTERVAL, -1);
            selectedShadeRuntimeDomainObject.SendDefaultsToShade();
        }

        /// <summary>
        /// Escape asks for confirmation, whereas CloseRemoteIHADialogCommand closes at once.
        /// </summary>
        protected override void EscapeKeyPressed(object parameter)
        {
            PromptCloseRemoteIHADialog();
        }

        private void CloseRemoteIHADialog(object parameter)
        {
            // Disposes the timer before closing so the pending timeout is not scheduled to fire
            // afterwards.
            DisposeCommandTimer();
            if (selectedShadeRuntimeDomainObject != null)
            {
                RemovePropertyChangeListener(selectedShadeRuntimeDomainObject, SwitchLegControllerRuntimeDomainObject_PropertyChanged);
            }
            ResetGUI();
            ClosePopupView("RemoteIHADialogView");
        }

        internal void PromptCloseRemoteIHADialog()
        {
            // Closes only on Yes; any other answer leaves the dialog and its pending request as
            // they are.
            if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)confirmCloseRemoteIHADialogMessage), CustomDialogIcons.Question) == CustomDialogResults.Yes)
            {
                DisposeCommandTimer();
                if (selectedShadeRuntimeDomainObject != null)
                {
                    RemovePropertyChangeListener(selectedShadeRuntimeDomainObject, SwitchLegControllerRuntimeDomainObject_PropertyChanged);
                }
                ResetGUI();
                ClosePopupView("RemoteIHADialogView");
            }
        }

        /// <summary>
        /// Starts the per-shade sequence. It clears all state, rejects unsupported shade kinds, and
        /// then pings the shade on its link and requests its properties under one timeout.
        /// </summary>
        private void PingShade()
        {
            DisposeCommandTimer();
            // Shade selection stays disabled until a reply, a timeout or a rejection re-enables
            // it.
            IsShadeSelectionEnabled = false;
            DisableControls();
            ResetGUI();
            ResetMeasurements();

            // Rejected kinds return before any request is sent, so no timer runs and the pending
            // operation stays None.
            if (((int)selectedShade.DeviceClassType == (int)DeviceClassType.Quantum_Venetian_Blind)
             || ((int)selectedShade.DeviceClassType == (int)DeviceClassType.TwoOutputInterface_Venetian_Blind))
            {
                ShowErrorMessageOnShadeSelection((I18NStringKey)venetianBlindsNotSupportedErrorMessage);
                return;
            }
            else if (selectedShade.ShadeType == ShadeType.FashionShade)
            {
                ShowErrorMessageOnShadeSelection((I18NStringKey)fashionShadesNotSupportedErrorMessage);
                return;
            }
            else if (selectedShade.ShadeType == ShadeType.SawDust)
            {
                ShowErrorMessageOnShadeSelection((I18NStringKey)sawDustShadesNotSupportedErrorMessage);
                return;
            }
            else if ((int)selectedShade.DeviceClassType == (int)DeviceClassType.Quantum_CellularShade)
            {
                ShowErrorMessageOnShadeSelection((I18NStringKey)cellularShadesNotSupportedErrorMessage);
                return;
            }
            else if ((int)selectedShade.DeviceClassType == (int)DeviceClassType.Quantum_QED_Shade)
            {
                ShowErrorMessageOnShadeSelection((I18NStringKey)qedShadesNotSupportedErrorMessage);
                return;
            }

            // The pending operation and the timer are set before the ping, so CommandReceived and
            // CommandTimeOut see ShadePinged.
            lastRemoteIHAOperation = RemoteIHAOperation.ShadePinged;
            UtilityFunctions.SetWaitCursor();
            commandWaitTimer = new Timer(CommandTimeOut);
            commandWaitTimer.Change(COMMAND_TIMEOUT_INTERVAL, -1);
            selectedShadeRuntimeDomainObject.SubsribePropertyValue();
            selectedShade.ControllingProcessor.PingShadeOnLink(selectedShade.LinkNodeOnControllingProcessor, selectedShade, this);
            // Removing before adding keeps at most one listener on the runtime object when the
            // same shade is pinged repeatedly.
            RemovePropertyChangeListener(selectedShadeRuntimeDomainObject, SwitchLegControllerRuntimeDomainObject_PropertyChanged);
            AddPropertyChangeListener(selectedShadeRuntimeDomainObject, SwitchLegControllerRuntimeDomainObject_PropertyChanged);
            // The reply to this request arrives as property changes handled by
            // SwitchLegControllerRuntimeDomainObject_PropertyChanged.
            selectedShadeRuntimeDomainObject.GetShadeProperties();
        }

        /// <summary>
        /// Re-enables selection at once, but queues the message on the Dispatcher so it shows after
        /// the current selection change has run.
        /// </summary>
        private void ShowErrorMessageOnShadeSelection(I18NStringKey errorMessageStringKey)
        {
            IsShadeSelectionEnabled = true;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new SendOrPostCallback(
                delegate(object arg)
                {
                    MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(errorMessageStringKey));
                }), null);
        }

        /// <summary>
        /// Every change notification counts as a reply. UpdateGUIOnPropertyUpdate disposes the
        /// timer and refreshes the current values, and then a pending default or settings save is
        /// marked complete.
        /// </summary>
        private void SwitchLegControllerRuntimeDomainObject_PropertyChanged(PropertyChangeEventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new SendOrPostCallback(
                delegate(object arg)
                {
                    UpdateGUIOnPropertyUpdate();
                    if (lastRemoteIHAOperation == RemoteIHAOperation.DefaultIHASettingsSaved)
                    {
                        HandleDefaultIHASettingsSaved();
                    }
                    // This is not an else-if, but it cannot also run:
                    // HandleDefaultIHASettingsSaved calls ResetGUI, which leaves the operation
                    // None.
                    if (lastRemoteIHAOperation == RemoteIHAOperation.IHASettingsSaved)
                    {
                        ResetGUI();
                        AreCurrentIHASettingsVisible = true;
                        AreIHASettingsSaved = true;
                    }
                }), null);
        }

        /// <summary>
        /// Runs on a thread-pool thread when no reply came within COMMAND_TIMEOUT_INTERVAL. The UI
        /// work is posted to the Dispatcher and reports the operation that was pending.
        /// </summary>
        private void CommandTimeOut(object stateObject)
        {
            // A timer that a newer request has replaced no longer reports anything.
            if (!ReferenceEquals(stateObject, commandWaitTimer))
            {
                return;
            }

            DisposeCommandTimer();

            //Re-Set the IPSTATUS base on the availability of the Processor.
            QSAddressingCommunicationsManager.Instance.ReSetExpectancyParametersAsNeeded();

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new SendOrPostCallback(
                delegate(object arg)
                {
                    UtilityFunctions.SetDefaultCursor();

                    // A timed-out ping re-enables shade selection. Timed-out saves re-enable their
                    // own send button and show the current values again.
                    if (lastRemoteIHAOperation == RemoteIHAOperation.ShadePinged)
                    {
                        MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)systemOfflineErrorMessage));
                        IsShadeSelectionEnabled = true;
                    }
                    else if (lastRemoteIHAOperation == RemoteIHAOperation.DefaultIHASettingsSaved)
                    {
                        MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)alignmentSettingsNotSaved));
                        IsDefaultIHASettingEnabled = true;
                        AreCurrentIHASettingsVisible = true;
                    }
                    else if (lastRemoteIHAOperation == RemoteIHAOperation.IHASettingsSaved)
                    {
                        MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)alignmentSettingsNotSaved));
                        IsIHASettingEnabled = true;
                        AreCurrentIHASettingsVisible = true;
                    }
                    else if (!AreCurrentIHASettingsVisible)
                    {
                        MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)alignmentSettingsNotFetched));
                    }

                    ResetGUI();
                }), null);
        }

        private void DisposeCommandTimer()
        {
            // The field is null only before the first request; afterwards it keeps the disposed
            // instance.
            if (commandWaitTimer != null)
            {
                commandWaitTimer.Dispose();
            }
        }

        /// <summary>
        /// The bool overload converts the display values back to the shade's units and sends them
        /// under a new timeout.
        /// </summary>
        private void SendIHASettingsToShade(bool isMetric)
        {
            AreCurrentIHASettingsVisible = false;
            lastRemoteIHAOperation = RemoteIHAOperation.IHASettingsSaved;

            UtilityFunctions.SetWaitCursor();
            commandWaitTimer = new Timer(CommandTimeOut);
            commandWaitTimer.Change(COMMAND_TIMEOUT_INTERVAL, -1);

            if (isMetric)
            {
                // Metric sends the thickness unchanged and the radius as the diameter times 50,
                // rounded. This inverts 2 times radius divided by 100, so 63.5 gives 3175.
                selectedShadeRuntimeDomainObject.SetShadeProperties(fabricThickness,
                    Math.Round(tubeDiameter * 50, 0));
            }
            else
            {
                // Imperial sends the thickness times 2.54, rounded away from zero, and the radius
                // as the diameter times 1270, rounded. So 10 gives 25, and 2.5 gives 3175.
                selectedShadeRuntimeDomainObject.SetShadeProperties((int)Math.Round(
                    fabricThickness * 2.54, 0, MidpointRounding.AwayFromZero), Math.Round(tubeDiameter * 1270, 0));
            }

            // log event
            DaldeVoUtilities.LogAppCenterEvent("Sent IHA Settings a Shade",
                new Dictionary<string, string>()
                {
                        { "Is an IHA supported Shade", selectedShade.IsIHASupportedShade.ToString() }
                });
        }

        /// <summary>
        /// Same formulas as the comparison in SendIHASettingsToShade, but shown with up to three
        /// decimals and no trailing zeros, for example 63.5 or 2.5.
        /// </summary>
        private void SetCurrentTubeDiameter()
        {
            if (RegionInfo.CurrentRegion.IsMetric)
            {
                CurrentTubeDiameter = string.Format(I18NManager.CurrentCulture,
                    "{0:0.###}", 2.0 * selectedShadeRuntimeDomainObject.ShadeTubeRadius / 100);
            }
            else
            {
                CurrentTubeDiameter = string.Format(I18NManager.CurrentCulture,
                    "{0:0.###}", 2.0 * selectedShadeRuntimeDomainObject.ShadeTubeRadius / 2540);
            }
        }

        /// <summary>
        /// Metric truncates through the int cast. Imperial rounds thickness divided by 2.54 away
        /// from zero, so 25 shows as 10.
        /// </summary>
        private void SetCurrentFabricThickness()
        {
            if (RegionInfo.CurrentRegion.IsMetric)
            {
                CurrentFabricThickness = string.Format(I18NManager.CurrentCulture, "{0:d}", (int)selectedShadeRuntimeDomainObject.ShadeFabricThickness);
            }
            else
            {
                CurrentFabricThickness = string.Format(I18NManager.CurrentCulture, "{0:d}", (int)Math.Round(
                    (selectedShadeRuntimeDomainObject.ShadeFabricThickness / 2.54), 0, MidpointRounding.AwayFromZero));
            }
        }

        private void CheckForDefaultIHASettings()
        {
            // Defaults mean a tube radius equal to ShadeDefaultTubeRadius and zero fabric
            // thickness. Otherwise defaults must be sent first, so the go-to buttons stay off.
            if ((selectedShadeRuntimeDomainObject.ShadeTubeRadius == selectedShadeRuntimeDomainObject.ShadeDefaultTubeRadius) &&
                (selectedShadeRuntimeDomainObject.ShadeFabricThickness == 0))
            {
                HandleDefaultIHASettingsSaved();
            }
            else
            {
                IsDefaultIHASettingEnabled = true;
                AreDefaultIHASettingsSaved = false;
                IsGoToLevelEnabled = false;
            }
        }

        /// <summary>
        /// Needs all three entries, strictly ordered close &lt; calibration &lt; open. For example,
        /// 10, 30, 60 passes, while 10, 10, 60 fails. It also sets IsIHASettingsCalculationEnabled
        /// to the result.
        /// </summary>
        internal bool CheckForValidMeasurements()
        {
            bool retval = false;

            if (CloseLimit != string.Empty && CalibrationPoint != string.Empty && OpenLimit != string.Empty &&
                closeLimit < calibrationPoint && calibrationPoint < openLimit)
            {
                retval = true;
            }

            if (retval)
            {
                IsIHASettingsCalculationEnabled = true;
            }
            else
            {
                IsIHASettingsCalculationEnabled = false;
            }

            return retval;
        }

        /// <summary>
        /// Tests a candidate close limit before it is stored, against the stored calibration point
        /// and open limit. The parameter hides the field of the same name inside this method.
        /// </summary>
        internal bool CheckForValidCloseLimit(string closeLimit)
        {
            bool retval = false;

            if (closeLimit != string.Empty && CalibrationPoint != string.Empty && OpenLimit != string.Empty &&
                GetPositiveDoubleValueFromText(closeLimit) >= 0 && GetPositiveDoubleValueFromText(closeLimit) < calibrationPoint && calibrationPoint < openLimit)
            {
                retval = true;
            }

            if (retval)
            {
                IsIHASettingsCalculationEnabled = true;
            }
            else
            {
                IsIHASettingsCalculationEnabled = false;
            }

            return retval;
        }

        /// <summary>
        /// Here the parameter hides the calibrationPoint field, so the candidate is compared with
        /// the stored close and open limits.
        /// </summary>
        internal bool CheckForValidCalibrationPoint(string calibrationPoint)
        {
            bool retval = false;

            if (CloseLimit != string.Empty && calibrationPoint != string.Empty && OpenLimit != string.Empty &&
                closeLimit < GetDoubleValueFromText(calibrationPoint) && GetDoubleValueFromText(calibrationPoint) < openLimit)
            {
                retval = true;
            }

            if (retval)
            {
                IsIHASettingsCalculationEnabled = true;
            }
            else
            {
                IsIHASettingsCalculationEnabled = false;
            }

            return retval;
        }

        /// <summary>
        /// Here the parameter hides the openLimit field, so the candidate is compared with the
        /// stored close limit and calibration point.
        /// </summary>
        internal bool CheckForValidOpenLimit(string openLimit)
        {
            bool retval = false;

            if (CloseLimit != string.Empty && CalibrationPoint != string.Empty && openLimit != string.Empty &&
                closeLimit < calibrationPoint && calibrationPoint < GetDoubleValueFromText(openLimit))
            {
                retval = true;
            }

            if (retval)
            {
                IsIHASettingsCalculationEnabled = true;
            }
            else
            {
                IsIHASettingsCalculationEnabled = false;
            }

            return retval;
        }

        /// <summary>
        /// Checks run in order and the first match wins: a drapery shade on a drapery roller, then
        /// roller type 10, then a shade without IsIHASupportedShade. Roller type 9 only warns and
        /// still returns true.
        /// </summary>
        private bool CheckForIHASupport()
        {
            bool bRetVal = true;

            if (selectedShade.ShadeType.IsDrapery() && ((ShadeRollerType)selectedShadeRuntimeDomainObject.ShadeRollerType).IsDraperyType())
            {
                MessageDialogService.ShowWarning(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)draperyTracksNotSupportedErrorMessage));
                bRetVal = false;
            }
            else if (selectedShadeRuntimeDomainObject.ShadeRollerType == 10)
            {
                MessageDialogService.ShowWarning(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)tensionShadesNotSupportedErrorMessage));
                bRetVal = false;
            }
            else if (!selectedShade.IsIHASupportedShade)
            {
                MessageDialogService.ShowWarning(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)notIHASupportedErrorMessage, selectedShade.ModelAppearance.ToString()));
                bRetVal = false;
            }
            else if (selectedShadeRuntimeDomainObject.ShadeRollerType == 9)
            {
                MessageDialogService.ShowWarning(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)roller200CWLimitedIHASupportMessage));
            }

            return bRetVal;
        }

        /// <summary>
        /// The range comes from GetIHASettingsValue for the roller type and device family. Outside
        /// metric regions the limits are divided by 2.54 and rounded, so 5 and 50 become 2 and 20.
        /// Without a runtime object the result is false.
        /// </summary>
        private bool CheckForValidFabricThickness(int fabricThickness, bool isValueUserEntered, bool isFabricThicknessChecked, bool isEntryComplete)
        {
            bool bRetVal = false;

            if (selectedShadeRuntimeDomainObject != null)
            {
                var minThickness = (int)RuntimeUtilities.GetIHASettingsValue(
                    selectedShadeRuntimeDomainObject.ShadeRollerType, SelectedShade.DeviceClassType.GetDeviceFamilyWithDeviceProduct(), "MinThickness");
                var maxThickness = (int)RuntimeUtilities.GetIHASettingsValue(
                    selectedShadeRuntimeDomainObject.ShadeRollerType, SelectedShade.DeviceClassType.GetDeviceFamilyWithDeviceProduct(), "MaxThickness");

                if (!RegionInfo.CurrentRegion.IsMetric)
                {
                    minThickness = (int)Math.Round(minThickness / 2.54, 0, MidpointRounding.AwayFromZero);
                    maxThickness = (int)Math.Round(maxThickness / 2.54, 0, MidpointRounding.AwayFromZero);
                }

                // Both bounds are inclusive.
                if (fabricThickness >= minThickness && fabricThickness <= maxThickness)
                {
                    bRetVal = true;
                }
                else if (isValueUserEntered && isFabricThicknessChecked && isEntryComplete)
                {
                    MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)invalidFabricThicknessErrorMessage, minThickness, maxThickness));
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Outside metric regions the limits are divided by 25.4 to three decimals, so 38.1 becomes
        /// 1.5. Both bounds are inclusive, and the result is false without a runtime object.
        /// </summary>
        private bool CheckForValidTubeDiameter(double tubeDiameter, bool isValueUserEntered, bool isFabricThicknessChecked, bool isEntryComplete)
        {
            bool bRetVal = false;

            if (selectedShadeRuntimeDomainObject != null)
            {
                var minDiameter = RuntimeUtilities.GetIHASettingsValue(
                    selectedShadeRuntimeDomainObject.ShadeRollerType, SelectedShade.DeviceClassType.GetDeviceFamilyWithDeviceProduct(), "MinDiameter");
                var maxDiameter = RuntimeUtilities.GetIHASettingsValue(
                    selectedShadeRuntimeDomainObject.ShadeRollerType, SelectedShade.DeviceClassType.GetDeviceFamilyWithDeviceProduct(), "MaxDiameter");

                if (!RegionInfo.CurrentRegion.IsMetric)
                {
                    minDiameter = Math.Round((minDiameter / 25.4), 3);
                    maxDiameter = Math.Round((maxDiameter / 25.4), 3);
                }

                if (tubeDiameter >= minDiameter && tubeDiameter <= maxDiameter)
                {
                    bRetVal = true;
                }
                else if (isValueUserEntered && !isFabricThicknessChecked && isEntryComplete)
                {
                    MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)invalidTubeDiameterErrorMessage, minDiameter, maxDiameter));
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Final check of both stored settings, with dialogs allowed. The flag picks which field's
        /// dialog may appear, and IsIHASettingEnabled is set to the result.
        /// </summary>
        internal bool CheckForValidIHASettings(bool isFabricThicknessChecked)
        {
            bool retval = false;

            if (FabricThickness != string.Empty && TubeDiameter != string.Empty &&
                CheckForValidFabricThickness(fabricThickness, true, isFabricThicknessChecked, true) && CheckForValidTubeDiameter(tubeDiameter, true, isFabricThicknessChecked, true))
            {
                retval = true;
            }

            if (retval)
            {
                IsIHASettingEnabled = true;
            }
            else
            {
                IsIHASettingEnabled = false;
            }

            return retval;
        }

        /// <summary>
        /// Checks a candidate thickness text against the stored diameter while the user types.
        /// isEntryComplete false keeps both dialogs quiet, and unparsable text becomes -1 and falls
        /// outside the range.
        /// </summary>
        internal bool CheckForValidEnteredFabricThickness(string fabricThickness)
        {
            bool retval = false;

            if (fabricThickness != string.Empty && TubeDiameter != string.Empty &&
                    CheckForValidFabricThickness(GetIntegerValueFromText(fabricThickness), true, true, false) && CheckForValidTubeDiameter(tubeDiameter, true, true, false))
            {
                retval = true;
            }

            if (retval)
            {
                IsIHASettingEnabled = true;
            }
            else
            {
                IsIHASettingEnabled = false;
            }

            return retval;
        }

        /// <summary>
        /// Checks a candidate diameter text against the stored thickness in the same quiet way;
        /// unparsable text becomes -1.
        /// </summary>
        internal bool CheckForValidEnteredTubeDiameter(string tubeDiameter)
        {
            bool retval = false;

            if (FabricThickness != string.Empty && tubeDiameter != string.Empty &&
                    CheckForValidFabricThickness(fabricThickness, true, false, false) && CheckForValidTubeDiameter(GetDoubleValueFromText(tubeDiameter), true, false, false))
            {
                retval = true;
            }

            if (retval)
            {
                IsIHASettingEnabled = true;
            }
            else
            {
                IsIHASettingEnabled = false;
            }

            return retval;
        }
        /// <summary>
        /// Every response stops the timer and restores the cursor. For a supported shade, the
        /// current values are shown and defaults are checked. After the warning, an unsupported
        /// shade leaves the settings hidden.
        /// </summary>
        private void UpdateGUIOnPropertyUpdate()
        {
            DisposeCommandTimer();
            UtilityFunctions.SetDefaultCursor();

            if (CheckForIHASupport())
            {
                SetCurrentTubeDiameter();
                SetCurrentFabricThickness();
                CheckForDefaultIHASettings();
                // Any negative stored limit means no measurements yet, so the saved flag keeps its
                // earlier value.
                if (!(selectedShadeSwitchLeg.CloseLimit < 0.0) && !(selectedShadeSwitchLeg.CalibrationPoint < 0.0) && !(selectedShadeSwitchLeg.OpenLimit < 0.0))
                {
                    AreMeasurementsSaved = true;
                }
                AreCurrentIHASettingsVisible = true;
            }
        }

        /// <summary>
        /// Receives ping replies because PingShadeOnLink was given this object. Any incoming
        /// command stops the timer, but the command is acted on only if it is a status for the
        /// selected shade's first controller while a ping is pending.
        /// </summary>
        public void CommandReceived(IncomingCommandValue command, object sender = null)
        {
            try
            {
                DisposeCommandTimer();

                if (command.IncomingCommandIdentifier.IncomingCommandType == IncomingCommandType.PingLinkDeviceStatus &&
                    command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.Status))
                {
                    uint tempParameter = Convert.ToUInt32(
                        command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Status), I18NManager.CurrentCulture);

                    // The Status value is read as a PingLinkDeviceStatusCommand.Status.
                    var commandType = (PingLinkDeviceStatusCommand.Status)((int)tempParameter);

                    if (command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.ObjectId) &&
                        Convert.ToUInt32(command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ObjectId))
                        == selectedShade.GetDevice().GetSwitchLegControllers().FirstOrDefault().Id) // Pass Proper Device Id
                    {
                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new SendOrPostCallback(
                            delegate (object arg)
                            {
                                // Checked on the UI thread, so a reply that arrives after a
                                // timeout has reset the operation does nothing.
                                if (lastRemoteIHAOperation == RemoteIHAOperation.ShadePinged)
                                {
                                    ResetGUI();

                                    switch (commandType)
                                    {
                                        case PingLinkDeviceStatusCommand.Status.DeviceDidNotRespond:
                                            UtilityFunctions.SetDefaultCursor();
                                            MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)shadeOfflineErrorMessage));
                                            IsShadeSelectionEnabled = true;
                                            break;

                                        case PingLinkDeviceStatusCommand.Status.DeviceResponded:

                                            IsShadeSelectionEnabled = true;

                                            // A non-zero tube radius means the properties have
                                            // already arrived, so the display is refreshed now.
                                            if (selectedShadeRuntimeDomainObject != null && selectedShadeRuntimeDomainObject.ShadeTubeRadius != 0)
                                            {
                                                UpdateGUIOnPropertyUpdate();
                                            }
                                            if (AreCurrentIHASettingsVisible)
                                            { //Case when Shade contains default settings
                                                UtilityFunctions.SetDefaultCursor();
                                            }
                                            else
                                            {
                                                // Still waiting for the properties. ResetGUI has
                                                // cleared the operation, so this timer's timeout
                                                // reports alignmentSettingsNotFetched if the
                                                // settings never appear.
                                                commandWaitTimer = new Timer(CommandTimeOut);
                                                commandWaitTimer.Change(COMMAND_TIMEOUT_INTERVAL, -1);
                                            }
                                            break;
                                    }
                                }
                            }), null);
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions go to ExceptionProcessor instead of propagating to the communication
                // caller.
                ExceptionProcessor.ProcessException(exception, ExceptionSeverity.ExceptionDebugStop);
            }
        }
        /// <summary>
        /// Reply timeouts are tracked by commandWaitTimer, so these callbacks take no action.
        /// </summary>
        public void CommandTimeoutExpired(object sender = null)
        { }

        public void CommunicationFailed(object sender = null)
        { }

        #region ISynchronizeInvoke Members

        /// <summary>
        /// Runs the delegate synchronously on the calling thread through DynamicInvoke.
        /// </summary>
        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            return (IAsyncResult)method.DynamicInvoke(args);
        }

        /// <summary>
        /// Returns the result's AsyncState.
        /// </summary>
        public object EndInvoke(IAsyncResult result)
        {
            return result.AsyncState;
        }

        public object Invoke(Delegate method, object[] args)
        {
            return method.DynamicInvoke(args);
        }

        /// <summary>
        /// Always reports that invocation is required. Both Invoke and BeginInvoke run the delegate
        /// synchronously here.
        /// </summary>
        public bool InvokeRequired
        {
            get
            {
                return true;
            }
        }
        #endregion

        /// <summary>
        /// The tree shows the root area's direct child areas.
        /// </summary>
        public override ICollection SourceCollection
        {
            get
            {
                return AreaModelView.AreaModelViewCollection;
            }
        }

        protected override void SelectedItemChanged(object parameter)
        {
            // Controls are disabled first. A shade pick pings the shade through the setter and
            // then clears SelectedArea. An area pick resets the dialog and then clears
            // SelectedShade, which deselects and unsubscribes the old shade.
            DisableControls();

            if (parameter is DeviceModelViewBase)
            {
                SelectedShade = parameter as DeviceModelViewBase;
                // Setting SelectedArea to null skips its reset branch, so the ping just started
                // keeps its state.
                SelectedArea = null;
            }
            else if (parameter is AreaModelView)
            {
                SelectedArea = parameter as AreaModelView;
                SelectedShade = null;
            }
        }
    }
}
