/*
 * Keeps the equipment screen's list of enclosures, its selected enclosure and device, and its
 * commands in step with the chosen area. Selecting an area rebuilds DeviceGroupLocations:
 * enclosures are added at once up to the first visible one, the rest are queued on the dispatcher
 * at background priority, and each addition goes through AddDeviceGroupLocation, which also sets
 * the enclosure's selected tab accessor. Selecting an enclosure moves the per-UIContext selected
 * flag, rewires change listeners, picks a device and raises the notifications its panel type
 * needs. The expand flags publish UI communication events, and RelayCommand_Init binds every
 * command to its handlers.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Design;

public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
{
    #region FIELDS

    /// <summary>
    /// The setter is private, so the area changes only from inside this class. A change detaches
    /// from the old area's enclosure collection, rebuilds DeviceGroupLocations for the new area,
    /// selects an enclosure and device, and refreshes the paste command. Assigning the same area
    /// again does nothing.
    /// </summary>
    public AreaModelView SelectedArea
    {
        get
        {
            return this.selectedArea;
        }
        private set
        {
            if (this.selectedArea != value)
            {
                if (this.selectedArea != null && this.selectedArea.EnclosureModelViewCollection != null)
                {
                    this.RemoveCollectionChangeListener(this.selectedArea.EnclosureModelViewCollection, this.DeviceGroupLocations_CollectionChanged);
                    // Runs only when an old area is being left. It is the counterpart of the
                    // EnqueDispatcherOperation calls below. Any addition that still runs later is
                    // also rejected by AddDeviceGroupLocation, which inserts only enclosures whose
                    // AreaModelView is the currently selected area.
                    this.ClearDispatcherOperations();
                }

                this.selectedArea = value;

                // The notification goes out before DeviceGroupLocations is cleared and refilled,
                // so listeners see the new area while the list still holds the old enclosures.
                RaisePropertyChangedEvent(nameof(SelectedArea));

                this.DeviceGroupLocations.Clear();
                if (this.selectedArea != null && this.selectedArea.EnclosureModelViewCollection != null)
                {
                    // The first loop adds enclosures in order, up to and including the first
                    // visible one, and selects it before stopping. For enclosures [A hidden, B
                    // hidden, C visible, D, E], A, B and C are inserted at indices 0, 1 and 2, C
                    // is selected, and count ends at 3.
                    int count = 0;
                    EnclosureModelView enclosureModelView = null;
                    while (count < this.selectedArea.EnclosureModelViewCollection.Count)
                    {
                        enclosureModelView = this.selectedArea.EnclosureModelViewCollection[count];
                        this.AddDeviceGroupLocation(count, enclosureModelView);
                        ++count;

                        if (EquipmentLocationsUtility.IsEnclosureVisibleOnEquipmentLocations(enclosureModelView))
                        {
                            this.SelectedEnclosureModelView = enclosureModelView;
                            break;
                        }
                    }

                    // The remaining enclosures are queued with their own collection index, in
                    // ascending order. AddDeviceGroupLocation inserts only when the index is at
                    // most the current list count, so they must arrive in this order. Continuing
                    // the example, D is queued with index 3 and E with index 4.
                    while (count < this.selectedArea.EnclosureModelViewCollection.Count)
                    {
                        enclosureModelView = this.selectedArea.EnclosureModelViewCollection[count];

                        this.EnqueDispatcherOperation(new DeviceGroupLocationOperation<DomainObjectModelViewBase>(this.AddDeviceGroupLocation), DispatcherPriority.Background, count, enclosureModelView);
                        ++count;
                    }

                    // The listener is attached only after all positions are either inserted or
                    // queued, so later changes to the area's enclosure collection reach
                    // DeviceGroupLocations_CollectionChanged.
                    this.AddCollectionChangeListener(this.selectedArea.EnclosureModelViewCollection, this.DeviceGroupLocations_CollectionChanged);

                    // When a visible enclosure exists this assigns the same enclosure the first
                    // loop chose, and the setter returns early. When none is visible, it sets the
                    // selection to null.
                    this.SelectedEnclosureModelView = this.selectedArea.EnclosureModelViewCollection.FirstOrDefault(enclosureModelView => EquipmentLocationsUtility.IsEnclosureVisibleOnEquipmentLocations(enclosureModelView));
                    if (this.SelectedEnclosureModelView != null && this.SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0)
                    {
                        // This is the area's first device. The `as` cast yields null when that
                        // device is not an EnclosureDeviceModelView.
                        this.SelectedEnclosureDeviceModelView = this.SelectedEnclosureModelView.DeviceModelViewCollection[0] as EnclosureDeviceModelView;
                    }
                }
                else
                {
                    // A null area, or an area without an enclosure collection, leaves both the
                    // list and the enclosure selection empty.
                    this.SelectedEnclosureModelView = null;
                }

                this.RaiseCanExecuteChanged<EnclosureModelView>(this.PasteEquipmentLocationCommand);
            }
        }
    }

    /// <summary>
    /// The equality guard keeps repeated assignments from raising notifications. SelectedModelInfo
    /// reads its value from here.
    /// </summary>
    public FamilyCategoryPlaceholderModelView SelectedFamilyCategoryPlaceholder
    {
        get
        {
            return this.selectedFamilyCategoryPlaceholder;
        }
        private set
        {
            if (this.selectedFamilyCategoryPlaceholder == value)
                return;

            this.selectedFamilyCategoryPlaceholder = value;
            RaisePropertyChangedEvent(nameof(SelectedFamilyCategoryPlaceholder));
        }
    }

    /// <summary>
    /// The public setter runs in five steps: detach the old enclosure, store the new one, choose
    /// its device, raise notifications and refresh commands, then attach listeners to the new
    /// enclosure. Assigning the enclosure that is already selected returns at once, so none of this
    /// runs twice for one selection.
    /// </summary>
    public EnclosureModelView SelectedEnclosureModelView
    {
        get
        {
            return this.selectedEnclosureModelView;
        }
        set
        {
            if (this.selectedEnclosureModelView == value)
                return;

            if (this.selectedEnclosureModelView != null)
            {
                // The selected flag is indexed by UIContext, and only this view's entry is
                // changed.
                this.selectedEnclosureModelView.IsSelected[this.UIContext] = false;
                this.selectedEnclosureModelView.PropertyChanging -= this.SelectedEnclosureModelView_OnPropertyChanging;
                this.RemovePropertyChangeListener(this.selectedEnclosureModelView, this.SelectedEnclosureModelView_PropertyChanged);
                // A collection listener exists only for FCU_HEADEND enclosures. It is added under
                // the same condition further down, so removing it here uses the matching test.
                if (this.selectedEnclosureModelView.EnclosureType == EnclosureType.FCU_HEADEND)
                {
                    this.RemoveCollectionChangeListener(this.selectedEnclosureModelView.DeviceModelViewCollection, this.DeviceModelViewCollection_CollectionChanged);
                }
            }

            this.selectedEnclosureModelView = value;
            if (this.selectedEnclosureModelView != null)
            {
                this.selectedEnclosureModelView.IsSelected[this.UIContext] = true;

                if (this.selectedEnclosureModelView.DeviceModelViewCollection.Count > 0)
                {
                    // The current device is kept when it already belongs to the new enclosure.
                    // Otherwise the enclosure's first device is taken, which is null if that
                    // device is not an EnclosureDeviceModelView.
                    if (this.SelectedEnclosureDeviceModelView == null || this.SelectedEnclosureDeviceModelView.ParentModelView != this.selectedEnclosureModelView)
                    {
                        this.SelectedEnclosureDeviceModelView = this.selectedEnclosureModelView.DeviceModelViewCollection[0] as EnclosureDeviceModelView;
                    }
                }

                // An enclosure with no devices clears the device selection, so a device from the
                // previously selected enclosure is not left selected.
                if (this.selectedEnclosureModelView.DeviceModelViewCollection.Count == 0)
                {
                    this.SelectedEnclosureDeviceModelView = null;
                }
            }

            RaisePropertyChangedEvent(nameof(SelectedEnclosureModelView));
            RaisePropertyChangedEvent(nameof(ShouldShowWhereProgrammedForEquipment));

            // The commands are null until RelayCommand_Init runs, so these refreshes are skipped
            // if the setter is reached earlier.
            if (this.CutEquipmentLocationCommand != null)
            {
                (this.CutEquipmentLocationCommand as DelegateCommand<EnclosureModelView>).RaiseCanExecuteChanged();
            }

            if (this.DeleteEquipmentLocationCommand != null)
            {
                (this.DeleteEquipmentLocationCommand as DelegateCommand<EnclosureModelView>).RaiseCanExecuteChanged();
            }

            // These two calls run even when the selection became null, so the input/output options
            // and the target assignment type are updated for an empty selection too.
            this.RaiseSelectedInputOutputOptionsEvent();
            this.UpdateTargetAssignmentTypeForEnclosure(this.selectedEnclosureModelView);

            if (this.selectedEnclosureModelView != null)
            {
                // The grid row follows the enclosure's own selected input/output tab, so switching
                // enclosures restores the tab each one last showed.
                this.SetSelectedRow(this.FetchRowTypeForSelectedTab(this.selectedEnclosureModelView.SelectedInputOutputOption));
            }

            this.RaisePropertyChangedEvent(nameof(SelectedModel));
            this.RaisePropertyChangedEvent(nameof(IsCustomizeColumnVisibleForESNs));

            if (this.selectedEnclosureModelView != null)
            {
                // PropertyChanging is attached with += and detached with -= when this enclosure is
                // later replaced. Because the equality guard skips reselection, each selection
                // adds exactly one handler.
                this.selectedEnclosureModelView.PropertyChanging += this.SelectedEnclosureModelView_OnPropertyChanging;

                // Keeping this preemptively to avoid duplicate subscription
                this.RemovePropertyChangeListener(this.selectedEnclosureModelView, this.SelectedEnclosureModelView_PropertyChanged);
                this.AddPropertyChangeListener(this.selectedEnclosureModelView, this.SelectedEnclosureModelView_PropertyChanged);
                if (this.selectedEnclosureModelView.EnclosureType == EnclosureType.FCU_HEADEND)
                {
                    this.AddCollectionChangeListener(this.selectedEnclosureModelView.DeviceModelViewCollection, this.DeviceModelViewCollection_CollectionChanged);
                }
            }
            // The base class's device group selection is kept equal to the selected enclosure,
            // including null.
            this.SelectedDeviceGroupModelView = this.selectedEnclosureModelView;
            if (this.SelectedEnclosureModelView != null)
            {
                // Only power panels refresh the breaker, feed and module bindings. The names are
                // raised as strings and must match property names exactly, or their bindings will
                // not update.
                if (this.SelectedEnclosureModelView.EnclosureType.IsAPowerPanel())
                {
                    RaisePropertyChangedEvent("HasCircuitBreaker");
                    RaisePropertyChangedEvent("SelectedLoads");
                    RaisePropertyChangedEvent("SelectedFeed");
                    RaisePropertyChangedEvent("SelectedFeedType");
                    RaisePropertyChangedEvent("SelectedCustomBreakerSize");
                    RaisePropertyChangedEvent("IsElvDimmingModuleSupported");
                    RaisePropertyChangedEvent("SelectedDimmingModules");
                    RaisePropertyChangedEvent("SelectedXPModules");
                    RaisePropertyChangedEvent("SelectedDimmingModules");
                    RaisePropertyChangedEvent("SelectedAdaptiveModules");
                    RaisePropertyChangedEvent("SelectedELVModules");
                    RaisePropertyChangedEvent("SelectedFanSpeedModules");
                    RaisePropertyChangedEvent("SelectedMotorModules");
                    RaisePropertyChangedEvent("SelectedModularPanelType");
                }
                // The QS DIN rail, fire alarm and third-party HVAC branches exclude one another,
                // but a power panel that is also a QS DIN rail panel gets both sets of
                // notifications. The add-module command's can-execute state depends on the
                // selected enclosure, so it is re-queried here. That cast has no null guard, so
                // RelayCommand_Init must already have run.
                if (this.SelectedEnclosureModelView.EnclosureType.IsQSDinRailPanel())
                {
                    RaisePropertyChangedEvent("SelectedBreakerSizeAndFeedType");
                    ((IDelegateCommandCanExecute)this.AddModuleToEnclosureCommand).RaiseCanExecuteChanged();
                }
                else if (this.SelectedEnclosureModelView.EnclosureType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.FIREALARMINTERFACE)
                {
                    // ThirdPartyDevice is read only when the enclosure type is THIRD_PARTY_HVAC,
                    // because the && check runs that test first.
                    RaisePropertyChangedEvent("IsFireAlarmInterfaceSelected");
                }
                else if(this.SelectedEnclosureModelView.EnclosureType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.THIRD_PARTY_HVAC && this.SelectedEnclosureModelView.ThirdPartyDevice.IsResidentialHVAC)
                {
                    RaisePropertyChangedEvent("SelectedZoneConfigurationType");
                }
            }
        }
    }

    /// <summary>
    /// There is no equality check, so every assignment, even of the current value, publishes
    /// DeviceLocationViewExpanded with the new value before raising the property change.
    /// </summary>
    public bool IsExpanded
    {
        get
        {
            return isExpanded;
        }
        set
        {
            isExpanded = value;
            UICommunicationEventArgs expandCollapsePanelMessage = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.DeviceLocationViewExpanded, isExpanded);
            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(expandCollapsePanelMessage);
            RaisePropertyChangedEvent(nameof(IsExpanded));
        }
    }
    #endregion

    #region RELAY COMMAND

    /// <summary>
    /// Every command below is assigned once in RelayCommand_Init. Their private setters raise no
    /// notification, so bindings read them only after that method has run.
    /// </summary>
    public ICommand AssignBallestSensorCommand
    {
        get;
        private set;
    }

    public ICommand UnAssignSensorCommand
    {
        get;
        private set;
    }

    public ICommand AssignIRSensorCeilingDeviceCommand
    {
        get;
        private set;
    }

    public ICommand UnAssignIRSensorCeilingDeviceCommand
    {
        get;
        private set;
    }

    public ICommand UpdateSelectedZoneCommand
    {
        get;
        private set;
    }

    public ICommand UpdateSelectedSensorConnectionForQSMCommand
    {
        get;
        private set;
    }

    public ICommand UpdateSelectedDeviceSensorAssociationForRFTempSensorsCommand
    {
        get;
        private set;
    }

    public ICommand UpdateTemperatureAveragingContextMenuCommand
    {
        get;
        private set;
    }

    public ICommand UpdateSelectedDeviceSensorAssociationCommand
    {
        get;
        private set;
    }

    public ICommand UpdateSelectedSensorConnectionCommand
    {
        get;
        private set;
    }

    public ICommand CutZoneCommand
    {
        get;
        private set;
    }

    public ICommand CutSensorCommand
    {
        get;
        private set;
    }

    public ICommand PasteZoneOnLinkCommand
    {
        get;
        private set;
    }

    public ICommand PasteSensorCommand
    {
        get;
        private set;
    }

    public ICommand PasteBallastSensorCommand
    {
        get;
        private set;
    }

    public ICommand CutTempSensorCommand
    {
        get;
        private set;
    }

    public ICommand PasteTempSensorCommand
    {
        get;
        private set;
    }

    public ICommand PasteSeeTempKeypadCommand
    {
        get;
        private set;
    }

    public ICommand InterfaceUpdatedCommand
    {
        get;
        private set;
    }

    public ICommand CloseAvailableComponentsPopupCommand
    {
        get;
        private set;
    }

    public ICommand ShowAssignedToPopupCommand
    {
        get;
        private set;
    }

    public ICommand UpdateAssignedToPopupValueCommand
    {
        get;
        private set;
    }

    public ICommand AssignShadeCommand
    {
        get;
        private set;
    }

    public ICommand UnAssignShadeCommand
    {
        get;
        private set;
    }

    public ICommand CutShadeCommand
    {
        get;
        private set;
    }

    public ICommand PasteShadeCommand
    {
        get;
        private set;
    }

    public ICommand UpdateSelectedShadeCommand
    {
        get;
        private set;
    }

    public ICommand OutputGridModifiedCommand
    {
        get;
        private set;
    }

    public ICommand UpdateSelectedSwitchLegControllerForCoolMasterCommand
    {
        get;
        private set;
    }

    public ICommand AssignSeeTempKeypadSensorCommand
    {
        get;
        private set;
    }

    public ICommand AddSlabAndRemoteTemperatureSensorCommand
    {
        get;
        private set;
    }

    public ICommand AddRemoteTempSensorCommand
    {
        get;
        private set;
    }

    public ICommand DeleteSlabOrRemoteSensorCommand
    {
        get;
        private set;
    }

    public ICommand UnAssignSeeTempSensorCommand
    {
        get;
        private set;
    }

    public ICommand SetFanTypeHVACZoneCommand
    {
        get;
        private set;
    }

    public ICommand UnAssignHvacLoadCommand
    {
        get;
        private set;
    }

    public ICommand CutHvacLoadCommand
    {
        get;
        private set;
    }

    public ICommand PasteHvacLoadCommand
    {
        get;
        private set;
    }

    public ICommand ThirdPartyDeviceModifiedCommand
    {
        get;
        private set;
    }

    public ICommand ShowHideThirdPartyDeviceDetailsCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// The attribute marks the product types this command is valid for.
    /// </summary>
    [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.P3_HOMEWORKS, ProductType.P4_COMPETITION_DESIGN_TOOL, ProductType.QUANTUM_SUITE, ProductType.HW_CONVERTER })]
    public ICommand ViewEditIntegrationCommandSetsCommand
    {
        get;
        private set;
    }

    public ICommand ShowMoreLessModulesCommand
    {
        get;
        private set;
    }

    public ICommand OnFanCoilUnitControllerChangedCommand
    {
        get;
        private set;
    }

    public ICommand AssignWirelessSensorCommand
    {
        get;
        private set;
    }

    public ICommand UnassignWirelessSensorCommand
    {
        get;
        private set;
    }

    public ICommand CutWirelessSensorCommand
    {
        get;
        private set;
    }

    public ICommand PasteWirelessSensorCommand
    {
        get;
        private set;
    }

    public ICommand AddPhantomHVACZoneCommand
    {
        get;
        private set;
    }

    public ICommand UpdateSupportedOperatingModesCommand
    {
        get;
        private set;
    }

    public ICommand UpdateSupportedFanSpeedsCommand
    {
        get;
        private set;
    }

    public ICommand HvacZonePropertyModifiedCommand
    {
        get;
        private set;
    }

    public ICommand AddLegacyPanelInterfaceCommand
    {
        get;
        private set;
    }

    public ICommand LoadOutputCustomizeSwitchlegControllerGridCommand
    {
        get;
        private set;
    }

    public ICommand AddLicensesAndServicesCommand
    {
        get;
        private set;
    }

    public ICommand AddModuleToEnclosureCommand
    {
        get;
        private set;
    }

    public ICommand OpenBaudRateSettingViewCommand
    {
        get;
        private set;
    }

    public ICommand DeleteModuleFromEnclosureCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// These two are exposed as DelegateCommand rather than ICommand, so callers can use
    /// DelegateCommand members such as RaiseCanExecuteChanged without a cast.
    /// </summary>
    public DelegateCommand<EnclosureModelView> SetEmergencyStatusCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// The parameter is untyped, so the binding may pass any object.
    /// </summary>
    public DelegateCommand<object> SetControllerForSplitConfigurationCommand
    {
        get;
        private set;
    }
    #endregion

    /// <summary>
    /// Inserts an enclosure only when it belongs to the selected area and is not yet listed. This
    /// guard also discards dispatcher-queued additions left over from an earlier area. After
    /// inserting, it chooses the enclosure's selected accessor according to its kind and refreshes
    /// its visible columns.
    /// </summary>
    protected override void AddDeviceGroupLocation(int index, DomainObjectModelViewBase deviceGroupLocation)
    {
        EnclosureModelView eModelView = deviceGroupLocation as EnclosureModelView;
        if (eModelView.AreaModelView == this.selectedArea && !DeviceGroupLocations.Contains(eModelView))
        {
            // Valid indices run from 0 to Count inclusive, where Count appends. With three items
            // listed, index 3 appends, while index 5 is only logged. A rejected index skips only
            // the insert, and the accessor and column setup below still run.
            if (index > -1 && index <= DeviceGroupLocations.Count)
            {
                this.DeviceGroupLocations.Insert(index, eModelView);
            }
            else
            {
                Log.LogInformation("Index was out of range. Index: {Index}. For Enclosure device, Id: {EnclosureId}, Name: {EnclosureName}.", index, eModelView.Id, eModelView.Name);
            }

            // HELVAR_PLAQUE enclosures get no accessor choice and no column update at all.
            if (eModelView.EnclosureType != EnclosureType.HELVAR_PLAQUE)
            {
                // For blind keypads and the GRAFIK Eye channel module, the tab comes from
                // GetInputOutputOptions at the saved tab index. ElementAtOrDefault gives no option
                // when the index is out of range, and in that case the existing accessor is kept.
                if ((eModelView.DeviceModelViewCollection.Count > 0) && eModelView.DeviceModelViewCollection[0].EnclosureDeviceInfo != null
                    && ((eModelView.DeviceModelViewCollection[0].EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.BLIND_KEYPAD_GEN_1) || (eModelView.DeviceModelViewCollection[0].EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.BLIND_KEYPAD_SHIELD) || (eModelView.DeviceModelViewCollection[0].EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.GRAFIK_EYE_UNIVERSAL_CHANNEL_MODULE)))
                {
                    InputOutputOptionType inputOutputOption = GetInputOutputOptions(eModelView).ElementAtOrDefault(eModelView.SelectedInputOutputOptionTabIndex);
                    eModelView.SelectedAccessor = inputOutputOption ?? eModelView.SelectedAccessor;
                }
                else if (eModelView.EnclosureType.IsQSDinRailPanel() && eModelView.SelectedComponent != null)
                {
                    if (eModelView.SelectedComponent is EnclosureDeviceModelView)
                    {
                        eModelView.SelectedAccessor = (eModelView.SelectedComponent as EnclosureDeviceModelView).Accessors.FirstOrDefault();
                    }
                    else if (eModelView.SelectedComponent is PoESwitchModelView poESwitchModelView)
                    {
                        eModelView.SelectedAccessor = eModelView.Accessors.FirstOrDefault(a => a.Data is PoESwitchModelView accessorSwitch && accessorSwitch.Name.Equals(poESwitchModelView.Name, StringComparison.OrdinalIgnoreCase));
                    }
                }
                else if (eModelView.EnclosureType != EnclosureType.FCU_HEADEND)
                {
                    // Other enclosures, except FCU_HEADEND, which keeps its accessor, take the
                    // accessor at the saved tab index, falling back to the first one when the
                    // index is out of range. With four accessors, index 4 or -1 selects the first
                    // accessor, and with no accessors the result is null.
                    if (eModelView.SelectedInputOutputOptionTabIndex < 0 || eModelView.SelectedInputOutputOptionTabIndex >= eModelView.Accessors.Count)
                    {
                        eModelView.SelectedAccessor = eModelView.Accessors.FirstOrDefault();
                    }
                    else
                    {
                        eModelView.SelectedAccessor = eModelView.Accessors.Any() ? eModelView.Accessors.ElementAt(eModelView.SelectedInputOutputOptionTabIndex) : null;
                    }
                }

                // The visible columns are refreshed for every enclosure except a plaque, including
                // one whose index was rejected above.
                this.UpdateVisibleColumnsDictionary(eModelView);
            }
        }
    }

    /// <summary>
    /// An enclosure is brought into view only when it is visible on equipment locations and has
    /// devices, and its first device is not a SEE_TEMP_IN_LCD_KEYPAD. Any() runs before indexing
    /// [0], so an empty device collection returns false. Objects that are not enclosures use the
    /// base rule.
    /// </summary>
    protected override bool NeedToBringIntoView(DomainObjectModelViewBase deviceGroupLocation)
    {
        if (deviceGroupLocation is EnclosureModelView)
        {
            EnclosureModelView enclosureModelView = deviceGroupLocation as EnclosureModelView;
            return EquipmentLocationsUtility.IsEnclosureVisibleOnEquipmentLocations(enclosureModelView) && enclosureModelView.DeviceModelViewCollection.Any() && enclosureModelView.DeviceModelViewCollection[0].EnclosureDeviceInfo?.EnclosureDeviceType != EnclosureDeviceType.SEE_TEMP_IN_LCD_KEYPAD;
        }
        return base.NeedToBringIntoView(deviceGroupLocation);
    }

    /// <summary>
    /// Virtual capability flags with default answers: no view properties, wattage summary
    /// supported, input names editable and no DMX warning. A subclass can override each one.
    /// </summary>
    public virtual bool SupportsViewPorperties
    {
        get
        {
            return false;
        }
    }

    public virtual bool SupportsWattageSummary
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Read from the global configuration on every get and never announced through a change
    /// notification. The link is hidden only for P5_SUNNATA_PROGRAMMER.
    /// </summary>
    public bool IsEditCommandSetsLinkVisible 
    {
        get
        {
            return (GulliverConfiguration.Instance.ProductType != ProductType.P5_SUNNATA_PROGRAMMER);
        }
    }

    /// <summary>
    /// Computed on each read from the selected placeholder, and null when no placeholder is
    /// selected.
    /// </summary>
    public ModelInfo SelectedModelInfo
    {
        get
        {
            ModelInfo modelInfo = null;
            if (this.SelectedFamilyCategoryPlaceholder != null)
            {
                modelInfo = this.SelectedFamilyCategoryPlaceholder.SelectedModelInfo;
            }
            return modelInfo;
        }
    }

    /// <summary>
    /// Publishes LeftNavExpandCollapseStateChanged on every assignment, before raising the property
    /// change.
    /// </summary>
    public bool IsLeftExpanded
    {
        get
        {
            return this.isLeftExpanded;
        }
        set
        {
            this.isLeftExpanded = value;
            UICommunicationEventArgs expandCollapsePanelMessage = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.LeftNavExpandCollapseStateChanged, isLeftExpanded);
            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(expandCollapsePanelMessage);
            RaisePropertyChangedEvent(nameof(IsLeftExpanded));
        }
    }

    /// <summary>
    /// Unlike the other two expand flags, this one raises its property change first and publishes
    /// TopNavExpandCollapseChanged afterwards, reading the value back through the getter.
    /// </summary>
    public bool IsTopExpanded
    {
        get
        {
            return this.isTopExpanded;
        }
        set
        {
            this.isTopExpanded = value;
            RaisePropertyChangedEvent(nameof(IsTopExpanded));
            UICommunicationEventArgs expandCollapsePanelMessage = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.TopNavExpandCollapseChanged, this.IsTopExpanded);
            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(expandCollapsePanelMessage);
        }
    }

    public virtual bool IsInputNameEditable
    {
        get
        {
            return true;
        }
    }

    public virtual bool SupportsDMXWarningMessage
    {
        get
        {
            return false;
        }
    }


    #region RELAY COMMAND_INIT

    /// <summary>
    /// Creates the commands with the handlers ConfigureCommands gives them and the can-execute
    /// checks this method names (EquipmentLocationsViewModel.CanExecute); ConfigureCommands is
    /// what builds them when the view model is set up, and nothing calls this method.
    /// </summary>
    private void RelayCommand_Init()
    {
        this.AssignBallestSensorCommand = new DelegateCommand<object>(this.AssignBallastSensor, this.CanAssignOrUnAssign);
        this.UnAssignSensorCommand = new DelegateCommand<object>(this.UnAssignSensor, this.CanExecuteUnAssignSensor);
        this.UpdateSelectedZoneCommand = new DelegateCommand<object>(this.UpdateSelectedZone, this.CanUpdateSelectedZone);
        this.UpdateSelectedSensorConnectionForQSMCommand = new DelegateCommand<object>(this.UpdateSelectedSensorConnectionForQSM, this.CanUpdateSelectedSensorConnectionForQSM);
        this.UpdateSelectedDeviceSensorAssociationForRFTempSensorsCommand = new DelegateCommand<object>(this.UpdateSelectedDeviceSensorAssociationForRFTempSensors, this.CanUpdateSelectedDeviceSensorAssociationForRFTempSensors);
        this.UpdateTemperatureAveragingContextMenuCommand = new DelegateCommand<object>(this.UpdateTemperatureAveragingContextMenu, this.CanUpdateTemperatureAveragingContextMenu);
        this.UpdateSelectedDeviceSensorAssociationCommand = new DelegateCommand<object>(this.UpdateSelectedDeviceSensorAssociation, this.CanUpdateSelectedDeviceSensorAssociation);
        this.UpdateSelectedSensorConnectionCommand = new DelegateCommand<object>(this.UpdateSelectedSensorConnection, this.CanUpdateSelectedSensorConnection);
        this.CutZoneCommand = new DelegateCommand<object>(this.CutZone, this.CanExecuteCutZone);
        this.CutSensorCommand = new DelegateCommand<object>(this.CutSensor, this.CanExecuteCutSensor);
        this.PasteZoneOnLinkCommand = new DelegateCommand<object>(this.PasteZoneOnLink, this.CanExecutePasteZoneOnLink);
        this.PasteSensorCommand = new DelegateCommand<object>(this.PasteSensor, this.CanExecutePasteSensor);
        this.PasteBallastSensorCommand = new DelegateCommand<object>(this.PasteBallastSensor, this.CanExecutePasteSensor);
        this.CutTempSensorCommand = new DelegateCommand<object>(this.CutTempSensor, this.CanExecuteCutTempSensor);
        this.PasteTempSensorCommand = new DelegateCommand<object>(this.PasteTempSensor, this.CanExecutePasteTempSensor);
        this.PasteSeeTempKeypadCommand = new DelegateCommand<object>(this.PasteSeeTempKeypad, this.CanExecutePasteSeeTempKeypad);
        this.InterfaceUpdatedCommand = new DelegateCommand<object>(this.InterfaceUpdated, this.CanInterfaceUpdated);
        // Several commands take typed parameters rather than object: an enclosure, a power supply
        // output, a sensor connection, a domain object or a module model info.
        this.CloseAvailableComponentsPopupCommand = new DelegateCommand<object>(this.CloseAvailableComponentsPopup, this.CanCloseAvailableComponentsPopupExecute);
        this.ShowAssignedToPopupCommand = new DelegateCommand<EnclosureModelView>(this.ShowAssignedToPopup, this.CanShowAssignedToPopupExecute, true);
        this.UpdateAssignedToPopupValueCommand = new DelegateCommand<EnclosureModelView>(this.UpdateAssignedToPopupValue, this.CanUpdateAssignedToPopupValueExecute, true);
        this.AssignShadeCommand = new DelegateCommand<PowerSupplyOutputModelView>(this.AssignShade, this.CanAssignOrUnAssignShade);
        this.UnAssignShadeCommand = new DelegateCommand<object>(this.UnAssignShade, this.CanExecuteUnAssignShade);
        this.CutShadeCommand = new DelegateCommand<object>(this.CutShade, this.CanExecuteCutShade);
        this.PasteShadeCommand = new DelegateCommand<object>(this.PasteShade, this.CanExecutePasteShade);
        this.UpdateSelectedShadeCommand = new DelegateCommand<object>(this.UpdateSelectedShade, this.CanUpdateSelectedShade);
        this.OutputGridModifiedCommand = new DelegateCommand<Belridor.Gulliver.CommonWpfControls.DataGridCellArgs>(this.OutputGridModified, this.CanUpdateOutputGrid);
        this.UpdateSelectedSwitchLegControllerForCoolMasterCommand = new DelegateCommand<object>(this.UpdateSelectedSwitchLegControllerForCoolMaster, this.CanUpdateSelectedSwitchLegControllerForCoolMaster);
        this.AssignSeeTempKeypadSensorCommand = new DelegateCommand<object>(this.AssignSeeTempKeypadSensor, this.CanAssignSeeTempKeypadSensor);
        this.AddSlabAndRemoteTemperatureSensorCommand = new DelegateCommand<object>(this.AddSlabAndRemoteTemperatureSensor, this.CanAddSlabAndRemoteTemperatureSensor);
        this.AddRemoteTempSensorCommand = new DelegateCommand<QSTemperatureSensorConnectionModelView>(this.AddRemoteTemperatureSensor, this.CanAddRemoteTempSensor);
        this.DeleteSlabOrRemoteSensorCommand = new DelegateCommand<object>(this.DeleteSlabOrRemoteTempSensor, this.CanDeleteSlabOrRemoteTempSensor);
        this.UnAssignSeeTempSensorCommand = new DelegateCommand<object>(this.UnAssignSeeTempSensor, this.CanExecuteUnAssignSeeTempSensor);
        this.SetFanTypeHVACZoneCommand = new DelegateCommand<object>(this.SetFanTypeHVACZone, this.CanSetFanTypeHVACZone);
        this.UnAssignHvacLoadCommand = new DelegateCommand<object>(this.UnAssignHvacLoad, this.CanUnAssignHvacLoad);
        this.CutHvacLoadCommand = new DelegateCommand<object>(this.CutHvacLoad, this.CanUnAssignHvacLoad);
        this.PasteHvacLoadCommand = new DelegateCommand<object>(this.PasteHvacLoad, this.CanExecutePasteHvacLoad);
        this.ThirdPartyDeviceModifiedCommand = new DelegateCommand<object>(this.ThirdPartyDevicePropertyModified, this.CanThirdPartyDeviceModified);
        // This command is built with a single handler and no can-execute predicate. So are the
        // operating-mode, fan-speed, licenses-and-services, emergency-status and
        // split-configuration commands.
        this.ShowHideThirdPartyDeviceDetailsCommand = new DelegateCommand<EnclosureModelView>(this.ShowHideThirdPartyDeviceDetails);
        this.ViewEditIntegrationCommandSetsCommand = new DelegateCommand<object>(this.ViewEditIntegrationCommandSets, this.ViewEditIntegrationCommandSetsCommandCanExecute);
        this.ShowMoreLessModulesCommand = new DelegateCommand<object>(this.ShowMoreLessModules, this.ShowMoreLessModulesCommandCanExecute);
        this.OnFanCoilUnitControllerChangedCommand = new DelegateCommand<object>(this.OnFanCoilUnitControllerChanged, this.OnFanCoilUnitControllerChangedCanExecute);
        this.AssignWirelessSensorCommand = new DelegateCommand<DomainObjectModelViewBase>(this.AssignWirelessSensor, this.CanAssignOrUnAssignWirelessSensor);
        this.UnassignWirelessSensorCommand = new DelegateCommand<object>(this.UnassignWirelessSensor, this.CanExecuteUassignWirelessSensor);
        this.CutWirelessSensorCommand = new DelegateCommand<object>(this.CutWirelessSensor, this.CanExecuteCutWirelessSensor);
        this.PasteWirelessSensorCommand = new DelegateCommand<object>(this.PasteWirelessSensor, this.CanExecutePasteWirelessSensor);
        this.AddPhantomHVACZoneCommand = new DelegateCommand<object>(this.AddPhantomHVACZone, this.CanAddPhantomHVACZone);
        this.UpdateSupportedOperatingModesCommand = new DelegateCommand<object>(this.UpdateSupportedOperatingModes);
        this.UpdateSupportedFanSpeedsCommand = new DelegateCommand<object>(this.UpdateSupportedFanSpeeds);
        this.HvacZonePropertyModifiedCommand = new DelegateCommand<object>(this.HVACZonePropertyModified, this.HvacZonePropertyModifiedCanExecute);
        this.AddLegacyPanelInterfaceCommand = new DelegateCommand<object>(this.OnAddingLegacyPanelInterface, this.AddLegacyPanelInterfaceCommandCanExecute);
        this.LoadOutputCustomizeSwitchlegControllerGridCommand = new DelegateCommand<object>(this.LoadOutputCustomizeSwitchlegControllerGrid, this.CanExecuteLoadCustomizeSwitchlegControllerGrid);
        this.AddLicensesAndServicesCommand = new DelegateCommand<object>(this.OnAddLicensesAndServices);
        this.AddModuleToEnclosureCommand = new DelegateCommand<PanelPositionTypeCompatibleModelInfo>(this.AddModuleToEnclosure, this.CanAddModuleToEnclosure);
        this.OpenBaudRateSettingViewCommand = new DelegateCommand<object>(this.EditBaudRateSettingView, this.CanOpenBaudRateSettingView);
        this.DeleteModuleFromEnclosureCommand = new DelegateCommand<object>(this.DeleteModuleFromEnclosure, this.CanDeleteModuleFromEnclosure);
        this.SetEmergencyStatusCommand = new DelegateCommand<EnclosureModelView>(this.SetEmergencyStatus);
        this.SetControllerForSplitConfigurationCommand = new DelegateCommand<object>(this.SetControllerForSplitConfiguration);
    }
    #endregion
}
