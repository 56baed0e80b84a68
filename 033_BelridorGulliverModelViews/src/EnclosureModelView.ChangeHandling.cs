/*
 * Holds the view state for one enclosure or panel in the tree and keeps it in step with the
 * enclosure domain object, its child devices and its parent area. Domain-object property
 * notifications arrive in DomainObject_PropertyChanged and are turned into view notifications,
 * status refreshes or a reselection of the panel component. Firmware-upgrade and DALI-extraction
 * checkboxes use a three-state value: a non-null value is pushed down to child processors, and the
 * parent area gets null when sibling enclosures disagree. Input/output accessors are rebuilt from
 * the enclosure devices, with PoE connection accessors placed in front. Most power-panel
 * properties follow one pattern: the getter reads PowerPanelModelSolution, and the setter sends a
 * change argument only when the value really differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews.Enums;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This class contains all the logic needed to support enclosure model view
    /// </summary>
    public partial class EnclosureModelView : DeviceGroupModelViewBase, IFirmwareUpgradeSupport, IParentModelViewType<AreaModelView, Area>
    {
        /// <summary>
        /// Writes the first switch-leg controller of each link's enclosure device into
        /// EnclosureAssignmentCollection. For Eco DALI and DIN-rail panels, slots are filled in
        /// order at the end of the collection. For example, with 10 assignments and 4 links, slots
        /// 6 to 9 are filled in ascending address order. Otherwise the slot is found from the
        /// address. For example, with 12 assignments, maximumNumberOfDevices 8 and zero-based
        /// address 3, the slot is 12 - 8 + 3 = 7. Links whose parent is not an enclosure device, or
        /// has no controllers, are skipped and do not use a sequential slot.
        /// </summary>
        private void AddSwitchLegControllerInEnclosureAssignments(LinkNodeModelViewCollection linkNodes, uint maximumNumberOfDevices)
        {
            EnclosureDeviceModelView panelDevice;
            // Copies linkNodes into a new list so the sort below does not change the caller's
            // collection.
            var connectedLinks = linkNodes.ToList();
            if (IsEcoDaliDevice || EnclosureType.IsDinRailPanel())
            {
                // Sorting by address makes the sequential slots follow address order instead of
                // collection order.
                connectedLinks = connectedLinks.OrderBy(p => p.AddressOnLink).ToList();
            }

            // The last connectedLinks.Count entries of the collection are the ones reserved for
            // these links.
            int startIndex = EnclosureAssignmentCollection.Count - connectedLinks.Count;
            foreach (var linkNode in connectedLinks)
            {
                panelDevice = null;
                if (linkNode.ParentModelView is EnclosureDeviceModelView)
                {
                    panelDevice = (EnclosureDeviceModelView)linkNode.ParentModelView;
                }

                if (panelDevice != null)
                {
                    var switchLegControllerCollection = panelDevice.SwitchLegControllerModelViewCollection;
                    if (switchLegControllerCollection.Count > 0)
                    {
                        if (IsEcoDaliDevice || EnclosureType.IsDinRailPanel())
                        {
                            // Uses the controller matching the ballast's associated output number,
                            // and falls back to the first controller when no match is found.
                            var panelAssociatedSwitchLegControllerOutput = panelDevice.GetSwitchLegController(GetAssociatedBallastSwitchLegControllerOutputNumber(linkNode)) ?? switchLegControllerCollection[0];
                            EnclosureAssignmentCollection[startIndex].Assignment = panelAssociatedSwitchLegControllerOutput;
                            startIndex++;
                        }
                        else
                        {
                            // The subtraction is done as long so that the unsigned maximum is
                            // taken as a plain number before the result is narrowed back to int.
                            int assignmentIndex = (int)(EnclosureAssignmentCollection.Count - (long)maximumNumberOfDevices);
                            if (linkNode.AddressOnLinkZeroBased.HasValue)
                            {
                                // A link with no zero-based address keeps the base slot, with no
                                // offset added.
                                assignmentIndex += Convert.ToInt32(linkNode.AddressOnLinkZeroBased);
                            }
                            // Address-based mode always assigns the first controller, whatever the
                            // output association.
                            EnclosureAssignmentCollection[assignmentIndex].Assignment = switchLegControllerCollection[0];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null value stands for a mixed state and is never pushed down, so child processors keep
        /// their own choices. Processors are found through the enclosure's links.
        /// </summary>
        private void UpdateFirmwareUpgradeCheckedForChildProcessors(bool? valueToBeSet)
        {
            if (valueToBeSet != null)
            {
                foreach (var processor in GetChildProcessorCollectionBasedOnLinks())
                {
                    processor.IsFirmwareUpgradeRequested = valueToBeSet;
                }
            }
        }

        /// <summary>
        /// Works out the parent area's three-state checkbox. If any other enclosure that has
        /// processors holds a different value, the area becomes null (mixed). Otherwise the area
        /// takes valueToBeSet. Enclosures with no processors do not count. This assumes the parent
        /// view is an AreaModelView.
        /// </summary>
        private void UpdateParentAreaFirmwareUpgradeChecked(bool? valueToBeSet)
        {
            foreach (var enclosure in (ParentModelView as AreaModelView).GetChildEnclosureCollectionBasedOnLinks())
            {
                if (this != enclosure && enclosure.ProcessorModelViewCollection.Count > 0 && enclosure.IsFirmwareUpgradeRequested != valueToBeSet)
                {
                    (ParentModelView as AreaModelView).IsFirmwareUpgradeRequested = null;
                    return;
                }
            }

            (ParentModelView as AreaModelView).IsFirmwareUpgradeRequested = valueToBeSet;
        }

        /// <summary>
        /// The device-firmware counterpart of the processor push-down. It uses
        /// ProcessorModelViewCollection directly rather than the link-based list, and it skips null
        /// in the same way.
        /// </summary>
        private void UpdateDeviceFirmwareUpgradeCheckedForChildProcessors(bool? valueToBeSet)
        {
            if (valueToBeSet != null)
            {
                foreach (var processor in ProcessorModelViewCollection)
                {
                    processor.IsDeviceFirmwareUpgradeRequested = valueToBeSet;
                }
            }
        }

        /// <summary>
        /// Only sibling enclosures that have a processor with at least one link node shown in the
        /// device firmware tool can make the area mixed (null). All other siblings are ignored.
        /// </summary>
        private void UpdateParentAreaDeviceFirmwareUpgradeChecked(bool? valueToBeSet)
        {
            foreach (var enclosure in (ParentModelView as AreaModelView).EnclosureModelViewCollection)
            {
                if (this != enclosure && enclosure.ProcessorModelViewCollection.Any(processorModelView => processorModelView.LinkNodeModelViewCollection.Any(linkModelView => linkModelView.ShowLinkNodeInDeviceFirmwareTool)) && enclosure.IsDeviceFirmwareUpgradeRequested != valueToBeSet)
                {
                    (ParentModelView as AreaModelView).IsDeviceFirmwareUpgradeRequested = null;
                    return;
                }
            }

            (ParentModelView as AreaModelView).IsDeviceFirmwareUpgradeRequested = valueToBeSet;
        }

        /// <summary>
        /// This method creates accessors
        /// </summary>
        protected override void CreateAccessors()
        {
            // The accessor list is rebuilt from scratch on every call, so accessors from earlier
            // calls never build up.
            accessors = new List<InputOutputAccessor>();

            if (DeviceModelViewCollection.Count == 0)
            {
                // With no devices, the backing field is cleared directly, so nothing is selected.
                selectedAccessor = null;
            }
            else
            {
                var tempAccessorList = new List<InputOutputAccessor>();
                foreach (var device in DeviceModelViewCollection)
                {
                    // Casts every device to EnclosureDeviceModelView. A device of another type
                    // would throw InvalidCastException here.
                    tempAccessorList.AddRange(((EnclosureDeviceModelView)device).Accessors);
                }

                accessors = tempAccessorList;

                // SelectedInputOutputOptionTabIndex is used as a list index, so it must be less
                // than the accessor count. MultiprotocolRouterUM enclosures get no selection at
                // this step.
                if (accessors.Count > 0 && EnclosureType != EnclosureType.MultiprotocolRouterUM)
                {
                    SelectedAccessor = accessors[SelectedInputOutputOptionTabIndex];
                }
            }

            // For these product types the list stays device-only, with no PoE accessors.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                return;

            // PoE accessors are added only if at least one switch is not a GhubEnclosureSwitch,
            // but then every switch gets one. Each is inserted at index 0, which reverses the
            // order: switches A, B give [B, A, devices…].
            if (PoESwitchModelViewCollection.Any(poeSwitch => poeSwitch.PoESwitch.SwitchType != SwitchType.GhubEnclosureSwitch))
            {
                foreach (var poeSwitch in PoESwitchModelViewCollection)
                {
                    accessors.Insert(0, new PoEConnectionAccessor(poeSwitch, InputOutputOptionType.PoEConnection));
                }

                // Selecting the first PoE accessor replaces any selection made from the device
                // accessors above.
                SelectedAccessor = accessors[0];
            }
        }

        /// <summary>
        /// This method determines whether the enclosure has programmable devices
        /// </summary>
        /// <returns></returns>
        protected override bool CheckHasProgrammableDevices()
        {
            // The result is true only when ProgrammableDeviceModelViewCollection is not empty.
            // Processor_PropertyChanged keeps that collection up to date.
            var hasProgrammableDevice = false;

            if (ProgrammableDeviceModelViewCollection.Count > 0)
            {
                hasProgrammableDevice = true;
            }

            return hasProgrammableDevice;
        }

        /// <summary>
        /// This handles property changed events for attributes on the enclosure domain object
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each case matches a domain property name exactly, so a renamed property would
            // silently stop being handled. Every path reaches the base call at the end, including
            // the cases that break early.
            switch (e.PropertyName)
            {
                case "ModelInfo":
                    {
                        OnPropertyChanged("IsAutoAdded");
                        OnPropertyChanged("SupportsMultipleColors");
                    }

                    break;
                // The spelling must match the name the domain object raises, letter for letter.
                case "ResponseRecievedForAllConnectedDevices":
                    UpdateStatus();
                    break;
                case "ResponseReceivedForAllConnectedDevicesWithoutBallasts":
                    UpdateStatusWithoutBallasts();
                    break;
                case "ResponseReceivedForAllConnectedBallasts":
                    UpdateStatusForBallasts();
                    break;
                case "NumberOfDeviceFailure":
                    {
                        // Keeps a copy of the runtime failure count in the view's field instead of
                        // raising a notification.
                        numberOfDeviceFailure = EnclosureRuntimeDomainObject.NumberOfDeviceFailure;
                        break;
                    }

                case "PowerPanelModelSolution":
                    {
                        OnPropertyChanged("Description");
                        OnPropertyChanged("BelridorModelNumber");
                        // The power-panel solution object has changed, so every property read from
                        // it must be re-raised.
                        RefreshPowerPanelModelSolutionRelatedProperties();
                        break;
                    }

                case "PowerPanelFeedType":
                    {
                        // Feed-type changes refresh the description and phase display only for
                        // RadioPanelCT enclosures that have ModelInfo. All other enclosures ignore
                        // them.
                        if (ModelInfo == null || ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.RadioPanelCT)
                        {
                            break;
                        }

                        OnPropertyChanged("Description");
                        OnPropertyChanged("HasPhases");
                        break;
                    }

                case "PanelType":
                    OnPropertyChanged("CircuitSelectorsForGenericPanel");
                    break;
                case "NumberOfCircuitSelectors":
                    OnPropertyChanged("Description");
                    OnPropertyChanged("CircuitSelectorsForGenericPanel");
                    break;
                case "AICRating":
                case "SelectedCircuitSelector":
                case "PowerPanelFeed":
                case "TVMModuleCount":
                case "FeedSize":
                case "CustomBreakerSize":
                case "SCCR":
                case "TotalLinksSupported":
                    {
                        // These settings affect the description only for RadioPanelCT enclosures.
                        // For any other type, or when ModelInfo is null, nothing is raised here.
                        if (ModelInfo == null || ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.RadioPanelCT)
                        {
                            break;
                        }

                        OnPropertyChanged("Description");
                        break;
                    }

                case "QSPanelSolution":
                    {
                        // Update the Selected Breaker Size and Feed Type
                        var selectedPanelComponent = SelectedComponent;
                        // The selection is captured before these notifications, because they can
                        // rebuild PanelComponentModelViewCollection and the old selection must be
                        // checked afterwards.
                        OnPropertyChanged("SelectedBreakerSizeAndFeedType");
                        OnPropertyChanged("BelridorModelNumber");
                        OnPropertyChanged("PanelLabel");
                        OnPropertyChanged("DomesticAthenaDinPanelComponents");
                        OnPropertyChanged("SelectedPanelType");
                        OnPropertyChanged("SelectedPanelSize");
                        OnPropertyChanged("IsControlPanelType");

                        // Update the selected component
                        if (PanelComponentModelViewCollection.Contains(selectedPanelComponent))
                        {
                            SelectedComponent = selectedPanelComponent;
                        }
                        else if (PanelComponentModelViewCollection.Any())
                        {
                            // When the old selection is gone, the first component that
                            // CanSetAsSelectedComponent accepts is chosen, and the first component
                            // otherwise. An empty collection leaves the selection unchanged.
                            SelectedComponent = PanelComponentModelViewCollection.FirstOrDefault(CanSetAsSelectedComponent) ?? PanelComponentModelViewCollection[0];
                        }
                    }

                    break;
            }
            // Runs after the switch, so the base class handles every property name as well,
            // including those dealt with above.
            base.DomainObject_PropertyChanged(sender, e);
        }

        /// <summary>
        /// Raises a notification for every binding derived from PowerPanelModelSolution, so the UI
        /// reads them all again after the solution changes.
        /// </summary>
        private void RefreshPowerPanelModelSolutionRelatedProperties()
        {
            RaisePropertyChangedEvent("MaximumLoadsSupported");
            RaisePropertyChangedEvent("HasCircuitBreaker");
            RaisePropertyChangedEvent("PowerPanelFeedType");
            RaisePropertyChangedEvent("PowerPanelFeed");
            RaisePropertyChangedEvent("HasPhases");
            RaisePropertyChangedEvent("PanelSize");
            RaisePropertyChangedEvent("DimmingModuleCount");
            RaisePropertyChangedEvent("XPModuleCount");
            RaisePropertyChangedEvent("AdaptiveModuleCount");
            RaisePropertyChangedEvent("ELVModuleCount");
            RaisePropertyChangedEvent("FanSpeedModuleCount");
            RaisePropertyChangedEvent("MotorModuleCount");
            RaisePropertyChangedEvent("TVMModuleCount");
            RaisePropertyChangedEvent("PanelType");
            RaisePropertyChangedEvent("AvailableFeedTypes");
            RaisePropertyChangedEvent("AvailableModules");
            RaisePropertyChangedEvent("AvailableDimmingModules");
            RaisePropertyChangedEvent("AvailableFeeds");
            RaisePropertyChangedEvent("AvailableCustomBreakerSizes");
            RaisePropertyChangedEvent("NumberOfLinksSupportedByPowerPowerModels");
        }

        /// <summary>
        /// This method updates the device response state
        /// </summary>
        protected override void UpdateStatus()
        {
            // The base result comes first, then any device missing from the database forces
            // NotConnected over it.
            base.UpdateStatus();

            if (NotInDatabaseDevicesCount > 0)
            {
                DeviceResponseState = DeviceResponseStateEnum.NotConnected;
            }
        }

        /// <summary>
        /// This method updates the device response state excluding ballasts
        /// </summary>
        protected override void UpdateStatusWithoutBallasts()
        {
            // The order matters here. NotConnectedWithoutBallasts is set first, and a processor
            // reporting CommunicationRestored then overrides it, so restored wins when both apply.
            base.UpdateStatusWithoutBallasts();

            if (NotInDatabaseDevicesCount > 0)
            {
                DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.NotConnectedWithoutBallasts;
            }

            if (ProcessorModelViewCollection.Any(processorModelView => processorModelView.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.CommunicationRestored))
            {
                DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.CommunicationRestored;
            }
        }

        /// <summary>
        /// Refreshes this enclosure's own state first, so the area's refresh sees the updated
        /// value.
        /// </summary>
        internal void UpdateStatusForDeviceFirmware()
        {
            UpdateStatusWithoutBallasts();
            AreaModelView.UpdateStatusForDeviceFirmware();
        }

        /// <summary>
        /// A component can be picked by default only if it is not a processor, not a QS panel power
        /// supply and not a wire landing board.
        /// </summary>
        private static bool CanSetAsSelectedComponent(IPanelComponentModelView panelComponent)
        {
            return panelComponent.ComponentModelInfo.ProcessorInfo == null &&
                    !panelComponent.ComponentModelInfo.IsPowerSupplyForQSPanel() &&
                    !panelComponent.ComponentModelInfo.IsWireLandingBoard();
        }

        /// <summary>
        /// Senders that are not ProcessorModelView are ignored. On IsDeleted the handler
        /// unsubscribes itself, so a deleted processor raises no more updates here.
        /// </summary>
        private void Processor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var processor = sender as ProcessorModelView;
            if (processor != null)
            {
                switch (e.PropertyName)
                {
                    case "IsDeleted":
                        processor.PropertyChanged -= Processor_PropertyChanged;
                        return;
                    case "IsVingCardProgrammingSupported":
                        // Membership is checked first so the processor is added only once and
                        // removed only if present. This keeps the collection free of duplicates.
                        bool isCurrentlyInProgrammableDeviceList = ProgrammableDeviceModelViewCollection.Contains(processor);
                        if (processor.IsVingCardProgrammingSupported && !isCurrentlyInProgrammableDeviceList)
                        {
                            ProgrammableDeviceModelViewCollection.Add(processor);
                        }
                        else if (!processor.IsVingCardProgrammingSupported && isCurrentlyInProgrammableDeviceList)
                        {
                            ProgrammableDeviceModelViewCollection.Remove(processor);
                        }

                        return;

                    case "IsBACnetEnabled":
                        {
                            OnPropertyChanged("IsBACnetEnabledOnHub");
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Casts sender directly, so only ThirdPartyDeviceModelView senders are expected. On
        /// IsDeleted the handler detaches itself.
        /// </summary>
        private void ThirdPartyDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsDeleted":
                    ((ThirdPartyDeviceModelView)sender).PropertyChanged -= ThirdPartyDevice_PropertyChanged;
                    return;
                case "AssociatedPresetAssignmentModelView":
                    // A change to the preset assignment makes the enclosure's ThirdPartyDevice
                    // binding refresh.
                    RaisePropertyChangedEvent("ThirdPartyDevice");
                    return;
                case "CommunicationMode":
                    RaisePropertyChangedEvent("IsThirdPartyHvacOrEthernetDevice");
                    break;
            }
        }

        /// <summary>
        /// This method refreshes DALI device IsEsnDaliselected state
        /// </summary>
        internal void RefreshESNDALIDeviceState()
        {
            // True as soon as any processor has an ESN DALI device on a link, and false for an
            // enclosure with no processors.
            IsAnyESNDALIAssignedOnLink = ProcessorModelViewCollection.Any(processor => processor.IsAnyESNDALIAssignedOnLink);
        }

        /// <summary>
        /// This method refreshes the ESN DALI device state of the parent area
        /// </summary>
        private void RefreshESNDALIDeviceStateForParent()
        {
            // Passes the refresh up so the area recomputes its flag from its enclosures.
            AreaModelView.RefreshESNDALIDeviceState();
        }

        /// <summary>
        /// This method enables the Extract DALI Parameter option for child processors
        /// </summary>
        /// <param name="value"></param>
        internal void SetIsSelectedForExtractingDaliParameterForChild(bool? value)
        {
            // The value is stored before the cascade. Only processors with an ESN DALI device on a
            // link receive it, so the others keep their own state.
            isSelectedForDaliParameterExtraction = value;
            ProcessorModelViewCollection.Where(x => x.IsAnyESNDALIAssignedOnLink).ToList().ForEach(linkNode =>
            {
                //// Enable/Disable Extract DALI Parameter option for all the child processors in the Tree
                linkNode.SetIsSelectedForExtractingDaliParameterForChild(value);
            });

            OnPropertyChanged("IsSelectedForExtractingDaliParameter");
        }

        /// <summary>
        /// This method enables the Extract DALI Parameter option for parent areas
        /// </summary>
        /// <param name="value"></param>
        internal void SetIsSelectedForExtractingDaliParameterForParent(bool? value)
        {
            // The same three-state rule as for firmware. The area gets null if another enclosure
            // with ESN DALI holds a different selection, and otherwise gets value. Enclosures
            // without ESN DALI do not count.
            isSelectedForDaliParameterExtraction = value;
            //// If another enclosure with an ESN DALI Device in the Area has a different selection
            if (AreaModelView.EnclosureModelViewCollection.Any(enclosure => enclosure != this && enclosure.IsAnyESNDALIAssignedOnLink && enclosure.IsSelectedForExtractingDaliParameter != value))
            {
                AreaModelView.SetIsSelectedForExtractingDaliParameterForParent(null);
            }
            else
            {
                AreaModelView.SetIsSelectedForExtractingDaliParameterForParent(value);
            }

            OnPropertyChanged("IsSelectedForExtractingDaliParameter");
        }

        /// <summary>
        /// Provides the power panel model solution of the enclosure
        /// </summary>
        public PowerPanelModelSolution PowerPanelModelSolution => Enclosure.PowerPanelModelSolution;

        /// <summary>
        /// Provides the QS panel solution of the enclosure
        /// </summary>
        public QSPanelSolution QSPanelSolution => Enclosure.QSPanelSolution;

        /// <summary>
        /// Indicates whether the Emergency check box has to be enabled.
        /// </summary>
        public bool CanSetAsEmergency
        {
            get
            {
                // Always false for Quantum Resi/RadioRa3 products. Otherwise true when at least
                // one device can be set as emergency and was not auto-added with a load.
                return !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && DeviceModelViewCollection.Any(device => device.CanSetAsEmergency() && !device.IsAutoAddedWithLoad);
            }
        }

        /// <summary>
        /// Indicates whether the IsAlwaysEmergency property.
        /// </summary>
        public bool IsAlwaysEmergency => Enclosure.IsAlwaysEmergency();

        /// <summary>
        /// Reads Enclosure.IsEmergency, but writes by name through SetProperty with the
        /// "IsEmergencyController" key.
        /// </summary>
        public bool IsEmergencyController
        {
            get => Enclosure.IsEmergency;
            set => Enclosure.SetProperty("IsEmergencyController", value);
        }

        /// <summary>
        /// Provides the combination of breaker size, breaker type and feed type from the panel solution's selection
        /// </summary>
        public BreakerSizeBreakerTypeAndFeedType SelectedBreakerSizeAndFeedType
        {
            get
            {
                var panelSolution = QSPanelSolution;
                // All three parts must match: the breaker size value, the breaker type and the
                // feed type. If no available entry matches, the result is null.
                return panelSolution.AvailableBreakerSize.FirstOrDefault(item => item.BreakerSize.GetValue() == panelSolution.BreakerSize && item.PanelBreakerType == panelSolution.PanelBreakerType && item.PanelFeedType == panelSolution.FeedType);
            }

            set
            {
                if (!SelectedBreakerSizeAndFeedType.Equals(value))
                {
                    var breakerSizeBreakerTypeAndFeedType = value;
                    // The argument carries both the new value and the current one, so the
                    // enclosure can compare them while rebuilding the QS panel solution.
                    var arguments = new QSPanelPropertyChangeArguments(QSPanelProperty.BreakerSize, breakerSizeBreakerTypeAndFeedType, SelectedBreakerSizeAndFeedType);
                    Enclosure.UpdateQSPanelSolution(arguments, null);
                }
            }
        }

        /// <summary>
        /// Provides Model Number for the power
        /// </summary>
        public string ModelNumber
        {
            get
            {
                return PowerPanelModelSolution.ModelNumber;
            }

            set
            {
                if (ModelNumber != value)
                {
                    // This setter pattern repeats through the power-panel properties: the change
                    // is sent only when the value differs, and the argument carries the property
                    // id, the new value and the current value.
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.ModelNumber, value, PowerPanelModelSolution.ModelNumber));
                }
            }
        }

        /// <summary>
        /// This property represents the panel model number for third party panels
        /// </summary>
        public string ThirdPartyPanelModelNumber
        {
            // The getter reads BelridorModelNumber, and the setter raises that property too, so
            // both model-number bindings stay in step.
            get => Enclosure.BelridorModelNumber;
            set
            {
                Enclosure.SetProperty("ThirdPartyPanelModelNumber", value);
                OnPropertyChanged("ThirdPartyPanelModelNumber");
                OnPropertyChanged("ThirdPartyPanelDescription");
                OnPropertyChanged("BelridorModelNumber");
            }
        }

        /// <summary>
        /// This property represents the panel description for third party panels
        /// </summary>
        public string ThirdPartyPanelDescription
        {
            // The description comes from the enclosure's associated template, not from the
            // enclosure itself.
            get => Enclosure.AssociatedTemplate.GetProperty<string>(Parameter.Description);
            set
            {
                Enclosure.SetProperty("ThirdPartyPanelDescription", value);
                OnPropertyChanged("ThirdPartyPanelDescription");
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Provides the power panel size
        /// </summary>
        public PowerPanelSize PanelSize
        {
            get
            {
                // This is the only getter here that copes with a missing solution; it returns the
                // default PowerPanelSize in that case.
                return PowerPanelModelSolution?.PanelSize ?? default;
            }

            set
            {
                if (PanelSize != value)
                {
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.PanelSize, value, PowerPanelModelSolution.PanelSize));
                }
            }
        }

        /// <summary>
        /// Maximum number of loads supported
        /// </summary>
        public int MaximumLoadsSupported
        {
            get
            {
                return PowerPanelModelSolution.MaximumLoadsSupported;
            }

            set
            {
                if (MaximumLoadsSupported != value)
                {
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.MaximumLoadsSupported, value, PowerPanelModelSolution.MaximumLoadsSupported));
                }
            }
        }

        public KeyValuePair<int, string> CircuitSelectors
        {
            get
            {
                // First throws InvalidOperationException when no entry's key equals
                // TotalLinksSupported, so the solution's link count must be one of the offered
                // keys.
                return NumberOfLinksSupportedByPowerPowerModels.Where(links => links.Key == PowerPanelModelSolution.TotalLinksSupported).First();
            }

            set
            {
                // Only the keys are compared, so an entry with the same count but a different
                // label causes no update.
                if (CircuitSelectors.Key != value.Key)
                {
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.TotalLinksSupported, value.Key, PowerPanelModelSolution.TotalLinksSupported));
                }
            }
        }

        /// <summary>
        /// Indicator used to see if the panel has a Circuit Breaker
        /// </summary>
        public bool HasCircuitBreaker
        {
            get
            {
                return PowerPanelModelSolution.HasCircuitBreaker;
            }

            set
            {
                if (HasCircuitBreaker != value)
                {
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.CircuitBreaker, value, PowerPanelModelSolution.HasCircuitBreaker));
                }
            }
        }

        /// <summary>
        /// This property indicates whether the selected enclosure has phase
        /// </summary>
        public bool HasPhases
        {
            get
            {
                bool hasPhases = false;
                // Phases depend on the type. RadioPowrLdSwitched1Phase has phases only when it has
                // a circuit breaker. Any other power panel has phases unless the feed is MCBOnly.
                // Everything else has none.
                if (EnclosureType == EnclosureType.RadioPowrLdSwitched1Phase)
                {
                    hasPhases = HasCircuitBreaker;
                }
                else if (EnclosureType.IsAPowerPanel() && PowerPanelFeedType != PowerPanelFeedType.MCBOnly)
                {
                    hasPhases = true;
                }

                return hasPhases;
            }
        }

        /// <summary>
        /// Indicator for Nema
        /// </summary>
        public bool IsNemaRated
        {
            get
            {
                return PowerPanelModelSolution.IsNemaRated;
            }

            set
            {
                if (IsNemaRated != value)
                {
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.IsNemaRated, value, PowerPanelModelSolution.IsNemaRated));
                }
            }
        }

        /// <summary>
        /// Provides the Voltage Breaker combination of the PowerPanel enclosure being represented by this View.
        /// </summary>
        public VoltageBreakerSizePair VoltageBreakerSizePair
        {
            get
            {
                return PowerPanelModelSolution.PowerPanelModelVoltageBreakerSizePair;
            }

            set
            {
                // Only the voltage is compared and sent, as an int. Choosing a pair with the same
                // voltage but a different breaker size changes nothing.
                if (VoltageBreakerSizePair.Voltage != value.Voltage)
                {
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.Voltage, (int)value.Voltage, PowerPanelModelSolution.SupportedVoltage));
                }
            }
        }

        public VoltageTypes GenericPanelVoltage
        {
            get
            {
                // Reading this property also writes the voltage computed by the enclosure back
                // into the solution whenever the two differ, so the getter has a side effect.
                var generatedVoltage = Enclosure.GetGenericPanelVoltage();
                if (PowerPanelModelSolution.GenericPanelVoltage != generatedVoltage)
                {
                    PowerPanelModelSolution.GenericPanelVoltage = generatedVoltage;
                }

                return PowerPanelModelSolution.GenericPanelVoltage;
            }
            // The setter goes through SetProperty instead of UpdatePowerPanelModelSolution, so it
            // does not go through the change-argument path.
            set => Enclosure.SetProperty("GenericPanelVoltage", value);
        }

        /// <summary>
        /// Provides the Power Panel Feed
        /// </summary>
        public PowerPanelFeed PowerPanelFeed
        {
            get
            {
                return PowerPanelModelSolution.PowerPanelFeed;
            }

            set
            {
                if (PowerPanelFeed != value)
                {
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.PowerPanelFeed, value, PowerPanelModelSolution.PowerPanelFeed));
                }
            }
        }

        /// <summary>
        /// Provides the Power Panel Feed Type
        /// </summary>
        public PowerPanelFeedType PowerPanelFeedType
        {
            get
            {
                return PowerPanelModelSolution.PowerPanelFeedType;
            }

            set
            {
                if (PowerPanelFeedType != value)
                {
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.PowerPanelFeedType, value, PowerPanelModelSolution.PowerPanelFeedType));
                }
            }
        }

        /// <summary>
        /// Custom Breaker Size
        /// </summary>
        public int CustomBreakerSize
        {
            get
            {
                return PowerPanelModelSolution.CustomBreakerSize;
            }

            set
            {
                if (CustomBreakerSize != value)
                {
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.CustomBreakerSize, value, PowerPanelModelSolution.CustomBreakerSize));
                }
            }
        }

        /// <summary>
        /// XP Module Count
        /// </summary>
        public int XPModuleCount
        {
            get
            {
                return PowerPanelModelSolution.XPModuleCount;
            }

            set
            {
                if (XPModuleCount != value)
                {
                    // The old value is read from the property before the update, so it is the
                    // value currently held in the solution.
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.XPModuleCount, value, XPModuleCount));
                }
            }
        }

        /// <summary>
        /// Dimming Module Count
        /// </summary>
        public int DimmingModuleCount
        {
            get
            {
                return PowerPanelModelSolution.DimmingModuleCount;
            }

            set
            {
                if (DimmingModuleCount != value)
                {
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.DimmingModuleCount, value, DimmingModuleCount));
                }
            }
        }

        /// <summary>
        /// Follows the same compare-then-update pattern, using the IsCEDevice property id.
        /// </summary>
        public bool IsCEDevice
        {
            get
            {
                return PowerPanelModelSolution.IsCEDevice;
            }

            set
            {
                if (IsCEDevice != value)
                {
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.IsCEDevice, value, IsCEDevice));
                }
            }
        }

        /// <summary>
        /// Motor Module Count
        /// </summary>
        public int MotorModuleCount
        {
            get
            {
                return PowerPanelModelSolution.MotorModuleCount;
            }

            set
            {
                if (MotorModuleCount != value)
                {
                    // Like the other module counts, the old value is the current count, read
                    // before the update is applied.
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.MotorModuleCount, value, MotorModuleCount));
                }
            }
        }
    }
}
