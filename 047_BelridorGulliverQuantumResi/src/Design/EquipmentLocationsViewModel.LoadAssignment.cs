/*
 * Handles the assignment side of the equipment-location screen: it puts selected loads, emitters,
 * areas and network-powered devices onto the chosen enclosure's links, ports or processor, and
 * picks the next free slot or loop after each one. The Assign methods read the screen's shared
 * selection (SelectedEnclosureModelView, its SelectedAccessor, SelectedLoadLinkAssignment,
 * SelectedPoEPort) and move it forward as they go. Each successful item goes through
 * RefreshSuccessfulAssignment. Business-rule failures arrive as PreValidationException and are
 * shown in an error dialog. The event handlers filter interface-cell edits, work out where a
 * dropped piece of equipment goes, add it, and rebuild ESN assignments after a paste.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        #region Assign

        /// <summary>
        /// Assigns switch legs first and then emitters, and returns false if either step reports
        /// failure. While it runs it listens for interface changes so it can show the PHPM warning
        /// once, at the end.
        /// </summary>
        private bool AssignLoads(List<DomainObjectModelViewBase> toBeAssignedItems, bool resetSelectedAccessor)
        {
            // The handler is subscribed only for the length of this call and is removed in the
            // finally block, so the warning flag only picks up changes made during this
            // assignment.
            EventHandler<AssignedInterfaceChangedEventArgs> handler = (sender, e) => OnAssignedInterfaceChanged(e);
            DomainDeviceBase.OnAssignedInterfaceChanged -= handler;
            DomainDeviceBase.OnAssignedInterfaceChanged += handler;

            bool result = true;
            // Switch legs are taken from the items before any emitter work starts. The result of
            // that step is carried forward and combined below with &=, so a false from switch legs
            // stays false even when the emitters succeed.
            var switchLegs = GetSwitchLegsToAssignAndSetTargetAssignmentType(toBeAssignedItems);
            try
            {
                if (switchLegs.Any())
                {
                    result = AssignSwitchLegs(switchLegs, resetSelectedAccessor);
                }

                var emittersFromTransitionZones = toBeAssignedItems.OfType<EmitterModelView>();
                var zones = toBeAssignedItems.OfType<ChromaZoneModelView>();
                // Emitters can be selected directly or reached through a selected zone. Union
                // drops an emitter that arrives both ways, so it is not assigned twice.
                emittersFromTransitionZones = emittersFromTransitionZones.Union(zones.SelectMany(zone => zone.AssignableEmitterModelViewCollection));
                // Only emitters that have no emitter controller are assigned to a link.
                var emitterModelViews = emittersFromTransitionZones.Where(e => e.EmitterControllerModelView == null);
                if (emitterModelViews.Any())
                {
                    result &= AssignEmitters(emitterModelViews);
                }
            }
            finally
            {
                // Runs even when an assignment throws, so the user still sees the warning for
                // changes already made. The flag is then reset so the next batch starts clean.
                if (canShowPHPMWarning)
                {
                    var message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PHPMWarningMessage);
                    MessageDialogService.ShowInformation(message);
                    canShowPHPMWarning = false;
                }
                DomainDeviceBase.OnAssignedInterfaceChanged -= handler;
            }
            return result;
        }

        /// <summary>
        /// Latches the flag to true the first time a change raises the PHPM count. Only AssignLoads
        /// clears it.
        /// </summary>
        private void OnAssignedInterfaceChanged(AssignedInterfaceChangedEventArgs e)
        {
            if (!canShowPHPMWarning && QuantumResiUtilities.IsPHPMCountIncreased(e))
            {
                canShowPHPMWarning = true;
            }
        }

        /// <summary>
        /// Does nothing and returns false when no load-link slot is selected. Otherwise the work is
        /// wrapped in BeginAssignment and EndAssignment.
        /// </summary>
        private bool AssignEmitters(IEnumerable<EmitterModelView> emitters)
        {
            bool result = false;
            BeginAssignment();
            if (SelectedLoadLinkAssignment != null)
            {
                result = AssignEmittersOnLink(emitters);
            }
            EndAssignment();
            return result;
        }

        /// <summary>
        /// Puts each emitter on the selected link and then moves the selection to the next empty
        /// slot. The returned value reflects only the last attempt to find a free slot.
        /// </summary>
        private bool AssignEmittersOnLink(IEnumerable<EmitterModelView> emitters)
        {
            bool result = true;
            foreach (var emitter in emitters)
            {
                try
                {
                    if (emitter.EmitterControllerModelView != null)
                    {

                        // An emitter that already has a controller ends the whole batch with
                        // false, and any emitters after it are not processed.
                        return false;
                    }

                    emitter.AssignToLink(SelectedLoadLinkAssignment.LinkModelView);
                    RefreshSuccessfulAssignment(emitter);
                    result = SelectNextLoadLinkAssignment();
                }
                catch (PreValidationException e)
                {
                    // Only a link-on-loop error during filtered multiple assignment is shown and
                    // stops the loop. Any other PreValidationException is swallowed and the next
                    // emitter is tried.
                    if (e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.LinkOnLoopError &&
                        assignmentType == AssignmentType.FilteredMultipleAssignment)
                    {
                        MessageDialogService.ShowError(e.Message);
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Works out the ballast link accessor, whether it is selected directly or inside a
        /// composite accessor. It then selects the first load-link assignment that has no load, and
        /// returns false when every slot is filled. It expects the resolved accessor to be a
        /// BallastLinkAccessor.
        /// </summary>
        private bool SelectNextLoadLinkAssignment()
        {
            BallastLinkAccessor ballAssesor = null;

            if (SelectedEnclosureModelView.IsCompositeAccessorSelected)
            {
                ballAssesor = ((CompositeAccessor)SelectedEnclosureModelView.SelectedAccessor).SelectedAccessor as BallastLinkAccessor;
            }
            else
            {
                ballAssesor = SelectedEnclosureModelView.SelectedAccessor as BallastLinkAccessor;
            }

            var nextAssignment = ballAssesor.LoadLinkAssignmentCollection.FirstOrDefault(la => la.LoadModelView == null);

            if (nextAssignment != null)
            {
                SelectedLoadLinkAssignment = nextAssignment;
                SelectedLoadLinkAssignment.IsSelected[UIContext] = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Assigns leaf areas to the first integration port, and only when the selected device is a
        /// QSNWC1A. For any other device it returns true without assigning anything.
        /// </summary>
        private bool AssignAreasToIntegrationPort(List<AreaModelView> areas)
        {
            if (SelectedEnclosureDeviceModelView != null && SelectedEnclosureDeviceModelView.EnclosureDeviceType == EnclosureDeviceType.QSNWC1A)
            {
                var integrationPortModelView = SelectedEnclosureDeviceModelView.IntegrationPortModelViewCollection[0];

                foreach (var area in areas)
                {
                    // Non-leaf areas are walked recursively through their child areas. A failure
                    // anywhere below returns false for the whole call.
                    if (!area.IsLeaf)
                    {
                        if (AssignAreasToIntegrationPort(area.AreaModelViewCollection.ToList()))
                        {
                            continue;
                        }
                        return false;
                    }
                    // Areas already associated with the port are skipped, so repeating an
                    // assignment adds no duplicates.
                    if (integrationPortModelView.IntegrationPortAreaAssociationModelViewCollection.Where(i => i.AreaModelViewAssignedTo == area).Count() == 0)
                    {
                        try
                        {
                            integrationPortModelView.AddNewIntegrationPortAreaAssociation(area);
                            RefreshSuccessfulAssignment(area);
                        }
                        catch (PreValidationException ex)
                        {
                            MessageDialogService.ShowError(ex.Message);
                            // The first rejected area stops processing. Areas added before it stay
                            // assigned.
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Only acts while a PoE connection accessor is selected, and only for devices that allow
        /// PoE assignment. After each device it moves SelectedPoEPort on, and it stops once no
        /// further port can be selected.
        /// </summary>
        private bool AssignDevicesOnPoE(List<DeviceGroupModelViewBase> deviceModelViews)
        {
            bool result = true;

            if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.SelectedAccessor is PoEConnectionAccessor)
            {
                foreach (var device in deviceModelViews.Where(device => device.CanAssignOnPoE))
                {
                    try
                    {
                        // A device with no available PoE ports of its own has each of its
                        // unassigned connectables attached to the selected port. Otherwise only
                        // its first available port is attached.
                        if (!device.AvailablePoEPorts.Any())
                        {
                            foreach (var connectable in device.PoEConnectableModelViews.Where(connectable => connectable.PoEPortAssignedTo == null))
                            {
                                AssignOnPoE(SelectedPoEPort, connectable);
                            }
                        }
                        else
                        {
                            AssignOnPoE(SelectedPoEPort, device.AvailablePoEPorts.FirstOrDefault());
                        }

                        // Raises notifications on both the enclosure and the device so the bound
                        // port lists and the AssignedTo display refresh after the change.
                        SelectedEnclosureModelView.OnPropertyChanged("AvailablePoEPorts");
						SelectedEnclosureModelView.OnPropertyChanged("AvailablePoEPortsForBuildingNetwork");
						device.OnPropertyChanged("AvailablePoEPorts");
						device.OnPropertyChanged("AvailablePoEPortsForBuildingNetwork");
						device.OnPropertyChanged("AssignedTo");

						RefreshSuccessfulAssignment(device);

                        if (!SelectNextAssignment(SelectedPoEPort))
                        {
                            result = false; 
							break;
                        }
                    }
                    catch (PreValidationException e)
                    {
                        // A rejected device is reported and marks the result false, but the loop
                        // goes on to the next device.
                        MessageDialogService.ShowError(e.Message);
                        result = false;
                    }
                }
            }

            // Raised on every call so the unassign command re-evaluates whether it can run, even
            // when nothing was assigned.
            RaiseCanExecuteChanged(UnassignEnclosureFromPoECommand);

            return result;
        }

        /// <summary>
        /// Does nothing quietly when either the port or the connectable is null, for example when a
        /// device has no available ports.
        /// </summary>
        private void AssignOnPoE(PoEPortModelView poEPortModelView, IPoEPortConnectableModelView poEPortConnectable)
        {
            if (poEPortModelView != null && poEPortConnectable != null)
            {
                poEPortModelView.AssignPoEPortConnectable(poEPortConnectable);
            }
        }

        /// <summary>
        /// Assigns leaf areas as control areas of the selected device, but only when it is a
        /// QSNXPR1A or QSNXPR1X processor. Any other device returns true without change.
        /// </summary>
        private bool AssignAreasToDeivce(List<AreaModelView> areas)
        {
            bool canExecute = SelectedEnclosureDeviceModelView != null;
            var processorTypes = new List<EnclosureDeviceType>(2) { EnclosureDeviceType.QSNXPR1A, EnclosureDeviceType.QSNXPR1X };
            if (canExecute && (processorTypes.Contains(SelectedEnclosureDeviceModelView.EnclosureDeviceType)))
            {
                foreach (var area in areas)
                {
                    if (!area.IsLeaf)
                    {
                        if (AssignAreasToDeivce(area.AreaModelViewCollection.ToList()))
                        {
                            continue;
                        }
                        return false;
                    }
                    // An area whose Area is already in the control-area collection is skipped.
                    if (SelectedEnclosureDeviceModelView.ControlAreaCollection.Where(i => i == area.Area).Count() == 0)
                    {
                        try
                        {
                            SelectedEnclosureDeviceModelView.AssignAreaAssociation(area.Area);
                            RefreshSuccessfulAssignment(area);
                            // After each assignment the first button group row is selected, so
                            // that collection must not be empty.
                            SetSelectedRow(selectedEnclosureModelView.AllButtonGroupCollection[0]);
                        }
                        catch (PreValidationException ex)
                        {
                            MessageDialogService.ShowError(ex.Message);
                            return false;
                        }
                    }
                }
            }
            return true;

        }

        /// <summary>
        /// Sets IsFireSuccessfulAssignmentRequired to true by default. It turns false only when
        /// both assignments exist and differ in parent device type, secondary type or DRP-module
        /// CCO flag. Both parents must be EnclosureDeviceModelView instances.
        /// </summary>
        private void CanFireSuccessfullAssignment(EnclosureAssignment CurrentEnclosureAssignment, EnclosureAssignment NextEnclosureAssignment)
        {
            this.IsFireSuccessfulAssignmentRequired = true;

            if (CurrentEnclosureAssignment.Assignment != null && NextEnclosureAssignment.Assignment != null)
            {
                var CurrentEnclosureDeviceMOV = CurrentEnclosureAssignment.Assignment.ParentModelView as EnclosureDeviceModelView;
                var NextEnclosureAssignmentDeviceMOV = NextEnclosureAssignment.Assignment.ParentModelView as EnclosureDeviceModelView;
                if (CurrentEnclosureDeviceMOV.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType !=
                    NextEnclosureAssignmentDeviceMOV.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType || CurrentEnclosureAssignment.Assignment.IsDRPModuleCCOAssignment != NextEnclosureAssignment.Assignment.IsDRPModuleCCOAssignment ||
                    CurrentEnclosureDeviceMOV.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType != NextEnclosureAssignmentDeviceMOV.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType)
                {
                    this.IsFireSuccessfulAssignmentRequired = false;
                }
            }
        }

        /// <summary>
        /// Reads the switch-leg accessors in a composite accessor as pairs by index, 0 with 1 and 2
        /// with 3. It returns the partner's assignments once the current accessor's last assignment
        /// holds the maximum number of switch legs on its link.
        /// </summary>
        private List<EnclosureAssignment> GetAssignmentsForDinRail()
        {
            var compositeAccessor = SelectedEnclosureModelView.SelectedAccessor as CompositeAccessor;
            List<EnclosureAssignment> enclosureAssignments = (compositeAccessor.SelectedAccessor as SwitchLegAccessorForDRPM).EnclosureAssignments;
            var currentIndex = compositeAccessor.ObservableAccessors.IndexOf(compositeAccessor.SelectedAccessor);
            // Even indexes pair with the next index and odd ones with the previous. For example, 2
            // gives 3 and 3 gives 2.
            var nextAccessorIndex = (currentIndex % 2 == 0) ? currentIndex + 1 : currentIndex - 1;

            // Only the last assignment is checked, so the current accessor must have at least one.
            if (IsMaximumNumberOfSwitchlegOnLinkAssigned(enclosureAssignments[enclosureAssignments.Count - 1]))
            {
                currentIndex = nextAccessorIndex;
            }
            return (compositeAccessor.ObservableAccessors[currentIndex] as SwitchLegAccessorForDRPM).EnclosureAssignments;
        }

        /// <summary>
        /// Picks which of the enclosure's two loops supplies the next assignment. An assignment not
        /// found on loop 1 is treated as being on loop 2. Target types not listed in the switch
        /// return null.
        /// </summary>
        private List<EnclosureAssignment> GetNextAvailableLoopForEsn(EnclosureAssignment currentEnclosureAssignment)
        {
            List<EnclosureAssignment> nextAssignments = null;
            switch (TargetAssignmentType)
            {
                case AssignmentTypeEnum.CCA_15Amp_PerLine:
                    if (SelectedEnclosureModelView.EnclosureAssignmentsOnLoop1.Contains(currentEnclosureAssignment))
                    {
                        // For 15 A per-line loads a loop with more than 64 assignments hands over
                        // to the other loop. For example, 65 entries on loop 1 moves to loop 2,
                        // while 64 entries stays on loop 1.
                        if (SelectedEnclosureModelView.EnclosureAssignmentsOnLoop1.Count > 64)
                        {
                            nextAssignments = SelectedEnclosureModelView.EnclosureAssignmentsOnLoop2;
                        }
                        else
                        {
                            nextAssignments = SelectedEnclosureModelView.EnclosureAssignmentsOnLoop1;
                        }
                    }
                    else
                    {
                        if (SelectedEnclosureModelView.EnclosureAssignmentsOnLoop2.Count > 64)
                        {
                            nextAssignments = SelectedEnclosureModelView.EnclosureAssignmentsOnLoop1;
                        }
                        else
                        {
                            nextAssignments = SelectedEnclosureModelView.EnclosureAssignmentsOnLoop2;
                        }
                    }
                    break;
                // These types always stay on the loop that holds the current assignment.
                case AssignmentTypeEnum.CCA_20Amp_PerLine:
                case AssignmentTypeEnum.SwitchLegOnButton:
                case AssignmentTypeEnum.CCO_OnDemand:
                    if (SelectedEnclosureModelView.EnclosureAssignmentsOnLoop1.Contains(currentEnclosureAssignment))
                    {
                        nextAssignments = SelectedEnclosureModelView.EnclosureAssignmentsOnLoop1;
                    }
                    else
                    {
                        nextAssignments = SelectedEnclosureModelView.EnclosureAssignmentsOnLoop2;
                    }
                    break;
            }
            return nextAssignments;
        }

        /// <summary>
        /// For 15 A per-line loads it stays on the selected switch-leg accessor while it holds the
        /// assignment and has fewer than 64 loads. Otherwise it searches the other accessors. Other
        /// listed types return the current accessor's assignments only when it holds the
        /// assignment; anything else returns null.
        /// </summary>
        private List<EnclosureAssignment> GetNextAvailableLoopForQP2(EnclosureAssignment enclsoureAssignment)
        {
            List<EnclosureAssignment> nextAssignments = null;
            var switchLegAccessor = SelectedEnclosureModelView.SelectedAccessor as SwitchLegAccessor;
            if (switchLegAccessor != null)
            {
                switch (TargetAssignmentType)
                {
                    case AssignmentTypeEnum.CCA_15Amp_PerLine:
                        if (switchLegAccessor.EnclosureAssignments.Contains(enclsoureAssignment) &&
                            switchLegAccessor.AssignedLoadCount < 64)
                        {
                            nextAssignments = switchLegAccessor.EnclosureAssignments;
                        }
                        else
                        {
                            // Walks the accessors in a circle starting after the current one, with
                            // the current accessor checked last. With 4 accessors and current
                            // index 2 the order is 3, 0, 1, 2. If none has room the result stays
                            // null.
                            int currentIndex = SelectedEnclosureModelView.Accessors.IndexOf(switchLegAccessor);
                            int nextIndex = currentIndex + 1;
                            while (nextAssignments == null)
                            {
                                if (nextIndex >= SelectedEnclosureModelView.Accessors.Count)
                                {
                                    nextIndex = 0;
                                }
                                var nextSwitchLegAccessor = SelectedEnclosureModelView.Accessors[nextIndex] as SwitchLegAccessor;
                                if (nextSwitchLegAccessor != null && nextSwitchLegAccessor.AssignedLoadCount < 64)
                                {
                                    // Finding a match also changes the enclosure's selected
                                    // accessor, so callers see the new accessor selected.
                                    SelectedEnclosureModelView.SelectedAccessor = nextSwitchLegAccessor;
                                    nextAssignments = nextSwitchLegAccessor.EnclosureAssignments;
                                }
                                if (nextIndex == currentIndex)
                                {
                                    break;
                                }
                                nextIndex++;
                            }
                        }

                        break;

                    case AssignmentTypeEnum.CCA_20Amp_PerLine:
                    case AssignmentTypeEnum.SwitchLegOnButton:
                    case AssignmentTypeEnum.CCO_OnDemand:
                        if (switchLegAccessor.EnclosureAssignments.Contains(enclsoureAssignment))
                        {
                            nextAssignments = switchLegAccessor.EnclosureAssignments;
                        }
                        break;
                }
            }
            return nextAssignments;
        }

        /// <summary>
        /// Same circular search as for QP2, but only for 15 A per-line loads. It adds a zone limit:
        /// the link's assigned zone nodes must not exceed the accessor's MaximumZones.
        /// </summary>
        private List<EnclosureAssignment> GetNextAvailableLoopForDali(EnclosureAssignment enclosureAssignment)
        {
            List<EnclosureAssignment> nextAssignments = null;
            var switchLegAccessor = SelectedEnclosureModelView.SelectedAccessor as SwitchLegAccessor;
            if (switchLegAccessor != null && TargetAssignmentType == AssignmentTypeEnum.CCA_15Amp_PerLine)
            {
                if (switchLegAccessor.EnclosureAssignments.Contains(enclosureAssignment) && switchLegAccessor.AssignedLoadCount < 64 && enclosureAssignment.LinkModelView.AssignedZoneNodes.Count <= switchLegAccessor.MaximumZones)
                {
                    nextAssignments = switchLegAccessor.EnclosureAssignments;
                }
                else
                {
                    int currentIndex = SelectedEnclosureModelView.Accessors.IndexOf(switchLegAccessor);
                    int nextIndex = currentIndex + 1;
                    while (nextAssignments == null)
                    {
                        if (nextIndex >= SelectedEnclosureModelView.Accessors.Count)
                        {
                            nextIndex = 0;
                        }
                        var nextSwitchLegAccessor = SelectedEnclosureModelView.Accessors[nextIndex] as SwitchLegAccessor;
                        // A candidate must have at least one assignment, because only its first
                        // assignment's link is checked against the zone limit.
                        if (nextSwitchLegAccessor != null && nextSwitchLegAccessor.AssignedLoadCount < 64 && nextSwitchLegAccessor.EnclosureAssignments.Count > 0 && nextSwitchLegAccessor.EnclosureAssignments[0].LinkModelView.AssignedZoneNodes.Count <= nextSwitchLegAccessor.MaximumZones)
                        {
                            SelectedEnclosureModelView.SelectedAccessor = nextSwitchLegAccessor;
                            nextAssignments = nextSwitchLegAccessor.EnclosureAssignments;
                        }
                        if (nextIndex == currentIndex)
                        {
                            break;
                        }
                        nextIndex++;
                    }
                }
            }
            return nextAssignments;
        }

        #endregion

        #region Event Handler

        private void CloseAvailableComponentsPopup(object args)
        {
            IsAvailableComponentsPopupOpen = false;
        }

        /// <summary>
        /// Expects exactly three values, in the order new value, old value and row data context.
        /// Any other parameter is ignored.
        /// </summary>
        private void InterfaceUpdated(object parameters)
        {
            if (parameters != null && parameters is List<object>)
            {
                List<object> parameterList = parameters as List<object>;
                if (parameterList.Count == 3)
                {
                    var eventArgs = new DataGridCellArgs
                    {
                        ColumnIdentifier = InterfaceColumn,
                        NewValue = parameterList[0],
                        OldValue = parameterList[1],
                        DataContext = parameterList[2]
                    };
                    // ModelInfo values count as unchanged when their Ids match, even if they are
                    // different instances.
                    if (eventArgs.NewValue is ModelInfo && eventArgs.OldValue is ModelInfo)
                    {
                        if (((ModelInfo)eventArgs.NewValue).Id == ((ModelInfo)eventArgs.OldValue).Id)
                        {
                            return;
                        }
                    }
                    else
                    {
                        // Other values are unchanged when Equals holds or when both are null.
                        // Clearing a value (new null, old set) still counts as an edit.
                        if ((eventArgs.NewValue != null) && eventArgs.NewValue.Equals(eventArgs.OldValue))
                        {
                            return;
                        }
                        if ((eventArgs.NewValue == null) && (eventArgs.OldValue == null))
                        {
                            return;
                        }
                    }
                    OutputGridModified(eventArgs);
                }
            }
        }

        /// <summary>
        /// Adds the selected model to the selected area. If the area is excluded from Vue, the
        /// device is controllable and the user declines the prompt, nothing is added.
        /// </summary>
        private void AddNewEquipmentLocation(object parameter)
        {
            if (SelectedArea.IsAreaExcludedFromVue() && ExcludedAreaFromVueHelper.IsDeviceControllable(SelectedModelInfo) && !ExcludedAreaFromVueHelper.GetUserResponse())
            {
                return;
            }
            // By default the new equipment goes at the end of the area's enclosure list.
            int index = SelectedArea.EnclosureModelViewCollection.Count;
            if (parameter is DragDropEventArgs)
            {
                DragDropEventArgs dropArg = (DragDropEventArgs)parameter;
                EnclosureModelView targetPosition = (dropArg.DragDropData.DropPosition as EnclosureModelView);
                if (targetPosition != null)
                {
                    index = targetPosition.Index;
                    // Dropping before an enclosure uses one less than its Index. For example, a
                    // target with Index 3 gives 2.
                    if (dropArg.DragDropData.IsBeforeTargetPosition)
                    {
                        index--;
                    }
                }
            }
            ClosePopupView("AssignmentView");

            // Where auto-assignment is supported, adding is routed through the next-processor
            // helper with AddNewEquipment as the callback, and a processor-link update is raised
            // afterwards.
            if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
            {
                QuantumResiUtilities.AddDeviceToNextProcessor(new Action<ModelInfo, int>(AddNewEquipment), SelectedModelInfo, index);
                RaiseProcessorLinkUpdateEvent();
            }
            else
            {
                AddNewEquipment(SelectedModelInfo, index);
            }
            this.IsExpanded = true;

        }

        /// <summary>
        /// Adds a device group to the selected area and makes it the expanded, selected enclosure
        /// in Normal mode. If the add is rejected, the error is shown and the selection stays as it
        /// was.
        /// </summary>
        private void AddNewEquipment(ModelInfo modelInfo)
        {
            EnclosureModelView enclosure = null;
            try
            {
                enclosure = (EnclosureModelView)SelectedArea.AddNewDeviceGroup(modelInfo);
                enclosure.Mode = ModelViewModes.Normal;
                enclosure.IsExpanded[UIContext] = true;
                enclosure.IsSelected[UIContext] = true;
                SelectedEnclosureModelView = enclosure;
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }
        #endregion Event Handler
        /// <summary>
        /// After a paste, enclosure assignments are rebuilt for ESN Eco first and then for
        /// enclosures that contain an ESN.
        /// </summary>
        private void OnPasteAreaCompleted(UIEventArgs eventArgs)
        {
            ReconstructEnclosureAssignmentsForESNEco();
            ReconstructEnclosureAssignmentsForEnclosureWithESN();
        }

    }
}
