/*
 * Adds components to an enclosure and clones it for copy and paste. A new PoE switch goes into the
 * switch list; a new enclosure device is attached to a link, and the link chosen depends on the
 * panel kind and on which devices already sit on wired links. After an add, positions are shifted,
 * and the panel solution and PoE warnings are refreshed. Cloning creates a sibling enclosure under
 * an Area and copies properties and children. It records every source-to-clone pair in the shared
 * ClipboardContext cache, and CloneAssociations reads that cache later to rebuild associations, so
 * cloning must run first.
 */
#region Namespace Declarations
#region .Net Core Class Libraries 
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
#endregion

#region Other Libraries
using Belridor.PCDesigner.DatabaseAccessServices;
#endregion

#region Belridor Applications
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
#endregion

#endregion

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Enclosure : ProjectDomainObjectBase, IFinishedGood, IDeviceTemplateUser
    {
        #region Properties

        /// <summary>
        /// Returns the new PoE switch or enclosure device after wiring it, shifting the other
        /// positions and refreshing the panel state. positionIndex is cast to uint, so callers pass
        /// a non-negative slot index.
        /// </summary>
        internal ProjectDomainObjectBase AddNewComponentInternal(ModelInfo newComponentModelInfo, int positionIndex)
        {
            // Set in both branches and used at the end so that the new component is left out of
            // the position shift.
            ProjectDomainObjectBase addedComponent;

            // Model info that carries PoE switch data yields a switch in ChildPoESwitches, not an
            // enclosure device.
            if (newComponentModelInfo.PoESwitchInfo != null)
            {
                var addedPoESwitch = ChildPoESwitches.AddNewPoESwitch(newComponentModelInfo.PoESwitchInfo);
                addedPoESwitch.Position = (uint)positionIndex;

                // Raised only after Position is set, so handlers see the final slot.
                OnPoESwitchAddedInPanel(addedPoESwitch);
                
                addedComponent = addedPoESwitch;
            }
            else
            {
                // Adding a device can turn the panel into a processor panel, so IsProcessor is
                // re-raised at once.
                var addedEnclosureDevice = AddNewEnclosureDevice(newComponentModelInfo, (uint)positionIndex);
                OnPropertyChanged(nameof(IsProcessor));

                // LV DIN rail panels follow their own assignment rules and skip the emergency and
                // sensor steps further down.
                if (IsLVDinRailPanel)
                {
                    // A QS power supply in a panel with no processor joins the same T-link as the
                    // first non-processor device that already sits on a wired link. If no such
                    // device exists, this step assigns nothing.
                    if(addedEnclosureDevice.ModelInfo.IsPowerSupplyForQSPanel() && !IsProcessor)
                    {
                        // Except removes processors, and FirstOrDefault gives null when no
                        // remaining device has a wired link.
                        var allocatedDeviceUsingPS = ObservableEnclosureDevices.Except(ObservableProcessors).FirstOrDefault(ed => ed.GetLinksAssignedTo().Any(link => link.LinkInfo.LinkType.IsWired()));
                        if(allocatedDeviceUsingPS != null && allocatedDeviceUsingPS.GetVisibleTLinkNodeForDevice() != null)
                        {
                            // The T-link is reached through the parent of the anchor device's
                            // visible T-link node; the as cast gives null when that parent is not
                            // a TLink.
                            AssignDeviceOfPanelOnLink(addedEnclosureDevice, allocatedDeviceUsingPS.GetVisibleTLinkNodeForDevice().BelridorParent as TLink, true);
                        }
                    }
                    else if(addedEnclosureDevice.EnclosureDeviceType == EnclosureDeviceType.Processor && ObservableEnclosureDevices.Any(device => device.ModelInfo.IsPowerSupplyForQSPanel()))
                    {
                        // Unassign power supply device form CommunicationMaster if power supply is PSLV-~
                        foreach (var psDevice in ObservableEnclosureDevices.Where(device => device.ModelInfo.IsPowerSupplyForQSPanel() && device.ObservablePowerSupplyLinkAssociations.Any()))
                        {
                            // Index 0 is valid because the Where filter keeps only devices with at
                            // least one association; the null-conditional call skips an
                            // association with no link.
                            psDevice.ObservablePowerSupplyLinkAssociations[0].LinkAssignedTo?.UnassignPowerSupplyDevice(psDevice);
                        }
                    }
                    // Runs for every device added to an LV DIN rail panel, after the power-supply
                    // special cases above.
                    AssignDeviceToFirstLinkOfPanelProcessor(addedEnclosureDevice);
                }
                else
                {
                    // A newly added residential processor is handed to OnProcessorAddedInPanel.
                    // The as cast gives null if the device is not a Processor.
                    if(newComponentModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Processor)
                    {
                        OnProcessorAddedInPanel(addedEnclosureDevice as Processor);
                    }
                    else if(this.IsProcessor == true)
                    {
                        // When the panel already counts as a processor panel, the new device goes
                        // onto the first link of that processor.
                        AssignDeviceToFirstLinkOfPanelProcessor(addedEnclosureDevice);
                    }
                    else
                    {
                        // Add and Link New Device to Processor
                        var processorUsingWire = ObservableEnclosureDevices.Except(ObservableProcessors).FirstOrDefault(ed => ed.GetLinksAssignedTo().Any(link => link.LinkInfo.LinkType.IsWired()));
                        // The anchor is the first non-processor device already on a wired link. No
                        // assignment happens when there is no anchor or the anchor is a QS
                        // interface for legacy panels.
                        if((processorUsingWire != null) && processorUsingWire.EnclosureDeviceType != EnclosureDeviceType.QSInterfaceForLegacyPanels)
                        {
                            // On QS or residential DIN rail panels, the new device joins the
                            // anchor's T-link when the anchor has a visible T-link node.
                            if ((IsQSDinRailPanel || IsResiDinRailPanel) && processorUsingWire.GetVisibleTLinkNodeForDevice() != null)
                            {
                                AssignDeviceOfPanelOnLink(addedEnclosureDevice, processorUsingWire.GetVisibleTLinkNodeForDevice()?.BelridorParent as TLink, false);
                            }
                            else
                            {
                                // Otherwise, the device's node toward the communications master is
                                // placed on the anchor's link, provided that node exists. Power
                                // supplies and wire landing boards are excluded.
                                if(addedEnclosureDevice.LinkNodeToCommunicationsMasterDevice != null && !addedEnclosureDevice.ModelInfo.IsPowerSupplyOrWireLandingBoard())
                                {
                                    // First() cannot fail here, because the anchor was chosen for
                                    // having at least one assigned wired link.
                                    processorUsingWire.GetLinksAssignedTo().First().AssignLinkNodeAndReArrange(addedEnclosureDevice.LinkNodeToCommunicationsMasterDevice);
                                }
                            }
                        }
                                                
                    }

                    // Update Emergency Status of newly added Device
                    UpdateEmergencyStatusOfNewlyAddedDevice(ObservableEnclosureDevices.Any(ed => ed.IsEmergencyController), addedEnclosureDevice);

                    // Add/Assign New Device for existing Device Sensor Association
                    var psiao = GetAssociatedEmergencyLightingInterfaceSensor();
                    // Only when the enclosure has an emergency lighting interface sensor: each
                    // sensor association of the new device is assigned to it.
                    if (psiao != null)
                    {
                        foreach (var deviceSensorAssociation in addedEnclosureDevice.GetDeviceSensorAssociations())
                        {
                            psiao.AssignDeviceSensorAssociation(deviceSensorAssociation);
                        }
                    }
                }
                // Both branches end with addedComponent set, so the shift below can leave it out
                // by Id.
                addedComponent = addedEnclosureDevice;
            }

            // Shift the remaining positions
            if (ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel())
            {
                // Only QS DIN rail panels renumber. Example: components at 0, 1 and 2, new one
                // inserted at 1; the new one keeps 1, the old 1 becomes 2 and the old 2 becomes 3.
                foreach (var panelComponent in this.ObservablePanelComponents)
                {
                    if (panelComponent.Position >= positionIndex
                        && panelComponent.Id != addedComponent.Id)
                    {
                        ++panelComponent.Position;
                    }
                }
            }

            // Runs after positions are final, so the panel solution sees the new order.
            UpdateQSPanelSolution();
            // Uses the added component's model info to decide whether the project-wide PoE check
            // is needed.
            UpdatePoEWarningsOnPanelComponentListModified(newComponentModelInfo);

            return addedComponent;
        }

        private void UpdatePoEWarningsOnPanelComponentListModified(ModelInfo panelComponentModelInfo)
        {
            // A project-wide recalculation happens only when this enclosure supports PoE and the
            // added component is a processor or a PoE switch.
            if(ModelInfo.IsPowerOverEthernetSupported() && panelComponentModelInfo.IsProcessorOrPoESwitch())
            {
                Project.Fetch().UpdatePoEWarnings();
            }
        }

        /// <summary>
        /// Computed on every read from the current state; nothing is stored.
        /// </summary>
        public string BelridorModelNumber
        {
            get { return FullBelridorModelNumber.GetFullBelridorModelNumber(this); }
        }

        /// <summary>
        /// Gets or sets the color info.
        /// </summary>
        public ColorInfo ColorInfo
        {
            // A value from the associated template takes precedence, and ?? falls back to the
            // enclosure's own colorInfo when the template holds none.
            get
            {
                if (this.AssociatedTemplate != null)
                {
                    return this.AssociatedTemplate.GetProperty<ColorInfo>(Parameter.ColorInfo) ?? colorInfo;
                }
                else
                {
                    return colorInfo;
                }
            }
            // The setter stores through SetPropertyInternal by property name. While a template
            // supplies a color, the getter still returns the template's value instead.
            set
            {
                SetPropertyInternal("ColorInfo", value);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Creates a clone of this object.
        /// </summary>
        /// <param name="parent">The parent DomainObjectBase object.</param>
        /// <returns>
        /// A clone of this DomainObjectBase object.
        /// </returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // A clone is built only when the parent is an Area; for any other parent this stays
            // null.
            Enclosure clonedEnclosure = null;

            if (parent is Area)
            {
                var parentArea = (Area)parent;

                try
                {
                    // The clone gets the next free enclosure name in the target area. It is
                    // created from the same template when there is one, or otherwise from the
                    // model info and the auto-added flag.
                    if (this.AssociatedTemplate != null)
                    {
                        clonedEnclosure = parentArea.AddNewEnclosure(parentArea.GetNextAvailableNameInList(ObjectType.Enclosure, this.Name), this.AssociatedTemplate);
                    }
                    else
                    {
                        clonedEnclosure = parentArea.AddNewEnclosure(parentArea.GetNextAvailableNameInList(ObjectType.Enclosure, this.Name), this.ModelInfo, IsAutoAddedWithLoad);
                    }
                }
                catch (PreValidationException prevEx)
                {
                    // After a pre-validation failure, the exception is handled and creation is
                    // retried from model info alone, without the template or the auto-added flag.
                    // If the retry fails, its exception propagates.
                    HandleCopyPasteException(prevEx);
                    clonedEnclosure = parentArea.AddNewEnclosure(parentArea.GetNextAvailableNameInList(ObjectType.Enclosure, this.Name), this.ModelInfo);
                }

                // The cloned power panel solution must be in place before the contained model and
                // switch-leg controllers are recalculated from it.
                if(this.PowerPanelModelSolution != null)
                {
                    clonedEnclosure.PowerPanelModelSolution = this.PowerPanelModelSolution.CloneInternal();
                    clonedEnclosure.RecalculateContainedModelAndSwitchLegControllers();
                }

                if (this.HardwareModelSolution != null)
                {
                    // The hardware solution is treated as a DesktopModelSolution before it is
                    // cloned.
                    clonedEnclosure.HardwareModelSolution = (this.HardwareModelSolution as DesktopModelSolution).CloneIternal();
                }

                // The enclosure pair is cached before the children, and CloneAssociations later
                // checks this key to decide whether to act.
                ClipboardContext.Instance.Cache.Add(this, clonedEnclosure);

                CopySingleChildPropertyInternal(clonedEnclosure);
                CopyQuoteProperties(clonedEnclosure);

                // For a third-party HVAC model, the first device's HVAC name and communication
                // mode are copied from the source to the clone.
                if(this.modelInfo.EnclosureDeviceInfo != null && this.modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ThirdPartyHVAC)
                {
                    (clonedEnclosure.ChildEnclosureDevices[0] as ThirdPartyDevice).ThirdPartyHVACProperties.Name = (ChildEnclosureDevices[0] as ThirdPartyDevice).ThirdPartyHVACProperties.Name;
                    (clonedEnclosure.ChildEnclosureDevices[0] as ThirdPartyDevice).CommunicationMode = (ChildEnclosureDevices[0] as ThirdPartyDevice).CommunicationMode;
                }

                for (int childIndex = 0; childIndex < clonedEnclosure.ChildEnclosureDevices.Count; childIndex++)
                {
                    // Each call walks all cloned devices again. On repeat calls only the
                    // sensor-connection entries are overwritten, because the other mappings are
                    // guarded by whether the source device is already cached.
                    AddMappingForClonedChilds(clonedEnclosure);
                }

                ChildPoESwitches.CopyChildrenProperties(clonedEnclosure.ChildPoESwitches);

                clonedEnclosure.hasModuleWireHarness = this.hasModuleWireHarness;
                clonedEnclosure.hasDPMWireHarness = this.hasDPMWireHarness;      

                // Only a power-range pre-validation error is held back so that pasting can go on;
                // any other error is rethrown at once.
                Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException? caughtPreValidationException = null;
                foreach (var enclosureDevice in ChildEnclosureDevices)
                {
                    // Devices already paired with a clone, such as those created along with the
                    // enclosure, only get their single properties copied. Unpaired devices are
                    // pasted into the clone.
                    if (ClipboardContext.Instance.Cache.ContainsKey(enclosureDevice))
                    {
                        enclosureDevice.CopySingleChildProperty((DomainObjectBase)ClipboardContext.Instance.Cache[enclosureDevice]);
                    }
                    else
                    {
                        try
                        {
                            enclosureDevice.PasteIn(clonedEnclosure);
                        }
                        catch (PreValidationException exception)
                        {
                            if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ReturnCode_PowerRangeExceeds)
                            {
                                caughtPreValidationException = exception;
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                }

                // Available options are pasted only after all devices have been placed.
                ChildAvailableOptions.PasteAllIn(clonedEnclosure);
                // A held power-range error is raised only if the clone ended up with no devices;
                // the empty clone is deleted first. If any device was pasted, the error is
                // dropped.
                if (caughtPreValidationException != null && clonedEnclosure.ChildEnclosureDevices.Count == 0)
                {
                    clonedEnclosure.Delete();
                    throw caughtPreValidationException;
                }                
            }

            // Switches and their ports are paired by index, so the clone must have the same number
            // of switches and the same port order.
            var poeElementsCount = ChildPoESwitches.Count;
            for (int switchIndex = 0; switchIndex < poeElementsCount; ++switchIndex)
            {
                var clonedSwitch = clonedEnclosure.ChildPoESwitches[switchIndex];
                var observedSwitch = ChildPoESwitches[switchIndex];

                ClipboardContext.Instance.Cache.Add(observedSwitch, clonedSwitch);

                for (int portIndex = 0; portIndex < clonedSwitch.GetPoEPorts().Count; ++portIndex)
                {
                    ClipboardContext.Instance.Cache.Add(observedSwitch.GetPoEPorts()[portIndex], clonedSwitch.GetPoEPorts()[portIndex]);
                }
            }

            // This final pass maps devices that PasteIn added after the earlier mapping calls.
            AddMappingForClonedChilds(clonedEnclosure);

            return clonedEnclosure;
        }

        /// <summary>
        /// The panel id is copied, and it becomes an empty string when the source has no quote
        /// properties or no value.
        /// </summary>
        private void CopyQuoteProperties(Enclosure targetEnclosure)
        {
            targetEnclosure.QuoteProperties.SetPropertyValue(QuotePropertyType.PanelId, this.QuoteProperties?.GetPropertyValue<string>(QuotePropertyType.PanelId) ?? string.Empty);
        }
        /// <summary>
        /// Copies <see cref="Enclosure"/>'s specific single child properties to <paramref name="target"/>'s corresponding single 
        /// child class instance. This is a template method that must be implemented by derived class's overrides.
        /// </summary>
        /// <param name="target">The DomainObjectBase that will form the target of the paste operation.</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // ColorInfo is read through its getter, so a color supplied by a template becomes the
            // clone's own color.
            Enclosure clonedEnclosure = (Enclosure)target;

            clonedEnclosure.ColorInfo = ColorInfo;
            clonedEnclosure.Feeder = Feeder;
            clonedEnclosure.AlternateWiringVoltage = AlternateWiringVoltage;
        }

        ///<summary>
        ///This function checks whether the pasting child (Enclosure Device or Switch Leg Controller)
        ///belongs to the parent area with Enclosures 
        ///so that child will be part of tree under parent area
        ///</summary>
        ///<returns>True if parent is the same</returns>
        public static bool IsEnclosureDeviceAndSwitchLegControllerParentAreaSame(EnclosureDevice enclosureDevice, SwitchLegController switchLegController)
        {
            // Returns false when the controller has no assigned switch leg. Otherwise it compares
            // the Ids of the two Area ancestors.
            bool isEnclosureDeviceAndSLCParentAreaSame = false;
            var switchLeg = switchLegController.AssignedSwitchLeg;

            if (switchLeg != null && enclosureDevice.GetAncestorObject(ObjectType.Area).Id == switchLeg.GetAncestorObject(ObjectType.Area).Id)
            {
                isEnclosureDeviceAndSLCParentAreaSame = true;
            }
            return isEnclosureDeviceAndSLCParentAreaSame;
        }


        /// <summary>
        /// On belridor list changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="BelridorListChangedEventArgs"/> instance containing the event data.</param>
        private void Enclosure_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
        {
            // Only changes to the ChildEnclosureDevices list matter here; changes to other lists
            // are ignored.
            var elementName = e.ListName;

            if (string.Equals(elementName, "ChildEnclosureDevices"))
            {
                this.OnPropertyChanged(nameof(IsProcessor));

                // The power information of the graphical object is refreshed only when the
                // enclosure has one.
                if (this.DefaultAssignedGraphicalObject != null)
                {
                    this.DefaultAssignedGraphicalObject.UpdateGraphicalPowerInformationInternal();
                }
            }
        }

        /// <summary>
        /// Pairs each cloned device with the source device that has the same ModelInfo and
        /// Position. Example: two identical devices at positions 1 and 2 pair by position. A cloned
        /// device with no match is skipped.
        /// </summary>
        private void AddMappingForClonedChilds(DomainObjectBase parent)
        {
            Enclosure clonedEnclosure = (Enclosure)parent;
            for (int childIndex = 0; childIndex < clonedEnclosure.ChildEnclosureDevices.Count; childIndex++)
            {
                EnclosureDevice copiedEnclosueDevice = clonedEnclosure.ChildEnclosureDevices[childIndex];
                EnclosureDevice sourceEnclosureDevice = ChildEnclosureDevices.FirstOrDefault(e => e.ModelInfo == copiedEnclosueDevice.ModelInfo
                                                                                               && e.Position == copiedEnclosueDevice.Position);

                if (sourceEnclosureDevice == null)
                {
                    continue;
                }

                // Optional sensor connection only scenario
                SensorConnection? optionalSensorConnection = sourceEnclosureDevice.ChildSensorConnections.FirstOrDefault(sc => sc.SensorConnectionDetailInfo.IsOptional);

                if (optionalSensorConnection != null)
                {
                    SensorConnection? copiedSensorConnection = copiedEnclosueDevice.ChildSensorConnections.FirstOrDefault(sc => sc.SensorConnectionDetailInfo.SensorTypes == optionalSensorConnection.SensorConnectionDetailInfo.SensorTypes);

                    if (copiedSensorConnection != null)
                    {
                        copiedSensorConnection.ChangeSensorConnectionDetailInfo(optionalSensorConnection.SensorConnectionDetailInfo);
                    }
                }

                // Sensor connections are paired by SensorConnectionNumber. Entries that already
                // exist are overwritten, so the latest clone wins. First() throws if the clone
                // lacks that number.
                for (int sensorConnIndex = 0; sensorConnIndex < sourceEnclosureDevice.ChildSensorConnections.Count; sensorConnIndex++)
                {
                    var sensorConn = copiedEnclosueDevice.ChildSensorConnections.First(sensorConn => sensorConn.SensorConnectionDetailInfo.SensorConnectionNumber == sourceEnclosureDevice.ChildSensorConnections[sensorConnIndex].SensorConnectionDetailInfo.SensorConnectionNumber);

                    if (ClipboardContext.Instance.Cache.ContainsKey(sourceEnclosureDevice.ChildSensorConnections[sensorConnIndex]))
                    {
                        ClipboardContext.Instance.Cache[sourceEnclosureDevice.ChildSensorConnections[sensorConnIndex]] = sensorConn;
                    }
                    else
                    {
                        ClipboardContext.Instance.Cache.Add(sourceEnclosureDevice.ChildSensorConnections[sensorConnIndex], sensorConn);
                    }
                }

                // Everything below runs only the first time a source device is mapped, which keeps
                // later passes from adding duplicate keys.
                if (!ClipboardContext.Instance.Cache.ContainsKey(sourceEnclosureDevice))
                {
                    ClipboardContext.Instance.Cache.Add(sourceEnclosureDevice, copiedEnclosueDevice);

                    // Zone control UIs are paired by index, so both lists must have the same
                    // length and order.
                    for (int zoneCtrlIndex = 0; zoneCtrlIndex < sourceEnclosureDevice.ChildZoneControlUIs.Count; zoneCtrlIndex++)
                    {
                        ClipboardContext.Instance.Cache.Add(sourceEnclosureDevice.ChildZoneControlUIs[zoneCtrlIndex], copiedEnclosueDevice.ChildZoneControlUIs[zoneCtrlIndex]);
                    }

                    // The counter indexes the clone's controllers apart from the source index,
                    // because some source controllers are skipped. Example: of three source
                    // controllers, the second belongs to another area, so the pairs are 0→0 and
                    // 2→1.
                    int slCtrlCounter = 0;
                    for (int slCtrlIndex = 0; slCtrlIndex < sourceEnclosureDevice.ChildSwitchLegControllers.Count; slCtrlIndex++)
                    {
                        bool isSlCtrlMappingRequired = true;
                        // The option counts as available only if the first switch-leg controller
                        // info allows a nonzero number of controllers; an empty list means false.
                        bool isEnclosureDetailOptionAvailable = ModelInfo.SwitchLegControllerInfoList.Count > 0 ? ModelInfo.SwitchLegControllerInfoList[0].NumberOfSwitchLegControllers != 0 : false;

                        // For thermostats and fake BACnet HVAC controllers without that option, a
                        // controller is re-created on the clone only when its switch leg lies in
                        // the same area as the device. The type, HVAC or plain, is kept.
                        if (ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.Thermostat ||
                            ModelInfo.IsFakeBacNetHvacController())
                        {
                            if (!isEnclosureDetailOptionAvailable)
                            {
                                isSlCtrlMappingRequired = IsEnclosureDeviceAndSwitchLegControllerParentAreaSame(sourceEnclosureDevice, sourceEnclosureDevice.ChildSwitchLegControllers[slCtrlIndex]);

                                if (isSlCtrlMappingRequired)
                                {
                                    if (sourceEnclosureDevice.ChildSwitchLegControllers[slCtrlIndex].ObjectType == ObjectType.HVACSwitchLegController)
                                    {
                                        copiedEnclosueDevice.AddNewHVACSwitchLegController();
                                    }
                                    else
                                    {
                                        copiedEnclosueDevice.AddNewSwitchLegController();
                                    }
                                }
                            }
                        }

                        if (isSlCtrlMappingRequired)
                        {
                            ClipboardContext.Instance.Cache.Add(sourceEnclosureDevice.ChildSwitchLegControllers[slCtrlIndex], copiedEnclosueDevice.ChildSwitchLegControllers[slCtrlCounter]);
                            slCtrlCounter++;
                        }
                    }

                    // stat scenarios - legacy stat only scenario & 4 row stat after default clone
                    if (ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.Thermostat && copiedEnclosueDevice.ChildSwitchLegControllers.Count == 0)
                    {
                        // The kind of controller added depends on the thermostat model and on the
                        // configured product type.
                        if (ModelInfo.IsPalladiomThermostat() && GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                        {
                            copiedEnclosueDevice.AddNewHVACSwitchLegController();
                        }
                        else
                        {
                            copiedEnclosueDevice.AddNewSwitchLegController();
                        }
                    }

                    // For a residential HVAC controller whose clone has no sensors, each source
                    // sensor gets a compatible sensor on the clone's connection of the same sensor
                    // types, and the pair is cached.
                    if (ModelInfo.IsResidentialHVACController() && copiedEnclosueDevice.ObservableSensors.Count == 0)
                    {
                        foreach (var sensor in sourceEnclosureDevice.ObservableSensors)
                        {
                            var newSensor = copiedEnclosueDevice.AddAndAssignCompatibleSensorToSensorConnection(copiedEnclosueDevice.ModelInfo, copiedEnclosueDevice.ChildSensorConnections.FirstOrDefault(sc => sc.SensorConnectionDetailInfo.SensorTypes == sensor.SensorTypes));
                            ClipboardContext.Instance.Cache.Add(sensor, newSensor);
                        }
                    }

                    // Both lists are sorted by LinkNodeInfo.Id, so that pairing by index matches
                    // link nodes with the same info.
                    List<LinkNode> sourceChildLinkNodes = sourceEnclosureDevice.ChildLinkNodes.OrderBy(ln => ln.LinkNodeInfo.Id).ToList();
                    List<LinkNode> copiedEnclosueDeviceChildLinkNodes = copiedEnclosueDevice.ChildLinkNodes.OrderBy(ln => ln.LinkNodeInfo.Id).ToList();
                    for (int childLinkNodeIndex = 0; childLinkNodeIndex < sourceChildLinkNodes.Count; childLinkNodeIndex++)
                    {
                        ClipboardContext.Instance.Cache.Add(sourceChildLinkNodes[childLinkNodeIndex], copiedEnclosueDeviceChildLinkNodes[childLinkNodeIndex]);

                        if (sourceEnclosureDevice.IsProcessor && sourceEnclosureDevice.ChildLinkNodes[childLinkNodeIndex].LinkType == LinkType.VingCardWiredLinkA && !(copiedEnclosueDevice as Processor).IsVingCardProgrammingSupported)
                        {
                            copiedEnclosueDevice.ChildLinkNodes[childLinkNodeIndex].LinkType = LinkType.VingCardWiredLinkA;
                        }
                    }

                    // Power supply outputs, button groups, buttons and LEDs below are paired by
                    // index, so the clone must have matching counts and order.
                    for(int powerSupplyOutputIndex = 0; powerSupplyOutputIndex < sourceEnclosureDevice.GetChildPowerSupplyOutput().Count; powerSupplyOutputIndex++)
                    {
                        ClipboardContext.Instance.Cache.Add(sourceEnclosureDevice.GetChildPowerSupplyOutput()[powerSupplyOutputIndex], copiedEnclosueDevice.GetChildPowerSupplyOutput()[powerSupplyOutputIndex]);
                    }

                    for (int buttonGroupIndex = 0; buttonGroupIndex < sourceEnclosureDevice.ChildButtonGroups.Count; buttonGroupIndex++)
                    {
                        ClipboardContext.Instance.Cache.Add(sourceEnclosureDevice.ChildButtonGroups[buttonGroupIndex], copiedEnclosueDevice.ChildButtonGroups[buttonGroupIndex]);
                    }

                    for (int buttonIndex = 0; buttonIndex < sourceEnclosureDevice.ChildButtons.Count; buttonIndex++)
                    {
                        ClipboardContext.Instance.Cache.Add(sourceEnclosureDevice.ChildButtons[buttonIndex], copiedEnclosueDevice.ChildButtons[buttonIndex]);
                    }

                    for (int ledIndex = 0; ledIndex < sourceEnclosureDevice.ChildLeds.Count; ledIndex++)
                    {
                        ClipboardContext.Instance.Cache.Add(sourceEnclosureDevice.ChildLeds[ledIndex], copiedEnclosueDevice.ChildLeds[ledIndex]);
                    }

                    for (int sensorAssociationIndex = 0; sensorAssociationIndex < sourceEnclosureDevice.GetDeviceSensorAssociations().Count; sensorAssociationIndex++)
                    {
                        // Sensor associations are paired by SensorAssociationNumber, and First()
                        // throws when the clone has no match.
                        var deviceSensorAss = copiedEnclosueDevice.GetDeviceSensorAssociations().First(deviceSensorAss => deviceSensorAss.DeviceSensorAssociationInfo.SensorAssociationNumber == sourceEnclosureDevice.GetDeviceSensorAssociations()[sensorAssociationIndex].DeviceSensorAssociationInfo.SensorAssociationNumber);
                        ClipboardContext.Instance.Cache.Add(sourceEnclosureDevice.GetDeviceSensorAssociations()[sensorAssociationIndex], deviceSensorAss);
                    }

                    // The device's single sensor is mapped only when the source has one.
                    if (sourceEnclosureDevice.Sensor != null)
                    {
                        ClipboardContext.Instance.Cache.Add(sourceEnclosureDevice.Sensor, copiedEnclosueDevice.Sensor);
                    }

                    if (sourceEnclosureDevice is ThirdPartyDevice tpDevice)
                    {
                        // Each assigned integration command argument is pasted again into its own
                        // parent.
                        foreach (var intCmdArg in tpDevice.GetAssignedIntegrationCommandArguments())
                        {
                            intCmdArg.PasteIn(intCmdArg.BelridorParent);
                        }
                    }

                    // This must come after the link-node mapping above, because the clone's link
                    // is read from the cached node pair. Only owner nodes of ballast or
                    // canvas-capable link types map their links.
                    foreach (var sourceChildLinkNode in sourceEnclosureDevice.ChildLinkNodes)
                    {
                        if(sourceChildLinkNode.LinkNodeInfo.IsLinkOwner)
                        {
                            if (sourceChildLinkNode.LinkType.IsLinkTypeBallast() || sourceChildLinkNode.LinkType.IsCanvasConnectionSupported())
                            {
                                ClipboardContext.Instance.Cache.Add(sourceChildLinkNode.LinkAssignedTo, ((LinkNode)ClipboardContext.Instance.Cache[sourceChildLinkNode]).LinkAssignedTo);
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Clones associations of the object.
        /// </summary>
        internal override void CloneAssociations()
        {
            // Acts only on enclosures that were cloned, which means they are cached, and hands the
            // work to the device and switch lists.
            if (ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                ChildEnclosureDevices.CloneAssociations();
                ChildPoESwitches.CloneAssociations();
            }
        }

        /// <summary>
        /// Determines whether this object is a clone of the specified object.
        /// </summary>
        /// <param name="cloneDomainObject">The clone domain object.</param>
        /// <returns>
        /// 	<c>true</c> if this object is a clone of the specified object; otherwise, <c>false</c>.
        /// </returns>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // The check compares the color and the first device only, so both enclosures must have
            // at least one device.
            Enclosure enclClone = (Enclosure)cloneDomainObject;

            if (this.ColorInfo != enclClone.ColorInfo
                || !this.GetEnclosureDevices()[0].IsCloneOf(enclClone.GetEnclosureDevices()[0]))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the name of the next available in list.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="baseName">The base name.</param>
        /// <returns>The next available name.</returns>
        public string GetNextAvailableNameInList(ObjectType objectType, string baseName)
        {
            // A new name is generated only for enclosure devices; for any other type, baseName is
            // returned unchanged.
            string availableName = baseName;

            if (objectType == ObjectType.EnclosureDevice)
            {
                availableName = ChildEnclosureDevices.GenerateNextObjectNameInList(baseName);
            }

            return availableName;
        }

        /// <summary>
        /// Gets a value indicating whether this enclosure contains a
        /// QS interface for legacy panels.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this enclosure contains a QS interface for legacy panels; otherwise, <c>false</c>.
        /// </value>
        public bool ContainsQSInterfaceForLegacyPanel
        {
            get { return ChildEnclosureDevices.Any(device => device.EnclosureDeviceType == EnclosureDeviceType.QSInterfaceForLegacyPanels); }
        }

        /// <summary>
        /// Returns the base name from the modelInfo.
        /// </summary>
        public string GetBaseName()
        {
            // ParentList must be an EnclosureList, or the cast throws. The name comes from this
            // enclosure's model info.
            EnclosureList parentEnclosures = ((EnclosureList)ParentList);
            return parentEnclosures.GetBaseName(ModelInfo);
        }

        public string GetPowerPanelDescription(EnclosureType enclosureType, CultureInfo cultureInfo)
        {
            // PowerPanelModelSolution must be set; the description combines it with the circuit
            // selector count, the switch-leg text, the interfaces used and the legacy-interface
            // flag.
            return this.PowerPanelModelSolution.GetDescription(enclosureType, this.NumberOfCircuitSelectors, this.GetSwitchLegDescriptionString(), this.UsedInterfacesOnPanel, cultureInfo, this.ContainsQSInterfaceForLegacyPanel);
        }

        #endregion Methods           
    }
}
