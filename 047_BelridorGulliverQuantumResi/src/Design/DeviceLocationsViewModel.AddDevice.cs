/*
 * Decides whether a device can join a control station, confirms colour, style and compatibility
 * conflicts with the user, adds the device and then adjusts the station's and device's properties
 * to suit its type. A location shown in the properties dialog or edited inline becomes
 * SelectedDeviceModelView, which is the shared state that the delete check and the sensor
 * time-type handlers read. Opening the properties dialog follows a fixed order: select the
 * location, announce the opening, show the modal dialog, reset engravings, announce the closing
 * and refresh bound properties. Sensor modes are deleted only after a system-mode check and a user
 * confirmation.
 */
using Autofac;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.BelteVan;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Validation;
using Microsoft.Practices.Composite.Regions;
using Unity;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using ControlStationDeviceType = Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType;
using ModelInfoObjectBase = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoObjectBase;
// The location's most common voltage, compared here, is a VoltageTypes value.
using VoltageInfo = Belridor.Gulliver.Infrastructure.DomainObjectFramework.VoltageTypes;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
    {
        #region private function 

        private bool CanAddDevice(object controlStation)
        {
            // Needs a selected area, a selected model that has control station device info, and a
            // ControlStationModelView parameter; any miss gives false at once.
            if (this.SelectedArea == null || this.SelectedModelInfo == null || !(controlStation is ControlStationModelView) || this.SelectedModelInfo.ControlStationDeviceInfo == null) return false;
            if (controlStation is ControlStationModelView controlStationModelView)
            {
                // A station with no devices, or one that belongs to another area than the selected
                // one, is rejected before anything is added.
                if (controlStationModelView.DeviceModelViewCollection.Count < 1 || controlStationModelView.AreaModelView != this.SelectedArea) return false;
                // Builds the model for the station's faceplate and opening type and passes it to
                // the station's AddNewDevice; if that call throws, the exception leaves this
                // method instead of a false result.
                ModelInfo modelInfo = GetSelectedModelForFaceplateAndOpeningType(controlStationModelView);
                controlStationModelView.AddNewDevice(modelInfo);
            }
            return true;
        }

        private bool CanAddDeviceViolation(object controlStation, Exception e)
        {
            // Only a gang-size pre-validation failure can still give true; any other exception
            // gives false.
            if (e is PreValidationException && (e as PreValidationException).BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.GangSizeExceeded)
            {
                // Compares the first device's faceplate MaximumGangSize with the station's device
                // count. With a maximum of 3 and 2 devices the gang is not full and the result is
                // true; with 3 devices it is false. Index 0 relies on the station holding at least
                // one device.
                bool isGangFull = controlStation is ControlStationModelView && (controlStation as ControlStationModelView).DeviceModelViewCollection[0].ControlStationDeviceInfo.FaceplateSystemInfo.MaximumGangSize == (controlStation as ControlStationModelView).DeviceModelViewCollection.Count;
                return !isGangFull;
            }
            return false;
        }

        /// <summary>
        /// Fetches the model corresponding to control station style.
        /// </summary>
        /// <param name="sourceControlStationDeviceInfo">Source control station device information.</param>
        /// <param name="targetControlStationModelView">Target control station model view.</param>
        /// <returns>Model correspondign to matching control station style</returns>
        protected virtual ModelInfo FetchModelCorrespondingToFaceplateStyle(ControlStationDeviceInfo sourceControlStationDeviceInfo, ControlStationModelView targetControlStationModelView)
        {
            // The base class matches no style and returns null, so ConfirmToAddDevice falls back
            // to the source model when it checks colours.
            return null;
        }

        /// <summary>
        /// Asks the user on ganging of different faceplates.
        /// </summary>
        /// <param name="sourceControlStationDeviceInfo">Source control station device information.</param>
        /// <param name="targetControlStationModelView">Target control station model view.</param>
        /// <returns>Dialog results to proceed with addition of control station device.</returns>
        protected virtual CustomDialogResults AskUserOnGangingOfDifferentFaceplates(ControlStationDeviceInfo sourceControlStationDeviceInfo, ControlStationModelView targetControlStationModelView)
        {
            // The base class returns None; derived classes supply the real prompt.
            return CustomDialogResults.None;
        }

        private void AddNewDevice(object controlStation)
        {
            DeviceModelViewBase deviceModelView = null;
            try
            {
                // In an area excluded from Vue, a controllable device is added only after the user
                // agrees; a refusal leaves before any change.
                if (this.SelectedArea.IsAreaExcludedFromVue() && ExcludedAreaFromVueHelper.IsDeviceControllable(this.SelectedModelInfo) && !ExcludedAreaFromVueHelper.GetUserResponse())
                {
                    return;
                }
                var controlStationModelView = controlStation as ControlStationModelView;
                // The assignment popup is closed before any confirmation dialog can appear.
                ClosePopupView("AssignmentView");
                var color = this.SelectedFamilyCategoryPlaceholder.DeviceColor;
                // The user may still cancel here over a colour or compatibility conflict. The
                // processor link event below is raised either way.
                if (ConfirmToAddDevice(controlStationModelView, this.SelectedFamilyCategoryPlaceholder.ModelInfo))
                {
                    var modelInfo = GetSelectedModelForFaceplateAndOpeningType(controlStationModelView);
                    deviceModelView = controlStationModelView.AddNewDevice(modelInfo);
                    // Type-specific setup (HVAC zones, transformer plugs, keypad options, colour
                    // fallback) runs only when the station actually returned a device.
                    if (deviceModelView != null) UpdateControlStationAndDeviceProperties(controlStationModelView, deviceModelView);
                }

                RaiseProcessorLinkUpdateEvent();
            }
            catch (PreValidationException e)
            {
                // These two rule codes are rethrown for the caller to handle. Every other
                // pre-validation failure is shown as an error and ends the method before the
                // follow-up steps below.
                if (e.BusinessRulesErrorCodeEnum == (BusinessRulesErrorCodeEnum)FixtureQuantityLimitForZeroTenVoltLoadsForMaestroDimmer || e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DeviceLoadGroupExists)
                    throw;
                MessageDialogService.ShowError(e.Message, false);
                return;
            }
            // The follow-up steps run only after a successful add, so a cancelled or rejected add
            // leaves the selection and command states unchanged.
            if (deviceModelView != null)
            {
                ((ControlStationDeviceModelView)deviceModelView).IsAuto = this.SelectedFamilyCategoryPlaceholder.IsAuto;
                this.SelectedDeviceModelView = (ControlStationModelView)controlStation;
                // Default loads are assigned with phase-control setting supplied by
                // QuantumResiUtilities.SetPhaseControl.
                deviceModelView.PropertiesModelView.AssignDefaultLoads(0, QuantumResiUtilities.SetPhaseControl);
                RaiseCanExecuteZoneCommands();

                RaiseCanExecuteChanged(this.PasteDeviceLocationOrEngravingCommand);
            }
        }

        private bool ConfirmToAddDevice(ControlStationModelView targetControlStation, ModelInfo sourceModelInfo)
        {
            string errorMessage = string.Empty;

            // The first check applies when the station already holds a GRAFIK T device, the new
            // model is an architectural receptacle, and none of the receptacle's available colours
            // matches the station's colour id.
            if (targetControlStation.DeviceModelViewCollection.Any(device => device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsGrafikT())
                && sourceModelInfo.IsArchitecturalReceptacle()
                && sourceModelInfo.ControlStationDeviceInfo.AvailableColors.FirstOrDefault(color => color.Id == targetControlStation.ColorInfo.Id) == null)
            {
                errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ArchitecturalReceptaclesNotSupportedInGrafikTMessage);
            }

            // Checks run in priority order and each runs only while no message is set, so only the
            // first conflict found is shown.
            if (string.IsNullOrEmpty(errorMessage))
            {
                // Fan, audio and night-light Picos warn when they do not support the station's
                // colour id.
                if (sourceModelInfo.IsFanPico || sourceModelInfo.IsAudioPICO || sourceModelInfo.IsNightLightPico)
                {
                    if (!sourceModelInfo.DoesSupportColor(targetControlStation.ColorInfo.Id))
                        errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FanPicoSupportedColorChangeMessage);
                }
            }

            // The style-matched model is fetched even when an earlier message is already set. The
            // colour check uses it when it exists and the source model otherwise.
            ModelInfo targetModelInfo = this.FetchModelCorrespondingToFaceplateStyle(sourceModelInfo.ControlStationDeviceInfo, targetControlStation);
            if (string.IsNullOrEmpty(errorMessage))
            {
                if (IsColorUpdateRequired(targetControlStation, targetModelInfo ?? sourceModelInfo))
                {
                    errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FaceplateDefaultColorMessageForAdding);
                }
            }

            CustomDialogResults dialogResults = CustomDialogResults.OK;
            // With no message the result stays Ok and no dialog appears. With a message the add
            // goes ahead only if the user answers Ok in the question dialog.
            if (!string.IsNullOrEmpty(errorMessage)) dialogResults = MessageDialogService.ShowOkCancel(errorMessage, CustomDialogIcons.QuestionMark);


            return dialogResults == CustomDialogResults.OK;
        }

        private static bool IsColorUpdateRequired(ControlStationModelView targetControlStation, ModelInfo addedControlStationDevice)
        {
            // A model that lists colours needs an update when the station colour is not in that
            // list. A model with an empty list needs one when the station colour differs from the
            // faceplate default colour; for example, a station colour equal to that default gives
            // false.
            return addedControlStationDevice.ColorInfoList.Any() ?
                !addedControlStationDevice.ColorInfoList.Contains(targetControlStation.ColorInfo) :
                !targetControlStation.ColorInfo.Equals(addedControlStationDevice.FaceplateDefaultColorInfo);
        }

        private void UpdateControlStationAndDeviceProperties(ControlStationModelView controlStationModelView, DeviceModelViewBase addedControlStationDevice)
        {
            // The branches form an else-if chain, so at most one adjustment runs for each added
            // device.
            if (addedControlStationDevice.ControlStationDeviceInfo != null)
            {
                if (addedControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HVAC)
                {
                    // HVAC devices get an HVACNO zone with its switch leg, and the first switch
                    // leg's fixture takes the project's temperature units.
                    addedControlStationDevice.AddHVACZoneAndCorrespondingSwitchLeg(LoadType.HVACNO);
                addedControlStationDevice.SwitchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView.TemperatureUnits = ProjectModelView.GetInstance.TemperatureUnits;
                }
    else if (addedControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.SwitchableReceptacle)
                {
                    // Switchable receptacles get the same setup with a TVALI load type.
                    addedControlStationDevice.AddHVACZoneAndCorrespondingSwitchLeg(LoadType.TVALI);
                addedControlStationDevice.SwitchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView.TemperatureUnits = ProjectModelView.GetInstance.TemperatureUnits;
            }
    else if (addedControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DomesticButton &&
                         ProjectModelView.GetInstance.FilteredTransformerPlugs.Count > 0 && !ProjectModelView.GetInstance.IsDemoProject &&
                         ProjectModelView.GetInstance.SelectedLocationMostCommonVoltage != VoltageInfo.VOLT_50HZ)
                {
                    // Uses the plug whose type matches the project's TransformerPlug setting; if
                    // none matches, or its model is null, nothing is added.
                    var transformerPlugModelDetail = ProjectModelView.GetInstance.FilteredTransformerPlugs.FirstOrDefault(p => p.TransformerType == ProjectModelView.GetInstance.TransformerPlug);
                    if (transformerPlugModelDetail != null && transformerPlugModelDetail.TransformerPlugModel != null)
                    {
                        addedControlStationDevice.IncludeTransformerPlug(transformerPlugModelDetail.TransformerPlugModel);
                    }
                }
    else if (addedControlStationDevice.ControlStationDeviceInfo.DeviceClassType.IsInternationalKeypad() && controlStationModelView.DeviceModelViewCollection.Count > 1)
                {
                    var existingDeviceModelView = (ControlStationDeviceModelView)controlStationModelView.DeviceModelViewCollection[0];
                    var newControlStationDeviceModelView = (ControlStationDeviceModelView)addedControlStationDevice;
                    if (AreTaregtAndSouceUsingDifferentAvailableOptions(newControlStationDeviceModelView, existingDeviceModelView))
                    {
                        UpdateAvailableOptions(newControlStationDeviceModelView, existingDeviceModelView);
                    }
                }
    else if (controlStationModelView.ColorInfo.IsObsolete &&
                         !addedControlStationDevice.ControlStationDeviceInfo.SupportedObsoleteColors.Contains(controlStationModelView.ColorInfo) &&
                         !addedControlStationDevice.ControlStationDeviceInfo.AvailableColors.Contains(controlStationModelView.ColorInfo))
                {
                    controlStationModelView.ColorInfo = controlStationModelView.FaceplateSystemInfo.DefaultColor;
                }
            }
        }

        private void EditDeviceLocation(object parameter)
        {
            // Only control stations and sensors are accepted; any other parameter is ignored.
            if (parameter is ControlStationModelView || parameter is SensorBaseModelView)
            {
                SelectedDeviceModelView = (DomainObjectModelViewBase)parameter;
                ((ModelViewBase)(DomainObjectModelViewBase)parameter).Mode = ModelViewModes.Modify;
            }
        }

        private void ViewDeviceLocationProperty(object parameter)
        {
            if (parameter is ControlStationModelView || parameter is SensorBaseModelView)
            {
                // The assignment popup is closed before the properties dialog is prepared and
                // shown.
                ClosePopupView("AssignmentView");
                var dialogHandle = PrepareDialog("DeviceLocationPropertiesView");               
                SelectedDeviceModelView = (DomainObjectModelViewBase)parameter;
                var deviceLocationEvent = new UIEventArgs(UIContext, SelectedDeviceModelView);
                // Selection and the opening message are published before the dialog is shown, so
                // listeners see the right location when the dialog loads.
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(deviceLocationEvent);

                UICommunicationEventArgs argument = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.DeviceLocationPropertiesPopupOpening);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(argument);

                // Shown as a modal dialog; the steps after it run once the dialog has closed.
                ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.templateProjectNames), false, null);

                
                // For a sensor this cast yields null, so the engraving reset is guarded by the
                // type test below.
                var modelViewObj = parameter as ControlStationModelView;
                if (parameter is ControlStationModelView)
                    modelViewObj.DeviceModelViewCollection.ForEach(csdMV => { csdMV.SetDefaultEngraving(); });

                UICommunicationEventArgs uiargument = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.DeviceLocationPropertiesPopupClosed);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiargument);
                // The bound properties and the add command are refreshed because the dialog may
                // have changed the selected location's model, zones or sliders.
                RaisePropertyChangedEvent("SelectedModel");
                RaisePropertyChangedEvent("NumberOfZones");
                RaisePropertyChangedEvent("NumberOfSliders");
                RaisePropertyChangedEvent("MasterSliderSelectedIndex");
                RaiseCanExecuteChanged(AddNewDeviceCommand);

            }
        }

        private void UpdateDeviceLocation(object parameter)
        {
            // Accepts control stations, sensors and sensor groups; other sensor types that pass
            // the edit method's check are ignored here.
            if (parameter is ControlStationModelView || parameter is SensorModelView || parameter is SensorGroupModelView)
            {
                (parameter as DomainObjectModelViewBase).OnPropertyChanged("Name");
                ((ModelViewBase)(parameter as DomainObjectModelViewBase)).Mode = ModelViewModes.EditController;

            }
        }

        private bool CanDeleteDeviceLocation(object sender)
        {
            // The sender is ignored; the check reads SelectedDeviceModelView only. Sensors and
            // sensor groups can always be deleted, while a control station can be deleted only
            // when it holds at least one device.
            if (SelectedDeviceModelView != null && ((SelectedDeviceModelView is SensorModelView || SelectedDeviceModelView is SensorGroupModelView) || (SelectedDeviceModelView is ControlStationModelView && ((ControlStationModelView)SelectedDeviceModelView).DeviceModelViewCollection.Count > 0)))
            {
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// This methods stores the selected Start time type(Date, Time, Annually)
        /// </summary>
        /// <param name="timeType"></param>
        private void SelectedStartTimeTypeChanged(BelridorTime timeType)
        {
            var sensorEventHandler = GetSensorEventHandlerForSeletcedDevice();
            // When no sensor event handler is found, the selected type is dropped without error.
            if (sensorEventHandler != null) sensorEventHandler.StartTimeType = timeType;
        }

        /// <summary>
        /// This methods stores the selected End time type(Date, Time, Annually)
        /// </summary>
        /// <param name="timeType"></param>
        private void SelectedEndTimeTypeChanged(BelridorTime timeType)
        {
            var sensorEventHandler = GetSensorEventHandlerForSeletcedDevice();
            // As with the start type, the value is dropped when no sensor event handler is found.
            if (sensorEventHandler != null) sensorEventHandler.EndTimeType = timeType;
        }

        /// <summary>
        /// This methods returns the sensor event handler for selected device.
        /// </summary>
        /// <returns>Sensor Event Handler Model View</returns>
        private SensorEventHandlerModelView GetSensorEventHandlerForSeletcedDevice()
        {
            SensorBaseModelView sensor = SelectedDeviceModelView as SensorBaseModelView;
            // For a control station the sensor comes from its first device, which requires a
            // non-empty device collection.
            if (sensor == null && SelectedDeviceModelView is ControlStationModelView)
                sensor = (((ControlStationModelView)SelectedDeviceModelView).DeviceModelViewCollection[0] as ControlStationDeviceModelView).SensorModelView;
            // Null is returned when the selection is neither a sensor nor a station with a sensor
            // on its first device.
            if (sensor != null) return sensor.SensorEventHandlerModelView;

            return null;
        }

        private void DeleteSensorMode(SensorModeModelView sensorMode)
        {
            try
            {
                // A null mode is ignored. CanDeletedSensorMode may show dialogs and runs before
                // the delete.
                if ((sensorMode != null) && CanDeletedSensorMode(sensorMode))
                {
                    sensorMode.Delete();
                }
            }
            catch (PreValidationException prE)
            {
                // Pre-validation failures raised while deleting are shown to the user instead of
                // being passed on.
                MessageDialogService.ShowError(prE.Message, false);

            }

        }

        private bool CanDeletedSensorMode(SensorModeModelView sensorMode)
        {
            bool canDelete = true;
            // System modes are never deleted; the user is told so and no confirmation is asked.
            if (sensorMode.IsSystemMode)
            {
                canDelete = false;
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ErrDeleteSystemSensorMode), false);
            }
            else
            {
                // Cancel is the prominent button, and the result is true only when the user picks
                // Delete.
                canDelete = MessageDialogService.ShowDeleteCancel(languageManager.GetString(I18NStringKey.ErrConfirmDeleteSensorMode, sensorMode.Name), CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete;
            }
            return canDelete;
        }
    }
}
