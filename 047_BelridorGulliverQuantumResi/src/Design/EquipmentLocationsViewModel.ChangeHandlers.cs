/*
 * Handles commands and change notifications for the equipment-location step of the design screen.
 * Property-change handlers for the selected enclosure, its composite accessor and third-party
 * devices turn model changes into a new SelectedEnclosureDeviceModelView, re-raised view
 * properties, filter events and command can-execute refreshes. OnBeforeViewAssignments reads a
 * CompositeCollection: its first item decides which assignment or row becomes selected, and its
 * second item sets the target assignment type that is published to the assignment popup. When the
 * DefineEquipment action is chosen, assignments of Eco DALI and DIN-rail enclosures are rebuilt in
 * every leaf area, then the input/output options are published. AddOptionsForDRPM builds those
 * options by grouping devices of one class under a single CompositeAccessor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Validation;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Define Equipment Locations View Model handles all the views under Define Equipment Location.
    /// </summary>
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        #region CommandMethods

        /// <summary>
        /// Called when when Legacy panel needs to have interface associated with it.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void OnAddingLegacyPanelInterface(object parameter)
        {
            // Only an EnclosureModelView parameter is handled; any other parameter does nothing.
            EnclosureModelView enclosure = parameter as EnclosureModelView;
            if (enclosure != null)
            {
                LegacyPanelInterfaceProvider.AddInterfaceForLegacyPanel(enclosure);
                // After the interface is added, the enclosure raises the change itself so that
                // bindings to ContainsQSInterfaceForLegacyPanel read the new value.
                enclosure.RaisePropertyChanged("ContainsQSInterfaceForLegacyPanel");
            }
        }

        /// <summary>
        /// Called when [FanCoilUnit controller changed].
        /// </summary>
        /// <param name="newValue">The new value.</param>
        private void OnFanCoilUnitControllerChanged(object newValue)
        {
            // The value arrives as an object from the binding, so it is type-checked before the
            // unboxing cast; values of any other type are ignored.
            if (newValue is FanCoilUnitControllerType)
            {
                FanCoilUnitControllerType newFanCoilUnitControllerType = (FanCoilUnitControllerType)newValue;
                ThirdPartyDeviceModelView model = SelectedEnclosureDeviceModelView as ThirdPartyDeviceModelView;
                // Only a live third-party device is updated; if the selected device is another
                // type or is deleted, the change is dropped.
                if (model != null && !SelectedEnclosureDeviceModelView.IsDeleted)
                {
                    ModelInfo modelInfo = model.SelectedFanCoilUnitController;

                    // The selection is replaced only when nothing is selected yet or the selected
                    // controller's type differs, so choosing the current type again does not
                    // reassign the same model.
                    if (modelInfo == null || (modelInfo.FanCoilUnitControllerInfo.FanCoilUnitControllerType != newFanCoilUnitControllerType))
                    {
                        // First requires AvailableFanCoilUnitControllers to hold a controller of
                        // the requested type, and it throws InvalidOperationException when none
                        // matches.
                        ModelInfo newModelInfo = model.AvailableFanCoilUnitControllers.First(f => f.FanCoilUnitControllerInfo.FanCoilUnitControllerType == newFanCoilUnitControllerType);
                        model.SelectedFanCoilUnitController = newModelInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Called when [add licenses and services].
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void OnAddLicensesAndServices(object parameter)
        {
            // The dialog is prepared by view name and shown modally with a localized title, so
            // this command blocks until the dialog closes.
            DialogHandle dialog = PrepareDialog("LicensesAndServicesView");
            ShowViewAsModalDialog(dialog, ViewModelBase.languageManager.GetString(I18NStringKey.LicensesAndServices));
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Device Assignment SelectedAccessor.
        /// </summary>
        /// <param name="eventArgs">The event arguments.</param>
        private void SelectedAccessor_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Only changes to the composite's SelectedAccessor matter here; the newly selected
            // child accessor is mapped back to its enclosure device, which becomes the selected
            // device.
            if (eventArgs.Value.PropertyName == "SelectedAccessor")
            {
                CompositeAccessor accessor = eventArgs.Sender as CompositeAccessor;

                SelectedEnclosureDeviceModelView = CompositeAccessor.GetEnclosureDevice(accessor.SelectedAccessor);
            }
        }

        /// <summary>
        /// Dispatches on the name of the changed property of the selected enclosure, keeping the
        /// selected device, dependent view properties, filters and commands in step with it.
        /// </summary>
        private void SelectedEnclosureModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            var args = eventArgs.Value;
            if (args.PropertyName == "IsExpanded" ||
                args.PropertyName == "IsDeleted")
            {
                // Because && binds tighter than ||, the view closes when an enclosure is selected
                // and either it has an expansion state for this UIContext that is collapsed, or it
                // is deleted; an enclosure with no entry for this context closes it only when
                // deleted.
                if (SelectedEnclosureModelView != null &&
                    (SelectedEnclosureModelView.IsExpanded.ContainsContext(UIContext) &&
                        !SelectedEnclosureModelView.IsExpanded[UIContext] ||
                            SelectedEnclosureModelView.IsDeleted))
                {
                    CloseAssignmentView();
                }
            }
            if (args.PropertyName == "IsJBoxModel")
            {
                // Changing whether the enclosure is a junction-box model changes what
                // SelectedModel returns, so it is re-raised.
                OnPropertyChanged("SelectedModel");
            }

            if (args.PropertyName == "PowerPanelModelSolution")
            {
                // A new power-panel solution can change loads, feed, breaker, module lists, panel
                // type and model number, so every property derived from it is re-raised for the
                // bound views.
                RaisePropertyChangedEvent("SelectedLoads");
                RaisePropertyChangedEvent("HasCircuitBreaker");
                RaisePropertyChangedEvent("SelectedFeed");
                RaisePropertyChangedEvent("SelectedFeedType");
                RaisePropertyChangedEvent("SelectedCustomBreakerSize");
                RaisePropertyChangedEvent("SelectedDimmingModules");
                RaisePropertyChangedEvent("SelectedXPModules");
                RaisePropertyChangedEvent("SelectedAdaptiveModules");
                RaisePropertyChangedEvent("SelectedELVModules");
                RaisePropertyChangedEvent("SelectedMotorModules");
                RaisePropertyChangedEvent("SelectedFanSpeedModules");
                RaisePropertyChangedEvent("SelectedModularPanelType");
                RaisePropertyChangedEvent("ModelNumber");
            }

            if (args.PropertyName == "QSPanelSolution")
            {
                // The breaker size and feed type combination comes from the QS panel solution, so
                // it is refreshed when that solution changes.
                RaisePropertyChangedEvent("SelectedBreakerSizeAndFeedType");
            }

            // For a HomeWorks DALI trunk enclosure, the first device in its collection becomes the
            // selected device whenever the collection changes; a deleted first device leaves the
            // selection as it was.
            if ((args.PropertyName == "DeviceModelViewCollection") && (SelectedEnclosureModelView != null && SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0) && SelectedEnclosureModelView.EnclosureType == EnclosureType.HomeWorksDaliTrunk)
            {
                EnclosureDeviceModelView device = SelectedEnclosureModelView.DeviceModelViewCollection[0] as EnclosureDeviceModelView;
                if (!device.IsDeleted)
                {
                    SelectedEnclosureDeviceModelView = device;
                }
            }
            else if (args.PropertyName == "SelectedAccessor")
            {
                // The sender's own SelectedAccessor is used here, not the selected enclosure, and
                // it is followed only when it is a CompositeAccessor.
                var enclosure = eventArgs.Sender as EnclosureModelView;
                if (enclosure != null)
                {
                    var compositeAccessor = enclosure.SelectedAccessor as CompositeAccessor;
                    if (compositeAccessor != null)
                    {
                        SelectedEnclosureDeviceModelView = CompositeAccessor.GetEnclosureDevice(compositeAccessor.SelectedAccessor);
                    }
                }
            }
            else if (args.PropertyName == "SelectedComponent")
            {
                // The selected component is taken as the selected device; a component that is not
                // an EnclosureDeviceModelView gives null.
                SelectedEnclosureDeviceModelView = SelectedEnclosureModelView.SelectedComponent as EnclosureDeviceModelView;
            }
            else if (args.PropertyName == "IsFireAlarmInterface")
            {
                // Bindings use IsFireAlarmInterfaceSelected rather than the enclosure's own
                // property, so that property is re-raised.
                RaisePropertyChangedEvent("IsFireAlarmInterfaceSelected");
            }

            if (args.PropertyName == "PoEPortConnectedToBuildingNetwork")
            {
                if (SelectedPoEPort == null)
                {
                    // If no PoE port is selected yet, the first available port is chosen, or null
                    // when the enclosure has none.
                    SelectedPoEPort = SelectedEnclosureModelView.AvailablePoEPorts.FirstOrDefault();
                }
                else if (!SelectedPoEPort.IsDeleted)
                {
                    // For an existing live port, the filter is sent the negation of
                    // CanConnectToPoEPort, so a port that can connect gives false.
                    FireFilterChangedEvent(!SelectedPoEPort.CanConnectToPoEPort, QuantumResiUIContext.DefineEquipment);
                }

                // The unassign command's availability depends on the PoE connection, so it is
                // re-queried before the early return ends handling of this change.
                RaiseCanExecuteChanged(UnassignEnclosureFromPoECommand);
                return;
            }

            // The panel type decides whether a module can be added, so the add-module command
            // re-evaluates its CanExecute.
            if (args.PropertyName == "SelectedPanelType")
            {
                ((IDelegateCommandCanExecute)AddModuleToEnclosureCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the third party device model view.
        /// </summary>
        /// <param name="eventArgs">The <see cref="Belridor.Gulliver.UIFramework.WpfCore.PropertyChangeEventArgs"/> instance containing the event data.</param>
        private void ThirdPartyDeviceModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // The view binds to SelectedCommunicationMode, which follows the device's
            // CommunicationMode, so it is re-raised on each change.
            if (eventArgs.Value.PropertyName == "CommunicationMode")
            {
                RaisePropertyChangedEvent("SelectedCommunicationMode");
            }
        }

        /// <summary>
        /// Called before view assignments.
        /// </summary>
        /// <param name="args">The parameter.</param>
        protected override void OnBeforeViewAssignments(object args)
        {
            // The argument is expected to be a CompositeCollection whose item 0 is the thing being
            // assigned and whose optional item 1 is the assignment type; any other argument is
            // ignored.
            var compositeCollection = args as CompositeCollection;
            if (compositeCollection != null)
            {
                if (compositeCollection.Count > 0)
                {
                    var enclosureAssignment = compositeCollection[0] as EnclosureAssignment;
                    if (enclosureAssignment != null)
                    {
                        // Reset this to null so that the event gets fired even if it is same
                        this.selectedEnclosureAssignment = null;
                        this.SelectedEnclosureAssignment = enclosureAssignment;
                    }

                    // Each type test below runs independently of the ones before, so an item that
                    // matches several types is handled by each matching branch.
                    var deviceAssignment = compositeCollection[0] as DeviceAssignment;
                    if (deviceAssignment != null)
                    {
                        // A device assignment is stored straight into the backing field, skipping
                        // the property setter, and is marked selected only for this UIContext.
                        this.selectedDeviceAssignment = deviceAssignment;
                        this.selectedDeviceAssignment.IsSelected[UIContext] = true;
                    }

                    var zoneAssignment = compositeCollection[0] as ZoneAssignment;
                    if (zoneAssignment != null)
                    {
                        // Reset this to null so that the event gets fired even if it is same
                        this.selectedZoneAssignment = null;
                        this.SelectedZoneAssignment = zoneAssignment;
                    }

                    var switchLegControllerAssignment = compositeCollection[0] as SwitchLegControllerModelView;
                    if (switchLegControllerAssignment != null)
                    {
                        // Clearing the backing field first makes the setter see a change even when
                        // the same switch-leg controller is assigned again.
                        this.selectedSwitchLegController = null;
                        this.SelectedSwitchLegController = switchLegControllerAssignment;
                    }

                    var powerSupplyOutputAssignment = compositeCollection[0] as PowerSupplyOutputModelView;
                    if (powerSupplyOutputAssignment != null)
                    {
                        // The output is stored in the backing field, and two filter events follow:
                        // first the output itself, then whether it already has at least one
                        // assigned power-drawn device.
                        selectedPowerSupplyOutputModelView = powerSupplyOutputAssignment;
                        FireFilterChangedEvent(powerSupplyOutputAssignment, QuantumResiUIContext.DefineEquipment);
                        FireFilterChangedEvent((powerSupplyOutputAssignment.AssignedPowerDrawnDevices != null && powerSupplyOutputAssignment.AssignedPowerDrawnDevices.Count > 0), QuantumResiUIContext.DefineEquipment);
                    }
                    var integrationAreaAssociationModelView = compositeCollection[0] as IntegrationPortAreaAssociationModelView;

                    // For an IPS device, the first integration port row is selected; this relies
                    // on the selected device having at least one integration port.
                    if ((integrationAreaAssociationModelView != null) && (this.SelectedEnclosureDeviceModelView.EnclosureDeviceType == EnclosureDeviceType.IPS))
                    {
                        this.SetSelectedRow(this.SelectedEnclosureDeviceModelView.IntegrationPortModelViewCollection[0]);
                    }

                    var wirelessSensor = compositeCollection[0] as WirelessSensorAssignment;
                    if (wirelessSensor != null)
                    {
                        // The backing field is cleared so the setter runs its change handling for
                        // a repeated sensor.
                        selectedWirelessSensorAssignment = null;
                        this.SelectedWirelessSensorAssignment = wirelessSensor;
                    }

                    var wirelessSensorConnectionAssignment = compositeCollection[0] as WirelessSensorConnectionAssignment;
                    if (wirelessSensorConnectionAssignment != null)
                    {
                        selectedWirelessSensorConnectionAssignment = null;
                        SelectedWirelessSensorConnectionAssignment = wirelessSensorConnectionAssignment;
                        // The selected row is a new SensorSensorConnectionAssociationModelView
                        // wrapping the selected enclosure, and it is skipped when no enclosure is
                        // selected.
                        if (SelectedEnclosureModelView != null)
                            SetSelectedRow(new SensorSensorConnectionAssociationModelView(SelectedEnclosureModelView));
                    }

                    var buttonGroup = compositeCollection[0] as ButtonGroupModelView;

                    if (buttonGroup != null)
                    {
                        // For a button group, the group itself becomes the selected row.
                        SetSelectedRow(buttonGroup);
                    }

                    var loadLinkAssigment = compositeCollection[0] as ILoadLinkAssignment;

                    if (loadLinkAssigment != null)
                    {
                        // A load-link assignment is stored, and its link model view becomes the
                        // selected row.
                        SelectedLoadLinkAssignment = loadLinkAssigment;
                        SetSelectedRow(loadLinkAssigment.LinkModelView);
                    }
                }

                // Item 1 is unboxed as AssignmentTypeEnum; a boxed value of another type throws
                // InvalidCastException, which falls back to Device. When item 1 is null, the
                // target type is left unchanged.
                if (compositeCollection.Count >= 2 && compositeCollection[1] != null)
                {
                    try
                    {
                        UpdateTargetAssignmentType((AssignmentTypeEnum)compositeCollection[1]);
                    }
                    catch (InvalidCastException)
                    {
                        UpdateTargetAssignmentType(AssignmentTypeEnum.Device);
                    }
                }
                else if (compositeCollection.Count == 1)
                {
                    // A collection holding only the item defaults to Device, and an empty
                    // collection changes nothing.
                    UpdateTargetAssignmentType(AssignmentTypeEnum.Device);
                }
            }
        }

        private void UpdateTargetAssignmentType(AssignmentTypeEnum assignmentTypeEnum)
        {
            // The property is set first, so the published event carries the value just stored.
            TargetAssignmentType = assignmentTypeEnum;
            // The QuantumResi enum value is cast to the shared UICommunicationType so that it
            // travels through the common UI communication event.
            var eventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.UpdateAssignmentPopupTargetAssignmentType, TargetAssignmentType);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
        }

        /// <summary>
        /// Called when [design action selected].
        /// </summary>
        /// <param name="args">The <see cref="Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventArgs{DesignAction}"/> instance containing the event data.</param>
        private void OnDesignActionSelected(UIEventArgs<DesignAction> args)
        {
            // The chosen action is stored before anything else, because
            // RaiseSelectedInputOutputOptionsEvent checks it at the end of this method.
            this.currentDesignAction = args.Data;
            if (this.currentDesignAction != DesignAction.DefineEquipment)
            {
                // Leaving the equipment step makes sure the top section is expanded.
                if (!IsTopExpanded)
                {
                    IsTopExpanded = true;
                }
            }
            else
            {
                // Entering the equipment step rebuilds assignments for Eco DALI enclosures first
                // and then for DIN-rail enclosures, across all leaf areas, before the filter and
                // options are published.
                this.ReconstructEnclosureAssignmentsForESNEco();
                this.ReconstructEnclosureAssignmentsForEnclosureWithESN();
                if (selectedEnclosureModelView != null)
                {
                    // The filter is set to the row type that belongs to the enclosure's current
                    // input/output tab.
                    FireFilterChangedEvent(this.FetchRowTypeForSelectedTab(selectedEnclosureModelView.SelectedInputOutputOption), QuantumResiUIContext.DefineEquipment);
                }
            }

            // This always runs, but it publishes nothing unless the action is DefineEquipment and
            // an enclosure is selected.
            this.RaiseSelectedInputOutputOptionsEvent();
        }

        /// <summary>
        /// Reconstructs the enclosure assignments for Eco.
        /// </summary>
        private void ReconstructEnclosureAssignmentsForESNEco()
        {
            // The root comes from the application-wide selected root area, so every leaf area of
            // the current project is visited, not only the selected one.
            AreaModelView root = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;

            // Get all leaf area enclosures.
            List<EnclosureModelView> leafAreaEnclosures =
                    root.AreaModelViewCollection
                    .Where(p => p.IsLeaf)
                    .Union(root.AreaModelViewCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList))
                    .SelectMany(p => p.EnclosureModelViewCollection)
                    .Where(p => p.IsEcoDaliDevice)
                    .Select(p =>
                    {
                        // The refresh is a side effect inside Select, and ToList forces the lazy
                        // query to run, which is what makes every matching enclosure refresh.
                        // Union drops leaf areas reached by both paths, so each one is refreshed
                        // once.
                        p.RefreshEnclosureAssignmentForESNEco();
                        return p;
                    })
                    .ToList();
        }

        /// <summary>
        /// Reconstructs the enclosure assignments for Enclosures with ESN device.
        /// </summary>
        private void ReconstructEnclosureAssignmentsForEnclosureWithESN()
        {
            // Uses the same leaf-area walk as the Eco rebuild, but filters on DIN-rail panel
            // enclosure types.
            AreaModelView root = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;

            // Get all leaf area enclosures.
            List<EnclosureModelView> leafAreaEnclosures =
                    root.AreaModelViewCollection
                    .Where(p => p.IsLeaf)
                    .Union(root.AreaModelViewCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList))
                    .SelectMany(p => p.EnclosureModelViewCollection)
                    .Where(p => p.EnclosureType.IsDinRailPanel())
                    .Select(p =>
                    {
                        // As above, ToList makes the deferred Select run and performs the refresh
                        // for each DIN-rail enclosure.
                        p.RefreshEnclosureAssignmentForEnclosureWithESN();
                        return p;
                    })
                    .ToList();
        }

        /// <summary>
        /// Raises the selected input output options event.
        /// </summary>
        private void RaiseSelectedInputOutputOptionsEvent()
        {
            if (this.currentDesignAction == DesignAction.DefineEquipment && this.selectedEnclosureModelView != null)
            {
                var inputOutputOptions = this.GetInputOutputOptions(selectedEnclosureModelView);
                // When options exist and none is selected, the first option is chosen and its row
                // type is selected, so the step never opens on a blank tab.
                if (inputOutputOptions.Count > 0 && this.selectedEnclosureModelView.SelectedInputOutputOption == null)
                {
                    this.selectedEnclosureModelView.SelectedInputOutputOption = inputOutputOptions[0];
                    this.SetSelectedRow(this.FetchRowTypeForSelectedTab(this.selectedEnclosureModelView.SelectedInputOutputOption));
                }

                // The payload pairs the current selection with the full option list: the
                // enclosure's selected accessor if it has one, otherwise its selected option (the
                // first option when none was set). With no accessor and no options, nothing is
                // published.
                UIEventArgs eventArgs = null;
                if (this.selectedEnclosureModelView.SelectedAccessor != null)
                {
                    eventArgs = new UIEventArgs(this.UIContext, new object[] { this.selectedEnclosureModelView.SelectedAccessor, inputOutputOptions });
                }
                else if (inputOutputOptions.Count > 0)
                {
                    eventArgs = new UIEventArgs(this.UIContext, new object[] { this.selectedEnclosureModelView.SelectedInputOutputOption, inputOutputOptions });
                }

                if (eventArgs != null)
                {
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
                }
            }
        }

        /// <summary>
        /// Called when [escape key pressed].
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void OnEscapeKeyPressed(UICommunicationEventArgs parameter)
        {
            // Escape cancels the pending load assignment by clearing the load waiting to be
            // assigned.
            LoadToBeAssigned = null;
        }

        /// <summary>
        /// Enclosures the position clicked.
        /// </summary>
        /// <param name="componentNumber">The component number.</param>
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Since no operation can be performed here so no needed to add condition." )]
        public void EnclosurePositionClicked( uint componentNumber )
        {
            // Clicks are acted on only for modular panels; clicks on any other enclosure type are
            // ignored.
            if (SelectedEnclosureModelView.IsModularPanel)
            {
                // The unsigned component number is converted to int for the modular-panel handler.
                int componentNo = (int)componentNumber;
                OnModularPanelPositionClicked(componentNo);
            }
        }

        /// <summary>
        /// Adds the options for DRPM.
        /// </summary>
        /// <param name="inputOutputOptions">The input output options.</param>
        /// <param name="item">The item.</param>
        public void AddOptionsForDRPM(ref List<object> inputOutputOptions, DeviceModelViewBase item)
        {
            // Wall, handheld remote power pack, DIN-rail power module and HomeWorks DALI devices
            // are grouped into one CompositeAccessor per device class. For example, two DIN-rail
            // power modules give one composite option holding both.
            DeviceClass deviceClassType = item.EnclosureDeviceInfo.DeviceClassType;
            if ((deviceClassType == DeviceClass.Wall) || (deviceClassType == DeviceClass.HandheldRemotePowerPack) || (deviceClassType == DeviceClass.DinRailPowerModule) || deviceClassType.IsHomeWorksDali())
            {
                // The match is on device class only, so the first composite of the same class
                // found in the list receives the device.
                CompositeAccessor existingAccessor = (CompositeAccessor)inputOutputOptions.FirstOrDefault(p => p is CompositeAccessor && ((CompositeAccessor)p).DeviceClassType == item.EnclosureDeviceInfo.DeviceClassType);
                if (existingAccessor != null)
                {
                    existingAccessor.AddChildAccessors((EnclosureDeviceModelView)item);
                }
                else
                {
                    // The first device of a class creates the composite, using the device's parent
                    // as its enclosure, and it is appended as a composite-output option.
                    existingAccessor = new CompositeAccessor((EnclosureDeviceModelView)item, (EnclosureModelView)item.ParentModelView, deviceClassType, InputOutputOptionType.CompositeOutput);
                    inputOutputOptions.Add(existingAccessor);
                }

                // After every addition the composite's selection is reset to its first child
                // accessor, so that child stays selected no matter how many devices join.
                existingAccessor.SelectedAccessor = existingAccessor.ObservableAccessors[0];
            }
            else if (deviceClassType == DeviceClass.Integration)
            {
                // For integration devices, the parent enclosure's accessors are copied into the
                // list, and Contains prevents duplicates when several integration devices share an
                // enclosure. Other device classes add no options.
                foreach (InputOutputAccessor accessor in ((EnclosureModelView)item.ParentModelView).Accessors)
                {
                    if (!inputOutputOptions.Contains(accessor))
                        inputOutputOptions.Add(accessor);
                }
            }
        }
        #endregion
    }
}
