/*
 * Holds the devices of an equipment enclosure and keeps them consistent with processor systems,
 * communication links, PoE switch ports and panel rules. Devices enter through the public AddNew
 * methods, which run commands that end in AddNewChildInternal, or through MoveChildInternal. Both
 * paths put the device in ChildEnclosureDevices, copy the enclosure's emergency status onto it and
 * then try to place a processor in a processor system. The link helpers detach panel devices and
 * place them again on the first link of the panel's processor, switching the TLink assignment type
 * to manual for the duration of each placement. The processor and panel-component collections are
 * rebuilt from the child lists on every read, so they are snapshots and do not stay in step with
 * later changes.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Enclosure : ProjectDomainObjectBase, IFinishedGood
    {
        /// <summary>
        /// Determines if one of the link assigned to this LV (Dim types) enclosure has cross links
        /// </summary>
        /// <returns>True if it has cross links, otherwise false</returns>
        public bool DoesLVPanelHasCrossLinkConnections()
        {
            // GetLinksAssignedTo is evaluated twice. The result is true only for an LV DIN-rail
            // panel with at least two links where at least one link's owner link node is not, two
            // parents up, this enclosure. Example: two links, one owned from another enclosure,
            // gives true.
            return IsLVDinRailPanel && GetLinksAssignedTo().Count() > 1 &&
                GetLinksAssignedTo().Any(l => l.GetOwnerLinkNode().BelridorParent.BelridorParent != this);
        }

        /// <summary>
        /// Determines whether the load should have same emergency status for this Enclosure 
        /// </summary>
        /// <returns> Returns true if Enclosure is LPDimmingPanel or a GP Panel or a Q-PCUB or a WLB Panel
        /// or XP Panel with QDC2 power panel (QDC2 type of power panel have 2 feeds in events of NEC) </returns>
        public bool ShouldAllLoadsHaveSameEmergencyStatus()
        {
            // && binds tighter than ||, so the emergency-main-feed check applies only to the XP
            // panel case. LP dimming, GP and 120V QS DIN-rail panels return true regardless of
            // feed.
            return IsLPDimmingPanel || IsGPPanel || Is120VQSDinRailPanel 
                || IsXPPanel && PowerPanelModelSolution.PowerPanelFeed == PowerPanelFeed.EmergencyMainFeed;
        }

        public bool IsCompatibleWithModelInfo(ModelInfo modelInfo)
        {
            // Returns false when this enclosure has no EnclosureInfo. Otherwise it is true if any
            // device position lists the given model, compared with the ModelInfos collection's
            // Contains.
            return ModelInfo.EnclosureInfo != null && ModelInfo.EnclosureInfo.EnclosureDevicePositionInfos.Any(positionInfo => positionInfo.ModelInfos.Contains(modelInfo));
        }

        private bool CanDeleteDinRailPowerSupply()
        {
            // Deletion is allowed only while DIN-rail power supplies outnumber the processors and
            // PoE switches among the panel components, so one supply per such component remains
            // afterwards. Example: 2 supplies with 2 processors gives false, and 3 supplies gives
            // true.
            return ObservableEnclosureDevices.Count(ed => ed.EnclosureDeviceType.IsDinRailPowerSupply()) >
                ObservablePanelComponents.Count(component => component.ComponentModelInfo.IsProcessorOrPoESwitch());
        }

        private bool CanDeleteWireLandingBoard()
        {
                // Only WLB panels are restricted, so every other enclosure falls through to true.
                if (QSPanelSolution != null && 
                    QSPanelSolution.PanelType == AthenaDinPanelType.Control)
                    {
                        int noOfWLBsInSoln = ObservableEnclosureDevices.Count(ed => ed.ModelInfo.IsWireLandingBoard());

                        // Blocks deletion when this is the last board, or when the boards do not
                        // outnumber the links assigned to this enclosure's processors. Example: 3
                        // boards with 3 links gives false, and 4 boards gives true.
                        if (noOfWLBsInSoln <= 1 ||
                        noOfWLBsInSoln <= ObservableProcessors.SelectMany(proc => proc.GetLinksAssignedTo()).Count())
                        {
                            return false;
                        }
                    }
                return true;
        }

        private void AssignPoEPortToProcessors()
        {
            // Nothing happens unless at least one switch type can own a connection. Ports are then
            // taken from all switches, in switch order.
            if (ObservablePoESwitches.Any())
            {
                if (ObservablePoESwitches.Any(poeSwitch => poeSwitch.SwitchType.CanBeConnectionOwner()))
                {
                    // The query is deferred and runs again in every iteration, so each processor
                    // sees the assignments made for the processors before it.
                    var availablePoEPorts = ObservablePoESwitches.SelectMany(poESwitch => poESwitch.GetPoEPorts());
                    foreach (Processor processor in ObservableProcessors)
                    {
                        PoEPort availablePort = availablePoEPorts.FirstOrDefault(port => port.AssignedPoEPortConnectable == null);
                        if (availablePort != null)
                        {
                            availablePort.AssignPoEPortConnectable(processor);
                        }
                        else
                        {
                            // Thrown when processors outnumber free ports. Processors handled
                            // before the throw keep their ports.
                            throw new BelridorException("No PoEPorts available for assignment");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Non-processors are ignored. The target system is the one holding another processor of
        /// this enclosure, or else the domain's first processor system.
        /// </summary>
        private void AssignProcessor(EnclosureDevice enclosureDevice)
        {
            // You can auto assign afterwards
            if (enclosureDevice is Processor)
            {
                Processor addedProcessor = enclosureDevice as Processor;
                var processorSystems = Domain.GetChildProcessorSystems();

                Processor firstAssignedProcessor = ObservableProcessors.FirstOrDefault(p => p != addedProcessor);
                // The product type decides the default. A Connect project overrides it when the
                // domain has exactly one processor system and the new processor has an Athena
                // enclosure type, or when this enclosure already has another processor.
                bool canAssignProcessor = TorlanorConfiguration.Instance.ProductType.CanAutoAssignProcessor();
                //Bug 295757 : Assignment for athena processor which is added in connect project
                if (TorlanorConfiguration.Instance.ProductType == ProductType.Connect)
                {
                    if (processorSystems.Count == 1 &&
                        addedProcessor.EnclosureType.IsAthenaProcessor())
                    {
                        canAssignProcessor = true;
                    }
                    // To check the athena processor added in ra3 runs athena compatability
                    else if (firstAssignedProcessor != null)
                    {
                        canAssignProcessor = true;

                    }
                }

                if (canAssignProcessor)
                {
                    ProcessorSystem processorSystem = firstAssignedProcessor != null ? firstAssignedProcessor.ProcessorSystemAssignedTo : processorSystems[0];
                    // Assigns only if the system exists, has fewer processors than its maximum and
                    // does not already hold this processor. Example: a maximum of 5 with 5
                    // assigned leaves the processor unassigned.
                    if (processorSystem != null && processorSystem.ObservableAssignedProcessors.Count() < processorSystem.MaximumProcessorsAllowed &&
                        (addedProcessor.ProcessorSystemAssignedTo != processorSystem))
                    {
                        // The address is taken before AssignProcessor, while the processor is not
                        // yet counted in the system.
                        addedProcessor.AddressOfProcessorInSystemOneBased =
                        processorSystem.GetNextAvailableProcessorNumberInSystem();

                        processorSystem.AssignProcessor(addedProcessor);

                    }
                }
            }
        }

        public DeviceTemplateReadOnly GetAssociatedTemplate()
        {
            return this.AssociatedTemplate;
        }

        internal void UpdateQSPanelSolution()
        {
            // Recomputed only for QS DIN-rail panels, and skipped while SuppressEvent is set.
            if (ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel()
                && !SuppressEvent)
            {
                QSPanelSolution = Singleton<QSPanelSolutionCalculator>.Instance.GetQSPanelSolutionForEnclosure(this);
            }
        }
        internal int GetPowerPanelInfoID()
        {
            // 0 is returned when the enclosure is neither a power panel, a PCXP_24RK nor a QS
            // DIN-rail panel.
            int panelInfoID = 0;
            // Power panels and PCXP_24RK take the id from the power panel solution. QS DIN-rail
            // panels take it from the QS panel solution.
            if (ModelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel() ||
                ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.PCXP_24RK)
            {
                panelInfoID = PowerPanelModelSolution.PowerPanelInfoId;
            }
            else if (ModelInfo.EnclosureInfo != null && ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel()) 
            {
                panelInfoID = QSPanelSolution.QSPanelInfoId;
            }
            return panelInfoID;
        }

        internal int GetDesktopServerInfoId()
        {
            // Only desktop, PoE switch and contact closure controller enclosures carry a hardware
            // solution id. All others give 0.
            int desktopServerInfoId = 0;
            if (ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.Desktop ||
                ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.PoESwitch ||
                    ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ContactClosureController)
            {
                desktopServerInfoId = HardwareModelSolution.DesktopServerInfoId;
            }

            return desktopServerInfoId;
        }

        private void UnAssignDeviceFromLink(EnclosureDevice device)
        {
            // Only the first link-capable connectable and its first connected peer are
            // disconnected. Disconnect is called on the peer, with the device's connectable as its
            // argument.
            if (device.GetLinksAssignedTo().Any())
            {
                IConnectable connectable =
                    device.GetConnectables().First(conn => conn.ConnectionTypes.Any(connType => connType is LinkConnection));
                connectable.ConnectedTo().First().Disconnect(connectable);
            }
        }

        private void AssignDeviceToFirstLinkOfPanelProcessor(EnclosureDevice device)
        {
            // inside the panel enclosure
            if (IsQSDinRailPanel)
            {
                // The device goes on the TLink of the first link node of the first processor.
                // First throws if the panel has no processor or that processor has no link nodes.
                AssignDeviceOfPanelOnLink(device, ObservableProcessors.First().GetLinkNodes().First().LinkAssignedTo.TLink, false);
            }
            else if (IsProcessor && !device.ModelInfo.IsPowerSupplyOrWireLandingBoard() &&
                device.EnclosureDeviceType != EnclosureDeviceType.PoESwitch)
            {
                //device is being added other than the processor and wire landing board than assign device to first assigned link node
                ObservableProcessors.First().GetLinkNodes().Select(ln => ln.LinkAssignedTo).
                    FirstOrDefault(link => link.LinkInfo.LinkType.IsQSLinkType() &&
                        device.LinkNodeToCommunicationsMasterDevice.IsCompatibleWithLinkType(link.LinkInfo.LinkType))?.AssignLinkNodeAndReArrange(device.LinkNodeToCommunicationsMasterDevice);
            }
        }

        internal void AssignDeviceOfPanelOnLink(EnclosureDevice device, TLink targetTLink, bool needToAssignPowerSupply)
        {
            // The Link is found as an ancestor of the target TLink, and all placement work is on
            // that link.
            Link link = targetTLink.GetAncestorObject((Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType)ObjectType.Link) as Link;
            if (!device.IncompatibleLinkTypeForDevice(link.LinkInfo.LinkType))
            {
                // The assignment type is switched to device-level manual while the device is
                // placed, and it is restored after the reorder.
                LinkAssignmentType originalLinkAssignmentType = TLink.LinkAssignmentType;
                TLink.LinkAssignmentType = LinkAssignmentType.DeviceLevelManualAssignment;

                // Defaults to position 1 when the device has no link node and no power supply is
                // to be assigned. In that case nothing is added to the link, and only the reorder
                // below can apply.
                int lastDeviceSortorder = 1;
                if (device.LinkNodeToCommunicationsMasterDevice != null)
                {
                    TLinkNode lastDeviceOnLinkOfPanel = targetTLink.ObservableChildTLinkNodes.LastOrDefault(
                        tLN => tLN.IsDinRailTlinkNode && tLN.GetAssociatedDevice() != null && tLN.GetAssociatedDevice().BelridorParent == device.BelridorParent);
                    // The device goes right after the last DIN-rail node from the same enclosure.
                    // Example: the last such node at SortOrder 3 gives 4.
                    lastDeviceSortorder = lastDeviceOnLinkOfPanel != null ? lastDeviceOnLinkOfPanel.SortOrder + 1 : 1;

                    link.AssignLinkNode(device.LinkNodeToCommunicationsMasterDevice);
                }
                else
                {
                    // if power supply/WLB is present inside enclosure first_link should assign it
                    if (needToAssignPowerSupply)
                    {
                        // The power supply or WLB takes the slot of the first non-processor device
                        // from the same enclosure, ahead of it. It takes slot 1 if there is no
                        // such device.
                        TLinkNode firstPanelDeviceOnLink = targetTLink.ObservableChildTLinkNodes.FirstOrDefault(
                        tLN => tLN.IsDinRailTlinkNode && tLN.GetAssociatedDevice() != null &&
                        !tLN.GetAssociatedDevice().IsProcessor && tLN.GetAssociatedDevice().BelridorParent == device.BelridorParent);
                        lastDeviceSortorder = firstPanelDeviceOnLink != null ? firstPanelDeviceOnLink.SortOrder : 1;
                        link.AssignPowerSupplyDevice(device);
                    }
                }

                // The move and the power rearrangement happen only if a visible TLink node exists
                // for the device on this link.
                var tLinkNode = device.GetVisibleTLinkNodeForDevice(link);

                if (tLinkNode != null)
                {
                    targetTLink.MoveTLinkNodeToDaisyChainInternal(tLinkNode, lastDeviceSortorder);
                    PowerAssignmentManager.RearrangePowerAfterMove(tLinkNode);
                }

                link.ReverseDevicesOnLinkInternal(device);
                TLink.LinkAssignmentType = originalLinkAssignmentType;
            }
        }

        private void ReAssignDevicesIfProcessorAddedInQSDinRailPanel()
        {
            //Reassign all the devices except processor and devices which are not assigned to any of the link

            foreach (var device in ObservableEnclosureDevices.Where(ed => ed.ModelInfo.LinkNodeInfoList.Any()).Except(ObservableProcessors).OrderBy(ed => ed.Position))
            {
                // Detaching first stops a device from being placed again while it is still
                // connected to its old link.
                UnAssignDeviceFromLink(device);
                AssignDeviceToFirstLinkOfPanelProcessor(device);
            }
        }

        internal DomainObjectBase AddNewChildInternal(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType childObjectType, ModelInfo childModelInfo, uint position)
        {
            switch (childObjectType)
            {
                case ObjectType.EnclosureDevice:
                case ObjectType.Processor:
                    {
                        EnclosureDevice newDevice = ChildEnclosureDevices.AddNew(childModelInfo, position);
                        // The device is already in the list, so the emergency check also counts
                        // the new device itself.
                        UpdateEmergencyStatusOfNewlyAddedDevice(ObservableEnclosureDevices.Any(ed => ed.IsEmergencyController), newDevice);

                        // Processor assignment runs after the emergency status is set and before
                        // the link type update.
                        AssignProcessor(newDevice);

                        // Only this overload updates the device's link type. The named and indexed
                        // overloads do not.
                        newDevice.UpdateLinkTypeForDevice();
                        return newDevice;
                    }
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Error_ChildObjectNotSupported, new object[] { typeof(Enclosure).ToString() });
            }
        }

        internal DomainObjectBase AddNewChildInternal(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType childObjectType, string name, ModelInfo childModelInfo, uint position)
        {
            switch (childObjectType)
            {
                case ObjectType.EnclosureDevice:
                case ObjectType.Processor:
                    {
                        // Same order as the unnamed overload, but the caller supplies the device
                        // name.
                        EnclosureDevice newDevice = ChildEnclosureDevices.AddNew(name, childModelInfo, position);
                        UpdateEmergencyStatusOfNewlyAddedDevice(ObservableEnclosureDevices.Any(ed => ed.IsEmergencyController), newDevice);

                        AssignProcessor(newDevice);
                        return newDevice;
                    }
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Error_ChildObjectNotSupported, new object[] { typeof(Enclosure).ToString() });
            }
        }

        internal DomainObjectBase AddNewChildInternal(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType childObjectType, int index, ModelInfo childModelInfo, uint position)
        {
            switch (childObjectType)
            {
                case ObjectType.EnclosureDevice:
                case ObjectType.Processor:
                    {
                        // The device is inserted at the given list index rather than appended, and
                        // index is not checked here.
                        EnclosureDevice newDevice = ChildEnclosureDevices.InsertNew(index, childModelInfo, position);
                        UpdateEmergencyStatusOfNewlyAddedDevice(ObservableEnclosureDevices.Any(ed => ed.IsEmergencyController), newDevice);

                        AssignProcessor(newDevice);
                        return newDevice;
                    }

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Error_ChildObjectNotSupported, new object[] { typeof(Enclosure).ToString() });
            }
        }

        internal DomainObjectBase AddNewChildInternal(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType childObjectType, int index, string name, ModelInfo childModelInfo, uint position)
        {
            switch (childObjectType)
            {
                case ObjectType.EnclosureDevice:
                case ObjectType.Processor:
                    {
                        // An inserted and named device. The emergency status and processor
                        // assignment follow as in the other overloads.
                        EnclosureDevice newDevice = ChildEnclosureDevices.InsertNew(index, name, childModelInfo, position);
                        UpdateEmergencyStatusOfNewlyAddedDevice(ObservableEnclosureDevices.Any(ed => ed.IsEmergencyController), newDevice);
                        AssignProcessor(newDevice);
                        return newDevice;
                    }
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Error_ChildObjectNotSupported, new object[] { typeof(Enclosure).ToString() });
            }
        }

        internal override void MoveChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.EnclosureDevice:
                case ObjectType.Processor:
                // Belridor Connect accessories are accepted here but not by the indexed overload
                // below.
                case ObjectType.BelridorConnectAccessory:
                    {
                        // A unique name is applied on the way in, so a moved device may be
                        // renamed.
                        ChildEnclosureDevices.AddChildWithUniqueName((EnclosureDevice)child);
                        UpdateEmergencyStatusOfNewlyAddedDevice(ObservableEnclosureDevices.Any(ed => ed.IsEmergencyController), (EnclosureDevice)child);
                        AssignProcessor((EnclosureDevice)child);
                        break;
                    }
                case ObjectType.AvailableOption:
                    {
                        // Available options are only added. They get no emergency or processor
                        // handling.
                        ChildAvailableOptions.Add((AvailableOption)child);
                        break;
                    }
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Error_ChildObjectNotSupported, new object[] { typeof(Enclosure).ToString() });
            }
        }

        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            switch (child.ObjectType)
            {
                case ObjectType.EnclosureDevice:
                case ObjectType.Processor:
                    {
                        // Inserts at index and makes the name unique, then applies the same
                        // emergency and processor steps as the append path.
                        ChildEnclosureDevices.InsertChildWithUniqueName(index, (EnclosureDevice)child);
                        UpdateEmergencyStatusOfNewlyAddedDevice(ObservableEnclosureDevices.Any(ed => ed.IsEmergencyController), (EnclosureDevice)child);
                        AssignProcessor((EnclosureDevice)child);
                        break;
                    }
                case ObjectType.AvailableOption:
                    {
                        ChildAvailableOptions.Insert(index, (AvailableOption)child);
                        break;
                    }
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Error_ChildObjectNotSupported, new object[] { typeof(Enclosure).ToString() });
            }
        }

        public ReadOnlyCollection<EnclosureDevice> GetEnclosureDevices()
        {
            return ChildEnclosureDevices.GetContents();
        }
        public virtual ReadOnlyCollection<AvailableOption> GetAvailableOptions()
        {
            return ChildAvailableOptions.GetContents();
        }

        public ReadOnlyCollection<EnclosureDevice> GetEnclosureDevicesForLink(LinkType linkType)
        {
            // Processors are excluded. A device without a link node matches on connection type,
            // and a device with one matches on its link node's link types. The result is a fixed
            // snapshot.
            return GetEnclosureDevices().Where(d => !d.IsProcessor && (d.LinkNodeToCommunicationsMasterDevice == null && d.ConnectionTypes.Any(c =>
                c == linkType.GetLinkConnectionType()) || d.LinkNodeToCommunicationsMasterDevice != null && d.LinkNodeToCommunicationsMasterDevice.LinkNodeInfo.LinkInfoList.Any(l => l.LinkType == linkType))).ToList().AsReadOnly();
        }


        public BelridorObservableReadOnlyCollection<EnclosureDevice> ObservableEnclosureDevices => ChildEnclosureDevices.GetObservableContents();

        public ReadOnlyCollection<Processor> GetChildProcessors()
        {
            return ChildProcessors;
        }

        public BelridorObservableReadOnlyCollection<AvailableOption> ObservableAvailableOptions => ChildAvailableOptions.GetObservableContents();

        public BelridorObservableReadOnlyCollection<Processor> ObservableProcessors
        {
            get
            {
                // Any device whose model has ProcessorInfo is cast to Processor. A fresh
                // collection is built on each read.
                List<Processor> processors = new List<Processor>();
                foreach (var each in ChildEnclosureDevices)
                {
                    if (each.ModelInfo.ProcessorInfo != null)
                    {
                        processors.Add((Processor)each);
                    }
                }
                return new BelridorObservableReadOnlyCollection<Processor>(processors, this, "ProcessorList");
            }
        }

        public BelridorObservableReadOnlyCollection<IPanelComponent> ObservablePanelComponents
        {
            get
            {
                List<IPanelComponent> panelComponents = new List<IPanelComponent>();
                EnclosureDeviceList childEnclosureDevices = ChildEnclosureDevices;

                PoESwitchList childPoESwitches = ChildPoESwitches;

                // Enclosure devices come first, then PoE switches. Counts taken over this list
                // include both kinds.
                panelComponents.AddRange(childEnclosureDevices);
                panelComponents.AddRange(childPoESwitches);

                return new BelridorObservableReadOnlyCollection<IPanelComponent>(
                    panelComponents,
                    this, "PanelComponentList");
            }
        }

        public BelridorConnectBridge ConnectBridge
        {
            get
            {
                BelridorConnectBridge connectBridge = null;
                // If several bridges are present, the last one found is returned. The result is
                // null when there is none.
                foreach (EnclosureDevice each in ChildEnclosureDevices)
                {
                    if (each.ModelInfo.IsBelridorConnectBridge())
                    {
                        connectBridge = (BelridorConnectBridge)each;
                    }
                }
                return connectBridge;
            }
        }

        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // Created once on first read and cached in runtimeEnclosure.
                if (runtimeEnclosure == null)
                {
                    runtimeEnclosure = new EnclosureRuntimeDomainObject(this);
                }
                return runtimeEnclosure;
            }
        }

        public EnclosureDevice AddNewEnclosureDevice(ModelInfo modelInfo, uint position)
        {
            // Execute returns the enclosure, and the new device is read back as the last child.
            // This relies on AddNew appending.
            Enclosure returnCommand = (Enclosure)new AddNewEnclosureChildCommand(this, (Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType)ObjectType.EnclosureDevice, modelInfo, position).Execute();
            return returnCommand.ChildEnclosureDevices[returnCommand.ChildEnclosureDevices.Count - 1];
        }

        public void AddNewEnclosureDeviceInPredictiveMode(ModelInfo modelInfo, uint position)
        {
            try
            {
                // The final true runs the command in predictive mode, and the result is discarded.
                Enclosure returnCommand = (Enclosure)new AddNewEnclosureChildCommand(this, (Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType)ObjectType.EnclosureDevice, modelInfo, position, true).Execute();
            }
            finally
            {
                // The static predictive flag is cleared even if the command throws, so later
                // commands run normally.
                CommandBase.IsInPredictiveEvaluationMode = false;
            }
        }


        public EnclosureDevice AddNewEnclosureDevice(string name, ModelInfo modelInfo, uint position)
        {
            // Reads back the last child, as in the unnamed overload.
            Enclosure returnCommand = (Enclosure)new AddNewEnclosureChildCommand(this, (Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType)ObjectType.EnclosureDevice, name, modelInfo, position).Execute();
            return returnCommand.ChildEnclosureDevices[returnCommand.ChildEnclosureDevices.Count - 1];
        }

        public EnclosureDevice AddNewEnclosureDevice(int index, ModelInfo modelInfo, uint position)
        {
            // The device is read back at the given index, where InsertNew placed it.
            return ((Enclosure)new AddNewEnclosureChildCommand(this, (Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType)ObjectType.EnclosureDevice, index, modelInfo, position).Execute()).ChildEnclosureDevices[index];
        }

        public EnclosureDevice AddNewEnclosureDevice(int index, string name, ModelInfo modelInfo, uint position)
        {
            // Here the command takes name before index, the reverse of this method's parameter
            // order.
            return ((Enclosure)new AddNewEnclosureChildCommand(this, (Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType)ObjectType.EnclosureDevice, name, index, modelInfo, position).Execute()).ChildEnclosureDevices[index];
        }

        public IPanelComponent AddNewComponent(ModelInfo modelInfo)
        {
            AddNewComponentCommand command = new AddNewComponentCommand(this, modelInfo);
            command.Execute();
            // The new component is taken from the command's Child after Execute.
            return (IPanelComponent)command.Child;
        }
        public IPanelComponent AddNewComponent(ModelInfo modelInfo, int position)
        {
            // Same as above, with a position forwarded to the command.
            AddNewComponentCommand command = new AddNewComponentCommand(this, modelInfo, position);
            command.Execute();
            return (IPanelComponent)command.Child;
        }
    }
}
