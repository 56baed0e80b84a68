/*
 * Keeps the selection state behind the equipment definition screen: the selected enclosure,
 * device, tab, assignment rows and ports, the item waiting to be assigned, and the third-party
 * climate settings. The selection setters feed each other. Picking a tab item changes the
 * enclosure's accessor and may pick a device, picking a device selects its enclosure and
 * assignment row, and picking an assignment row calls a selection handler unless the components
 * popup is open or a bulk or PoE assignment is running. Most setters raise a change only when the
 * stored reference really changes, and several fire a filter-changed event for the
 * define-equipment context. Handlers attached to a selected device are removed before the
 * selection moves on, so the selection field also owns those subscriptions.
 */
namespace Belridor.Gulliver.QuantumResi.Design;

using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Notifications;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.RealisticControls;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using ThirdPartyHvacDevices = Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;

[BelridorLogging]
public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
{
    private const int maximumLoopsInESN = 2;
    private const int parameterCountFromAssignmentView = 2;
    private bool areAllObjectsAssigned = false;
    private bool areAllObjectsAssignedOnQSM = false;
    private bool areAllInbuiltTempSensorAssignedOnPLC = false;
    private bool isFixtureQtyNotExceedingOnPowPak = false;
    private bool continueMultipleAssignment = false;
    private AreaModelView selectedArea;
    private EnclosureDeviceModelView selectedEnclosureDeviceModelView;
    private WirelessSensorAssignment selectedWirelessSensorAssignment;
    private WirelessSensorAssignmentBase selectedSensorAssignment;
    private WirelessSensorConnectionAssignment selectedWirelessSensorConnectionAssignment;

    private EnclosureModelView selectedEnclosureModelView;

    private FamilyCategoryPlaceholderModelView? selectedFamilyCategoryPlaceholder = null;
    private SwitchLegModelView? loadToBeAssigned;
    private bool canShowPHPMWarning;
    private  ZoneModelView? zoneToBeAssigned;
    private EnclosureAssignment? selectedEnclosureAssignment;
    private PowerSupplyOutputModelView selectedPowerSupplyOutputModelView;
    private ChannelSwitchLegControllerModelView? selectedChannelSwitchLegControllerModelView;
    private DeviceSensorAssociationModelView? selectedDeviceSensorAssociation;
    private DeviceSensorAssociationModelView? selectedDeviceSensorAssociationForRFTempSensors;
    private SensorConnectionModelViewBase? selectedSensorConnection;
    private WiredDevicePlaceholder selectedWiredDevicePlaceHolder;
    private DeviceAssignment selectedDeviceAssignment;
    private SwitchLegControllerModelView selectedSwitchLegControllerForCoolMaster;
    private SwitchLegControllerModelView selectedSwitchLegController;
    private PoEPortModelView selectedPoEPort;
    private SensorModelView assignedSensor;
    private SensorGroupModelView assignedSensorGroupWithSecondarySensor;
    private ControlStationDeviceModelView assignedControlStationDevice;
    private AssignmentType assignmentType;
    private IEnumerable communicationModesForThirdPartyHVACDevice;
    private EnclosureModelView? deviceWhichAssignedInfoIsDisplaying;
    private ILoadLinkAssignment? selectedLoadLinkAssignment;
    private bool isAvailableComponentsPopupOpen;
    private WiredDevicePlaceholder wiredDevicePlaceholder;
    private ZoneAssignment selectedZoneAssignment;
    private object? selectedEquipmentTabItem;
    private ModelInfo? selectedInterface;
    private DesignAction currentDesignAction;
    private IProjectNotificationDetector notificationDetector;
    private const int maxAllowedSwitchLegsInAZone = 99;

    private const int EnclosureSlot10 = 10;
    private const int EnclosureSlot11 = 11;
    private const int EnclosureSlot12 = 12;
    private const int EnclosureSlot13 = 13;
    #region All Constants
    private const int SensorAlreadyAssignedWarning = 18687;
    #endregion

    #region AFCI Constants

    /// <summary>
    /// <see cref="string"/>
    /// </summary>
    public const string ZoneNumberColumn = "Zone#";

    /// <summary>
    /// <see cref="string"/>
    /// </summary>
    public const string FixtureWattageColumn = "FixtureWattage";

    /// <summary>
    /// <see cref="string"/>
    /// </summary>
    public const string LampWattageColumn = "LampWattage";

    /// <summary>
    /// <see cref="string"/>
    /// </summary>
    public const string LampQtyColumn = "LampQty";

    /// <summary>
    /// <see cref="string"/>
    /// </summary>
    public const string TotalFixtureQtyColumn = "TotalFixtureQty";

    /// <summary>
    /// <see cref="string"/>
    /// </summary>
    public const string VoltageColumn = "Voltage";

    /// <summary>
    /// <see cref="string"/>
    /// </summary>
    public const string InterfaceColumn = "Interface";

    /// <summary>
    /// <see cref="string"/>
    /// </summary>
    public const string FeedCircuit = "Feed Circuit";
    #endregion

    #region PHPM AFCI

    /// <summary>
    /// <see cref="List"/> of <see cref="string"/> of <see cref="KeyValuePair"/> of boolean values and strings and this will be display in tab Other of Interface in Define Equipment.
    /// </summary>
    private IList<KeyValuePair<bool, string>> afciValues;
    #endregion
    #region Private Constants

    private const int MaximumDevicesAssignedMessage = 34722;

    private const int MaximumForMullionSensorAssignedMessage = 22890;
    private const int MaximumSensorAssignedOnQSM = 10;
    private const int MaxNumberOfTelneriaEliSensors = 32;
    #endregion
    #region Property Changed Event Hadlers

    /// <summary>
    /// The default pair has both Key and Value null, so the first non-null connection passed to
    /// SelectedBallastSensorConnection always counts as a change.
    /// </summary>
    private KeyValuePair<SensorModelView?, SensorConnectionModelViewBase?> selectedBallastSensorConnection;
    private SensorConnectionModelViewBase? currentlyCutSensorConnection;
    #endregion

    private EnclosureModelView? previousSelectedEnclosure;
    private object? previousSelectedEquipmentTabItem;
    /// <summary>
    /// Heat stages are bounded to 1 through 3 inclusive and cool stages to 1 through 2, typed as
    /// byte to match the stage collections below.
    /// </summary>
    private const byte HvacMinHeatStageCount = 1;
    private const byte HvacMaxHeatStageCount = 3;
    private const byte HvacMinCoolStageCount = 1;
    private const byte HvacMaxCoolStageCount = 2;
    /// <summary>
    /// Kept as byte to match the stage bounds above, and read-only so bound lists cannot be edited
    /// through them.
    /// </summary>
    private ReadOnlyCollection<byte> hvacNumberOfHeatStagesCollection;
    private ReadOnlyCollection<byte> hvacNumberOfCoolStagesCollection;
    private ObservableCollection<object> setUpKitCollection;
    private const int FixtureQuantityLimitForZeroTenVoltLoadsForPowPak = 30;

    /// <summary>
    /// Gets a value indicating whether the configurable door type column is hidden or not.
    /// </summary>
    public bool HideConfigurableDoorType
    {
        get
        {
            // Inverts the NPIModels flag, so the column is hidden while the flag is off and shown
            // once it is on.
            return !FeatureFlagType.NPIModels.IsFeatureFlagEnabled();
        }
    }

    /// <summary>
    /// Gets or sets the Notifications Detector.
    /// </summary>
    public IProjectNotificationDetector NotificationDetector
    {
        get
        {
            // Created on first read only, and Initialize runs only on that path, so a detector
            // passed in through the setter is returned as given without being initialized here.
            if (this.notificationDetector is null)
            {
                this.notificationDetector = new LinkAssignedOmnikeetControllerFirmwareNotificationDetector();
                this.notificationDetector.Initialize();
            }

            return this.notificationDetector;
        }

        set
        {
            // Compares references. Setting null clears the field, so the next read builds and
            // initializes a new default detector.
            if (this.notificationDetector != value)
            {
                this.notificationDetector = value;
                this.RaisePropertyChangedEvent(nameof(this.NotificationDetector));
            }
        }
    }

    /// <summary>
    /// Gets or sets the command to open the link opening URL for Airzone.
    /// </summary>
    public ICommand OpenAirzoneLinkCommand { get; private set; }
    /// <summary>
    /// Vendor page opened by OnClickAirzoneLink by default. The region-picker page below is used
    /// instead only when the command argument is the unsigned value 1.
    /// </summary>
    private const string defaultAirzoneURL = "https://www.airzonecontrol.com/";
    private const string airzoneRegionSelectionURL = "https://www.airzonecontrol.com/na/en/region-picker/";
    public ICommand OpenAirzoneUIDLinkCommand { get; private set; }
    private const string airzoneUIDURL = "https://doc.airzonecloud.com/Documentation/AZ6/X6/MI_AZ6_BELRIDOR_EN.pdf";

    /// <summary>
    /// Gets the target assignment type of the currently selected tab.
    /// </summary>
    internal AssignmentTypeEnum TargetAssignmentType { get; private set; } = AssignmentTypeEnum.Load;

    /// <summary>
    /// Gets a value indicating whether hvac power fields are supported or not.
    /// </summary>
    public bool IsHVACPowerFieldsSupported => !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3();

    /// <summary>
    /// Gets a value indicating whether current project type is Quantum or not.
    /// </summary>
    public bool IsQuantumProduct => GulliverConfiguration.Instance.ProductType == ProductType.Quantum;

    /// <summary>
    /// Gets a value indicating whether current project type is Quantum or Stand Alone Quiet Shades or not.
    /// </summary>
    public bool IsQuantumOrStandAloneQSProduct => (GulliverConfiguration.Instance.ProductType == ProductType.Quantum) ||

        (GulliverConfiguration.Instance.ProductType == ProductType.QuietShadesStandalone);

    /// <summary>
    /// Gets a value indicating whether the 'Where Programmed...' Menu should be visible or not
    /// </summary>
    public bool ShouldShowWhereProgrammedForEquipment
    {
        get
        {
            // All of these must hold: the enclosure type is not Other, a device is selected, and
            // that device is either an OtherDeviceType device or has an assignable control type.
            // Even then the result comes from IsWhereProgrammedCommandAllowed.
            if ((SelectedEnclosureModelView.EnclosureType != EnclosureType.Other) && (SelectedEnclosureDeviceModelView != null) &&
                ((SelectedEnclosureDeviceModelView.EnclosureDeviceType == EnclosureDeviceType.OtherDeviceType) ||
                SelectedEnclosureDeviceModelView.ControlType.IsControlTypeCanBeAssignable()))
            {
                return this.IsWhereProgrammedCommandAllowed;
            }

            return false;
        }
    }

    /// <summary>
    /// Gets help message for adooo pro model.
    /// </summary>
    public string AidooProModelHelpMessage
    {
        get
        {
            // RadioRa3 gets the "-L" suffix and every other product gets "-LR". The suffix is
            // passed as the format argument of the localized dialog text.
            string modelSuffix = GulliverConfiguration.Instance.ProductType == ProductType.RadioRA2 ? "-L" : "-LR";
            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AidooProModelDialogText, modelSuffix);
        }
    }

    /// <summary>
    /// Opens a vendor page with the shell's default handler. Any exception from starting the
    /// process is logged and not rethrown, so a failed launch leaves the view running.
    /// </summary>
    private void OnClickAirzoneLink(object arg)
    {
        try
        {
            // Matches only a boxed uint equal to 1. A boxed int 1, any other number, or null all
            // fall through to the default page.
            string airzoneUrl = (arg is uint airzoneArg && (uint)airzoneArg == (uint)1) ? airzoneRegionSelectionURL : defaultAirzoneURL;
            // UseShellExecute must be true on .NET for a web address to open in the default
            // browser, because with it false the address would be started as an executable.
            Process.Start(new ProcessStartInfo { FileName = airzoneUrl, UseShellExecute = true });
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
        }
    }

    /// <summary>
    /// Unwraps the compatible-model wrapper and asks the selected enclosure whether the model can
    /// be added. It reads SelectedEnclosureModelView directly, so it expects an enclosure to be
    /// selected.
    /// </summary>
    private bool CanAddModuleToEnclosure(PanelPositionTypeCompatibleModelInfo modelInfo)
    {
        return this.SelectedEnclosureModelView.CanExecuteAddNewComponent(modelInfo.ModelInfo);
    }

    /// <summary>
    /// Gets a value indicating whether the ESN 'Allow user to customize at ESN Level' column is visible or not.
    /// </summary>
    public virtual bool IsCustomizeColumnVisibleForESNs => true;

    /// <summary>
    /// Gets a value indicating whether the AFCI tab and column should be hidden or not.
    /// </summary>
    public virtual bool IsAFCIHidden => false;

    /// <summary>
    /// Gets or sets <see cref="SwitchLegModelView"/>.
    /// </summary>
    public SwitchLegModelView? LoadToBeAssigned
    {
        get => this.loadToBeAssigned;
        // Only this class chooses the load waiting for assignment, and a change is raised only
        // when a different reference is stored.
        private set
        {
            if (this.loadToBeAssigned != value)
            {
                this.loadToBeAssigned = value;
                this.RaisePropertyChangedEvent(nameof(this.LoadToBeAssigned));
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether Edit Color Table menu item is visible or not. Visibility of the Edit Color Table
    /// menu depends on current product type.
    /// Not Supported for: QS
    /// </summary>
    [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.RadioRA2, ProductType.QuantumResi })]
    public bool ShowEditColorTable => true;

    /// <summary>
    /// Gets or sets the zone to assign.
    /// </summary>
    public ZoneModelView? ZoneToBeAssigned
    {
        get => this.zoneToBeAssigned;
        // Same pattern as LoadToBeAssigned: set only from inside the class, and notified only on a
        // real change.
        private set
        {
            if (this.zoneToBeAssigned != value)
            {
                this.zoneToBeAssigned = value;
                this.RaisePropertyChangedEvent(nameof(this.ZoneToBeAssigned));
            }
        }
    }

    /// <summary>
    /// Gets the avaliable communication modes for the third party HVAC device.
    /// </summary>
    public IEnumerable CommunicationModesForThirdPartyHVACDevice
    {
        get
        {
            if (this.communicationModesForThirdPartyHVACDevice == null)
            {
                // Built once on first read and cached, minus Undefined, so the picker never offers
                // it. The cached object is a deferred query over the enum values, so each
                // enumeration runs the filter again.
                this.communicationModesForThirdPartyHVACDevice = Enum.GetValues(typeof(CommunicationMode)).OfType<CommunicationMode>().Where((CommunicationMode communicationMode) => communicationMode != CommunicationMode.Undefined);
            }

            return this.communicationModesForThirdPartyHVACDevice;
        }
    }
    #region OS 34917 Prompt User to Select 0-10V Dim Mode

    public EnclosureModelView? DeviceWhichAssignedInfoIsDisplaying
    {
        get
        {
            return this.deviceWhichAssignedInfoIsDisplaying;
        }

        // Unlike most setters here, this one raises its change through OnPropertyChanged on every
        // assignment, even when the value is unchanged.
        set
        {
            this.deviceWhichAssignedInfoIsDisplaying = value;
            this.OnPropertyChanged(nameof(this.DeviceWhichAssignedInfoIsDisplaying));
        }
    }
    #endregion

    /// <summary>
    /// Gets or sets the selected view to be displayed for the selected device.
    /// </summary>
    public object? SelectedEquipmentTabItem
    {
        get
        {
            return this.selectedEquipmentTabItem;
        }

        set
        {
            // A null from the view is ignored, so clearing the tab selection never resets the
            // stored tab or the enclosure's accessor.
            if (value == null)
            {
                return;
            }

            // For an input/output accessor only its option type is stored, while the enclosure
            // below still receives the whole accessor object.
            if (value is InputOutputAccessor inputOutputAccessor)
            {
                this.selectedEquipmentTabItem = inputOutputAccessor.Type;
            }
            else
            {
                this.selectedEquipmentTabItem = value;
            }

            this.SelectedEnclosureModelView.SelectedInputOutputOption = value;
            // Checked before the accessor is replaced. The outgoing composite accessor is unhooked
            // and the device cleared, so the old accessor no longer drives device selection.
            if (this.SelectedEnclosureModelView.IsCompositeAccessorSelected)
            {
                var selectedCompositeAccessor = (CompositeAccessor)this.SelectedEnclosureModelView.SelectedAccessor;
                this.RemovePropertyChangeListener(selectedCompositeAccessor, this.SelectedAccessor_PropertyChanged);
                this.SelectedEnclosureDeviceModelView = null;
            }

            this.SelectedEnclosureModelView.SelectedAccessor = value;
            // Checked again after the swap. A new composite accessor is hooked and its inner
            // accessor's device becomes the selected device.
            if (this.SelectedEnclosureModelView.IsCompositeAccessorSelected)
            {
                var selectedCompositeAccessor = (CompositeAccessor)this.SelectedEnclosureModelView.SelectedAccessor;
                this.AddPropertyChangeListener(selectedCompositeAccessor, this.SelectedAccessor_PropertyChanged);
                this.SelectedEnclosureDeviceModelView = CompositeAccessor.GetEnclosureDevice(selectedCompositeAccessor.SelectedAccessor);
            }

            // The target assignment type and selected row are recomputed only after the accessor
            // is in place, because both read the enclosure's newly selected option.
            this.UpdateTargetAssignmentTypeForEnclosure(this.SelectedEnclosureModelView);
            this.SetSelectedRow(this.FetchRowTypeForSelectedTab(this.selectedEnclosureModelView.SelectedInputOutputOption));
            this.RaisePropertyChangedEvent(nameof(this.SelectedEquipmentTabItem));
            this.RaisePropertyChangedEvent(nameof(this.IsCustomizeColumnVisibleForESNs));

            // ObjectSelectedEvent is published for every tab except an input/output accessor of
            // type Function. The event carries the stored field, which is the option type when an
            // accessor was passed.
            if ((!(value is InputOutputAccessor inputOutputAccessor2)) || (inputOutputAccessor2.Type != InputOutputOptionType.Function))
            {
                UIEventArgs args = new UIEventArgs(this.UIContext, this.selectedEquipmentTabItem);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
            }
        }
    }

    /// <summary>
    /// Gets or sets the <see cref="EnclosureDeviceModelView"/> whose mull type is being edited or assigned zone property is being edited.
    /// </summary>
    public EnclosureDeviceModelView? SelectedEnclosureDeviceModelView
    {
        get
        {
            return this.selectedEnclosureDeviceModelView;
        }

        set
        {
            // Re-selecting the same device still selects its enclosure assignment row, but returns
            // before any subscriptions are touched.
            if (this.selectedEnclosureDeviceModelView == value)
            {
                this.SelectEnclosureAssignmentForDevice(value);
                return;
            }

            // Unhooks the outgoing device. The model-changing handler is always removed, and the
            // property listener is removed only for ThirdPartyHVAC devices, because only those get
            // one.
            if (this.selectedEnclosureDeviceModelView is not null)
            {
                this.selectedEnclosureDeviceModelView.PropertiesModelView.SelectedModelChangingEvent -= this.SelectedModelChangingEventHander;
                if (this.selectedEnclosureDeviceModelView.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ThirdPartyHVAC)
                {
                    this.RemovePropertyChangeListener(this.selectedEnclosureDeviceModelView, this.ThirdPartyDeviceModelView_PropertyChanged);
                }
            }

            // Bound views are notified twice, first with null and then with the new device, so
            // dependent bindings re-read even when the device's type of content is the same.
            this.selectedEnclosureDeviceModelView = null;
            this.RaisePropertyChangedEvent(nameof(this.SelectedEnclosureDeviceModelView));
            this.selectedEnclosureDeviceModelView = value;
            this.RaisePropertyChangedEvent(nameof(this.SelectedEnclosureDeviceModelView));

            if (this.selectedEnclosureDeviceModelView != null)
            {
                // For a QuantumResi power supply, the device raises its own "SelectedPowerSupply"
                // change so its power supply fields refresh for the newly shown device.
                if (this.selectedEnclosureDeviceModelView.EnclosureDeviceType == EnclosureDeviceType.QuantumResiPowerSupply)
                {
                    this.SelectedEnclosureDeviceModelView.OnPropertyChanged("SelectedPowerSupply");
                }

                // The device's own enclosure is selected before handlers are attached, so
                // enclosure selection always follows device selection.
                this.SelectEnclosure(this.selectedEnclosureDeviceModelView.EnclosureModelView);
                this.selectedEnclosureDeviceModelView.PropertiesModelView.SelectedModelChangingEvent += this.SelectedModelChangingEventHander;
                if (this.selectedEnclosureDeviceModelView.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ThirdPartyHVAC)
                {
                    // Removing before adding keeps a device that is already hooked from receiving
                    // a second copy of the handler.
                    this.RemovePropertyChangeListener(this.selectedEnclosureDeviceModelView, this.ThirdPartyDeviceModelView_PropertyChanged);
                    this.AddPropertyChangeListener(this.selectedEnclosureDeviceModelView, this.ThirdPartyDeviceModelView_PropertyChanged);
                    // The third-party pickers read from the selected device, so they are told to
                    // re-read once it is hooked.
                    this.RaisePropertyChangedEvent(nameof(this.SelectedCommunicationMode));
                    this.RaisePropertyChangedEvent(nameof(this.SelectedThirdPartyManufacturer));
                    this.RaisePropertyChangedEvent(nameof(this.SelectedThirdPartyModelNumber));
                }
            }

            // These read-outs depend on the selected device and refresh in every case, including
            // when the selection becomes null.
            this.RaisePropertyChangedEvent(nameof(this.SelectedModel));
            this.RaisePropertyChangedEvent(nameof(this.ModelNumber));
            this.RaisePropertyChangedEvent("ProcessorType");
            this.RaisePropertyChangedEvent("MountType");
            // Where-programmed availability depends on the selected device, so the command's
            // can-execute state is recomputed.
            this.RaiseCanExecuteChanged<object>(this.OpenWhereProgrammedWindowCommand);
            this.SelectEnclosureAssignmentForDevice(value);
        }
    }

    /// <summary>
    /// Refreshes the can-execute state of the unassign, cut and paste commands for HVAC loads after
    /// third-party device properties change.
    /// </summary>
    private void RaiseCanExecuteCommandsForThirdPartyDevices()
    {
        ((DelegateCommand<object>)this.UnAssignHvacLoadCommand).RaiseCanExecuteChanged();
        ((DelegateCommand<object>)this.CutHvacLoadCommand).RaiseCanExecuteChanged();
        ((DelegateCommand<object>)this.PasteHvacLoadCommand).RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Gets or sets <see cref="SensorModelView"/> individually.
    /// </summary>
    public SensorModelView? SensorToBeAssigned
    {
        get => this.assignedSensor;
        // Same private-setter pattern: only this class stages a sensor for assignment, and a
        // change is raised only when a different reference is stored.
        private set
        {
            if (this.assignedSensor != value)
            {
                this.assignedSensor = value;
                this.RaisePropertyChangedEvent(nameof(this.SensorToBeAssigned));
            }
        }
    }

    /// <summary>
    /// Gets or sets <see cref="SensorGroupModelView"/> .
    /// </summary>
    public SensorGroupModelView? SensorGroupWithSecondarySensorToBeAssigned
    {
        get => this.assignedSensorGroupWithSecondarySensor;
        // Stages a sensor group that has a secondary sensor, separately from the single sensor
        // above, and raises a change only on a new reference.
        private set
        {
            if (this.assignedSensorGroupWithSecondarySensor != value)
            {
                this.assignedSensorGroupWithSecondarySensor = value;
                this.RaisePropertyChangedEvent(nameof(this.SensorGroupWithSecondarySensorToBeAssigned));
            }
        }
    }

    /// <summary>
    /// Gets or sets <see cref="ControlStationDeviceModelView"/>.
    /// </summary>
    public ControlStationDeviceModelView? ControlStationDeviceToBeAssigned
    {
        get => this.assignedControlStationDevice;
        // Stages a control station device for assignment. Only this class sets it, and a change is
        // raised only on a real change.
        private set
        {
            if (this.assignedControlStationDevice != value)
            {
                this.assignedControlStationDevice = value;
                this.RaisePropertyChangedEvent(nameof(this.ControlStationDeviceToBeAssigned));
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the available components popup is open or close.
    /// </summary>
    public bool IsAvailableComponentsPopupOpen
    {
        get
        {
            return this.isAvailableComponentsPopupOpen;
        }

        // While true, the zone, enclosure and switch leg controller setters below skip their
        // selection handlers, so rows picked inside the popup are only stored.
        set
        {
            if (this.isAvailableComponentsPopupOpen != value)
            {
                this.isAvailableComponentsPopupOpen = value;
                this.RaisePropertyChangedEvent(nameof(this.IsAvailableComponentsPopupOpen));
            }
        }
    }

    /// <summary>
    /// Gets or sets the selected zone assignment.
    /// </summary>
    public ZoneAssignment SelectedZoneAssignment
    {
        get
        {
            return this.selectedZoneAssignment;
        }

        set
        {
            if (this.selectedZoneAssignment != value)
            {
                this.selectedZoneAssignment = value;
                this.RaisePropertyChangedEvent(nameof(this.SelectedZoneAssignment));
                // The handler runs only when the popup is closed, the row belongs to the currently
                // selected device, and no bulk assignment is running.
                if (!this.isAvailableComponentsPopupOpen && this.selectedZoneAssignment != null &&
                    this.selectedZoneAssignment.AssignedToEnclosureDevice.Equals(this.SelectedEnclosureDeviceModelView) &&
                    !this.IsBulkAssignmentBeingDoneForEquipment())
                {
                    this.HandleSelectionForZoneAssignment(this.selectedZoneAssignment);
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the selected enclosure assignment.
    /// </summary>
    public EnclosureAssignment? SelectedEnclosureAssignment
    {
        get
        {
            return this.selectedEnclosureAssignment;
        }

        set
        {
            if (this.selectedEnclosureAssignment != value)
            {
                // Selection flags are indexed by UIContext. The old row is cleared before the new
                // one is set, so within this context at most one row is marked selected.
                if (this.selectedEnclosureAssignment != null)
                {
                    this.selectedEnclosureAssignment.IsSelected[this.UIContext] = false;
                }

                this.selectedEnclosureAssignment = value;
                if (this.selectedEnclosureAssignment != null)
                {
                    this.selectedEnclosureAssignment.IsSelected[this.UIContext] = true;
                }

                // The selected interface follows the row's power booster model, and becomes null
                // when there is no row or the row has no assignment.
                if (this.selectedEnclosureAssignment != null && this.selectedEnclosureAssignment.Assignment != null)
                {
                    this.selectedInterface = this.selectedEnclosureAssignment.Assignment.PowerBoosterModelInfo;
                }
                else
                {
                    this.selectedInterface = null;
                }

                this.RaisePropertyChangedEvent(nameof(this.SelectedEnclosureAssignment));
                // The handler runs only for a row that belongs to the selected enclosure's
                // assignment collection, with the popup closed and no bulk assignment running.
                if (!this.isAvailableComponentsPopupOpen && this.SelectedEnclosureModelView != null &&
                    this.SelectedEnclosureModelView.EnclosureAssignmentCollection.Contains(this.selectedEnclosureAssignment) &&
                    !this.IsBulkAssignmentBeingDoneForEquipment())
                {
                    this.HandleSelectionForEnclosureAssignment(this.selectedEnclosureAssignment);
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the selected ballast/sensor connection assignment
    /// </summary>
    public KeyValuePair<SensorModelView?, SensorConnectionModelViewBase?> SelectedBallastSensorConnection
    {
        get
        {
            return this.selectedBallastSensorConnection;
        }

        set
        {
            // Only the connection part is compared, by reference. Setting a pair with a different
            // sensor but the same connection is ignored entirely.
            if (!object.ReferenceEquals(this.selectedBallastSensorConnection.Value, value.Value))
            {
                this.selectedBallastSensorConnection = value;
                this.SetWiredDevicePlaceholder(this.selectedBallastSensorConnection.Value);

                // A connection with no parent triggers the filter only when the enclosure's
                // current accessor is a ballast input accessor that reports no sensor connection
                // available.
                if (this.SelectedEnclosureModelView != null && this.selectedBallastSensorConnection.Value != null &&
                    this.selectedBallastSensorConnection.Value.ParentModelView == null)
                {
                    if (this.SelectedEnclosureModelView.SelectedAccessor is BallastInputAccessor ballastAccessor && !ballastAccessor.IsSensorConnectionAvailable)
                    {
                        this.FireFilterChangedEvent(true, QuantumResiUIContext.DefineEquipment);
                    }
                }

                this.RaisePropertyChangedEvent(nameof(this.SelectedBallastSensorConnection));
            }
        }
    }

    /// <summary>
    /// Gets or sets the selected Wireless Sensor Assignment
    /// </summary>
    public WirelessSensorAssignmentBase? SelectedSensorAssignment
    {
        get
        {
            return this.selectedSensorAssignment;
        }

        set
        {
            // The base-typed row is routed to one of the two typed properties. Null takes the else
            // branch, so it clears the connection assignment but leaves
            // SelectedWirelessSensorAssignment as it was. This property raises no change of its
            // own.
            if (this.selectedSensorAssignment != value)
            {
                this.selectedSensorAssignment = value;
                if (this.selectedSensorAssignment is WirelessSensorAssignment wirelessSensorAssignment)
                {
                    this.SelectedWirelessSensorAssignment = wirelessSensorAssignment;
                }
                else
                {
                    this.SelectedWirelessSensorConnectionAssignment = (WirelessSensorConnectionAssignment)this.selectedSensorAssignment;
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the selected Wireless Sensor Assignment
    /// </summary>
    public WirelessSensorAssignment? SelectedWirelessSensorAssignment
    {
        get
        {
            return this.selectedWirelessSensorAssignment;
        }

        set
        {
            if (this.selectedWirelessSensorAssignment != value)
            {
                this.selectedWirelessSensorAssignment = value;
                if (this.selectedWirelessSensorAssignment is not null)
                {
                    // The row's association is cached. The filter is switched on when the
                    // association has a domain model view, and clearing the row leaves the cached
                    // association in place.
                    this.selectedDeviceSensorAssociation = this.selectedWirelessSensorAssignment.Value;
                    this.FireFilterChangedEvent(this.selectedDeviceSensorAssociation.DomainModelView is not null, QuantumResiUIContext.DefineEquipment);
                }

                this.RaisePropertyChangedEvent(nameof(this.SelectedWirelessSensorAssignment));
            }
        }
    }

    /// <summary>
    /// Gets or sets the selected Wireless Sensor Connection Assignment
    /// </summary>
    public WirelessSensorConnectionAssignment? SelectedWirelessSensorConnectionAssignment
    {
        get
        {
            return this.selectedWirelessSensorConnectionAssignment;
        }

        set
        {
            if (this.selectedWirelessSensorConnectionAssignment != value)
            {
                this.selectedWirelessSensorConnectionAssignment = value;
                if (this.selectedWirelessSensorConnectionAssignment is not null)
                {
                    // Mirrors the wireless sensor case: the connection is cached and the filter
                    // follows whether it has a domain model view.
                    this.selectedSensorConnection = this.selectedWirelessSensorConnectionAssignment.Value;
                    this.FireFilterChangedEvent(this.selectedSensorConnection.DomainModelView is not null, QuantumResiUIContext.DefineEquipment);
                }

                this.RaisePropertyChangedEvent(nameof(this.SelectedWirelessSensorConnectionAssignment));
            }
        }
    }

    /// <summary>
    /// Gets or sets the selected load link
    /// </summary>
    public ILoadLinkAssignment? SelectedLoadLinkAssignment
    {
        get
        {
            return this.selectedLoadLinkAssignment;
        }

        set
        {
            if (this.selectedLoadLinkAssignment != value)
            {
                this.selectedLoadLinkAssignment = value;
                if (this.selectedLoadLinkAssignment is not null)
                {
                    // The filter is on when the link already has a load model view. Clearing the
                    // selection leaves the filter as it was.
                    this.FireFilterChangedEvent(this.selectedLoadLinkAssignment.LoadModelView is not null, QuantumResiUIContext.DefineEquipment);
                }

                this.RaisePropertyChangedEvent(nameof(this.SelectedLoadLinkAssignment));
            }
        }
    }

    /// <summary>
    /// Gets or sets the switch leg controller selected in the view
    /// </summary>
    public SwitchLegControllerModelView? SelectedSwitchLegController
    {
        get
        {
            return this.selectedSwitchLegController;
        }

        set
        {
            if (this.selectedSwitchLegController != value)
            {
                this.selectedSwitchLegController = value;
                this.RaisePropertyChangedEvent(nameof(this.SelectedSwitchLegController));

                // Besides the popup and bulk checks used by the other rows, the handler is also
                // skipped while a PoE assignment is in progress.
                if (!this.isAvailableComponentsPopupOpen && !this.IsBulkAssignmentBeingDoneForEquipment() && !this.IsPoEAssignmentBeingDoneForEquipment())
                {
                    this.HandleSelectionForSWLC(this.selectedSwitchLegController);
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the poe port that is selected in the view.
    /// </summary>
    public PoEPortModelView? SelectedPoEPort
    {
        get => this.selectedPoEPort;
        set
        {
            if (this.selectedPoEPort != value)
            {
                this.selectedPoEPort = value;
                // The selected row is updated before the filter, including with null when the
                // selection is cleared. The filter is switched on when the port cannot accept a
                // connection.
                this.SetSelectedRow(this.selectedPoEPort);
                if (this.selectedPoEPort is not null)
                {
                    FireFilterChangedEvent(this.selectedPoEPort.CanConnectToPoEPort is false, QuantumResiUIContext.DefineEquipment);
                }

                this.RaisePropertyChangedEvent(nameof(this.SelectedPoEPort));
            }
        }
    }

    /// <summary>
    /// Gets or sets the selected zone Configuration Type
    /// </summary>
    public ThirdPartyHvacDevices.ZoneConfigurationTypes SelectedZoneConfigurationType
    {
        // No backing field. The value is read from and written to the selected enclosure's
        // third-party device properties, so an enclosure with a third-party device must be
        // selected.
        get { return this.SelectedEnclosureModelView.ThirdPartyDevice.ThirdPartyHVACPropertiesModelView.ZoneConfigurationType; }
        set
        {
            if (this.SelectedZoneConfigurationType != value)
            {
                // The assignment view is closed before the confirmation dialog. Only a Yes answer
                // writes the new type, and No leaves the device unchanged.
                this.CloseAssignmentView();
                CustomDialogResults result = this.MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.SelectZoneConfigurationTypeWarning), CustomDialogIcons.Question);

                if (result is CustomDialogResults.Yes)
                {
                    this.SelectedEnclosureModelView.ThirdPartyDevice.ThirdPartyHVACPropertiesModelView.ZoneConfigurationType = value;
                }

                // Raised in both outcomes, through the dispatcher at Render priority, so it
                // arrives after the binding that called this setter has finished and a refused
                // choice returns to the stored value in the control.
                this.RaisePropertyChangedEventAsync(nameof(this.SelectedZoneConfigurationType), DispatcherPriority.Render);
            }
        }
    }
}
