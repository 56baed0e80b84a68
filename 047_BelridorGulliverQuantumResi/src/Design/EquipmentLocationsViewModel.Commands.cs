/*
 * Handles the equipment view's commands for assigning loads and sensors to controller outputs and
 * links, and for cutting and pasting loads and monitored areas between devices. AddLoad routes a
 * pending sensor or load to the right assignment call. When a business rule rejects the
 * assignment, it turns the rule's error code into an emergency or normal-load prompt and retries.
 * Cut and paste go through the shared Clipboard singleton, tagged with this view's UIContext, so a
 * paste is offered only for data cut in the same context. Each CanX method decides whether its
 * command is enabled, and the Update methods re-run those checks after the selection changes.
 * Paste sets ProjectModelView.PasteCommandInProgress for its duration and clears the clipboard
 * when it finishes.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Unity;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel
    {
        #region "Private methods"
        /// <summary>
        /// Add load.
        /// This method will:-
        ///   1. Check if a load is to be assigned.
        ///   2. Check if the switch leg controller is available.
        ///   3. Call the respective AssignSwitchLeg method on the switch leg controller.
        ///   4. Handle exception if PreValidationRules fail during assigning.
        /// </summary>
        /// <param name="parameter"></param>
        private void AddLoad(object parameter, AssignmentType assignmentType)
        {
            // Null unless the command came from an enclosure assignment row. The catch block below
            // also uses it as a fallback controller.
            EnclosureAssignment enclosureSwitchLegController = parameter as EnclosureAssignment;
            try
            {
                // Sensor assignment applies only to an Eco DALI device with a sensor waiting.
                // Every other case falls through to load assignment, even if a sensor is pending.
                if (this.SelectedEnclosureModelView.IsEcoDaliDevice &&
                    this.SensorToBeAssigned != null)
                {
                    if (enclosureSwitchLegController != null)
                    {
                        SensorConnectionModelViewBase sensorConnectionModelView = null;
                        // TargetAssignmentType picks which of the row's three sensor connections
                        // receives the sensor. Any other target type leaves the connection null,
                        // so nothing is assigned.
                        if (this.TargetAssignmentType == AssignmentTypeEnum.OccupancySensor)
                        {
                            sensorConnectionModelView = enclosureSwitchLegController.OccupancySensorConnection;
                        }
                        else if (this.TargetAssignmentType == AssignmentTypeEnum.DaylightSensor)
                        {
                            sensorConnectionModelView = enclosureSwitchLegController.DaylightSensorConnection;
                        }
                        else if (this.TargetAssignmentType == AssignmentTypeEnum.InfraredRemote)
                        {
                            sensorConnectionModelView = enclosureSwitchLegController.InfraredSensorConnection;
                        }

                        if (sensorConnectionModelView != null)
                        {
                            this.AssignSensorToBallastSensorConnection(sensorConnectionModelView, this.SensorToBeAssigned);
                        }
                    }
                }
                else
                {
                    // Both fields are stored before anything else because the catch block reads
                    // selectedSwitchLegController. A ChannelSwitchLegControllerModelView is also a
                    // SwitchLegControllerModelView, so a channel row sets both fields, while a
                    // plain controller sets only the second.
                    this.selectedChannelSwitchLegControllerModelView = parameter as ChannelSwitchLegControllerModelView;
                    this.selectedSwitchLegController = parameter as SwitchLegControllerModelView;
                    // A load assignment needs both a pending load and a target. Without a load,
                    // the else-if only reports a zone that is no longer present.
                    if (this.LoadToBeAssigned != null && parameter != null)
                    {
                        if (enclosureSwitchLegController != null)
                        {
                            // The row's group type decides the route: a switch leg controller
                            // output takes the load directly, while a link row connects the load
                            // through the link. Other group types assign nothing but still refresh
                            // command state.
                            if (enclosureSwitchLegController.EnclosureAssignmentGroupType == EnclosureAssignmentGroupType.SwitchLegController)
                            {
                                this.AssignSwitchLegToSwitchLegController(enclosureSwitchLegController, this.LoadToBeAssigned);
                            }
                            else if (enclosureSwitchLegController.EnclosureAssignmentGroupType == EnclosureAssignmentGroupType.Link)
                            {
                                this.AssignSwitchLegToLink(enclosureSwitchLegController, this.LoadToBeAssigned);
                            }
                            // Refreshes the enabled state of the enclosure assignment commands,
                            // because the row's occupancy has just changed.
                            this.RaiseCanExecuteForEnclosureAssignment();
                        }
                        else
                        {
                            // For a channel row, an empty selected channel is swapped for the
                            // first free controller on the same device. For example, with channels
                            // A (in use), B (free) and C (free), selecting C yields B. An occupied
                            // selection keeps the selected channel as the target.
                            SwitchLegControllerModelView switchLegControllerModelView = this.selectedChannelSwitchLegControllerModelView;
                            if (switchLegControllerModelView != null)
                            {
                                if (this.selectedChannelSwitchLegControllerModelView.AssignedSwitchLeg == null)
                                {
                                    switchLegControllerModelView = this.GetNextAvailableSwitchlegControllerModelView(switchLegControllerModelView);
                                }

                                (switchLegControllerModelView as ChannelSwitchLegControllerModelView).CustomSortOrder = this.selectedChannelSwitchLegControllerModelView.AutoIndex;
                            }
                            else
                            {
                                // A row that is not a channel controller is used as selected, with
                                // no search for a free output.
                                switchLegControllerModelView = this.selectedSwitchLegController;
                            }

                            this.AssignSwitchLegToSwitchLegController(switchLegControllerModelView, this.LoadToBeAssigned);
                        }
                    }
                    else if (this.ZoneToBeAssigned != null)
                    {
                        this.MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ZoneNoLongerPresentAssignmentUI));
                    }
                }
            }
            catch (PreValidationException preValidationException)
            {
                // Prefers the controller from the command parameter and falls back to the
                // enclosure row's Assignment. It can still be null when neither is present, and
                // each branch below checks for that.
                SwitchLegControllerModelView switchLegController = this.selectedSwitchLegController ?? enclosureSwitchLegController?.Assignment;
                // Only single assignments get interactive recovery. FilteredMultipleAssignment
                // rethrows so the batch caller can handle it, and any other assignment type
                // swallows the error silently.
                if (assignmentType == AssignmentType.UnFilteredAssignment || assignmentType == AssignmentType.FilteredAssignment)
                {
                    // The rule says the emergency controller's switch leg limit was exceeded. How
                    // to recover depends on whether the device already drives any load.
                    if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SwitchLegAssignmentExceededSwitchLegForEmergencyController &&
                        switchLegController != null && this.LoadToBeAssigned != null)
                    {
                        // True only when no controller on the same device has an assigned switch
                        // leg, meaning the device is still free to be used either way.
                        bool hasNoExistingAssignments =
                            !switchLegController.DeviceModelView.SwitchLegControllerModelViewCollection
                                .Any(switchlegController => switchlegController.AssignedSwitchLeg != null);

                        // On an empty emergency controller the user chooses between an emergency
                        // and a normal connection. Choosing the normal option makes no further
                        // assignment.
                        if (hasNoExistingAssignments && switchLegController.DeviceModelView.IsEmergencyController)
                        {
                            DualStateDialogResult dtResult = this.MessageDialogService.ShowDualStateMessageBox(
                                ViewModelBase.languageManager.GetString(I18NStringKey.ConnectAsEmergencyOrNormalLoadMessage),
                                ViewModelBase.languageManager.GetString(I18NStringKey.ConnectAsEmergencyLoadCaption),
                                ViewModelBase.languageManager.GetString(I18NStringKey.EmergencyLoadDialogOption),
                                ViewModelBase.languageManager.GetString(I18NStringKey.NormalLoadDialogOption),
                                CustomDialogIcons.Question,
                                false,
                                null);

                            if (dtResult == DualStateDialogResult.Button1)
                            {
                                try
                                {
                                    // A rule failure on the retry is shown as an error instead of
                                    // propagating, so the dialog flow ends cleanly.
                                    ConnectAsEmergencyLoad(switchLegController);
                                }
                                catch (PreValidationException ex)
                                {
                                    this.MessageDialogService.ShowError(ex.Message);
                                }
                            }
                        }
                        else
                        {
                            /**
                                Currently, there are 2 ways to trigger the confirmation dialog box. One is via Drag&Drop or from Assignment View using it's UI commands.
                                In both these cases, the connection should always be as an Emergency connection (Irrespective of the EmergencyModeType flag in the
                                Load). Hence, below is a new behavior that must be honored under those 2 ways to create an Emergency connection
                            */

                            if (this.MessageDialogService.ShowOkCancel(ViewModelBase.languageManager.GetString(I18NStringKey.ConnectAsEmergencyLoadWarningMessage),
                                CustomDialogIcons.Question, null) == CustomDialogResults.OK)
                            {
                                // Unlike the two-option path, this retry is not wrapped. A second
                                // PreValidationException leaves AddLoad, with the finally block
                                // still running.
                                this.ConnectAsEmergencyLoad(switchLegController);
                            }
                        }
                    }
                    else if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SwitchLegIsNotEmergencyCapable &&
                             switchLegController != null && this.LoadToBeAssigned != null)
                    {
                        // The load cannot connect in its current mode, so the prompt offers the
                        // opposite one. For example, if EmergencyModeType is true, the user is
                        // asked to connect it as a normal load, and on Ok the zone's flag becomes
                        // false before the retry.
                        bool isLoadEmergencyModeType = this.LoadToBeAssigned.EmergencyModeType;
                        I18NStringKey confirmationMessageKey = isLoadEmergencyModeType
                            ? I18NStringKey.ConfirmConnectAsNormalLoadMessage
                            : I18NStringKey.ConfirmConnectAsEmergencyLoadMessage;
                        if (this.MessageDialogService.ShowOkCancel(ViewModelBase.languageManager.GetString(confirmationMessageKey), CustomDialogIcons.Question, null)
                            == CustomDialogResults.OK)
                        {
                            // The flag is set on the associated zone, not the load, before
                            // reassigning, so the retried prevalidation sees the new mode. A
                            // failure here propagates out of AddLoad.
                            this.LoadToBeAssigned.AssociatedZone.EmergencyModeType = !isLoadEmergencyModeType;
                            switchLegController.AssignSwitchLeg(this.LoadToBeAssigned);
                            // Runs only after AssignSwitchLeg returns without throwing, so the
                            // view refreshes only for a completed assignment.
                            this.RefreshSuccessfulAssignment(this.LoadToBeAssigned);
                        }
                    }
                    else if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.NxLLEDAreaIntensityLimitExceeded ||
                        preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.NxLLEDAreaRGBIntensityLimitExceeded)
                    {
                        // NxL LED area intensity limit errors are rethrown for the caller to
                        // handle, even for single assignments. The finally block still clears the
                        // pending load.
                        throw;
                    }
                    else
                    {
                        // Any other rule failure on a single assignment is shown as an error, and
                        // the load stays unassigned.
                        this.MessageDialogService.ShowError(preValidationException.Message);
                    }
                }
                else if (assignmentType == AssignmentType.FilteredAssignment || assignmentType == AssignmentType.FilteredMultipleAssignment)
                {
                    throw;
                }
            }
            finally
            {
                // Runs on success, failure and rethrow alike. The emergency check must come before
                // LoadToBeAssigned is cleared on the next line, or it could never be true.
                if (this.LoadToBeAssigned != null && this.LoadToBeAssigned.EmergencyModeType)
                {
                    UICommunicationEventArgs emergencyLoadAssigned = new UICommunicationEventArgs(QuantumResiUICommunicationType.EmergencyLoadAssignedOnDevice);
                    this.EventMessenger.PublishUICommunicationEvent(emergencyLoadAssigned);
                }

                this.LoadToBeAssigned = null;

                // This event is fired to clear the previous device selection after a
                // load is assigned because if a switchleg is pasted on the same switchlegctlr
                // then there is no clipboard change event to clear the data
                UICommunicationEventArgs uiArgs = new UICommunicationEventArgs(QuantumResiUICommunicationType.AssignMoveLoadSet);
                this.EventMessenger.PublishUICommunicationEvent(uiArgs);
            }
        }

        /// <summary>
        /// Connects load as Emergency load, create an emergency connection
        /// </summary>
        /// <param name="switchLegController">Switch leg controller</param>
        private void ConnectAsEmergencyLoad(SwitchLegControllerModelView switchLegController)
        {
            // Setting the zone's emergency flag first makes AssignSwitchLeg create an emergency
            // connection regardless of the load's earlier mode. This relies on LoadToBeAssigned
            // still being set, which AddLoad guarantees because it clears the load only in its
            // finally block.
            this.LoadToBeAssigned.AssociatedZone.EmergencyModeType = true;
            switchLegController.AssignSwitchLeg(this.LoadToBeAssigned);
            this.RefreshSuccessfulAssignment(this.LoadToBeAssigned);
        }

        /// <summary>
        /// Gets the next available 'SwitchLegControllerModelView'.
        /// </summary>
        /// <param name="swlcModelView">The 'SwitchLegControllerModelView' currently selected.</param>
        /// <returns>The next available 'SwitchLegControllerModelView' based on the currently selected switch leg controller.</returns>
        private SwitchLegControllerModelView GetNextAvailableSwitchlegControllerModelView(SwitchLegControllerModelView swlcModelView)
        {
            // Finds the device that owns the given controller and returns that device's first
            // unassigned controller in collection order. The result may come before the given
            // controller. It returns null when the controller is on no device of the selected
            // enclosure or every output is taken.
            foreach (DeviceModelViewBase item in (SelectedEnclosureModelView).DeviceModelViewCollection)
            {
                if (item.SwitchLegControllerModelViewCollection.Contains(swlcModelView))
                {
                    foreach (SwitchLegControllerModelView swlc in item.SwitchLegControllerModelViewCollection)
                    {
                        if (swlc.AssignedSwitchLeg == null)
                        {
                            return swlc;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Cut the Integration port area association.
        /// </summary>
        /// <param name="parameter">The integration port area association.</param>
        private void CutMonitoredArea(object parameter)
        {
            IntegrationPortAreaAssociationModelView integrationPortAreaAssociation = (parameter as IntegrationPortAreaAssociationModelView);

            if (integrationPortAreaAssociation != null)
            {
                // Cutting only records the association on the clipboard with this view's context.
                // The area stays assigned until PasteMonitoredArea moves it.
                Singleton<Clipboard>.Instance.SetData(integrationPortAreaAssociation, this.UIContext);
            }
        }

        /// <summary>
        /// Determines whether the Integration port area association can be cut or not.
        /// </summary>
        /// <param name="parameter">The integration port area association.</param>
        /// <returns>True when [Integration port area association is assigned to area] else false</returns>
        private bool CanCutMonitoredArea(object parameter)
        {
            IntegrationPortAreaAssociationModelView integrationPortAreaAssociation = parameter as IntegrationPortAreaAssociationModelView;

            // Only an association that actually monitors an area can be cut, since the paste
            // re-creates the link from AreaModelViewAssignedTo.
            if (integrationPortAreaAssociation != null && integrationPortAreaAssociation.AreaModelViewAssignedTo != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether this instance can paste monitored area the specified parameter.
        /// </summary>
        /// <param name="parameter">The integration port area association object.</param>
        /// <returns>True if it is possible to paste the monitored area else false.</returns>
        private bool CanPasteMonitoredArea(object parameter)
        {
            // Data cut in another UI context is never pasteable here.
            if (Singleton<Clipboard>.Instance.CurrentUIContext == this.UIContext)
            {
                EnclosureDeviceModelView enclosureDeviceModelView = null;
                IntegrationPortAreaAssociationModelView targetIntegrationPortAreaAssociation = parameter as IntegrationPortAreaAssociationModelView;
                IntegrationPortAreaAssociationModelView cutIntegrationPortAreaAssociation = Singleton<Clipboard>.Instance.CurrentClipboardObject as IntegrationPortAreaAssociationModelView;

                if (cutIntegrationPortAreaAssociation != null)
                {
                    // Finds the enclosure device the cut association came from, so a paste back
                    // onto the same device can be refused.
                    enclosureDeviceModelView = cutIntegrationPortAreaAssociation.GetAncestorObject(ObjectType.Enclosure) as EnclosureDeviceModelView;
                }

                // Paste requires, in order: a source device different from the selected one, a
                // target association, a cut association that still has an area, room on the
                // target's first integration port, and that area not already being monitored
                // there. For example, with MaximumAreaMonitoredByNWK = 4, a port with 3
                // associations accepts the paste, but one with 4 does not.
                if (enclosureDeviceModelView != null && enclosureDeviceModelView != this.SelectedEnclosureDeviceModelView &&
                    targetIntegrationPortAreaAssociation != null && cutIntegrationPortAreaAssociation != null && cutIntegrationPortAreaAssociation.AreaModelViewAssignedTo != null
                    && this.SelectedEnclosureDeviceModelView.IntegrationPortModelViewCollection[0].IntegrationPortAreaAssociationModelViewCollection.Count <
                    this.SelectedEnclosureDeviceModelView.MaximumAreaMonitoredByNWK &&
                    this.SelectedEnclosureDeviceModelView.IntegrationPortModelViewCollection[0].IntegrationPortAreaAssociationModelViewCollection
                    .Where(p => p.AreaModelViewAssignedTo == cutIntegrationPortAreaAssociation.AreaModelViewAssignedTo).Count() == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Paste monitored Area
        /// </summary>
        /// <param name="parameter">The selected monitored area</param>
        private void PasteMonitoredArea(object parameter)
        {
            try
            {
                //To avoid refrehing the tabs when device is pasted
                ProjectModelView.PasteCommandInProgress = true;
                // The association to move. CanPasteMonitoredArea has already required it to be
                // non-null with an assigned area.
                IntegrationPortAreaAssociationModelView objcopied = Singleton<Clipboard>.Instance.CurrentClipboardObject as IntegrationPortAreaAssociationModelView;
                // The move happens only on an NWK gateway. For any other device type the clipboard
                // is still cleared and the filter event still fires.
                if (parameter is IntegrationPortAreaAssociationModelView && SelectedEnclosureDeviceModelView != null
                    && SelectedEnclosureDeviceModelView.EnclosureDeviceType == EnclosureDeviceType.NWK_Gateway)
                {
                    // A cut works as a move: the area is first added to the target's first
                    // integration port, and only then is the source association deleted. This
                    // order keeps the area linked throughout.
                    this.SelectedEnclosureDeviceModelView.IntegrationPortModelViewCollection[0].AddNewIntegrationPortAreaAssociation(objcopied.AreaModelViewAssignedTo);
                    objcopied.Delete();
                    Singleton<Clipboard>.Instance.ClearClipboard();
                    // Both commands are refreshed after the clipboard is emptied, so Paste becomes
                    // disabled and Cut reflects the new association.
                    this.CutMonitoredAreaCommand.RaiseCanExecuteChanged();
                    this.PasteMonitoredAreaCommand.RaiseCanExecuteChanged();
                }

                // Refreshes the Define Equipment view even when nothing was pasted.
                this.FireFilterChangedEvent(true, QuantumResiUIContext.DefineEquipment);
                Singleton<Clipboard>.Instance.ClearClipboard();
            }
            finally
            {
                // Reset in finally so a failed paste cannot leave tab refreshing suppressed.
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        /// <summary>
        /// Determines whether [Cut load is assigned] else false
        /// </summary>
        /// <param name="parameter">The Switch leg controller/ load link assignment.</param>
        /// <returns>True when [the Switch leg controller is assigned to switch leg] else false</returns>
        private bool CanCutLoad(object parameter)
        {
            SwitchLegControllerModelView switchLegController = parameter as SwitchLegControllerModelView;
            ILoadLinkAssignment loadLinkAssignment = parameter as ILoadLinkAssignment;
            // A controller row can be cut only when it drives a switch leg, and a link row only
            // when it holds a load. Any other parameter leaves Cut disabled.
            if (switchLegController != null && switchLegController.AssignedSwitchLeg != null)
            {
                return true;
            }
            else if (loadLinkAssignment != null && loadLinkAssignment.LoadModelView != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copy the switch leg controller in the clipboard.
        /// </summary>
        /// <param name="parameter">The switch leg controller/ load link assignment.</param>
        private void CutLoad(object parameter)
        {
            SwitchLegControllerModelView switchLegController = parameter as SwitchLegControllerModelView;
            ILoadLinkAssignment loadLinkAssignment = parameter as ILoadLinkAssignment;
            if (switchLegController != null)
            {
                // Only the load goes on the clipboard, not the controller or link. Like
                // CutMonitoredArea, nothing is unassigned at cut time, and the paste reassigns the
                // load.
                Singleton<Clipboard>.Instance.SetData(switchLegController.AssignedSwitchLeg, this.UIContext);
            }
            else if (loadLinkAssignment != null)
            {
                Singleton<Clipboard>.Instance.SetData(loadLinkAssignment.LoadModelView, this.UIContext);
            }
        }

        /// <summary>
        /// Determines whether the copied load can be pasted or not.
        /// This method validates the split channel dmx load to switchleg controller of same device.
        /// </summary>
        /// <param name="parameter">The switch leg controller</param>
        /// <returns>True if pasting is allowed else false</returns>
        private bool CanPasteLoad(object parameter)
        {
            bool result = false;
            if (Singleton<Clipboard>.Instance.CurrentUIContext == this.UIContext)
            {
                // The target is checked as a channel controller first, because a channel
                // controller is also a SwitchLegControllerModelView and would otherwise reach the
                // generic branch.
                ChannelSwitchLegControllerModelView channelSwitchLegControllerModelView = parameter as ChannelSwitchLegControllerModelView;
                ILoadLinkAssignment loadLinkAssignment = parameter as ILoadLinkAssignment;
                SwitchLegModelView switchLegModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as SwitchLegModelView;
                if (channelSwitchLegControllerModelView != null)
                {
                    // Channel controllers accept only DMX loads, and only when the load's current
                    // controller belongs to another device. A non-DMX load, or a DMX load from the
                    // same device, leaves Paste disabled.
                    if (switchLegModelView != null && switchLegModelView.LoadType.IsDMXLoad())
                    {
                        if (!((DeviceModelViewBase)(channelSwitchLegControllerModelView.ParentModelView
                             as EnclosureDeviceModelView)).SwitchLegControllerModelViewCollection.Contains(switchLegModelView.SwitchLegControllerAssignedTo))
                        {
                            result = true;
                        }
                    }
                }
                else if (loadLinkAssignment != null)
                {
                    EmitterModelView emitterModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as EmitterModelView;
                    // A link row accepts either a switch leg or an emitter from the clipboard,
                    // with no further checks.
                    result = (switchLegModelView != null || emitterModelView != null);
                }
                else
                {
                    SwitchLegControllerModelView switchLegController = parameter as SwitchLegControllerModelView;

                    // A plain controller accepts any clipboard switch leg except the one it
                    // already drives, so pasting a load back onto its own output is disabled.
                    if (switchLegController != null && switchLegModelView != null && switchLegController != switchLegModelView.SwitchLegControllerAssignedTo)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Paste load/pastes the load in the clipboard on to the switch leg controller.
        /// </summary>
        /// <param name="parameter">The switch leg controller</param>
        private void PasteLoad(object parameter)
        {
            try
            {
                ProjectModelView.PasteCommandInProgress = true;
                // The assignment popup is closed before the paste changes the assignments it
                // shows.
                this.ClosePopupView("AssignmentView");
                SwitchLegModelView switchLegModel = Singleton<Clipboard>.Instance.CurrentClipboardObject as SwitchLegModelView;
                SwitchLegControllerModelView switcLegControllerToBeReplaced = parameter as SwitchLegControllerModelView;
                if (switcLegControllerToBeReplaced != null)
                {
                    if (switcLegControllerToBeReplaced.AssignedSwitchLeg != null)
                    {
                        // Replacing an occupied output needs confirmation. Answering No returns at
                        // once, but the finally block still clears the clipboard, so the cut data
                        // is dropped.
                        if (this.MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SwitchLegController_ReassignImpedanceAlert),
                            CustomDialogIcons.Question, null, true) == CustomDialogResults.No)
                        {
                            return;
                        }
                    }

                    ChannelSwitchLegControllerModelView switchlegController = parameter as ChannelSwitchLegControllerModelView;
                    if (switchlegController != null)
                    {
                        // The selected accessor is either a composite of DMX channel accessors or
                        // a single one. In the composite case, First expects some accessor to
                        // contain the target channel.
                        DMXCompositeChannelSwitchLegAccessor compositeAccessor =
                            this.SelectedEnclosureModelView.SelectedAccessor as DMXCompositeChannelSwitchLegAccessor;

                        DMXChannelSwitchLegAccessor accessor =
                            compositeAccessor != null ?
                            compositeAccessor.DMXChannelSwitchLegAccessors.Where(
                                accessor => accessor.ChannelSwitchLegController.Contains(switchlegController)).First() :
                            this.SelectedEnclosureModelView.SelectedAccessor as DMXChannelSwitchLegAccessor;

                        // The accessor only gates the assignment: a channel paste happens when a
                        // DMX accessor is selected and the clipboard holds a switch leg.
                        if (switchLegModel != null && accessor != null)
                        {
                            switchlegController.AssignSwitchLeg(switchLegModel);
                        }
                    }
                    else
                    {
                        // A non-channel controller is assigned straight from the clipboard, which
                        // replaces any load it drove after the confirmation above.
                        switcLegControllerToBeReplaced.AssignSwitchLeg(switchLegModel);
                    }
                }
                else
                {
                    ILoadLinkAssignment loadLinkAssigment = parameter as ILoadLinkAssignment;
                    if (loadLinkAssigment != null)
                    {
                        // A target that is neither controller nor link row does nothing, apart
                        // from the filter refresh that follows.
                        this.PasteLoadLinkAssignment(loadLinkAssigment);
                    }
                }

                this.FireFilterChangedEvent(true, QuantumResiUIContext.DefineEquipment);
            }
            catch (PreValidationException pvEx)
            {
                // A business rule rejection is shown to the user. Any other exception propagates,
                // with the finally block still running.
                this.MessageDialogService.ShowError(pvEx.Message);
            }
            finally
            {
                // The clipboard is always emptied, so each cut can be pasted at most once, whether
                // the paste succeeds, fails or is declined.
                Singleton<Clipboard>.Instance.ClearClipboard();
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        /// <summary>
        /// Pastes load link assignment to the supplied load link assignment
        /// </summary>
        /// <param name="loadLinkAssignment">The load link assignment.</param>
        private void PasteLoadLinkAssignment(ILoadLinkAssignment loadLinkAssignment)
        {
            // The clipboard holds at most one object, so at most one of these casts succeeds. A
            // switch leg is checked before an emitter, and any other content assigns nothing.
            SwitchLegModelView switchLegModel = Singleton<Clipboard>.Instance.CurrentClipboardObject as SwitchLegModelView;
            EmitterModelView emitterModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as EmitterModelView;

            if (switchLegModel != null)
            {
                switchLegModel.AssignToLink(loadLinkAssignment.LinkModelView, null);
            }
            else if (emitterModelView != null)
            {
                emitterModelView.AssignToLink(loadLinkAssignment.LinkModelView);
            }
        }
        #endregion
        #region new command
        /// <summary>
        /// Update the selected monitored area to support Paste Command of NWK
        /// </summary>
        /// <param name="parameter">the selected monitored area</param>
        private void UpdateSelectedMonitoredAreaForNWK(object parameter)
        {
            // Selects the NWK's first integration port row, the same port that
            // CanPasteMonitoredArea and PasteMonitoredArea use. The Count check keeps the [0]
            // index in range.
            if (parameter is IntegrationPortAreaAssociationModelView && SelectedEnclosureDeviceModelView != null && this.SelectedEnclosureDeviceModelView.IntegrationPortModelViewCollection.Count > 0)
            {
                SetSelectedRow(this.SelectedEnclosureDeviceModelView.IntegrationPortModelViewCollection[0]);
                // Command enablement depends on the selected row, so it is re-evaluated right
                // after the selection changes.
                this.CutMonitoredAreaCommand.RaiseCanExecuteChanged();
                this.PasteMonitoredAreaCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Re-evaluates every command whose enabled state depends on the selected controller,
        /// including Where Programmed, after the selection changes. The parameter is not used.
        /// </summary>
        private void UpdateSwitchLegController(object parameter)
        {
            this.RemoveLoadCommand.RaiseCanExecuteChanged();
            this.CutLoadCommand.RaiseCanExecuteChanged();
            this.PasteLoadCommand.RaiseCanExecuteChanged();
            this.RaiseCanExecuteChanged(OpenWhereProgrammedWindowCommand);
        }

        #endregion
    }
}
