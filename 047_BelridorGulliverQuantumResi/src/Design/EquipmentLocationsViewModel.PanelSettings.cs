/*
 * Partial view-model members that turn a grid row selection into a selected row plus a
 * filter-changed event, build the slot-to-device list a panel view binds to, and expose bindable
 * panel and device settings. The selection handlers pick which object becomes the selected row
 * (the link model view, the assignment or the zone). That choice depends on the selected
 * enclosure's type and on its first or selected device class. They then report whether that row
 * already carries an assignment. Module-count and CE setters pass the requested value and the
 * current solution value to DevicePropertiesChangeHandler.SetMatchingPowerPanelModel, then raise
 * change notification so a refused edit is re-read. Nearly every member reads
 * SelectedEnclosureModelView, so an enclosure must be selected first.
 */
using Autofac;
using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.PCDesigner.DatabaseAccessServices;
using Unity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Point = System.Windows.Point;


namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Every ZoneConfigurationTypes value except Undefined, so the placeholder never appears as
        /// a choice; the sequence is re-enumerated on each read.
        /// </summary>
        public IEnumerable<ZoneConfigurationTypes> AvailableZoneConfigurationTypes => Enum.GetValues(typeof(ZoneConfigurationTypes)).Cast<ZoneConfigurationTypes>().Where(option => option != ZoneConfigurationTypes.Unknown);

        #region Methods
        /// <summary>
        /// True only when the target is equipment and the assignmentType field is in filtered
        /// multiple-assignment mode; both conditions must hold.
        /// </summary>
        private bool IsBulkAssignmentBeingDoneForEquipment()
        {
            return TargetAssignmentType == AssignmentTypeEnum.Equipment && assignmentType == AssignmentType.FilteredMultipleAssignment;
        }

        /// <summary>
        /// Requires both the PoE port-load target and a selected PoE port, so a port must be chosen
        /// before this can be true.
        /// </summary>
        private bool IsPoEAssignmentBeingDoneForEquipment()
        {
            return TargetAssignmentType == AssignmentTypeEnum.PoePortLoads && SelectedPoEPort != null;
        }

        /// <summary>
        /// Chooses what to mark as the selected row for an enclosure assignment and tells
        /// listeners, through FireFilterChangedEvent, whether that row counts as assigned.
        /// </summary>
        private void HandleSelectionForEnclosureAssignment(EnclosureAssignment enclosureAssignment)
        {
            bool isRowSelected = false;
            // A null row is passed through to SetSelectedRow to clear the selection, and the event
            // reports false.
            if (enclosureAssignment == null)
            {
                SetSelectedRow(enclosureAssignment);
            }
            else if (SelectedEnclosureModelView != null && (SelectedEnclosureModelView.EnclosureType == EnclosureType.SmallQSRSeeTouch || SelectedEnclosureModelView.EnclosureType == EnclosureType.EnhancedSeeTouchArchitrave || SelectedEnclosureModelView.EnclosureType == EnclosureType.Project3AE1SRFQSIODevice || SelectedEnclosureModelView.EnclosureType == EnclosureType.SiteworxA10Tagline || SelectedEnclosureModelView.EnclosureType == EnclosureType.SiteWorxA10Architrave || SelectedEnclosureModelView.EnclosureType == EnclosureType.SiteworxS12inchCommercial || SelectedEnclosureModelView.EnclosureType.IsQSDinRailPanel() || SelectedEnclosureModelView.IsCompositeAccessorSelected))
            {
                // Taken when the selected component's device class passes IsDeviceClassForESN but
                // not IsHomeWorksDali, or for four of the listed enclosure types, or when the
                // selected enclosure device has one of three device classes.
                if ((SelectedEnclosureModelView.SelectedComponent as EnclosureDeviceModelView)?.DeviceClassType.IsDeviceClassForESN() == true && (!(SelectedEnclosureModelView.SelectedComponent as EnclosureDeviceModelView)?.DeviceClassType.IsHomeWorksDali() == true) || (SelectedEnclosureModelView.EnclosureType == EnclosureType.EnhancedSeeTouchArchitrave || SelectedEnclosureModelView.EnclosureType == EnclosureType.Project3AE1SRFQSIODevice || SelectedEnclosureModelView.EnclosureType == EnclosureType.SiteworxA10Tagline || SelectedEnclosureModelView.EnclosureType == EnclosureType.SiteWorxA10Architrave || SelectedEnclosureModelView.EnclosureType == EnclosureType.SiteworxS12inchCommercial ||
                    (SelectedEnclosureDeviceModelView != null && (SelectedEnclosureDeviceModelView.DeviceClassType == DeviceClass.SiteWorxA10Architrave || SelectedEnclosureDeviceModelView.DeviceClassType == DeviceClass.SiteworxS12inchCommercial || SelectedEnclosureDeviceModelView.DeviceClassType == DeviceClass.SiteworxA10Tagline))))
                {
                    // Falls back to the link model view so an unassigned row can still be
                    // highlighted.
                    if (enclosureAssignment.Assignment == null)
                        SetSelectedRow(enclosureAssignment.LinkModelView);
                    else
                        SetSelectedRow(enclosureAssignment.Assignment);
                    // For sensor targets, a row counts only when it is assigned and the matching
                    // sensor connection holds at least one sensor. Example: an assigned row with
                    // an empty occupancy connection reports false for OccupancySensor but true for
                    // any non-sensor target.
                    switch (TargetAssignmentType)
                    {
                        case AssignmentTypeEnum.DaylightSensor:
                            isRowSelected = enclosureAssignment.Assignment != null && enclosureAssignment.DaylightSensorConnection != null
                                && enclosureAssignment.DaylightSensorConnection.SensorModelViewCollection.Any();
                            break;
                        case AssignmentTypeEnum.InfraredSensor:
                            isRowSelected = enclosureAssignment.Assignment != null && enclosureAssignment.InfraredSensorConnection != null
                                && enclosureAssignment.InfraredSensorConnection.SensorModelViewCollection.Any();
                            break;
                        case AssignmentTypeEnum.OccupancySensor:
                            isRowSelected = enclosureAssignment.Assignment != null && enclosureAssignment.OccupancySensorConnection != null
                                && enclosureAssignment.OccupancySensorConnection.SensorModelViewCollection.Any();
                            break;
                        default:
                            isRowSelected = enclosureAssignment.Assignment != null;
                            break;
                    }
                }
                else if (IsHomeworksDaliSelected())
                {
                    // These rows always select the link, and count as selected as soon as an
                    // assignment exists, with no switch leg required.
                    SetSelectedRow(enclosureAssignment.LinkModelView);
                    isRowSelected = enclosureAssignment.Assignment != null;
                }
                else
                {
                    // The remaining listed enclosures count a row only when its assignment also
                    // has a switch leg.
                    SetSelectedRow(enclosureAssignment.Assignment);
                    isRowSelected = enclosureAssignment.Assignment != null && enclosureAssignment.Assignment.AssignedSwitchLeg != null;
                }
            }
            else
            {
                // Enclosures outside the listed types use the same assignment-plus-switch-leg
                // rule.
                SetSelectedRow(enclosureAssignment.Assignment);
                isRowSelected = enclosureAssignment.Assignment != null && enclosureAssignment.Assignment.AssignedSwitchLeg != null;
            }
            // Every path, including the null one, reports its result in the DefineEquipment
            // context.
            FireFilterChangedEvent(isRowSelected, QuantumResiUIContext.DefineEquipment);
        }

        /// <summary>
        /// Checks the enclosure's first device, then the selected enclosure device. The [0] index
        /// means SelectedEnclosureModelView must be set and hold at least one device.
        /// </summary>
        private bool IsHomeworksDaliSelected()
        {
            return SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceClassType.IsHomeWorksDali() || (SelectedEnclosureDeviceModelView != null && SelectedEnclosureDeviceModelView.DeviceClassType.IsHomeWorksDali());
        }

        /// <summary>
        /// Zone counterpart of the enclosure handler: the selected row is either the link or the
        /// zone model view, but the reported state always reflects only whether AssignZoneModelView
        /// is set.
        /// </summary>
        private void HandleSelectionForZoneAssignment(ZoneAssignment zoneAssignment)
        {
            bool isRowSelected = false;
            if (zoneAssignment == null)
            {
                // Null clears the selection; the explicit false matches the initial value.
                SetSelectedRow(zoneAssignment);
                isRowSelected = false;
            }
            else if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.EnclosureType == EnclosureType.SmallQSRSeeTouch)
            {
                // In small enclosures, a first device passing IsDeviceClassForESN makes the link
                // the selected row instead of the zone.
                if (SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceClassType.IsDeviceClassForESN())
                {
                    SetSelectedRow(zoneAssignment.LinkModelView);
                    isRowSelected = zoneAssignment.AssignZoneModelView != null;
                }
                else
                {
                    SetSelectedRow(zoneAssignment.AssignZoneModelView);
                    isRowSelected = zoneAssignment.AssignZoneModelView != null;
                }
            }
            else if (SelectedEnclosureModelView != null && (SelectedEnclosureModelView.EnclosureType == EnclosureType.Project3AE1SRFQSIODevice || SelectedEnclosureModelView.EnclosureType == EnclosureType.SiteworxA10Tagline))
            {
                // These two enclosure types always select the link, whatever their device class.
                SetSelectedRow(zoneAssignment.LinkModelView);
                isRowSelected = zoneAssignment.AssignZoneModelView != null;
            }
            else
            {
                SetSelectedRow(zoneAssignment.AssignZoneModelView);
                isRowSelected = zoneAssignment.AssignZoneModelView != null;
            }
            FireFilterChangedEvent(isRowSelected, QuantumResiUIContext.DefineEquipment);
            
        }

        /// <summary>
        /// A switch-leg controller selects itself; null clears the selection, and the row counts
        /// only when it has an assigned switch leg.
        /// </summary>
        private void HandleSelectionForSWLC(SwitchLegControllerModelView switchLegController)
        {
            bool isRowSelected = false;            
            SetSelectedRow(switchLegController);
            isRowSelected = switchLegController != null && switchLegController.AssignedSwitchLeg != null;            
            FireFilterChangedEvent(isRowSelected, QuantumResiUIContext.DefineEquipment);
        }

        /// <summary>
        /// Decides whether an enclosure assignment row is paired, looking only at the first device
        /// class in small enclosures. The argument must not be null, because Assignment is read
        /// without a check.
        /// </summary>
        private bool IsRowAssignedOnESN(EnclosureAssignment enclosureAssignment)
        {
            bool isPaired = false;

            if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.EnclosureType == EnclosureType.SmallQSRSeeTouch)
            {
                // For these three device classes, an assigned row is paired when its occupancy
                // connection has sensors or its assignment has a switch leg. An unassigned row
                // stays false.
                if (SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceClassType == DeviceClass.SiteWorxA10Architrave || SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceClassType == DeviceClass.SiteworxS12inchCommercial || SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceClassType == DeviceClass.SiteworxA10Tagline)
                {
                    if (enclosureAssignment.Assignment != null)
                    {
                        isPaired = (enclosureAssignment.OccupancySensorConnection != null && enclosureAssignment.OccupancySensorConnection.SensorModelViewCollection.Any()) || (enclosureAssignment.Assignment != null && enclosureAssignment.Assignment.AssignedSwitchLeg != null);
                    }
                }
                else if (SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceClassType.IsHomeWorksDali())
                {
                    // Any assignment counts as paired here; no switch leg is needed.
                    isPaired = enclosureAssignment.Assignment != null;
                }
                else
                {
                    isPaired = enclosureAssignment.Assignment != null && enclosureAssignment.Assignment.AssignedSwitchLeg != null;
                }
            }
            else
            {
                // All other enclosures require both an assignment and a switch leg.
                isPaired = enclosureAssignment.Assignment != null && enclosureAssignment.Assignment.AssignedSwitchLeg != null;
            }
            return isPaired;
        }

        /// <summary>
        /// Method to be used by the Bindings
        /// </summary>
        /// <param name="hightLightedSlots"> A boolean value which indicates whether to highlight the slots due to a currently selected 
        /// device/enclosure in the grid</param>
        public static List<SlotEnclosureDeviceMap> GetEnclosureDevicesForPanel(EnclosureModelView enclosure, List<int> hightLightedSlots)
        {
            // Slot 0 holds the enclosure's main device and is added before the numbered positions,
            // so it always comes first when the enclosure has devices.
            List<SlotEnclosureDeviceMap> slotEnclosureDeviceMaps = new List<SlotEnclosureDeviceMap>();

            //No need for an empty list
            if (enclosure.DeviceModelViewCollection.Any() && enclosure.DeviceModelViewCollection.Any())
            {
                // Prefers the device whose enclosure device type is PowerPanel, otherwise the
                // first device; slot 0 is never highlighted.
                DeviceModelViewBase sensorDevice = enclosure.DeviceModelViewCollection.FirstOrDefault(d => d.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PowerPanel);
                if (sensorDevice != null)
                {
                    slotEnclosureDeviceMaps.Add(new SlotEnclosureDeviceMap(0, sensorDevice, false));
                }
                else
                {
                    slotEnclosureDeviceMaps.Add(new SlotEnclosureDeviceMap(0, enclosure.DeviceModelViewCollection[0], false));
                }
            }
            
            // Positions are added in ascending position number, whatever order
            // EnclosureDevicePositionInfos holds them in. Example: positions 3, 1, 2 with
            // highlighted list {2} give slots 0, 1, 2, 3, with only slot 2 highlighted.
            foreach (EnclosureDevicePositionInfo devicePosition in enclosure.EnclosureDevicePositionInfos.OrderBy(p => p.EnclosureDevicePositionNumber).ToList())
            {
                int positionNumber = devicePosition.EnclosureDevicePositionNumber;
                bool shouldSlotBeHightlighted = false;

                // A null or empty highlight list leaves every slot unhighlighted.
                if (hightLightedSlots != null && hightLightedSlots.Any())
                {
                    if (hightLightedSlots.Contains(positionNumber))
                    {
                        shouldSlotBeHightlighted = true;
                    }
                }

                // Each position gets an entry even if no device is found there, so the slot count
                // follows the position list.
                slotEnclosureDeviceMaps.Add(new SlotEnclosureDeviceMap(positionNumber, GetEnclosureDeviceAtPosition(enclosure, positionNumber), shouldSlotBeHightlighted));
            }

            return slotEnclosureDeviceMaps;
        }

        public FixtureModelViewCollection FixtureModelViewCollection
        {
            get
            {
                // Reads through ProjectModelView.GetInstance on every access instead of keeping
                // its own reference.
                return ProjectModelView.GetInstance.FixtureModelViewCollection;
            }
        }

        /// <summary>
        /// Fetched again from ApplicationViewModel.Instance on each read.
        /// </summary>
        public IList<KeyValuePair<string, LoadType>> LoadTypesWithDisplayString  => ApplicationViewModel.Instance.GetLoadTypesWithDisplayString();

        /// <summary>
        /// Shows the selected enclosure device's model when it has a properties model view,
        /// otherwise the enclosure's first device model. The setter always writes to the first
        /// device.
        /// </summary>
        public ModelInfoObjectBase SelectedModel
        {
            get
            {
                if (SelectedEnclosureDeviceModelView != null && SelectedEnclosureDeviceModelView.PropertiesModelView != null)
                {
                    return SelectedEnclosureDeviceModelView.PropertiesModelView.SelectedModel;
                }
                else
                {
                    return SelectedEnclosureModelView.DeviceModelViewCollection[0].PropertiesModelView.SelectedModel;
                }
            }
            set
            {
                if (SelectedModel != value)
                {
                    I18NStringKey promptMessageKey;
                    // A new model is applied only when CanChangeQSMModel and
                    // IsNewModelInfoChangeAllowed both pass, and, if a prompt key came back, the
                    // user confirms.
                    if (DevicePropertiesChangeHandler.CanChangeQSMModel(value as ModelInfo, SelectedEnclosureModelView, out promptMessageKey)
                        && DevicePropertiesChangeHandler.IsNewModelInfoChangeAllowed(SelectedEnclosureModelView.DeviceModelViewCollection[0],
                        value as ModelInfo))
                    {
                        // A null prompt key means no warning is needed; if the user declines, the
                        // model is left unchanged.
                        if (promptMessageKey == null || (promptMessageKey != null && AskUserOnPropertyChange(promptMessageKey, I18NStringKey.Continue)))
                        {
                            SelectedEnclosureModelView.DeviceModelViewCollection[0].PropertiesModelView.SelectedModel = value;
                        }
                    }
                    // Raised whether or not the model was applied, so a refused choice is re-read
                    // and the control returns to the stored model.
                    RaisePropertyChangedEventAsync("SelectedModel");
                }
            }
        }

        public IList<KeyValuePair<bool, string>> AFCIValues
        {
            get
            {
                // Built once on first read with localized Yes/No labels for true and false. The
                // strings are fetched only then, so they keep the language active at that moment.
                if (this.afciValues == null)
                {
                    this.afciValues = new List<KeyValuePair<bool, string>>();
                    this.afciValues.Add(new KeyValuePair<bool, string>(true, languageManager.GetString(I18NStringKey.Yes, null)));
                    this.afciValues.Add(new KeyValuePair<bool, string>(false, languageManager.GetString(I18NStringKey.No, null)));
                }
                return this.afciValues;
            }
        }

        public ReadOnlyCollection<byte> HvacNumberOfHeatStagesCollection
        {
            get
            {
                if (this.hvacNumberOfHeatStagesCollection == null)
                {
                    // Filled once from GetByteCollectionBetweenMinMaxValues(1, 3, 1) and reused on
                    // later reads.
                    this.hvacNumberOfHeatStagesCollection = GetByteCollectionBetweenMinMaxValues(1, 3, 1);
                }

                return this.hvacNumberOfHeatStagesCollection;
            }
        }

        public ReadOnlyCollection<byte> HvacNumberOfCoolStagesCollection
        {
            get
            {
                if (this.hvacNumberOfCoolStagesCollection == null)
                {
                    // Same caching as the heat-stage list, called with (1, 2, 1).
                    this.hvacNumberOfCoolStagesCollection = GetByteCollectionBetweenMinMaxValues(1, 2, 1);
                }

                return this.hvacNumberOfCoolStagesCollection;
            }
        }

        public bool IsQP2HaveLoops
        {
            get
            {   
                // Stays true unless an enclosure is selected and QP2EcosystemLoops is empty or
                // holds a single 0. With no enclosure selected, the loop list is not consulted.
                bool isQP2HaveLoops = true;
                if(SelectedEnclosureModelView != null)                
                {
                    if (!DevicePropertiesHelper.QP2EcosystemLoops.Any() || (DevicePropertiesHelper.QP2EcosystemLoops.Count == 1 && DevicePropertiesHelper.QP2EcosystemLoops[0] == 0))
                        isQP2HaveLoops = false;
                }
                return isQP2HaveLoops;
            }
        }

        /// <summary>
        /// Limited by the attribute to the listed product types. The collection is created lazily
        /// by InitializeSetupKitCollection, which must assign setUpKitCollection or every read
        /// calls it again.
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.Quantum, ProductType.QuantumResi, ProductType.HYBRID, ProductType.SOC, ProductType.HomeworksIllum })]
        public ObservableCollection<object> SetUpKitCollection
        {
            get
            {
                if (setUpKitCollection == null)
                {
                    InitializeSetupKitCollection();
                }
                return setUpKitCollection;
            }
        }

        /// <summary>
        /// Excludes Undefined and builds a new list on every read.
        /// </summary>
        public List<OperatingModes> AllOperatingModes => Enum.GetValues(typeof(OperatingModes)).Cast<OperatingModes>().Where(p => p != OperatingModes.Unknown).ToList();        

        public int SelectedLoads
        {
            get
            {
                // Falls back to 0 when nothing is selected, but the setter dereferences
                // SelectedEnclosureModelView and so needs a selection.
                if (SelectedEnclosureModelView != null)
                {
                    return SelectedEnclosureModelView.MaximumLoadsSupported;
                }
                else { return 0; }
            }
            set
            {
                // Asks SetMatchingPowerPanelModel for a panel model with the requested load count,
                // compared against the current solution's count; the value is written only when
                // that call returns true.
                if (DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.MaximumLoadsSupported, value,
                    SelectedEnclosureModelView.PowerPanelModelSolution.MaximumLoadsSupported), SelectedEnclosureModelView))
                {
                    // The enclosure can reject the value with PreValidationException. The message
                    // is shown and a change notice makes the view re-read the value that was kept.
                    try
                    {
                        SelectedEnclosureModelView.MaximumLoadsSupported = value;
                    }
                    catch (PreValidationException pe)
                    {
                        this.MessageDialogService.ShowError(pe.Message);
                        RaisePropertyChangedEventAsync("SelectedLoads");
                    }
                    
                }
                else
                {
                    // When no matching model is found, the notice alone makes the view show the
                    // unchanged count.
                    RaisePropertyChangedEventAsync("SelectedLoads");
                }
            }
        }

        public string ModelNumber
        {
            get
            {
                // Needs a selected enclosure; there is no null fallback as in the module-count
                // getters.
                return SelectedEnclosureModelView.ModelNumber;
            }
            set
            {
                // Passes the value straight to the enclosure and raises synchronously, unlike the
                // asynchronous notices elsewhere.
                if (this.ModelNumber != value)
                {
                    SelectedEnclosureModelView.ModelNumber = value;
                    RaisePropertyChangedEvent("ModelNumber");
                } 
            }
        }

        public int SelectedDimmingModules
        {
            get
            {
                if (SelectedEnclosureModelView != null)
                {
                    return SelectedEnclosureModelView.DimmingModuleCount;
                }
                else { return 0; }
            }
            set
            {
                // This setter never assigns DimmingModuleCount itself. The count shown afterward
                // is whatever the enclosure holds once SetMatchingPowerPanelModel returns, and its
                // result is ignored.
                if (SelectedDimmingModules != value)
                {
                    DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.DimmingModuleCount, value,
                        SelectedEnclosureModelView.PowerPanelModelSolution.DimmingModuleCount), SelectedEnclosureModelView);
                }
                
                // Always raised, so the control re-reads the enclosure value whether or not a
                // matching model was found.
                RaisePropertyChangedEventAsync("SelectedDimmingModules");
            }
        }

        public bool IsCEDevice
        {
            get
            {
                // False when no enclosure is selected; the setter assumes one is.
                return SelectedEnclosureModelView != null && SelectedEnclosureModelView.IsCEDevice;
            }
            set
            {
                if (IsCEDevice != value)
                {
                    // Only a real change is forwarded, as the requested flag alongside the current
                    // solution's flag; the result is ignored.
                    DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.IsCEDevice, value, SelectedEnclosureModelView.PowerPanelModelSolution.IsCEDevice), SelectedEnclosureModelView);
                }
                
                RaisePropertyChangedEventAsync("IsCEDevice");
            }
        }

        public int SelectedXPModules
        {
            get
            {
                if (SelectedEnclosureModelView != null)
                {
                    return SelectedEnclosureModelView.XPModuleCount;
                }
                else { return 0; }
            }
            set
            {
                // Compares against the enclosure's count directly instead of the getter, so the
                // setter needs a selected enclosure.
                if (SelectedEnclosureModelView.XPModuleCount != value)
                {
                    DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.XPModuleCount, value,
                        SelectedEnclosureModelView.PowerPanelModelSolution.XPModuleCount), SelectedEnclosureModelView);
                }
                
                // Raised even when the value is unchanged or unmatched, so the view always shows
                // the enclosure's current count.
                RaisePropertyChangedEventAsync("SelectedXPModules");
            }
        }

        public int SelectedAdaptiveModules
        {
            get
            {
                if (SelectedEnclosureModelView != null)
                {
                    return SelectedEnclosureModelView.AdaptiveModuleCount;
                }
                else { return 0; }
            }
            set
            {
                // Same pattern as the XP module setter: forward a real change, ignore the result,
                // then re-raise.
                if (SelectedEnclosureModelView.AdaptiveModuleCount != value)
                {
                    DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.AdaptiveModuleCount, value,
                        SelectedEnclosureModelView.PowerPanelModelSolution.AdaptiveModuleCount), SelectedEnclosureModelView);
                }

                RaisePropertyChangedEventAsync("SelectedAdaptiveModules");
            }
        }

        public ModelInfo SelectedInterface
        {
            get
            {
                // Backed by a field, not read from the assignment, so the setter keeps it in sync
                // with the assignment.
                return selectedInterface;
            }
            set
            {
                if (selectedInterface != value)
                {
                    // The field is set before InterfaceUpdated runs, so that call sees the new
                    // value through the property.
                    selectedInterface = value;
                    List<object> arguments = new List<object>();
                    arguments.Add(selectedInterface);
                    // Needs selectedEnclosureAssignment and its Assignment to be set. The old
                    // PowerBoosterModelInfo is passed alongside the new interface and the row.
                    arguments.Add(selectedEnclosureAssignment.Assignment.PowerBoosterModelInfo);
                    arguments.Add(selectedEnclosureAssignment);
                    InterfaceUpdated(arguments);
                    // If the assignment does not end up holding the chosen interface, the field
                    // takes the stored value, so the control shows what was kept.
                    if (selectedEnclosureAssignment.Assignment.PowerBoosterModelInfo != selectedInterface)
                    {
                        selectedInterface = selectedEnclosureAssignment.Assignment.PowerBoosterModelInfo;
                    }
                    // Raised synchronously, unlike the module-count properties.
                    OnPropertyChanged("SelectedInterface");                    
                }
            }
        }

        public int SelectedELVModules
        {
            get
            {
                if (SelectedEnclosureModelView != null)
                {
                    return SelectedEnclosureModelView.ELVModuleCount;
                }
                else { return 0; }
            }
            set
            {
                // Reads the enclosure count directly and so needs a selected enclosure. The
                // handler's result is ignored.
                if (SelectedEnclosureModelView.ELVModuleCount != value)
                {
                    DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.ELVModuleCount, value,
                        SelectedEnclosureModelView.PowerPanelModelSolution.ELVModuleCount), SelectedEnclosureModelView);
                }
                
                // Always raised, so a refused ELV count is replaced in the view by the enclosure's
                // value.
                RaisePropertyChangedEventAsync("SelectedELVModules");
            }
        }

        public int SelectedFanSpeedModules
        {
            get
            {
                if (SelectedEnclosureModelView != null)
                {
                    return SelectedEnclosureModelView.FanSpeedModuleCount;
                }
                else { return 0; }
            }
            set
            {
                // Same forward-then-re-raise pattern, with the current solution's
                // FanSpeedModuleCount as the old value.
                if (SelectedEnclosureModelView.FanSpeedModuleCount != value)
                {
                    DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.FanSpeedModuleCount, value,
                        SelectedEnclosureModelView.PowerPanelModelSolution.FanSpeedModuleCount), SelectedEnclosureModelView);
                }
                
                // Always raised, so the view reflects whatever fan-speed count the enclosure holds
                // after the handler runs.
                RaisePropertyChangedEventAsync("SelectedFanSpeedModules");
            }
        }
        #endregion
    }
}
