/*
 * Handles the device-locations design screen: it refreshes sensor rows, exposes the properties the
 * view binds to, builds the screen's commands and toggles emergency status on control stations.
 * Property setters raise change notifications and, for expansion and tab selection, also publish
 * events through EventMessenger so other screens can react. The master-slider logic reads its
 * target through SliderControlStationDeviceModelViews, which resolves it from SelectedCSDModelView
 * or SelectedDeviceModelView, so it depends on the selection state kept elsewhere in this class.
 * ConfigureCommands overrides the base setup and calls it first, and each command's can-execute
 * predicate decides whether the matching button or menu item is enabled.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects;
using System.Collections;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
    {
        #region Event Handlers / Methods

        /// <summary>
        /// Rebuilds a sensor's row in DeviceGroupLocations after the sensor's ModelInfo changes.
        /// The row is replaced in place, so controls bound to the list redraw it with the new
        /// model, and the sensor's selected model is written back afterwards.
        /// </summary>
        void SelectedSensor_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Only sensor model views reporting a ModelInfo change are handled; every other
            // notification falls through untouched.
            if (e != null && e.Sender is SensorBaseModelView && e.Value.PropertyName == "ModelInfo")
            {
                DomainObjectModelViewBase deviceLocation = e.Sender as DomainObjectModelViewBase;
                // IndexOf returns -1 when the sensor is not in the list, and then nothing is
                // changed.
                int indexOfSensor = DeviceGroupLocations.IndexOf(deviceLocation);
                if (indexOfSensor != -1)
                {
                    DomainObjectModelViewBase data = DeviceGroupLocations[indexOfSensor];
                    // The selected model is captured before the row is replaced so the same value
                    // can be restored on the re-inserted item.
                    ModelInfoObjectBase model = ((SensorBaseModelView)data).PropertiesModelView.SelectedModel;
                    // Writing null and then the same object into the slot raises two replace
                    // notifications, which forces bound views to drop and re-create the row even
                    // though the object is unchanged.
                    DeviceGroupLocations[indexOfSensor] = null;
                    DeviceGroupLocations[indexOfSensor] = data;
                    ((SensorBaseModelView)DeviceGroupLocations[indexOfSensor]).PropertiesModelView.SelectedModel = model;
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The setter is private, so only this class changes the selection, and it does nothing
        /// when the same placeholder is assigned again.
        /// </summary>
        public FamilyCategoryPlaceholderModelView SelectedFamilyCategoryPlaceholder
        {
            get
            {
                return selectedFamilyCategoryPlaceholder;
            }

            private set
            {
                if (selectedFamilyCategoryPlaceholder != value)
                {
                    selectedFamilyCategoryPlaceholder = value;
                    // Whether a new device can be added follows the selected placeholder, so
                    // AddNewDeviceCommand re-queries its can-execute state before the property
                    // change is announced.
                    this.RaiseCanExecuteChanged<object>(AddNewDeviceCommand);
                    this.RaisePropertyChangedEvent("SelectedFamilyCategoryPlaceholder");
                }
            }
        }

        /// <summary>
        /// The flag is stored on the project singleton rather than on this instance, so every
        /// screen reading it sees the same value. The setter raises a change notification even when
        /// the value is unchanged.
        /// </summary>
        public virtual bool IsAutoCreateLoadEnabled
        {
            get
            {
                return ProjectModelView.GetInstance.IsAutoCreateLoadEnabled;
            }
            set
            {
                ProjectModelView.GetInstance.IsAutoCreateLoadEnabled = value;
                this.RaisePropertyChangedEvent("IsAutoCreateLoadEnabled");
            }
        }

        /// <summary>
        /// Returns the preference name for checking the status of "Auto-create load devices" checkbox
        /// </summary>
        protected virtual string GetPreferenceNameForAutoCreateLoadEnabled()
        {
            // Base preference name. Subclasses override this to point at their own preference.
            return "AutoCreateLoadsForStandAloneAndQuantum";
        }

        /// <summary>
        /// To determine if the given model is for PicoIntRF, in this class it always returns false.
        /// </summary>
        protected virtual bool IsModelForPicoFilterInfo(ModelInfoObjectBase model)
        {
            // Base behaviour treats no model as a PicoIntRF model; subclasses can override it.
            return false;
        }

        public IList<KeyValuePair<string, LoadType>> LoadTypesWithDisplayString
        {
            get
            {
                // Each read asks ApplicationViewModel for the list again; nothing is cached here.
                return ApplicationViewModel.Instance.GetLoadTypesWithDisplayString();
            }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }

            // Unlike most setters here, this one does not compare values. Every assignment
            // publishes the DeviceLocationViewExpanded communication event with the new state and
            // raises a change notification.
            set
            {
                isExpanded = value;
                UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(this.UIContext, (UICommunicationType)QuantumResiUICommunicationType.DeviceLocationViewExpanded, isExpanded);
                EventMessenger.PublishUICommunicationEvent(eventArgs);
                this.RaisePropertyChangedEvent("IsExpanded");
            }
        }

        public int SelectedInputOutputOption
        {
            // The value is held in selectedTabItem, so the tab index and this option are one piece
            // of state.
            get
            {
                return this.selectedTabItem;
            }
            set
            {
                // Only a real change notifies listeners. The new index is then published as the
                // payload of an ObjectSelectedEvent scoped to this screen's UIContext.
                if (selectedTabItem != value)
                {
                    selectedTabItem = value;
                    this.OnPropertyChanged("SelectedInputOutputOption");
                    UIEventArgs eventArgs = new UIEventArgs(this.UIContext, value);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
                }
            }
        }

        public ControlStationDeviceModelView ControlStationDeviceToBeAssigned
        {
            get { return this.assignedControlStationDevice; }
            // Private setter: the control-station device awaiting assignment is set only by this
            // class, and repeated assignment of the same device raises nothing.
            private set
            {
                if (this.assignedControlStationDevice != value)
                {
                    this.assignedControlStationDevice = value;
                    this.RaisePropertyChangedEvent("ControlStationDeviceToBeAssigned");
                }
            }
        }


        /// <summary>
        /// Base default is false; screens that show box numbers override this.
        /// </summary>
        public virtual bool SupportsBoxNumber
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Indicates whether the Design view supports Total Child Power column
        /// </summary>
        public virtual bool SupportsWattageSummary
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Is Input Name editable on the Design view
        /// </summary>
        /// <value>True if Input Name is editable on the Design view otherwise false.</value>
        public virtual bool IsInputNameEditable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Base default is false, so ganging devices of different faceplate systems is off unless a
        /// subclass overrides it.
        /// </summary>
        public virtual bool CanDifferentFaceplateSystemDevicesGang
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves the slider control-station device the master-slider index acts on. A selected
        /// slider device wins. Otherwise the selected device is treated as a control station and
        /// its first device is used if it is a slider. The result is null when neither applies.
        /// </summary>
        SliderControlStationDeviceModelView SliderControlStationDeviceModelViews
        {
            get
            {
                if (this.SelectedCSDModelView != null && this.SelectedCSDModelView is SliderControlStationDeviceModelView)
                {
                    return (SliderControlStationDeviceModelView)this.SelectedCSDModelView;
                }
                else if (this.SelectedDeviceModelView != null)
                {
                    // Precondition for this branch: the selected device is a
                    // ControlStationModelView with at least one device, since the cast and index
                    // [0] are applied directly.
                    SliderControlStationDeviceModelView csView = ((ControlStationModelView)this.SelectedDeviceModelView).DeviceModelViewCollection[0]
                        as SliderControlStationDeviceModelView;
                    if (csView != null)
                    {
                        return csView;
                    }
                }

                return null;
            }
        }

        public int MasterSliderSelectedIndex
        {
            get
            {
                // Reads 0 when no slider device is resolved, so the bound selector shows its first
                // entry.
                return SliderControlStationDeviceModelViews == null ? 0 :
                                                  SliderControlStationDeviceModelViews.MasterSliderSelectedIndex;
            }
            set
            {
                // Values below 1 select no zone-control slot and are stored directly. Higher
                // values are 1-based positions in ZoneControlUIModelViewCollection. For example,
                // value 3 checks slot [2]. The setter expects a slider device to be resolvable,
                // because it uses the result without a null check.
                if (value < 1)
                {
                    SliderControlStationDeviceModelViews.MasterSliderSelectedIndex = value;
                }
                else if (SliderControlStationDeviceModelViews.ZoneControlUIModelViewCollection[value - 1].AssignedZone != null)
                {
                    I18NStringKey messageKey = I18NStringKey.SELECTED_LOAD_ASSIGNED_DELETE_CONFIRM_KEY;
                    // On Cancel neither the zone nor the index is changed.
                    if (MessageDialogService.ShowOkCancel(VisualIdManager.GetManager().GetString(messageKey), CustomDialogIcons.Warning) == CustomDialogResults.OK)
                    {
                        // The zone is unassigned before the index moves, so the slot is empty when
                        // it becomes the master slider.
                        SliderControlStationDeviceModelViews.ZoneControlUIModelViewCollection[value - 1].UnassignZone(false);
                        SliderControlStationDeviceModelViews.MasterSliderSelectedIndex = value;
                    }
                }
                else
                {
                    SliderControlStationDeviceModelViews.MasterSliderSelectedIndex = value;
                }
                // Raised on every path, including Cancel. The binding re-reads the stored index,
                // so a refused choice snaps back on screen. Render priority defers the
                // notification until the current input handling finishes.
                this.RaisePropertyChangedEventAsync("MasterSliderSelectedIndex", DispatcherPriority.Render);
                // The selected model depends on the master-slider choice, so its binding is
                // refreshed too.
                this.RaisePropertyChangedEvent("SelectedModel");

                // If a zone-control placeholder is selected, the DefineControls context is told to
                // re-filter for that placeholder's zone control, which keeps that view in step
                // with the new slider assignment.
                if (this.selectedZoneControlUIPlaceHolder != null)
                {
                    FireFilterChangedEvent(this.selectedZoneControlUIPlaceHolder.ZoneControlUIModelView, QuantumResiUIContext.DefineControls);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the thermostat configuration view is open.
        /// </summary>
        public bool IsThermostatConfigurationViewOpen
        {
            get
            {
                return isThermostatConfigurationViewOpen;
            }
            set
            {
                // Only a real change raises the notification. The commands that show and close the
                // thermostat configuration view are the intended writers.
                if (isThermostatConfigurationViewOpen != value)
                {
                    isThermostatConfigurationViewOpen = value;
                    this.RaisePropertyChangedEvent("IsThermostatConfigurationViewOpen");
                }
            }
        }

        /// <summary>
        /// Lists the switch-leg controller association types offered in the view.
        /// </summary>
        public ReadOnlyCollection<ZoneControlUISwitchLegControllerAssociationTypes> ZoneControlSwitchLegControllerAssociationTypes
        {
            get
            {
                // The list is built once, on first read, and cached in the field.
                if (null == zoneControlSwitchLegControllerAssociationTypes)
                {
                    zoneControlSwitchLegControllerAssociationTypes = new List<ZoneControlUISwitchLegControllerAssociationTypes>();
                    foreach (ZoneControlUISwitchLegControllerAssociationTypes value in Enum.GetValues(typeof(ZoneControlUISwitchLegControllerAssociationTypes)))
                    {
                        // Of all enum values, only None and Input are kept, in enum order.
                        if (ZoneControlUISwitchLegControllerAssociationTypes.None == value ||
                            ZoneControlUISwitchLegControllerAssociationTypes.Input == value)
                        {
                            zoneControlSwitchLegControllerAssociationTypes.Add(value);
                        }

                    }
                }

                // Each read wraps the same cached list in a new read-only view, so callers cannot
                // add to or remove from the cache through it.
                return new ReadOnlyCollection<ZoneControlUISwitchLegControllerAssociationTypes>(zoneControlSwitchLegControllerAssociationTypes);
            }
        }
        #endregion

        #region Commands Configuration
        /// <summary>
        /// configure commands
        /// </summary>
        protected override void ConfigureCommands()
        {
            // Base commands are created first, then this screen's commands are added. Commands
            // must exist before the view binds to them, so this runs as part of setup.
            base.ConfigureCommands();
            this.StartTimeTypeChangedCommand = new DelegateCommand<Belridor.Gulliver.DomainObjects.BelridorTime>(this.SelectedStartTimeTypeChanged);
            this.EndTimeTypeChangedCommand = new DelegateCommand<Belridor.Gulliver.DomainObjects.BelridorTime>(this.SelectedEndTimeTypeChanged);
            this.DeleteSensorModeCommand = new DelegateCommand<SensorModeModelView>(this.DeleteSensorMode);
            // Commands given a second delegate are enabled only while that predicate returns true.
            // Commands without one are always enabled.
            this.DeleteDeviceLocationCommand = new DelegateCommand<object>(this.DeleteDeviceLocation, this.CanDeleteDeviceLocation);
            this.EditDeviceLocationCommand = new DelegateCommand<object>(this.EditDeviceLocation);
            this.ViewDeviceLocationPropertyCommand = new DelegateCommand<object>(this.ViewDeviceLocationProperty);
            this.UpdateDeviceLocationCommand = new DelegateCommand<object>(this.UpdateDeviceLocation);
            this.PasteDeviceLocationOrEngravingCommand = new DelegateCommand<object>(this.PasteDeviceLocation, this.CanExecutePasteDeviceLocation);
            this.CutDeviceLocationCommand = new DelegateCommand<object>(this.CutDeviceLocation, this.CanExecuteCutCopyDeviceLocation);
            // Cut and copy share one predicate, so both are enabled under the same condition.
            this.CopyDeviceLocationCommand = new DelegateCommand<object>(this.CopyDeviceLocation, this.CanExecuteCutCopyDeviceLocation);
            this.ToggleSplitZoneConfigurationSettingsCommand = new DelegateCommand<object>(this.ToggleSplitZoneConfigurationSettings);
            this.ShowPasteSpecialDeviceLocationPopupCommand = new DelegateCommand<object>(this.ShowPasteSpecialDeviceLocationPopup, this.CanExecuteShowPasteSpecialDeviceLocationPopup);
            this.AssignMoveLoadsCommand = new DelegateCommand<object>(this.AssignMoveLoads);
            this.StandAloneQSTemplateButtonGroupInfoChangedCommand = new DelegateCommand<IList<object>>(this.StandAloneQSTemplateButtonGroupInfoChanged);
            this.OpenCompatibleOutputViewForMaestrosCommand = new DelegateCommand<object>(this.OpenCompatibleOutputViewForMaestros);
            this.ExpandAllCommand = new DelegateCommand<object>(this.ToggleExpandAllState);
            this.CollapseAllCommand = new DelegateCommand<object>(this.ToggleCollapseAllState);
            this.DisplayAddSensorModePopupCommand = new DelegateCommand<object>(this.ShowAddSensorModeView);
            // The third delegate goes with CanAddDevice. The placeholder setter re-raises this
            // command's can-execute state.
            this.AddNewDeviceCommand = new DelegateCommand<object>(this.AddNewDevice, this.CanAddDevice, this.CanAddDeviceViolation);
            this.DeleteDeviceCommand = new DelegateCommand<object>(this.DeleteDevice);
            this.CutDeviceCommand = new DelegateCommand<object>(this.CutDevice);
            this.CopyDeviceCommand = new DelegateCommand<object>(this.CopyDevice);
            this.PasteDeviceOrEngravingCommand = new DelegateCommand<object>(this.PasteDevice, this.CanExecutePasteDevice);
            this.AssignZoneCommand = new DelegateCommand<object>(this.AssignZone);
            this.UnassignZoneCommand = new DelegateCommand<object>(this.UnassignZone, this.CanExecuteUnassignZone);
            this.ZonePlaceHolderModifiedCommand = new DelegateCommand<Belridor.Gulliver.CommonWpfControls.DataGridCellArgs>(this.ZonePlaceHolderModified);
            this.CutZoneCommand = new DelegateCommand<object>(this.CutZone, this.CanExecuteCut);
            this.CutHVACZoneCommand = new DelegateCommand<object>(this.CutHVACZone, this.CanExecuteCutHVACZone);
            this.PasteZoneCommand = new DelegateCommand<object>(this.PasteZone, this.CanExecutePasteZone);
            this.PasteHVACZoneCommand = new DelegateCommand<object>(this.PasteHVACZone, this.CanExecutePasteHVACZone);
            this.ColumnsVisibilityChangedCommand = new DelegateCommand<object>(this.ColumnsVisibilityChanged);
            this.InterfaceUpdatedCommand = new DelegateCommand<object>(this.InterfaceUpdated);
            this.AssignSensorCommand = new DelegateCommand<SensorConnectionModelViewBase>(this.AssignSensor);
            this.AssignWiredSensorCommand = new DelegateCommand<WiredDevicePlaceholder>(this.AssignWiredSensor);
            this.UnassignSensorCommand = new DelegateCommand<object>(this.UnassignSensor, this.CanExecuteUassignSensor);
            this.CutSensorCommand = new DelegateCommand<object>(this.CutSensor, this.CanExecuteCutSensor);
            this.PasteSensorCommand = new DelegateCommand<object>(this.PasteSensor, this.CanExecutePasteSensor);
            // Pasting onto a ballast sensor uses the same enablement rule as pasting a regular
            // sensor.
            this.PasteBallastSensorCommand = new DelegateCommand<object>(this.PasteBallastSensor, this.CanExecutePasteSensor);
            this.SensorConnectionModelViewModifiedCommand = new DelegateCommand<object>(this.SensorConnectionModelViewModified);
            this.AssignBallastSensorCommand = new DelegateCommand<object>(this.AssignBallastSensor);
            this.AssignIRSensorCeilingDeviceCommand = new DelegateCommand<object>(this.AssignIRSensorOfSensorGroup, this.CanExecuteAssignIROfSensorSensorGroup);
            this.UnAssignIRSensorCeilingDeviceCommand = new DelegateCommand<object>(this.UnAssignIRSensorOfSensorGroup, this.CanExecuteUnAssignIRSensorOfSensorGroup);
            this.CopyEngravingDataCommand = new DelegateCommand<object>(this.CopyEngravingData, this.CanExecuteCopyEngravingData);
            this.CopyDeviceLocationEngravingDataCommand = new DelegateCommand<object>(this.CopyDeviceLocationEngravingData, this.CanExecuteCopyDeviceLocationEngravingData);
            this.SelectTabItemCommand = new DelegateCommand<object>(this.SelectTabItem);
            this.UpdateSelectedSensorConnectionCommand = new DelegateCommand<SensorConnectionModelViewBase>(this.UpdateSelectedSensorConnection);
            this.UpdateSelectedWiredSensorConnectionCommand = new DelegateCommand<WiredDevicePlaceholder>(this.UpdateSelectedWiredSensorConnection);
            this.UpdateSelectedDeviceSensorAssociationCommand = new DelegateCommand<Object>(this.UpdateSelectedDeviceSensorAssociation);
            this.InputSensorAssignmentLoadedCommand = new DelegateCommand<WiredDevicePlaceholder>(this.InputSensorAssignmentLoaded);
            this.SelectControlStationCommand = new DelegateCommand<DomainObjectModelViewBase>(this.SelectControlStation);
            this.DeviceLocationDeSelectedCommand = new DelegateCommand<object>(this.DeviceLocationDeSelected, this.CanDeviceLocationDeSelected);
            this.EditFixturePopupLinkCommand = new DelegateCommand<object>(this.EditFixturePopup);
            this.ShowAssignedToPopupCommand = new DelegateCommand<DomainObjectModelViewBase>(this.ShowAssignedToPopup, null, true);
            this.UpdateAssignedToPopupValueCommand = new DelegateCommand<DomainObjectModelViewBase>(this.UpdateAssignedToPopupValue, null, true);
            this.AssignWirelessSensorCommand = new DelegateCommand<DeviceSensorAssociationModelView>(this.AssignWirelessSensor);
            this.UnassignWirelessSensorCommand = new DelegateCommand<object>(this.UnassignWirelessSensor, this.CanExecuteUassignWirelessSensor);
            this.CutWirelessSensorCommand = new DelegateCommand<object>(this.CutWirelessSensor, this.CanExecuteCutWirelessSensor);
            this.PasteWirelessSensorCommand = new DelegateCommand<object>(this.PasteWirelessSensor, this.CanExecutePasteWirelessSensor);

            // The thermostat keypad and HVAC commands below are bound the same way, without the
            // this prefix.
            AssignSeeTempKeypadCommand = new DelegateCommand<object>(AssignSeeTempKeypad);
            UpdateCutPasteSeeTempKeypadCommand = new DelegateCommand<IList>(UpdateCutPasteSeeTempKeypad);
            PasteSeeTempKeypadCommand = new DelegateCommand<object>(PasteSeeTempKeypad, CanExecutePasteSeeTempKeypad);
            UpdateSupportedOperatingModesCommand = new DelegateCommand<object>(UpdateSupportedOperatingModes);
            SetFanTypeHVACZoneCommand = new DelegateCommand<object>(SetFanTypeHVACZone);

            UnAssignHvacLoadCommand = new DelegateCommand<object>(UnAssignHvacLoad, CanUnAssignHvacLoad);
            UpdateSupportedOperatingModesCommand = new DelegateCommand<object>(UpdateSupportedOperatingModes);
            UpdateSupportedFanSpeedsCommand = new DelegateCommand<object>(UpdateSupportedFanSpeeds);
            SetThermostatAsDefaultMasterCommand = new DelegateCommand<object>(SetThermostatAsMaster);
            SetThermostatAsCompanionCommand = new DelegateCommand<object>(SetThermostatAsCompanion);
            this.AssignShadeGroupCommand = new DelegateCommand<object>(this.AssignShadeGroup);
            this.UnAssignShadeGroupCommand = new DelegateCommand<object>(this.UnAssignShadeGroup, this.CanExecuteUnAssignShadeGroup);
            this.CutShadeGroupCommand = new DelegateCommand<object>(this.CutShadeGroup, this.CanExecuteCutShadeGroup);
            this.PasteShadeGroupCommand = new DelegateCommand<object>(this.PasteShadeGroup, this.CanExecutePasteShadeGroup);
            this.SelectShadeGroupAssignmentCommand = new DelegateCommand<object>(this.SetShadeGroupAssignment);
            this.HvacZonePropertyModifiedCommand = new DelegateCommand<object>(this.HVACZonePropertyModified);
            this.UnAssignPalladiomControllerCommand = new DelegateCommand<object>(this.UnAssignPalladiomController, this.CanUnAssignPalladiomController);
            this.UpdateSelectedLinkNodeCommand = new DelegateCommand<object>(this.UpdateSelectedLinkNode);
            // Cutting a Palladiom controller is enabled under the same condition as unassigning
            // it.
            this.CutPalladiomControllerCommand = new DelegateCommand<object>(this.CutPalladiomController, this.CanUnAssignPalladiomController);
            this.PastePalladiomControllerCommand = new DelegateCommand<object>(this.PastePalladiomController, this.CanPastePalladiomController);
            // The show and close commands drive IsThermostatConfigurationViewOpen through their
            // handlers.
            ShowThermostatConfigurationViewCommand = new DelegateCommand<object>(ShowThermostatConfigurationView);
            CloseThermostatConfigurationViewCommand = new DelegateCommand<object>(CloseThermostatConfigurationView);
            // Bound with the control station as its parameter, so one toggle applies to the whole
            // station.
            SetEmergencyStatusCommand = new DelegateCommand<ControlStationModelView>(SetEmergencyStatus);
            OnThermostatControlTypeChangedCommand = new DelegateCommand<object>(OnThermostatControlTypeChanged);
            OnFanCoilUnitControllerChangedCommand = new DelegateCommand<object>(OnFanCoilUnitControllerChanged);
        }

        /// <summary>
        /// Toggles emergency-controller status for every device of a control station to the inverse
        /// of the station's current flag. For example, a station reporting true sets each device to
        /// false. A validation failure is reported to the user instead of propagating.
        /// </summary>
        private void SetEmergencyStatus(ControlStationModelView controlStationModelView)
        {
            List<Action> restoreActions = new List<Action>();
            try
            {
                // The station's flag is read once before the loop, so every device receives the
                // same new value.
                bool newEmergencyStatus = !controlStationModelView.IsEmergencyController;
                controlStationModelView.DeviceModelViewCollection.ForEach(deviceModelView =>
                {
                    bool oldEmergencyStatus = deviceModelView.IsEmergencyController;
                    deviceModelView.IsEmergencyController = newEmergencyStatus;
                    restoreActions.Add(() => deviceModelView.IsEmergencyController = oldEmergencyStatus);
                });
            }
            catch (PreValidationException exception)
            {
                // The station's change notification makes the bound toggle re-read the actual flag
                // after the refused change, and the validation message is then shown as an error
                // dialog.
                restoreActions.ForEach(restore => restore());
                controlStationModelView.OnPropertyChanged("IsEmergencyController");
                this.MessageDialogService.ShowError(exception.Message);
            }
        }
        #endregion
    }
}
