/*
 * Adds equipment enclosures to the selected area and implements cut and paste for equipment
 * locations and enclosure assignments. New HVAC controllers are wired to the first HVAC zone with
 * no assigned switch leg, or given a phantom zone when none is free. Third-party controllers also
 * warn when the embedded command-description XML is in use. Cut and paste share
 * Clipboard.Instance, which holds the object together with the UIContext it was cut from. Paste
 * handlers set ProjectModelView.PasteCommandInProgress for their duration, and clear the clipboard
 * only after a successful move or assignment.
 */
#region Using Declarations
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.BelteVan;
using Belridor.Gulliver.RealisticControls;
using Belridor.Gulliver.ModelViews;
using System.Collections;

using Belridor.Gulliver.InfoObjects;


#endregion

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        #region Virtual Functions
        /// <summary>
        /// Adds a device group for modelInfo at index in SelectedArea, then sets up HVAC zones and
        /// switch legs according to the enclosure type, then marks the enclosure as new, expanded
        /// and selected. A PreValidationException is rethrown when auto-assignment is supported and
        /// otherwise shown as an error; other exceptions propagate.
        /// </summary>
        protected virtual void AddNewEquipment(ModelInfo modelInfo, int index)
        {
            // Declared outside the try so the finally block can inspect it; it stays null if
            // AddNewDeviceGroup throws, and the finally block then does nothing.
            EnclosureModelView enclosureModelView = null;

            try
            {             
                // For these product types, an HVAC controller is refused as soon as any zone in
                // the area has an assigned switch leg; the error is shown and the method returns
                // before anything is added.
                if ( GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneQS() ||        
                    GulliverConfiguration.Instance.ProductType == ProductType.Archipelago )
                {
                    if (SelectedArea.HVACZonesCollection.Any(zn => zn.IsAnySwitchLegAssignedForZone))
                    {
                        var enclosureDeviceInfo = modelInfo.EnclosureDeviceInfo;
                        // Either a fake BACnet HVAC enclosure device or an HVACController
                        // enclosure type counts as such a controller; the null checks allow model
                        // infos that carry only one of the two.
                        if ((enclosureDeviceInfo != null && enclosureDeviceInfo.EnclosureDeviceType.IsFakeBacnetHvacController()) || (modelInfo.EnclosureInfo != null && modelInfo.EnclosureInfo.EnclosureType == EnclosureType.HVACController))
                        {
                            MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.QuantumResi_VANTAGE_Error_CannotPutVantageController));
                            return;
                        }
                    }
                }

                // The cast assumes AddNewDeviceGroup returns an EnclosureModelView for this
                // modelInfo; an InvalidCastException is not caught here.
                enclosureModelView = (EnclosureModelView)SelectedArea.AddNewDeviceGroup(modelInfo, index);
                if (enclosureModelView.EnclosureType == EnclosureType.ResidentialHVAC)
                    enclosureModelView.DeviceModelViewCollection[0].AddHVACZoneAndCorrespondingSwitchLeg(LoadType.Residential_HVAC);
                else
                {
                    // These values are read from the added enclosure, not from modelInfo as in the
                    // check above.
                    var enclosureDeviceInfo = enclosureModelView.EnclosureDeviceInfo;
                    var enclosureInfo = enclosureModelView.ModelInfo.EnclosureInfo;

                    if (enclosureDeviceInfo!=null && enclosureDeviceInfo.EnclosureDeviceType.IsFakeBacnetHvacController())
                    {                                            
                        var device = enclosureModelView.DeviceModelViewCollection[0];
                        // Takes the first switch leg of the first zone with no assigned switch
                        // leg; the null-conditional yields null when every zone is assigned or
                        // there are no zones. Example: zones A (assigned) and B (free) give B's
                        // first switch leg; with only A, a phantom zone is created instead.
                        var availableZone = SelectedArea.HVACZonesCollection
                                                        .FirstOrDefault( zn => !zn.IsAnySwitchLegAssignedForZone)?.FirstSwitchLegModelView;
                        if (availableZone != null)
                        {
                            // The controller is added before the assignment, which then reads the
                            // controller at index 0.
                            device.AddNewSwitchControllerToDevice();
                            device.SwitchLegControllerModelViewCollection[0].AssignSwitchLeg(availableZone);
                        }
                        else
                            device.AddPhantomHVACZoneAndCorrespondingSwitchLeg();
                    }                    
                    else if (enclosureModelView.EnclosureType == EnclosureType.HVACController)
                    {
                        // Assumes the first device of an HVACController enclosure is a
                        // ThirdPartyDeviceModelView; the lines below dereference it without a null
                        // check.
                        var thirdPartyDevice = enclosureModelView.DeviceModelViewCollection[0] as ThirdPartyDeviceModelView;
                        thirdPartyDevice.Version = new Version("1.0.0.0");

                        // For these product types a free zone is reused as in the BACnet case.
                        // After the XML check, the phantom-zone setup below is skipped; the mode,
                        // expand, select, transformer-plug and column steps still run.
                        bool zoneAssigned = false;
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneQS() ||
                            GulliverConfiguration.Instance.ProductType == ProductType.Archipelago)
                        {
                            var availableZone = SelectedArea.HVACZonesCollection
                                                            .FirstOrDefault(zn => !zn.IsAnySwitchLegAssignedForZone)?.FirstSwitchLegModelView;
                            if (availableZone != null)
                            {
                                thirdPartyDevice.AddNewSwitchControllerToDevice();
                                thirdPartyDevice.SwitchLegControllerModelViewCollection[0].AssignSwitchLeg(availableZone);
                                AlertUserInCaseThirdPartyXMLIsCorrupt();
                                zoneAssigned = true;
                            }
                        }

                        if (!zoneAssigned)
                        {
                            // With no free zone, fan coil unit controllers and residential HVAC
                            // enclosures get the phantom zone on their first existing switch-leg
                            // controller, which must already exist. Other controllers use the
                            // device-level method.
                            if (thirdPartyDevice.ModelInfo.IsFanCoilUnitController() || enclosureModelView.IsResidentialHVAC)
                                thirdPartyDevice.AddPhantomHVACZoneAndCorrespondingSwitchLegToSwitchLegController(
                                    thirdPartyDevice.SwitchLegControllerModelViewCollection[0]);
                            else                                                        
                                thirdPartyDevice.AddPhantomHVACZoneAndCorrespondingSwitchLeg();

                            // The XML warning comes after the device is fully set up, so the enclosure
                            // stays in the area whatever the file state.
                            AlertUserInCaseThirdPartyXMLIsCorrupt();
                        }
                    }
                }
                enclosureModelView.Mode = ModelViewModes.New;
                // IsExpanded and IsSelected are indexed per UIContext, so this only affects the
                // state in this view's context.
                enclosureModelView.IsExpanded[UIContext] = true;
                enclosureModelView.IsSelected[UIContext] = true;                
                SelectedEnclosureModelView = enclosureModelView;
                // The as-cast leaves SelectedEnclosureDeviceModelView null when the first device
                // is not an EnclosureDeviceModelView.
                if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0)
                    SelectedEnclosureDeviceModelView = SelectedEnclosureModelView.DeviceModelViewCollection[0] as EnclosureDeviceModelView;
                if (enclosureModelView.EnclosureType == EnclosureType.Energi_Pro)
                {
                    // A transformer plug is included only when filtered plugs exist, the project
                    // is not a demo, and the most common voltage is valid. The plug chosen is the
                    // first filtered entry whose TransformerType equals the project's
                    // TransformerPlug, and nothing is included when no entry matches.
                    if (ProjectModelView.GetInstance.FilteredTransformerPlugs.Count > 0
                        && !ProjectModelView.GetInstance.IsDemoProject
                        && ProjectModelView.GetInstance.SelectedLocationMostCommonVoltage != VoltageTypes.Invalid)
                    {
                        var transformerPlugModelDetail = ProjectModelView.GetInstance.FilteredTransformerPlugs.FirstOrDefault(p => p.TransformerType == ProjectModelView.GetInstance.TransformerPlug);

                        if (transformerPlugModelDetail != null && transformerPlugModelDetail.TransformerPlugModel != null)
                        {
                            SelectedEnclosureDeviceModelView.IncludeTransformerPlug(transformerPlugModelDetail.TransformerPlugModel);
                        }
                    }
                }
                // Logs an app-monitoring event whenever the added model is the commercial
                // processor.
                if(modelInfo.IsJanusProcessorCommercial)
                {
                    DaldeVoUtilities.LogAppCenterEvent("Athena Janus Processor Added");
                }

                UpdateVisibleColumnsDictionary(enclosureModelView);
            }
            catch (PreValidationException pe)
            {
                // With auto-assignment the exception goes back to the caller; otherwise only its
                // message is shown, and any partly added enclosure remains in the area.
                if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                    throw;
                else
                    MessageDialogService.ShowError(pe.Message);
            }
            finally
            {
                if (enclosureModelView != null)
                {
                    // Runs on success and on failure, as long as the enclosure was created.
                    // Notification events are rehooked only when some processor has a
                    // PegasusLinkNodeModelView among its sorted link nodes.
                    if (enclosureModelView.ProcessorModelViewCollection.Any(pmv => pmv.SortedLinkNodeModelViewCollection.Exists(lnmv => lnmv is PegasusLinkNodeModelView)))
                        NotificationDetector.ReHookDomainObjectChangedEvents();
                }
            }
        }

        private void AlertUserInCaseThirdPartyXMLIsCorrupt()
        {
            // Only these three file states produce a dialog; any other state does nothing, so the
            // embedded file is then not marked as in use.
            switch (ThirdPartyHvacIntegrationCommandSetGenerator.XMLFileState)
            {
                case ThirdPartyHVACXMLFileState.Corrupted:
                case ThirdPartyHVACXMLFileState.Missing:
                case ThirdPartyHVACXMLFileState.IllFormed:
                    ShowDialogToUserWhenXMLFileIsInCorrect(ThirdPartyHvacIntegrationCommandSetGenerator.XMLFileState);
                    break;
            }
        }

        private void ShowDialogToUserWhenXMLFileIsInCorrect(ThirdPartyHVACXMLFileState xmlFileState)
        {
            // The path is the configured description folder, the generator's fallback subfolder
            // name and the configured filename. It is passed as a message argument for the
            // not-found and unknown-format cases only.
            var embeddedFolderPath = Path.Combine(GulliverCoreConfiguration.Instance.ThirdPartyHvacIntegrationCommandDescriptionFolderPath, ThirdPartyHvacIntegrationCommandSetGenerator.xmlFolderNameInCaseUserXMLIsCorrupted, GulliverConfiguration.Instance.ThirdPartyHvacIntegrationCommandDescriptionFilename);
            switch (xmlFileState)
            {
                case ThirdPartyHVACXMLFileState.Corrupted:
                    {
                        // The corrupt-file message takes no path argument and is fetched through
                        // the I18N manager instead of the manager's GetString overload.
                        MessageDialogService.ShowInformation(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.TELNET_ERROR_EMBEDDED_XML_INUSE_BECAUSE_USER_FILE_IS_CORRUPT));
                        break;
                    }
                case ThirdPartyHVACXMLFileState.Missing:
                    {
                        MessageDialogService.ShowInformation(VisualIdManager.GetManager().GetString(I18NStringKey.TELNET_ERROR_EMBEDDED_XML_INUSE_BECAUSE_USER_FILE_NOT_FOUND, embeddedFolderPath));
                        break;
                    }
                case ThirdPartyHVACXMLFileState.IllFormed:
                    {
                        MessageDialogService.ShowInformation(VisualIdManager.GetManager().GetString(I18NStringKey.TELNET_ERROR_EMBEDDED_XML_INUSE_BECAUSE_USER_FILE_UNKNOWN_FORMAT, embeddedFolderPath));
                        break;
                    }
            }
            // Reached after whichever message was shown, including when the state matched no case.
            ThirdPartyHvacIntegrationCommandSetGenerator.MarkXMLFileAsEmbeddedBeingUsed();
        }

        /// <summary>
        /// Determines whether CutEquipmentLocationCommand can execute.
        /// </summary>
        /// <param name="arg"></param>
        private bool CanCutEquipmentLocation(EnclosureModelView arg)
        {
            // The argument is ignored; cutting depends only on having a current selection that is
            // not deleted.
            return SelectedEnclosureModelView != null && !SelectedEnclosureModelView.IsDeleted;
        }


        /// <summary>
        /// This method is invoked when CutEquipmentLocationCommand executes.
        /// </summary>
        private void CutEquipmentLocation(EnclosureModelView parameter)
        {
            // An explicit parameter takes precedence over the current selection. When both are
            // null nothing is placed on the clipboard and no edit options are published.
            if (parameter != null)
            {
                Clipboard.Instance.SetData(parameter, UIContext);
                CallGetEditOptionsCommand();
            }
            else if (SelectedEnclosureModelView != null)
            {
                Clipboard.Instance.SetData(SelectedEnclosureModelView, UIContext);
                CallGetEditOptionsCommand();
            }
        }
        /// <summary>
        /// Records the Cut option, refreshes the paste command's can-execute state, and publishes
        /// the current edit options tagged with this UIContext.
        /// </summary>
        private void CallGetEditOptionsCommand()
        {
            ClipboardContext.Instance.Options.Add(PasteTypes.Cut, true);
            PasteEquipmentLocationCommand.RaiseCanExecuteChanged();
            UIEventArgs eventArg = new UIEventArgs(this.UIContext, GetEditOptions());
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArg);
        }
        /// <summary>
        /// The null checks let this handler run before the commands have been assigned.
        /// </summary>
        private void OnClipboardClear(object parameter)
        {
            if (PasteEquipmentLocationCommand != null)
                PasteEquipmentLocationCommand.RaiseCanExecuteChanged();
            if (PasteEnclosureAssignmentCommand != null)
                PasteEnclosureAssignmentCommand.RaiseCanExecuteChanged();
        }

        private void OnViewToggle(UICommunicationEventArgs parameter)
        {

            bool isExpandedVarFromViewToggle = false;
            // Data is parsed as a bool and stored inverted, so "True" from the toggle leaves
            // isExpanded false. An unparseable value or a null parameter leaves the field
            // unchanged, but the change notification is still raised.
            if (parameter != null && bool.TryParse(parameter.Data.ToString(), out isExpandedVarFromViewToggle))
            {
                this.isExpanded = !isExpandedVarFromViewToggle;
            }
            RaisePropertyChangedEvent(nameof(IsExpanded));
        }

        private bool CanExecuteCutEnclosureAssignment(object parameter)
        {
            bool result = false;
            
            // Because && binds tighter than ||, this is true when exactly one selected assignment
            // has an assigned switch leg, or when selectedEnclosureAssignment has one. Example:
            // two selected assignments plus an assigned selectedEnclosureAssignment still gives
            // true.
            if (selectedAssignments.Count == 1 && selectedAssignments[0].Assignment != null && selectedAssignments[0].Assignment.AssignedSwitchLeg != null ||
                (selectedEnclosureAssignment != null && selectedEnclosureAssignment.Assignment != null && selectedEnclosureAssignment.Assignment.AssignedSwitchLeg != null))
                result = true;

            return result;
        }

        private void CutEnclosureAssignment(object parameter)
        {
            // The parameter is stored as given, with no type check. Unlike location cut, no Cut
            // option is added and no edit options are published.
            Clipboard.Instance.SetData(parameter, UIContext);
            PasteEnclosureAssignmentCommand.RaiseCanExecuteChanged();
        }
        private bool CanPasteEquipmentLocation(object arg)
        {
            var enclosureModelView = Clipboard.Instance.CurrentClipboardObject as EnclosureModelView;
            // Pasting is allowed only in the same UIContext the object was cut from, only into a
            // leaf area, and only when the clipboard holds an EnclosureModelView that is not
            // deleted.
            if (Clipboard.Instance.CurrentUIContext == this.UIContext
                && enclosureModelView != null
                && SelectedArea.IsLeaf
                && !enclosureModelView.IsDeleted)
            {
                return true;
            }
            return false;
        }
        private void PasteEquipmentLocation(EnclosureModelView enclosureModelView)
        {
            try
            {
                // GetUserResponse is asked only when the area is excluded and the device is
                // controllable. Returning here still runs the finally block, which resets the flag
                // and publishes the completion event.
                if (SelectedArea.IsAreaExcludedFromVue() && ExcludedAreaFromVueHelper.IsDeviceControllable(SelectedModelInfo) && !ExcludedAreaFromVueHelper.GetUserResponse())
                {
                    return;
                }

                ProjectModelView.PasteCommandInProgress = true;
                // The method acts on the clipboard object's type, and moves the clipboard
                // enclosure to the place of the enclosure passed in, or of the current selection
                // when none was passed.
                IContextAware context = Clipboard.Instance.CurrentClipboardObject;
                bool clearClipboard = false;
                ClosePopupView("AssignmentView");
                //if the clipboard contains an EnclosureModelView
                if (context is EnclosureModelView)
                {
                    if (enclosureModelView == null)
                        enclosureModelView = SelectedEnclosureModelView;
                    MoveEquipmentLocation(enclosureModelView);
                    clearClipboard = true;
                }

                // The clipboard is cleared only after MoveEquipmentLocation returns. If it throws,
                // the object stays on the clipboard, which the catch block below reads again.
                if (clearClipboard)
                {
                    Clipboard.Instance.ClearClipboard();
                }
            }
            catch (PreValidationException exception)
            {
                if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.HVACAssociationFailed)
                {
                    // Collects the rentable spaces tied to the door of the clipboard enclosure's
                    // third-party device that are not associated with the target area. Example:
                    // door spaces {R1, R2} and area spaces {R2} leave R1, listed on a new line
                    // after the exception message.
                    IEnumerable<RentableSpace> rentableSpacesThatNeedToBeDisabled = ((Clipboard.Instance.CurrentClipboardObject as EnclosureModelView).ThirdPartyDevice.GetAssignedDoor().GetRentableSpacesToDisableGPD()).Except(SelectedArea.Area.GetAssociatedRentableSpaces());

                    string extraWord = "\n" + string.Join(", ", rentableSpacesThatNeedToBeDisabled.Select(rs => rs.Name));

                    // On Continue, presence detection is disabled for those spaces and the whole
                    // paste is retried. The nested call runs its own finally block, so on this
                    // path the completion event is published once per call.
                    if (MessageDialogService.ShowContinueCancel(exception.Message + extraWord, null, CustomDialogProminentButton.Cancel, CustomDialogIcons.Information) == CustomDialogResults.Continue)
                    {
                        RentableSpace.DisablePresenceDetectionForAssociatedRentableSpaces(rentableSpacesThatNeedToBeDisabled);
                        PasteEquipmentLocation(enclosureModelView);
                    }
                }
                else
                {
                    MessageDialogService.ShowError(exception.Message);
                }
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
                var eventArg = new UICommunicationEventArgs(QuantumResiUICommunicationType.PasteEnclosureDeviceCompleted);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArg);
            }
        }

        private bool CanExecutePasteEnclosureAssignment(object parameter)
        {
            // Pasting needs an EnclosureAssignment with an assigned switch leg on the clipboard,
            // at most one selected assignment, and a selected target assignment.
            if (Clipboard.Instance.CurrentClipboardObject == null || !(Clipboard.Instance.CurrentClipboardObject is EnclosureAssignment)
                || ((EnclosureAssignment)Clipboard.Instance.CurrentClipboardObject).Assignment == null
                || ((EnclosureAssignment)Clipboard.Instance.CurrentClipboardObject).Assignment.AssignedSwitchLeg == null
                || selectedAssignments.Count > 1
                || SelectedEnclosureAssignment == null )
                return false;
            return true;
        }

        /// <summary>
        /// Assigns the clipboard assignment's switch leg to the selected switch or link group,
        /// carrying any occupancy sensor and TVM load information along.
        /// ProjectModelView.PasteCommandInProgress is true throughout.
        /// </summary>
        private void PasteEnclosureAssignment(object parameter)
        {
            try
            {
                ProjectModelView.PasteCommandInProgress = true;
                ClosePopupView("AssignmentView");
                EnclosureAssignment clipboardAssignment = Clipboard.Instance.CurrentClipboardObject as EnclosureAssignment;
                SwitchLegModelView switchLegModelView = clipboardAssignment.Assignment.AssignedSwitchLeg;

                // When ContinueWithAssigningTVMCompatibleLoad returns false the method returns
                // early; the finally block resets the flag and the clipboard keeps its object.
                if (!ContinueWithAssigningTVMCompatibleLoad(switchLegModelView.LoadType))
                    return;

                SensorConnectionModelViewBase SensorConnectionModelView = clipboardAssignment.OccupancySensorConnection;
                  // SensorToBeAssigned is a shared field; it is set to the first sensor of the
                  // clipboard's occupancy sensor connection, or null, before the assign calls, and
                  // reset to null after them.
                  SensorToBeAssigned = null;

                if (SensorConnectionModelView != null && SensorConnectionModelView.SensorModelViewCollection.Count > 0)
                {
                    SensorToBeAssigned = SensorConnectionModelView.SensorModelViewCollection[0];
                }

                var powerBoosterModelInfo = clipboardAssignment.Assignment.PowerBoosterModelInfo;
                // True only when the clipboard assignment has a power booster model info whose
                // interface type is TVM.
                bool isPasteAssignmentLoadTVM = powerBoosterModelInfo != null && powerBoosterModelInfo.LoadInterfaceInfo.InterfaceType.IsTVMInterface();
                // Only Switch and Link group types assign anything; for other group types the
                // clipboard is kept, but the filter events below still fire.
                if (selectedEnclosureAssignment.EnclosureAssignmentGroupType == EnclosureAssignmentGroupType.Switch)
                {
                    AssignSwitchLegToSwitchLegController(selectedEnclosureAssignment, switchLegModelView, isPasteAssignmentLoadTVM);

                    // handle switchleg solution to maintain interface consistency
                    if (selectedEnclosureAssignment.Assignment != null &&
                         clipboardAssignment.Assignment != null &&
                         clipboardAssignment.Assignment.ParentModelView.ParentModelView is EnclosureModelView enclosureModelView &&
                         enclosureModelView.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.Shade3rdParty &&
                         selectedEnclosureAssignment.Assignment.DeviceModelView is EnclosureDeviceModelView enclosureDeviceModelView &&
                        ((EnclosureModelView)enclosureDeviceModelView.ParentModelView).ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.Shade3rdParty &&
                         selectedEnclosureAssignment.Assignment.CompatibleLoadInterfaceModelInfos.Contains(powerBoosterModelInfo))
                    {
                        // When both enclosures are Shade3rdParty and the target accepts the
                        // source's power booster model, the interface solution is copied so both
                        // sides use the same interface.
                        UpdateInterfaceSolutionForSwitchleg(powerBoosterModelInfo, selectedEnclosureAssignment.Assignment, selectedEnclosureAssignment);
                    }

                    SensorToBeAssigned = null;                       
                    Clipboard.Instance.ClearClipboard();
                    // Only the Switch branch refreshes the enclosure-assignment command states
                    // here.
                    RaiseCanExecuteForEnclosureAssignment();
                }
                else if (selectedEnclosureAssignment.EnclosureAssignmentGroupType == EnclosureAssignmentGroupType.Link)
                {
                    AssignSwitchLegToLink(selectedEnclosureAssignment, switchLegModelView);
                    SensorToBeAssigned = null;
                  Clipboard.Instance.ClearClipboard();
                }
                // Two filter-changed events are raised for the DefineEquipment context, first with
                // true and then with the target assignment.
                FireFilterChangedEvent(true, QuantumResiUIContext.DefineEquipment);
                FireFilterChangedEvent(selectedEnclosureAssignment.Assignment, QuantumResiUIContext.DefineEquipment);
            }
            catch (PreValidationException exception)
            {
                MessageDialogService.ShowError(exception.Message);
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }
        #endregion
    }
}
