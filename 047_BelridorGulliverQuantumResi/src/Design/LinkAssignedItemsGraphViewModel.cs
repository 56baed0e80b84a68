/*
 * Drives the link tree screen: public ICommand properties are created in ConfigureCommands, each
 * pairing a private execute method with an optional can-execute check, and
 * ConfigureEventSubscriptions routes drag-drop, selection and link-change messages to private
 * handlers. Every action works on the tree under SelectedLinkModelView.RootTLinkModelView, which
 * selection events set. After a handler changes the tree or the power state, it flips
 * RefreshTTapsOnDragDrop so bound converters re-evaluate. Two flows keep state across calls:
 * ManualPowerCommand stores a supply that AssignManualPowerSupplyCommand then uses, and the
 * can-execute check of AssignPowerToPowerDrawingDeviceCommand caches the supply its execute method
 * applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    ///     ViewModel that holds the properties to show the power and link information of link assigned devices in link view.
    /// </summary>
    public class LinkAssignedItemsGraphViewModel : ViewModelBase
    {
        /// <summary>
        /// The assignment is to a static property, so it applies to every TLinkNodeModelView in the
        /// process, not only to nodes shown by this instance; each new instance sets the same value
        /// again.
        /// </summary>
        public LinkAssignedItemsGraphViewModel() =>
            // Make sure visiblity calculations of TLinkNode are based on UI Context LinkAssignedItemTree
            TLinkNodeModelView.LinkAssignedItemsGraphViewUIContext = QuantumResiUIContext.LinkAssignedItemTree;

        #region Commands exposed for UI Controls

        /// <summary>
        ///     Command that unassign a standalone device (TLinkNode) from the link it is currently assigned to.
        /// </summary>
        public ICommand UnassignStandaloneDeviceCommand { get; private set; }

        /// <summary>
        ///     Checks if a standalone device (TLinkNode) can be unassigned.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private bool CanUnassignStandaloneDevice(object parameter) => parameter != null && (parameter as TLinkNodeModelView).AssociatedDeviceModelView != null;

        /// <summary>
        /// Unassigns every selected, visible leaf device in the selected link's tree. The parameter
        /// must be the UIContext whose selection flags are read, as sent by the
        /// LinkAssignmentsDeleted subscription; any other value makes the call do nothing. Nodes
        /// are gathered in a first pass and unassigned in a second, so the tree is not changed
        /// while it is being walked.
        /// </summary>
        private void UnassignMultipleStandaloneDevice(object parameter)
        {
            var uiContext = parameter as UIContext;
            if (uiContext != null)
            {
                // A copy of the root nodes is walked with an index loop that re-reads its bound on
                // every pass, so descendants appended below are visited too. Example: roots [A, D]
                // where A has descendants B and C: A appends them, giving [A, D, B, C], and D, B
                // and C are then tested in that order.
                var linkNodeList = selectedLinkModelView.RootTLinkModelView.TLinkNodeModelViewCollection.ToList();
                var deviceCollection = new Stack<TLinkNodeModelView>();

                for (var index = 0; index < linkNodeList.Count; index++)
                {
                    var descendentNodes = new List<TLinkNodeModelView>();
                    descendentNodes.AddRange(linkNodeList[index].ListOfDescendentDevicesOnLink);

                    // A node with descendants is expanded into the list but never unassigned
                    // itself; only nodes with an empty ListOfDescendentDevicesOnLink can be
                    // pushed.
                    if (descendentNodes.Count > 0)
                    {
                        linkNodeList.AddRange(descendentNodes);
                    }
                    else
                    {
                        var upSelectedLinkNode = linkNodeList[index];
                        // A leaf is picked only if it has an associated device that is not an
                        // EsnIndicatorLed, has a selection entry for this context, is selected in
                        // it and is visible. ContainsContext is tested first, so the indexer is
                        // only read for a context that is present.
                        if (upSelectedLinkNode.AssociatedDeviceModelView != null &&
                            upSelectedLinkNode.AssociatedDeviceModelView.ObjectType != ObjectType.EsnIndicatorLed &&
                            upSelectedLinkNode.IsSelected.ContainsContext(uiContext) &&
                            upSelectedLinkNode.IsSelected[uiContext] &&
                            upSelectedLinkNode.IsTLinkNodeVisible)
                        {
                            deviceCollection.Push(upSelectedLinkNode);
                        }
                    }
                }

                // The stack hands the nodes back last-found first, so devices are unassigned in
                // the reverse of the walk order; in the example above, if all leaves qualify, C
                // goes first, then B, then D.
                while (deviceCollection.Count > 0)
                {
                    var tLinkNode = deviceCollection.Pop();
                    this.UnassignStandaloneDevice(tLinkNode);
                }
            }
        }

        /// <summary>
        ///     Unassigns a standalone device (TLinkNode) from the link it is currently assigned to
        /// </summary>
        /// <param name="parameter"></param>
        private void UnassignStandaloneDevice(object parameter)
        {
            // Runs as the command's execute method with a TLinkNodeModelView, and once for each
            // picked node from UnassignMultipleStandaloneDevice. The node's own DeviceModelView is
            // preferred, and AssociatedDeviceModelView is the fallback.
            var linkNode = parameter as TLinkNodeModelView;
            var deviceMV = linkNode.DeviceModelView ?? linkNode.AssociatedDeviceModelView;

            var enclosureMV = deviceMV.ParentModelView as EnclosureModelView;

            // Adding condition to handle a special case when the device is a power supply
            // and a powered device is also in selected state.
            if (enclosureMV != null)
            {
                // For a DIN rail power supply in a QS or LV DIN rail panel, the target switches to
                // the first other device of the same enclosure that is assigned to the link and is
                // not a DIN rail supply, so that device's link node is the one unassigned below.
                // If no such device exists, the supply itself stays the target.
                if (enclosureMV.IsQSDinRailPanel || enclosureMV.IsLVDinRailPanel)
                {
                    if (deviceMV.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDinRailPowerSupply())
                    {
                        var powerDrawingDevice =
                            enclosureMV.DeviceModelViewCollection.FirstOrDefault(item =>
                                item.IsAssignedToLink && !item.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDinRailPowerSupply());

                        if (powerDrawingDevice != null)
                        {
                            deviceMV = powerDrawingDevice;
                        }
                    }
                }
            }

            // Power supplies and other devices take separate paths: a power supply goes through
            // UnassignPowerSupplyDevice, while any other device unassigns the link node that
            // carries its link assignment.
            if (deviceMV.EnclosureDeviceInfo != null &&
                deviceMV.EnclosureDeviceInfo.EnclosureDeviceType.IsPowerSupply())
            {
                this.SelectedLinkModelView.UnassignPowerSupplyDevice(deviceMV);
            }
            else
            {
                this.SelectedLinkModelView.UnassignLinkNode(deviceMV.LinkNodeResponsibleForLinkAssignment, true);
            }

            // enclosureMV still refers to the enclosure of the device first resolved, even when
            // deviceMV was switched above. For QuantumControlBus and QuantumCCISYSBUSTERMINATOR
            // devices, the enclosure's parent raises a change for Accessors so bindings to it
            // refresh.
            var enclosureDevice = deviceMV as EnclosureDeviceModelView;
            if (enclosureMV != null &&
                (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.QuantumControlBus ||
                 enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.QuantumCCISYSBUSTERMINATOR))
            {
                enclosureMV.ParentModelView.OnPropertyChanged("Accessors");
            }

            // The flag's value carries no meaning. Flipping it always changes it, so the setter
            // always raises its notifications and the tree's power and T-tap bindings re-evaluate
            // after the unassignment.
            this.RefreshTTapsOnDragDrop = !this.RefreshTTapsOnDragDrop;
        }

        /// <summary>
        ///     Gets the unpower device from power supply command.
        /// </summary>
        /// <value>
        ///     The unpower device from power supply command.
        /// </value>
        public ICommand UnpowerDeviceFromPowerSupplyCommand { get; private set; }

        /// <summary>
        ///     Determines whether this instance can unpower standalone device the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        private bool CanUnpowerStandaloneDevice(object parameter)
        {
            // For a DIN rail node, the enclosure must hold a device that draws link power. The
            // first enclosure device with an assigned output must also be powered from an output
            // whose grandparent is a different enclosure, so power supplied inside the same
            // enclosure cannot be removed here. For any other node, the node's own device must
            // have an assigned output. A null or non-TLinkNodeModelView parameter gives false.
            var tappedDevice = parameter as TLinkNodeModelView;

            if (tappedDevice != null)
            {
                if (tappedDevice.IsDinRailTlinkNode)
                {
                    var enclosureMv = tappedDevice.AssociatedDeviceModelView.ParentModelView as EnclosureModelView;

                    if (enclosureMv.DeviceModelViewCollection.Any(item => item.PowerDrawFromLink > 0))
                    {
                        // Only the first device with an assigned output is examined; other powered
                        // devices in the enclosure do not affect the result.
                        var powerSupplyDevice = enclosureMv.DeviceModelViewCollection
                            .FirstOrDefault(device => device.PowerSupplyOutputAssignedTo != null);

                        if (powerSupplyDevice != null &&
                            !powerSupplyDevice.PowerSupplyOutputAssignedTo.ParentModelView.ParentModelView
                                .Equals(enclosureMv))
                        {
                            return true;
                        }
                    }
                }
                else if (tappedDevice.DeviceModelView != null &&
                         tappedDevice.DeviceModelView.PowerSupplyOutputAssignedTo != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Unpowers the device from power supply.
        /// </summary>
        /// <param name="parameter">object that needs to be unpowered.</param>
        private void UnpowerStandaloneDevice(object parameter)
        {
            (parameter as TLinkNodeModelView).UnpowerTLinkNode();
            // UnpowerTLinkNode does the work on the node; the flip then makes the bindings show
            // the changed power state.
            this.RefreshTTapsOnDragDrop = !this.RefreshTTapsOnDragDrop;
        }

        /// <summary>
        ///     Gets the add power supply command.
        /// </summary>
        public ICommand AddPowerSupplyCommand { get; private set; }

        /// <summary>
        ///     Handler for ADD POWER SUPPLY command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void AddPowerSupply(ModelViewBase parameter)
        {
            // The dialog is prepared under its key, and the target is published before the modal
            // dialog is shown, because showing it blocks until it closes. This instance is itself
            // subscribed to ObjectSelectedEvent in the LinkAssignment context, so its own
            // OnObjectSelected also runs with the same parameter.
            var dialogHandle = this.PrepareDialog("LinkAssignmentPowerSupplyKey");
            var uiEventArgs = new UIEventArgs(QuantumResiUIContext.LinkAssignment, parameter);

            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);

            ShowViewAsModalDialog(dialogHandle,
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AssignPowerSupplyTitle));
        }

        /// <summary>
        ///     Gets the manual power command.
        /// </summary>
        /// <value>
        ///     The manual power command.
        /// </value>
        public ICommand ManualPowerCommand { get; private set; }

        /// <summary>
        ///     Opens a menu to set power supply node and then choose the device to power.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void SetManualPowerSupply(object parameter)
        {
            // First step of manual powering: it only records the tapped node's device as the
            // chosen supply. Nothing is powered until AssignManualPowerSupplyCommand runs with the
            // device to power, and that method uses this field and then clears it.
            var deviceMV = (parameter as TLinkNodeModelView).DeviceModelView;

            this.manualPowerSupplyDevice = deviceMV;
        }

        private bool CanSetManualPowerSupply(object parameter)
        {
            // Offered only for power supplying nodes that still have power left, and only when
            // their device is not an ESN module of a DIN rail panel, a processor or a shade power
            // supply. The pattern test makes a null or other parameter return false.
            if (parameter is TLinkNodeModelView tLinkNode && !tLinkNode.DeviceModelView.IsESNModuleOfDinRailPanel &&
                tLinkNode.IsPowerSupplyingDeviceTLinkNode() && !tLinkNode.DeviceModelView.IsProcessor &&
                !tLinkNode.DeviceModelView.IsShadePowerSupply &&
                tLinkNode.DeviceModelView.RemainingPowerSupply > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Gets the Assign Manual Power Supply Command command.
        /// </summary>
        /// <value>
        ///     The Assign Manual Power Supply Command command.
        /// </value>
        public ICommand AssignManualPowerSupplyCommand { get; private set; }

        /// <summary>
        ///     Opens a menu to set power supply node and then choose the device to power.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void AssignManualPowerSupply(object parameter)
        {
            // Second step of manual powering. If SetManualPowerSupply recorded no supply, the call
            // does nothing but still clears the field, so every assignment needs a fresh
            // ManualPowerCommand first.
            if (this.manualPowerSupplyDevice != null)
            {
                // TLink.LinkAssignmentType is static state. It is saved, forced to DeviceLevelManualAssignment for the
                // assignments below, and restored in the finally block. It therefore returns to
                // its earlier value on success, on a caught PreValidationException and on any
                // other exception.
                var savedType = TLink.LinkAssignmentType;
                try
                {
                    TLink.LinkAssignmentType = LinkAssignmentType.DeviceLevelManualAssignment;

                    var lnMV = parameter as TLinkNodeModelView;
                    if (lnMV.IsDinRailTlinkNode)
                    {
                        // For a DIN rail node the whole enclosure is powered at once: every device
                        // that draws link power and has no assigned output gets the recorded
                        // supply. If there is no such device, an error message is shown instead.
                        var powerDrawingDevices =
                            (lnMV.AssociatedDeviceModelView.ParentModelView as EnclosureModelView).DeviceModelViewCollection
                            .Where(item => item.PowerDrawFromLink > 0 && item.PowerSupplyOutputAssignedTo is null);

                        if (powerDrawingDevices.Any())
                        {
                            foreach (var device in powerDrawingDevices)
                            {
                                device.AssignPowerFromPowerSupplyingDevice(this.manualPowerSupplyDevice);
                            }
                        }
                        else
                        {
                            this.MessageDialogService.ShowError(languageManager.GetString(
                                I18NStringKey.DeviceNotPowerableFromPowerSupply));
                        }
                    }
                    else
                    {
                        // A) Manually power a DEVICE
                        var deviceModelView = lnMV.DeviceModelView;
                        // A device that a supply already powers is refused with a message. A shade
                        // is accepted only from a supply with nothing used yet: with
                        // TotalPowerSupply 10 and RemainingPowerSupply 7 it is refused, and with
                        // 10 remaining it is powered.
                        if (deviceModelView.PowerSupplyOutputAssignedTo is null)
                        {
                            if (deviceModelView.IsShade &&
                                this.manualPowerSupplyDevice.RemainingPowerSupply <
                                this.manualPowerSupplyDevice.TotalPowerSupply)
                            {
                                this.MessageDialogService.ShowError(languageManager.GetString(
                                    I18NStringKey.PowerSupplyShadeCargoPackageErrorMessage));
                            }
                            else
                            {
                                deviceModelView.AssignPowerFromPowerSupplyingDevice(this.manualPowerSupplyDevice);
                            }
                        }
                        else
                        {
                            this.MessageDialogService.ShowError(languageManager.GetString(
                                I18NStringKey.DeviceAlreadyPoweredByPowerSupply));
                        }
                    }

                    // Reached only when no exception was thrown, so a failed assignment leaves the
                    // refresh flag unflipped.
                    RefreshTTapsOnDragDrop = !RefreshTTapsOnDragDrop;
                }
                catch (PreValidationException exception)
                {
                    // Only these two business rule codes produce a message, and both reuse the
                    // shade cargo package text. Any other PreValidationException ends the call
                    // with no message, and exceptions of other types are not caught here.
                    if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MaxNumberOfDevicesPoweredByPowerSupply || 
                        exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MinimumPowerConsumedByBelridorProcessor)
                    {
                        MessageDialogService.ShowError(languageManager.GetString(
                            I18NStringKey.PowerSupplyShadeCargoPackageErrorMessage));
                    }
                }
                finally
                {
                    TLink.LinkAssignmentType = savedType;
                }
            }

            // Cleared on every path that returns normally, including the one where nothing was
            // recorded.
            this.manualPowerSupplyDevice = null;
        }

        /// <summary>
        ///     Gets the converttoDaisyChain command.
        /// </summary>
        /// <value>
        ///     The converttoDaisyChain command.
        /// </value>
        public ICommand ConverttoDaisyChainCommand { get; private set; }

        /// <summary>
        /// True only when the node has Index 1 and its grandparent is a TLinkNodeModelView of type
        /// TTap. A null or other parameter gives false.
        /// </summary>
        private bool CanConverttoDaisyChain(object parameter)
        {
            if (!(parameter is TLinkNodeModelView tTappedDevice))
            {
                return false;
            }
            else
            {
                if (tTappedDevice.Index == 1 && tTappedDevice.ParentModelView.ParentModelView is TLinkNodeModelView &&
                    (tTappedDevice.ParentModelView.ParentModelView as TLinkNodeModelView).TLinkNodeType == TLinkNodeType.TTap)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves the node out of the T-tap branch into the chain that holds the T-tap node itself,
        /// at position parentDevice.Index - 1; for a T-tap node with Index 3 that is position 2.
        /// This relies on CanConverttoDaisyChain having confirmed that the grandparent is a T-tap
        /// node.
        /// </summary>
        private void ConverttoDaisyChain(object parameter)
        {
            var tappedDevice = parameter as TLinkNodeModelView;
            var parentDevice = tappedDevice.ParentModelView.ParentModelView as TLinkNodeModelView;
            SelectedLinkModelView.RootTLinkModelView.MoveTLinkNodeToDaisyChain(tappedDevice,
                parentDevice.ParentModelView as TLinkModelView, parentDevice.Index - 1);
            RefreshTTapsOnDragDrop = !RefreshTTapsOnDragDrop;
        }

        /// <summary>
        ///     Gets the converttoTTap command.
        /// </summary>
        /// <value>
        ///     The converttoTTap command.
        /// </value>
        public ICommand ConverttoTTapCommand { get; private set; }

        /// <summary>
        /// Only a node with neighbours on both sides of it in its chain may become a T-tap. A null
        /// or other parameter gives false.
        /// </summary>
        private bool CanConverttoTTap(object parameter)
        {
            if (!(parameter is TLinkNodeModelView tappedDevice))
            {
                return false;
            }

            var canConvert = false;
            if (tappedDevice.IsFirstTLinkNodeInParentChain == false && tappedDevice.IsLastTLinkNodeInParentChain == false)
            {
                canConvert = true;

                // if the device being dragged is preceeded by a power supply device then check to verify if there is any device after the powersupply and
                // make sure continious device that needs to follow power supply are dragged together.
                if (tappedDevice.IsPowerSupplyingDeviceTLinkNode())
                {
                    var powerGroup = tappedDevice.PowerGroupForPowerSupplyDevice;
                    if (powerGroup.Count > 0 && powerGroup.Last().IsLastTLinkNodeInParentChain)
                    {
                        // this means there is no device in the link apart from the power supply plugged in.
                        // Hence this cannot be converted.
                        canConvert = false;
                    }
                }
            }

            return canConvert;
        }

        /// <summary>
        /// The node becomes a T-tap in its own parent chain at Index - 1, so a node with Index 4 is
        /// placed at position 3.
        /// </summary>
        private void ConverttoTTap(object parameter)
        {
            var tappedDevice = parameter as TLinkNodeModelView;

            SelectedLinkModelView.RootTLinkModelView.MoveTLinkNodeToTTap(tappedDevice,
                tappedDevice.ParentModelView as TLinkModelView, tappedDevice.Index - 1);
            RefreshTTapsOnDragDrop = !RefreshTTapsOnDragDrop;
        }

        /// <summary>
        ///     Gets the unpower all devices from power supply command.
        /// </summary>
        public ICommand UnpowerAllDevicesFromPowerSupplyCommand { get; private set; }

        /// <summary>
        ///     Determines whether this instance can unpower all devices from power supply with the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        private bool CanUnpowerAllDevicesFromPowerSupply(object parameter)
        {
            // True when the supply has used power and that used power differs from the total
            // PowerDrawFromLink of the devices that share its parent group. Example: a supply
            // using 12 whose group's devices draw 12 in total gives false; if it uses 20, the
            // result is true.
            if (parameter is TLinkNodeModelView tLinkNode && tLinkNode.IsPowerSupplyingDeviceTLinkNode() &&
                tLinkNode.DeviceModelView.TotalUsedPowerSupply > 0)
            {
                if (((tLinkNode.DeviceModelView.ParentModelView as DeviceGroupModelViewBase)
                    ?.DeviceModelViewCollection).Sum(d => d.PowerDrawFromLink) != tLinkNode.DeviceModelView.TotalUsedPowerSupply)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Unpowers all devices from power supply.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void UnpowerAllDevicesFromPowerSupply(object parameter)
        {
            // Three cases by supply kind. A processor's load comes from the output of the selected
            // link's owner link node, and a device with one output uses that output. For a device
            // with several outputs, each output's devices are unpowered and then moved out into
            // the chain that holds the supply.
            var tappedDevice = parameter as TLinkNodeModelView;
            var deviceMV = tappedDevice.DeviceModelView;

            if (deviceMV.IsProcessor)
            {
                var powerSupplyOutputModelView = selectedLinkModelView.OwnerLinkNode.AssociatedPowerSupplyOutput;
                UnpowerPowerDrawnDevicesFromPowerSupplyOutput(powerSupplyOutputModelView);
            }
            else if(tappedDevice.DeviceModelView.PowerSupplyOutputModelViewCollection.Count == 1)
            {
                var powerSupplyOutputModelView = tappedDevice.DeviceModelView.PowerSupplyOutputModelViewCollection[0];
                UnpowerPowerDrawnDevicesFromPowerSupplyOutput(powerSupplyOutputModelView);
            }
            else
            {
                // With several outputs, nodes are placed starting at the supply's own Index, and
                // the returned index carries over from one output to the next. Example: supply at
                // Index 4, output A holding two nodes and output B one: A's nodes go to 4 and 5,
                // and B's to 6. The foreach casts each item to PowerSupplyTLinkModelView, so every
                // item must be one.
                var tLinkModelViewParentOfParentSupply = tappedDevice.ParentModelView as TLinkModelView;
                var moveIndex = tappedDevice.Index;
                foreach (PowerSupplyTLinkModelView tLinkModelView in tappedDevice.TLinkModelViewCollection)
                {
                    var powerSupplyOutputModelView = tLinkModelView.PowerSupplyOutputModelView;
                    UnpowerPowerDrawnDevicesFromPowerSupplyOutput(powerSupplyOutputModelView);
                    moveIndex = MoveAllDevicesfromPowerSupplyOutput(tLinkModelViewParentOfParentSupply, moveIndex, tLinkModelView);
                }
            }

            RefreshTTapsOnDragDrop = !RefreshTTapsOnDragDrop;
        }

        /// <summary>
        ///     Moving all the devices of a power supply output one by one sequentially not caring about their original position.
        /// </summary>
        /// <param name="tLinkModelViewParentOfParentSupply">
        ///     The t link model view parent of parent supply.
        /// </param>
        /// <param name="moveIndex">Index of the move.</param>
        /// <param name="tLinkModelView">The t link model view.</param>
        /// <returns>The Index</returns>
        private int MoveAllDevicesfromPowerSupplyOutput(
            TLinkModelView tLinkModelViewParentOfParentSupply,
            int moveIndex,
            PowerSupplyTLinkModelView tLinkModelView)
        {
            // Always moves element 0, because each move takes the node out of this output's
            // collection; the loop depends on that removal to end. Moves pass refresh: false, and
            // UnpowerAllDevicesFromPowerSupply flips the refresh flag once afterwards. Each node
            // keeps its kind, daisy chain or T-tap, in the target chain.
            while (tLinkModelView.TLinkNodeModelViewCollection.Count > 0)
            {
                if (tLinkModelView.TLinkNodeModelViewCollection[0].TLinkNodeType == TLinkNodeType.DaisyChain)
                {
                    this.SelectedLinkModelView.RootTLinkModelView.MoveTLinkNodeToDaisyChain(
                        tLinkModelView.TLinkNodeModelViewCollection[0], tLinkModelViewParentOfParentSupply, moveIndex, isRearrangeDeviceAfterMove: false);
                }
                else
                {
                    this.SelectedLinkModelView.RootTLinkModelView.MoveTLinkNodeToTTap(
                        tLinkModelView.TLinkNodeModelViewCollection[0], tLinkModelViewParentOfParentSupply, moveIndex, isRearrangeDeviceAfterMove: false);
                }

                moveIndex++;
            }

            return moveIndex;
        }

        /// <summary>
        ///     Unpowers all power drawn devices from power supply output.
        /// </summary>
        /// <param name="powerSupplyOutputModelView">The power supply output model view.</param>
        private void UnpowerPowerDrawnDevicesFromPowerSupplyOutput(PowerSupplyOutputModelView powerSupplyOutputModelView)
        {
            var powerSupply = powerSupplyOutputModelView.ParentModelView.ParentModelView;
            //Exclude devices powered by same supply
            var powerDrawnDevicesFiltered = powerSupplyOutputModelView.AssignedPowerDrawnDevices.Where(dmv => dmv.ParentModelView != powerSupply);
            // The filter is a deferred query, so Count and each ElementAt enumerate
            // AssignedPowerDrawnDevices again. If unassigning removes a device from that
            // collection, the sequence shrinks. Walking from the last index then keeps every lower
            // index pointing at a device not yet handled: with three devices, indexes 2, 1 and 0
            // each still exist when read.
            var count = powerDrawnDevicesFiltered.Count();
            //Iterating from the end so that the powered devices are removed in original order
            for (int index = count - 1; index >= 0; index--)
            {
                var powerDrawnDevice = powerDrawnDevicesFiltered.ElementAt(index);
                powerDrawnDevice.PowerSupplyOutputAssignedTo.UnassignPowerDrawnDevice(powerDrawnDevice, false);
            }

            // Flips even when no device was unassigned. UnpowerAllDevicesFromPowerSupply flips
            // again afterwards, and each flip raises its own notifications, so the two do not
            // cancel out.
            RefreshTTapsOnDragDrop = !RefreshTTapsOnDragDrop;
        }

        /// <summary>
        ///     Gets the assign power to power drawing device command.
        /// </summary>
        /// <value>
        ///     The assign power to power drawing device command.
        /// </value>
        public ICommand AssignPowerToPowerDrawingDeviceCommand { get; private set; }

        /// <summary>
        ///     Determines whether this instance can assign power to power drawing device with the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        private bool CanAssignPowerToPowerDrawingDevice(object parameter)
        {
            // Besides answering, this check stores the supply to use in
            // existingPowerSupplyDeviceToSupplyPower, which OnAssignPowerToPowerDrawingDevice
            // reads. The execute method therefore depends on this check having run for the same
            // node. A false result leaves the stored value unchanged.
            DeviceModelViewBase device = null;

            if (parameter is TLinkNodeModelView tappedDevice)
            {
                if (tappedDevice.IsDinRailTlinkNode)
                {
                    var enclosureMv = tappedDevice.AssociatedDeviceModelView.ParentModelView as EnclosureModelView;

                    // A DIN rail enclosure qualifies only if some device in it still draws link
                    // power and has no assigned output.
                    if (enclosureMv.DeviceModelViewCollection.Any(device => device.PowerDrawFromLink > 0 && device.PowerSupplyOutputAssignedTo is null))
                    {
                        device = tappedDevice.PowerSupplyNearestToCurrentNodeAndCanSupplyPower;
                        if (device != null)
                        {
                            // The power available is that of the owning link node's output when
                            // the nearest supply is a processor, and otherwise the supply's own
                            // remaining power. It is compared with the draw of every device in the
                            // enclosure, powered or not: with 5 left and devices drawing 2 and 4,
                            // the total of 6 exceeds 5 and the command is disabled.
                            var powerLeftInSupply = device.IsProcessor
                                ? tappedDevice.LinkAssignedTo.First()
                                    .GetOwnerLinkNode().AssociatedPowerSupplyOutput.RemainingPowerSupply
                                : device.RemainingPowerSupply;

                            // Reduce Device to null as this is not sufficient to power all power drawing devices
                            if (powerLeftInSupply < enclosureMv.DeviceModelViewCollection.Sum(device =>
                                device.PowerDrawFromLink))
                            {
                                device = null;
                            }
                        }
                    }
                }
                else if (tappedDevice.IsPowerDrawingDeviceTLinkNode())
                {
                    // An ordinary power drawing node qualifies only while it is unpowered; the
                    // nearest supply able to power it is then taken, and finding none gives false.
                    if (tappedDevice.DeviceModelView.PowerSupplyOutputAssignedTo == null)
                    {
                        device = tappedDevice.PowerSupplyNearestToCurrentNodeAndCanSupplyPower;
                    }
                }
            }

            if (device != null)
            {
                this.existingPowerSupplyDeviceToSupplyPower = device;
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Assigns power to a power drawing device.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void OnAssignPowerToPowerDrawingDevice(object parameter)
        {
            // Makes no model change when no supply was stored, yet still flips the refresh flag.
            if (this.existingPowerSupplyDeviceToSupplyPower != null)
            {
                var tappedDevice = parameter as TLinkNodeModelView;

                if (tappedDevice.IsDinRailTlinkNode)
                {
                    // Unlike the check, this selects every enclosure device with a link power
                    // draw, including ones that already have an assigned output, and assigns each
                    // one to the stored supply.
                    var powerDrawingDevices =
                        (tappedDevice.AssociatedDeviceModelView.ParentModelView as EnclosureModelView).DeviceModelViewCollection
                        .Where(item => item.PowerDrawFromLink > 0);

                    foreach (var device in powerDrawingDevices)
                    {
                        device.AssignPowerFromPowerSupplyingDevice(this.existingPowerSupplyDeviceToSupplyPower);
                    }
                }
                else
                {
                    // A non-DIN node powers itself through PowerTLinkNode rather than through the
                    // stored supply directly.
                    tappedDevice.PowerTLinkNode();
                }
            }

            this.RefreshTTapsOnDragDrop = !this.RefreshTTapsOnDragDrop;
        }

        /// <summary>
        ///     Gets the ExpandAll command.
        /// </summary>
        public ICommand ExpandAllCommand { get; private set; }

        /// <summary>
        ///     Gets the CollapseAll command.
        /// </summary>
        public ICommand CollapseAllCommand { get; private set; }

        private void OnExpandAll(object parameter)
        {
            // Starts from a snapshot of the root chain's nodes; ExpandCollapseAll recurses into
            // T-tap branches from there.
            this.ExpandCollapseAll(this.selectedLinkModelView.RootTLinkModelView.TLinkNodeModelViewCollection.ToList().AsReadOnly(), true);
        }

        private void OnCollapseAll(object parameter)
        {
            // Same walk as OnExpandAll, with the flag set to false.
            this.ExpandCollapseAll(this.selectedLinkModelView.RootTLinkModelView.TLinkNodeModelViewCollection.ToList().AsReadOnly(), false);
        }

        /// <summary>
        ///     Gets the power all devices from power supply command.
        /// </summary>
        public ICommand PowerAllDevicesFromPowerSupplyCommand { get; private set; }

        /// <summary>
        ///     Determines whether this instance can power all devices from power supply with the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        private bool CanPowerAllDevicesFromPowerSupply(object parameter)
        {
            // Requires a power supplying node whose device still has power left; a null or other
            // parameter gives false.
            if (parameter is TLinkNodeModelView tLinkNode && tLinkNode.IsPowerSupplyingDeviceTLinkNode() && tLinkNode.DeviceModelView.RemainingPowerSupply > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Powers all devices from power supply.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void PowerAllDevicesFromPowerSupply(object parameter)
        {
            (parameter as TLinkNodeModelView).PowerAllDevicesFromPowerSupplyingDevice();
            // The node does the powering itself; the flip then refreshes the power displays.
            this.RefreshTTapsOnDragDrop = !this.RefreshTTapsOnDragDrop;
        }

        /// <summary>
        ///     Gets the Add Remove FCU Power On Link command.
        /// </summary>
        public ICommand AddRemoveFCUPowerOnLinkCommand { get; private set; }

        private bool CanExecuteAddRemoveFCUPowerOnLinkCommand(object parameter)
        {
            // Enabled only for nodes whose device view is a ControlStationDeviceModelView wrapping
            // a ControlStationDevice that has the FCU-control flag set. The null-conditional chain
            // turns any other parameter into false.
            var tappedDevice = (parameter as TLinkNodeModelView)?.DeviceModelView as ControlStationDeviceModelView;

            return tappedDevice?.Device is ControlStationDevice device && device.IsCommercialPalladiomThermostatWithFCUControl;
        }

        private void AddRemoveFCUPowerOnLink(object parameter)
        {
            var tappedDevice = (parameter as TLinkNodeModelView)?.DeviceModelView as ControlStationDeviceModelView;

            if (tappedDevice?.Device is ControlStationDevice device)
            {
                // Each execution inverts IncludeFCUPowerInLinkPDUCount, so running the command
                // twice restores the earlier setting.
                device.IncludeFCUPowerInLinkPDUCount = !device.IncludeFCUPowerInLinkPDUCount;
            }
        }

        #endregion Commands exposed for UI Controls

        /// <summary>
        ///     Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // After the base subscriptions, selection events are accepted only in the
            // LinkAssignment context, and each drag-drop communication type gets its own handler.
            base.ConfigureEventSubscriptions();

            // Subscribe to event to show selected object's properties.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnObjectSelected, args => args.UIContext == QuantumResiUIContext.LinkAssignment);

            // Subscribe to drag/drop events
            this.SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(
                OnMoveLinkAssignedItemToDaisyChain, DragDropCommunicationType.MoveLinkAssignedItemToDaisyChain);
            this.SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(
                OnMoveLinkAssignedItemToTTap, DragDropCommunicationType.MoveLinkAssignedItemToTTap);
            this.SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(
                OnMoveLinkAssignedItemToPowerSupplyingGroup, DragDropCommunicationType.MoveLinkAssignedItemInPowerSupplyingGroup);
            this.SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(
                OnMoveLinkAssignedItemToPowerSupplyOutput, DragDropCommunicationType.MoveLinkAssignedItemToPowerSupplyOutput);

            // Changes to the link's device collections, a new power supply from the
            // LinkAssignmentPowerSupplyView context, and input power supply changes all lead to
            // UpdateLinkDirectionArrows.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                UpdateLinkDirectionArrows, QuantumResiUICommunicationType.DeviceCollectionsOnLinkChanged);
            // Subscribe to event to unassign selected standalone devices.

            // Subscribe to add a power supply to an enclosure
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                info => UpdateLinkDirectionArrows(info),
                QuantumResiUICommunicationType.NewPowerSupplyAdded,
                info => info.UIContext == QuantumResiUIContext.LinkAssignmentPowerSupplyView);

            // The filter passes only events whose Data is a UIContext, which is what
            // UnassignMultipleStandaloneDevice needs; other deletion events are ignored.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                info => UnassignTTappedDevicesWithMultiSelect(info),
                QuantumResiUICommunicationType.LinkAssignmentsDeleted,
                info => info.Data is UIContext);

            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                info => UpdateLinkDirectionArrows(info),
                QuantumResiUICommunicationType.InputPowerSupplyChanged);
        }

        /// <summary>
        ///     Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // Each command wraps a private execute method and, where one is given, its can-execute
            // check. AddPowerSupply, ExpandAll, CollapseAll and AssignManualPowerSupply are built
            // with no check here, and AddPowerSupplyCommand takes a ModelViewBase parameter
            // instead of object.
            base.ConfigureCommands();

            this.UnassignStandaloneDeviceCommand =
                new DelegateCommand<object>(this.UnassignStandaloneDevice, this.CanUnassignStandaloneDevice);
            this.UnpowerDeviceFromPowerSupplyCommand =
                new DelegateCommand<object>(this.UnpowerStandaloneDevice, this.CanUnpowerStandaloneDevice);
            this.AddPowerSupplyCommand = new DelegateCommand<ModelViewBase>(this.AddPowerSupply);
            this.AddRemoveFCUPowerOnLinkCommand = new DelegateCommand<object>(AddRemoveFCUPowerOnLink, CanExecuteAddRemoveFCUPowerOnLinkCommand);
            this.ConverttoDaisyChainCommand =
                new DelegateCommand<object>(this.ConverttoDaisyChain, this.CanConverttoDaisyChain);
            this.ConverttoTTapCommand = new DelegateCommand<object>(this.ConverttoTTap, this.CanConverttoTTap);
            this.UnpowerAllDevicesFromPowerSupplyCommand = new DelegateCommand<object>(
                this.UnpowerAllDevicesFromPowerSupply, this.CanUnpowerAllDevicesFromPowerSupply);
            this.AssignPowerToPowerDrawingDeviceCommand = new DelegateCommand<object>(
                this.OnAssignPowerToPowerDrawingDevice, this.CanAssignPowerToPowerDrawingDevice);

            this.ExpandAllCommand = new DelegateCommand<object>(OnExpandAll);
            this.CollapseAllCommand = new DelegateCommand<object>(OnCollapseAll);

            this.PowerAllDevicesFromPowerSupplyCommand = new DelegateCommand<object>(
                this.PowerAllDevicesFromPowerSupply, this.CanPowerAllDevicesFromPowerSupply);

            // ManualPowerCommand and AssignManualPowerSupplyCommand form one two-step flow that
            // shares manualPowerSupplyDevice.
            this.ManualPowerCommand = new DelegateCommand<object>(this.SetManualPowerSupply, this.CanSetManualPowerSupply);

            this.AssignManualPowerSupplyCommand = new DelegateCommand<object>(this.AssignManualPowerSupply);
        }

        #region EventHandlers

        /// <summary>
        /// The argument is ignored. With no link selected there is no tree to refresh, so nothing
        /// is raised.
        /// </summary>
        private void UpdateLinkDirectionArrows(object args)
        {
            if (this.SelectedLinkModelView != null)
            {
                this.RefreshTTapsOnDragDrop = !this.RefreshTTapsOnDragDrop;
            }
        }

        /// <summary>
        /// Passes the event's Data, which the subscription filter guarantees is a UIContext, to the
        /// multi-select unassign.
        /// </summary>
        private void UnassignTTappedDevicesWithMultiSelect(UICommunicationEventArgs args)
        {
            this.UnassignMultipleStandaloneDevice(args.Data);
        }

        /// <summary>
        /// Dispatches by the selected object's type. A link node sets the node and, in some
        /// products, its link, while a link sets the link directly. Any other ModelViewBase that is
        /// not a TLinkNodeModelView clears both selections. Data that is not a ModelViewBase, or a
        /// TLinkNodeModelView not matched by the first two branches, leaves the selection as it is.
        /// </summary>
        private void OnObjectSelected(UIEventArgs args)
        {
            var linkNodeMV = args.Data as LinkNodeModelView;
            if (linkNodeMV != null)
            {
                this.OnLinkNodeModelViewSelected(args);
            }
            else if (args.Data is LinkModelView)
            {
                this.OnLinkModelViewSelected(args);
            }
            else if (args.Data is ModelViewBase && (args.Data as LinkNodeModelView) == null &&
                     (args.Data as LinkModelView) == null && (args.Data as TLinkNodeModelView) == null)
            {
                this.OnOtherModelViewSelected(args);
            }
        }

        private void OnLinkModelViewSelected(UIEventArgs args)
        {
            this.SetLinkModelViewAndLoadView(args.Data as LinkModelView);
        }

        private void OnLinkNodeModelViewSelected(UIEventArgs args)
        {
            var linkNodModelView = args.Data as LinkNodeModelView;
            if (linkNodModelView != null)
            {
                this.SetLinkNodeModelView(linkNodModelView);
            }
        }

        private void OnOtherModelViewSelected(UIEventArgs args)
        {
            // Clearing the node also detaches its property change listener through the setter.
            this.SelectedLinkModelView = null;
            this.SelectedModelView = null;
        }

        private void SelectedModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Runs when a property of the selected link node changes. Only a LinkType change, in
            // products where IsQuantumOrMyRoomProduct holds, reloads the link, which is taken from
            // the node's LinkAssignedTo.
            if (e.Value.PropertyName == "LinkType" && GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                this.SetLinkModelViewAndLoadView(this.SelectedModelView.LinkAssignedTo);
            }
        }

        #endregion EventHandlers

        /// <summary>
        ///     Sets the link model view and load view.
        /// </summary>
        /// <param name="linkModelView">The link model view.</param>
        private void SetLinkModelViewAndLoadView(LinkModelView linkModelView)
        {
            // A null link is ignored, so the previous selection stays.
            if (linkModelView != null)
            {
                this.SelectedLinkModelView = linkModelView;
            }
        }

        /// <summary>
        ///     Sets the link node model view.
        /// </summary>
        /// <param name="linkNodeModelView">The link node model view.</param>
        private void SetLinkNodeModelView(LinkNodeModelView linkNodeModelView)
        {
            // The node is stored first so its listener is attached. The link follows from
            // LinkAssignedTo only when IsQuantumOrMyRoomProduct holds; otherwise the selected link
            // stays as it was.
            if (linkNodeModelView != null)
            {
                this.SelectedModelView = linkNodeModelView;
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                {
                    this.SetLinkModelViewAndLoadView(linkNodeModelView.LinkAssignedTo);
                }
            }
        }

        /// <summary>
        ///     Selected LinkModelView
        /// </summary>
        private LinkModelView selectedLinkModelView;

        /// <summary>
        ///     Selected LinkNodeModelView
        /// </summary>
        private LinkNodeModelView selectedModelView;

        /// <summary>
        /// Set by SetManualPowerSupply; AssignManualPowerSupply uses it and then clears it.
        /// </summary>
        private DeviceModelViewBase manualPowerSupplyDevice;
        /// <summary>
        /// Backing field of RefreshTTapsOnDragDrop; only its changes matter, not its value.
        /// </summary>
        private bool refreshTTapsOnDragDrop;
        /// <summary>
        /// Set by CanAssignPowerToPowerDrawingDevice when it returns true, and read by
        /// OnAssignPowerToPowerDrawingDevice.
        /// </summary>
        private DeviceModelViewBase existingPowerSupplyDeviceToSupplyPower;

        /// <summary>
        ///     Gets the bool that forces a refresh bewtween T-Taps.
        /// </summary>
        /// <value>
        ///     A bool that changes when T-Taps need a manual refresh
        /// </value>
        public bool RefreshTTapsOnDragDrop
        {
            get => this.refreshTTapsOnDragDrop;
            private set
            {
                // Every caller passes the negated current value, so this test always passes and
                // both notifications are raised on each flip.
                if (this.refreshTTapsOnDragDrop != value)
                {
                    this.refreshTTapsOnDragDrop = value;
                    this.RaisePropertyChangedEvent("RefreshTTapsOnDragDrop");

                    //The RefreshTTapsOnDragDrop property feeds into the converters used to
                    //add new power supplies or update the various power Status across the design screen.
                    //The classes list doesn't have an On<x>Changed method to so that widgets will refresh when
                    //power is changed.
                    //Raising property changed here we don't have to add OnRefreshTTapsOnDragDropChanged() to the classes
                    this.RaisePropertyChangedEvent("SelectedLinkModelView");
                }
            }
        }

        /// <summary>
        ///     Gets the Selected Link Model View.
        /// </summary>
        /// <value>
        ///     The selected mode view.
        /// </value>
        public LinkModelView SelectedLinkModelView
        {
            get => this.selectedLinkModelView;
            private set
            {
                // The notification is raised only when a different link is set, so selecting the
                // same link again causes no refresh.
                if (this.selectedLinkModelView != value)
                {
                    this.selectedLinkModelView = value;
                    this.RaisePropertyChangedEvent("SelectedLinkModelView");
                }
            }
        }

        /// <summary>
        ///     Gets the Selected Model View.
        /// </summary>
        /// <value>
        ///     The selected mode view.
        /// </value>
        public LinkNodeModelView SelectedModelView
        {
            get => this.selectedModelView;
            private set
            {
                if (this.selectedModelView != value)
                {
                    // The listener moves with the selection. It is removed from the old node
                    // before the field changes and added to the new one afterwards, so only the
                    // current node's property changes reach SelectedModelView_PropertyChanged.
                    if (this.selectedModelView != null)
                    {
                        this.RemovePropertyChangeListener(this.selectedModelView, this.SelectedModelView_PropertyChanged);
                    }

                    this.selectedModelView = value;

                    if (this.selectedModelView != null)
                    {
                        this.AddPropertyChangeListener(this.selectedModelView, this.SelectedModelView_PropertyChanged);
                    }

                    this.RaisePropertyChangedEvent("SelectedModelView");
                }
            }
        }

        #region Drag/Drop event handlers

        /// <summary>
        ///     Called when drag drop event is received to move a link assigned item to daisy chain successfully
        /// </summary>
        /// <param name="args">Event arguments</param>
        private void OnMoveLinkAssignedItemToDaisyChain(DragDropEventArgs args)
        {
            // Moves the dragged node into the chain that holds the drop target, by default at the
            // target's Index. Nothing happens when there is no drop position or no root tree.
            if (this.SelectedLinkModelView.RootTLinkModelView != null)
            {
                if (args.DragDropData.DropPosition != null)
                {
                    var draggedDevice = args.DragDropData.DraggedItem as TLinkNodeModelView;
                    var droppedOnDevice = args.DragDropData.DropPosition as TLinkNodeModelView;
                    var insertIndex = droppedOnDevice.Index;

                    // If we are moving left of the first item, target position stays the same and device is moved before the target item
                    if (droppedOnDevice.IsFirstTLinkNodeInParentChain && args.DragDropData.IsBeforeTargetPosition)
                    {
                        insertIndex = 0;
                    }
                    // If target is a power supply node, but power group is collapsed, then must not insert device in the middle of power group count items
                    else if (droppedOnDevice.IsPowerSupplyingDeviceTLinkNode() &&
                        !droppedOnDevice.IsExpanded[QuantumResiUIContext.LinkAssignedItemTree])
                    {
                        // Example: dropped on a collapsed supply node with Index 3 and a power
                        // group of 2 nodes, the insert index becomes 5, so the node lands after
                        // the hidden group.
                        var powerGroupCount = droppedOnDevice.PowerGroupForPowerSupplyDevice.Count;
                        insertIndex = insertIndex + powerGroupCount;
                    }

                    // The target chain is the drop target's parent, so the move can also carry the
                    // node into a different chain.
                    this.SelectedLinkModelView.RootTLinkModelView.MoveTLinkNodeToDaisyChain(draggedDevice, droppedOnDevice.ParentModelView as TLinkModelView, insertIndex);
                    this.RefreshTTapsOnDragDrop = !this.RefreshTTapsOnDragDrop;
                }
            }
        }

        /// <summary>
        ///     Called when drag drop event is received to move a link assigned item to T-Tap successfully
        /// </summary>
        /// <param name="args">Event arguments</param>
        private void OnMoveLinkAssignedItemToTTap(DragDropEventArgs args)
        {
            // Same index rule as the daisy-chain drop, but with no special case for dropping
            // before the first node, and the node is inserted as a T-tap.
            if (args.DragDropData.DropPosition != null)
            {
                var draggedDevice = args.DragDropData.DraggedItem as TLinkNodeModelView;
                var droppedOnDevice = args.DragDropData.DropPosition as TLinkNodeModelView;
                var insertIndex = droppedOnDevice.Index;

                if (droppedOnDevice.IsPowerSupplyingDeviceTLinkNode() &&
                    !droppedOnDevice.IsExpanded[QuantumResiUIContext.LinkAssignedItemTree])
                {
                    var powerGroupCount = droppedOnDevice.PowerGroupForPowerSupplyDevice.Count;
                    insertIndex = insertIndex + powerGroupCount;
                }

                this.SelectedLinkModelView.RootTLinkModelView.MoveTLinkNodeToTTap(draggedDevice, droppedOnDevice.ParentModelView as TLinkModelView, insertIndex);
                this.RefreshTTapsOnDragDrop = !this.RefreshTTapsOnDragDrop;
            }
        }

        /// <summary>
        ///     Called when drag drop event is received to move a link assigned item to Common TLink successfully
        /// </summary>
        /// <param name="args">Event arguments</param>
        private void OnMoveLinkAssignedItemToPowerSupplyingGroup(DragDropEventArgs args)
        {
            // A processor or a single-output supply takes the node into its own chain. A supply
            // with several outputs gets the node appended to the first output that passes
            // CheckIfPowerAvailableOnPowerSupplyOutput; if none passes, nothing moves.
            if (args.DragDropData.DropPosition != null)
            {
                var draggedDevice = args.DragDropData.DraggedItem as TLinkNodeModelView;
                var droppedOnDevice = args.DragDropData.DropPosition as TLinkNodeModelView;

                // If we drop on power supplying node, target position is last within power group.
                if (droppedOnDevice.DeviceModelView.IsProcessor ||
                    droppedOnDevice.DeviceModelView.PowerSupplyOutputModelViewCollection.Count == 1)
                {
                    var insertIndex = droppedOnDevice.Index;
                    var powerGroupCount = droppedOnDevice.PowerGroupForPowerSupplyDevice.Count;
                    // Example: target Index 2 with a power group of 3 gives insert index 5.
                    insertIndex = insertIndex + powerGroupCount;
                    this.SelectedLinkModelView.RootTLinkModelView.MoveTLinkNodeToDaisyChain(draggedDevice, droppedOnDevice.ParentModelView as TLinkModelView, insertIndex);
                }
                else if (droppedOnDevice.DeviceModelView.PowerSupplyOutputModelViewCollection.Count > 1)
                {
                    // Outputs are tried in collection order, and the method returns after the
                    // first move, so at most one output receives the node.
                    foreach (PowerSupplyTLinkModelView tLinkModelView in droppedOnDevice.TLinkModelViewCollection)
                    {
                        if (this.CheckIfPowerAvailableOnPowerSupplyOutput(draggedDevice, tLinkModelView.PowerSupplyOutputModelView))
                        {
                            this.SelectedLinkModelView.RootTLinkModelView.MoveTLinkNodeToDaisyChain(draggedDevice,
                                tLinkModelView as TLinkModelView,
                                tLinkModelView.TLinkNodeModelViewCollection.Count);

                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether the output can take the dragged node. A daisy-chain node needs a device
        /// that draws link power, fits the output's remaining power and is compatible with the
        /// output's supply device. A T-tap node is measured as a whole against the output's parent
        /// device: any error code fails, and remaining power must be strictly greater, so 10
        /// remaining against 10 required fails. Other node types give false.
        /// </summary>
        private bool CheckIfPowerAvailableOnPowerSupplyOutput(TLinkNodeModelView sourceTLinkNodeModelView, PowerSupplyOutputModelView powerSupplyOutput)
        {
            var alreadyPowered = false;
            PowerRequiredByTTapErrorCode errorCode = default;

            if (sourceTLinkNodeModelView.TLinkNodeType == TLinkNodeType.DaisyChain)
            {
                if (powerSupplyOutput.IsRemainingPowerAvailableForDevice(sourceTLinkNodeModelView.DeviceModelView) &&
                    sourceTLinkNodeModelView.DeviceModelView.PowerDrawFromLink > 0 &&
                    powerSupplyOutput.IsRemainingPowerAvailableForDevice(sourceTLinkNodeModelView.DeviceModelView) &&
                    sourceTLinkNodeModelView.DeviceModelView.IsDeviceCompatibleWithPowerSupply(powerSupplyOutput.PowerSupplyDevice))
                {
                    alreadyPowered = true;
                }
            }
            else if (sourceTLinkNodeModelView.TLinkNodeType == TLinkNodeType.TTap)
            {
                var powerRequiredByTTap = sourceTLinkNodeModelView.GetPowerRequiredByTTapAndVerifyIsCompatibleWithPowerSupplyingDevice(
                    powerSupplyOutput.ParentModelView as DeviceModelViewBase, out errorCode);

                if (errorCode == PowerRequiredByTTapErrorCode.NoError && powerSupplyOutput.RemainingPowerSupply > powerRequiredByTTap)
                {
                    alreadyPowered = true;
                }
            }

            return alreadyPowered;
        }

        /// <summary>
        ///     This method receives request to move link assigned item to Power Supply Output
        /// </summary>
        /// <param name="args">Event arguments</param>
        private void OnMoveLinkAssignedItemToPowerSupplyOutput(DragDropEventArgs args)
        {
            // The dragged item and the drop position must both have the expected types and pass
            // the power check; the node is then appended after the output's last node.
            if (args.DragDropData.DropPosition != null)
            {
                var draggedDevice = args.DragDropData.DraggedItem as TLinkNodeModelView;
                var droppedOnDevice = args.DragDropData.DropPosition as PowerSupplyTLinkModelView;

                if (draggedDevice != null && droppedOnDevice != null &&
                    this.CheckIfPowerAvailableOnPowerSupplyOutput(draggedDevice, droppedOnDevice.PowerSupplyOutputModelView))
                {
                    this.SelectedLinkModelView.RootTLinkModelView.MoveTLinkNodeToDaisyChain(draggedDevice, droppedOnDevice,
                        droppedOnDevice.TLinkNodeModelViewCollection.Count);
                }
            }
        }

        /// <summary>
        /// Walks one chain level. A power supplying node gets the flag, and so do its outputs when
        /// it has more than one. A T-tap node gets the flag only if its first branch holds more
        /// than one node, and that branch is always walked. Other nodes are left as they are, and
        /// the contents of a supply's outputs are not walked.
        /// </summary>
        private void ExpandCollapseAll(IReadOnlyCollection<TLinkNodeModelView> tLinkNodesToExpand, bool isExpand)
        {
            if (tLinkNodesToExpand != null)
            {
                foreach (var tLinkNode in tLinkNodesToExpand)
                {
                    // first process which Power supplying nodes are collapsed/expanded
                    if (tLinkNode.IsPowerSupplyingDeviceTLinkNode())
                    {
                        tLinkNode.IsExpanded[QuantumResiUIContext.LinkAssignedItemTree] = isExpand;
                        if (tLinkNode.DeviceModelView.PowerSupplyOutputModelViewCollection.Count > 1)
                        {
                            foreach (var powerSupply in tLinkNode.DeviceModelView.PowerSupplyOutputModelViewCollection)
                            {
                                powerSupply.IsExpanded[QuantumResiUIContext.LinkAssignedItemTree] = isExpand;
                            }
                        }
                    }
                    else if (tLinkNode.TLinkNodeType == TLinkNodeType.TTap)
                    {
                        if (tLinkNode.TLinkModelViewCollection[0].TLinkNodeModelViewCollection.Count > 1)
                        {
                            tLinkNode.IsExpanded[QuantumResiUIContext.LinkAssignedItemTree] = isExpand;
                        }

                        // Only the first branch of a T-tap is visited, and it is copied to a
                        // read-only list before recursing, so the walk reads a snapshot.
                        this.ExpandCollapseAll(
                            tLinkNode.TLinkModelViewCollection[0].TLinkNodeModelViewCollection.ToList().AsReadOnly(), isExpand);
                    }
                }
            }
        }

        #endregion Drag/Drop event handlers
    }
}
