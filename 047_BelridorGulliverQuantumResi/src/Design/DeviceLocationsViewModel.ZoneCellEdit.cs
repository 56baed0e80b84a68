/*
 * Applies a single cell edit from the device grid to the zone, switch leg or device that the
 * edited placeholder stands for. AssignZonePlaceHolderModifiedProperty switches on the column
 * identifier and writes the new value through model-view setters. When a setter throws
 * PreValidationException, the message goes back to the caller through the ref errorMessage
 * argument, and most cases also clear the shared isNewZoneToBeAssigned flag. The other private
 * methods are helpers for that switch: interface updates, fixture-count checks, the
 * fixture-quantity warning and refreshing every placeholder on the station after an edit that
 * changes row layout. Selection helpers publish or clear the current device selection for the
 * Design context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Design
{
    using CommonWpfControls;

    /// <summary>
    /// The DeviceLocations view model.
    /// </summary>
    public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
    {
        #region Private methods

        /// <summary>
        /// AssignZonePlaceHolderModifiedProperty
        /// </summary>
        /// <param name="zonePlaceHolderModifiedArgs"></param>
        /// <param name="zoneControlUIPlaceHolder"></param>
        /// <param name="AssignedZone"></param>
        /// <param name="errorMessage"></param>
        private void AssignZonePlaceHolderModifiedProperty(DataGridCellArgs zonePlaceHolderModifiedArgs, ZoneControlUIPlaceHolder zoneControlUIPlaceHolder, ZoneModelView AssignedZone, ref string errorMessage)
        {
            // The placeholder's zone-control model view is the target of most writes below, while
            // AssignedZone receives the zone-level properties.
            ZoneControlUIModelView modelView = zoneControlUIPlaceHolder.ZoneControlUIModelView;
            string s = zonePlaceHolderModifiedArgs.ColumnIdentifier;
            // Columns that match no case change nothing and leave errorMessage as it was. On
            // success errorMessage is also left untouched, so the caller can tell a rejected edit
            // by a non-null or changed message.
            switch (s)
            {
                case "Model":
                    // The cast assumes that a placeholder in this grid always belongs to a control
                    // station device. A placeholder of any other device type would throw
                    // InvalidCastException, which no handler here catches.
                    ControlStationDeviceModelView modelInfoChangedDevice = (ControlStationDeviceModelView)zoneControlUIPlaceHolder.DeviceModelView;
                    // A bool arriving in the Model column is the auto-selection toggle, not a
                    // model choice, so only IsAuto changes.
                    if (zonePlaceHolderModifiedArgs.NewValue is bool)
                    {
                        modelInfoChangedDevice.IsAuto = (bool)zonePlaceHolderModifiedArgs.NewValue;
                    }
                    else
                    {
                        // For a non-ModelInfo value, "as" yields null, and the null model then
                        // flows into the comparison and update below.
                        ModelInfo selectedSolution = zonePlaceHolderModifiedArgs.NewValue as ModelInfo;
                        ((ControlStationDeviceModelView)modelView.DeviceModelView).IsAuto = false;
                        // SelectedCSDModelView and SelectedModel are refreshed only when this
                        // device's parent station is the currently selected station. That keeps an
                        // edit on a station that isn't shown from moving the selection.
                        if ((this.SelectedDeviceModelView is ControlStationModelView) &&
                            (ControlStationModelView)modelInfoChangedDevice.ParentModelView == this.SelectedDeviceModelView)
                        {
                            SelectedCSDModelView = modelInfoChangedDevice;
                            SelectedModel = SelectedCSDModelView.PropertiesModelView.GetSelectedFilterInfo(selectedSolution);
                        }
                        // The load interface is rebuilt only when the model really differs. With
                        // no filter selection, the device's ModelInfo reference is compared with
                        // the chosen solution; with one, the Ids are compared, so picking a model
                        // with the same Id does nothing.
                        if ((modelInfoChangedDevice.PropertiesModelView.SelectedModel == null && modelView.DeviceModelView.ModelInfo != selectedSolution) ||
                            (modelInfoChangedDevice.PropertiesModelView.SelectedModel != null && modelView.DeviceModelView.ModelInfo.Id != modelInfoChangedDevice.PropertiesModelView.SelectedModel.Id))
                        {
                            // The rebuild is keyed on the output number of the switch-leg
                            // controller this placeholder is assigned to, and it passes no extra
                            // model and a zero count.
                            uint outputNumber = modelView.AssignedSwitchLegControllerModelView.OutputNumber;
                            ((ControlStationDeviceModelView)modelView.DeviceModelView).UpdateLoadInterfaceForDevice(outputNumber, selectedSolution, null, 0);
                        }
                    }
                    //raising property change because theone selected whose height need to be changed gets updated in the view but the rest of the zonecontrolUIPlaceholders doesnt use property grid
                    RaisePropertyChangeforAllZoneUIPlaceHodler(modelInfoChangedDevice);
                    // Both Model branches end in the refresh above, so a toggle of IsAuto also
                    // re-notifies every placeholder on the station.
                    break;
                // Interface edits go through UpdateInterfaceForZone. A rule violation there only
                // sets the message and leaves isNewZoneToBeAssigned unchanged.
                case "Interface":
                    try
                    {
                        UpdateInterfaceForZone(zonePlaceHolderModifiedArgs.NewValue, zoneControlUIPlaceHolder);
                    }
                    catch (PreValidationException pve)
                    {
                        errorMessage = pve.Message;
                    }
                    break;
                // Enum-valued columns arrive as KeyValuePair items from the combo box, with
                // display text as the key and the enum as the value. A value of any other type
                // throws InvalidCastException, which the PreValidationException handler doesn't
                // catch.
                case "PhaseControl":
                    try
                    {
                        KeyValuePair<string, PhaseControl> tempPhaseControl = (KeyValuePair<string, PhaseControl>)zonePlaceHolderModifiedArgs.NewValue;
                        PhaseControl phaseControlValue = tempPhaseControl.Value;
                        // The PhaseControl setter may refuse the value with
                        // PreValidationException, which is reported like any other rule failure.
                        AssignedZone.PhaseControl = phaseControlValue;
                    }
                    catch (PreValidationException pve)
                    {
                        isNewZoneToBeAssigned = false;
                        errorMessage = pve.Message;
                    }
                    break;
                // Changing the load type can require up to two confirmations: one from
                // DevicePropertiesChangeHandler about daylighting, then one about overwriting
                // fixture counts.
                case ColumnIdentifierLoadType:
                    try
                    {
                        KeyValuePair<string, LoadType> tempLoadType = (KeyValuePair<string, LoadType>)zonePlaceHolderModifiedArgs.NewValue;
                        LoadType loadTypeValue = tempLoadType.Value;
                        // Picking the same load type again returns at once, so no dialog appears.
                        if (AssignedZone.LoadType != loadTypeValue)
                        {
                            // If the daylight confirmation is declined, the load type stays as it
                            // was and no error message is set.
                            if (DevicePropertiesChangeHandler.ConfirmUpdateLoadTypeForDaylight(AssignedZone.GetAssignedSwitchLegModelViews(), loadTypeValue))
                            {
                                // The fixture-overwrite prompt appears only when the first device
                                // of the selected station has an ecosystem link and the new type,
                                // with its default ballast interface, would force a multi-fixture
                                // zone down to one fixture. ElementAt(0) requires the station to
                                // hold at least one device.
                                if (((IEnumerable<DeviceModelViewBase>)((ControlStationModelView)this.SelectedDeviceModelView).DeviceModelViewCollection).ElementAt(0).FirstEcoSystemLinkOfDevice != null &&
                                 IsZoneChangedFromMulitipleFixtureToSingleFixtureOnly(loadTypeValue, BallastCalculator.GetDefaultBallastForLoadType(loadTypeValue), AssignedZone))
                                {
                                    // Answering anything other than Yes keeps the old load type
                                    // without an error message.
                                    if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.Str_OverwriteFixtureNumberProperty, AssignedZone.Name), CustomDialogIcons.Exclamation) == CustomDialogResults.Yes)
                                    {
                                        AssignedZone.LoadType = loadTypeValue;
                                    }
                                }
                                else
                                {
                                    AssignedZone.LoadType = loadTypeValue;
                                }
                            }

                        }
                    }
                    catch (PreValidationException pve)
                    {
                        // Each error code of the rejected load-type change gets its own recovery
                        // path. Any code not handled here falls to the last branch and is shown as
                        // an ordinary error.
                        if (pve.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.LoadTypeNotSupportedByFixturesErrorCode)
                        {
                            // The new value is read again because the pair declared inside the try
                            // block is out of scope here. The enum description supplies the
                            // readable load-type name for the prompt.
                            IModelInfoController modelInfoController = ModelInfoController.GetController();
                            KeyValuePair<string, LoadType> tempLoadType = (KeyValuePair<string, LoadType>)zonePlaceHolderModifiedArgs.NewValue;
                            LoadType loadTypeValue = tempLoadType.Value;
                            string loadTypeDescription = modelInfoController.GetEnumValueDescription(loadTypeValue);
                            if (CustomDialogResults.Yes == MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.Str_FixtureLoadNotSupportedErrorMsg, loadTypeDescription), CustomDialogIcons.Exclamation))
                            {
                                // Only the first assigned switch leg's fixture assignment is made
                                // compatible, and First() throws if the zone has no switch legs.
                                // This branch doesn't assign AssignedZone.LoadType itself.
                                FixtureAssignmentModelView fixtureAssignment = AssignedZone.GetAssignedSwitchLegModelViews().First().FixtureAssignmentModelView;
                                fixtureAssignment.MakeLoadTypeChangeCompatible(loadTypeValue);
                            }
                        }
                        else if (pve.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MaestrViolation || pve.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SeeTouchViolation)
                        {
                            // For these two violation codes, the zone is fed by remote devices
                            // whose model conflicts with the new load type. The recovery unassigns
                            // them, changes their model number, sets the load type, then reassigns
                            // them.
                            List<ControlStationDeviceModelView> remoteMaestroOrSeeTouchDimmerModelViews = AssignedZone.GetRemoteDimmerOrSwitches(pve.BusinessRulesErrorCodeEnum);
                            if (remoteMaestroOrSeeTouchDimmerModelViews.Count > 0)
                            {
                                // Each remote device is unassigned before LoadType is set, so the
                                // rule that rejected the change no longer sees a conflicting
                                // remote device.
                                foreach (ControlStationDeviceModelView remoteMaestroDimmer in remoteMaestroOrSeeTouchDimmerModelViews)
                                {
                                    remoteMaestroDimmer.ZoneControlUIModelViewCollection.ElementAt(0).UnassignZone();
                                    // The error code tells ChangeRemoteMaestroModelNumber which
                                    // kind of violation it is replacing the model for.
                                    remoteMaestroDimmer.ChangeRemoteMaestroModelNumber(pve.BusinessRulesErrorCodeEnum);
                                }

                                //set the loadtype for assigned zone so that there is no message box popping up for device isnt online
                                AssignedZone.LoadType = ((KeyValuePair<string, LoadType>)zonePlaceHolderModifiedArgs.NewValue).Value;

                                //To assign the zone back for the new CSD modelview.
                                //With the help of the new CSD modelview the zone is assigned to the remote dimmer too
                                foreach (ControlStationDeviceModelView remoteMaestroDimmer in remoteMaestroOrSeeTouchDimmerModelViews)
                                {
                                    remoteMaestroDimmer.ZoneControlUIModelViewCollection.ElementAt(0).AssignZone(AssignedZone);
                                    (remoteMaestroDimmer.ParentModelView as ControlStationModelView).UpdateAllDevicesZoneControlUIPlaceHolderCollection();
                                }
                            }
                            else
                            {
                                // With no remote devices to swap, the violation can't be recovered
                                // and is reported as an error.
                                isNewZoneToBeAssigned = false;
                                errorMessage = pve.Message;
                            }
                        }
                        else
                        {
                            // Any other rule failure is reported unchanged, and the zone isn't
                            // treated as newly assigned.
                            isNewZoneToBeAssigned = false;
                            errorMessage = pve.Message;
                        }
                    }
                    break;
                // The setter runs only when the voltage differs, so picking the current value
                // again can't raise a validation error.
                case "Voltage":
                    try
                    {
                        KeyValuePair<string, VoltageTypes> tempVoltage = (KeyValuePair<string, VoltageTypes>)zonePlaceHolderModifiedArgs.NewValue;
                        if (AssignedZone.Voltage != tempVoltage.Value)
                        {
                            AssignedZone.Voltage = tempVoltage.Value;
                        }
                    }
                    catch (PreValidationException pve)
                    {
                        isNewZoneToBeAssigned = false;
                        errorMessage = pve.Message;
                    }
                    break;
                // Numeric text columns accept only unsigned integers. A non-string value becomes
                // null through "as" and fails to parse. For example, "abc" or "-5" produce the
                // validation message, while an empty cell only clears isNewZoneToBeAssigned.
                case "LampWattage":
                    try
                    {
                        uint updatedLampWattage;
                        if (uint.TryParse(zonePlaceHolderModifiedArgs.NewValue as string, out updatedLampWattage))
                        {
                            // Writing only on change keeps an unchanged cell from going through
                            // the setter's validation again.
                            if (AssignedZone.LampWattage != updatedLampWattage)
                            {
                                AssignedZone.LampWattage = updatedLampWattage;
                            }
                        }
                        else
                        {
                            isNewZoneToBeAssigned = false;
                            // NewValue is dereferenced here, so this branch assumes the grid
                            // passes an object and not null. The message key is the same one used
                            // for fixture quantity.
                            if (zonePlaceHolderModifiedArgs.NewValue.ToString() != string.Empty)
                                errorMessage = languageManager.GetString(I18NStringKey.Str_FixtureQtyValidationError);
                        }
                    }
                    catch (PreValidationException pve)
                    {
                        isNewZoneToBeAssigned = false;
                        errorMessage = pve.Message;
                    }
                    break;
                // Lamp quantity follows the same parse, compare, assign and report pattern as lamp
                // wattage, targeting LampQuantity.
                case "LampQty":
                    try
                    {
                        uint updateLampQty;
                        if (uint.TryParse(zonePlaceHolderModifiedArgs.NewValue as string, out updateLampQty))
                        {
                            if (AssignedZone.LampQuantity != updateLampQty)
                            {
                                AssignedZone.LampQuantity = updateLampQty;
                            }
                        }
                        else
                        {
                            isNewZoneToBeAssigned = false;
                            if (zonePlaceHolderModifiedArgs.NewValue.ToString() != string.Empty)
                                errorMessage = languageManager.GetString(I18NStringKey.Str_FixtureQtyValidationError);
                        }
                    }
                    catch (PreValidationException pve)
                    {
                        isNewZoneToBeAssigned = false;
                        errorMessage = pve.Message;
                    }
                    break;
                // Fixture wattage follows the same pattern and writes FixtureWattage.
                case "Wattage":
                    try
                    {
                        uint updateWattage;
                        if (uint.TryParse(zonePlaceHolderModifiedArgs.NewValue as string, out updateWattage))
                        {
                            if (AssignedZone.FixtureWattage != updateWattage)
                            {
                                AssignedZone.FixtureWattage = updateWattage;
                            }
                        }
                        else
                        {
                            isNewZoneToBeAssigned = false;
                            if (zonePlaceHolderModifiedArgs.NewValue.ToString() != string.Empty)
                                errorMessage = languageManager.GetString(I18NStringKey.Str_FixtureQtyValidationError);
                        }
                    }
                    catch (PreValidationException pve)
                    {
                        isNewZoneToBeAssigned = false;
                        errorMessage = pve.Message;
                    }
                    break;
                // The new name is the value's text, and it is assigned only if it differs. Name
                // rules enforced by the setter come back as PreValidationException.
                case "ZoneName":
                    try
                    {
                        if (AssignedZone.Name != zonePlaceHolderModifiedArgs.NewValue.ToString())
                        {
                            AssignedZone.Name = zonePlaceHolderModifiedArgs.NewValue.ToString();
                        }
                    }
                    catch (PreValidationException pve)
                    {
                        isNewZoneToBeAssigned = false;
                        errorMessage = pve.Message;
                    }
                    break;
                case "Fixture":
                    try
                    {
                        // EditFixture runs only when IsFixtureValueChanged returns true for the
                        // new value on this placeholder. Otherwise the edit has no effect.
                        if (IsFixtureValueChanged(zonePlaceHolderModifiedArgs.NewValue, zoneControlUIPlaceHolder))
                        {
                            EditFixture(zonePlaceHolderModifiedArgs.NewValue, AssignedZone);
                        }
                    }
                    catch (PreValidationException pve)
                    {
                        isNewZoneToBeAssigned = false;
                        errorMessage = pve.Message;
                    }
                    break;
                // Unlike the columns above, this one parses NewValue.ToString(), so non-string
                // values such as boxed numbers are accepted.
                case "Fixture Qty":
                    uint updateFixtureQty = 0;
                    if (uint.TryParse(zonePlaceHolderModifiedArgs.NewValue.ToString(), out updateFixtureQty) && updateFixtureQty <= int.MaxValue)
                    {
                        try
                        {
                            // The text already parsed as unsigned and no larger than int.MaxValue,
                            // so the quantity is non-negative and Convert.ToInt32 can't overflow.
                            // Only PreValidationException is caught here.
                            int totalFixtureQuantity = Convert.ToInt32(zonePlaceHolderModifiedArgs.NewValue);
                            if (AssignedZone.TotalFixtureQuantity != totalFixtureQuantity)
                            {
                                //QREQUO-3716: This code is to limit the amount of 10V/Zero-Ten Load Fixtures
                                //that can be used for a Maestro Dimmer. In case there are more then 25 fixtures
                                //a warning message will be displayed. Please refer to the Jira Story for more info.
                                ControlStationDeviceModelView csdModelView = (ControlStationDeviceModelView)zoneControlUIPlaceHolder.DeviceModelView;
                                // The warning is shown before the assignment and doesn't block it.
                                // The new quantity is stored even after the warning, unless the
                                // setter itself throws.
                                HandleFixtureQuantityChangeForMaestroDimmersZeroToTen(totalFixtureQuantity, csdModelView, AssignedZone);
                                AssignedZone.TotalFixtureQuantity = totalFixtureQuantity;
                            }
                        }
                        catch (PreValidationException pve)
                        {
                            isNewZoneToBeAssigned = false;
                            errorMessage = pve.Message;
                        }
                    }
                    else
                    {
                        // An empty cell leaves the method at once with no message. Other
                        // unparsable text gets the fixture-quantity validation message.
                        isNewZoneToBeAssigned = false;
                        if (!string.IsNullOrEmpty(zonePlaceHolderModifiedArgs.NewValue.ToString()))
                        {
                            errorMessage = languageManager.GetString(I18NStringKey.Str_FixtureQtyValidationError);
                        }
                        else
                        {
                            return;
                        }
                    }
                    break;
                // Zone numbers must parse as unsigned. The value is converted again with
                // Convert.ToUInt32 for both the comparison and the assignment, so a number above
                // uint.MaxValue fails TryParse first and never reaches them.
                case "Zone #":
                    uint zoneNumber = 0;
                    if (uint.TryParse(zonePlaceHolderModifiedArgs.NewValue.ToString(), out zoneNumber))
                    {
                        try
                        {
                            if (AssignedZone.ZoneNumber != Convert.ToUInt32(zonePlaceHolderModifiedArgs.NewValue))
                            {
                                AssignedZone.ZoneNumber = Convert.ToUInt32(zonePlaceHolderModifiedArgs.NewValue);
                            }
                        }
                        catch (PreValidationException pve)
                        {
                            errorMessage = pve.Message;
                            isNewZoneToBeAssigned = false;
                        }
                    }
                    else
                    {
                        isNewZoneToBeAssigned = false;
                        if (!string.IsNullOrEmpty(zonePlaceHolderModifiedArgs.NewValue.ToString()))
                        {
                            errorMessage = languageManager.GetString(I18NStringKey.Str_FixtureQtyValidationError);
                        }
                        else
                        {
                            return;
                        }
                    }
                    break;
                case "Control":
                    // OldValue and NewValue are compared as objects, so for boxed enum values this
                    // is a reference comparison.
                    if (zonePlaceHolderModifiedArgs.OldValue != zonePlaceHolderModifiedArgs.NewValue)
                    {
                        // Changing the control type of a placeholder that already drives a zone
                        // first needs the zone unassigned.
                        if (modelView.AssignedZone != null)
                        {
                            // Only the Secondary result of the two-button dialog goes ahead. Any
                            // other answer keeps the current control type and assignment.
                            if (MessageDialogService.ShowDualStateMessageBox(languageManager.GetString(I18NStringKey.Str_UnassignControlForTheZone), languageManager.GetString(I18NStringKey.Str_cancel), languageManager.GetString(I18NStringKey.Str_yes), languageManager.GetString(I18NStringKey.Str_OverWriteControl), CustomDialogIcons.Question, false) == DualStateDialogResult.Button2)
                            {
                                try
                                {
                                    // The zone is unassigned before the association type changes,
                                    // so the new type is never set while the old zone is still
                                    // attached.
                                    UnassignZone(zoneControlUIPlaceHolder);

                                    modelView.ZoneControlUISwitchLegControllerAssociationType =
                                    (ZoneControlUISwitchLegControllerAssociationTypes)zonePlaceHolderModifiedArgs.NewValue;
                                    // The change is raised here explicitly, so the view refreshes
                                    // the column after the unassign has changed the row.
                                    modelView.OnPropertyChanged(nameof(ZoneControlUIModelView.ZoneControlUISwitchLegControllerAssociationType));
                                }
                                catch (PreValidationException pve)
                                {
                                    errorMessage = pve.Message;
                                }
                            }
                        }
                        else
                        {
                            // With no zone assigned, the association type can change directly with
                            // no dialog.
                            try
                            {
                                modelView.ZoneControlUISwitchLegControllerAssociationType =
                                (ZoneControlUISwitchLegControllerAssociationTypes)zonePlaceHolderModifiedArgs.NewValue;
                            }
                            catch (PreValidationException pve)
                            {
                                errorMessage = pve.Message;
                            }
                        }
                    }
                    break;
                // The Functionality column exists only for slider controls. The cast assumes this
                // model view is a SliderZoneControlUIModelView and throws InvalidCastException
                // otherwise.
                case "Functionality":
                    if (zonePlaceHolderModifiedArgs.OldValue != zonePlaceHolderModifiedArgs.NewValue)
                    {
                        try
                        {
                            ((SliderZoneControlUIModelView)modelView).SliderLowEndType = (LowEndType)zonePlaceHolderModifiedArgs.NewValue;
                        }
                        catch (PreValidationException pve)
                        {
                            // A rejected low-end setting reports its message but, like Interface
                            // and Control, leaves isNewZoneToBeAssigned unchanged.
                            errorMessage = pve.Message;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// SetDeviceAsSelected
        /// </summary>
        /// <param name="csdModelView"></param>
        /// <param name="newModelInfo"></param>
        private void SetDeviceAsSelected(ControlStationDeviceModelView csdModelView, ModelInfo newModelInfo)
        {
            // SelectedCSDModelView is set first because both the event arguments and the filter
            // lookup below read it.
            SelectedCSDModelView = csdModelView;
            // The event carries the device's whole control station, not the device, so subscribers
            // select at station level in the current UIContext.
            var csdEventArgs = new UIEventArgs(UIContext, SelectedCSDModelView.ControlStationModelView);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(csdEventArgs);
            // SelectedModel becomes the properties panel's filter entry matching the new model
            // info.
            SelectedModel = SelectedCSDModelView.PropertiesModelView.GetSelectedFilterInfo(newModelInfo);
        }

        /// <summary>
        /// Handles the case when fixture quantity is more then 25 while having maestro dimmer as control type
        /// and zone load type as either 0-10V or zero-to-ten (0-10V/Zero-To-Ten).
        /// </summary>
        /// <param name="totalFixtureQuantity"></param>
        /// <param name="csdModelView"></param>
        /// <param name="assignedZone"></param>
        private void HandleFixtureQuantityChangeForMaestroDimmersZeroToTen(int totalFixtureQuantity, ControlStationDeviceModelView csdModelView
            , ZoneModelView assignedZone)
        {
            // QREQUO-3716 : below validation is to limit the number of fixture quantity to
            // 25 when the zone is assigned is either 0-10V or zero-to-ten (0-10V/Zero-To-Ten).
            if (csdModelView.ModelInfo.ModelAppearance is ModelAppearanceType.MaestroColorChangeKits
                && assignedZone.LoadType.IsZeroToTenVoltLoad() && totalFixtureQuantity > FixtureQuantityLimitForZeroTenVoltLoadsForMaestroDimmer)
            {
                // This is only a warning, and the caller still stores the quantity. The shown text
                // joins the main and secondary localized messages with one space. The check fires
                // only for the model appearance tested above, zero-to-ten-volt load types and a
                // quantity strictly above the limit constant; a quantity equal to the limit gives
                // no warning.
                MessageDialogService.ShowWarning(string.Format("{0} {1}",
                       VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Str_InvalidFixtureQty_Maestro_ZeroToTenLoadsMsg),
                       VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Str_InvalidFixtureQty_Maestro_ZeroToTenLoadsSubMsg)));
            }
        }

        /// <summary>
        /// Checks zone is changed from supports single fixture to multiple fixtures or
        /// doesnt allow multiple to allow multiple
        /// </summary>
        /// <param name="newLoadType">the new loadtype for the zone</param>
        /// <param name="modelInterfaceInfoPair">the modelinfo of the ballast </param>
        /// <param name="assignedZoneModelView">the modelview of the zone</param>
        /// <returns></returns>
        private bool IsZoneChangedFromMulitipleFixtureToSingleFixtureOnly(LoadType newLoadType, ModelInterfaceInfoPair modelInterfaceInfoPair, ZoneModelView assignedZoneModelView)
        {
            // Returns true only when the zone now holds more than one fixture on some switch leg
            // and the new load type, with the given ballast interface, doesn't allow multiple
            // fixtures.
            bool isZonehaveMultipleFixtures = IsZoneHavingMultipleFixtures(assignedZoneModelView);
            // Despite its name, this value is true when multiple fixtures are NOT allowed, because
            // CanAllowMultipleFixtures is negated. A null ballast pair passes a null interface.
            // For example, a switch leg with 3 fixtures and a new type that allows only one gives
            // true and true, so the method returns true.
            bool doesInterfaceOrLoadTypAllowMultipleFixtures = !FixtureModelView.CanAllowMultipleFixtures(newLoadType, modelInterfaceInfoPair != null ? modelInterfaceInfoPair.InterfaceModelInfo : null);
            if (isZonehaveMultipleFixtures && doesInterfaceOrLoadTypAllowMultipleFixtures)
                return true;
            return false;
        }

        /// <summary>
        /// UpdateInterfaceForZone
        /// </summary>
        /// <param name="modelInfo"></param>
        /// <param name="zoneControlUIPlaceHolder"></param>
        private void UpdateInterfaceForZone(object modelInfo, ZoneControlUIPlaceHolder zoneControlUIPlaceHolder)
        {
            // The interface cell sends either a ModelInfo or null. Null clears the interface with
            // a zero chain count.
            ControlStationDeviceModelView currentDevice = (ControlStationDeviceModelView)zoneControlUIPlaceHolder.DeviceModelView;
            ZoneControlUIModelView modelView = zoneControlUIPlaceHolder.ZoneControlUIModelView;

            ModelInfo interfaceSolution = modelInfo as ModelInfo;
            // A non-null value that isn't a ModelInfo matches neither branch, yet the placeholders
            // are still refreshed below.
            if (modelInfo == null)
            {
                currentDevice.UpdateInterfaceForDevice(modelView, null, 0);
            }
            else if (interfaceSolution != null)
            {
                // If every assigned switch leg already uses this interface, nothing changes and no
                // refresh is raised. All() is also true for a zone with no switch legs, so that
                // case returns early too. AssignedZone must be non-null here.
                if (modelView.AssignedZone.GetAssignedSwitchLegModelViews().All(swl => modelInfo.Equals(swl.BallastInterface)))
                {
                    return;
                }

                // A controller without a power booster counts as a chain of 1. Otherwise the
                // booster's own chain count is passed on.
                var chainCount = modelView.AssignedSwitchLegControllerModelView.PowerBoosterModelInfo == null ? 1 : modelView.AssignedSwitchLegControllerModelView.PowerBoosterChainCount;
                currentDevice.UpdateInterfaceForDevice(modelView, interfaceSolution, chainCount);
            }
            //raising property change because theone selected whose height need to be changed gets updated in the view but the rest of the zonecontrolUIPlaceholders doesnt use property grid
            RaisePropertyChangeforAllZoneUIPlaceHodler((ControlStationDeviceModelView)zoneControlUIPlaceHolder.DeviceModelView);
        }

        /// <summary>
        /// IsZoneHavingMultipleFixtures
        /// </summary>
        /// <param name="zoneModelView"></param>
        /// <returns></returns>
        private bool IsZoneHavingMultipleFixtures(ZoneModelView zoneModelView)
        {
            // A switch leg counts as multi-fixture when its fixture type isn't limited to one and
            // its count isn't exactly 1. So a count of 0 also counts, as does 2 or more.
            foreach (var assignedSwitchLeg in zoneModelView.GetAssignedSwitchLegModelViews())
            {
                // The first switch leg that matches ends the scan, and a zone with no switch legs
                // returns false.
                if (!assignedSwitchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.CanHaveSingleFixtureOnly
                   && assignedSwitchLeg.FixtureAssignmentModelView.NumberOfFixtures != 1)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// This raised propertyChange on all ZoneControlUIPlaceholders present on current selected Device.
        /// This is required to update some property changes to all ZoneControlUIPlaceholders on current selected device when one ZoneControlUIPlaceholders property is changed manually.
        /// </summary>
        private void RaisePropertyChangeforAllZoneUIPlaceHodler(ControlStationDeviceModelView CSDModelView)
        {
            // Every placeholder of the owning station is notified, across all its devices and not
            // only the edited one. The DeviceModelView reference itself doesn't change, so
            // bindings re-read only because of this explicit notification.
            foreach (ZoneControlUIPlaceHolder zoneControlUIPlaceHolder in CSDModelView.ControlStationModelView.AllDevicesZoneControlUIPlaceHolderCollection)
            {
                zoneControlUIPlaceHolder.OnPropertyChanged(nameof(ZoneControlUIPlaceHolder.DeviceModelView));
            }
        }

        /// <summary>
        /// Deletes the zone and its associated zonables at once, with no prompt.
        /// </summary>
        private void DeleteZoneWithoutConfirmation(ZoneModelView zoneModelView)
        {
            zoneModelView.DeleteZoneAndAssociatedZonables();
        }

        /// <summary>
        /// Clears the Design-context selection for the current device's grid rows and sensor
        /// connections. Selection in other UI contexts isn't touched.
        /// </summary>
        private void DeselectZoneControlUIPlaceHoldersAndSensorConnectionsOfCurrentCSD()
        {
            // With no current device, there is nothing to clear.
            if (selectedCSDModelView == null)
                return;
            // Current selection (device or sensor connection) is cleared.
            foreach (ZoneControlUIPlaceHolder placeHolder in selectedCSDModelView.ControlStationModelView.AllDevicesZoneControlUIPlaceHolderCollection)
            {
                // The collection spans all devices of the station, so only the rows belonging to
                // the current device are deselected.
                if (placeHolder.DeviceModelView == selectedCSDModelView)
                    placeHolder.IsSelected[UIContext.Design] = false;
            }
            // Every sensor connection of the current device is deselected. A sensor connection and
            // a grid row can each be the current selection.
            foreach (SensorConnectionModelViewBase sensorConnection in selectedCSDModelView.SensorConnectionModelViewCollection)
            {
                // Indexing IsSelected by UIContext.Design leaves the selection state of other
                // contexts as it was.
                sensorConnection.IsSelected[UIContext.Design] = false;
            }
        }
        #endregion
    }
}
