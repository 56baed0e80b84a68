/*
 * Keeps the counting and lookup logic for one communication link: which devices, switch legs,
 * sensors and graphical objects are assigned to it, how many addresses are still free, and which
 * link types it can be converted to. Most queries start from the link's assigned link nodes or its
 * power-supply associations and follow each node to its parent device. Several queries skip nodes
 * that are deleted or that belong to the link owner. The daylight-sensor count rebuilds the shared
 * daylightSensorsOnLoop collection on every call, and the limit checks depend on that rebuild
 * having just run.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.CoreInfrastructure;
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.Engraving;
using Newtonsoft.Json.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Link Node is a central object in the object model. It connects all other domain objects in the project configuration through link nodes and provides access to vast number of extension methods 
    /// to discover inter object relationships in a project configuration. 
    /// For TLink, QS Link or an ECO Loop, Outputs, LED Drivers, Dimmers, Sensors etc can be assigned to Link thus configuring a Link for control
    /// 
    /// </summary>
    public partial class Link : DomainObjectGroupBase<PowerSupplyLinkAssociation, Link>, IConnection, IAssociationObject<Link, Area>, IInstanceDataProvider<LinkInstanceData>
    {
        /// <summary>
        /// Static helper that gathers switch legs through the devices behind the given link nodes.
        /// Deleted nodes and the link owner's own node are skipped, as are nodes whose parent is
        /// not a DomainDeviceBase. With includeRemoteZoneSwitchlegs false, only each device's
        /// locally assigned legs are taken. An empty node list gives an empty read-only list.
        /// </summary>
        private static ReadOnlyCollection<SwitchLeg> GetSwitchLegsAssignedOnLinkNodes(IList<LinkNode> linkNodes, bool includeRemoteZoneSwitchlegs = true)
        {
            var returnSwitchLegs = new List<SwitchLeg>();

            foreach (var linknode in linkNodes.Where(linknode => linknode.IsDeleted == false))
            {
                if (linknode.LinkNodeInfo.IsLinkOwner == false)
                {
                    var link = linknode.BelridorParent as DomainDeviceBase;
                    if (link != null)
                    {

                        ReadOnlyCollection<SwitchLeg> switchLegs = null;

                        if (includeRemoteZoneSwitchlegs)
                        {
                            switchLegs = link.GetAssignedSwitchLegs();
                        }
                        else
                        {
                            switchLegs = link.GetLocallyAssignedSwitchLegs();
                        }

                        if (switchLegs.Any())
                        {
                            returnSwitchLegs.AddRange(switchLegs);                            
                        }
                    }
                }
            }
            // Two devices can report the same switch leg, so Distinct keeps each leg once in the
            // returned list.
            return returnSwitchLegs.Distinct().ToList().AsReadOnly();
        }

        /// <summary>
        /// Gets the count for enclosure device on link node.
        /// </summary>
        /// <param name="enclosureDeviceType">Enclosure Device Type</param>
        /// <returns>Enclosure Device count on link node </returns>
        internal int GetAssignedEnclosureDeviceCount(Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType enclosureDeviceType)
        {
            // Counts only non-deleted nodes whose parent is an EnclosureDevice whose model info
            // has the requested EnclosureDeviceType; nodes with no parent are never counted.
            return AssignedLinkNodes.Where(linkNode => linkNode.BelridorParent != null && linkNode.BelridorParent is Belridor.Gulliver.DomainObjects.EnclosureDevice && (linkNode.IsDeleted == false) && ((Belridor.Gulliver.DomainObjects.EnclosureDevice)linkNode.BelridorParent).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == enclosureDeviceType).Count();
        }

        /// <summary>
        /// Gets the count for enclosure on link node.
        /// </summary>
        /// <param name="enclosureType">Enclosure Type</param>
        /// <returns>Enclosure count on link node </returns>
        internal int GetAssignedEnclosureDeviceCount(Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType enclosureType)
        {
            // The null check on EnclosureInfo comes before EnclosureType is read, so enclosure
            // devices without enclosure info are never counted instead of failing the query.
            return AssignedLinkNodes.Where(linkNode => linkNode.BelridorParent != null 
            && linkNode.BelridorParent is Belridor.Gulliver.DomainObjects.EnclosureDevice 
            && ((Belridor.Gulliver.DomainObjects.EnclosureDevice)linkNode.BelridorParent).ModelInfo.EnclosureInfo != null 
            && (linkNode.IsDeleted == false) 
            && ((Belridor.Gulliver.DomainObjects.EnclosureDevice)linkNode.BelridorParent).ModelInfo.EnclosureInfo.EnclosureType == enclosureType).Count();
        }

        /// <summary>
        /// Gets no. of wall controls(type: protected built in switch/wallpod)  on link
        /// </summary>
        /// <returns></returns>
        internal int GetTotalWallControlsOnLink()
        {
            // Each entry in AssignedLinkNodes adds one when its parent is a ControlStationDevice
            // flagged as a wall control. The enclosure counts above also apply an IsDeleted
            // filter, which this loop does not.
            int wallControlOnLinkCount = 0;

            foreach (LinkNode linkNode in AssignedLinkNodes)
            {
                DomainObjectBase linkNodeParent = linkNode.BelridorParent;
                if (linkNodeParent is ControlStationDevice && (linkNodeParent as ControlStationDevice).IsWallControlDevice)
                {
                    wallControlOnLinkCount += 1;
                }
            }
            return wallControlOnLinkCount;
        }

        /// <summary>
        /// Gets no. of Picos(Keypad - 6-Button Pico, Keypad - 4-Button Pico)  on link
        /// </summary>
        /// <returns></returns>
        internal int GetTotalPicosOnLink()
        {
            // Same walk as the wall-control count, but a node counts when its ControlStationDevice
            // parent's model info reports IsPico().
            int picoDevicesOnLinkCount = 0;

            foreach (LinkNode linkNode in AssignedLinkNodes)
            {
                DomainObjectBase linkNodeParent = linkNode.BelridorParent;
                if (linkNodeParent is ControlStationDevice && (linkNodeParent as ControlStationDevice).ModelInfo.IsPico())
                {
                    picoDevicesOnLinkCount += 1;
                }
            }
            return picoDevicesOnLinkCount;
        }

        /// <summary>
        /// Occ/Vac sensor count Property is binded to multiple types of sensors(Occu, Vacancy, Maglock etc).
        /// This method is used to Raise Property change event for masterSensor type.
        /// </summary>
        /// <param name="sensorType"></param>
        internal void RaisePropertyChangeForSensorType(Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes sensorType)
        {
            // The photosensor check runs before the switch, so every photosensor type raises the
            // daylight count. Sensor types that match no case below raise nothing.
            if (sensorType.IsPhotoSensor())
            {
                this.OnPropertyChanged("NumberOfAssignedDaylightSensors");
            }
            else
            {
                switch (sensorType)
                {
                    case Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.Occupancy:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.LoadShed:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.HvacOccupancy:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.MagLock:
                        // The property name is passed as a string, so it has to match the
                        // property's name exactly or bound views will not refresh.
                        this.OnPropertyChanged("NumberOfAssignedOccVacSensors");
                        break;
                    case Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.WallIrSensor:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.Ligo:
                        this.OnPropertyChanged("NumberOfAssignedWallIRSensors");
                        break;
                }

            }
        }
        /// <summary>
        /// Code handles associating a linknode to model neutral device where 
        /// Model Neutral Device is on link by itself or indirectly via power supply shade device case.
        /// Once the device is associated to link, the process enters a loop for checking if any more PS-Shade pair connects
        /// to the model neitral device. If such pair exists then the [LinkNode of Model Neutral Device] is added to link
        /// recursively else the loop ends . 
        /// </summary>
        /// <remarks>
        ///  IS-35956: Link creation or linking devices on link does not work as expected for model neutral devices
        ///  IS-122292: Changes to association code to avoid StackOverflow and Perf issues involved in multiple recursive loops
        /// </remarks>
        private void HandleShadeCaseWhileAssigning(DomainDeviceBase parentDevice)
        {
            // Only enclosure devices are handled here. Any other parentDevice leaves the link
            // unchanged.
            if (parentDevice.ModelInfo.EnclosureDeviceInfo != null)
            {
                // When the shade device draws power from a supply output, the supply device has to
                // join this link too. A model neutral device joins through its own link node, but
                // only while it is not yet on a link. A PowPak shade module joins through a
                // power-supply association, unless it already has one pointing at this link.
                if (parentDevice.PowerSupplyOutputAssignedTo != null && parentDevice.IsShadeEnclosureDevice())
                {
                    DomainDeviceBase powerSupplyDevice = parentDevice.PowerSupplyOutputAssignedTo.BelridorParent as DomainDeviceBase;
                    if (powerSupplyDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.ModelNeutralDevice &&
                            powerSupplyDevice.LinkToCommunicationsMasterDevice == null)
                    {
                        this.AssignLinkNode(powerSupplyDevice.LinkNodeToCommunicationsMasterDevice);
                    }
                    else if (powerSupplyDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.PowPakShadeModule)
                    {
                        if (!powerSupplyDevice.ObservablePowerSupplyLinkAssociations.Any(linkAssociation => linkAssociation.LinkAssignedTo == this))
                        {
                            AssignPowerSupplyDevice(powerSupplyDevice);
                        }
                    }
                }

                // Next, every shade device powered by this device's outputs is pulled onto this
                // link. Devices already on this link are skipped, so a repeated pass does not
                // assign them again.
                foreach (PowerSupplyOutput powerSupplyOutput in parentDevice.ObservablePowerSupplyOutputs)
                {

                    BelridorObservableReadOnlyCollection<DomainDeviceBase> assignedDevices = powerSupplyOutput.ObservableAssignedPowerDrawnDevices;
                    // The loop runs from the last index down to the first. If an assignment
                    // removes an item from the collection, the lower indexes still to be visited
                    // stay valid.
                    for (int i = assignedDevices.Count; i > 0; i--)
                    {
                        DomainDeviceBase device = assignedDevices[i - 1];
                        if (device != null && device.IsShadeEnclosureDevice() && device.LinkToCommunicationsMasterDevice != this)
                        {
                            this.AssignLinkNode(device.LinkNodeToCommunicationsMasterDevice);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds TLink to selected Eco Link or loop. TLink can be added to only standalone Quantum Link or Eco Loop Link
        /// </summary>
        /// <param name="objectType">TLink Object Type</param>
        /// <param name="name">name of new TLink</param>
        /// <returns>Returns added TLink</returns>
        internal TLink AddTLink(ObjectType objectType, string name)
        {
            // The command adds the child of the given type to this link and returns the link. The
            // new TLink is then read from TLinkSingleChild, so the link holds at most that one
            // TLink child.
            ICommand command = new AddNewChildCommand(this, objectType, name);
            var link = (Link)command.Execute();
            return link.TLinkSingleChild.Value;
        }

        /// <summary>
        /// Adds TLink to selected Eco Link or loop. TLink can be added to only standalone Quantum Link or Eco Loop Link
        /// </summary>
        /// <param name="objectType">TLink Object Type</param>
        /// <returns>Returns added TLink</returns>
        private TLink AddTLink(ObjectType objectType)
        {
            // Same as the named overload, except that the command gets no name, so naming is left
            // to AddNewChildCommand.
            ICommand command = new AddNewChildCommand(this, objectType);
            var link = (Link)command.Execute();
            return link.TLinkSingleChild.Value;
        }

        /// <summary>
        /// Gets the Number Of Free Address On LinkNode
        /// </summary>
        /// <param name="linkNodeToBeAssigned">linkNodeToBeAssigned</param>
        /// <returns>Count of number Free Address</returns>
        public virtual uint GetNumberOfFreeAddressesOnLink(LinkNode linkNodeToBeAssigned)
        {
            // This is a direct cast, so the node's parent must be a DomainDeviceBase or an
            // InvalidCastException is thrown. The device's family and product pick the address
            // range counted below.
            var device = (Belridor.Gulliver.DomainObjects.DomainDeviceBase)linkNodeToBeAssigned.BelridorParent;
            var deviceFamily = device.DeviceFamilyType;
            var deviceProduct = device.DeviceProductType;

            return GetNumberOfFreeAddressesOnLink(deviceFamily, deviceProduct);
        }

        /// <summary>
        /// Chooses the address range the device may use, then counts the free addresses in it. On
        /// CCA links the range depends on the device: BelridorCca Goal or Sivoia IsVolume may use
        /// only address 1. Sivoia Goal, IsAccessory or IsSecure use addresses 2 to 5. Every other
        /// device uses 6 up to the link's maximum. Other link types use 1 to the maximum. The
        /// default DeviceProduct.Unknown matches neither of the first two CCA branches.
        /// </summary>
        internal uint GetNumberOfFreeAddressesOnLink(DeviceFamily deviceFamily = default,
            DeviceProduct deviceProduct = DeviceProduct.Unknown)
        {
            uint startAddress = 0;
            uint orignalEndAddress = 0;

            if (LinkInfo.LinkType.IsCcaLinkConnection())
            {
                // && binds tighter than ||, so each family is paired with its own product. For
                // example, a Sivoia IsVolume shade matches here and gets the single address 1.
                if (deviceFamily == DeviceFamily.BelridorCca && deviceProduct == DeviceProduct.Goal || deviceFamily == DeviceFamily.Sivoia && deviceProduct == DeviceProduct.IsVolume)
                {
                    startAddress = 1;
                    orignalEndAddress = 1;
                }
                else if (deviceFamily == DeviceFamily.Sivoia &&
                         (deviceProduct == DeviceProduct.Goal || deviceProduct == DeviceProduct.IsAccessory || deviceProduct == DeviceProduct.IsSecure))
                {
                    // Example: for a Sivoia IsAccessory device where addresses 2 and 4 are taken,
                    // the range 2..5 holds four addresses and two are free, so the result is 2.
                    startAddress = 2;
                    orignalEndAddress = 5;
                }
                else
                {
                    startAddress = 6;
                    orignalEndAddress = this.GetMaximumNumberOfLinkNodes();
                }
            }
            else
            {
                startAddress = 1;
                orignalEndAddress = this.GetMaximumNumberOfLinkNodes();
            }

            return GetFreeAddress(startAddress, orignalEndAddress);
        }

        /// <summary>
        /// Gets the Number Of Free Address On passing start and end address 
        /// </summary>
        /// <param name="startAddress">startAddress</param>
        /// <param name="endAddress">endAddress</param>
        /// <returns>Count of number Free Address</returns>
        protected uint GetFreeAddress(uint startAddress, uint endAddress)
        {
            // Returns 0 without scanning when the range starts below 1 or ends past
            // GetMaximumNumberOfLinkNodes(). When startAddress is greater than endAddress the loop
            // never runs, which also gives 0.
            uint freeAddressCount = 0;

            if (startAddress < 1 || endAddress > this.GetMaximumNumberOfLinkNodes())
            {
                return freeAddressCount;
            }

            // Both ends are inclusive. The range 6..10, for example, checks five addresses with
            // IsAddressFree.
            for (uint address = startAddress; address <= endAddress; address++)
            {
                if (IsAddressFree(address))
                {
                    freeAddressCount++;
                }
            }

            return freeAddressCount;
        }

        /// <summary>
        /// Gets all the graphical objects assigned to all the entities in the Link.
        /// </summary>
        /// <returns>All graphical objects assigned to all the entities in the Link</returns>
        public virtual IEnumerable<GraphicalDomainObjectBase> GetAllAssignedGraphicalObjects()
        {
            // Collects graphical objects from three places: the fixture assignments of every
            // switch leg on the link, the sensors on the link queried with SensorTypes.None, and
            // the directly assigned devices.
            List<GraphicalDomainObjectBase> gdoList = new List<GraphicalDomainObjectBase>();
            gdoList.AddRange(this.GetAssignedSwitchLegsOnLink().SelectMany(swl => swl.ObservableFixtureAssignments).SelectMany(fa => fa.GetAssignedGraphicalObjects()));
            gdoList.AddRange(this.GetAssignedSensorsOnLink(Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.None).Select(sensor => sensor.GetAssignedGraphicalObject()));
            gdoList.AddRange(this.GetDirectAssignedDevicesGraphicalObjects());
            // OfType drops the nulls left by sensors without a graphical object. Distinct keeps a
            // graphical object shared by several sources only once.
            return gdoList.OfType<GraphicalDomainObjectBase>().Distinct();
        }

        /// <summary>
        /// Gets direct assigned devices graphical objects of link.
        /// </summary>
        /// <returns>Graphical domain objects list.</returns>
        public IEnumerable<GraphicalDomainObjectBase> GetDirectAssignedDevicesGraphicalObjects()
        {
            List<GraphicalDomainObjectBase> gdoList = new List<GraphicalDomainObjectBase>();
            // Only nodes whose LinkAssignedTo is this link count, and only parents that implement
            // IConnectionOwner give a graphical object.
            gdoList.AddRange((from linkNode in this.GetAssignedLinkNodes() where linkNode.LinkAssignedTo == this select linkNode.BelridorParent).OfType<IConnectionOwner>().Select(co => co.GetAssignedGraphicalObject()));
            // Every power-supply association's parent is cast directly to IConnectionOwner, so a
            // parent that does not implement it throws instead of being skipped.
            gdoList.AddRange((from pSA in this.PowerSupplyLinkAssociations select ((IConnectionOwner)pSA.BelridorParent).GetAssignedGraphicalObject()));
            return gdoList.OfType<GraphicalDomainObjectBase>().Distinct();
        }

        /// <summary>
        /// Gets all the data objects assigned to all the entities in the Link.
        /// </summary>
        /// <param name="includeOwnerLinkNode">Indicates whether link owner should be included in the result.</param>
        /// <returns>All Data objects assigned to all the entities in the Link</returns>
        public IEnumerable<ProjectDomainObjectBase> GetAllAssignedObjects(bool includeOwnerLinkNode = true)
        {
            // Joins the switch legs, the sensors (queried with SensorTypes.None) and the directly
            // assigned devices into one list. Distinct removes an object reached through more than
            // one of these.
            List<ProjectDomainObjectBase> projectDomainObjectList = new List<ProjectDomainObjectBase>();
            projectDomainObjectList.AddRange(this.GetAssignedSwitchLegsOnLink());
            projectDomainObjectList.AddRange(this.GetAssignedSensorsOnLink(Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.None));
            projectDomainObjectList.AddRange(this.GetDirectAssignedDevices(includeOwnerLinkNode));
            return projectDomainObjectList.OfType<ProjectDomainObjectBase>().Distinct();
        }

        /// <summary>
        /// Gets the direct assigned device on link
        /// </summary>
        /// <param name="includeOwnerLinkNode">Indicates whether link owner should be included in the result.</param>
        /// <returns>list of assigned devices/> </returns>
        public IEnumerable<ProjectDomainObjectBase> GetDirectAssignedDevices(bool includeOwnerLinkNode = true)
        {
            List<ProjectDomainObjectBase> directAssignedDevices = new List<ProjectDomainObjectBase>();
            // The owner node is looked up once and used by both filters below. It is only
            // compared, so a null owner just means nothing is excluded.
            LinkNode ownerLinkNode = GetOwnerLinkNode();
            // With includeOwnerLinkNode false, the owner's own node is left out. Nodes assigned to
            // another link are always left out.
            directAssignedDevices.AddRange((from linkNode in GetAssignedLinkNodes()
                                            where linkNode.LinkAssignedTo == this && (includeOwnerLinkNode || linkNode != ownerLinkNode)
                                            select (ProjectDomainObjectBase)linkNode.BelridorParent));

            // A power-supply association is dropped only when owners are excluded and its parent
            // is the same device as the owner node's parent. The ownerLinkNode null test keeps
            // BelridorParent from being read on a missing owner.
            directAssignedDevices.AddRange((from power in PowerSupplyLinkAssociations
                                            where includeOwnerLinkNode || (ownerLinkNode == null) || (power.BelridorParent != ownerLinkNode.BelridorParent)
                                            select (ProjectDomainObjectBase)power.BelridorParent));
            return directAssignedDevices.OfType<ProjectDomainObjectBase>().Distinct();
        }

        /// <summary>
        /// Returns the flag, validating whether a graphical link color association is required
        /// </summary>
        /// <param name="integrity">Integrity setting for validation</param>
        /// <returns>True if a query dialog is to be popped up for link graphical object association</returns>
        public bool IsGraphicalLinkColorAssociationRequired(bool integrity = false)
        {
            // Graphical link colour association is needed only when the link type supports it and
            // the link is not run by a fixture-controller enclosure device.
            bool isGLCARequired = LinkInfo.LinkType.SupportsGraphicalLinkColorAssociation() && !IsFixtureControllerLink();

            if(integrity)
            {
                // In integrity mode the association must also be missing while graphical objects
                // exist. A link that needs association but already has one, or has nothing to
                // associate, gives false.
                return isGLCARequired && IsMissingAssignedGraphicalObject();
            }

            return isGLCARequired;
        }

        /// <summary>
        /// True only when no graphical link colour association is set and the link has at least one
        /// graphical object. An empty list always gives false.
        /// </summary>
        private bool IsMissingAssignedGraphicalObject()
        {
            bool isMissingAssignedGraphicalObject = false;
            var gdoList = GetLinkAssignedGraphicalDomainObjects();

            if(AssociatedGraphicalLinkColorAssociation == null && gdoList.Count > 0)
            {
                isMissingAssignedGraphicalObject = true;
            }

            return isMissingAssignedGraphicalObject;
        }

        private List<GraphicalDomainObjectBase> GetLinkAssignedGraphicalDomainObjects()
        {
            List<GraphicalDomainObjectBase> gdoList;

            // Ballast links take graphical objects from their switch legs and emitters. Other
            // links take them from the directly assigned devices that implement IConnectionOwner,
            // and keep only those not marked deleted.
            if(LinkInfo.LinkType.IsLinkTypeBallast())
            {
                gdoList = this.GetAssignedSwitchLegsOnLink().SelectMany(swl => swl.GetAssignedGraphicalObjects()).ToList();
                gdoList.AddRange(this.GetAssignedEmittersOnLink().SelectMany(swl => swl.GetAssignedGraphicalObjects()).ToList());
            }
            else
            {
                gdoList = (from d in this.GetDirectAssignedDevices().OfType<IConnectionOwner>()
                    select d.GetAssignedGraphicalObject()).OfType<GraphicalDomainObjectBase>().ToList();

                gdoList = gdoList.Where(gdo => !gdo.IsDeleted).ToList();
            }

            return gdoList;
        }

        /// <summary>
        /// True when the owner node's parent is an EnclosureDevice whose type is a PowPak fixture
        /// controller (IsPowPakFC) or RmmDimFc2. A missing owner, or an owner that is not an
        /// enclosure device, gives false.
        /// </summary>
        private bool IsFixtureControllerLink()
        {
            bool isFixtureControllerLink = false;

            LinkNode ownerLinkNode = this.GetOwnerLinkNode();

            if(ownerLinkNode != null)
            {
                var device = ownerLinkNode.BelridorParent as EnclosureDevice;

                if(device != null)
                {
                    if(device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsPowPakFC() || device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.RmmDimFc2)
                    {
                        isFixtureControllerLink = true;
                    }
                }
            }

            return isFixtureControllerLink;
        }

        /// <summary>
        /// Get all link types this link is compatible for convertible based to the type of the devices assigned to link
        /// </summary>
        /// <returns>list of compatible link types for this link</returns>
        internal ReadOnlyCollection<LinkType> GetConvertableLinkTypes()
        {
            // A DIN-rail processor's first link and a shade power link can only become
            // NonSwitchedCCI. Any other link offers the link types listed in its owner node's
            // LinkNodeInfo, and a link without an owner offers none. The list is returned as
            // given, with no deduplication.
            List<LinkType> returnLinkTypes = new List<LinkType>();

            if (IsDinRailProcessorFirstLink || IsShadePowerLink)
            {
                returnLinkTypes.Add(Belridor.Gulliver.InfoObjects.ModelInfo.LinkType.NonSwitchedCCI);
            }
            else
            {
                LinkNode linkNodeToConvert = GetOwnerLinkNode();
                if (linkNodeToConvert != null)
                {
                    returnLinkTypes = linkNodeToConvert.LinkNodeInfo.LinkInfoList.Select(li => li.LinkType).ToList();
                }
            }

            return returnLinkTypes.AsReadOnly();
        }

        /// <summary>
        /// Sets one of the following parent
        /// Domain
        /// ProcessorSystem
        /// </summary>
        /// <param name="parentObjectType"> type of the parent to set</param>
        /// <param name="parentID">Id of the parent</param>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Only a Domain or a ProcessorSystem can be the parent. Each is wrapped in a
            // ReferenceLazyLoad that calls that type's Fetch with parentID when needed. Any other
            // parent type throws BelridorInvalidArgumentException.
            switch (parentObjectType)
            {
                case ObjectType.Domain:
                    SetParent(new ReferenceLazyLoad<uint, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
                    break;
                case ObjectType.ProcessorSystem:
                    SetParent(new ReferenceLazyLoad<uint, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>(parentID, ProcessorSystem.Fetch));
                    break;
                default:
                    throw new BelridorInvalidArgumentException(StringKeys.STR_LOX_DOS_310, parentObjectType, ObjectType);
                    
            }
        }

        /// <summary>
        /// Returns true when the daylight-sensor count on this link has reached or passed
        /// LinkInfo.MaxDaylightSensorsProgrammedOnEcoLoop. The limit is read from LinkInfo rather
        /// than fixed in code. The check applies only to Quantum, stand-alone or myRoom products,
        /// only on EcoSystemLoop links, and only when the requested types include
        /// DaylightPhotosensor or Phototransistor. Otherwise the result is false. The count it
        /// calls rebuilds daylightSensorsOnLoop as a side effect.
        /// </summary>
        public bool HasMoreThan16DaylightSensorsProgrammed(Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes sensortypes)
        {
            bool lessThan16 = false;
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {

                if (this.LinkInfo.LinkType == LinkType.EcoSystemLoop)
                {
                    if (((sensortypes & Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.DaylightPhotosensor) > 0) || ((sensortypes & Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.Phototransistor) > 0))
                    {
                        if (this.CountDaylightSensorsProgrammedOnEcoSystemLoop(sensortypes) >= this.LinkInfo.MaxDaylightSensorsProgrammedOnEcoLoop)
                        {
                            lessThan16 = true;
                        }
                    }
                }
            }
            return lessThan16;
        }

        /// <summary>
        /// Tells whether adding this sensor would go over the limit. The result is false when the
        /// limit is not reached, or when it is reached but the sensor is already among the counted
        /// sensors. So a sensor that was already counted never trips the limit again.
        /// </summary>
        public bool HasMoreThan16DaylightSensorsProgrammed(Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes sensortypes, Belridor.Gulliver.DomainObjects.Sensor sensor)
        {
            // The overload call comes before the Contains check and refreshes
            // daylightSensorsOnLoop through the count, so Contains sees the current loop contents.
            // When the first call returns false, the || short-circuits and the collection is not
            // read.
            if (!HasMoreThan16DaylightSensorsProgrammed(sensortypes)
               || (HasMoreThan16DaylightSensorsProgrammed(sensortypes) && daylightSensorsOnLoop.Contains(sensor)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get the no of daylight sensors programmed/associated in the loop.
        /// To get the accurate daylight count same method used in HomeViewModel
        /// </summary>
        /// <param name="sensortypes"></param>
        /// <returns>No of daylight sensor associated</returns>
        /// <remarks>
        /// This Method was revamped to fix
        /// IS-26776: Number of Daylight Sensor check and warning is not accurate. 
        /// Note: Eco Loop alone needs special handling as Daylight sensors can be connected to two different loops.
        /// </remarks>
        public int CountDaylightSensorsProgrammedOnEcoSystemLoop(Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes sensortypes)
        {
            int count = 0;

            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {

                if (this.LinkInfo.LinkType == LinkType.EcoSystemLoop)
                {
                    if (((sensortypes & Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.DaylightPhotosensor) > 0) || ((sensortypes & Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.Phototransistor) > 0))
                    {
                        //PC-56500: Counting Daylight sensors for link is delayed after Eco Loop Manual Assignment
                        //Doing the below for resetting the daylight sensor collection
                        daylightSensorsOnLoop = new Collection<Sensor>();
                        // The dictionary keys on area, so each area's sensors are scanned only
                        // once even when several devices in that area sit on the loop.
                        var areaCollection = new Dictionary<Area, List<Sensor>>();
                        IList<LinkNode> assignedDevices = GetAssignedLinkNodes();
                        foreach (LinkNode linknode in assignedDevices)
                        {
                            // Owner nodes are skipped, and every other node contributes the area
                            // its device belongs to. All qualifying sensors of that area are
                            // counted, whether or not they are on this loop.
                            if (linknode.LinkNodeInfo.IsLinkOwner == false)
                            {
                                var childOfLinknode = (DomainDeviceBase)linknode.BelridorParent;
                                Area area = (Area)childOfLinknode.GetAncestorObject(ObjectType.Area);
                                if (!areaCollection.Keys.Contains(area))
                                {
                                    // A daylight photosensor qualifies when it has at least one
                                    // device-sensor association. A phototransistor qualifies when
                                    // SensorConnectionAssignedTo is set. Sensors of other types
                                    // never qualify.
                                    var sensorCollection = area.GetSensors().Where(s =>
                                    (((s.SensorInfo.SensorTypes & Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.DaylightPhotosensor) > 0 && s.GetAssignedDeviceSensorAssociation().Count != 0)
                                    || ((s.SensorInfo.SensorTypes & Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.Phototransistor) > 0 && s.SensorConnectionAssignedTo != null)))
                                    .ToList();
                                    areaCollection.Add(area, sensorCollection);
                                    // Contains keeps each sensor once in the shared collection.
                                    // Example: two loop devices in area A with three qualifying
                                    // sensors and one device in area B with two gives a count of
                                    // 5, with area A scanned once.
                                    foreach (Sensor sensor in areaCollection[area])
                                    {
                                        if (!daylightSensorsOnLoop.Contains(sensor))
                                        {
                                            daylightSensorsOnLoop.Add(sensor);
                                        }
                                    }
                                }
                            }
                        }
                        count = daylightSensorsOnLoop.Count;
                    }
                }
            }
            // When the product, link type or sensor-type checks fail, the count stays 0 and
            // daylightSensorsOnLoop is not rebuilt.
            return count;
        }

    }
}
