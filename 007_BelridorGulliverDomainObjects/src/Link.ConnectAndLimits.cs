/*
 * Models one communication link in a project. It moves devices between links, assigning or
 * unassigning each one either as a whole enclosure or through its own link node, and it answers
 * whether a device, repeater, shade or sensor may join this link. Per-link limits start from the
 * link's info record and are replaced by override data looked up by the owner device's model and
 * the link type. Connect and Disconnect are the entry points: they dispatch on the kind of item to
 * zone, enclosure, wireless-sensor, link-node or power-supply assignment, mostly by executing
 * commands. Colour associations are reloaded from the project database without disturbing dirty
 * flags, and SplitLinkInternal creates a new link, moves assignments onto it and restores the link
 * assignment type afterwards.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Link : DomainObjectGroupBase<PowerSupplyLinkAssociation, Link>, IConnection, IAssociationObject<Link, Area>, IInstanceDataProvider<LinkInstanceData>
    {
        #region Private Methods
        /// <summary>
        /// Moves every device from sourceLink to targetLink as a group. All devices are first
        /// unassigned from the source; if any assignment to the target raises a
        /// PreValidationException, the devices already moved are taken off the target and the whole
        /// list is put back on the source. Other exception types are not caught here.
        /// </summary>
        private void RetryMovingDeviceAssignments(List<ILinkAssignable> devicesToRetry, Link sourceLink, Link targetLink)
        {

            // Unassign from source link
            devicesToRetry.ForEach(device => {
                UnAssignDeviceAsEnclosureOrLinkNode(sourceLink, device);
            });

            // Records the id of each device whose target assignment succeeded, so the rollback
            // undoes only those and not devices the loop never reached.
            List<uint> assigneddeviceList = new System.Collections.Generic.List<uint>();
            try
            {
                // Assign to target link
                devicesToRetry.ForEach(device =>
                {
                    AssignDeviceAsEnclosureOrLinkNode(targetLink, device);
                    assigneddeviceList.Add(device.Id);
                });
            }
            catch (PreValidationException exception)
            {
                // The validation failure is passed on for handling before the rollback starts, and
                // it is not rethrown, so the caller sees a normal return.
                HandleCopyPasteException(exception);
                ILinkAssignable deviceToRemove = null;
                foreach (uint id in assigneddeviceList)
                {
                    // Every recorded id came from devicesToRetry, so First always finds a match;
                    // if two devices shared an id, the first of them is the one unassigned.
                    deviceToRemove = devicesToRetry.Where(dev => dev.Id == id).First();
                    UnAssignDeviceAsEnclosureOrLinkNode(targetLink, deviceToRemove);
                }
                // Reassign to Source Link
                devicesToRetry.ForEach(assignedDevice => {
                    AssignDeviceAsEnclosureOrLinkNode(sourceLink, assignedDevice);
                });
            }
        }

        /// <summary>
        /// Depth-first, collects the devices remotely assigned to deviceOnLink that sit on the same
        /// non-null link, then recurses into each one. The list also serves as the visited set, so
        /// a device reached twice is added once and cycles end. For example, if A has B on the same
        /// link and C on another, and B has D on the same link, the list gains B and then D, while
        /// C and anything hanging off C are skipped.
        /// </summary>
        private void PopulateLinkedDevices(ILinkAssignable deviceOnLink, List<ILinkAssignable> list)
        {
            foreach (ILinkAssignable device in deviceOnLink.GetRemotelyAssignedDevices())
            {
                if (!list.Contains(device))
                {
                    if (device.LinkNodeToCommunicationsMasterDevice.LinkAssignedTo != null &&
                        device.LinkNodeToCommunicationsMasterDevice.LinkAssignedTo == deviceOnLink.LinkNodeToCommunicationsMasterDevice.LinkAssignedTo)
                    {
                        list.Add(device);

                        // Get Devices Remotely assigned on this device also
                        PopulateLinkedDevices(device, list);
                    }
                }
            }
        }

        /// <summary>
        /// An enclosure that must be treated as a single unit is assigned whole; otherwise only the
        /// device's link node toward its communications master is assigned, and any other devices
        /// in the enclosure are left as they are.
        /// </summary>
        private void AssignDeviceAsEnclosureOrLinkNode(Link link, ILinkAssignable device)
        {
            Enclosure enclosure = device.BelridorParent as Enclosure;
            if (enclosure != null && enclosure.ShouldBeAssignedAsSingleUnit())
            {
                link.AssignEnclosure(enclosure);
            }
            else
            {
                link.AssignLinkNode(device.LinkNodeToCommunicationsMasterDevice);
            }
        }

        /// <summary>
        /// Mirrors AssignDeviceAsEnclosureOrLinkNode, so the same single-unit rule decides between
        /// removing the whole enclosure and removing just this device.
        /// </summary>
        private void UnAssignDeviceAsEnclosureOrLinkNode(Link link, ILinkAssignable device)
        {
            Enclosure enclosure = device.BelridorParent as Enclosure;
            if (enclosure != null && enclosure.ShouldBeAssignedAsSingleUnit())
            {
                link.UnassignEnclosure(enclosure);
            }
            else
            {
                UnassignDevice(link, device);
            }
        }

        /// <summary>
        /// A device can own several link nodes, so the one already assigned to this particular link
        /// is the one removed. If none matches, the device may instead be attached through power
        /// supply link associations, and those are removed. A device with neither is left
        /// untouched.
        /// </summary>
        private void UnassignDevice(Link link, ILinkAssignable device)
        {
            LinkNode linkNode = device.GetLinkNodes().FirstOrDefault(linkNode => link.Equals(linkNode.LinkAssignedTo));
            if (linkNode != null)
            {
                link.UnassignLinkNode(linkNode);
            }
            else
            {
                DomainDeviceBase deviceBase = device as DomainDeviceBase;
                if (deviceBase != null && deviceBase.ObservablePowerSupplyLinkAssociations.Count > 0)
                {
                    UnassignPowerSupplyDevice(deviceBase);
                }
            }
        }

        /// <summary>
        /// Entry point for unassigning a device from this link, applying the same
        /// enclosure-or-link-node rule as a move.
        /// </summary>
        public void UnassignFromLink(DomainDeviceBase device)
        {
            UnAssignDeviceAsEnclosureOrLinkNode(this, device);
        }

        /// <summary>
        /// True only for an EnclosureDevice whose enclosure device type reports itself as a power
        /// supply; every other device gives false.
        /// </summary>
        private bool DoesPowerSupplyDeviceNeedAssociation(ILinkAssignable device)
        {
            bool retValue = false;
            if (device is EnclosureDevice && (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsPowerSupply()))
                retValue = true;
            return retValue;
        }

        /// <summary>
        /// A null device passes the check; otherwise the device itself decides, based on this
        /// link's type.
        /// </summary>
        private bool CanAssignPowerSupplyToLink(EnclosureDevice device)
        {
            return (device == null ||
                   device.CanAssignPowerSupplyToLink(linkInfo.LinkType));
        }

        /// <summary>
        /// A null device is accepted. Otherwise the device must pass both the power-supply and the
        /// shade-enclosure checks for this link type. For a GP panel, the value returned by
        /// GetFreeAddress (called with 1 and the link's maximum node count) must be at least the
        /// number of devices in the enclosure; with 3 enclosure devices, a result of 2 rejects it.
        /// </summary>
        internal bool CanAssignDevice(EnclosureDevice device)
        {
            bool retValue = device == null ||
                   (device.CanAssignPowerSupplyToLink(linkInfo.LinkType) &&
                   device.CanAssignShadeEnclosureToLink(linkInfo.LinkType));

            if (device != null && retValue == true)
            {
                // The cast assumes that any device reaching this point has an Enclosure as its
                // parent; any other parent throws InvalidCastException.
                var enclosure = (Enclosure)device.BelridorParent;
                if (enclosure.IsGPPanel)
                {
                    var freeAdd = GetFreeAddress(1, GetMaximumNumberOfLinkNodes());
                    if (freeAdd < enclosure.GetEnclosureDevices().Count)
                    {
                        retValue = false;
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// A null link node is refused. A node whose parent is not a DVNL_Repeater enclosure device
        /// is always allowed. A repeater is refused only when this link's owner node belongs to a
        /// Processor whose class type is Janus commercial or MyRoom XC; with no owner node, or with
        /// an owner that is not a Processor, it is allowed.
        /// </summary>
        public bool CanAssignRepeater(LinkNode linkNode)
        {
            if (linkNode != null)
            {
                EnclosureDevice device = linkNode.BelridorParent as EnclosureDevice;
                if (device != null)
                {
                    DeviceFamily deviceFamilyType = device.DeviceFamilyType;
                    if (deviceFamilyType == DeviceFamily.DVNL_Repeater)
                    {
                        LinkNode ownerLinkNode = GetOwnerLinkNode();
                        if (ownerLinkNode != null)
                        {
                            Processor parentProcessor = ownerLinkNode.BelridorParent as Processor;
                            if (parentProcessor != null)
                            {
                                return (!parentProcessor.DeviceClassType.IsJanusProcessorCommercialOrMyRoomXC());
                            }
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when the link is owned by a Processor of the Janus commercial or MyRoom XC
        /// class type; false when there is no owner node or the owner is not a Processor.
        /// </summary>
        public bool CanHaveSameRFFrequency
        {
            get
            {
                LinkNode ownerLinkNode = GetOwnerLinkNode();
                if (ownerLinkNode != null)
                {
                    Processor parentProcessor = ownerLinkNode.BelridorParent as Processor;
                    if (parentProcessor != null)
                    {
                        return (parentProcessor.DeviceClassType.IsJanusProcessorCommercialOrMyRoomXC());
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Only QSIOShade enclosure devices are restricted: they are refused when the owner
        /// Processor is Janus commercial. Every other node, and any owner that is not a Processor,
        /// is allowed.
        /// </summary>
        public bool CanAssignQSWirelessShade(LinkNode linkNode)
        {
            EnclosureDevice device = linkNode.BelridorParent as EnclosureDevice;
            if (device != null && device.DeviceClassType == DeviceClassType.QSIOShade)
            {
                var processor = GetOwnerLinkNode()?.BelridorParent as Processor;
                if (processor != null)
                {
                    return !processor.DeviceClassType.IsJanusProcessorCommercial();
                }
            }
            return true;
        }

        /// <summary>
        /// Links without T-taps recompute power assignment and group numbers for the whole link.
        /// T-tap links instead reposition only the T-link node of the given device.
        /// </summary>
        public void RecalculatePowerAsisgnmentAndDeviceGrouping
            (DomainDeviceBase powerDrawingDevice)            
        {
            if (!RequiresTTapLink)
            {
                RecalculatePowerAssignment();
                RecalculatePowerAssignmentGroupNumber();
            }
            else
            {
                RecalculatePowerAssignmentForTLinkNodes(powerDrawingDevice);
            }
        }

        /// <summary>
        /// Acts only when the device is fed by a power supply output. It finds the device's T-link
        /// node and moves that node back into its own T-link's daisy chain at the same sort order,
        /// so the node's position is kept while power is recalculated.
        /// </summary>
        private void RecalculatePowerAssignmentForTLinkNodes(DomainDeviceBase powerDrawingDevice)
        {
            if (powerDrawingDevice.PowerSupplyOutputAssignedTo != null)
            {
                var powerSupplyOutputAssignedTo = powerDrawingDevice.PowerSupplyOutputAssignedTo.BelridorParent;
                TLinkNode associatedTLinkNode = TLinkNode.GetTLinkNodeOfDevice(powerDrawingDevice, null);
                if (associatedTLinkNode != null)
                {
                    TLink associatedTLink = associatedTLinkNode.BelridorParent as TLink;
                    associatedTLink.MoveTLinkNodeToDaisyChain(associatedTLinkNode, associatedTLink,
                                                                 associatedTLinkNode.SortOrder, false, true);
                }
            }
        }

        // Method checks if the Sensor is incompatible with existing LinkType
        public bool IsIncompatibleSensorAssigningOnLink(SensorBase sensorBase)
        {
            bool results = false;

            // The sensor decides compatibility from this link's type; true means the sensor must
            // not be assigned here.
            results = sensorBase.IsIncompatibleWithLinkType(LinkInfo.LinkType);

            return results;
        }

        /// <summary>
        /// The device limit is chosen in this order: an override for the owner device's model and
        /// this link type, then the fixed PowPak Eco count when the owner's communications master
        /// is an LMPPKECO enclosure device, then the link info default. For example, with no
        /// override and an LMPPKECO master, maximumCountOfDeviceOnLinkForPowPakEco wins over
        /// LinkInfo.MaximumNumberOfDevices. Overrides are consulted only when an owner node exists
        /// and its parent is a DomainDeviceBase.
        /// </summary>
        public uint GetMaximumNumberOfLinkNodes()
        {
            uint numberOfLinkNodes = LinkInfo.MaximumNumberOfDevices;
            LinkNode ownerLinkNode = GetOwnerLinkNode();
            if (ownerLinkNode != null)
            {
                DomainDeviceBase ownerDevice = ownerLinkNode.BelridorParent as DomainDeviceBase;
                if (ownerDevice != null)
                {
                    var linkInfoOverrideData = ModelInfoController.GetController().GetLinkInfoOverrideData(ownerDevice.ModelInfo.Id, LinkInfo.LinkType);
                    if (linkInfoOverrideData != null && linkInfoOverrideData.MaximumNumberOfDeivces.HasValue)
                    { 
                        numberOfLinkNodes = linkInfoOverrideData.MaximumNumberOfDeivces.Value;
                    }
                    else if (ownerDevice.CommunicationsMasterDevice != null)
                    {
                        if (ownerDevice.CommunicationsMasterDevice.ModelInfo.EnclosureDeviceInfo != null)
                        {
                            if (ownerDevice.CommunicationsMasterDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.LMPPKECO)
                            {
                                numberOfLinkNodes = maximumCountOfDeviceOnLinkForPowPakEco;
                            }
                        }
                    }

                }
            }
            return numberOfLinkNodes;
        }
        /// <summary>
        /// The zone limit uses the link info default unless an override for the owner's model and
        /// link type sets MaximumNumberOfZones. Unlike the device limit, this casts the owner's
        /// parent directly, so a parent that is not a DomainDeviceBase throws.
        /// </summary>
        private uint GetMaximumNumberOfZones()
        {
            uint numberOfLinkNodes = linkInfo.MaximumNumberOfZones;
            LinkNode ownerLinkNode = GetOwnerLinkNode();
            if (ownerLinkNode != null)
            {
                var ownerDevice = (DomainDeviceBase)ownerLinkNode.BelridorParent;
                var linkInfoOverrideData = ModelInfoController.GetController().GetLinkInfoOverrideData(ownerDevice.ModelInfo.Id, LinkInfo.LinkType);
                if (linkInfoOverrideData != null)
                {
                    if (linkInfoOverrideData.MaximumNumberOfZones.HasValue)
                    {
                        numberOfLinkNodes = linkInfoOverrideData.MaximumNumberOfZones.Value;
                    }
                }
            }
            return numberOfLinkNodes;
        }
        /// <summary>
        /// Follows the same default-then-override pattern for DMX interfaces, using
        /// DMXInterfaceMaxLimit from the override when it has a value.
        /// </summary>
        private uint GetMaximumNumberOfDMXInterfaces()
        {
            uint numberOfLinkNodes = LinkInfo.MaximumNumberOfDMXInterface;
            LinkNode ownerLinkNode = GetOwnerLinkNode();
            if (ownerLinkNode != null)
            {
                var ownerDevice = (DomainDeviceBase)ownerLinkNode.BelridorParent;
                var linkInfoOverrideData = ModelInfoController.GetController().GetLinkInfoOverrideData(ownerDevice.ModelInfo.Id, LinkInfo.LinkType);
                if (linkInfoOverrideData != null)
                {
                    if (linkInfoOverrideData.DMXInterfaceMaxLimit.HasValue)
                    {
                        numberOfLinkNodes = linkInfoOverrideData.DMXInterfaceMaxLimit.Value;
                    }
                }
            }
            return numberOfLinkNodes;
        }
        /// <summary>
        /// Follows the same default-then-override pattern for occupancy and vacancy sensors, using
        /// OccVacSensorsMaxLimit.
        /// </summary>
        private uint GetMaximumNumberOfOccVacSensors()
        {
            uint numberOfLinkNodes = LinkInfo.MaximumNumberOfOccVacSensors;
            LinkNode ownerLinkNode = GetOwnerLinkNode();
            if (ownerLinkNode != null)
            {
                var ownerDevice = (DomainDeviceBase)ownerLinkNode.BelridorParent;
                var linkInfoOverrideData = ModelInfoController.GetController().GetLinkInfoOverrideData(ownerDevice.ModelInfo.Id, LinkInfo.LinkType);
                if (linkInfoOverrideData != null)
                {
                    if (linkInfoOverrideData.OccVacSensorsMaxLimit.HasValue)
                    {
                        numberOfLinkNodes = linkInfoOverrideData.OccVacSensorsMaxLimit.Value;
                    }
                }
            }
            return numberOfLinkNodes;
        }
        /// <summary>
        /// Follows the same default-then-override pattern for daylight sensors, using
        /// DaylightSensorsMaxLimit.
        /// </summary>
        private uint GetMaximumNumberOfDaylightSensors()
        {
            uint numberOfLinkNodes = LinkInfo.MaximumNumberOfDaylightSensors;
            LinkNode ownerLinkNode = GetOwnerLinkNode();
            if (ownerLinkNode != null)
            {
                var ownerDevice = (DomainDeviceBase)ownerLinkNode.BelridorParent;
                var linkInfoOverrideData = ModelInfoController.GetController().GetLinkInfoOverrideData(ownerDevice.ModelInfo.Id, LinkInfo.LinkType);
                if (linkInfoOverrideData != null)
                {
                    if (linkInfoOverrideData.DaylightSensorsMaxLimit.HasValue)
                    {
                        numberOfLinkNodes = linkInfoOverrideData.DaylightSensorsMaxLimit.Value;
                    }
                }
            }
            return numberOfLinkNodes;
        }
        /// <summary>
        /// Wall controls and IR sensors share one limit, overridden by WallControlsMaxLimit when
        /// that value is set.
        /// </summary>
        private uint GetMaximumNumberOfWallCtrlsAndIRSensors()
        {
            uint numberOfLinkNodes = LinkInfo.MaximumNumberOfWallCtrlsAndIRSensors;
            LinkNode ownerLinkNode = GetOwnerLinkNode();
            if (ownerLinkNode != null)
            {
                var ownerDevice = (DomainDeviceBase)ownerLinkNode.BelridorParent;
                var linkInfoOverrideData = ModelInfoController.GetController().GetLinkInfoOverrideData(ownerDevice.ModelInfo.Id, LinkInfo.LinkType);
                if (linkInfoOverrideData != null)
                {
                    if (linkInfoOverrideData.WallControlsMaxLimit.HasValue)
                    {
                        numberOfLinkNodes = linkInfoOverrideData.WallControlsMaxLimit.Value;
                    }
                }
            }
            return numberOfLinkNodes;
        }

        private void AssignGraphicalLinkColorAssociation(GraphicalLinkColorAssociation graphicalLinkColorAssociation)
        {
            // Assignment runs through a command rather than by changing the association directly.
            AssignItemCommand command = new AssignItemCommand(this, graphicalLinkColorAssociation);
            command.Execute();
        }

        private void UnassignGraphicalLinkColorAssociation(GraphicalLinkColorAssociation graphicalLinkColorAssociation)
        {
            // Unassignment likewise runs through a command.
            UnassignItemCommand command = new UnassignItemCommand(this, graphicalLinkColorAssociation);
            command.Execute();
        }

        // This call exists not for calling proper fetch but for calling JoinToCache() which is executed again for all LinkColorGraphicalAssociations so that
        // newly added **Deleted links's association are deleted by JoinToCache()
        private void FetchAssignedGraphicalLinkColorAssociationsForThisLink()
        {
            // dirty flag needs to preserved because new link colors will be created in PopulateLinkColor and normal fetch push process will set it
            bool isDirtyDontRemoveThis = false;
            // The link's dirty state is captured before any association is loaded, because loading
            // would otherwise leave the link marked as changed.
            isDirtyDontRemoveThis = IsDirty;

            // A new link has no rows in the database yet, so the query is skipped and only the
            // dirty-state restore below runs.
            if (!IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GraphclLinkClrAssocForLink"))
                {
                    provider.Add("@LinkAssignedToID", Id);

                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        // A row for an association already in memory yields that cached instance
                        // rather than a second copy; rows that produce null are skipped.
                        var graphicalLinkColorAssociation = GraphicalLinkColorAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (graphicalLinkColorAssociation != null)
                        {
                            // Each association's own dirty flag is captured before loading; if it
                            // was clean it is cleaned again afterwards, so unchanged rows are not
                            // reported as edits. An association that was already dirty keeps its
                            // pending changes.
                            bool isDirty = graphicalLinkColorAssociation.IsDirty;

                            LoadItemInternal(graphicalLinkColorAssociation);

                            if (!isDirty)
                            {
                                graphicalLinkColorAssociation.MarkClean();
                            }
                        }
                    }
                }
            }

            // The link returns to clean only if it was clean on entry, so a link with real pending
            // edits stays dirty.
            if(!isDirtyDontRemoveThis)
                MarkClean();
        }
        #endregion Private Methods

        #region Associations

        public GraphicalLinkColorAssociation AssociatedGraphicalLinkColorAssociation
        {
            get
            {
                // Reads the lazily loaded single child, which may be null when no association
                // exists.
                return GraphicalLinkColorAssociationSingleChild.Value;
            }
        }

        public SensorLinkAssociation AddNewSensorLinkAssociation(Sensor sensor)
        {
            // The command returns the link, and the new association is taken to be the last child;
            // with 3 associations after the add, index 2 is returned.
            Link link = (Link)new AddNewSensorLinkAssociationCommand(this, sensor).Execute();
            return link.ChildSensorLinkAssociations[link.ChildSensorLinkAssociations.Count - 1];
        }

        //Public interface remains list so that in future other type of SensorLinkAssociation can exist and should not cause casting issue in code.
        public ReadOnlyCollection<SensorLinkAssociation> GetSensorLinkAssociations()
        {
            return ChildSensorLinkAssociations.GetContents();
        }

        public BelridorObservableReadOnlyCollection<SensorLinkAssociation> ObservableSensorLinkAssociations
        {
            get
            {
                return ChildSensorLinkAssociations.GetObservableContents();
            }
        }

        public ReadOnlyCollection<Sensor> GetAssociatedSensors()
        {
            // Builds a new read-only snapshot list of sensors on each call, so it does not follow
            // later changes.
            return GetSensorLinkAssociations().Select(sensorLinkAssociation => sensorLinkAssociation.AssociatedSensor).ToList().AsReadOnly();
        }

        public void AssignSensor(Sensor sensor)
        {
            // Guards against duplicates, which keeps at most one association per sensor and lets
            // UnassignSensor use SingleOrDefault.
            if (!GetAssociatedSensors().Contains(sensor))
            {
                AddNewSensorLinkAssociation(sensor);
            }
        }

        public void UnassignSensor(Sensor sensor)
        {
            // SingleOrDefault throws if two associations point at the same sensor; an unknown
            // sensor is simply ignored.
            SensorLinkAssociation correctGLCA = GetSensorLinkAssociations().SingleOrDefault(p => p.AssociatedSensor == sensor);
            if (correctGLCA != null)
                correctGLCA.Delete();
        }

        #endregion Associations

        #region IConnection members

        /// <summary>
        /// Dispatches on the connectable type: a fixture assignment goes through its zonable, a
        /// link node through the enclosure, wireless or ordinary node path, and a device through
        /// the enclosure or power-supply path. Any other type does nothing.
        /// </summary>
        public virtual void Connect(IConnectionParameters connectionParameters)
        {
            // Callers must pass LinkConnectionParameters; any other type gives null here, and the
            // next line dereferences it.
            LinkConnectionParameters linkConnectionParameters = connectionParameters as LinkConnectionParameters;

            if (linkConnectionParameters.Connectable is FixtureAssignment)
            {
                AssignableZonable((linkConnectionParameters.Connectable as FixtureAssignment).BelridorParent as IZonable);
            }
            else if (linkConnectionParameters.Connectable is LinkNode)
            {
                // The link node's grandparent is checked, because the node belongs to a device
                // that sits inside the enclosure; a node without a parent gives null and skips the
                // enclosure path.
                Enclosure enclosure = (linkConnectionParameters.Connectable as LinkNode).BelridorParent?.BelridorParent as Enclosure;
                if (enclosure != null && enclosure.ShouldBeAssignedAsSingleUnit())
                {
                    AssignEnclosure(enclosure, linkConnectionParameters.Index);
                }
                else
                {
                    var linkNode = (LinkNode)linkConnectionParameters.Connectable;
                    // On RF links, a control station with a wireless sensor that is not a wireless
                    // transmitter goes through the wireless-sensor path, and the return stops it
                    // from also being assigned as an ordinary node.
                    if (IsRFLink)
                    {
                        ControlStationDevice controlStationDevice = linkNode.BelridorParent as ControlStationDevice;
                        if (controlStationDevice != null && controlStationDevice.Sensor != null && controlStationDevice.Sensor.SensorTypes.IsWireless() && controlStationDevice.ModelInfo.ControlStationDeviceInfo?.ControlStationDeviceType.IsWirelessTransmitter() != true)
                        {
                            AssignWirelessSensorToRFLink(linkNode);
                            return;
                        }
                    }
                    Sensor sensor = linkNode.BelridorParent as Sensor;
                    // A wireless sensor is routed to the wireless-sensor path whatever the link
                    // type; anything else is assigned at the computed address and the link is
                    // rearranged.
                    if (sensor != null && sensor.IsWirelessSensor())
                    {
                        AssignWirelessSensorToRFLink(linkNode);
                    }
                    else
                    {
                        AssignLinkNodeAndReArrange(linkNode, linkConnectionParameters.Index, linkConnectionParameters.IsLinkReversingRequired);
                    }
                }
            }
            else if (linkConnectionParameters.Connectable is DomainDeviceBase)
            {
                Enclosure enclosure = (linkConnectionParameters.Connectable as DomainDeviceBase).BelridorParent as Enclosure;
                if (enclosure != null)
                {
                    // A device is assigned with its whole enclosure when the enclosure is a single
                    // unit or when it holds any wireless shade device, and the return skips the
                    // power-supply path.
                    if (enclosure.ShouldBeAssignedAsSingleUnit() || enclosure.ObservableEnclosureDevices.Any(enc => enc.IsWirelessShadeDevice()))
                    {
                        AssignEnclosure(enclosure, linkConnectionParameters.Index);
                        return;
                    }
                }
                //Do not associate cellular receivers with CTClinks since they will associate with  PAwireless
                if (enclosure == null || !enclosure.ObservableEnclosureDevices.Any(device => device.EnclosureDeviceType.IsCellularPowerSupply()))
                {
                    // Reached only for a device with no enclosure, or whose enclosure holds no
                    // cellular power supply; enclosures with one are left unassigned here.
                    AssignPowerSupplyDeviceAndReArrange(linkConnectionParameters.Connectable as DomainDeviceBase, linkConnectionParameters.Index, linkConnectionParameters.IsLinkReversingRequired);
                }
            }
        }

        /// <summary>
        /// A switch leg whose zone exists is assigned as a whole zone when the owner is an LMPPKECO
        /// device; otherwise the leg alone is assigned. Emitters are assigned directly, and other
        /// zonables are ignored.
        /// </summary>
        private void AssignableZonable(IZonable zonable)
        {
            SwitchLeg switchLeg = zonable as SwitchLeg;
            if (switchLeg != null)
            {
                if (switchLeg.AssociatedZone != null && ShouldAssignZoneOnLink())
                {
                    switchLeg.AssociatedZone.AssignZoneToLink(this);
                }
                else
                {
                    switchLeg.AssignToLink(this);
                }
            }
            else
            {
                Emitter emitter = zonable as Emitter;
                if (emitter != null)
                {
                    emitter.AssignToLink(this);
                }
            }
        }

        public void AssignWirelessSensorToRFLink(LinkNode linkNode)
        {
            // The address is worked out before the command is built, so the command receives an
            // address that may be null.
            AssignWirelessSensorToRFLinkCommand command = new AssignWirelessSensorToRFLinkCommand(linkNode, this,
                                                                  GetAddressOnLinkFor(linkNode));
            command.Execute();
        }

        public void AssignLinkNodeAndReArrange(LinkNode linkNode, int? index = null, bool isLinkReversingRequired = false)
        {
            // The index and the reversing flag are passed through, so the placement and link
            // direction are left to the command; without an index the command picks the place.
            AssignAndReArrangeDevicesOnLink command = new AssignAndReArrangeDevicesOnLink(linkNode, this,
                                        GetAddressOnLinkFor(linkNode), index, isLinkReversingRequired);
            command.Execute();
        }

        internal void AssignPowerSupplyDeviceAndReArrange(DomainDeviceBase device, int? index = null, bool isLinkReversingRequired = false)
        {
            AssignPowerSupplyDeviceAndReArrange command = new AssignPowerSupplyDeviceAndReArrange(device, this, index, isLinkReversingRequired);
            command.Execute();
        }

        public void SetLinkDirection()
        {
            SetLinkDirectionCommand command = new SetLinkDirectionCommand(this);
            command.Execute();
        }

        //The method will be called from certain contexts when we need to return the available address 
        //IF THE LINK is NOT a LINK OWNER  and returns NULL
        private uint? GetAddressOnLinkFor(LinkNode linkNode)
        {
            // Null means the node gets no address on this link.
            uint? address = null;
            if (linkNode.LinkNodeInfo.TakesUpAddressOnLink)
            {
                // The link owner always gets address 1, and this method also flags it as link
                // master, so the call changes the node and does not only compute a value.
                if (linkNode.LinkNodeInfo.IsLinkOwner)
                {
                    address = 1;
                    linkNode.IsLinlorneRen = true;
                }
                else
                {
                    address = GetFirstFreeAddress(linkNode);
                }
            }
            else
            {
                // A node that takes no address still gets one on RF links in QS, Quantum or MyRoom
                // products. There the owner gets address 1 but is not flagged as master; others
                // get the first free address. On any other link or product the result stays null.
                if (GulliverConfiguration.Instance.ProductType == ProductType.QS ||
                        GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                {
                    if (LinkInfo.LinkType.IsRFLink())
                    {
                        if (linkNode.LinkNodeInfo.IsLinkOwner)
                        {
                            address = 1;
                        }
                        else
                        {
                            address = GetFirstFreeAddress(linkNode);
                        }
                    }
                }
            }
            return address;
        }

        private bool ShouldAssignZoneOnLink()
        {
            // True only when the owner node's parent is an LMPPKECO enclosure device; any other
            // owner gives false.
            EnclosureDevice linkNodeDevice = GetOwnerLinkNode().BelridorParent as EnclosureDevice;
            return linkNodeDevice != null && linkNodeDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.LMPPKECO;
        }

        // This should be called after every unassignment operation to delete link
        internal void DeleteLinkIfRequired()
        {
            // Only Link and CasetaWireless links are ever deleted here; every other link type
            // survives any unassignment.
            if (LinkInfo.LinkType == LinkType.Link || LinkInfo.LinkType == LinkType.CasetaWireless)
            {
                // The link survives while it has more than one device, unless every T-link node is
                // a DIN-rail node whose device has the same parent as the first node's device. So
                // it is deleted when one or no devices remain, or when only one DIN-rail unit's
                // nodes are left. An empty node list also satisfies All.
                if (DevicesOnLink.Count > 1 && !TLink.ObservableChildTLinkNodes.All(node => node.IsDinRailTlinkNode && node.GetAssociatedDevice().BelridorParent == TLink.ObservableChildTLinkNodes[0].GetAssociatedDevice().BelridorParent))
                    return;
                Delete();
            }
        }

        /// <summary>
        /// Fixture assignments are removed through their zonable and return early; every other item
        /// is removed by a command.
        /// </summary>
        public void Disconnect(IConnectable item)
        {
            FixtureAssignment fixtureAssignment = item as FixtureAssignment;
            if (fixtureAssignment != null)
            {
                UnassignZonable(fixtureAssignment.BelridorParent as IZonable);
                return;
            }
            DisconnectFromLinkCommand command = new DisconnectFromLinkCommand(this, item);
            command.Execute();
        }
        /// <summary>
        /// For a switch leg that supports zoning and has a zone, the whole zone leaves the link
        /// when the zone's local-control flag is set or the owner is LMPPKECO; otherwise only the
        /// leg leaves. Emitters leave directly, and other zonables are ignored.
        /// </summary>
        private void UnassignZonable(IZonable zonable)
        {
            SwitchLeg switchLeg = zonable as SwitchLeg;
            if (switchLeg != null)
            {
                if (switchLeg.LoadType.DoesLoadTypeSupportZoning() && switchLeg.AssociatedZone != null)
                {
                    if (switchLeg.AssociatedZone.IsZoneControlledLocallyByGrafikEye || ShouldAssignZoneOnLink())
                    {
                        switchLeg.AssociatedZone.UnAssignZoneFromLink();
                    }
                    else
                        switchLeg.UnassignFromLink();
                }
                else
                {
                    switchLeg.UnassignFromLink();
                }
            }
            else
            {
                Emitter emitter = zonable as Emitter;
                if (emitter != null)
                {
                    emitter.UnassignFromLink();
                }
            }
        }

        public Link SplitLink(DomainDeviceBase deviceOnSourceLink, bool tryToReverseSourceLink, bool includeChildDevices, bool rearrangeDevicesOnLink)
        {
            SplitLinksCommand command = new SplitLinksCommand(this, deviceOnSourceLink, tryToReverseSourceLink, includeChildDevices, rearrangeDevicesOnLink);
            command.Execute();
            // The result is the last link in the first domain, so it relies on the command
            // appending the new link there.
            return Project.Fetch().GetDomains()[0].ObservableLinks.Last();
        }

        public bool CanSplitLink(DomainDeviceBase deviceOnSourceLink, bool tryToReverseSourceLink, bool includeChildDevices, bool rearrangeDevicesOnLink)
        {
            SplitLinksCommand command = new SplitLinksCommand(this, deviceOnSourceLink, tryToReverseSourceLink, includeChildDevices, rearrangeDevicesOnLink);
            // Builds the same command only to ask CanExecute; nothing in the project is changed.
            return command.CanExecute();
        }

        internal void SplitLinkInternal(DomainDeviceBase deviceOnSourceLink, bool tryToReverseSourceLink, bool includeChildDevices, bool rearrangeDevicesOnLink)
        {
            Link newLink = null;
            // The current assignment type is saved so the finally block can restore it after the
            // forced manual mode, even when an exception is thrown.
            var originalLinkAssignmentType = TLink.LinkAssignmentType;
            try
            {
                Domain currentDomain = Project.Fetch().GetDomains()[0];
                TLink.LinkAssignmentType = LinkAssignmentType.DeviceLevelManualAssignment;

                // Emitter_Link and Link both split into a standard Link. Din_Rail_Link and
                // CasetaWireless split into a CasetaWireless link only in a warehouse area or in
                // an area without one. Any other type creates nothing, and then nothing is moved.
                switch (LinkInfo.LinkType)
                {
                    case LinkType.Emitter_Link:
                    case LinkType.Link:
                        {
                            newLink = currentDomain.AddNewLink(ModelInfoController.GetController().GetLinkInfo(LinkType.Link));
                        }
                        break;
                    case LinkType.Din_Rail_Link:
                    case LinkType.CasetaWireless:
                        {
                            if (AssociatedArea.IsWarehouseArea || !AssociatedArea.GetAssignedLinks().Any(link => link.LinkInfo.LinkType == LinkType.CasetaWireless))
                            {
                                newLink = currentDomain.AddNewLink(ModelInfoController.GetController().GetLinkInfo(LinkType.CasetaWireless));
                                // The area is taken from the first device on this link, so at
                                // least one device must be present or First throws.
                                Area belridorParent = (Area)DevicesOnLink.First().GetAncestorObject(ObjectType.Area);
                                if (!((belridorParent).GetAssignedLinks().Any(l => l == newLink)))
                                {
                                    // The new link is added to the area only when it is not
                                    // already listed there, which avoids a duplicate assignment.
                                    belridorParent.AssignLink(newLink);
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
                if (newLink != null)
                {
                    // DIN-rail devices are handled before the move, and the move then starts from
                    // deviceOnSourceLink and may include its child devices.
                    AssignDinRailDevicesOnLinkIfRequired(deviceOnSourceLink);
                    newLink.MoveAssignmentsOnLink(this, deviceOnSourceLink, null, includeChildDevices, rearrangeDevicesOnLink);
                    if (rearrangeDevicesOnLink)
                    {
                        // After a rearranging split the new link's order is reversed, and this
                        // link may be deleted if too few devices remain.
                        ReverseLinkOrderAfterSplit(newLink);
                        DeleteLinkIfRequired();
                    }
                    // IsDeleted is checked because DeleteLinkIfRequired above may already have
                    // removed this link.
                    if (tryToReverseSourceLink && !IsDeleted)
                    {
                        ReverseLinkOrderAfterSplit(this);
                    }
                }
            }
            finally
            {
                TLink.LinkAssignmentType = originalLinkAssignmentType;
            }
        }
        #endregion IConnection members
    }
}
