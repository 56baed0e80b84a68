/*
 * Intercepts changes to the selected enclosure's link, processor and loop counts and runs the zone
 * commands for third-party HVAC devices. For a count change, the changing handler asks the user to
 * confirm, picks the available model whose contained Processor and ESN devices match the new
 * counts, and swaps it in. Refusal or a validation failure cancels the change. Zone commands share
 * a singleton clipboard: cut stores a switch-leg controller with this screen's UI context, and the
 * can-paste check accepts only objects cut in that same context from another device. Paste then
 * moves the zone's switch leg onto the selected device and puts assignments back if validation
 * fails. Paste holds the project's paste-in-progress flag for its whole run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Text;
using System.Collections.Generic;
using Unity;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Clipboard = Belridor.Gulliver.UIFramework.WpfCore.Clipboard;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// The parameter must be a ConfigureIntegrationTab, or the cast throws. The tab is
        /// published as an ObjectSelectedEvent before the modal dialog is shown, so listeners
        /// already have the chosen tab when the dialog opens.
        /// </summary>
        private void ViewEditIntegrationCommandSets(object parameter)
        {
            ConfigureIntegrationTab configureTab = (ConfigureIntegrationTab)parameter;
            DialogHandle dialogHandle = PrepareDialog("ConfigureIntegrationMainView");
            UIEventArgs eventArgs = new UIEventArgs(UIContext, configureTab );

            // RaiseEvent to be used for displaying the Integration Command sets
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
            ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ConfigQuantumIntegration), false, null);
        }

        /// <summary>
        /// Toggles the details panel of the enclosure's first device, but only when that device is
        /// a ThirdPartyDeviceModelView. A null enclosure or any other device type leaves everything
        /// as it was. Index 0 is read without a count check, so the enclosure must hold at least
        /// one device.
        /// </summary>
        private void ShowHideThirdPartyDeviceDetails(EnclosureModelView enclosureModelView)
        {
            if (enclosureModelView != null)
            {
                ThirdPartyDeviceModelView thirdPartyDeviceModelView = enclosureModelView.DeviceModelViewCollection[0] as ThirdPartyDeviceModelView;
                if (thirdPartyDeviceModelView != null)
                {
                    thirdPartyDeviceModelView.IsDetailsHidden = !thirdPartyDeviceModelView.IsDetailsHidden;
                }
            }
        }
        /// <summary>
        /// Decides a pending count change by setting CancelChange on the arguments, or by applying
        /// the change itself. The cast requires the richer changing-args type that carries old and
        /// new values. Property names other than the three handled here pass through untouched.
        /// </summary>
        private void SelectedEnclosureModelView_OnPropertyChanging(object sender, PropertyChangingEventArgs eventArgs)
        {
            BelridorPropertyChangingEventArgs belridorEventArgs = (BelridorPropertyChangingEventArgs)eventArgs;
            LinkModelView linkToBeDeleted = null;
            if (belridorEventArgs.PropertyName == "NumberOfChildLinks")
            {
                // Only a decrease needs a link picked for removal. An ESN enclosure asks for a
                // loop, any other enclosure asks for a link, and a null result cancels the change.
                if ((int)belridorEventArgs.NewValue < (int)belridorEventArgs.OldValue)
                {
                    EnclosureModelView enclosureModelView = (EnclosureModelView)sender;
                    linkToBeDeleted = enclosureModelView.IsESNDevice ? AskForLoopDeletion() : AskForLinkDeletion();
                    if (linkToBeDeleted != null)
                    {
                        // A false answer from the zone prompt for the chosen link also cancels, so
                        // the count stays at its old value.
                        if (!AskForDeleteOrUnAssignZone(linkToBeDeleted))
                        {
                            belridorEventArgs.CancelChange = true;
                            return;
                        }
                    }
                    else
                    {
                        belridorEventArgs.CancelChange = true;
                        return;
                    }
                }

                // The new count is applied relative to the first owned link node whose assignment
                // is not the link being removed. On an increase linkToBeDeleted is null, so the
                // first owned node with any assignment qualifies. First throws
                // InvalidOperationException when no node matches.
                LinkModelView targetLinkModelView = SelectedEnclosureModelView.DeviceModelViewCollection[0].LinkNodeModelViewCollection.First(linkNode => (linkNode.LinkNodeInfo.IsLinkOwner && linkNode.LinkAssignedTo != linkToBeDeleted)).LinkAssignedTo;
                SelectedEnclosureModelView.DeviceModelViewCollection[0].PropertiesModelView.ChangeNumberOfLinksOfESN((int)belridorEventArgs.NewValue, targetLinkModelView );
            }
            else
            {
                if (belridorEventArgs.PropertyName == "NumberOfProcessors")
                {
                    int numOfProcessors = (int)belridorEventArgs.NewValue;
                    int oldNumOfProcessors = (int)belridorEventArgs.OldValue;

                    // Only a drop in processors asks for confirmation; raising the count never
                    // prompts.
                    if (numOfProcessors < oldNumOfProcessors && !WarnUserForProcessorChangeConfirmation(numOfProcessors, oldNumOfProcessors))
                    {
                        belridorEventArgs.CancelChange = true;
                        return;
                    }

                    // Finds the model whose contents match the request. Zero processors matches
                    // only a model with no contained devices at all. Otherwise the model needs
                    // exactly numOfProcessors Processor entries and as many ESN entries as the
                    // enclosure's current loop count. For example, 2 processors with 1 loop
                    // selects a model holding two Processor entries and one ESN entry. Find
                    // returns null when nothing matches.
                    ModelInfo modelInfo = ProductInfoHelper.AvailableQP2ModelCollection.Find(modelinfo => (numOfProcessors == 0
                                                                                                    ? modelinfo.ContainedModelInfoList.Count == 0
                                                                                                    : modelinfo.ContainedModelInfoList.Count(
                                                                                                        containedModelInfo => containedModelInfo.HeldModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Processor) == numOfProcessors
                                                                                                        && modelinfo.ContainedModelInfoList.Count(
                                                                                                            containedModelInfo => containedModelInfo.HeldModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ESN) == SelectedEnclosureModelView.NumberOfEcoSystemLoops));
                    // A PreValidationException from the model swap is shown to the user and
                    // cancels the change, so the old processor count remains.
                    try
                    {
                        SelectedEnclosureModelView.ChangeModelInfo(modelInfo);
                    }
                    catch (PreValidationException validationException)
                    {
                        MessageDialogService.ShowError(validationException.Message);
                        belridorEventArgs.CancelChange = true;
                    }
                }
                else if (belridorEventArgs.PropertyName == "NumberOfEcoSystemLoops")
                {
                    int numberOfEcoSystemLoops = (int)belridorEventArgs.NewValue;
                    int oldNumberOFEsnLoops = (int)belridorEventArgs.OldValue;

                    // Removing loops asks once for confirmation; Cancel keeps the old loop count.
                    if (numberOfEcoSystemLoops < oldNumberOFEsnLoops)
                    {
                        if (MessageDialogService.ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EcoSystemLoopDeletion),
                                                                    CustomDialogIcons.Warning) == CustomDialogResults.Cancel)
                        {
                            belridorEventArgs.CancelChange = true;
                            return;
                        }
                    }

                    // A second warning covers only the step from no loops to at least one loop.
                    if (oldNumberOFEsnLoops == 0 && numberOfEcoSystemLoops > 0 && !WarnUserForLinkTypeChangeOnChangeofEcoSystemLoops(numberOfEcoSystemLoops))
                    {
                        belridorEventArgs.CancelChange = true;
                        return;
                    }

                    // Same lookup with the roles swapped: the ESN count must equal the new loop
                    // count and the Processor count must equal the current processor count. There
                    // is no zero special case here, so 0 loops matches a model with no ESN entries
                    // and the current processors.
                    ModelInfo modelInfo = ProductInfoHelper.AvailableQP2ModelCollection.Find(modelinfo => (modelinfo.ContainedModelInfoList.Count(
                                                                                                            containedModelInfo => containedModelInfo.HeldModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ESN) == numberOfEcoSystemLoops
                                                                                                        && modelinfo.ContainedModelInfoList.Count(
                                                                                                            containedModelInfo => containedModelInfo.HeldModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Processor) == SelectedEnclosureModelView.NumberOfProcessors));
                    try
                    {
                        SelectedEnclosureModelView.ChangeModelInfo(modelInfo);
                        // Column visibility is refreshed only when ChangeModelInfo returns without
                        // throwing.
                        UpdateVisibleColumnsDictionary(SelectedEnclosureModelView);
                    }
                    catch (PreValidationException validationException)
                    {
                        MessageDialogService.ShowError(validationException.Message);
                        belridorEventArgs.CancelChange = true;
                    }
                }
            }
        }

        /// <summary>
        /// Prompts only when the first processor has a link node described as "A" whose link type
        /// is not QsNetworkV2_5_mW. With no such node, or with that type already set, it returns
        /// true without asking. The new loop count is passed into the localized message, and only
        /// Cancel yields false.
        /// </summary>
        private bool WarnUserForLinkTypeChangeOnChangeofEcoSystemLoops(int newValue)
        {
            bool canProcessChange = true;
            LinkNodeModelView linkNode = SelectedEnclosureModelView.ProcessorModelViewCollection[0].LinkNodeModelViewCollection.FirstOrDefault(linkNode1 => linkNode1.LinkNodeInfo.Description.Equals("A"));
            if (linkNode != null && linkNode.LinkType != LinkType.QsNetworkV2_5_mW)
            {
                if (MessageDialogService.ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LoopSelectionUIChange, newValue),
                                                            CustomDialogIcons.Warning) == CustomDialogResults.Cancel)
                {
                    canProcessChange = false;
                }
            }
            return canProcessChange;
        }

        /// <summary>
        /// Builds the warning from two link descriptions: link 1 of the processor at Position equal
        /// to the old count, and link 2 of the processor at Position newValue + 1. Going from 3 to
        /// 1 processors reads link 1 at position 3 and link 2 at position 2. Returns true only for
        /// OK.
        /// </summary>
        private bool WarnUserForProcessorChangeConfirmation(int newValue, int oldValue)
        {
            String oldLink = SelectedEnclosureModelView.ProcessorModelViewCollection.FirstOrDefault(processor => (Int64)((EnclosureDeviceModelView)processor).Position == oldValue).LinkNodeModelViewCollection.First(linkNode => linkNode.LinkNumber == 1).LinkNodeInfo.Description;
            String newLink = SelectedEnclosureModelView.ProcessorModelViewCollection.FirstOrDefault(processor => (Int64)((EnclosureDeviceModelView)processor).Position == (newValue + 1)).LinkNodeModelViewCollection.First(linkNode => linkNode.LinkNumber == 2).LinkNodeInfo.Description;
            return (MessageDialogService.ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ProcessorDeletion, oldValue, newValue, newLink, oldLink), CustomDialogIcons.Warning) == CustomDialogResults.OK);
        }

        /// <summary>
        /// Adds a phantom zone with its switch leg and copies fixture settings onto the new leg's
        /// fixture. The source fixture is read from the last controller before the add, and the
        /// target from whatever controller is last after it. The collection must already hold at
        /// least one controller for the first Last call.
        /// </summary>
        private void AddPhantomHVACZone(object parameter)
        {
            FixtureModelView lastLegFixtureModelViewToCopy = SelectedEnclosureDeviceModelView.SwitchLegControllerModelViewCollection.Last().AssociatedZone.AssignedFixtureModelView;
            SelectedEnclosureDeviceModelView.AddPhantomHVACZoneAndCorrespondingSwitchLeg();
            FixtureModelView lastLegFixtureModelViewToCopyTo = SelectedEnclosureDeviceModelView.SwitchLegControllerModelViewCollection.Last().AssociatedZone.AssignedFixtureModelView;
            lastLegFixtureModelViewToCopy.CopyFixtureTo(lastLegFixtureModelViewToCopyTo);
        }

        /// <summary>
        /// Command entry point; the parameter must be a SwitchLegControllerModelView.
        /// </summary>
        private void UnAssignHvacLoad(object parameter)
        {
            UnassignHvacLoad((SwitchLegControllerModelView)parameter);
        }

        /// <summary>
        /// Acts only when the mode is Extended or the ThirdPartyHVACProperties model check matches,
        /// and the device holds more than one controller. The user is then asked whether to
        /// unassign the extra loads: Yes unassigns every controller except the first, and No
        /// returns false. In every other case nothing is touched and the result is true. The
        /// selected device must be a ThirdPartyDeviceModelView, or the cast throws.
        /// </summary>
        private bool UnassignExtraHvacLoads(string manufactureType, string modelNumber, CommunicationMode communicationMode)
        {
            bool isOperationSuccess = true;
            var device = (ThirdPartyDeviceModelView)SelectedEnclosureDeviceModelView;
            
            bool isAidooProLeapModelDevice = ThirdPartyHVACProperties.IsAidooProLeapModelDevice(manufactureType, modelNumber, communicationMode);
            if ((communicationMode == CommunicationMode.Extended || isAidooProLeapModelDevice) && device.SwitchLegControllerModelViewCollection.Count > 1)
            {
                if (MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.ConfigThirdPartyHeatSourceSwitchLegsUnassign), CustomDialogIcons.Question) == CustomDialogResults.Yes)
                {
                    // The loop runs over a snapshot taken before any controller is deleted.
                    // Dropping index 0 from the snapshot keeps the first load assigned.
                    List<SwitchLegControllerModelView> temporaryHvacLoadCollection = device.SwitchLegControllerModelViewCollection.ToList();
                    temporaryHvacLoadCollection.Remove(temporaryHvacLoadCollection[0]);
                    for (int i = 0; i < temporaryHvacLoadCollection.Count; i++)
                    {
                        UnassignHvacLoad(temporaryHvacLoadCollection[i]);
                    }
                }
                else
                {
                    isOperationSuccess = false;
                }
            }
            return isOperationSuccess;
        }

        /// <summary>
        /// Does nothing for a controller without an assigned leg. Otherwise the zone is read before
        /// the controller is unassigned and deleted, and that saved zone gets the unassignment
        /// event afterwards.
        /// </summary>
        private void UnassignHvacLoad(SwitchLegControllerModelView switchLegControllerModelView)
        {
            ZoneModelView associatedZone = switchLegControllerModelView.AssociatedZone;
            if (switchLegControllerModelView.AssignedSwitchLeg != null)
            {
                // While the assignment popup is open, each zone-control UI's device also gets an
                // unassignment event, iterated from a list copy, before the leg is removed.
                if (!IsAssignmentViewPopupClosed)
                {
                    // This scenario arises while unassigning the zone from assignment view, as its cleanup is handled in ShowAssocaitedDevices call in this class
                    associatedZone.AssociatedZoneControlUIModelViewCollection.ToList().ForEach(zoneControlUI => FireSuccessfulUnassignmentEvent(zoneControlUI.DeviceModelView));
                }

                switchLegControllerModelView.UnassignSwitchLeg();
                switchLegControllerModelView.Delete();
                FireSuccessfulUnassignmentEvent(associatedZone);
            }
        }

        /// <summary>
        /// Cut only records the controller and this screen's UI context on the shared clipboard;
        /// nothing is detached until a paste. Null is ignored, and a parameter of another type
        /// throws on the cast.
        /// </summary>
        private void CutHvacLoad(object parameter)
        {
            SwitchLegControllerModelView switchLegControllerModelView = (SwitchLegControllerModelView)parameter;
            if (switchLegControllerModelView != null)
            {
                Singleton<Clipboard>.Instance.SetData(switchLegControllerModelView, UIContext);
            }
        }

        /// <summary>
        /// Enabled only for an assigned controller on a selected third-party device that holds more
        /// than one controller. This keeps the last remaining load from being unassigned through
        /// this command.
        /// </summary>
        private bool CanUnAssignHvacLoad(object parameter)
        {
            bool canExecute = false;
            SwitchLegControllerModelView switchLegControllerModelView = parameter as SwitchLegControllerModelView;
            var device = SelectedEnclosureDeviceModelView as ThirdPartyDeviceModelView;
            if (switchLegControllerModelView != null && device != null && device.SwitchLegControllerModelViewCollection.Count > 1 && switchLegControllerModelView.AssignedSwitchLeg != null)
            {
                canExecute = true;
            }
            return canExecute;
        }

        private bool CanExecutePasteHvacLoad(object parameter)
        {
            // Objects cut from another screen's UI context are never pasteable here.
            if (Singleton<Clipboard>.Instance.CurrentUIContext == base.UIContext)
            {
                SwitchLegControllerModelView copiedSwitchLegControllerMV =
                    Singleton<Clipboard>.Instance.CurrentClipboardObject as SwitchLegControllerModelView;
                // The clipboard must hold a controller from a third-party device that is not
                // already on the selected device, so a zone cannot be pasted back onto its own
                // device.
                if (copiedSwitchLegControllerMV != null
                    && copiedSwitchLegControllerMV.DeviceModelView is ThirdPartyDeviceModelView
                    && !(SelectedEnclosureDeviceModelView.SwitchLegControllerModelViewCollection.Contains(copiedSwitchLegControllerMV)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves the clipboard zone onto the selected device. A null parameter pastes it as a new
        /// load, while a controller parameter targets that slot.
        /// </summary>
        private void PasteHvacLoad(object parameter)
        {
            try
            {
                // The flag covers the whole run and is reset in the outer finally, including after
                // early returns.
                ProjectModelView.PasteCommandInProgress = true;
                SwitchLegControllerModelView targetSwitchLegControllerMV = parameter as SwitchLegControllerModelView;
                SwitchLegModelView targetSwitchLegModelView = null;
                ClosePopupView("AssignmentView");

                SwitchLegControllerModelView copiedSwitchLegControllerMV = Singleton<Clipboard>.Instance.CurrentClipboardObject as SwitchLegControllerModelView;
                ThirdPartyDeviceModelView sourceDevice = copiedSwitchLegControllerMV.DeviceModelView as ThirdPartyDeviceModelView;
                DeviceModelViewBase targetDevice = SelectedEnclosureDeviceModelView;
                var targetDeviceAsThirdPartyDeviceModelView = targetDevice as ThirdPartyDeviceModelView;

                // Half degree operation Celsius scenario handling
                bool canChangeMinMaxSetPoints = false;
                // Moving from a device that supports half-degree Celsius to one that does not
                // needs consent. Declining ends the paste and leaves the clipboard filled.
                // Agreeing marks the zone so its setpoints are rounded to whole values after the
                // move.
                if (sourceDevice.DoesSupportHalfDegreeCelsius && !targetDeviceAsThirdPartyDeviceModelView.DoesSupportHalfDegreeCelsius)
                {
                    if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HalfDegreeCelsius), CustomDialogIcons.Warning) == CustomDialogResults.No)
                    {
                        return;
                    }
                    canChangeMinMaxSetPoints = true;
                }

                // Replacing an already assigned slot asks first. On Yes, the slot's current leg is
                // saved so the rollback can restore it.
                if (targetSwitchLegControllerMV != null && targetSwitchLegControllerMV.AssignedSwitchLeg != null)
                {
                    // Check if the segment is already assigned, prompt user the same.

                    if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ZoneDetailsListOkCancel), CustomDialogIcons.Question) == CustomDialogResults.No)
                    {
                        return;
                    }
                    else
                    {
                        targetSwitchLegModelView = targetSwitchLegControllerMV.AssignedSwitchLeg;
                    }
                }

                // The check sets the clipboard zone's cool setpoint range to the target
                // device's first fixture range. If that is rejected, the error quotes the target
                // range and the clipboard is cleared, which abandons the cut.
                if (!AreHeatCoolSetpoinsValidOfZoneBeingPasted(targetSwitchLegControllerMV))
                {
                    var targetFixtureMV = (SelectedEnclosureDeviceModelView as ThirdPartyDeviceModelView).SwitchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView;
                    MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.ProjectValidateMended_DialogContent_12, TemperatureConverter.GetAbsoluteTemperatureString(ProjectModelView.GetInstance.TemperatureUnits,
                    targetFixtureMV.MinCoolSetpoint), TemperatureConverter.GetAbsoluteTemperatureString(ProjectModelView.GetInstance.TemperatureUnits, targetFixtureMV.MaxCoolSetpoint)));
                    Singleton<Clipboard>.Instance.ClearClipboard();
                    return;
                }
                SwitchLegModelView originalSourceSwitchLegModelView = null;
                SwitchLegControllerModelView newTargetSwitchLegController = null;
                try
                {
                    // The leg is kept in a local before it is detached, because this same object
                    // is attached to the target and, on failure, back to the source.
                    originalSourceSwitchLegModelView = copiedSwitchLegControllerMV.AssignedSwitchLeg;
                    copiedSwitchLegControllerMV.UnassignSwitchLeg();

                    // The zone's UniqueID is cleared when the source and target devices have
                    // different HVAC property names.
                    if (sourceDevice != null && targetDeviceAsThirdPartyDeviceModelView != null && sourceDevice.ThirdPartyHVACPropertiesModelView.Name != targetDeviceAsThirdPartyDeviceModelView.ThirdPartyHVACPropertiesModelView.Name)
                    {
                        originalSourceSwitchLegModelView.AssociatedZone.UniqueID = string.Empty;
                    }

                    if (targetSwitchLegControllerMV != null)
                    {
                        // With several controllers, the target slot is simply reassigned. With
                        // only one, a new controller receives the leg before the old one is
                        // unassigned and deleted, so the device keeps at least one controller
                        // throughout. The UniqueID is blanked during this swap and restored
                        // afterwards.
                        if (targetDevice.SwitchLegControllerModelViewCollection.Count > 1)
                        {
                            targetSwitchLegControllerMV.UnassignSwitchLeg();
                            targetSwitchLegControllerMV.AssignSwitchLeg(originalSourceSwitchLegModelView);
                        }
                        else
                        {
                            string name = originalSourceSwitchLegModelView.AssociatedZone.UniqueID;
                            originalSourceSwitchLegModelView.AssociatedZone.UniqueID = string.Empty;
                            try
                            {
                                newTargetSwitchLegController = targetDevice.AddNewSwitchControllerToDevice();
                                newTargetSwitchLegController.AssignSwitchLeg(originalSourceSwitchLegModelView);
                                targetSwitchLegControllerMV.UnassignSwitchLeg();
                                targetSwitchLegControllerMV.Delete();
                            }
                            finally
                            {
                                originalSourceSwitchLegModelView.AssociatedZone.UniqueID = name;
                            }
                        }
                    }
                    else
                    {
                        newTargetSwitchLegController = targetDevice.AddNewSwitchControllerToDevice();
                        newTargetSwitchLegController.AssignSwitchLeg(originalSourceSwitchLegModelView);
                    }

                    // The emptied source controller is deleted only after the target already holds
                    // the leg.
                    copiedSwitchLegControllerMV.Delete();

                    if (canChangeMinMaxSetPoints)
                    {
                        ((originalSourceSwitchLegModelView.AssociatedZone) as HVACZoneModelView).AdjustSetPointsToIntegerValue();
                    }
                }
                catch (PreValidationException validationException)
                {
                    // Each rollback step runs only if its controller was left without a leg. The
                    // source leg goes back to the copied controller, and then either the saved leg
                    // returns to the target slot or the newly added controller is deleted.
                    if (targetSwitchLegControllerMV != null && targetSwitchLegControllerMV.AssignedSwitchLeg == null)
                    {
                        copiedSwitchLegControllerMV.AssignSwitchLeg(originalSourceSwitchLegModelView);
                        targetSwitchLegControllerMV.AssignSwitchLeg(targetSwitchLegModelView);
                    }
                    if (newTargetSwitchLegController != null && newTargetSwitchLegController.AssignedSwitchLeg == null)
                    {
                        copiedSwitchLegControllerMV.AssignSwitchLeg(originalSourceSwitchLegModelView);
                        newTargetSwitchLegController.Delete();
                    }
                    MessageDialogService.ShowError(validationException.Message);

                }
                finally
                {
                    // Runs after both success and failure, so a cut zone can be pasted at most
                    // once.
                    Singleton<Clipboard>.Instance.ClearClipboard();
                }
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        /// <summary>
        /// Returns true without checking when a specific slot is given on a device with only one
        /// controller, or when the clipboard holds no controller. Otherwise it sets the clipboard
        /// zone's min and max cool setpoints to those of the selected device's first fixture, and a
        /// PreValidationException yields false. On success the zone keeps that new range, so this
        /// check also changes the zone being pasted.
        /// </summary>
        private bool AreHeatCoolSetpoinsValidOfZoneBeingPasted(SwitchLegControllerModelView targetSwitchLegController)
        {
            SwitchLegControllerModelView sourceSwitchLegController = Singleton<Clipboard>.Instance.CurrentClipboardObject as SwitchLegControllerModelView;
            var thirdPartyMV = SelectedEnclosureDeviceModelView as ThirdPartyDeviceModelView;
            bool isSetZoneHeatCoolSetPointWithMinMaxSetPointSuccess = true;
            if (targetSwitchLegController == null || thirdPartyMV.SwitchLegControllerModelViewCollection.Count > 1)
            {
                if (sourceSwitchLegController != null && thirdPartyMV != null)
                {
                    var targetFixtureMV = thirdPartyMV.SwitchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView;
                    try
                    {
                        (sourceSwitchLegController.AssignedSwitchLeg.AssociatedZone as HVACZoneModelView).SetMinMaxCoolSetPoint(targetFixtureMV.MinCoolSetpoint, targetFixtureMV.MaxCoolSetpoint);
                    }
                    catch (PreValidationException )
                    {
                        isSetZoneHeatCoolSetPointWithMinMaxSetPointSuccess = false;
                    }
                }
            }
            return isSetZoneHeatCoolSetPointWithMinMaxSetPointSuccess;
        }

        /// <summary>
        /// Expects a two-element list: the switch-leg controller first, then the OperatingModes
        /// value. A zone that is not an HVAC zone is skipped.
        /// </summary>
        private void UpdateSupportedOperatingModes(object parameters)
        {
            var args = (List<object>)parameters;
            var targetZone = ((SwitchLegControllerModelView)args[0]).AssociatedZone as HVACZoneModelView;
            if (targetZone != null)
            {
                targetZone.UpdateSupportedOperatingModes((OperatingModes)args[1]);
            }
        }
    }
}
