/*
 * Turns one leaf area into a report entry with two lists of devices, visible controls and hidden
 * equipment, plus a list of zones. The constructor walks the area's control stations, sensors,
 * enclosures, switch legs, smart lamps and programming links. GetTargetList decides which list
 * each model goes into, and every addition passes through UpdateQuantityAndName, so an item equal
 * to one already present raises that item's quantity and joins the names instead of adding a row.
 * GetHashCode builds a signature from the contents, and ID caches it, so areas with identical
 * contents share an ID. Merge uses that shared ID to fold matching areas together up to a
 * configured limit, and SplitAreaControlIntentItem moves the tail of each list into a new entry.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    public class AreaControlIntentItem : IControlIntentItem
    {
        #region Fields

        /// <summary>
        /// Keyed by ModelInfo and ordered by ModelInfoComparer, so the report lists items in
        /// comparer order. SortedList.Add throws if the comparer already holds an equal key, so
        /// every key added here must be distinct under that comparer.
        /// </summary>
        private SortedList<ModelInfo, DeviceLocationControlIntentItem> childVisibleControls;
        private SortedList<ModelInfo, DeviceLocationControlIntentItem> childHiddenEquipments;
        /// <summary>
        /// Zero means the ID has not been computed yet. If the hash itself comes out as 0, it is
        /// recomputed on every read.
        /// </summary>
        private int id = 0;
        private List<ZoneControlIntentItem> childZones;

        #endregion

        /// <summary>
        /// The name and template fields are set before the lists are filled, and MergeAreasCount
        /// starts at zero. For a single-room multiplier area, the display name gets a localized
        /// suffix built from MultiplierCount.
        /// </summary>
        public AreaControlIntentItem(string displayName, Area leafArea)
        {
            if (leafArea.IsSingleRoomMultiplierArea)
            {
                displayName = string.Format("{0} {1}", displayName,
                                            VisualIdManager.GetManager().GetString(I18NStringKey.AreaCntIntentReport_SingleRoomMultiplierAreaDisplayName,
                                                                               leafArea.MultiplierCount));
            }
            MultiplierCount = leafArea.MultiplierCount;
            DisplayName = displayName;
            // Only an associated area that is actually marked as a template counts. Otherwise the
            // template fields stay null and IsAreaTemplateAssignedOnArea stays false.
            if (leafArea.AssociatedAreaTemplate != null && leafArea.AssociatedAreaTemplate.IsTemplate)
            {
                IsAreaTemplateAssignedOnArea = true;
                AreaTemplateName = leafArea.AssociatedAreaTemplate.Name;
                AreaTemplateLabel = leafArea.AssociatedAreaTemplate.Label;
                AreaTemplateColor = leafArea.AssociatedAreaTemplate.TemplateColorInfo.BackgroundColor;
            }
            PopulateChildDeviceLocations(leafArea);
            PopulateChildZones(leafArea);
            MergeAreasCount = 0;
        }

        /// <summary>
        /// Used only by SplitAreaControlIntentItem, which fills the fields and lists itself. The
        /// lists are null until it does.
        /// </summary>
        private AreaControlIntentItem()
        {

        }

        public string DisplayName { get; private set; }

        public int ID
        {
            get
            {
                // The hash is computed from the contents at the moment of the first read and then
                // kept. Later changes to the lists do not change ID unless Merge reaches its limit
                // and assigns a new one.
                if (id == 0)
                {
                    id = GetHashCode();
                }
                return id;
            }
        }

        public string AreaTemplateName { get; private set; }

        public int MultiplierCount { get; private set; }

        public string AreaTemplateLabel { get; private set; }

        public string AreaTemplateColor { get; private set; }

        #region properties

        public ReadOnlyCollection<DeviceLocationControlIntentItem> ChildVisibleControls
        {
            get
            {
                // Each read builds a new read-only list in comparer order. Holding it does not
                // lock the underlying list, and its contents do not follow later changes.
                return childVisibleControls.Values.ToList().AsReadOnly();
            }
        }

        public ReadOnlyCollection<DeviceLocationControlIntentItem> ChildHiddenEquipments
        {
            get
            {
                return childHiddenEquipments.Values.ToList().AsReadOnly();
            }
        }

        public ReadOnlyCollection<ZoneControlIntentItem> ChildZones
        {
            get
            {
                return childZones.AsReadOnly();
            }
        }

        public bool IsAreaTemplateAssignedOnArea { get; private set; }
        #endregion

        /// <summary>
        /// Counts the merges accepted by this entry. Both Merge and GetHashCode compare it against
        /// MaxAreaMergeAllowedInCIR.
        /// </summary>
        private int MergeAreasCount { get; set; }

        private bool ShouldShowInReport(Enclosure enclosure)
        {
            // A 230 V thermostat always appears. Any other enclosure is left out if it is an RFID
            // plug type, a calculated ballast interface or a QS shade, or if its model or any of
            // its devices is auto-added with a load or outputs DMX.
            return (enclosure.ModelInfo.IsTwoThirtyVoltsThermostat ||
                   (
                      enclosure.ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.HwQsRfidEyeSystemPlug &&
                      !enclosure.IsCalculatedBallastInterface &&
                      !enclosure.IsQsShade &&
                      !enclosure.GetEnclosureDevices().Any(ed => ed.IsAutoAddedWithLoad) &&
                      !enclosure.GetEnclosureDevices().Any(ed => ed.IsDMXOutputDevice) &&
                      !enclosure.ModelInfo.IsDMXOutputDevice()));
        }

        private void PopulateChildDeviceLocations(Area leafArea)
        {
            // Both lists are created fresh here, so calling this again would discard everything
            // collected before.
            this.childVisibleControls = new SortedList<ModelInfo, DeviceLocationControlIntentItem>(new ModelInfoComparer());
            this.childHiddenEquipments = new SortedList<ModelInfo, DeviceLocationControlIntentItem>(new ModelInfoComparer());
            ModelInfo modelInfo = null;

            foreach (ControlStation controlStation in leafArea.GetAllControlStations())
            {
                // DMX input stations add nothing at all, not even a fan coil controller.
                if (!controlStation.IsDMXInput)
                {
                    var controlStationIntentItem = new DeviceLocationControlIntentItem(controlStation);
                    // The whole station is classified by the model of its first device.
                    modelInfo = controlStation.ObservableControlStationDevices[0].ModelInfo;
                    this.UpdateQuantityAndName(GetTargetList(modelInfo), modelInfo, controlStationIntentItem);

                    // A thermostat adds its fan coil controller as hidden equipment only if an
                    // HVAC controller also exists for it. Any other device adds its controller
                    // whenever one is selected.
                    if (controlStation.ObservableControlStationDevices[0].DeviceClassType == DeviceClass.THERMOSTAT)
                    {
                        if (controlStation.ObservableControlStationDevices[0].SelectedFanCoilUnitController != null && controlStation.ObservableControlStationDevices[0].DoesHVACControllerExistsForThermostat(DeviceClass.THERMOSTAT))
                        {
                            modelInfo = controlStation.ObservableControlStationDevices[0].SelectedFanCoilUnitController;
                            controlStationIntentItem = new DeviceLocationControlIntentItem(modelInfo);
                            this.UpdateQuantityAndName(this.childHiddenEquipments, modelInfo, controlStationIntentItem);
                        }
                    }
                    else if (controlStation.ObservableControlStationDevices[0].SelectedFanCoilUnitController != null)
                    {
                        modelInfo = controlStation.ObservableControlStationDevices[0].SelectedFanCoilUnitController;
                        controlStationIntentItem = new DeviceLocationControlIntentItem(modelInfo);
                        this.UpdateQuantityAndName(this.childHiddenEquipments, modelInfo, controlStationIntentItem);
                    }
                }
            }

            // Populates Sensors
            foreach (var sensor in leafArea.GetSensorBase())
            {
                // We DO NOT show SAT SENSORS
                if (sensor.IsSupplyAirTemperatureSensor == false)
                {
                    // Sensors always go to visible controls and skip GetTargetList.
                    var sensorIntentItem = new DeviceLocationControlIntentItem(sensor);
                    this.UpdateQuantityAndName(this.childVisibleControls, sensor.ModelInfo, sensorIntentItem);
                }
            }

            foreach (Enclosure enclosure in leafArea.GetEnclosures().Where(enc => ShouldShowInReport(enc)))
            {
                // If the Package contains optional parts, populate the item adding the list options in the Device Items List
                DeviceLocationControlIntentItem deviceIntentItem = new DeviceLocationControlIntentItem(enclosure);
                modelInfo = enclosure.ModelInfo;

                // For a programming package that has options, the enclosure itself is never
                // listed. Only its options are added, and each is placed by its own model.
                if (modelInfo.LoadInterfaceInfo != null && modelInfo.LoadInterfaceInfo.InterfaceType == InterfaceType.BelridorProgrammingPackage && modelInfo.AvailableOptionalModelInfoList.Count > 0)
                {
                    // Add PHPM/LBX Controller to the visible items list and its Interface to Hidden Control Items list.
                    this.PopulatePhpmLbxInterfaces(modelInfo);
                }
                else
                {
                    this.UpdateQuantityAndName(this.GetTargetList(modelInfo), modelInfo, deviceIntentItem);
                    // Only enclosures outside the package branch have their devices'
                    // HomeworksQsInterface options listed as hidden equipment.
                    AddAvailableOptionsToEquipments(enclosure); //PTM2-1094 - To display the available options 
                }

                if (enclosure.IsPowPakFixtureController)
                {
                    // A PowPak fixture controller lists its associated line items as visible
                    // controls, while the power-supply case below lists them as hidden equipment.
                    // An enclosure that meets both conditions adds its line items to both lists.
                    AddAssociatedLineItemsToList(this.childVisibleControls, enclosure.ModelInfo);
                }
                if (enclosure.ModelInfo.IsProcessorExistsWithPowerSupplyOnly())
                {
                    AddAssociatedLineItemsToList(this.childHiddenEquipments, enclosure.ModelInfo);
                }

                // If enclosure type = PowPak relay boards, Phantom Pendant Interface Boards, PowPak Receptacle Communications Interface, PowPak BLT Communications Interface
                // or PowPak Interface for Sivoia motors, add the devices as child devices in CIR
                if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsDeviceContainer())
                {
                    //Added for DE15087
                    foreach (var enclosureDevice in enclosure.GetEnclosureDevices())
                    {
                        // Each device inside a container enclosure becomes its own hidden entry,
                        // built from the device, not only from its model.
                        deviceIntentItem = new DeviceLocationControlIntentItem(enclosureDevice);
                        modelInfo = enclosureDevice.ModelInfo;
                        this.UpdateQuantityAndName(this.childHiddenEquipments, modelInfo, deviceIntentItem);

                        //  Added for PTM2-36, bullet#6.2.4
                        if (modelInfo.IsProcessorExistsWithPowerSupplyOnly())
                        {
                            AddAssociatedLineItemsToList(this.childHiddenEquipments, modelInfo);
                        }
                    }
                }

                // This runs for every shown enclosure, whatever its type. Each device that needs a
                // transformer adds one to the hidden transformer entry.
                foreach (var enclosureDevice in enclosure.GetEnclosureDevices())
                {
                    var transformerModelInfo = enclosureDevice.GetTransformerModelIfRequired();
                    if (transformerModelInfo != null)
                    {
                        this.UpdateQuantityAndName(this.childHiddenEquipments, transformerModelInfo, new DeviceLocationControlIntentItem(transformerModelInfo));
                    }
                }

                if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ROKClear)
                {
                    foreach (var enclosureDevice in enclosure.GetEnclosureDevices())
                    {
                        // Built from the model alone, so the entry's equality follows the model
                        // rather than the device instance.
                        deviceIntentItem = new DeviceLocationControlIntentItem(enclosureDevice.ModelInfo);
                        modelInfo = enclosureDevice.ModelInfo;
                        this.UpdateQuantityAndName(this.childHiddenEquipments, modelInfo, deviceIntentItem);
                    }
                }

                // PTM1-185 - Emergency Lighting pack needs to be populated in CIR as hidden control
                // PTM1-252 - populateHiddenControlItems is made generic to add all ELCD as well
                if (enclosure.ELCDModelInfo != null)
                {
                    deviceIntentItem = new DeviceLocationControlIntentItem(enclosure.ELCDModelInfo);
                    this.UpdateQuantityAndName(this.childHiddenEquipments, enclosure.ELCDModelInfo, deviceIntentItem);
                }
            }

            foreach (SwitchLeg switchLeg in leafArea.GetSwitchLegs())
            {
                // Interfaces that are contained in a device are skipped, because that device
                // already stands for them.
                ModelInfo interfaceSolution = switchLeg.GetInterfaceSolution();

                /* Below code aims to populate Lbx Interfaces which are not part of PHPM and stand alone Lbx 
                 * Attached to switch leg, these have to be populated in Hidden Control Items list and 
                 * Also populate its corresponding available options which are attached to that Interface */
                if (interfaceSolution != null && !interfaceSolution.IsInterfaceContainedInDevice())
                {
                    if (interfaceSolution.LoadInterfaceInfo != null && interfaceSolution.LoadInterfaceInfo.InterfaceType == InterfaceType.BelridorProgrammingPackage
                        && interfaceSolution.AvailableOptionalModelInfoList.Count > 0)
                    {
                        //Add PHPM Interface to the Hidden Control Items list and its available option to visible items list
                        PopulatePhpmLbxInterfaces(interfaceSolution);
                    }
                    else
                    {
                        DeviceLocationControlIntentItem deviceIntentItem = new DeviceLocationControlIntentItem(interfaceSolution);
                        // A switch leg whose controller has a power booster adds the whole chain
                        // length. For example, a chain count of 3 raises the interface quantity by
                        // 3 instead of 1.
                        int quantity = 1;
                        if (switchLeg.SwitchLegControllerAssignedTo != null && switchLeg.SwitchLegControllerAssignedTo.PowerBoosterModelInfo != null)
                        {
                            quantity = switchLeg.SwitchLegControllerAssignedTo.PowerBoosterChainCount;
                        }
                        this.UpdateQuantityAndName(this.childHiddenEquipments, interfaceSolution, deviceIntentItem, quantity);
                    }
                }

                // The same ELCD model on several switch legs collapses into one hidden row with a
                // combined quantity.
                if (DomainObjectUtilities.IsELCDVisibleFor(switchLeg))
                {
                    DeviceLocationControlIntentItem elcdIntentItem = new DeviceLocationControlIntentItem(switchLeg.ELCDModelInfo);
                    UpdateQuantityAndName(childHiddenEquipments, switchLeg.ELCDModelInfo, elcdIntentItem);
                }
            }

            // PTM1-359 - Emergency Lighting Smart Lamp needs to be populated in CIR as hidden control
            foreach (SmartLampBase smartLamp in leafArea.GetSmartLamps())
            {
                if (smartLamp.ELCDModelInfo != null)
                {
                    DeviceLocationControlIntentItem deviceIntentItem = new DeviceLocationControlIntentItem(smartLamp.ELCDModelInfo);
                    this.UpdateQuantityAndName(this.childHiddenEquipments, smartLamp.ELCDModelInfo, deviceIntentItem);
                }
                if (smartLamp.SmartLampInfo.ModelInfo.AvailableOptionalModelInfoList.Count > 0)
                {
                    // The count check looks at AvailableOptionalModelInfoList, but the loop walks
                    // AllAvailableOptionalModelInfoList. Only option types marked for the hidden
                    // items are added.
                    foreach (AvailableOptionalModelInfo availableOptionalModelInfo in smartLamp.SmartLampInfo.ModelInfo.AllAvailableOptionalModelInfoList
                        .Where(available => available.AvailableOptionalModelType.IsIncludedInControlIntentReportHiddenItems()))
                    {
                        ModelInfo availableModelInfo = ModelInfoController.GetController().GetModelInfo(availableOptionalModelInfo.AvailableOptionalModelInfoId);
                        DeviceLocationControlIntentItem availableDeviceIntentItem = new DeviceLocationControlIntentItem(availableModelInfo);
                        this.UpdateQuantityAndName(this.childHiddenEquipments, availableModelInfo, availableDeviceIntentItem);
                    }
                }
            }

            if (leafArea.GetAssignedLinks(LinkType.LocalProgrammingLink).Any())
            {
                // There is one jack model for the whole project, taken from the project's
                // programming jack type.
                ProgrammingJackInfo programmingJackInfo = ProgrammingJackInfo.GetProgrammingJackInfo(Project.Fetch().GetProgrammingJackType());
                var programmingJackIntentItem = new DeviceLocationControlIntentItem(programmingJackInfo.ModelInfo);

                foreach (var link in leafArea.GetAssignedLinks(LinkType.LocalProgrammingLink))
                {
                    // The same item instance is passed on every pass. The first call adds it, and
                    // each later call finds it equal and adds one, so three local programming
                    // links give a quantity of 3.
                    this.UpdateQuantityAndName(this.childHiddenEquipments, programmingJackInfo.ModelInfo, programmingJackIntentItem);
                }
            }
        }

        /// <summary>
        /// Adding Associated Line Items in the lists.
        /// </summary>
        /// <param name="modelInfo"></param>
        private void AddAssociatedLineItemsToList(SortedList<ModelInfo, DeviceLocationControlIntentItem> currentList, ModelInfo modelInfo)
        {
            // Each associated ID is fetched as a model and added as a separate row, or merged into
            // an existing row, in the list the caller chose.
            foreach (uint associatedModelInfoId in modelInfo.AssociatedLineItems)
            {
                ModelInfo associatedModelInfo = ModelInfo.Fetch(associatedModelInfoId);
                var intentItem = new DeviceLocationControlIntentItem(associatedModelInfo);
                this.UpdateQuantityAndName(currentList, associatedModelInfo, intentItem);
            }
        }

        //PTM2-1094
        private void AddAvailableOptionsToEquipments(Enclosure enclosure)
        {
            // Only an option whose own first option entry is of type HomeworksQsInterface is
            // added, and it always goes to hidden equipment.
            foreach (var enclosureDevice in enclosure.GetEnclosureDevices())
            {
                foreach (var availableOption in enclosureDevice.GetAvailableOptions())
                {
                    var modelInfo = availableOption.AvailableOptionalModelInfo;
                    if (modelInfo != null && modelInfo.AvailableOptionalModelInfoList.Any())
                    {
                        var availableModelInfo = modelInfo.AvailableOptionalModelInfoList[0].AvailableOptionalModelType;
                        if (availableModelInfo == AvailableOptionalModelType.HomeworksQsInterface)
                        {
                            var intentItem = new DeviceLocationControlIntentItem(modelInfo);
                            this.UpdateQuantityAndName(this.childHiddenEquipments, modelInfo, intentItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks run in this order: load family, then control station device, then enclosure.
        /// FamilyCategoryInfoList must have at least one element. A ballast goes to visible
        /// controls and any other load to hidden equipment. A retractable button station goes to
        /// hidden equipment and any other station device to visible controls. An enclosure is
        /// visible only if IsVisibleControl accepts its type. A model that matches none of these
        /// gets null.
        /// </summary>
        private SortedList<ModelInfo, DeviceLocationControlIntentItem> GetTargetList(ModelInfo modelInfo)
        {
            //Check if the item is a load or a device. If load, add it in the Visible Items.
            // If it is a device, Check if it is a visible item or hidden item. If visible, add to Control Intent ChildVisibleControls, 
            // else add to Control IntentchildHiddenEquipments item
            if (modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.Load)
            {
                if (modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.Ballast) // as requested in Pho-13, 'Ballast' should get populated under visible items, not under hidden items
                {
                    return this.childVisibleControls;
                }
                else
                {
                    return this.childHiddenEquipments;
                }
            }
            // PTM1-403
            else if (modelInfo.ControlStationDeviceInfo != null)
            {
                if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.BallastInterfaceRetractableButtonStation)
                {
                    return childHiddenEquipments;
                }
                else
                {
                    return childVisibleControls;
                }
            }
            // Issue fix PTM2-121 and PTM2-122
            else if (modelInfo.EnclosureInfo != null)
            {
                if (IsVisibleControl(modelInfo.EnclosureInfo.EnclosureType))
                {
                    return this.childVisibleControls;
                }
                else
                {
                    return this.childHiddenEquipments;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Matching scans the values with Equals; it does not look up the key, so the key of an
        /// equal item is never consulted. A new item's Quantity is set to the given quantity. For
        /// an equal item already present, the quantity is added and the names are joined. For
        /// example, two equal keypads give one row with Quantity 2.
        /// </summary>
        void UpdateQuantityAndName(SortedList<ModelInfo, DeviceLocationControlIntentItem> currentList, ModelInfo itemModelInfo, DeviceLocationControlIntentItem newItem, int quantity = 1)
        {
            var existingItem = currentList.Values.FirstOrDefault(x => x.Equals(newItem));

            if (existingItem == null)
            {
                currentList.Add(itemModelInfo, newItem);
                newItem.Quantity = quantity;
            }
            else
            {
                existingItem.Quantity += quantity;
                existingItem.NameWithParentArea = ReportUtilities.ConcatItemNames(existingItem.NameWithParentArea, newItem.NameWithParentArea);
            }
        }

        /// <summary>
        /// The caller must pass an area with matching contents. Every named device here needs an
        /// equal device in similarArea, because First throws when none exists. Quantities are left
        /// as they are; only the names are combined.
        /// </summary>
        internal bool Merge(AreaControlIntentItem similarArea)
        {
            bool isMerged = true;

            if (this.MergeAreasCount < GulliverConfiguration.Instance.MaxAreaMergeAllowedInCIR)
            {
                var myControls = this.ChildVisibleControls.Concat(this.ChildHiddenEquipments);
                var similarAreaControls = similarArea.ChildVisibleControls.Concat(similarArea.ChildHiddenEquipments);
                foreach (var device in myControls)
                {
                    // A device with a blank name is not looked up in the other area and keeps its
                    // name.
                    if (!string.IsNullOrWhiteSpace(device.NameWithParentArea))
                    {
                        var similarControl = similarAreaControls.First(d => d.Equals(device));
                        device.NameWithParentArea = ReportUtilities.ConcatItemNames(device.NameWithParentArea, similarControl.NameWithParentArea);
                    }
                }
                // Each accepted merge moves this entry one step closer to the limit checked at the
                // top of this method.
                this.MergeAreasCount++;
            }
            else
            {
                // Once the limit is reached, MergeAreasCount is at or above the limit, so
                // GetHashCode now adds DisplayName to the signature. The new ID separates this
                // entry from areas it would otherwise match, and false tells the caller it was not
                // merged.
                id = GetHashCode();
                isMerged = false;
            }

            return isMerged;
        }

        private void PopulateChildZones(Area leafArea)
        {
            childZones = new List<ZoneControlIntentItem>();
            // Zones keep the order in which the area returns them. This order matters later,
            // because SplitAreaControlIntentItem keeps a leading count of them.
            foreach (var zone in leafArea.GetNonShadeZones().Where(z => z.ControlType != ControlType.TelevadoOutput))
            {
                childZones.Add(new ZoneControlIntentItem(zone));
            }
        }

        private bool IsVisibleControl(EnclosureType enclosureType)
        {
            // Remote PowPak scene controllers and Energy TriPak hubs are the only enclosure types
            // that count as visible. Every other enclosure type is hidden.
            return enclosureType == EnclosureType.RemotePowPakSceneController
                || enclosureType.IsEnergyTriPakHub();
        }

        private void PopulatePhpmLbxInterfaces(ModelInfo modelInfo)
        {
            // Each option is fetched by its ID and placed through GetTargetList, so options of one
            // package can end up in different lists.
            modelInfo.AvailableOptionalModelInfoList.ToList().ForEach(availableOption =>
            {
                ModelInfo interfaceModelInfo = ModelInfoController.GetController().GetModelInfo(availableOption.AvailableOptionalModelInfoId);
                DeviceLocationControlIntentItem deviceLocation = new DeviceLocationControlIntentItem(interfaceModelInfo);
                UpdateQuantityAndName(GetTargetList(interfaceModelInfo), interfaceModelInfo, deviceLocation);
            });
        }

        public override string ToString()
        {
            return DisplayName;
        }

        public override int GetHashCode()
        {
            // Each item contributes its hash plus its quantity; an Int32's hash is its own value.
            // For example, an item hash of 100 with quantity 2 gives 102. Sorting makes the order
            // in which items were added irrelevant.
            var hiddenOrder = childHiddenEquipments.Values.Select(item =>
                                    { return item.GetHashCode() + item.Quantity.GetHashCode(); }).OrderBy(item => item);

            var visibleOrder = childVisibleControls.Values.Select(item =>
                                    { return item.GetHashCode() + item.Quantity.GetHashCode(); }).OrderBy(item => item);

            var childZoneOrder = childZones.Select(item => item.GetHashCode()).OrderBy(item => item);

            // The sorted numbers are joined as text, so two areas match when the template label,
            // items, quantities and zone hashes agree. A null label adds nothing.
            string uniqueString = AreaTemplateLabel + string.Concat(hiddenOrder) + string.Concat(visibleOrder) + string.Concat(childZoneOrder);

            if (MergeAreasCount >= GulliverConfiguration.Instance.MaxAreaMergeAllowedInCIR)
            {
                uniqueString += DisplayName;
            }
            // String hashes are randomized per process on .NET, so IDs can only be compared within
            // one run.
            return uniqueString.GetHashCode();
        }

        /// <summary>
        /// This entry keeps the first zonesToKeep zones and the leading counts of each device list,
        /// in comparer order; everything after them moves to the returned entry. A null zonesToKeep
        /// keeps every zone here. For example, with 10 visible controls and visibleControlsToKeep
        /// set to 6, controls 7 to 10 move. MultiplierCount is not copied and is 0 in the new
        /// entry.
        /// </summary>
        public AreaControlIntentItem SplitAreaControlIntentItem(int? zonesToKeep, int visibleControlsToKeep, int hiddenControlToKeep)
        {
            var slipttedArea = new AreaControlIntentItem();
            // Reading ID computes and caches the hash before any items are removed. Both parts
            // then carry the same ID and stay grouped as one area.
            slipttedArea.id = ID;
            slipttedArea.DisplayName = DisplayName;
            slipttedArea.IsAreaTemplateAssignedOnArea = IsAreaTemplateAssignedOnArea;
            slipttedArea.AreaTemplateName = AreaTemplateName;
            slipttedArea.AreaTemplateLabel = AreaTemplateLabel;
            slipttedArea.AreaTemplateColor = AreaTemplateColor;

            slipttedArea.childZones = new List<ZoneControlIntentItem>();
            slipttedArea.childVisibleControls = new SortedList<ModelInfo, DeviceLocationControlIntentItem>(new ModelInfoComparer());
            slipttedArea.childHiddenEquipments = new SortedList<ModelInfo, DeviceLocationControlIntentItem>(new ModelInfoComparer());

            if (zonesToKeep.HasValue)
            {
                slipttedArea.childZones.AddRange(childZones.Skip(zonesToKeep.Value));
                slipttedArea.childZones.ForEach(item => { childZones.Remove(item); });
            }

            // ToList takes a snapshot first, because removing from the SortedList while Skip is
            // still walking it would throw for a modified collection.
            childVisibleControls.Skip(visibleControlsToKeep).ToList().ForEach(item =>
            {
                slipttedArea.childVisibleControls.Add(item.Key, item.Value);
                childVisibleControls.Remove(item.Key);
            });

            childHiddenEquipments.Skip(hiddenControlToKeep).ToList().ForEach(item =>
            {
                slipttedArea.childHiddenEquipments.Add(item.Key, item.Value);
                childHiddenEquipments.Remove(item.Key);
            });
            return slipttedArea;
        }
    }
}
