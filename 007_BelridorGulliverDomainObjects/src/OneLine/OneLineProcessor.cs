/*
 * Turns one enclosure and one of its processors into the processor entry of the one-line diagram.
 * The constructor first takes model number, description and name from the enclosure model. It then
 * adjusts them for power-supply-only, POEI4100D and DIN rail enclosure types, and counts the
 * load-wire slots taken by contact closure interfaces. That running slot counter goes to
 * AddEmergencyLightingInterfaceSensor, so emergency lighting interfaces land after the contact
 * closures. The private Add methods then fill links, emergency lighting interfaces, ecosystem
 * loops with their sensors, and CCX connectables, each writing its own collection property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.OneLine;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// Processor entry of the one-line diagram. Every property is set once in the constructor,
    /// except AssociatedNetwork and ProcessorCount, which also have public setters.
    /// </summary>
    public class OneLineProcessor : OneLineDevice, IOneLineProcessor
    {
        /// <summary>
        /// Uses the last entry of the enclosure's ObservableProcessors as the processor. Last()
        /// throws if the enclosure has no processors.
        /// </summary>
        public OneLineProcessor(Enclosure enclosure, OneLineRootAreaParent processorSystem) : this(enclosure, processorSystem, enclosure.ObservableProcessors.Last())
        {
        }

        /// <summary>
        /// The base call passes position 0, OnlyDeviceOnLink and no link, so the processor entry
        /// itself is never placed along a link.
        /// </summary>
        public OneLineProcessor(Enclosure enclosure, OneLineRootAreaParent processorSystem, DomainDeviceBase processor) : base(OneLineItemType.Processor, 0, DevicePositionOnLink.OnlyDeviceOnLink, processor, null)
        {
            // Collects the devices whose link nodes AddLinksForProcessor turns into Links.
            var enclosureDeviceList = new List<EnclosureDevice>();
            this.ProcessorSystem = processorSystem;
            this.Links = new List<IOneLineLink>();

            // IsPartOfContainer reads container data left by the base constructor. Inside a
            // container, only the given processor supplies links and the enclosure-level model
            // fields are not copied. Otherwise every one-line processor device of the enclosure
            // supplies links, ordered by Position.
            if (IsPartOfContainer)
            {
                enclosureDeviceList.Add(processor as EnclosureDevice);
            }
            else
            {
                this.ModelNumber = enclosure.ModelInfo.GetFullBelridorModelNumber(enclosure.ColorInfo);
                this.Description = enclosure.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);
                this.ModelAppearanceValue = enclosure.ModelInfo.ModelAppearanceEnumerationValue;
                this.DisplayName = enclosure.Name;
                enclosureDeviceList = enclosure.GetEnclosureDevices().Where(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsOneLineProcessorDevice()).OrderBy(device => device.Position).ToList();
            }

            // For power-supply-only processors or HCMX enclosures, the associated line items are
            // scanned. Each DIN rail power supply found overwrites the previous one, so the last
            // match in AssociatedLineItems wins. If none matches, AssociatedPowerSupply stays
            // null.
            if (enclosure.ModelInfo.IsProcessorExistsWithPowerSupplyOnly() || (enclosure.ModelInfo.EnclosureInfo != null && enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.HCMX))
            {
                // Find the model of the associated power supply
                foreach (var lineId in enclosure.ModelInfo.AssociatedLineItems)
                {
                    //Find Oblania HCM Association with Oblania Power supply
                    var model = ModelInfo.Fetch(lineId);

                    if (model.EnclosureDeviceInfo != null && model.EnclosureDeviceInfo.EnclosureDeviceType.IsDinRailPowerSupply())
                    {
                        this.AssociatedPowerSupply = model;
                    }
                }
            }

            // POEI4100D enclosures take the enclosure's own model number and get a second
            // description line built from localized strings.
            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.POEI4100D)
            {
                ModelNumber = enclosure.BelridorModelNumber;
                string resiPanelString = string.Empty;
                string lineRatingWithAlternateSuffix = string.Empty;

                // Only the first family category decides the wording: QSPanel selects one pair of
                // keys, anything else selects the LCE pair. An empty FamilyCategoryInfoList throws
                // here.
                if (enclosure.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.QSPanel)
                {
                    resiPanelString = VisualIdManager.GetManager().GetString(I18NStringKey.UGLIHardwareAthena, ReportUtilities.ReportCultureInfo);
                    // This lookup is given the base model number as its argument rather than the
                    // report culture.
                    lineRatingWithAlternateSuffix = VisualIdManager.GetManager().GetString(I18NStringKey.UGLINetworkLineVoltageSuffixMyRoomAthena, enclosure.ModelInfo.BelridorModelNumberBase);
                }
                else
                {
                    resiPanelString = VisualIdManager.GetManager().GetString(I18NStringKey.UGLIHardwareAthenaLCE, ReportUtilities.ReportCultureInfo);
                    lineRatingWithAlternateSuffix = VisualIdManager.GetManager().GetString(I18NStringKey.UGLINetworkLineVoltageSuffixPOEInjectorAthenaLCE, enclosure.ModelInfo.BelridorModelNumberBase);
                }
                
                // Appends after whatever description is already set, separated by
                // Environment.NewLine.
                Description += Environment.NewLine + VisualIdManager.GetManager().GetString(I18NStringKey.UGLIPOEInejectorDescription, resiPanelString, lineRatingWithAlternateSuffix);
            }

            // Next free load-wire slot, starting at 1. It advances only for contact closure
            // interfaces of DIN rail panels. For any other enclosure it stays 1 when handed to
            // AddEmergencyLightingInterfaceSensor.
            var requiredProcessorSlotRequired = 1;
            // DIN rail panels overwrite the model number and description set above with the
            // enclosure's own values.
            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsDinRailPanel())
            {
                this.ModelNumber = enclosure.BelridorModelNumber;
                this.Description = enclosure.Description;

                if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ResiPanels)
                {
                    // ResiPanels size their panel from the resi panel solution. Other DIN rail
                    // panels have a size only when they are 120V QS panels; otherwise the size is
                    // None.
                    this.PanelSize = OneLineUtils.CalculatePowerPanelSizeForResiPanel(enclosure.ResiPanelSolution);
                }
                else
                {
                    this.PanelSize = enclosure.Is120VQSDinRailPanel ? enclosure.QSPanelSolution.PanelSize : PowerPanelSize.None;
                }
                
                this.PanelType = PanelType.DinRailPanel;
                this.ContainsDMX = enclosure.ObservableEnclosureDevices.Any(device => device.EnclosureDeviceType == EnclosureDeviceType.HybridESN);
                // A QS network interface counts only on 120V QS DIN rail panels.
                this.ContainsQSNetworkInterface = enclosure.Is120VQSDinRailPanel && enclosure.ObservablePanelComponents.Any(components => components.ComponentModelInfo.IsQSNetworkInterface());
                var contactClosures = new List<OneLineContactClosureInterface>();
                foreach (var item in enclosure.ObservableEnclosureDevices)
                {
                    if (item.EnclosureDeviceType == EnclosureDeviceType.ContactClosureInterface)
                    {
                        // Each contact closure interface is built with the current slot value as
                        // its starting slot.
                        var device = new OneLineContactClosureInterface(item, 0, DevicePositionOnLink.InMiddleOnLink, null, requiredProcessorSlotRequired);
                        // Advances the counter by the load wire of the last sensor in the
                        // interface's last sensor group. Example: the first interface starts at 1
                        // and its last sensor is on wire 2, so the counter becomes 3; the next
                        // interface starts at 3. An interface with no sensor groups adds 0. Last()
                        // throws if that last group is empty.
                        requiredProcessorSlotRequired += device.Sensors.Count > 0 ? device.Sensors.LastOrDefault().Last().ConnectedToLoadWire : 0;
                        contactClosures.Add(device);
                    }
                }

                // Outside DIN rail panels, DigitialIODevices is never assigned and stays null.
                this.DigitialIODevices = new ReadOnlyCollection<OneLineContactClosureInterface>(contactClosures);
                foreach (var item in enclosure.ObservableEnclosureDevices.Where(device => device.IsESNModuleOfDinRailPanel))
                {
                    // SwitchLegsCount starts at 0 and sums the assigned switch legs of every ESN
                    // module of the panel.
                    this.SwitchLegsCount += item.GetAssignedSwitchLegs().Count;
                }
            }

            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.POEI4100D)
            {
                // POEI4100D counts the processor devices in the enclosure; every other type counts
                // as one processor.
                ProcessorCount = enclosure.GetEnclosureDevices().Count(ed => ed.IsProcessor);
            }
            else
            {
                ProcessorCount = 1;
            }

            var types = new List<LinkType>();
            // MyRoom processors report only the MyRoomNetwork link type. Every other enclosure
            // gathers LinkInfo from the link nodes that each of its processors owns.
            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor())
            {
                types.Add(LinkType.MyRoomNetwork);
                this.LinkTypes = new ReadOnlyCollection<LinkType>(types);
            }
            else
            {
                var myList = new List<LinkInfo>();
                foreach (var processing in enclosure.ObservableProcessors)
                {
                    foreach (var link in processing.ObservableLinkNodes.Where(item => item.LinkNodeInfo.IsLinkOwner).ToList())
                    {
                        myList.AddRange(link.LinkNodeInfo.LinkInfoList);
                    }
                }

                // Distinct runs after projecting to LinkType, so each link type appears once in
                // the list.
                this.LinkTypes = new ReadOnlyCollection<LinkType>(myList.Select(info => info.LinkType).Distinct().ToList());
            }

            this.IsPowerRequired = enclosure.IsPowerRequired;
            this.IsRefereneceTextRequired = enclosure.IsRefereneceTextRequired;
            this.DeviceClassType = processor.DeviceClassType;
            // The POE injector model comes from the enclosure's first processor, not from the
            // processor passed in.
            this.POEInjectorModelNumber = OneLineUtils.GetProcessorPOEInjectorModel(enclosure.ObservableProcessors.FirstOrDefault());
            // AddEmergencyLightingInterfaceSensor must run after the contact closure loop above,
            // because it needs the final slot count. Links are appended to the list created at the
            // start of the constructor.
            AddLinksForProcessor(enclosureDeviceList);
            AddEmergencyLightingInterfaceSensor(enclosure, requiredProcessorSlotRequired);
            AddEcosystemLoops(enclosure);
            this.AddCCXConnectables(enclosure);
        }

        #region Interaction methods

        /// <summary>
        /// Adds emergency lighting interface sensor, for Hybrid esn and athena panels or processing device
        /// </summary>
        /// <param name="enclosure">Enclosure object</param>
        /// <param name="sensorLoadWire">Sensor load wire position</param>
        private void AddEmergencyLightingInterfaceSensor(Enclosure enclosure, int sensorLoadWire)
        {
            // Gathers sensors associated with every enclosure device, not only processors, and
            // keeps the emergency lighting interface ones. The list is replaced on each call and
            // is empty when none are found.
            this.EmergencyLightingInterfaceSensors = new List<IOneLineEmergencyLightingInterface>();

            var sensors = enclosure.ObservableEnclosureDevices.SelectMany(processor => OneLineSensorHelper.GetSensorsFromDeviceSensorAssociation(processor)).Where(sensor => sensor.SensorTypes == SensorTypes.EmergencyLightingInterface);
            foreach (var sensor in sensors)
            {
                // Every interface with a nonzero load wire is moved, together with its reference
                // item, onto the slot after the contact closures. Interfaces on wire 0 keep 0.
                IOneLineEmergencyLightingInterface emergencyLightingInterface = OneLineEmergencyLightingInterface.GetEmergencyLightingInterface(sensor, this);

                // EL interface load wire position should be same for all processors
                if (emergencyLightingInterface.ConnectedToLoadWire != 0)
                {
                    emergencyLightingInterface.ConnectedToLoadWire = sensorLoadWire;
                    emergencyLightingInterface.ToReferenceItem.ConnectedToLoadWire = sensorLoadWire;
                }

                this.EmergencyLightingInterfaceSensors.Add(emergencyLightingInterface);

                // For enclosure types that assign the interface to the whole unit, only the first
                // interface is added.
                if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.ShouldTelneriaEliAssignToWholeUnit())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Adds Ecosystem loops and dali ballast sensors for Hybrid ESN
        /// </summary>
        /// <param name="enclosure"> enclosure object</param>
        private void AddEcosystemLoops(Enclosure enclosure)
        {
            // Builds one DBILoop and one sensor list for every HybridESN module, in the same
            // order. Index i of BallastZoneSensors therefore belongs to index i of EcosystemLoops.
            var loops = new List<IOneLineLoop>();
            var loadResetZoneSensors = new List<List<List<IOneLineSensor>>>();

            foreach (var module in enclosure.GetEnclosureDevices().Where(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HybridESNModule).ToList())
            {
                var zones = new List<IOneLineZone>();
                var sensors = module.GetSensorsOnAssignedDevice();
                // The loop is created before its zones so that each zone can be given it as
                // parent. Its Zones are set again once the list is filled.
                IOneLineLoop eccosystemLoop = new OneLineLoop(zones.AsReadOnly(), OneLineItemType.DBILoop, module.Id, this);
                foreach (LinkNode linkNode in module.ObservableLinkNodes)
                {
                    // Checks the module's first link node for a link on every iteration. If the
                    // first node has no link, the module gets a loop with no zones. Only nodes
                    // that own their link and have one assigned contribute.
                    if (module.ObservableLinkNodes[0].LinkAssignedTo != null && linkNode.LinkAssignedTo != null && linkNode.LinkNodeInfo.IsLinkOwner)
                    {
                        // Loads with the link cable detached are gathered into one extra zone.
                        // Each assigned zone of the link that still has other loads on that link
                        // then becomes its own zone. A null zone is skipped.
                        var ecoLoadsWithLinkCableDetached = OneLineUtils.GetEcoLoadsWithELCD(linkNode);
                        if (ecoLoadsWithLinkCableDetached.Any())
                        {
                            var oneLineZone = OneLineZoneBase.CreateOneLineZone(ecoLoadsWithLinkCableDetached, linkNode.LinkAssignedTo, this, eccosystemLoop);

                            if (oneLineZone != null)
                            {
                                zones.Add(oneLineZone);
                            }
                        }

                        foreach (var zone in linkNode.LinkAssignedTo.GetAssignedZones().Where(zone => OneLineUtils.GetNonEcoOrNonELCDLoadsAssignedOnLink(zone, linkNode.LinkAssignedTo).Any()))
                        {
                            var oneLineZone = OneLineZoneBase.CreateOneLineZone(zone, linkNode.LinkAssignedTo, eccosystemLoop);

                            if (oneLineZone != null)
                            {
                                zones.Add(oneLineZone);
                            }
                        }
                    }
                }

                eccosystemLoop.Zones = zones.AsReadOnly();
                loops.Add(eccosystemLoop);

                // Sensors on the module's assigned devices are reduced to a distinct grouped list
                // and then filtered to those assigned to this module.
                var sensorsList = OneLineSensorHelper.GetDistinctSensorList(sensors.ToList(), this, -1, false, true);
                var distinctSensorListAvailable = OneLineSensorHelper.GetOnlyAssignedSensors(sensorsList.ToList(), module);
                loadResetZoneSensors.Add(distinctSensorListAvailable);
            }

            this.BallastZoneSensors = loadResetZoneSensors.AsReadOnly();
            this.EcosystemLoops = loops.AsReadOnly();
        }

        /// <summary>
        /// Add CCX Connectables
        /// </summary>
        /// <param name="enclosure">lane object</param>
        private void AddCCXConnectables(Enclosure enclosure)
        {
            // Without a PegasusLink the collection is empty, never null.
            var oneLineCCXConnectables = new List<OneLineCCXConnectable>();
            if (enclosure.PegasusLink != null)
            {
                // Every node on the link that does not own it and whose parent is not a hub group
                // contributes its parent object.
                foreach (var domainObject in enclosure.PegasusLink.GetAssignedLinkNodes().Where(ln => !ln.LinkNodeInfo.IsLinkOwner && ln.BelridorParent.ObjectType != ObjectType.HubGroup)
                    .Select(ln => ln.BelridorParent))
                {
                    oneLineCCXConnectables.Add(new OneLineCCXConnectable(domainObject));
                }
            }
            this.CCXConnectables = oneLineCCXConnectables.AsReadOnly();
        }

        /// <summary>
        /// Adds Links for Processor
        /// </summary>
        /// <param name="processors"></param>
        private void AddLinksForProcessor(List<EnclosureDevice> processors)
        {
            // foreach casts each element to Processor, so every device in the list must be one.
            foreach (Processor processor in processors)
            {
                var linkList = processor.ObservableLinkNodes.ToList();
                // The check reads the processor's own parent enclosure, which must be an
                // Enclosure.
                if ((processor.BelridorParent as Enclosure).ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.Athena)
                {
                    // Athena link nodes are reverse order, hence using reverse
                    linkList.Reverse();
                }

                foreach (var item in linkList)
                {
                    // One link is added for every link node, in node order. With several
                    // processors, their links follow one another in list order.
                    IOneLineLink link = OneLineLink.CreateOneLineLink(item.LinkAssignedTo, this);
                    Links.Add(link);
                }

                // Once any processor has BACnet enabled the flag stays true; later processors
                // cannot clear it.
                if (!this.IsBacNetEnabled)
                {
                    this.IsBacNetEnabled = processor.IsBACnetEnabled;
                }
            }
        }

        #endregion Interaction methods

        #region Properties

        /// <summary>
        /// Gets the links.
        /// </summary>
        /// <value>
        /// The links.
        /// </value>
        public IList<IOneLineLink> Links { get; private set; }

        /// <summary>
        /// Gets the processor system.
        /// </summary>
        /// <value>
        /// The processor system.
        /// </value>
        public OneLineRootAreaParent ProcessorSystem { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is bac net enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is bac net enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsBacNetEnabled { get; private set; }

        /// <summary>
        /// Gets the ecosystem loop.
        /// </summary>
        /// <value>
        /// The ecosystem loop.
        /// </value>
        public ReadOnlyCollection<IOneLineLoop> EcosystemLoops { get; private set; }

        /// <summary>
        /// Gets the eco load reset zone sensors
        /// </summary>
        /// <value>
        /// The eco dali ballast zone sensor.
        /// </value>
        public ReadOnlyCollection<List<List<IOneLineSensor>>> BallastZoneSensors { get; private set; }

        /// <summary>
        /// Gets Emergency Lighting Interface Sensors
        /// </summary>
        public IList<IOneLineEmergencyLightingInterface> EmergencyLightingInterfaceSensors { get; private set; }

        /// <summary>
        /// Gets or sets associated network
        /// </summary>
        public IOneLineGulliverNetwork AssociatedNetwork { get; set; }

        /// <summary>
        /// Processor count
        /// </summary>
        public int ProcessorCount { get; set; }

        /// <summary>
        /// Gets Digital Io Devices
        /// </summary>
        public ReadOnlyCollection<OneLineContactClosureInterface> DigitialIODevices { get; private set; }

        /// <summary>
        /// Gets CCX Connectable
        /// </summary>
        public ReadOnlyCollection<OneLineCCXConnectable> CCXConnectables { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance contains a DMX device.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance contains a DMX device; otherwise, <c>false</c>.
        /// </value>
        public bool ContainsDMX { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance contains QS Network Interface.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance contains QS Network Interface device; otherwise, <c>false</c>.
        /// </value>
        public bool ContainsQSNetworkInterface { get; private set; }

        /// <summary>
        /// Gets the switch legs count.
        /// </summary>
        /// <value>
        /// The switch legs count.
        /// </value>
        public int SwitchLegsCount { get; private set; }

        /// <summary>
        /// Gets value to specify Power Panel Size
        /// </summary>
        public PowerPanelSize PanelSize { get; private set; }

        /// <summary>
        /// Indicates the panel type for Athena Din Panel
        /// </summary>
        public PanelType PanelType { get; private set; }

        /// <summary>
        /// Gets or sets associated OneLine Load category Type for Athena Din Panel
        /// </summary>
        public OneLineLoadCategoryType OneLineLoadCategoryType { get; private set; }

        /// <summary>
        /// Get the conatiner section number details
        /// </summary>
        public bool IsPartOfContainer
        {
            get
            {
                // False when no container data is present.
                return OneLineItemContainerData != null && OneLineItemContainerData.IsPartOfContainer;
            }
        }

        /// <summary>
        /// Get or sets the Associated power supply for HCME module
        /// </summary>
        public ModelInfo AssociatedPowerSupply { get; private set; }

        /// <summary>
        /// Get or sets a value determine whether processors power cable is required
        /// </summary>
        public bool IsPowerRequired { get; private set; }

        /// <summary>
        /// Get or sets a value determine whether processors reference Text is required
        /// </summary>
        public bool IsRefereneceTextRequired { get; private set; }

        /// <summary>
        /// Gets or sets poe injector model
        /// </summary>
        public string POEInjectorModelNumber { get; private set; }

        /// <summary>
        /// Gets device class type.
        /// </summary>
        public DeviceClass DeviceClassType { get; private set; }

        #endregion Properties
    }
}
