/*
 * Defines the command wiring and several command handlers for the equipment-enclosure screen, one
 * part of a partial view model built on DomainDeviceViewModelBase. ConfigureCommands runs after
 * the base class's own setup and binds each UI command to a handler in the class, in many cases
 * paired with a Can… predicate that gates it. Most handlers receive an untyped parameter from the
 * view and cast it to the model view or list shape they expect. Handlers that change validated
 * properties catch PreValidationException and show its message in a dialog. The emergency and
 * split-configuration handlers also re-raise property-changed events so that bound controls
 * re-read the model view's current value.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using FluentFTP;
using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.AthenaMigration;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;
using EnclosureModelView = Belridor.Gulliver.ModelViews.EnclosureModelView;
using Window = System.Windows.Window;
using Microsoft.IdentityModel.Tokens;
using Autofac;
using Newtonsoft.Json;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Expects a List&lt;object&gt; built by the view with the switch-leg controller at index 0
        /// and the chosen FanSpeeds at index 1. Both are direct casts, so a parameter of any other
        /// shape throws. The change goes to the controller's zone only when that zone is an
        /// HVACZoneModelView; for any other zone type the "as" cast gives null and the call does
        /// nothing.
        /// </summary>
        private void UpdateSupportedFanSpeeds(object parameters)
        {
            List<object> parameterCollection = (List<object>)parameters;
            var associatedZone = ((SwitchLegControllerModelView)parameterCollection[0]).AssociatedZone as HVACZoneModelView;
            if (associatedZone != null)
                associatedZone.UpdateSupportedFanSpeeds((FanSpeeds)parameterCollection[1]);
        }

        /// <summary>
        /// Ignores its parameter and always recomputes the target assignment type for whichever
        /// enclosure is currently selected, so it can be bound to any event that needs that
        /// refresh.
        /// </summary>
        private void RefreshTargetAssignmentType(object parameter)
        {
            UpdateTargetAssignmentTypeForEnclosure(SelectedEnclosureModelView);
        }

        /// <summary>
        /// Opens the configured link with UseShellExecute set to true, so the operating system
        /// hands the URL to its default handler. Without shell execution, .NET would try to start
        /// the URL as an executable and fail.
        /// </summary>
        private void OnClickAirzoneUIDLink(object arg)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                {
                    FileName = airzoneUIDURL,
                    UseShellExecute = true
                });

            }
            catch (Exception ex)
            {
                // A failure to launch is only logged; the user gets no dialog.
                Log.LogError(ex);
            }
        }

        /// <summary>
        /// Returns true for the listed device classes, and for any class whose IsHomeWorksDali()
        /// extension returns true. The method is virtual, so a derived view model can widen or
        /// narrow the set.
        /// </summary>
        protected virtual bool IsDfcEcoDaliSystemDeviceType(DeviceClass deviceClassType)
        {
            return deviceClassType == DeviceClass.DFC_EcosystemMaintainedDriver ||
                   deviceClassType == DeviceClass.DFC_EcosystemMaintainedDriver_RGB ||
                   deviceClassType == DeviceClass.System_DaliPsu ||
                   deviceClassType.IsHomeWorksDali() ||
                   deviceClassType == DeviceClass.QS_IntegratedWorkstationDevice_ForDali ||
                   deviceClassType == DeviceClass.DFC_EcosystemMaintainedDriver_ForCoDali;
        }
        /// <summary>
        /// Requires exactly two parameters, one ButtonGroupModelView and one
        /// StandAloneQSTemplateButtonGroupInfo, in either order, because each is picked out by type
        /// with OfType. A wrong count, or a missing item of either type, makes the call do nothing
        /// without reporting it.
        /// </summary>
        protected void StandAloneQSTemplateButtonGroupInfoChanged(IList<object> parameters)
        {
            if (parameters != null && parameters.Count == 2)
            {
                var buttonGroupModelView = parameters.OfType<ButtonGroupModelView>().FirstOrDefault();
                var standAloneQSTemplateButtonGroupInfo = parameters.OfType<StandAloneQSTemplateButtonGroupInfo>().FirstOrDefault();
                if (buttonGroupModelView != null && standAloneQSTemplateButtonGroupInfo != null)
                {
                    // The old value is captured before the assignment below, so the code can tell
                    // whether the change moves into or out of the "none" entry.
                    StandAloneQSTemplateButtonGroupInfo oldValue = buttonGroupModelView.StandAloneQSTemplateButtonGroupInfo;
                    StandAloneQSTemplateButtonGroupInfo none = StandAloneQSTemplateButtonGroupInfo.Fetch(70u);// hard coded for None in RefTable_StandAloneTemplateButtonGroupInfo
                    // Assumes the button group's parent is a DeviceModelViewBase; the cast is
                    // needed to check the standalone-link flag further down.
                    DeviceModelViewBase deviceModelView = (DeviceModelViewBase)buttonGroupModelView.ParentModelView;
                    try
                    {
                        // The setter can throw PreValidationException; in that case the accessor
                        // refresh below is skipped and the catch shows the message. The XOR that
                        // follows is true only when exactly one side is "none". For example, none
                        // → template A gives true, A → none gives true, A → B gives false and none
                        // → none gives false. Accessors are therefore rebuilt only when a template
                        // is added or removed, not when one template replaces another.
                        buttonGroupModelView.StandAloneQSTemplateButtonGroupInfo = standAloneQSTemplateButtonGroupInfo;
                        // Update the accessors whenever there is a change detected in this property without which qst buttongroup plugin is not getting generated properly.
                        // This is done to refelect the change in the accessor properties as well.
                        if ((standAloneQSTemplateButtonGroupInfo == none) ^ (oldValue == none))
                        {
                            // Only devices assigned on a standalone link have their enclosure's
                            // accessors rebuilt, and the enclosure is reached by casting the
                            // device's parent to EnclosureModelView.
                            if (deviceModelView.IsDeviceAssignedOnStandaloneLink)
                            {
                                ((Belridor.Gulliver.ModelViews.EnclosureModelView)deviceModelView.ParentModelView).UpdateAccessors();
                            }
                        }
                    }
                    catch (PreValidationException ex)
                    {
                        // The validation message from the rejected assignment goes to the user as
                        // an error dialog.
                        MessageDialogService.ShowError(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// The base class initializes first, so anything it sets up is in place before the setup
        /// kit collection is filled.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            InitializeSetupKitCollection();
        }

        /// <summary>
        /// Base commands are configured first, then every command for this screen is created. A
        /// command created with a second delegate is gated by that Can… method, and several
        /// commands share one gate, so changing a shared predicate changes all of them.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            InterfaceUpdatedCommand = new DelegateCommand<object>(InterfaceUpdated);
            CloseAvailableComponentsPopupCommand = new DelegateCommand<object>(CloseAvailableComponentsPopup);
            DeleteEquipmentLocationCommand = new DelegateCommand<EnclosureModelView>(DeleteEquipmentLocation, CanDeleteEquipmentLocation);
            EditEquipmentLocationCommand = new DelegateCommand<EnclosureModelView>(EditEquipmentLocation);
            ViewEquipmentLocationPropertyCommand = new DelegateCommand<EnclosureModelView>(ViewEquipmentLocationProperty);
            OpenAdvancedSettingsViewCommand = new DelegateCommand<EnclosureModelView>(OpenAdvancedSettingsView);
            ViewEquipmentLocationEditColorTableCommand = new DelegateCommand<EnclosureModelView>(ViewEquipmentLocationEditColorTable);
            UpdateEquipmentLocationCommand = new DelegateCommand<EnclosureModelView>(UpdateEquipmentLocation);
            PasteEquipmentLocationCommand = new DelegateCommand<EnclosureModelView>(PasteEquipmentLocation, CanPasteEquipmentLocation);
            CutEquipmentLocationCommand = new DelegateCommand<EnclosureModelView>(CutEquipmentLocation, CanCutEquipmentLocation);
            AssignMoveLoadsCommand = new DelegateCommand<object>(AssignMoveLoads);
            ExpandCollapseCommand = new DelegateCommand<object>(ToggleLeftExpandCollapseState);
            ExpandAllCommand = new DelegateCommand<object>(ToggleExpandAllState);
            CollapseAllCommand = new DelegateCommand<object>(ToggleCollapseAllState);
            FullViewExpandCollapseCommand = new DelegateCommand<object>(ToggleFullViewExpandCollapseState);
            TopExpandCollapseCommand = new DelegateCommand<object>(ToggleTopExpandCollapseState);
            SelectEnclosureCommand = new DelegateCommand<EnclosureModelView>(SelectEnclosure);
            SelectedEnclosureChangedCommand = new DelegateCommand<EnclosureModelView>(SelectNextEnclosure);
            SelectTabItemCommand = new DelegateCommand<object>(SelectTabItem);
            ZoneAssignmentModifiedCommand = new DelegateCommand<DataGridCellArgs>(ZoneAssignmentModified);

            ShowAssignedToPopupCommand = new DelegateCommand<EnclosureModelView>(ShowAssignedToPopup, null, true);
            UpdateAssignedToPopupValueCommand = new DelegateCommand<EnclosureModelView>(UpdateAssignedToPopupValue, null, true);
            PlugInPowerSupplyChangedCommand = new DelegateCommand<object>(PlugInPowerSupplyChanged);

            // Subscribes to the link collection of the root area that is selected when commands
            // are configured, so adding or removing links runs
            // LinkModelViewCollection_CollectionChanged. This needs
            // ApplicationViewModel.Instance.SelectedRootAreaParentModelView to be set at that
            // moment, and the subscription stays tied to that root's collection.
            AddCollectionChangeListener(ApplicationViewModel.Instance.SelectedRootAreaParentModelView.LinkModelViewCollection, LinkModelViewCollection_CollectionChanged);

            // Module add and delete are typed differently: adding receives the compatible model
            // info picked from the list, while deleting receives an untyped parameter.
            AddModuleToEnclosureCommand = new DelegateCommand<PanelPositionTypeCompatibleModelInfo>(AddModuleToEnclosure, CanAddModuleToEnclosure);
            DeleteModuleFromEnclosureCommand = new DelegateCommand<object>(DeleteModuleFromEnclosure, CanDeleteModuleFromEnclosure);
            OpenBaudRateSettingViewCommand = new DelegateCommand<object>(EditBaudRateSettingView);

            AddLoadCommand = new DelegateCommand<object>(AddLoad);
            RemoveLoadCommand = new DelegateCommand<object>(RemoveLoad, CanRemoveLoad);
            CutLoadCommand = new DelegateCommand<object>(CutLoad, CanCutLoad);
            PasteLoadCommand = new DelegateCommand<object>(PasteLoad, CanPasteLoad);
            CutMonitoredAreaCommand = new DelegateCommand<object>(CutMonitoredArea, CanCutMonitoredArea);
            PasteMonitoredAreaCommand = new DelegateCommand<object>(PasteMonitoredArea, CanPasteMonitoredArea);

            UpdateSwitchLegControllerCommand = new DelegateCommand<object>(UpdateSwitchLegController);
            UpdateDMXChannelSwitchLegControllerCommand = new DelegateCommand<object>(UpdateDMXChannelSwitchLegController);
            CutEnclosureAssignmentCommand = new DelegateCommand<object>(CutEnclosureAssignment, CanExecuteCutEnclosureAssignment);
            PasteEnclosureAssignmentCommand = new DelegateCommand<object>(PasteEnclosureAssignment, CanExecutePasteEnclosureAssignment);
            // This command, like the temp-sensor and keypad cut/paste updates further down, is
            // typed as IList because the view passes the whole current multi-selection, not a
            // single item.
            UpdateSelectedAssignmentsCommand = new DelegateCommand<IList>(UpdateSelectedAssignments);
            UpdateSelectedRowCommand = new DelegateCommand<object>(UpdateSelectedRow);
            SelectedMonitoredAreaToBeRemovedCommand = new DelegateCommand<object>(RemoveMonitoredArea, CanRemoveMonitoredArea);
            UpdatedSelectedMonitoredAreaCommand = new DelegateCommand<object>(UpdateSelectedMonitoredAreaForNWK);

            UpdateSelectedDeviceAssignmentCommand = new DelegateCommand<object>(UpdateSelectedDeviceAssignment);
            AddWiredDimmerCommand = new DelegateCommand<object>(AddWiredDimmer);
            RemoveWiredDimmerCommand = new DelegateCommand<object>(RemoveWiredDimmer, CanExecuteRemoveCutWiredDimmer);
            // Cutting a device assignment and removing a shade below reuse
            // CanExecuteRemoveCutWiredDimmer, so all three are enabled under the same conditions
            // as removing a wired dimmer.
            CutDeviceAssignmentCommand = new DelegateCommand<object>(CutDeviceAssignment, CanExecuteRemoveCutWiredDimmer);
            PasteDeviceAssignmentCommand = new DelegateCommand<object>(PasteDeviceAssignment, CanExecutePasteDeviceAssignment);
            RemoveQEDShadeCommand = new DelegateCommand<object>(RemoveQEDShade, CanExecuteRemoveCutWiredDimmer);

            AssignSensorCommand = new DelegateCommand<object>(AssignSensor);
            UnAssignSensorCommand = new DelegateCommand<object>(UnAssignSensor, CanExecuteUnAssignSensor);

            AssignIRSensorCeilingDeviceCommand = new DelegateCommand<object>(AssignIRSensorOfSensorGroup, CanExecuteAssignIROfSensorGroup);
            UnAssignIRSensorCeilingDeviceCommand = new DelegateCommand<object>(UnAssignIRSensorOfSensorGroup, CanExecuteUnAssignIRSensorOfSensorGroup);

            UpdateSelectedSensorConnectionCommand = new DelegateCommand<object>(UpdateSelectedSensorConnection);
            UpdateSelectedSensorConnectionForQSMCommand = new DelegateCommand<object>(UpdateSelectedSensorConnectionForQSM);
            UpdateSelectedDeviceSensorAssociationCommand = new DelegateCommand<object>(UpdateSelectedDeviceSensorAssociation);
            UpdateSelectedDeviceSensorAssociationForRFTempSensorsCommand = new DelegateCommand<object>(UpdateSelectedDeviceSensorAssociationForRFTempSensors);
            CutSensorCommand = new DelegateCommand<object>(CutSensor, CanExecuteCutSensor);
            PasteSensorCommand = new DelegateCommand<object>(PasteSensor, CanExecutePasteSensor);
            // Pasting a ballast sensor reuses CanExecutePasteSensor, so it has the same enable
            // rule as pasting an ordinary sensor.
            PasteBallastSensorCommand = new DelegateCommand<object>(PasteBallastSensor, CanExecutePasteSensor);

            UpdateCutPasteTempSensorCommand = new DelegateCommand<IList>(UpdateCutPasteTempSensors);
            CutTempSensorCommand = new DelegateCommand<object>(CutTempSensor, CanExecuteCutTempSensor);
            PasteTempSensorCommand = new DelegateCommand<object>(PasteTempSensor, CanExecutePasteTempSensor);
            UpdateCutPasteSeeTempKeypadCommand = new DelegateCommand<IList>(UpdateCutPasteSeeTempKeypad);
            PasteSeeTempKeypadCommand = new DelegateCommand<object>(PasteSeeTempKeypad, CanExecutePasteSeeTempKeypad);
            AssignZoneToLinkCommand = new DelegateCommand<object>(AssignZoneToLinkCommandHandler);
            UnAssignZoneFromLinkCommand = new DelegateCommand<object>(UnAssignZoneFromLink, CanExecuteUnAssignZoneFromLink);
            UnassignEnclosureFromPoECommand = new DelegateCommand<object>(UnassignEnclosureFromPoE, CanExecuteUnassignEnclosureFromPoE);            
            UpdateSelectedZoneCommand = new DelegateCommand<object>(UpdateSelectedZone);
            OutputGridModifiedCommand = new DelegateCommand<DataGridCellArgs>(OutputGridModified);

            CutZoneCommand = new DelegateCommand<object>(CutZone, CanExecuteCutZone);
            PasteZoneOnLinkCommand = new DelegateCommand<object>(PasteZoneOnLink, CanExecutePasteZoneOnLink);

            AssignBallestSensorCommand = new DelegateCommand<object>(AssignBallastSensor);
            // Unlike most shade commands, shade assignment is typed to PowerSupplyOutputModelView,
            // so the bound parameter must be that output.
            AssignShadeCommand = new DelegateCommand<PowerSupplyOutputModelView>(AssignShade);
            UnAssignShadeCommand = new DelegateCommand<object>(UnAssignShade, CanExecuteUnAssignShade);
            CutShadeCommand = new DelegateCommand<object>(CutShade, CanExecuteCutShade);
            PasteShadeCommand = new DelegateCommand<object>(PasteShade, CanExecutePasteShade);
            UpdateSelectedShadeCommand = new DelegateCommand<object>(UpdateSelectedShade);
            UpdateSelectedSwitchLegControllerForCoolMasterCommand = new DelegateCommand<object>(UpdateSelectedSwitchLegControllerForCoolMaster);

            AssignSeeTempKeypadSensorCommand = new DelegateCommand<object>(AssignSeeTempKeypadSensor);
            UnAssignSeeTempSensorCommand = new DelegateCommand<object>(UnAssignSeeTempSensor, CanExecuteUnAssignSeeTempSensor);

            SetFanTypeHVACZoneCommand = new DelegateCommand<object>(SetFanTypeHVACZone);

            // Wireless sensor assignment takes any DomainObjectModelViewBase as its target, while
            // unassign, cut and paste take untyped parameters.
            AssignWirelessSensorCommand = new DelegateCommand<DomainObjectModelViewBase>(AssignWirelessSensor);
            UnassignWirelessSensorCommand = new DelegateCommand<object>(UnassignWirelessSensor, CanExecuteUassignWirelessSensor);
            CutWirelessSensorCommand = new DelegateCommand<object>(CutWirelessSensor, CanExecuteCutWirelessSensor);
            PasteWirelessSensorCommand = new DelegateCommand<object>(PasteWirelessSensor, CanExecutePasteWirelessSensor);

            ThirdPartyDeviceModifiedCommand = new DelegateCommand<object>(ThirdPartyDevicePropertyModified);
            ViewEditIntegrationCommandSetsCommand = new DelegateCommand<object>(ViewEditIntegrationCommandSets);
            ShowHideThirdPartyDeviceDetailsCommand = new DelegateCommand<EnclosureModelView>(ShowHideThirdPartyDeviceDetails);
            AddPhantomHVACZoneCommand = new DelegateCommand<object>(AddPhantomHVACZone);
            UpdateSupportedOperatingModesCommand = new DelegateCommand<object>(UpdateSupportedOperatingModes);
            // Bound to UpdateSupportedFanSpeeds above, which needs the two-item list described
            // there.
            UpdateSupportedFanSpeedsCommand = new DelegateCommand<object>(UpdateSupportedFanSpeeds);
            UnAssignHvacLoadCommand = new DelegateCommand<object>(UnAssignHvacLoad, CanUnAssignHvacLoad);
            // Cutting an HVAC load reuses CanUnAssignHvacLoad, so cut and unassign are enabled
            // together.
            CutHvacLoadCommand = new DelegateCommand<object>(CutHvacLoad, CanUnAssignHvacLoad);
            PasteHvacLoadCommand = new DelegateCommand<object>(PasteHvacLoad, CanExecutePasteHvacLoad);
            HvacZonePropertyModifiedCommand = new DelegateCommand<object>(HVACZonePropertyModified);

            AddSlabAndRemoteTemperatureSensorCommand = new DelegateCommand<object>(AddSlabAndRemoteTemperatureSensor);
            AddRemoteTempSensorCommand = new DelegateCommand<QSTemperatureSensorConnectionModelView>(AddRemoteTemperatureSensor, CanAddRemoteTempSensor);
            DeleteSlabOrRemoteSensorCommand = new DelegateCommand<object>(DeleteSlabOrRemoteTempSensor, CanDeleteSlabOrRemoteTempSensor);

            UpdateTemperatureAveragingContextMenuCommand = new DelegateCommand<object>(UpdateTemperatureAveragingContextMenu);

            ShowMoreLessModulesCommand = new DelegateCommand<object>(ShowMoreLessModules);

            LoadOutputCustomizeSwitchlegControllerGridCommand = new DelegateCommand<object>(LoadOutputCustomizeSwitchlegControllerGrid);
            AddLicensesAndServicesCommand = new DelegateCommand<object>(OnAddLicensesAndServices);
            SetEmergencyStatusCommand = new DelegateCommand<EnclosureModelView>(SetEmergencyStatus);

            SetControllerForSplitConfigurationCommand = new DelegateCommand<object>(SetControllerForSplitConfiguration);
            AddLegacyPanelInterfaceCommand = new DelegateCommand<object>(OnAddingLegacyPanelInterface);
            OnFanCoilUnitControllerChangedCommand = new DelegateCommand<object>(OnFanCoilUnitControllerChanged);

            //Airzone Integration
            OpenAirzoneLinkCommand = new DelegateCommand<object>(OnClickAirzoneLink);
            // Bound to OnClickAirzoneUIDLink above, which opens the configured link through the
            // shell.
            OpenAirzoneUIDLinkCommand = new DelegateCommand<object>(OnClickAirzoneUIDLink);
        }

        /// <summary>
        /// Acts only when the parameter is an EnclosureModelView that has a third-party device; any
        /// other parameter is ignored. The assignment view is closed before the yes/no prompt. A
        /// yes switches the zone configuration to SingleZone and raises SelectedZoneConfigurationType.
        /// </summary>
        private void SetControllerForSplitConfiguration(object parameter)
        {
            var modelView = parameter as EnclosureModelView;
            if (modelView != null && modelView.ThirdPartyDevice != null)
            {
                this.CloseAssignmentView();

                // Only a Yes result changes the configuration; No or any other dialog result
                // leaves it unchanged.
                if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.EquipmentLocation_SwitchLegControlPanel_AssignToHvac_DisableSplitAlert), Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogIcons.Question) == Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogResults.Yes)
                {
                    modelView.ThirdPartyDevice.ThirdPartyHVACPropertiesModelView.ZoneConfigurationType = ZoneConfigurationTypes.SingleZone;
                    RaisePropertyChangedEvent("SelectedZoneConfigurationType");
                }

                // Raised whatever the answer, so bound controls re-read
                // IsConfiguredForSplitConfiguration from the properties model view instead of
                // keeping the state they showed when clicked.
                modelView.ThirdPartyDevice.ThirdPartyHVACPropertiesModelView.OnPropertyChanged("IsConfiguredForSplitConfiguration");
            }
        }
        /// <summary>
        /// Flips IsEmergencyController on the given enclosure. If the setter rejects the change
        /// with PreValidationException, the property-changed event is raised again and the error is
        /// shown. Bound controls then re-read the value the enclosure now reports instead of
        /// keeping the toggled state they displayed.
        /// </summary>
        private void SetEmergencyStatus(EnclosureModelView enclosureModelView)
        {
            try
            {
                // Toggle the IsEmergencyController property
                bool EmergencyStatus = !enclosureModelView.IsEmergencyController;
                // Writing through the property runs its pre-validation, which is the only source
                // of the exception caught below.
                enclosureModelView.IsEmergencyController = EmergencyStatus;
            }
            catch (PreValidationException ex)
            {
                // Raised before the dialog so the control's display is corrected while the error
                // is on screen.
                enclosureModelView.OnPropertyChanged("IsEmergencyController");
                MessageDialogService.ShowError(ex.Message);
            }
        }
    }
}
