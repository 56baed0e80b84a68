/*
 * Drives the popup that edits one enclosure. When the open-popup UI event arrives, the enclosure
 * behind the clicked graphical object becomes SelectedPanel, which clears error state, re-raises
 * every bound property and rebuilds the grouped list of compatible modules. Most properties keep
 * no state of their own and read live from the panel's QSPanelSolution, PoE switch, processors or
 * devices, so RaisePropertyChangeEvents must run after any edit for the view to catch up. Module
 * add, replace and delete share one sequence: find the drawn link shape, suppress its actions,
 * change the panel, reload connections and redraw, then lift the suppression in finally.
 * AddOrReplaceModuleToCommand is swapped between the add and replace handlers before the option
 * list opens, so one list serves both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan;
using System.Windows.Input;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.PowerPanels.QSPanels;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// View Model class for the 'EditProperties' view.
    /// </summary>
    [BelridorLogging]
    public class EditPropertiesViewModel : ProcessorSystemAssignmentViewModelBase
    {
        /// <summary>
        /// Gets the available netwroking components to QSPanel.
        /// </summary>
        /// <value>
        /// The qs panel grouped available component.
        /// </value>
        public ListCollectionView QSPanelGroupedAvailableComponent { get; set; }

        /// <summary>
        /// Gets the DomesticDeviceCollection.
        /// </summary>
        /// <value>
        /// The device collection.
        /// </value>
        public ListCollectionView DomesticAthenaDinPanelComponents
        {
            get
            {
                // A new grouped view is built on every read from a ToList snapshot of the panel's
                // components, grouped by ModuleType, so it only reflects changes once
                // RaisePropertyChangeEvents raises this name and the binding reads it again.
                var deviceCollectionView = new ObservableListCollectionView(DomesticAthenaPanelHelper.GetObservablePanelComponentCollection(SelectedPanel).ToList(), "EditPropertiesView")
                {
                    GroupDescriptions = { new PropertyGroupDescription("ModuleType") }
                };

                return deviceCollectionView;
            }
        }

        /// <summary>
        /// Holds the last quote panel ID read from a panel; when SelectedPanel is null the getter
        /// returns this cached value (empty before any panel has been read).
        /// </summary>
        string panelID = string.Empty;
        /// <summary>
        /// Edit or view state of the name field; ToggleNameMode flips it and ResetPanel puts it
        /// back to View each time the popup opens.
        /// </summary>
        private ComponentMode nameMode;

        /// <summary>
        /// Gets or sets the name mode.
        /// </summary>
        /// <value>
        /// The name mode.
        /// </value>
        public ComponentMode NameMode
        {
            get
            {
                return this.nameMode;
            }

            set
            {
                this.nameMode = value;
                // Raised on every assignment, even when the mode does not change.
                this.OnPropertyChanged("NameMode");
            }
        }

        /// <summary>
        /// Edit or view state of the quote panel ID field, flipped by TogglePanelIdModel and reset
        /// to View by ResetPanel.
        /// </summary>
        private ComponentMode panelIdMode;

        /// <summary>
        /// Gets or sets the panel id mode.
        /// </summary>
        /// <value>
        /// The panel id mode.
        /// </value>
        public ComponentMode PanelIdMode
        {
            get
            {
                return this.panelIdMode;
            }

            set
            {
                this.panelIdMode = value;
                this.OnPropertyChanged("PanelIdMode");
            }
        }

        /// <summary>
        /// The selected panel as seen in the diagram.
        /// </summary>
        private Enclosure selectedPanel;

        /// <summary>
        /// Gets or sets the selected panel.
        /// </summary>
        /// <value>
        /// The selected panel.
        /// </value>
        public Enclosure SelectedPanel
        {
            get
            {
                return this.selectedPanel;
            }

            set
            {
                // The panel is stored first, because both the notifications and
                // SetAvailableComponent read it back through SelectedPanel; the error flag is
                // cleared before the refresh so the view does not keep an error from the previous
                // panel.
                this.selectedPanel = value;
                SubsystemError = false;
                RaisePropertyChangeEvents();
                SetAvailableComponent();
            }
        }

        /// <summary>
        /// SetAvailableComponent
        /// </summary>
        private void SetAvailableComponent()
        {
            // Only QS DIN rail panels get a filled list; for other panels, or for null,
            // QSPanelGroupedAvailableComponent is set to an empty list.
            if (SelectedPanel != null && SelectedPanel.ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel())
            {
                // Entries are appended in a fixed order: DIN modules, control modules, power
                // supplies, then wire landing boards. Entries matching none of the four tests are
                // left out, and an entry matching more than one would appear once per match.
                var availableQSPanelComponents = new List<PanelPositionTypeCompatibleModelInfo>();
                availableQSPanelComponents.AddRange(SelectedPanel.QSPanelSolution.PositionTypeAndCompatibleComponent.Where(item => item.ModelInfo.IsDINModuleForQSPanel()).ToList());
                availableQSPanelComponents.AddRange(SelectedPanel.QSPanelSolution.PositionTypeAndCompatibleComponent.Where(item => item.ModelInfo.IsControlModuleForQSPanel()).ToList());
                availableQSPanelComponents.AddRange(SelectedPanel.QSPanelSolution.PositionTypeAndCompatibleComponent.Where(item => item.ModelInfo.IsPowerSupplyForQSPanel()).ToList());
                availableQSPanelComponents.AddRange(SelectedPanel.QSPanelSolution.PositionTypeAndCompatibleComponent.Where(item => item.ModelInfo.IsWireLandingBoard()).ToList());

                // Grouping by PanelModuleType gives the add and replace list its section headers;
                // the change is raised by hand because the property is a plain auto-property.
                this.QSPanelGroupedAvailableComponent = new ListCollectionView(availableQSPanelComponents);
                this.QSPanelGroupedAvailableComponent.GroupDescriptions.Add(new PropertyGroupDescription("PanelModuleType"));
                this.OnPropertyChanged("QSPanelGroupedAvailableComponent");
            }
            else
            {
                this.QSPanelGroupedAvailableComponent = new ListCollectionView(new List<PanelPositionTypeCompatibleModelInfo>());
                this.OnPropertyChanged("QSPanelGroupedAvailableComponent");
            }
        }

        /// <summary>
        /// Gets or sets the selected breaker size.
        /// </summary>
        /// <value>
        /// The selected breaker size.
        /// </value>
        public BreakerSizeBreakerTypeAndFeedType SelectedBreakerSizeAndFeedType
        {
            get
            {
                // Picks the entry whose breaker size value, breaker type and feed type all equal
                // the solution's current ones; returns null when no entry matches all three.
                return SelectedPanel.QSPanelSolution.AvailableBreakerSize.FirstOrDefault(
                    item => item.BreakerSize.GetValue() == SelectedPanel.QSPanelSolution.BreakerSize &&
                    item.PanelBreakerType == SelectedPanel.QSPanelSolution.PanelBreakerType &&
                    item.PanelFeedType == SelectedPanel.QSPanelSolution.FeedType);
            }

            set
            {
                // Acts only when the chosen entry differs from the current one.
                // UpdateQSPanelSolution reports pre-validation failures through the callback as an
                // error dialog, and the full refresh afterwards makes the breaker list and the
                // selection reread the solution.
                if (!this.SelectedBreakerSizeAndFeedType.Equals(value))
                {
                    BreakerSizeBreakerTypeAndFeedType oldValue = value;
                    var panelChangeArgument = new QSPanelPropertyChangeArguments(QSPanelProperty.BreakerSize, oldValue, this.SelectedBreakerSizeAndFeedType);
                    SelectedPanel.UpdateQSPanelSolution(panelChangeArgument, preValidationException =>
                    {
                        MessageDialogService.ShowError(preValidationException.Message);
                    });

                    this.RaisePropertyChangeEvents();
                }
            }
        }

        /// <summary>
        /// Gets the available breaker size.
        /// </summary>
        /// <value>
        /// The available breaker size.
        /// </value>
        public IList<BreakerSizeBreakerTypeAndFeedType> AvailableBreakerSize
        {
            get
            {
                // Returns the solution's own list, so the values shown always come from the panel
                // and not from a copy kept here.
                return this.SelectedPanel.QSPanelSolution.AvailableBreakerSize;
            }
        }

        /// <summary>
        /// Gets the available port for connection.
        /// </summary>
        /// <value>
        /// The available port for connection to building network.
        /// </value>
        public IEnumerable<PoEPort> AvailablePoEPortsForBuildingNetwork
        {
            get
            {
                // Only the first PoE switch on the panel is considered. A port is offered when it
                // is not reserved, has no connectable assigned and is not assigned to anything. A
                // panel with no switch yields an empty sequence. The filter is deferred, so every
                // enumeration evaluates it again against the current port state.
                IEnumerable<PoEPort> availablePoEPorts = new List<PoEPort>();
                if (SelectedPanel.ObservablePoESwitches.Any())
                {
                    availablePoEPorts = SelectedPanel.ObservablePoESwitches.First().GetPoEPorts().Where(
                        port => !port.IsReserved && port.AssignedPoEPortConnectable == null && port.PoEPortAssignedTo == null);
                }

                return availablePoEPorts;
            }
        }

        /// <summary>
        /// Gets or sets the PoE port connected to building network port.
        /// </summary>
        /// <value>
        /// The PoE port connected to building network port.
        /// </value>
        public PoEPort PoEPortConnectedToBuildingNetwork
        {
            get
            {
                // The connected port is only looked for among the available ports; null when none
                // of them carries the flag.
                return AvailablePoEPortsForBuildingNetwork.FirstOrDefault(port => port.IsConnectedToBuildingNetwork);
            }

            set
            {
                // The flag is cleared on the currently connected port before the new one is
                // connected, so at most one available port is flagged. Passing null only
                // disconnects. The chosen port is looked up among the available ports before
                // ConnectPortToBuildingNetworkAndRedrawConectionLine connects it and redraws the
                // line.
                if (PoEPortConnectedToBuildingNetwork != value)
                {
                    var port = AvailablePoEPortsForBuildingNetwork.FirstOrDefault(port => port.IsConnectedToBuildingNetwork);
                    if (port != null)
                    {
                        port.IsConnectedToBuildingNetwork = false;
                    }

                    if (value != null)
                    {
                        GraphicalItemExtensions.ConnectPortToBuildingNetworkAndRedrawConectionLine(AvailablePoEPortsForBuildingNetwork.FirstOrDefault(port => port == value));
                    }

                    this.OnPropertyChanged("PoEPortConnectedToBuildingNetwork");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value showing whether it is connected to building network.
        /// </summary>
        /// <value>
        /// Whether it is connected to building network.
        /// </value>
        public bool IsConnectedToBuildingNetwork
        {
            get
            {
                // True when any available port carries the building network flag.
                return AvailablePoEPortsForBuildingNetwork.Any(port => port.IsConnectedToBuildingNetwork);
            }

            set
            {
                // Turning the option on connects the first available port. If there is none,
                // FirstOrDefault yields null and the setter only clears any existing connection. A
                // pre-validation failure during connect is shown and the connection is cleared
                // again. Turning it off disconnects. The change is raised in every case so the
                // check box resyncs with the ports.
                if (value)
                {
                    try
                    {
                        this.PoEPortConnectedToBuildingNetwork = AvailablePoEPortsForBuildingNetwork.FirstOrDefault();
                    }
                    catch (PreValidationException exp)
                    {
                        MessageDialogService.ShowError(exp.Message);
                        this.PoEPortConnectedToBuildingNetwork = null;
                    }
                }
                else
                {
                    this.PoEPortConnectedToBuildingNetwork = null;
                }

                this.OnPropertyChanged("IsConnectedToBuildingNetwork");
            }
        }

        /// <summary>
        /// Gets panel Label.
        /// </summary>
        /// <value>
        /// Panel Label.
        /// </value>
        public string PanelLabel
        {
            get
            {
                // Computed by the panel on each read; refreshed only when
                // RaisePropertyChangeEvents raises PanelLabel.
                return DomesticAthenaPanelHelper.GetPanelLabel(SelectedPanel);
            }
        }

        /// <summary>
        /// Gets available panel Types.
        /// </summary>
        /// <value>
        /// Athena Din Panel Types.
        /// </value>
        public IEnumerable<AthenaDinPanelType> AvailablePanelTypes
        {
            get
            {
                // Panels that are not 120V QS DIN rail panels get an empty sequence. Otherwise
                // every panel type is filtered against the breaker sizes the solution currently
                // offers, so the list can shrink or grow after a breaker change.
                IEnumerable<AthenaDinPanelType> availablePanelType = Array.Empty<AthenaDinPanelType>();
                if (SelectedPanel.Is120VQSDinRailPanel)
                {
                    availablePanelType = QSPanelFilter.GetFilteredPanelTypes(
                        AthenaDinPanelTypeExtensionMethods.GetAllAthenaDinPanelTypes(), AvailableBreakerSize);
                }

                return availablePanelType;
            }
        }

        /// <summary>
        /// Gets or sets selected panel type.
        /// </summary>
        /// <value>
        /// Selected Panel Type.
        /// </value>
        public AthenaDinPanelType SelectedPanelType
        {
            get
            {
                return SelectedPanel.QSPanelSolution.PanelType;
            }

            set
            {
                // None and the current value are ignored. The old value is captured before the
                // update because SelectedPanelType reads the live solution. For example, switching
                // to Breaker passes (PanelType, Breaker, previous type), and the refresh then
                // re-raises IsBreakerOptionAvailable, which depends on Breaker.
                if (value != AthenaDinPanelType.None && value != SelectedPanelType)
                {
                    AthenaDinPanelType oldValue = SelectedPanelType;
                    var panelChangeArgument = new QSPanelPropertyChangeArguments(QSPanelProperty.PanelType, value, oldValue);
                    SelectedPanel.UpdateQSPanelSolution(panelChangeArgument, preValidationException =>
                    {
                        MessageDialogService.ShowError(preValidationException.Message);
                    });

                    this.RaisePropertyChangeEvents();
                }
            }
        }

        /// <summary>
        /// Gets available panel Sizes.
        /// </summary>
        /// <value>
        /// Athena Din Panel Sizes.
        /// </value>
        public IEnumerable<PowerPanelSize> AvailablePanelSizes
        {
            get
            {
                // Same gate as the panel types: only 120V QS DIN rail panels get sizes, and they
                // get the full list without filtering.
                IEnumerable<PowerPanelSize> availablePanelSize = new List<PowerPanelSize>();
                if (SelectedPanel.Is120VQSDinRailPanel)
                {
                    availablePanelSize = PowerPanelSizeExtensionMethods.GetAllAthenaPowerPanelSizes();
                }

                return availablePanelSize;
            }
        }

        /// <summary>
        /// Gets or sets selected panel size.
        /// </summary>
        /// <value>
        /// Selected Panel size.
        /// </value>
        public PowerPanelSize SelectedPanelSize
        {
            get
            {
                return SelectedPanel.QSPanelSolution.PanelSize;
            }

            set
            {
                // PowerPanelSize.Invalid and the current size are ignored. The old size is taken
                // before the update, and failures reach the user through the callback dialog.
                if (value != PowerPanelSize.Invalid && value != SelectedPanelSize)
                {
                    PowerPanelSize oldValue = SelectedPanelSize;
                    var panelChangeArgument = new QSPanelPropertyChangeArguments(QSPanelProperty.PanelSize, value, oldValue);
                    SelectedPanel.UpdateQSPanelSolution(panelChangeArgument, preValidationException =>
                    {
                        MessageDialogService.ShowError(preValidationException.Message);
                    });

                    this.RaisePropertyChangeEvents();
                }
            }
        }

        /// <summary>
        /// IsPanelIdSupported
        /// </summary>
        public bool IsPanelIdSupported
        {
            get
            {
                // True only when the panel's model is a commercial panel; the view uses this to
                // decide whether the quote panel ID applies.
                return SelectedPanel.ModelInfo.IsCommercialPanel();
            }
        }

        /// <summary>
        /// Gets or sets the Commercial Quote Panel Id.
        /// </summary>
        /// <value>
        /// The commercial quote panel id.
        /// </value>
        public string CommercialQuotePanelId
        {
            get
            {
                if (SelectedPanel != null)
                {
                    // The cache is refreshed on every read while a panel is set.
                    panelID = SelectedPanel.CommercialQuotePanelId;
                }

                return panelID;
            }

            set
            {
                // The ID is saved first, then copied into the panel name when the two differ. If
                // renaming fails pre-validation, the error is only logged: the ID stays saved and
                // the name keeps its old value, so the two can then differ.
                if (SelectedPanel != null && SelectedPanel.CommercialQuotePanelId != value)
                {
                    SelectedPanel.CommercialQuotePanelId = value;
                    if (SelectedPanel.CommercialQuotePanelId != SelectedPanel.Name)
                    {
                        try
                        {
                            SelectedPanel.Name = SelectedPanel.CommercialQuotePanelId;
                        }
                        catch (PreValidationException ex)
                        {
                            Log.LogError(ex);
                        }
                    }

                    this.OnPropertyChanged("CommercialQuotePanelId");
                }
            }
        }

        /// <summary>
        /// A backing field with a raising setter lets the command be swapped at runtime; the
        /// notification makes the option list's buttons bind to the new handler.
        /// </summary>
        private ICommand addOrReplaceModuleToCommand;

        /// <summary>
        /// Gets the add new module command.
        /// </summary>
        /// <value>
        /// The add new module command.
        /// </value>
        public ICommand AddOrReplaceModuleToCommand
        {
            get
            {
                return this.addOrReplaceModuleToCommand;
            }

            private set
            {
                this.addOrReplaceModuleToCommand = value;
                this.OnPropertyChanged("AddOrReplaceModuleToCommand");
            }
        }

        /// <summary>
        /// Gets the DeleteModuleFromEnclosure command.
        /// </summary>
        /// <value>
        ///  The DeleteModuleFromEnclosure command.
        /// </value>
        public ICommand DeleteOrReplaceModuleCommand { get; private set; }

        /// <summary>
        /// Gets the done editing command.
        /// </summary>
        /// <value>
        /// The done Editing Command.
        /// </value>
        public ICommand DoneEditingCommand { get; private set; }

        /// <summary>
        /// Gets the commercial panel name edit mode command.
        /// </summary>
        /// <value>
        /// Gets the commercial panel name edit mode command.
        /// </value>
        public ICommand TogglePanelIdModeCommand { get; private set; }

        /// <summary>
        /// Gets the menu name edit mode command.
        /// </summary>
        /// <value>
        /// Gets the menu name edit mode command.
        /// </value>
        public ICommand ToggleNameModeCommand { get; private set; }

        /// <summary>
        /// Gets the OpenAddModuleOption command.
        /// </summary>
        /// <value>
        /// Gets the OpenAddModuleOption command.
        /// </value>
        public ICommand OpenAddModuleOptionCommand { get; private set; }

        /// <summary>
        /// Gets the Component LoadsCount.
        /// </summary>
        /// <value>
        /// The Inter Panel Bus or End Loads Count.
        /// </value>
        public int AssignedLoadsCount
        {
            get
            {
                // Sums the assigned switch legs of every device in the enclosure except
                // processors. For example, modules with 3 and 5 assigned legs plus a processor
                // give 8.
                return SelectedPanel.ObservableEnclosureDevices.Where(device => !(device is Processor)).Sum(device => device.GetAssignedSwitchLegs().Count);
            }
        }

        /// <summary>
        /// Gets the Total LoadsCount.
        /// </summary>
        /// <value>
        /// The Inter Panel Bus or End Loads Count.
        /// </value>
        public int TotalLoadsCount
        {
            get
            {
                // Virtual devices add nothing. Every other device adds the maximum link nodes of
                // each link it owns, plus either the per-DMX channel maximum for Arthur devices
                // (which depends on the project's 512-loads flag) or its count of switch leg
                // controllers. For example, a device that owns one link with a maximum of 32 and
                // has 4 controllers adds 36.
                int totalLoadCount = 0;

                foreach (var device in SelectedPanel.ObservableEnclosureDevices)
                {
                    if (device.EnclosureDeviceType != EnclosureDeviceType.Virtual)
                    {
                        totalLoadCount += (int)device.GetLinkNodes().Where(node => node.LinkNodeInfo.IsLinkOwner).Sum(node => node.LinkAssignedTo.GetMaximumNumberOfLinkNodes());
                        if (device.EnclosureDeviceType == EnclosureDeviceType.Arthur)
                        {
                            totalLoadCount += (int)GulliverConfiguration.Instance.ProductType.GetNumberOfMaximumChannelsAllowedPerDMX(Project.Fetch().Is512LoadsOnDMXFeatureEnabled);
                        }
                        else
                        {
                            totalLoadCount += device.ObservableSwitchLegControllers.Count;
                        }
                    }
                }

                // The total is capped at the maximum that SingleAthena120Vac reports, whatever the
                // panel's actual type.
                if (totalLoadCount > PanelType.SingleAthena120Vac.GetMaxLoadsSupported())
                {
                    totalLoadCount = PanelType.SingleAthena120Vac.GetMaxLoadsSupported();
                }

                return totalLoadCount;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [breaker option available].
        /// </summary>
        /// <value>
        /// <c>true</c> if [breaker option available]; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsBreakerOptionAvailable
        {
            // False without a panel. True for any panel that is not a 120V QS DIN rail panel, and
            // for those that are only when their type is Breaker.
            get { return (SelectedPanel != null && (!SelectedPanel.Is120VQSDinRailPanel || SelectedPanelType == AthenaDinPanelType.Breaker)); }
        }

        /// <summary>
        /// Gets a value indicating if the panel is a control DIN rail panel.
        /// </summary>
        /// <value>
        /// <c>true</c> if the panel is a control DIN rail panel; otherwise, <c>false</c>.
        /// </value>
        public bool IsControlPanelType => DomainObjectUtilities.IsControlDinRailPanel(SelectedPanel);

        /// <summary>
        /// Gets or sets the value showing whether BACnet is enabled on the hub.
        /// </summary>
        /// <value>
        /// Whether BACnet is enabled on the hub.
        /// </value>
        public bool IsBACnetEnabledOnHub
        {
            get
            {
                // Reads the flag from the first processor only; false when the panel has no
                // processor.
                return SelectedPanel.ObservableProcessors.Count > 0 ? SelectedPanel.ObservableProcessors.First().IsBACnetEnabled : false;
            }

            set
            {
                // Writes only the first processor and raises no change notification itself; the
                // value shown is updated on the next RaisePropertyChangeEvents.
                if (IsBACnetEnabledOnHub != value)
                {
                    SelectedPanel.ObservableProcessors.First().IsBACnetEnabled = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the network is provided by the manufacturer.
        /// </summary>
        /// <value>
        /// <c>true</c> if the network is provided by the manufacturer; otherwise, <c>false</c>.
        /// </value>
        public bool IsNetworkByBelridor
        {
            get
            {
                // The flag belongs to the project, not to the panel, so changing it here affects
                // every panel.
                return Project.Fetch().IsNetworkByBelridor;
            }

            set
            {
                if (IsNetworkByBelridor != value)
                {
                    Project.Fetch().IsNetworkByBelridor = value;
                }
            }
        }

        private bool isAddComponentOptionOpened;

        /// <summary>
        /// Gets or sets a value indicating if the add option for the module is currently open
        /// </summary>
        public bool IsAddComponentOptionOpened
        {
            get
            {
                return isAddComponentOptionOpened;
            }

            set
            {
                // Opening the list first makes QSPanelSolutionCalculator recheck which components
                // can be added, so the list reflects the current panel. Closing only notifies the
                // view.
                if (value != isAddComponentOptionOpened)
                {
                    isAddComponentOptionOpened = value;
                    if (isAddComponentOptionOpened)
                    {
                        Singleton<QSPanelSolutionCalculator>.Instance.VerifyIfComponentsCanBeAdded(SelectedPanel);
                    }

                    this.OnPropertyChanged("IsAddComponentOptionOpened");
                }
            }
        }

        /// <summary>
        /// Gets the selected enclosure.
        /// </summary>
        /// <value>
        /// The selected enclosure.
        /// </value>
        public override Enclosure SelectedEnclosure
        {
            get
            {
                // Exposes the edited panel to the base class as its enclosure.
                return this.SelectedPanel;
            }
        }
        #region Methods
        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Base subscriptions are set up first; then the popup reacts to the
            // OpenEditPanelPropertiesPopUp communication type by loading the panel.
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnOpenEditPanelPropertiesWithPopup, (UICommunicationType)QuantumResiUICommunicationType.OpenEditPanelPropertiesPopUp);
        }

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // AddOrReplaceModuleToCommand starts with CanAddModuleToEnclosure as its can-execute
            // check. OpenAddModule and DeleteModuleFromEnclosure later replace it with instances
            // that have no such check.
            base.ConfigureCommands();
            DoneEditingCommand = new DelegateCommand<object>(OnDoneEditingCommand);
            ToggleNameModeCommand = new DelegateCommand<object>(ToggleNameMode);
            TogglePanelIdModeCommand = new DelegateCommand<object>(TogglePanelIdModel);
            OpenAddModuleOptionCommand = new DelegateCommand<object>(OpenAddModule, CanOpenAddModulePopUp);
            AddOrReplaceModuleToCommand = new DelegateCommand<PanelPositionTypeCompatibleModelInfo>(AddModuleToEnclosure, CanAddModuleToEnclosure);
            DeleteOrReplaceModuleCommand = new DelegateCommand<object>(DeleteModuleFromEnclosure);
        }

        private bool CanOpenAddModulePopUp(object arg)
        {
            // Returns true as soon as any listed component can be added. When none can, it also
            // closes the option list as a side effect before returning false, so an open list
            // closes once nothing fits.
            // No panel or no list yet, as while ResetPanel runs, counts as nothing that fits.
            if (SelectedPanel != null && this.QSPanelGroupedAvailableComponent != null)
            {
                foreach (PanelPositionTypeCompatibleModelInfo componentModelInfo in this.QSPanelGroupedAvailableComponent)
                {
                    if (SelectedPanel.CanExecuteAddNewComponent(componentModelInfo.ModelInfo))
                    {
                        return true;

                    }
                }
            }
            IsAddComponentOptionOpened = false;
            return false;
        }

        private void OpenAddModule(object obj)
        {
            // Switches the shared list to add mode before opening it; opening also runs the
            // compatibility check.
            AddOrReplaceModuleToCommand = new DelegateCommand<PanelPositionTypeCompatibleModelInfo>(AddModuleToEnclosure);
            IsAddComponentOptionOpened = true;
        }

        private void AddModuleToEnclosure(PanelPositionTypeCompatibleModelInfo modelInfo)
        {
            // Looked up before the change, so the same shape is suppressed, reloaded and released
            // around the add.
            TTapSupportedLinkConnectionShape linkConnectionShape = GetLinkShapeOnWhichDevicesAssigned();
            try
            {
                // Link shape actions stay off while the panel changes; finally turns them back on
                // even when the add fails validation.
                SupressActionsOnLinkConnectionShape(linkConnectionShape, true);
                var newComponent = SelectedPanel.AddNewComponent(modelInfo.ModelInfo);
                // After the add, the panel is rechecked for what can still be added, the new
                // model's warning is updated and bindings refresh before connections are redrawn.
                Singleton<QSPanelSolutionCalculator>.Instance.VerifyIfComponentsCanBeAdded(SelectedPanel);
                CommonActionHandler.UpdateDeviceWarning(newComponent.ComponentModelInfo, null);
                RaisePropertyChangeEvents();
                ReloadOldConnections(linkConnectionShape, newComponent);
            }
            catch (PreValidationException exp)
            {
                MessageDialogService.ShowError(exp.Message);
            }
            finally
            {
                SupressActionsOnLinkConnectionShape(linkConnectionShape, false);
            }
        }

        private TTapSupportedLinkConnectionShape GetLinkShapeOnWhichDevicesAssigned()
        {
            // Only the first link assigned to the panel is used. The result is null when the panel
            // has no link or the canvas shape is not a TTapSupportedLinkConnectionShape, and
            // callers then skip suppression and reload.
            var existingLink = SelectedPanel.GetLinksAssignedTo().FirstOrDefault();
            TTapSupportedLinkConnectionShape linkConnectionShape = null;

            if (existingLink != null)
            {
                linkConnectionShape = FloorPlanRenderer.Instance.GetDrawingCanvasFor(
                        SelectedPanel.DefaultAssignedGraphicalObject.DefaultParentFloor).GetLinkConnectionShapeFor(
                         existingLink) as TTapSupportedLinkConnectionShape;
            }

            return linkConnectionShape;
        }

        private static void SupressActionsOnLinkConnectionShape(TTapSupportedLinkConnectionShape linkConnectionShape, bool isSupressNeeded)
        {
            // A null shape is tolerated, so callers need not check for it.
            if (linkConnectionShape != null)
            {
                linkConnectionShape.SupressActions = isSupressNeeded;
            }
        }

        private void ReloadOldConnections(TTapSupportedLinkConnectionShape linkConnectionShape, IPanelComponent panelComponent)
        {
            // A full connection reload runs only when the added or removed component is a
            // Processor and a shape exists; the gang update of the panel's canvas runs in every
            // case.
            if (linkConnectionShape != null && panelComponent is Processor)
            {
                linkConnectionShape.ReLoadAllConnection();
            }

            var canvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(SelectedPanel.DefaultAssignedGraphicalObject.DefaultParentFloor);
            FloorPlanRenderer.Instance.UpdateGraphicalItemsOnGangOperation(canvas, SelectedPanel.DefaultAssignedGraphicalObject, null);
        }

        private void DeleteModuleFromEnclosure(object componentToDelete)
        {
            TTapSupportedLinkConnectionShape linkConnectionShape = GetLinkShapeOnWhichDevicesAssigned();
            try
            {
                // The parameter may be an IPanelComponent, deletable when its parent panel holds
                // more than one component, or a PanelComponentItem, deletable when the item allows
                // it and carries a component. Any other type leaves both unset.
                bool canDelete = false;
                IPanelComponent panelComponent = null;
                if (componentToDelete is IPanelComponent)
                {
                    panelComponent = componentToDelete as IPanelComponent;
                    canDelete = panelComponent.ParentPanel.ObservablePanelComponents.Count > 1;
                }
                else if (componentToDelete is PanelComponentItem)
                {
                    PanelComponentItem compontItem = componentToDelete as PanelComponentItem;
                    panelComponent = compontItem.PanelComponent;
                    canDelete = compontItem.CanDelete && panelComponent != null;
                }

                if (canDelete)
                {
                    // Suppression is turned on only on the delete path; the add and replace
                    // branches below only open the option list.
                    SupressActionsOnLinkConnectionShape(linkConnectionShape, true);
                    var parentPanelDeviceGraphicalObject = panelComponent.ParentPanel.DefaultAssignedGraphicalObject as GraphicalEnclosure;
                    // A processor's links are split before it leaves the graphical panel; this
                    // runs before DeleteDeviceFromGraphicalPanel removes the processor.
                    if (panelComponent is Processor)
                    {
                        CommonActionHandler.SplitLinksFor((IGraphicalDomainObject)panelComponent.ParentPanel.DefaultAssignedGraphicalObject, true);
                    }

                    parentPanelDeviceGraphicalObject.DeleteDeviceFromGraphicalPanel(panelComponent);
                    CommonActionHandler.UpdateDeviceWarning(panelComponent.ComponentModelInfo, null);
                    RaisePropertyChangeEvents();
                    ReloadOldConnections(linkConnectionShape, panelComponent);
                }
                else if (panelComponent != null)
                {
                    AddOrReplaceModuleToCommand = new DelegateCommand<PanelPositionTypeCompatibleModelInfo>(ReplaceModuleToEnclosure);
                    IsAddComponentOptionOpened = true;
                }
                else
                {
                    AddOrReplaceModuleToCommand = new DelegateCommand<PanelPositionTypeCompatibleModelInfo>(AddModuleToEnclosure);
                    IsAddComponentOptionOpened = true;
                }
            }
            catch (PreValidationException exp)
            {
                MessageDialogService.ShowError(exp.Message);
            }
            finally
            {
                SupressActionsOnLinkConnectionShape(linkConnectionShape, false);
            }
        }

        private void ReplaceModuleToEnclosure(PanelPositionTypeCompatibleModelInfo obj)
        {
            TTapSupportedLinkConnectionShape linkConnectionShape = GetLinkShapeOnWhichDevicesAssigned();
            try
            {
                // The component replaced is always the one at index 0 of the panel's list, so the
                // panel must hold at least one component.
                var panelComponentToReplace = SelectedPanel.ObservablePanelComponents[0];
                SupressActionsOnLinkConnectionShape(linkConnectionShape, true);
                // The new component is added before the old one is removed, and the old one is
                // then deleted only if CanDeleteComponent allows it with the new one in place.
                var newComponent = SelectedPanel.AddNewComponent(obj.ModelInfo);
                RaisePropertyChangeEvents();

                if (SelectedPanel.CanDeleteComponent(panelComponentToReplace))
                {
                    // For a QS power supply, the link it is associated with is captured before
                    // Delete, because Delete runs first and the link direction is checked only
                    // afterwards.
                    bool isPowerSupplyForQSPanel = panelComponentToReplace.ComponentModelInfo.IsPowerSupplyForQSPanel();
                    Link existingLink = null;
                    if (isPowerSupplyForQSPanel)
                    {
                        var powerSupplyLinkAssociation = ((EnclosureDevice)panelComponentToReplace).ObservablePowerSupplyLinkAssociations.FirstOrDefault();
                        if (powerSupplyLinkAssociation != null)
                        {
                            existingLink = powerSupplyLinkAssociation.LinkAssignedTo;
                        }
                    }

                    ((DomainObjectBase)panelComponentToReplace).Delete();

                    // The link is reversed only when IsLinkReversalRequired says so for the
                    // captured link.
                    if (existingLink != null && existingLink.IsLinkReversalRequired(existingLink))
                    {
                        existingLink.SetLinkDirection();
                    }
                }

                // The option list is closed in finally, so it closes after a replace whether the
                // replace succeeded or not.
                Singleton<QSPanelSolutionCalculator>.Instance.VerifyIfComponentsCanBeAdded(SelectedPanel);
                RaisePropertyChangeEvents();
                ReloadOldConnections(linkConnectionShape, newComponent);
            }
            catch (PreValidationException exp)
            {
                MessageDialogService.ShowError(exp.Message);
            }
            finally
            {
                SupressActionsOnLinkConnectionShape(linkConnectionShape, false);
                IsAddComponentOptionOpened = false;
            }
        }

        private bool CanAddModuleToEnclosure(PanelPositionTypeCompatibleModelInfo modelInfo)
        {
            // Enabled per list entry according to whether the panel accepts that model.
            return SelectedPanel.CanExecuteAddNewComponent(modelInfo.ModelInfo);
        }

        private void OnDoneEditingCommand(object parameter)
        {
            // Closes the popup registered under the same view name used by
            // DomesticAthenaDinPanelComponents.
            this.ClosePopupView("EditPropertiesView");
        }

        private void TogglePanelIdModel(object parameter)
        {
            // Any mode other than AddEdit switches to AddEdit; AddEdit switches back to View.
            if (this.PanelIdMode == ComponentMode.AddEdit)
            {
                this.PanelIdMode = ComponentMode.View;
            }
            else
            {
                this.PanelIdMode = ComponentMode.AddEdit;
            }
        }

        private void ToggleNameMode(object parameter)
        {
            if (this.NameMode == ComponentMode.AddEdit)
            {
                this.NameMode = ComponentMode.View;
            }
            else
            {
                this.NameMode = ComponentMode.AddEdit;
            }
        }

        private void OnOpenEditPanelPropertiesWithPopup(UICommunicationEventArgs args)
        {
            // Resetting first sets SelectedPanel to null and both modes to View, so a reopened
            // popup never starts in edit mode. The event data must be an IGraphicalDomainObject or
            // the cast throws; if its domain object is not an Enclosure, SelectedPanel stays null.
            ResetPanel();
            var selectedGraphicalObject = (IGraphicalDomainObject)args.Data;
            this.SelectedPanel = selectedGraphicalObject.GetAssociatedDomainObject() as Enclosure;
        }

        private void ResetPanel()
        {
            this.SelectedPanel = null;
            this.NameMode = ComponentMode.View;
            this.PanelIdMode = ComponentMode.View;
        }

        private void RaisePropertyChangeEvents()
        {
            // Most names are raised at once. The breaker, panel type, panel size and breaker
            // availability names are queued on the dispatcher at Render priority, so those
            // bindings read again only after the synchronous notifications, including
            // AvailableBreakerSize's list, have been processed.
            this.RaisePropertyChangedEvent("SelectedPanel");
            this.RaisePropertyChangedEvent("AvailablePoEPortsForBuildingNetwork");
            this.RaisePropertyChangedEvent("PoEPortConnectedToBuildingNetwork");
            this.RaisePropertyChangedEvent("IsConnectedToBuildingNetwork");
            this.RaisePropertyChangedEvent("AssignedLoadsCount");
            this.RaisePropertyChangedEvent("TotalLoadsCount");
            this.RaisePropertyChangedEvent("IsControlPanelType");
            this.RaisePropertyChangedEvent("IsBACnetEnabledOnHub");
            this.RaisePropertyChangedEventAsync("AvailableBreakerSize" , System.Windows.Threading.DispatcherPriority.Render);
            this.RaisePropertyChangedEventAsync("SelectedBreakerSizeAndFeedType", System.Windows.Threading.DispatcherPriority.Render);
            this.RaisePropertyChangedEvent("IsNetworkByBelridor");
            this.RaisePropertyChangedEvent("PanelLabel");
            this.RaisePropertyChangedEventAsync("SelectedPanelType", System.Windows.Threading.DispatcherPriority.Render);
            this.RaisePropertyChangedEventAsync("SelectedPanelSize", System.Windows.Threading.DispatcherPriority.Render);
            this.RaisePropertyChangedEventAsync("IsBreakerOptionAvailable", System.Windows.Threading.DispatcherPriority.Render);
            this.RaisePropertyChangedEvent("IsPanelIdSupported");
            this.RaisePropertyChangedEvent("CommercialQuotePanelId");
            this.RaisePropertyChangedEvent("DomesticAthenaDinPanelComponents");
            this.RaisePropertyChangedEvent("SelectedProcessorSystem");
            this.RaisePropertyChangedEvent("IsMultiSystemVisible");
            ((IDelegateCommandCanExecute)this.AddOrReplaceModuleToCommand).RaiseCanExecuteChanged();
            ((IDelegateCommandCanExecute)this.OpenAddModuleOptionCommand).RaiseCanExecuteChanged();
            // The panel's drawing is updated so the floor plan matches the edit; finally the
            // subsystem error and its message are cleared.
            if (this.SelectedPanel != null && this.SelectedPanel.DefaultAssignedGraphicalObject != null)
            {
                this.SelectedPanel.DefaultAssignedGraphicalObject.UpdateGraphicalData(true);
            }
            this.SubsystemError = false;
            this.SubsystemErrorMessage = string.Empty;
        }
        #endregion

        /// <summary>
        /// The logger is fetched from the shared logging class on each access.
        /// </summary>
        private static ILogger<EditPropertiesViewModel> Log { get { return BelridorLogging<EditPropertiesViewModel>.Log; } }
    }
}
