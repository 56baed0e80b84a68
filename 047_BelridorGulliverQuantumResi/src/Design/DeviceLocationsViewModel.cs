/*
 * Holds the selection state and command set of the device locations screen: which device, control
 * station device, button group, zone placeholder, sensor association and shade group assignment
 * the user has picked. The selection setters feed into one another. Choosing a button group,
 * wireless sensor assignment or zone placeholder goes through SelectedCSDModelView, which clears
 * the old placeholder and sensor connection selection, makes the owning control station the
 * selected device, picks the first button group, and refreshes the assignment popup and command
 * states. A re-entry flag blocks nested changes while that chain runs. The sensor property
 * wrappers cast the selected device to SensorModelView, pass each edit to
 * DevicePropertiesChangeHandler and then raise change notifications at Render priority.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;


using Belridor.Gulliver.ModelViews;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.InfoObjects;
using System.Linq.Expressions;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.QuantumResi.Design
{
    [BelridorLoggingAttribute]
    public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
    {
        private AreaModelView selectedArea;

        /// <summary>
        /// SelectedCSDModelView writes this field directly, bypassing any setter, and raises the
        /// change notifications for SelectedDeviceModelView and SelectedControlStationModelView
        /// itself.
        /// </summary>
        private DomainObjectModelViewBase selectedDeviceModelView;

        /// <summary>
        /// SelectedCSDModelView sets this to the first button group of the newly selected control
        /// station device, or to null when there is none; writing SelectedButtonGroup also
        /// re-selects that group's parent device.
        /// </summary>
        private ButtonGroupModelView selectedButtonGroup;


        private FamilyCategoryPlaceholderModelView selectedFamilyCategoryPlaceholder;
        private DeviceSensorAssociationModelView selectedDeviceSensorAssociation;
        private WirelessSensorAssignment selectedWirelessSensorAssignment;
        private ZoneModelView selectedZone;
        private ShadeGroupModelView selectedShadeGroupModelView;
        private SensorModelView selectedSensor;
        private SensorBaseModelView selectedSensorModelView;
        private SensorConnectionModelViewBase selectedSensorConnection;
        private bool suppressInterfaceChange;
        /// <summary>
        /// Re-entry guard for SelectedCSDModelView. While it is true, any nested assignment to that
        /// property is ignored, so the notifications and helpers it calls cannot start a second
        /// selection change halfway through the first.
        /// </summary>
        private bool suppressSelectedDeviceChange;
        /// <summary>
        /// Starts as the default pair with both Key and Value null; the
        /// SelectedShadeGroupAssignment setter compares both parts by reference.
        /// </summary>
        private KeyValuePair<SensorBaseModelView, ShadeGroupSensorAssociationModelView> selectedShadeGroupAssignment;
        private SensorConnectionModelViewBase selectedSensorConnectionModelView;
        private WiredDevicePlaceholder wiredDevicePlaceholder;
        private int selectedTabItem;
        private bool isNewZoneToBeAssigned;
        private DesignAction currentDesignAction;
        private ControlStationDeviceModelView assignedControlStationDevice;
        private AssignmentType assignmentType;
        private KeyValuePair<SensorModelView, SensorConnectionModelViewBase> selectedBallastSensorConnection;
        private bool areAllObjectsAssigned;
        private List<ZoneControlUISwitchLegControllerAssociationTypes> zoneControlSwitchLegControllerAssociationTypes;
        private SensorBaseModelView sensorCurrentlyCutShadeGroupIsAssignedTo;
        private SensorConnectionModelViewBase currentlyCutSensorConnection;
        private bool isFixtureQtyNotExceedingOnZeroToTenVoltDimmers;
        private bool isThermostatConfigurationViewOpen;
        private const int FixtureQuantityLimitForZeroTenVoltLoadsForMaestroDimmer = 25;
        public const uint MaxControllerOnPalladiomThermostat = 1u;
        private const string ColumnIdentifierLoadType = "Load Type";



        #region Properties

        /// <summary>
        /// Only this class can assign these command properties, since their setters are private.
        /// SelectedCSDModelView re-queries CanExecute for the cut, copy, delete, where-programmed,
        /// controller paste and engraving commands after each device selection change.
        /// </summary>
        public ICommand DisplayAddSensorModePopupCommand { get; private set; }

        public ICommand UpdateSensorModelInfoCommand { get; private set; }
        public ICommand EditDeviceLocationCommand { get; private set; }
        public ICommand DeleteDeviceLocationCommand { get; private set; }
        public ICommand ViewDeviceLocationPropertyCommand { get; private set; }
        public ICommand UpdateDeviceLocationCommand { get; private set; }
        public ICommand PasteDeviceLocationOrEngravingCommand { get; private set; }
        public ICommand ShowPasteSpecialDeviceLocationPopupCommand { get; private set; }
        public ICommand CutDeviceLocationCommand { get; private set; }
        public ICommand CopyDeviceLocationCommand { get; private set; }
        public ICommand ToggleSplitZoneConfigurationSettingsCommand { get; private set; }
        public ICommand AddNewDeviceCommand { get; private set; }
        public ICommand DeleteDeviceCommand { get; private set; }
        public ICommand CutDeviceCommand { get; private set; }
        public ICommand CopyDeviceCommand { get; private set; }
        /// <summary>
        /// This command supports Pasting Objects
        /// </summary>
        public ICommand PasteDeviceOrEngravingCommand { get; private set; }
        public ICommand AssignZoneCommand { get; private set; }
        public ICommand UnassignZoneCommand { get; private set; }
        public ICommand ColumnsVisibilityChangedCommand { get; private set; }
        public ICommand ZonePlaceHolderModifiedCommand { get; private set; }
        public ICommand InterfaceUpdatedCommand { get; private set; }
        public ICommand UpdateSelectedSensorConnectionCommand { get; private set; }
        public ICommand AssignSensorCommand { get; private set; }
        public ICommand AssignWiredSensorCommand { get; private set; }
        public ICommand UnassignSensorCommand { get; private set; }
        public ICommand AssignIRSensorCeilingDeviceCommand { get; private set; }
        public ICommand UnAssignIRSensorCeilingDeviceCommand { get; private set; }
        public ICommand SensorConnectionModelViewModifiedCommand { get; private set; }
        public ICommand SelectControlStationCommand { get; private set; }
        public ICommand DeviceLocationDeSelectedCommand { get; private set; }
        public ICommand EditFixturePopupLinkCommand { get; private set; }
        public ICommand CutZoneCommand { get; private set; }
        public ICommand CutHVACZoneCommand { get; private set; }
        public ICommand ShowAssignedToPopupCommand { get; private set; }
        public ICommand SetEmergencyStatusCommand { get; private set; }
        public ICommand OnThermostatControlTypeChangedCommand { get; private set; }
        public ICommand OnFanCoilUnitControllerChangedCommand { get; private set; }
        public ICommand UpdateAssignedToPopupValueCommand { get; private set; }
        public ICommand PasteZoneCommand { get; private set; }
        public ICommand PasteHVACZoneCommand { get; private set; }
        public ICommand CutSensorCommand { get; private set; }
        public ICommand SelectTabItemCommand { get; private set; }
        public ICommand UpdateSelectedWiredSensorConnectionCommand { get; private set; }
        public ICommand UpdateSelectedDeviceSensorAssociationCommand { get; private set; }
        public ICommand InputSensorAssignmentLoadedCommand { get; private set; }
        public ICommand PasteSensorCommand { get; private set; }
        public ICommand PasteBallastSensorCommand { get; private set; }
        public ICommand StandAloneQSTemplateButtonGroupInfoChangedCommand { get; private set; }
        public ICommand OpenCompatibleOutputViewForMaestrosCommand { get; private set; }
       // Expand all and collapse all commands
        public ICommand ExpandAllCommand { get; private set; }
        public ICommand CollapseAllCommand { get; private set; }
        public ICommand HvacZonePropertyModifiedCommand { get; private set; }
        public ICommand AssignSeeTempKeypadCommand { get; private set; }
        public ICommand PasteSeeTempKeypadCommand { get; private set; }
        public ICommand UpdateCutPasteSeeTempKeypadCommand { get; private set; }
        public ICommand UpdateSupportedOperatingModesCommand { get; private set; }
        public ICommand UpdateSupportedFanSpeedsCommand { get; private set; }
        public ICommand SetFanTypeHVACZoneCommand { get; private set; }
        public ICommand SetThermostatAsDefaultMasterCommand { get; private set; }
        public ICommand SetThermostatAsCompanionCommand { get; private set; }


        public ICommand AssignBallastSensorCommand { get; private set; }
        public ICommand AssignWirelessSensorCommand { get; private set; }
        public ICommand UnassignWirelessSensorCommand { get; private set; }
        public ICommand CutWirelessSensorCommand { get; private set; }
        public ICommand PasteWirelessSensorCommand { get; private set; }
        public ICommand AssignShadeGroupCommand { get; private set; }
        public ICommand UnAssignShadeGroupCommand { get; private set; }
        public ICommand CutShadeGroupCommand { get; private set; }
        public ICommand PasteShadeGroupCommand { get; private set; }
        public ICommand SelectShadeGroupAssignmentCommand { get; private set; }
        public ICommand StartTimeTypeChangedCommand { get; private set; }
        public ICommand EndTimeTypeChangedCommand { get; private set; }
        public ICommand DeleteSensorModeCommand { get; private set; }
        public ICommand UnAssignHvacLoadCommand { get; private set; }
        public ICommand UnAssignPalladiomControllerCommand { get; private set; }
        public ICommand UpdateSelectedLinkNodeCommand { get; private set; }
        public ICommand CutPalladiomControllerCommand { get; private set; }
        public ICommand PastePalladiomControllerCommand { get; private set; }


        public ICommand ShowThermostatConfigurationViewCommand { get; private set; }
        public ICommand CloseThermostatConfigurationViewCommand { get; private set; }


        // Paste Special feature
        public ICommand CopyEngravingDataCommand { get; private set; }
        /// <summary>
        /// Together with PasteDeviceOrEngravingCommand, CopyEngravingDataCommand is re-queried for
        /// CanExecute whenever SelectedCSDModelView changes, so buttons bound to them refresh along
        /// with the selection.
        /// </summary>
        public ICommand CopyDeviceLocationEngravingDataCommand { get; private set; }

        #endregion


        #region Commands Visibility
        /// <summary>
        /// Reads the feature flag on every get; nothing here raises a change notification if the
        /// flag's state changes later.
        /// </summary>
        public Boolean IsDoorTypeVisible
        {
            get
            {
                return FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.ShowDoorSensorTypeForQsResidential);
            }
        }

        /// <summary>
        /// Always reports false, and the analyzer warning about a constant result is disabled
        /// around the return.
        /// </summary>
        public Boolean IsHVACZoneAutoAssignmentSupported {
            get {
#pragma warning disable S2589
                return false;
#pragma warning restore S2589
                }
        }

        /// <summary>
        /// Like IsDoorTypeVisible, this reads its feature flag on each get and never raises a
        /// notification.
        /// </summary>
        public Boolean IsTemperatureForwardingOverBACnetEnabled
        {
            get 
            {
                return FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.TemperatureForwardingOverBACnet);
            } 
        }

        #endregion



        #region Properties steering popup visibility

        /// <summary>
        /// Casts SelectedDeviceModelView to SensorModelView and its selected model to
        /// SensorFilterInfo, so it can only be read while a sensor is selected; a null selection or
        /// a non-sensor selection throws. The setter does not store the value itself. It hands the
        /// value to DevicePropertiesChangeHandler as the model filter and then raises the change
        /// through the async helper at Render priority.
        /// </summary>
        public SensorFilterInfo SelectedOccVacModel
        {

            get
            {
                return (SensorFilterInfo)((SensorModelView)SelectedDeviceModelView).PropertiesModelView.SelectedModel;
            }
            set
            {
                DevicePropertiesChangeHandler.UpdateOccVacSensorModelInfo(SensorProperty.ModelNumber, value, (SensorModelView)SelectedDeviceModelView);
                RaisePropertyChangedEventAsync("SelectedOccVacModel", DispatcherPriority.Render);
            }
        }

        /// <summary>
        /// Follows the same pattern as SelectedOccVacModel. The type is read from the sensor's
        /// properties model view and sent to the occupancy/vacancy handler as
        /// SensorProperty.SensorType.
        /// </summary>
        public FamilyType SelectedSensorType
        {
            get { return ((SensorModelView)SelectedDeviceModelView).PropertiesModelView.SensorType; }
            set
            {
                DevicePropertiesChangeHandler.UpdateOccVacSensorModelInfo(SensorProperty.SensorType, value, (SensorModelView)SelectedDeviceModelView);
                RaisePropertyChangedEventAsync("SelectedSensorType", DispatcherPriority.Render);
            }
        }

        public SensorMountingType SelectedMountType
        {
            // Reads through SelectedOccVacModel, so it depends on the selected model carrying a
            // first sensor info entry.
            get { return SelectedOccVacModel.ModelInfo.FirstSensorInfo.SensorMountingType; }
            set
            {
                DevicePropertiesChangeHandler.UpdateOccVacSensorModelInfo(SensorProperty.MountType, value, (SensorModelView)SelectedDeviceModelView);
                RaisePropertyChangedEventAsync("SelectedMountType", DispatcherPriority.Render);
            }
        }

        /// <summary>
        /// Voltage type, photo cell model and usage type go through UpdatePhotCellProperty, while
        /// type, mount, family and model filter go through UpdateOccVacSensorModelInfo. Each setter
        /// passes the SensorProperty it changes so the handler knows which field the value belongs
        /// to.
        /// </summary>
        public VoltageTypes SelectedSensorVoltageType
        {

            get { return ((SensorModelView)SelectedDeviceModelView).PropertiesModelView.SensorVoltageType; }
            set
            {
                DevicePropertiesChangeHandler.UpdatePhotCellProperty(SensorProperty.SensorVoltageType, value, (SensorModelView)SelectedDeviceModelView);
                RaisePropertyChangedEventAsync("SelectedSensorVoltageType", DispatcherPriority.Render);
            }
        }


        /// <summary>
        /// Reads the same PropertiesModelView.SelectedModel as SelectedOccVacModel; only the setter
        /// differs, sending the value through the photo cell handler instead.
        /// </summary>
        public SensorFilterInfo SelectedPhotoCellModel
        {

            get
            {
                return (SensorFilterInfo)((SensorModelView)SelectedDeviceModelView).PropertiesModelView.SelectedModel;
            }
            set
            {
                DevicePropertiesChangeHandler.UpdatePhotCellProperty(SensorProperty.ModelNumber, value, (SensorModelView)SelectedDeviceModelView);
                RaisePropertyChangedEventAsync("SelectedPhotoCellModel", DispatcherPriority.Render);
            }
        }


        public SensorUsageType SelectedSensorUsageType
        {
            get { return ((SensorModelView)SelectedDeviceModelView).PropertiesModelView.SensorUsageType; }
            set
            {
                DevicePropertiesChangeHandler.UpdatePhotCellProperty(SensorProperty.SensorUsageType, value, (SensorModelView)SelectedDeviceModelView);
                RaisePropertyChangedEventAsync("SelectedSensorUsageType", DispatcherPriority.Render);
            }
        }


        private DomainObjectModelViewBase deviceWhichAssignedInfoIsDisplaying;
        /// <summary>
        /// Plain notifying property with no equality check, so assigning the same device again
        /// still raises the change notification.
        /// </summary>
        public DomainObjectModelViewBase DeviceWhichAssignedInfoIsDisplaying
        {
            get { return deviceWhichAssignedInfoIsDisplaying; }
            set
            {
                deviceWhichAssignedInfoIsDisplaying = value;
                OnPropertyChanged("DeviceWhichAssignedInfoIsDisplaying");
            }
        }

        /// <summary>
        /// True only when where-programmed is allowed, a device is selected, and at least one
        /// device of the selected control station has an assignable control type and is not of the
        /// one keypad family excluded here. It casts SelectedDeviceModelView to
        /// ControlStationModelView, so it assumes a control station is selected. Example: a station
        /// holding one excluded-family keypad and one assignable keypad of another family yields
        /// true, while a station holding only the excluded keypad yields false.
        /// </summary>
        public bool ShouldShowWhereProgrammedForControlStation
        {
            get
            {
                // MS-1463 - Controls screen - Hide WP command in define cs properties drop down and device section popup
                if (IsWhereProgrammedCommandAllowed && SelectedDeviceModelView != null)
                {
                    return ((ControlStationModelView)SelectedDeviceModelView).DeviceModelViewCollection.Any(device => (device.ControlType.IsControlTypeCanBeAssignable()) && !device.DeviceFamilyType.Equals(DeviceFamily.QsWirelinkKeypad));
                }
                return false;
            }
        }

        /// <summary>
        /// Applies the same rule to the single selected control station device.
        /// SelectedCSDModelView raises this property's change event on every device change, so the
        /// view rereads it.
        /// </summary>
        public bool ShouldShowWhereProgrammedForControlStationDevice
        {
            get
            {
                // MS-1463 - Controls screen - Hide WP command in define cs properties drop down and device section popup
                if (IsWhereProgrammedCommandAllowed && SelectedCSDModelView != null && SelectedCSDModelView.ControlType.IsControlTypeCanBeAssignable())
                {
                    return !SelectedCSDModelView.DeviceFamilyType.Equals(DeviceFamily.QsWirelinkKeypad);
                }
                return false;
            }
        }

        #endregion



        #region Constructors

        #endregion

        #region Properties



        private ControlStationDeviceModelView selectedCSDModelView;


        /// <summary>
        /// Master slider property added for backwards compatibility
        /// </summary>
        public Boolean IsMasterSliderVisible {
            // Always false, so this property never changes and raises no notification.
            get {
#pragma warning disable S2589
                return false;
#pragma warning restore S2589
            }
        }

        /// <summary>
        /// Sets type of sensor
        /// </summary>
        public FamilyGroupType SelectedSensorSystemType {
            // Reads the family group of SelectedOccVacModel; the setter forwards the value as
            // SensorProperty.SystemType to the occupancy/vacancy handler.
            get { return SelectedOccVacModel.FamilyGroup; }
            set{
                DevicePropertiesChangeHandler.UpdateOccVacSensorModelInfo(SensorProperty.SystemType, value, (SensorModelView)SelectedDeviceModelView);
                RaisePropertyChangedEventAsync("SelectedSensorSystemType", DispatcherPriority.Render);
                }
        }

        public ControlStationDeviceModelView SelectedCSDModelView {
            get{
                return selectedCSDModelView;
                }
            set{
                // Ignored when the value is unchanged or while a change is already in progress.
                // The flag is cleared in finally, so an exception partway through cannot leave
                // selection locked.
                if (selectedCSDModelView != value && !suppressSelectedDeviceChange){
                    try{
                        suppressSelectedDeviceChange = true;
                        // Deselection must run while selectedCSDModelView still holds the old
                        // device, which is why it comes before the field is reset.
                        DeselectZoneControlUIPlaceHoldersAndSensorConnectionsOfCurrentCSD();

                        // The field is nulled and the change is raised before the new value is
                        // set, so bindings see a pass through null. The placeholder setter called
                        // next gets null, which never calls back into this setter.
                        selectedCSDModelView = null;
                        SelectedZoneControlUIPlaceHolder = null;
                        SelectedSensorConnectionModelView = null;
                        this.WiredDevicePlaceholder = null;

                        RaisePropertyChangedEvent("SelectedCSDModelView");

                        selectedCSDModelView = value;

                        if (value != null)
                        {
                            // IsSelected is indexed by UIContext, so this marks the device as
                            // selected only for this view's context.
                            selectedCSDModelView.IsSelected[UIContext] = true;


                            // The previous device is unmarked before the field is replaced with
                            // the new device's control station, so the old and new stations are
                            // not both marked.
                            if (selectedDeviceModelView != null)
                            {
                                selectedDeviceModelView.IsSelected[UIContext] = false;
                            }


                            // Written to the field rather than through a property and then
                            // announced by hand; SelectedControlStationModelView is raised as
                            // well.
                            selectedDeviceModelView = selectedCSDModelView.ControlStationModelView;
                            RaisePropertyChangedEvent("SelectedDeviceModelView");

                            if (selectedDeviceModelView != null)
                            {
                                selectedDeviceModelView.IsSelected[UIContext] = true;
                            }

                            RaisePropertyChangedEvent("SelectedControlStationModelView");

                            // Runs only after both fields hold their new values, so it marks the
                            // placeholders and connections of the device just chosen.
                            SelectZoneControlUIPlaceHoldersAndSensorConnectionsOfCurrentCSD();
                        }
                        RaisePropertyChangedEvent("SelectedCSDModelView");
                        RaisePropertyChangedEvent("ShouldShowWhereProgrammedForControlStationDevice");
                        // Example: picking a device with three child button groups makes the first
                        // one current, while a device with none, or a null selection, clears it.
                        // The field is written directly so that SelectedButtonGroup's setter does
                        // not call back into this one.
                        if (selectedCSDModelView != null && selectedCSDModelView.ChildButtonGroupModelViewCollection.Count > 0)
                        {
                            selectedButtonGroup = selectedCSDModelView.ChildButtonGroupModelViewCollection[0];
                        }
                        else
                        {
                            selectedButtonGroup = null;
                        }


                        // The assignment popup is refreshed only after the device, station and
                        // button group have all been updated.
                        UpdateAssignmentPopupBasedOnSelectedDeviceModelView();

                        RaisePropertyChangedEvent("SelectedButtonGroup");
                        RaisePropertyChangedEvent("MasterSliderSelectedIndex");
                        RaisePropertyChangedEvent("NumberOfSliders");
                        RaisePropertyChangedEvent("IncludeTakeSwitch");
                        RaisePropertyChangedEvent("NumberOfZones");
                        RaisePropertyChangedEvent("SelectedModel");
                        RaisePropertyChangedEvent("CanZonesExistWithoutDeviceforUnassigningZone");
                        RaiseCanExecuteChanged<Object>(CutDeviceLocationCommand);
                        RaiseCanExecuteChanged<Object>(CopyDeviceLocationCommand);
                        RaiseCanExecuteChanged<Object>(DeleteDeviceLocationCommand);
                        RaiseCanExecuteChanged<Object>(OpenWhereProgrammedWindowCommand);
                        RaiseCanExecuteChanged<Object>(PastePalladiomControllerCommand);

                        /// Paste Special Related
                        RaiseCanExecuteChanged<Object>(PasteDeviceOrEngravingCommand);
                        RaiseCanExecuteChanged<Object>(CopyEngravingDataCommand);
                    }
                    finally{
                        suppressSelectedDeviceChange=false;
                        }
                    }
                }
            }


        /// <summary>
        /// Setting a group also selects its parent, which the cast requires to be a
        /// ControlStationDeviceModelView. If the parent is a different device, SelectedCSDModelView
        /// overwrites selectedButtonGroup with that device's first group, so the chosen group is
        /// written back and announced afterwards. Picking a group on the current device keeps
        /// it, because the parent setter returns early. Null only clears the field.
        /// </summary>
        public ButtonGroupModelView SelectedButtonGroup {
            get{
                return selectedButtonGroup;
                }
            set {
                selectedButtonGroup = value;
                if (selectedButtonGroup != null){
                    SelectedCSDModelView = (ControlStationDeviceModelView)selectedButtonGroup.ParentModelView;
                    selectedButtonGroup = value;
                    RaisePropertyChangedEvent("SelectedButtonGroup");
                    }
                }
            }



        public DeviceSensorAssociationModelView SelectedDeviceSensorAssociation {
            get{
                return selectedDeviceSensorAssociation;
                }
            set{
                // Only a non-null association is marked selected and triggers the filter event,
                // which reports whether it has a DomainModelView. Setting null clears the field
                // and raises the property change only.
                if (selectedDeviceSensorAssociation != value){
                    selectedDeviceSensorAssociation = value;
                    if (selectedDeviceSensorAssociation != null){
                        selectedDeviceSensorAssociation.IsSelected[UIContext] = true;
                        FireFilterChangedEvent(selectedDeviceSensorAssociation.DomainModelView != null, QuantumResiUIContext.DefineControls);
                        }
                    RaisePropertyChangedEvent("SelectedDeviceSensorAssociation");
                    }
                }
            }



        public WirelessSensorAssignment SelectedWirelessSensorAssignment 
        {
            get { return selectedWirelessSensorAssignment; }
            set 
            {
                // A non-null assignment first selects its device as the current control station
                // device, then selects its association value, then fires a filter change with the
                // device's last sensor association. Last() throws on an empty collection, so the
                // device must have at least one association. Null clears only this field.
                if (selectedWirelessSensorAssignment != value)
                {
                    selectedWirelessSensorAssignment = value;
                    if (selectedWirelessSensorAssignment != null)
                    {
                        SelectedCSDModelView = (ControlStationDeviceModelView)selectedWirelessSensorAssignment.Device;
                        SelectedDeviceSensorAssociation  = selectedWirelessSensorAssignment.Value;
                        FireFilterChangedEvent(selectedWirelessSensorAssignment.Device.DeviceSensorAssociationModelViewCollection.Last(), QuantumResiUIContext.DefineControls);
                    }
                    RaisePropertyChangedEvent("SelectedWirelessSensorAssignment");
                }
            }
        }



        private ZoneControlUIPlaceHolder selectedZoneControlUIPlaceHolder;
        public ZoneControlUIPlaceHolder SelectedZoneControlUIPlaceHolder {
            get{
                return selectedZoneControlUIPlaceHolder;
                }
            set{
                // A non-null placeholder first selects its owning device. If that device is
                // different, the nested SelectedCSDModelView call has already set
                // selectedZoneControlUIPlaceHolder to null, so the check below unmarks the
                // previous zone control only when both placeholders lie on the same device.
                if (selectedZoneControlUIPlaceHolder != value)
                {
                    if(value!=null)
                    {
                        SelectedCSDModelView = (ControlStationDeviceModelView)value.DeviceModelView;
                        if (selectedZoneControlUIPlaceHolder != null && selectedZoneControlUIPlaceHolder.ZoneControlUIModelView != null)
                        {
                            selectedZoneControlUIPlaceHolder.ZoneControlUIModelView.IsSelected[UIContext] = false;
                        }
                    }
                    
                    selectedZoneControlUIPlaceHolder = value;
                    RaisePropertyChangedEvent("SelectedZoneControlUIPlaceHolder");
                    RaisePropertyChangedEvent("IsWhereProgrammedCommandAllowedForZone");
                    RaiseCanExecuteZoneCommands();

                    // For a non-null placeholder, the target assignment type is updated before two
                    // filter events fire: one with its zone control model view and one with
                    // whether that zone control has an assigned zone. Clearing the selection fires
                    // neither.
                    if(selectedZoneControlUIPlaceHolder!=null)
                    {
                        UpdateTargetAssignmentType();
                        FireFilterChangedEvent(selectedZoneControlUIPlaceHolder.ZoneControlUIModelView, QuantumResiUIContext.DefineControls);
                        FireFilterChangedEvent(selectedZoneControlUIPlaceHolder.ZoneControlUIModelView != null && selectedZoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone != null, QuantumResiUIContext.DefineControls);
                    }
                }
            }
        }

        public KeyValuePair<SensorBaseModelView, ShadeGroupSensorAssociationModelView> SelectedShadeGroupAssignment
        {
            get { return selectedShadeGroupAssignment; }
            set
            {
                // Compares Key and Value by reference rather than comparing the pairs themselves.
                if (selectedShadeGroupAssignment.Key != value.Key || selectedShadeGroupAssignment.Value != value.Value)
                {
                    bool assignmentPresenceChanged = false;
                    // Filter events fire only when either the old or the new Value is null.
                    // Example: moving from one non-null association to another raises only the
                    // property change, while moving from none to one also fires the device filter
                    // and the presence filter.
                    if (selectedShadeGroupAssignment.Value == null || value.Value == null)
                    {
                        assignmentPresenceChanged = true;
                    }
                    selectedShadeGroupAssignment = value;
                    RaisePropertyChangedEvent("SelectedShadeGroupAssignment");
                    if (assignmentPresenceChanged)
                    {
                        FireFilterChangedEvent(selectedDeviceModelView, QuantumResiUIContext.DefineControls);
                        FireFilterChangedEvent(selectedShadeGroupAssignment.Value != null, QuantumResiUIContext.DefineControls);
                    }
                }
            }
        }

        
        public bool ContinueMultipleAssignment { get; set; }

        /// <summary>
        /// Virtual, with a base answer of true. SelectedCSDModelView raises the change event for
        /// the unassigning variant on each device change, so an override that depends on the
        /// selected device is reread by bindings.
        /// </summary>
        public virtual bool CanZonesExistWithoutDevice
        {
            get { return true; }
        }

        public virtual bool CanZonesExistWithoutDeviceforUnassigningZone
        {
            get { return true; }
        }

        #endregion
    }
}
