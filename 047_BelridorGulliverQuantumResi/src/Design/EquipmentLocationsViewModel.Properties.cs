/*
 * Backs the equipment-locations design screen. Each property reads from and writes to the selected
 * enclosure (SelectedEnclosureModelView) or the selected device inside it
 * (SelectedEnclosureDeviceModelView), and most of them need that selection to exist. Power-panel
 * setters first ask DevicePropertiesChangeHandler.SetMatchingPowerPanelModel for a panel model
 * holding the requested value, and raise change notification again when none matches so the bound
 * control falls back to the stored value. Third-party HVAC setters ask the user to confirm losing
 * half-degree Celsius support, check loads through UnassignExtraHvacLoads and only then commit.
 * Assignment handlers reset shared outcome flags, run AssignItems, then show one message per limit
 * that was hit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;

using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Resources;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Represents a strongly typed view model for "EquipmentLocationsModule" module.
    /// </summary>
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        #region Properties
        /// <summary>
        /// Gets or sets the selected number of motor modules for the power panel.
        /// </summary>
        public int SelectedMotorModules
        {
            // Reports 0 rather than failing when no enclosure is selected, so the bound control
            // has a value before any selection exists.
            get
            {
                if (SelectedEnclosureModelView != null)
                {
                    return this.SelectedEnclosureModelView.MotorModuleCount;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // An enclosure must be selected before setting. Only a changed count goes to the
                // handler, paired with the count of the current PowerPanelModelSolution; the
                // handler's result is not used, and this setter never writes MotorModuleCount
                // itself.
                if (SelectedEnclosureModelView.MotorModuleCount != value)
                {
                    // Make sure powerpanel model has a matching motor module value for this model
                    PowerPanelPropertyChangeArguments powerPanelPropertyChangeArguments = new PowerPanelPropertyChangeArguments(PowerPanelProperty.MotorModuleCount,
                                                                                                         value, SelectedEnclosureModelView.PowerPanelModelSolution.MotorModuleCount);
                    DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(powerPanelPropertyChangeArguments, this.SelectedEnclosureModelView);
                }
                // Raised on every set, whether or not a matching model was found, so the control
                // re-reads the count from the enclosure.
                RaisePropertyChangedEventAsync("SelectedMotorModules");
            }
        }

        /// <summary>
        /// Gets or sets the selected Modular Panel Type for the power panel.
        /// </summary>
        public PanelType SelectedModularPanelType
        {
            get
            {
                // Unlike SelectedMotorModules, this getter has no fallback and needs an enclosure
                // to be selected.
                return this.SelectedEnclosureModelView.PanelType;
            }
            set
            {
                PanelType currentPanelType = this.SelectedModularPanelType;
                // A value equal to the current one skips the model search and only raises
                // notification again.
                if (currentPanelType != value)
                {
                    // Make sure powerpanel model has a matching breaker size value for this model
                    PowerPanelPropertyChangeArguments powerPanelPropertyChangeArguments = new PowerPanelPropertyChangeArguments(PowerPanelProperty.PanelType,
                                                                                                         value, SelectedEnclosureModelView.PowerPanelModelSolution.PanelType);
                    // The panel type is written only when the handler reports a matching power
                    // panel model, and the method then returns without raising
                    // SelectedModularPanelType here; with no match the stored type is kept and the
                    // notification below makes the control revert.
                    if (DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(powerPanelPropertyChangeArguments, this.SelectedEnclosureModelView))
                    {
                        this.SelectedEnclosureModelView.PanelType = value;
                        return;
                    }
                }
                RaisePropertyChangedEventAsync("SelectedModularPanelType");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the power panel has Circuit Breaker or Fuses.
        /// </summary>
        public bool HasCircuitBreaker
        {
            get
            {
                // Returns false when no enclosure is selected.
                return this.SelectedEnclosureModelView != null && this.SelectedEnclosureModelView.HasCircuitBreaker;
            }
            set
            {
                // Make sure powerpanel model has a matching breaker type value for this model
                PowerPanelPropertyChangeArguments powerPanelPropertyChangeArguments = new PowerPanelPropertyChangeArguments(PowerPanelProperty.CircuitBreaker,
                                                                                     value, SelectedEnclosureModelView.PowerPanelModelSolution.HasCircuitBreaker);
                // Every set, even to the current value, goes through the model search; the flag is
                // written only after the handler finds a match, otherwise the notification below
                // restores the displayed value.
                if (DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(powerPanelPropertyChangeArguments, this.SelectedEnclosureModelView))
                {
                    this.SelectedEnclosureModelView.HasCircuitBreaker = value;
                    return;
                }
                RaisePropertyChangedEventAsync("HasCircuitBreaker");
            }
        }

        /// <summary>
        /// Gets or sets the selected Power Panel Feed Type for this power panel.
        /// </summary>
        public PowerPanelFeedType SelectedFeedType
        {
            get
            {
                return this.SelectedEnclosureModelView.PowerPanelFeedType;
            }
            set
            {
                // Make sure powerpanel model has a matching breaker size value for this model
                PowerPanelPropertyChangeArguments powerPanelPropertyChangeArguments = new PowerPanelPropertyChangeArguments(PowerPanelProperty.PowerPanelFeedType,
                                                                                                     value, SelectedEnclosureModelView.PowerPanelModelSolution.PowerPanelFeedType);
                // Same pattern as HasCircuitBreaker: no equality check, write and return only on a
                // match, otherwise notify again so the selection reverts.
                if (DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(powerPanelPropertyChangeArguments, this.SelectedEnclosureModelView))
                {
                    this.SelectedEnclosureModelView.PowerPanelFeedType = value;
                    return;
                }
                RaisePropertyChangedEventAsync("SelectedFeedType");
            }
        }

        /// <summary>
        /// Gets or sets the selected breaker size for the power panel.
        /// </summary>
        public BreakerSizeBreakerTypeAndFeedType SelectedBreakerSizeAndFeedType
        {
            get
            {
                return this.SelectedEnclosureModelView.SelectedBreakerSizeAndFeedType;
            }
            set
            {
                // The enclosure model view may reject the pair by throwing; any exception is shown
                // to the user instead of reaching the binding.
                try
                {
                    this.SelectedEnclosureModelView.SelectedBreakerSizeAndFeedType = value;
                    // Re-evaluates AddModuleToEnclosureCommand only after the pair is accepted;
                    // skipped when the assignment throws.
                    AddModuleToEnclosureCommand.RaiseCanExecuteChanged();
                }
                catch (System.Exception ex)
                {
                    this.MessageDialogService.ShowError(ex.Message);
                }

                // Raised after success or failure so the control shows whatever the enclosure now
                // holds.
                RaisePropertyChangedEventAsync("SelectedBreakerSizeAndFeedType");
            }
        }

        /// <summary>
        /// Gets or sets the selected communication mode for Third part PFC
        /// </summary>
        public CommunicationMode SelectedCommunicationMode
        {
            get
            {
                // Falls back to the enum default when the selected device is not a
                // ThirdPartyDeviceModelView, including when no device is selected.
                var communicationMode = default(CommunicationMode);

                var modelView = this.SelectedEnclosureDeviceModelView as ThirdPartyDeviceModelView;
                if (modelView != null)
                    communicationMode = modelView.CommunicationMode;

                return communicationMode;
            }
            set
            {
                try
                {
                    var modelView = this.SelectedEnclosureDeviceModelView as ThirdPartyDeviceModelView;
                    // The mode is applied only when the device is third-party, the mode actually
                    // changes and it appears in the device's supported list; any other value is
                    // ignored and the notification below resets the control.
                    if (modelView != null && modelView.CommunicationMode != value 
                        && modelView.SupportedCommunicationModesForThirdPartyHVACDevice.OfType<CommunicationMode>().Contains(value))
                    {
                        // UnassignExtraHvacLoads is checked with the current manufacturer and
                        // model and the proposed mode; a false result leaves the mode unchanged.
                        if (UnassignExtraHvacLoads(this.SelectedThirdPartyManufacturer, this.SelectedThirdPartyModelNumber, value))
                        {
                            // this will close the assignment popup if it's open because on change, we need to show updated default assignments
                            this.ClosePopupView("AssignmentView");

                            // A PreValidationException from this write is caught below and shown,
                            // and the notification still fires.
                            modelView.CommunicationMode = value;
                        }
                    }
                }
                catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
                {
                    this.MessageDialogService.ShowError(ex.Message);
                }

                RaisePropertyChangedEventAsync("SelectedCommunicationMode");
            }
        }

        /// <summary>
        /// Gets or sets the selected manufacturer for Third part PFC. 
        /// This property is used to enable/disable the communication mode dropdown.
        /// </summary>
        public string SelectedThirdPartyManufacturer
        {
            get
            {
                string manufacturer = string.Empty;

                var modelView = this.SelectedEnclosureDeviceModelView as ThirdPartyDeviceModelView;
                // Prefers the selected device. Otherwise the enclosure's first device is used,
                // which gives null when that device is not a ThirdPartyDeviceModelView; with no
                // enclosure or an empty collection the result stays an empty string.
                if(modelView != null && modelView.ThirdPartyHVACPropertiesModelView != null)
                    manufacturer = modelView.ThirdPartyHVACPropertiesModelView.Name;
                else if (this.SelectedEnclosureModelView != null && this.SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0)
                    manufacturer = (this.SelectedEnclosureModelView.DeviceModelViewCollection[0] as ThirdPartyDeviceModelView)?.ThirdPartyHVACPropertiesModelView?.Name;

                return manufacturer;
            }

            set
            {
                try
                {
                    ThirdPartyDeviceModelView modelView = this.SelectedEnclosureDeviceModelView as ThirdPartyDeviceModelView;
                    // With no third-party device selected, the enclosure's first device becomes
                    // the selection when it is third-party, and the rest of this call applies to
                    // that device.
                    if (modelView == null && this.SelectedEnclosureModelView !=null && this.SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0 && (this.SelectedEnclosureModelView.DeviceModelViewCollection[0] as ThirdPartyDeviceModelView)!=null)
                        this.SelectedEnclosureDeviceModelView = modelView = this.SelectedEnclosureModelView.DeviceModelViewCollection[0] as ThirdPartyDeviceModelView;

                    // A null value, a name equal to the current one, or a device without HVAC
                    // properties is ignored.
                    if (modelView != null && value != null && modelView.ThirdPartyHVACPropertiesModelView != null && modelView.ThirdPartyHVACPropertiesModelView.Name != value)
                    {
                        bool hasMadeSelection = true;
                        // A new manufacturer brings that manufacturer's default model number, and
                        // the half-degree Celsius check and load check below both judge that
                        // default model.
                        var newModelNumber = ThirdPartyHVACPropertiesModelView.GetDefaultModelNumber(value);

                        // When the current device supports half-degree Celsius steps and the new
                        // model does not, the user must confirm; answering No cancels the whole
                        // change.
                        if (modelView.DoesSupportHalfDegreeCelsius &&
                            !ThirdPartyHVACProperties.DoesModelSupportHalfDegreeCelsius(newModelNumber))
                        {
                            if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TemperatureUnitUnsupportedByThirdPartyDeviceChange, null),
                                CustomDialogIcons.Warning) == CustomDialogResults.No)
                            {
                                hasMadeSelection = false;
                            }
                        }

                        // UnassignExtraHvacLoads is given the new manufacturer, its default model
                        // and the mode GetNewCommunicationModeToSet derives from the current one;
                        // only a true result closes the popup and commits.
                        if (hasMadeSelection
                            && UnassignExtraHvacLoads(value, newModelNumber, ThirdPartyHVACPropertiesModelView.GetNewCommunicationModeToSet(value, modelView.CommunicationMode)))
                        {
                            // this will close the assignment popup if it's open because on change, we need to show updated default assignments
                            this.ClosePopupView("AssignmentView");

                            // Only the manufacturer name is written here; the default model number
                            // and derived mode used in the check are not set by this setter.
                            modelView.ThirdPartyHVACPropertiesModelView.Name = value;
                        }
                    }
                }
                catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
                {
                    this.MessageDialogService.ShowError(ex.Message);
                }

                RaisePropertyChangedEventAsync("SelectedThirdPartyManufacturer");
            }
        }

        /// <summary>
        /// Gets or sets the selected model number for Third part PFC
        /// </summary>
        public string SelectedThirdPartyModelNumber
        {
            get
            {
                string modelNumber = string.Empty;

                var modelView = this.SelectedEnclosureDeviceModelView as ThirdPartyDeviceModelView;
                if (modelView != null && modelView.ThirdPartyHVACPropertiesModelView != null)
                    modelNumber = modelView.ThirdPartyHVACPropertiesModelView.ModelNumber;

                return modelNumber;
            }

            set
            {
                try
                {
                    ThirdPartyDeviceModelView modelView = this.SelectedEnclosureDeviceModelView as ThirdPartyDeviceModelView;
                    // Ignores null, an unchanged number, and devices that are not third-party or
                    // have no HVAC properties.
                    if (modelView != null && value != null && modelView.ThirdPartyHVACPropertiesModelView != null 
                        && modelView.ThirdPartyHVACPropertiesModelView.ModelNumber != value)
                    {
                        bool hasMadeSelection = true;

                        // Same half-degree Celsius confirmation as the manufacturer setter,
                        // checked against the requested model number.
                        if (modelView.DoesSupportHalfDegreeCelsius &&
                            !ThirdPartyHVACProperties.DoesModelSupportHalfDegreeCelsius(value))
                        {
                            if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TemperatureUnitUnsupportedByThirdPartyDeviceChange, null),
                                CustomDialogIcons.Warning) == CustomDialogResults.No)
                            {
                                hasMadeSelection = false;
                            }
                        }

                        // The load check uses the current manufacturer and the mode
                        // GetNewCommunicationModeToSet derives for the new model; unlike the
                        // manufacturer and mode setters, the assignment popup is not closed before
                        // the number is written.
                        if (hasMadeSelection
                            && UnassignExtraHvacLoads(this.SelectedThirdPartyManufacturer, value, ThirdPartyHVACPropertiesModelView.GetNewCommunicationModeToSet(this.SelectedThirdPartyManufacturer, value, modelView.CommunicationMode)))
                        {
                            modelView.ThirdPartyHVACPropertiesModelView.ModelNumber = value;
                        }
                    }
                }
                catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
                {
                    this.MessageDialogService.ShowError(ex.Message);
                }

                // Raised on every path so a cancelled or rejected change reverts the control.
                RaisePropertyChangedEventAsync("SelectedThirdPartyModelNumber");
            }
        }

        /// <summary>
        /// Gets or sets the selected Feed of power panel.
        /// </summary>
        public PowerPanelFeed SelectedFeed
        {
            get
            {
                return this.SelectedEnclosureModelView.PowerPanelFeed;
            }
            set
            {
                PowerPanelPropertyChangeArguments powerPanelPropertyChangeArguments = new PowerPanelPropertyChangeArguments(PowerPanelProperty.PowerPanelFeed,
                                                                                     value, SelectedEnclosureModelView.PowerPanelModelSolution.PowerPanelFeed);

                // Like SelectedFeedType, every set searches for a matching model; a match writes
                // the feed and returns, no match notifies again so the selection reverts.
                if (DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(powerPanelPropertyChangeArguments, this.SelectedEnclosureModelView))
                {
                    this.SelectedEnclosureModelView.PowerPanelFeed = value;
                    return;
                }
                RaisePropertyChangedEventAsync("SelectedFeed");
            }
        }

        

        /// <summary>
        /// Property change notification for showing ELV dimming module on selecting different voltages
        /// </summary>
        public bool IsElvDimmingModuleSupported
        {
            get
            {
                // True only when the enclosure's current voltage is in
                // SupportedVoltagesForELVModule; needs a selected enclosure.
                return SupportedVoltagesForELVModule.Contains(this.SelectedEnclosureModelView.VoltageBreakerSizePair.Voltage);
            }
        }

        /// <summary>
        /// Gets a boolean value depending on whether more sensors can be assigned to
        /// the currently selected sensor connection.
        /// </summary>
        private bool CanAssignMoreSensors
        {
            get
            {
                // The first sensor in the selected connection decides which limit applies, so the
                // connection must already hold a sensor. A sensor for which neither IsOccVacSensor
                // nor IsOutdoorPhotoCellSensor holds leaves this true, so no limit is applied.
                bool canAssignMore = true;

                // This is an occ/vac sensor
                if (((SensorBaseModelView)this.selectedSensorConnection.SensorModelViewCollection[0]).IsOccVacSensor)
                {
                    // Verify if we are allow to assign more sensors based on the maximum limits
                    if (this.selectedSensorConnection.SensorModelViewCollection[0].SensorInfo.IsRelay)
                    {
                        // Only a count exactly equal to the limit blocks more: with
                        // MaximumRelaySensorLimit 4, a count of 3 gives true and a count of 4
                        // gives false.
                        canAssignMore = this.selectedSensorConnection.SensorModelViewCollection.Count != this.selectedSensorConnection.SensorConnectionInfo.MaximumRelaySensorLimit ? true : false;
                    }
                    else
                    {
                        // Non-relay sensors use MaximumNonRelaySensorLimit with the same
                        // exact-equality test.
                        canAssignMore = this.selectedSensorConnection.SensorModelViewCollection.Count != this.selectedSensorConnection.SensorConnectionInfo.MaximumNonRelaySensorLimit ? true : false;
                    }
                }
                // This is a photo cell sensor
                else if (((SensorBaseModelView)this.selectedSensorConnection.SensorModelViewCollection[0]).IsOutdoorPhotoCellSensor)
                {
                    // Verify if we are allow to assign more sensors based on the maximum limits
                    canAssignMore = this.selectedSensorConnection.SensorModelViewCollection.Count != this.selectedSensorConnection.SensorConnectionInfo.MaximumPhotoSensorLimit ? true : false;
                }

                return canAssignMore;
            }
        }

        /// <summary>
        /// Gets if the device model view is of oblania controller.
        /// </summary>
        public bool IsOblaniaController
        {
            get
            {
                var isOblaniaController = false;
                // False when no device is selected; otherwise compares the device's enclosure type
                // with OblaniaController.
                if (this.SelectedEnclosureDeviceModelView != null)
                {
                    isOblaniaController = this.SelectedEnclosureDeviceModelView.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.OblaniaController;
                }

                return isOblaniaController;
            }
        }

        /// <summary>
        /// Gets if the device model view is of ESN device.
        /// </summary>
        public bool IsDeviceESN
        {
            get
            {
                var isDeviceESN = false;
                // False when no device is selected; otherwise the enclosure device type decides
                // through IsESNDevice.
                if (this.SelectedEnclosureDeviceModelView != null)
                {
                    isDeviceESN = this.SelectedEnclosureDeviceModelView.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNDevice();
                }

                return isDeviceESN;
            }
        }

        /// <summary>
        /// PowPak Fixure Controller Property, which is used to do the relevant checks while ping or assigning loads
        /// </summary>
        public bool IsDevicePFC
        {
            get
            {
                bool isPFCDevicve = false;
                // False when no device is selected; otherwise taken from the device's ModelInfo.
                if (this.SelectedEnclosureDeviceModelView != null)
                {
                    isPFCDevicve = this.SelectedEnclosureDeviceModelView.ModelInfo.IsPowPakFixtureControllerDevice();
                }
                return isPFCDevicve;
            }

        }
        /// <summary>
        /// Property to filter Device for Zone assignment - DSE
        /// Used for hideooff the Zone client(DSE)
        /// </summary>
        public bool DeviceSupportsZoneAssignment
        {
            get
            {
                bool deviceSupportsZoneAssignment = false;
                // False when no device is selected; only the DSE enclosure type gives true.
                if (this.SelectedEnclosureDeviceModelView != null)
                {
                    deviceSupportsZoneAssignment = this.SelectedEnclosureDeviceModelView.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DSE;
                }
                return deviceSupportsZoneAssignment;
            }
        }
        /// <summary>
        /// Property to set if Fire alarm interface needs to be added
        /// </summary>
        public bool IsFireAlarmInterfaceSelected
        {
            get
            {
                // Reads and writes both use the first device in the enclosure's collection, not
                // SelectedEnclosureDeviceModelView.
                return GetIsFireAlarmInterfaceSelected();
            }

            set
            {
                SetIsFireAlarmInterfaceSelected(value);
            }
        }

        /// <summary>
        /// Gets whether the fire alarm interface is selected for the device
        /// </summary>
        private bool GetIsFireAlarmInterfaceSelected()
        {
            // The enclosure's first device must be an EnclosureDeviceModelView whose
            // SensorModelView is a SensorModelView; the casts are unchecked.
            var pFCModelView = (SensorModelView)((EnclosureDeviceModelView)SelectedEnclosureModelView.DeviceModelViewCollection[0]).SensorModelView;

            //Check if the property is already set in the instance otherwise check if it is preset in project level
            if (pFCModelView.IsFireAlarmInterface != null)
            {
                // A value stored on the device wins over the project-level preference; with
                // neither set, the interface counts as not selected.
                return (bool)pFCModelView.IsFireAlarmInterface;
            }
            else if (ProjectModelView.GetInstance.IsFireAlarmInterfacePreferenceValue != null)
            {
                return (bool)ProjectModelView.GetInstance.IsFireAlarmInterfacePreferenceValue;
            }

            return false;
        }

        /// <summary>
        /// Property setter to save FireAlarmInterface
        /// </summary>
        private void SetIsFireAlarmInterfaceSelected(bool value)
        {
            var pfcModelView = this.SelectedEnclosureModelView.DeviceModelViewCollection[0] as EnclosureDeviceModelView;
            try
            {
                //Verify if we are allow to assign fire alarm to device
                //NOTE: all validations are happening at core level. Core exception is thrown and caught here
                ((SensorModelView)pfcModelView.SensorModelView).IsFireAlarmInterface = value;
                // The project preference is cleared only after the device accepts the value, so
                // later reads use the device value; a rejected set leaves the preference in place.
                ProjectModelView.GetInstance.IsFireAlarmInterfacePreferenceValue = null;
            }
            catch (BusinessRuleException exception)
            {
                // Rules are checked when the value is written; on rejection the warning is shown
                // and notification is raised so the checkbox shows the stored value again.
                this.MessageDialogService.ShowWarning(exception.Message);
                OnPropertyChanged("IsFireAlarmInterfaceSelected");
            }
        }
        #endregion

        #region Event Hanlders

        /// <summary>
        /// Handler for expand/collapse state change of the left-nivagation control.
        /// </summary>
        /// <param name="eventArgs">UI event arguments</param>
        private void ExpandCollapseStateChanged(UICommunicationEventArgs eventArgs)
        {
            // Data must be a boxed bool; IsLeftExpanded is raised synchronously, unlike the
            // asynchronous notifications in the setters above.
            this.isLeftExpanded = (bool)eventArgs.Data;
            RaisePropertyChangedEvent("IsLeftExpanded");
        }

        /// <summary>
        /// Invoked during assign/reassign operation of the selected device.
        /// </summary>
        /// <param name="args">Select device model view.</param>
        private void AssignSelecteditems(object args)
        {
            List<DomainObjectModelViewBase> selectedItems = null;

            //Parameters: selected items, target assignment type and whether the qty is edited in the assignment popup

            List<object> parameters = (args as UIEventArgs).Data as List<object>;
            bool isEditMode = false;

            // Any count other than three leaves selectedItems null, so nothing is assigned and
            // TargetAssignmentType is left unchanged.
            if (parameters.Count == 3)
            {
                selectedItems = parameters[0] as List<DomainObjectModelViewBase>;
                this.TargetAssignmentType = (AssignmentTypeEnum)parameters[1];
                isEditMode = (bool)parameters[2];
            }

            // An empty selection does nothing.
            if (selectedItems != null && selectedItems.Any())
            {
                try
                {
                    // These fields are reset to true before each run and read after AssignItems
                    // returns; each one found false adds its own message below.
                    this.areAllObjectsAssigned = true;
                    this.areAllObjectsAssignedOnQSM = true;
                    this.continueMultipleAssignment = true;
                    this.isFixtureQtyNotExceedingOnPowPak = true;
                    this.areAllInbuiltTempSensorAssignedOnPLC = true;
                    // Several items run as FilteredMultipleAssignment and a single item as
                    // FilteredSingleAssignment; the finally block restores the single mode.
                    this.assignmentType = (selectedItems.Count > 1 ? AssignmentType.FilteredMultipleAssignment : AssignmentType.FilteredSingleAssignment);

                    bool assignmentChanged = this.AssignItems(selectedItems, true, isEditMode);

                    // When AssignItems reports no change, the assignment view is closed, and the
                    // override below also resets TargetAssignmentType to Properties.
                    if (!assignmentChanged)
                    {
                        this.CloseAssignmentView();
                    }

                    if (!this.areAllObjectsAssigned)
                    {
                        this.MessageDialogService.ShowWarning(VisualIdManager.GetManager().GetI18NManager().GetString
                            (I18NStringKey.AtleastOneItemAlreadyExists));
                    }

                    if (!this.areAllObjectsAssignedOnQSM)
                    {
                        this.MessageDialogService.ShowWarning(VisualIdManager.GetManager().GetI18NManager().GetString
                            (I18NStringKey.DimmingModuleQuantitiesExceeded));
                    }
                    // The PowPak message joins two localized strings with a space.
                    if (!this.isFixtureQtyNotExceedingOnPowPak)
                    {                    
                        this.MessageDialogService.ShowWarning((VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DimmingAndCCiQuantitiesExceeded)
                            +" "+VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DimmerAndCCiQuantitiesExceedText)));
                    }
                    // Unlike the other outcomes, exceeding the temperature-sensor limits is shown
                    // as an error rather than a warning.
                    if(!this.areAllInbuiltTempSensorAssignedOnPLC)
                    {
                        this.MessageDialogService.ShowError(VisualIdManager.GetManager().GetI18NManager()
                            .GetString(I18NStringKey.ThermostatConfigurationLimitationsExceededMessage));
                    }
                }
                catch (Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorException exception)
                {
                    // Only BelridorException is caught here; the finally block runs in every case.
                    this.MessageDialogService.ShowError(exception.Message);
                }
                finally
                {
                    // After a bulk equipment assignment, the current SelectedEnclosureAssignment
                    // is handled again.
                    if (IsBulkAssignmentBeingDoneForEquipment())
                    {
                        HandleSelectionForEnclosureAssignment(SelectedEnclosureAssignment);
                    }
                    this.assignmentType = AssignmentType.FilteredSingleAssignment;
                }

            }
        }

        protected override void CloseAssignmentView()
        {
            // Base closing runs first; the target type is then reset so the next assignment starts
            // from Properties.
            base.CloseAssignmentView();
            this.TargetAssignmentType = AssignmentTypeEnum.Properties;
        }

        protected override void OnCloseAssignmentViewPopup(object parameter)
        {
            // Closing through the popup resets the target type the same way.
            base.OnCloseAssignmentViewPopup(parameter);
            this.TargetAssignmentType = AssignmentTypeEnum.Properties;
        }

        #endregion

        /// <summary>
        /// Assigns each switch leg in list order to the currently selected channel controller,
        /// moving the selection after each one; returns false as soon as SelectNextAssignment
        /// returns false, leaving the remaining legs unassigned.
        /// </summary>
        private bool AssignSwitchLegsToDMX(List<Belridor.Gulliver.ModelViews.SwitchLegModelView> switchLegs)
        {
            bool continueToAssignMore = true;

            foreach (var selectedLoad in switchLegs)
            {
                // A PreValidationException for one leg is swallowed and the loop goes on to the
                // next leg, without clearing LoadToBeAssigned or moving the selection for the
                // rejected leg.
                try
                {
                    //The indicator is having a delay(after every load assignment)
                    //so making it a little synchronus without disturbing the unit test cases
                    var calltheSelectionIndicatorAsPerSwitchLeg = this.selectedChannelSwitchLegControllerModelView;

                    //Assign the currently selected load
                    this.loadToBeAssigned = selectedLoad;
                    // Adds the pending leg to the controller selected at this moment, using the
                    // current assignmentType field.
                    this.AddLoad(this.selectedChannelSwitchLegControllerModelView, this.assignmentType);
                    // Cleared after a successful add so the next leg starts with no pending load.
                    this.LoadToBeAssigned = null;

                    // SelectNextAssignment gets the controller captured before AddLoad; a false
                    // result ends the loop and the method's result.
                    if (!this.SelectNextAssignment(calltheSelectionIndicatorAsPerSwitchLeg))
                    {
                        continueToAssignMore = false;
                        break;
                    }
                }
                catch (PreValidationException)
                {

                }
            }

            //Keep the indicator to where the last switch leg was (reason to keep synchronus underneath it)
            if (continueToAssignMore)
            {
                // Runs only when no SelectNextAssignment call returned false; marks the selected
                // controller as selected in this view's UIContext.
                this.selectedChannelSwitchLegControllerModelView.IsSelected[this.UIContext] = true;
            }

            return continueToAssignMore;
        }
    }
}
