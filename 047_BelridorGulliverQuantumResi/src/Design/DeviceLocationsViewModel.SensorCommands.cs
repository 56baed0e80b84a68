/*
 * Handles the design-view sensor commands for the device locations view model. It assigns the
 * selected sensor to a wired device placeholder or a sensor connection, and unassigns a sensor
 * from whichever parameter shape the view passes. It also assigns or unassigns the infrared
 * members of a sensor group, and cuts and pastes sensors through the shared Clipboard singleton.
 * Cut puts a sensor, a sensor group or a device-sensor association on the clipboard and records
 * the source connection in currentlyCutSensorConnection. Paste reads both, assigns to the target,
 * unassigns the moved sensor from its source and clears the clipboard. After each change
 * CanExecuteChanged is raised on the sensor commands, and validation exceptions are shown as error
 * dialogs instead of propagating.
 */
namespace Belridor.Gulliver.QuantumResi.Design;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

using Utilities = Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;

/// <summary>
/// Provide data and perform action requested for Design Mode.
/// </summary>
public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
{
    #region Assign/Unassign Sensor


    /// <summary>
    /// Assigns the sensor.
    /// </summary>
    private void AssignWiredSensor(WiredDevicePlaceholder? wiredDevicePlaceholder)
    {
        // A null placeholder returns before the try block, so the finally block, which
        // dereferences the placeholder, never runs for it.
        if (wiredDevicePlaceholder is null)
        {
            return;
        }
        try
        {
            // For product types other than QuantumResi or RadioRa3, the first device of the
            // selected control station is checked for the selected sensor, and an existing
            // assignment stops the method. Only the BelridorEli sensor type gets an error
            // explaining why. The hard cast requires the selected device view to be a
            // ControlStationModelView.
            if (!(GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                && CheckIfSensorAlreadyAssignedToDevice(((ControlStationModelView)SelectedDeviceModelView!).DeviceModelViewCollection[0], SelectedSensor!))
            {
                if (SelectedSensor!.SensorInfo.SensorTypes == InfoObjects.ModelInfo.SensorTypes.BelridorEli)
                {
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.CannotAssignMultipleSameEntityOnControlStationError), false);
                }
                // Returning inside try still runs the finally block, so the selected sensor is
                // cleared and AssignMoveLoadSet is published even though nothing was assigned.
                return;
            }


            //if target sensor connection for this sensor and selected sensor connection are same
            //then don't do anyfurther processing
            if (SelectedSensor != null
                && SelectedSensorConnectionModelView != null
                && SelectedSensor.SensorConnectionAssignedTo != SelectedSensorConnectionModelView
                )
            {
                //if any already assigned sensor assigned to device view or device assigned
                //to device view of selected instance of sensor connection then only proceed to validate
                if ((SelectedSensor.SensorConnectionAssignedTo != null
                    && SelectedSensor.SensorConnectionAssignedTo.DeviceModelView == SelectedSensorConnectionModelView.DeviceModelView)
                    || CanAssignSensor(SelectedSensor))
                {
                    // For the BelridorEli type, AssignLUTELI runs on the placeholder first. The
                    // general assignment below is not in an else branch, so it runs afterwards for
                    // that type as well.
                    if (SelectedSensor.SensorInfo.SensorTypes == InfoObjects.ModelInfo.SensorTypes.BelridorEli)
                    {
                        AssignLUTELI(wiredDevicePlaceholder);
                    }
                    if (SelectedSensor != null && SelectedSensor.ModelInfo != null)
                    {
                        // Replacement path: the placeholder already holds a sensor, and its
                        // connection's SensorTypes flags share a bit with the selected sensor's
                        // flags. For example, flags 0b0110 and 0b0100 AND to 0b0100, so the user
                        // is asked to replace. Flags 0b0010 and 0b0100 AND to zero, so the else
                        // branch assigns directly.
                        if (wiredDevicePlaceholder != null && 
                            wiredDevicePlaceholder.HasAssociatedSensor && wiredDevicePlaceholder.SensorConnectionModelViewBase is SensorConnectionModelViewBase sensorConnection &&
                            (sensorConnection.SensorConnectionDetailInfo.SensorTypes & SelectedSensor!.SensorInfo.SensorTypes) > 0)
                        {
                            // Both casts require the selected device view to be a
                            // ControlStationModelView. Only its first device is inspected.
                            DeviceModelViewBase deviceModelView = (SelectedDeviceModelView as ControlStationModelView)!.DeviceModelViewCollection![0];
                            // Net effect of the two nested checks: a replacement is refused with
                            // an information message only on a PowPak device that has no non-smart
                            // non-emergency load assigned but has at least one switch leg whose
                            // zone is not a smart load zone. For any other device family the outer
                            // condition can pass, but the inner one does nothing, so control falls
                            // through to the confirmation.
                            if (((deviceModelView.DeviceFamilyType != DeviceFamily.PowPak) || (!deviceModelView.IsAnyNonSmartNonEmergencyLoadAssigned))&&
                                (deviceModelView.GetDevice().GetAssignedSwitchLegs().Count(p => !p.AssociatedZone.IsSmartLoadZone()) != 0))
                            {
                                if (deviceModelView.DeviceFamilyType == DeviceFamily.PowPak)
                                {
                                    MessageDialogService.ShowInformation(VisualIdManager.GetManager().GetString(I18NStringKey.PPK_SIFB_SENSOR_ASSIGN_MIX), null, false);
                                    return;
                                }
                            }
                            // The confirmation text is always built with the BelridorEli type name,
                            // whatever type the selected sensor has.
                            var sensorTypeString = languageManager.GetString(I18NStringKey.SensorReplaceConfirmationText, BelridorEnum.GetValueString(InfoObjects.ModelInfo.SensorTypes.BelridorEli));
                            // Answering No leaves the existing sensor in place. The command states
                            // are still refreshed below, and the finally block still clears the
                            // selection.
                            if (MessageDialogService.ShowYesNo(sensorTypeString, CustomDialogIcons.Question, null, true) == CustomDialogResults.Yes)
                            {
                                wiredDevicePlaceholder.DeviceSensorAssociationModelView.AssociatedSensor.UnassignDeviceSensorAssociation(wiredDevicePlaceholder.DeviceSensorAssociationModelView); // Need to unassign first as throws if assigned no other sensor
                                AssignSensorToSensorConnection(wiredDevicePlaceholder.SensorConnectionModelViewBase, SelectedSensor);
                            }
                        }
                        else
                        {
                            // No conflicting sensor sits on the placeholder, so the selected
                            // sensor goes straight onto the placeholder's connection.
                            AssignSensorToSensorConnection(wiredDevicePlaceholder.SensorConnectionModelViewBase, SelectedSensor);
                        }
                    }

                    // Reached only when validation let the assignment proceed. The early returns
                    // above skip this refresh.
                    UpdateCanExecuteSensorCommands();
                }
            }
        }
        catch (BelridorException belridorException)
        {
            // Only BelridorException is caught. Its message is shown, and the finally block still
            // resets the selection and publishes the event.
            MessageDialogService.ShowError(belridorException.Message, false);
        }
        finally
        {
            //PLT-43011 - Stale Clipboard object(which is not accessible anymore)clean up in
            //desing mode after assigning sensor using DnD to itself
            if (ReferenceEquals(wiredDevicePlaceholder.DeviceSensorAssociationModelView, Singleton<Clipboard>.Instance.CurrentClipboardObject))
            {
                Singleton<Clipboard>.Instance.ClearClipboard();
            }
            //PLT-42438 - Selected sensor remains after modified
            SelectedSensor = null;
            // The event is published after every attempt that passed the null check, successful or
            // not, and only after SelectedSensor has been reset.
            var tempObj = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.AssignMoveLoadSet);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(tempObj);
        }
    }


    /// <summary>
    /// Updates the CanExecute state of sensor related commands.
    /// </summary>
    private void UpdateCanExecuteSensorCommands()
    {
        // Called after each assignment change so that controls bound to these six commands
        // re-query whether they can run against the new sensor state.
        RaiseCanExecuteChanged(UnassignSensorCommand);
        RaiseCanExecuteChanged(AssignSensorCommand);
        RaiseCanExecuteChanged(AssignWiredSensorCommand);
        RaiseCanExecuteChanged(CutSensorCommand);
        RaiseCanExecuteChanged(PasteSensorCommand);
        RaiseCanExecuteChanged(PasteBallastSensorCommand);
    }


    ///<summary>
    /// Shows confirmation message on sensor assignment if sensor ganging is not supported
    ///</summary>
    private bool ConfirmSensorAssignment()
    {
        // Returns true only when the dialog result is Yes. Any other result counts as declining
        // the assignment.
        string confirmationMessage = languageManager.GetString(I18NStringKey.ConfirmationConvertToTwoWaySwitchOrMicrophone);
        return (MessageDialogService.ShowYesNo(confirmationMessage, CustomDialogIcons.Question, null, true) == CustomDialogResults.Yes);
    }



    /// <summary>
    /// Unassigns the sensor.
    /// </summary>
    /// <param name="commandParameter">The command parameter.</param>
    private void UnassignSensor(object? commandParameter)
    {
        try
        {

            // Each branch below extracts the sensor connection from one parameter shape. The
            // placeholder shapes also supply the device-sensor association. The common code after
            // the branches then unassigns from whichever of the two was found.
            SensorConnectionModelViewBase? sensorConnectionModelViewBase = null;
            DeviceSensorAssociationModelView? deviceSensorAssociationModelView = null;
            SensorModelView? sensor = null;

            //set sensor connection from command parameter
            if (commandParameter is SensorConnectionModelViewBase)
            {
                sensorConnectionModelViewBase = (SensorConnectionModelViewBase)commandParameter;
                sensor = sensorConnectionModelViewBase.SensorModelViewCollection[0];
            }
            else if (commandParameter is KeyValuePair<SensorModelView, SensorConnectionModelViewBase>)
            {
                sensorConnectionModelViewBase = ((KeyValuePair<SensorModelView, SensorConnectionModelViewBase>)commandParameter).Value;
                sensor = sensorConnectionModelViewBase.SensorModelViewCollection[0];
            }
            else if (commandParameter is Utilities.BelridorKeyValuePair<object, SensorConnectionModelViewBase>)
            {
                sensorConnectionModelViewBase = ((Utilities.BelridorKeyValuePair<object, SensorConnectionModelViewBase>)commandParameter).Value;
                sensor = sensorConnectionModelViewBase.SensorModelViewCollection[0];
            }
            else if (commandParameter is KeyValuePair<object, SensorConnectionModelViewBase>)
            {
                sensorConnectionModelViewBase = ((KeyValuePair<object, SensorConnectionModelViewBase>)commandParameter).Value;
                sensor = sensorConnectionModelViewBase.SensorModelViewCollection[0];
            }
            else if (commandParameter is Utilities.BelridorKeyValuePair<object, WiredDevicePlaceholder>)
            {
                sensorConnectionModelViewBase = ((Utilities.BelridorKeyValuePair<object, WiredDevicePlaceholder>)commandParameter).Value.SensorConnectionModelViewBase;
                deviceSensorAssociationModelView = ((Utilities.BelridorKeyValuePair<object, WiredDevicePlaceholder>)commandParameter).Value.DeviceSensorAssociationModelView;
                // In this shape the sensor comes from the pair's key, cast to SensorModelView,
                // rather than from the connection's collection.
                sensor = (SensorModelView)((Utilities.BelridorKeyValuePair<object, WiredDevicePlaceholder>)commandParameter).Key;
            }
            else if (commandParameter is WiredDevicePlaceholder)
            {
                sensorConnectionModelViewBase = ((WiredDevicePlaceholder)commandParameter).SensorConnectionModelViewBase;
                deviceSensorAssociationModelView = ((WiredDevicePlaceholder)commandParameter).DeviceSensorAssociationModelView;
                sensor = sensorConnectionModelViewBase!.SensorModelViewCollection![0]!;
            }
            // A connection that still holds sensors takes priority, and the sensor is unassigned
            // through ApplicationViewModel. Otherwise the placeholder's association is broken
            // directly on its associated sensor, which replaces any sensor taken from the pair
            // key. ClearClipboardForObject is then given that association.
            if (sensorConnectionModelViewBase != null && sensorConnectionModelViewBase.SensorModelViewCollection.Count > 0)
            {
                ApplicationViewModel.UnAssignObject(sensor);
                FireSuccessfulUnassignmentEvent(sensor);
            }
            else if (deviceSensorAssociationModelView != null && deviceSensorAssociationModelView.AssociatedSensor != null)
            {
                sensor = deviceSensorAssociationModelView.AssociatedSensor;
                sensor.UnassignDeviceSensorAssociation(deviceSensorAssociationModelView);
                FireSuccessfulUnassignmentEvent(sensor);
                ApplicationViewModel.ClearClipboardForObject(deviceSensorAssociationModelView);
            }
            // Refreshed even when neither branch ran, for example for an unrecognised parameter
            // type.
            UpdateCanExecuteSensorCommands();
            // The filter event fires only for a control station whose selected accessor is not a
            // BallastInputAccessor. The cast requires SelectedDeviceModelView to be a
            // ControlStationModelView.
            if (SelectedDeviceModelView != null && (((ControlStationModelView)SelectedDeviceModelView!).SelectedAccessor is not BallastInputAccessor))
            {
                // Despite its name, the flag is true when the unassigned connection differs from
                // the selected connection by reference. That includes the case where no connection
                // was found and a connection is selected.
                bool isSelectedConnection = false;
                if (!ReferenceEquals(SelectedSensorConnectionModelView, sensorConnectionModelViewBase))
                  isSelectedConnection = true;
                FireFilterChangedEvent(isSelectedConnection, QuantumResiUIContext.DefineControls);
            }
        }
        catch (PreValidationException preValidationException)
        {
            // Only PreValidationException is handled here. Its message is shown, and the command
            // states are not refreshed on that path.
            MessageDialogService.ShowError(preValidationException.Message, false);
        }
    }

    /// <summary>
    /// This method can be used to determine if the unassign command
    /// can execute
    /// </summary>
    /// <param name="parameter">The command's parameter</param>
    /// <returns>Boolean indicating if the command can execute.</returns>
    private bool CanExecuteUassignSensor(object? parameter)
    {
        // The two checks are independent, so either one enables the command: the selected
        // connection belongs to a device and holds a sensor, or the placeholder field has an
        // associated sensor.
        bool canExecute = false;

        if ((SelectedSensorConnectionModelView != null) && selectedSensorConnectionModelView.DeviceModelView != null
              && (SelectedSensorConnectionModelView.SensorModelViewCollection.Count > 0))
        {
            canExecute = true;
        }
        if (wiredDevicePlaceholder != null && wiredDevicePlaceholder.HasAssociatedSensor)
        {
            canExecute = true;
        }

        return canExecute;
    }

    /// <summary>
    /// Determines whether [is execute assign sensor] [the specified sensor connection model view base].
    /// </summary>
    /// <param name="sensorConnectionModelViewBase">The sensor connection model view base.</param>
    /// <returns>
    /// 	<c>true</c> if [is execute assign sensor] [the specified sensor connection model view base]; otherwise, <c>false</c>.
    /// </returns>
    private bool CanExecuteAssignSensor(SensorConnectionModelViewBase sensorConnectionModelViewBase)
    {
        // Reads CanAssignMoreSensor from the first sensor already on the connection, so the
        // collection must not be empty when this is called.
        return sensorConnectionModelViewBase.SensorModelViewCollection[0].CanAssignMoreSensor;
    }

    private bool CanExecuteAssignWiredSensor(WiredDevicePlaceholder wiredDevicePlaceholder)
    {
        // Same rule as CanExecuteAssignSensor, applied to the connection behind the placeholder.
        // It likewise requires a sensor at index 0.
        return wiredDevicePlaceholder.SensorConnectionModelViewBase.SensorModelViewCollection[0].CanAssignMoreSensor;
    }

    /// <summary>
    /// Determines whether [is execute assign sensor] [the specified parameter].
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    /// <returns>
    /// 	<c>true</c> if [is execute assign sensor] [the specified parameter]; otherwise, <c>false</c>.
    /// </returns>

    private bool CanExecuteAssignIROfSensorSensorGroup(object? parameter)
    {
        // True only when the connection's first sensor belongs to a sensor group with at least one
        // infrared child not yet assigned to any connection. The first such child returns
        // immediately.
        if (parameter is SensorConnectionModelViewBase sensorConnectionModel && sensorConnectionModel.SensorModelViewCollection.Count > 0)
        {
            SensorModelView sensor = sensorConnectionModel.SensorModelViewCollection[0];
            if ((sensor!.ParentModelView is SensorGroupModelView))
            {
                var sensorGroup = sensor.ParentModelView as SensorGroupModelView;
                foreach (var tempSensor in sensorGroup!.ChildSensors)
                {
                    if ((tempSensor.SensorInfo.SensorTypes == InfoObjects.ModelInfo.SensorTypes.Infrared)
                        && (tempSensor.SensorConnectionAssignedTo == null))
                    {
                        return true;
                    }

                }
            }
        }
        return false;
    }

    private void AssignIRSensorOfSensorGroup(object? parameter)
    {
        // Walks the group of the connection's first sensor and assigns each unassigned infrared
        // child to the connection that GetCompatibleSensorConnection picks for the Infrared type
        // on the same device. Assignment happens only when the selected device view is a device
        // group with at least one device. Otherwise the loop finds children but assigns none.
        var sensorConnectionView = parameter as SensorConnectionModelViewBase;
        try
        {
            var sensorGroup = sensorConnectionView!.SensorModelViewCollection[0].ParentModelView as SensorGroupModelView;
            foreach (var tempSensor in sensorGroup!.ChildSensors)
            {
                if ((tempSensor.SensorInfo.SensorTypes == InfoObjects.ModelInfo.SensorTypes.Infrared)
                    && (tempSensor.SensorConnectionAssignedTo == null))
                {
                    DeviceGroupModelViewBase? deviceGroupModelViewBase = SelectedDeviceModelView as DeviceGroupModelViewBase;
                    if (deviceGroupModelViewBase != null && deviceGroupModelViewBase.DeviceModelViewCollection != null
                     && deviceGroupModelViewBase.DeviceModelViewCollection.Count > 0)
                    {
                        //get correate sensor connection model view
                        var sensorConnectionModel = sensorConnectionView.DeviceModelView.GetCompatibleSensorConnection(sensorConnectionView, InfoObjects.ModelInfo.SensorTypes.Infrared);
                        {
                            // The compatible connection is looked up again for every matching
                            // child, so each infrared child is placed by its own call.
                            AssignSensorToSensorConnection(sensorConnectionModel, tempSensor);
                        }
                    }
                }
            }
        }
        catch (PreValidationException preValidationException)
        {
            MessageDialogService.ShowError(preValidationException.Message, false);
        }
    }

    private bool CanExecuteUnAssignIRSensorOfSensorGroup(object? parameter)
    {
        // Mirrors the assign check but scans every child. The command is enabled when any infrared
        // child of the group is assigned to a connection.
        var canExecute = false;
        if (parameter is SensorConnectionModelViewBase sensorConnectionModel && sensorConnectionModel.SensorModelViewCollection.Count > 0)
        {
            SensorModelView sensor = sensorConnectionModel.SensorModelViewCollection[0];
            if (sensor.ParentModelView is SensorGroupModelView)
            {
                var sensorGroup = sensor.ParentModelView as SensorGroupModelView;
                foreach (var tempSensor in sensorGroup!.ChildSensors)
                {
                    if ((tempSensor.SensorInfo.SensorTypes == InfoObjects.ModelInfo.SensorTypes.Infrared)
                        && (tempSensor.SensorConnectionAssignedTo != null))
                    {
                        canExecute = true;
                    }
                }
            }
        }
        return canExecute;
    }

    private void UnAssignIRSensorOfSensorGroup(object? parameter)
    {
        var sensorConnectionModel = parameter as SensorConnectionModelViewBase;
        try
        {
            // Each infrared child of the group is removed from the connection recorded in its
            // SensorConnectionAssignedTo, whatever device that connection belongs to. An exception
            // from one child stops the loop, leaving later children assigned.
            if (sensorConnectionModel != null && sensorConnectionModel.SensorModelViewCollection.Count > 0)
            {
                var sensorGroup = sensorConnectionModel.SensorModelViewCollection[0].ParentModelView as SensorGroupModelView;
                foreach (var tempSensor in sensorGroup!.ChildSensors)
                {
                    if (tempSensor.SensorInfo.SensorTypes == InfoObjects.ModelInfo.SensorTypes.Infrared)
                    {
                        tempSensor.SensorConnectionAssignedTo!.UnassignSensor(tempSensor);
                    }
                }
            }
        }
        catch (PreValidationException preValidationException)
        {
            MessageDialogService.ShowError(preValidationException.Message, false);
        }
    }

    /// <summary>
    /// Cuts the sensor.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void CutSensor(object? parameter)
    {
        // A selected connection holding sensors takes priority over the placeholder. The
        // placeholder's association is cut only when no such connection is selected.
        if (selectedSensorConnectionModelView != null && selectedSensorConnectionModelView.SensorModelViewCollection.Count > 0)
        {
            //During paste operation, need to add the sensor to the selected sensor connection model view
            //which might be different from the one in which sensor was assigned initially
            //This sensor connection model view is not available on clipboard, consequently cut sensor from one
            //sensor connection model view and pasted on another sensor connection model view was not working.
            //Consequently clipboard must be set with first sensor in the group projectModelContainerViewed below.
            var tempSensorView = parameter as SensorBaseModelView;

            // Without a sensor parameter, the first sensor of the selected connection is cut.
            if (tempSensorView == null)
            {
                tempSensorView = selectedSensorConnectionModelView.SensorModelViewCollection[0];
            }

            //PLT-39931: Check if this is a secondary sensor being cut.  If so, we need to cut the target
            //rather than the
            if (tempSensorView.ParentModelView is SensorGroupModelView &&
                ((SensorGroupModelView)tempSensorView.ParentModelView).HasSecondarySensor)
            {
                // A group with a secondary sensor is cut as a whole. currentlyCutSensorConnection
                // is not updated in this branch, so it keeps whatever an earlier single-sensor cut
                // stored.
                SensorGroupModelView sensorGroupModelView = tempSensorView.ParentModelView as SensorGroupModelView;

                Singleton<Clipboard>.Instance.SetData(sensorGroupModelView!, UIContext);
            }
            else
            {
                // Keep track of the current connection.
                currentlyCutSensorConnection = selectedSensorConnectionModelView;

                Singleton<Clipboard>.Instance.SetData(tempSensorView, UIContext);
            }
        }
        else if (wiredDevicePlaceholder != null && wiredDevicePlaceholder.HasAssociatedSensor)
        {
            // The association itself, not a sensor, goes on the clipboard. PasteBallastSensor has
            // assignment branches only for SensorModelView and SensorGroupModelView payloads.
            var tempDeviceSensorAssociation = WiredDevicePlaceholder!.DeviceSensorAssociationModelView;

            Singleton<Clipboard>.Instance.SetData(tempDeviceSensorAssociation, UIContext);
        }

        // Only the two paste commands are re-queried after the clipboard content changes.
        RaiseCanExecuteChanged(PasteSensorCommand);
        RaiseCanExecuteChanged(PasteBallastSensorCommand);
    }

    /// <summary>
    /// Determines whether this instance [can execute cut sensor] the specified parameter.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    /// <returns>
    /// 	<c>true</c> if this instance [can execute cut sensor] the specified parameter; otherwise, <c>false</c>.
    /// </returns>
    private bool CanExecuteCutSensor(object? parameter)
    {
        // Cut is refused in one case only: the clipboard already holds, by reference, the sensor
        // shown on the selected connection. For a target grouped with a secondary sensor, the
        // comparison is against the group instead. Any other clipboard content, or an empty
        // clipboard, enables the command, and so does the placeholder fallback.
        var canExecute = false;
        if (SelectedSensorConnectionModelView != null && selectedSensorConnectionModelView.DeviceModelView != null
              && (SelectedSensorConnectionModelView.SensorModelViewCollection.Count > 0))
        {
            if (Singleton<Clipboard>.Instance.CurrentClipboardObject != null)
            {
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject is SensorBaseModelView clipboardSensorView)
                {
                    //PLT-39931: Check both the clipboard object as well as the target sensor view.  If the
                    //target is a secondary sensor, the clipboard sensor is compared with it's grouped main
                    //sensor.
                    SensorBaseModelView targetSensorView = SelectedSensorConnectionModelView.SensorModelViewCollection[0];

                    if (targetSensorView.ParentModelView is SensorGroupModelView &&
                        ((SensorGroupModelView)targetSensorView.ParentModelView).HasSecondarySensor)
                    {
                        // Substituting the group matches what CutSensor puts on the clipboard for
                        // such sensors, so the same grouped sensor cannot be cut twice in a row.
                        targetSensorView = ((SensorGroupModelView)targetSensorView.ParentModelView);
                    }

                    if (!ReferenceEquals(targetSensorView, clipboardSensorView))
                    {
                        canExecute = true;
                    }
                }
                else
                {
                    canExecute = true;
                }
            }
            else
            {
                canExecute = true;
            }
        }
        else if (wiredDevicePlaceholder != null && wiredDevicePlaceholder.HasAssociatedSensor)
        {
            canExecute = true;
        }
        return canExecute;
    }

    /// <summary>
    /// Pastes the Ballast sensor assigned.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void PasteBallastSensor(object? parameter)
    {
        // An empty clipboard does nothing. Otherwise PasteCommandInProgress stays true for the
        // whole paste and is reset in finally, even when validation throws.
        if (Singleton<Clipboard>.Instance.CurrentClipboardObject != null)
        {
            try
            {
                ProjectModelView.PasteCommandInProgress = true;
                IContextAware currentObjectOnClipboard = Singleton<Clipboard>.Instance.CurrentClipboardObject;
                bool isAssignSuccessful = false;
                //Close pop up if any
                ClosePopupView("AssignmentView");

                //If sensor/sensorgroup already assigned to any link then show error message - PLT-16626
                //Setting isAssignSuccessful to true so that clipboard get cleared
                bool isAlreadyAssignedFlag = false;
                if (CheckIfBallastSensorAlreadyAssignedToLink(currentObjectOnClipboard))
                {
                    // The already-assigned case still clears the clipboard below, but
                    // isAlreadyAssignedFlag stops the cut source from being unassigned.
                    isAlreadyAssignedFlag = true;
                    isAssignSuccessful = true;
                }
                else if (currentObjectOnClipboard is SensorModelView)
                {
                    // With a selected connection on a device, the sensor goes to the device's
                    // connection that is compatible with the sensor's type, which may differ from
                    // the selected one. Without one, the first device of the selected device group
                    // takes its next free ballast sensor connection. If there is none, a
                    // device-full error is shown.
                    if (SelectedSensorConnectionModelView != null && SelectedSensorConnectionModelView.DeviceModelView != null)
                    {
                        //get correct sensor connection model view
                        //based on devices like RA3 RRD2 wireless wall switch
                        SensorConnectionModelViewBase compatibleSensorConnection = SelectedSensorConnectionModelView.DeviceModelView.GetCompatibleSensorConnection(SelectedSensorConnectionModelView, ((SensorModelView)currentObjectOnClipboard).SensorInfo.SensorTypes);

                        // The compatible connection and the originally selected connection are
                        // both passed on, and the returned flag decides below whether the
                        // clipboard is cleared.
                        isAssignSuccessful = AssignSensorToSensorConnection(compatibleSensorConnection, SelectedSensorConnectionModelView, (SensorModelView)currentObjectOnClipboard);
                    }
                    else
                    {
                        DeviceGroupModelViewBase? deviceGroupModelViewBase = SelectedDeviceModelView as DeviceGroupModelViewBase;
                        if (deviceGroupModelViewBase != null && deviceGroupModelViewBase.DeviceModelViewCollection != null
                         && deviceGroupModelViewBase.DeviceModelViewCollection.Count > 0)
                        {
                            //get correct device model view next next available sensor connection
                            if (deviceGroupModelViewBase.DeviceModelViewCollection[0].AssignSensorToNextAvailableBallastSensorConnection((SensorModelView)currentObjectOnClipboard))
                            {
                                //Flag set as true so that clipboard will be cleared
                                isAssignSuccessful = true;
                            }
                            else
                            {
                                //Show error message as operation not performed
                                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.WarningMessageDeviceFullText), false);
                            }
                        }
                    }
                }
                else if (currentObjectOnClipboard is SensorGroupModelView)
                {
                    var secondarySensorGroup = currentObjectOnClipboard as SensorGroupModelView;
                    if (SelectedSensorConnectionModelView != null && SelectedSensorConnectionModelView.DeviceModelView != null)
                    {
                        // A group is assigned across ballast sensor connections starting from the
                        // selected one. With no selection, new ballast connections are used only
                        // when CanAssignCeilingOnBallast allows it. When it does not, nothing is
                        // assigned, no message appears, and the group stays on the clipboard.
                        isAssignSuccessful = AssignSensorGroupToBallastSensorConnections(selectedSensorConnectionModelView!, secondarySensorGroup!);
                    }
                    else
                    {
                        DeviceGroupModelViewBase? deviceGroupModelViewBase = SelectedDeviceModelView as DeviceGroupModelViewBase;
                        if (deviceGroupModelViewBase != null && deviceGroupModelViewBase.DeviceModelViewCollection != null
                         && deviceGroupModelViewBase.DeviceModelViewCollection.Count > 0 && CanAssignCeilingOnBallast())
                        {
                            if (AssignSensorGroupToNewBallastSensorConnections(secondarySensorGroup!))
                            {
                                //Flag set as true so that clipboard will be cleared 
                                isAssignSuccessful = true;
                            }
                            else
                            {
                                //Show error message as operation not performed
                                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.AssignDeviceNotFoundErrorInBallast), false);
                            }
                        }
                    }
                }
                // Only a successful or already-assigned paste clears the clipboard, so a failed
                // paste keeps the payload for another try. Example: cut sensor S from connection A
                // and paste it on B. S is assigned to B, then unassigned from A, then the
                // clipboard is cleared.
                if (isAssignSuccessful)
                {
                    //if SS cut was performed by user perform unassign also as link was moved from one link to another
                    if (currentlyCutSensorConnection is not null && currentObjectOnClipboard is SensorModelView && !isAlreadyAssignedFlag)
                    {
                        //perform unassignment only if senosr is cut from
                        //one link and paste on another
                        currentlyCutSensorConnection.UnassignSensor((SensorModelView)currentObjectOnClipboard);
                    }
                    //Clear clipboard only after performing appropriate actions above
                    Singleton<Clipboard>.Instance.ClearClipboard();
                }
            }
            catch (PreValidationException preValidationException)
            {
                // The clipboard is cleared only after a successful assignment, so a validation
                // failure leaves both the clipboard and currentlyCutSensorConnection unchanged.
                MessageDialogService.ShowError(preValidationException.Message, false);
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }
    }
    #endregion
}
