/*
 * Puts a switch leg (a circuit of fixtures or shades) onto a wired link and takes it off again. It
 * also exposes values read from its fixtures and keeps its emergency device and feed data current.
 * Assigning to a link first asks the area for a new enclosure sized to the ballast interface or
 * shade model, and binds this switch leg to that enclosure's first controller. It then hands the
 * enclosure's link nodes to the link. Rebuilding the link association deletes and recreates that
 * enclosure, so the address, sensors, link colour, serial number state and zone control UI
 * handlers are saved first and put back on the new device. The emergency device calculation picks
 * the controller by link state and then refreshes the default emergency graphical objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.ELCD;
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class SwitchLeg : AssignableObjectBase, ILampSettingsContainerOwner, IObjectActivationState, IZonable, IDomainObject, INotifyPropertyChanged, INotifyPropertyChanging, IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>, IAssociationObject<IZonable, Zone>, IAssociationObject<IZonable, ZonableControllerBase>, IDaylightable, IAssociationObject<IDaylightable, GainGroup>, IAssignableObject, IBelridorCloudSyncable, IMyProjectSyncable, IEmergencyLoad
    {
        #region Public Properties

        /// <summary>
        /// Builds an AssignToLinkCommand for this switch leg, link and address and executes it
        /// straight away, so the assignment runs through the command object.
        /// </summary>
        public virtual void AssignSwitchLegToLink(Link link, uint? addressOnLink)
        {
            AssignToLinkCommand assignToLinkCommand = new AssignToLinkCommand(this, link, addressOnLink);
            assignToLinkCommand.Execute();
        }

        /// <summary>
        /// Only the first fixture assignment decides the load type. With no fixture assignments the
        /// method does nothing. With a load that is neither lighting nor ShadeClass it throws
        /// before anything changes. Passing the link into enclosure creation lets a default ballast
        /// interface be chosen for that link's type.
        /// </summary>
        internal void AssignToLinkInternal(Link link, uint? addressOnLink)
        {
            Fixture mainFixture = null;
            if (ChildFixtureAssignments.Count > 0)
            {
                mainFixture = ChildFixtureAssignments[0].AssignedFixture;
            }

            if (mainFixture != null)
            {
                if ((mainFixture.CurrentLoadTypePropertiesType.IsLighting()) ||
                    (mainFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.ShadeClass))
                {
                    CreateEnclosureForSwitchLegs(link);
                    // Stays null when enclosure creation made nothing, for example with no
                    // matching interface. Then no nodes reach the link and the emergency device
                    // data is left as it was.
                    if (ZonableControllerAssignedTo != null)
                    {
                        ((EnclosureDevice)ZonableControllerAssignedTo.BelridorParent).GetLinkNodes().
                            ForEach(linkNode =>
                                        {
                                            //Use  the address specified for the first switchleg
                                            if (addressOnLink.HasValue)
                                            {
                                                link.AssignLinkNode(linkNode, addressOnLink);
                                                // The nullable address is captured by the lambda, so
                                                // each node gets the next address in turn. Starting
                                                // at 5 with two link nodes gives addresses 5 and 6.
                                                // Without an address the link picks one for each
                                                // node.
                                                addressOnLink += 1;
                                            }
                                            else
                                            {
                                                link.AssignLinkNode(linkNode);
                                            }                                            
                                        }
                                    );
                        // Runs after the nodes are on the link, because the emergency device
                        // calculation uses IsAssignedToLink to pick between the communications
                        // master and the enclosure device.
                        UpdateELCDInfo();
                    }
                }
                else
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.MessageString_Workbench_NotLightingLoadType);
                }
            }
        }

        internal void UpdateSwitchLegLinks()
        {
            UpdateSwitchLegLinks(true);
        }

        /// <summary>
        /// Rebuilds the link association only for Window enclosures or shade switch legs; every
        /// other case returns without change. Removing the switch leg from the link deletes its
        /// enclosure. So everything that lives on the old device or node is read first, and
        /// afterwards it is applied to whichever device the re-association created. The flag is
        /// passed through to UnassignFromLink and decides whether the chosen ballast interface
        /// survives the round trip.
        /// </summary>
        private void UpdateSwitchLegLinks(Boolean clearBallastInterface)
        {
            Dictionary<SensorTypes, Sensor> assignedSensorsInfo = new Dictionary<SensorTypes, Sensor>();
            bool needToReAssociateOnLink = false;

            // A switch leg without a controller, or whose controller's parent is not an enclosure
            // device, has no link nodes to rebuild.
            if (this.ZonableControllerAssignedTo == null) { return; }
            EnclosureDevice enclosureDevice = this.ZonableControllerAssignedTo.BelridorParent as EnclosureDevice;
            if (enclosureDevice == null) { return; }

            EnclosureInfo enclosureInfo = enclosureDevice.ModelInfo.EnclosureInfo;

            bool isShadeSwitchLeg = this is ShadeSwitchLeg;

            if (enclosureInfo != null && (enclosureInfo.EnclosureType == EnclosureType.Window || isShadeSwitchLeg))
            {
                needToReAssociateOnLink = true;
            }

            if (needToReAssociateOnLink)
            {
                LinkNode linkNode = null;
                // The first node that is not the link master is taken as this switch leg's own
                // node on the link. Its link and address are what get restored.
                foreach(LinkNode node in enclosureDevice.GetLinkNodes())
                {
                    if (!node.IsLinlorneRen)
                    {
                        linkNode = node;
                        break;
                    }
                }

                // Read before unassigning, because the unassign deletes the enclosure that owns
                // this node.
                Link link = linkNode.LinkAssignedTo;
                
                //Temporarily copy assigned sensor information here as information will be lost when we change the associations
                if (linkNode.LinkAssignedTo != null)
                {
                    //Save Link adress & serial number state.
                    uint linkAddress = linkNode.AddressOnLink.Value;
                    // Captured now because the device holding this state is deleted during
                    // re-association.
                    SerialNumberState serialNumberState = enclosureDevice.SerialNumberState;
                
                    // Sensor assignments are kept per sensor type so that they can be rebuilt on
                    // the replacement device.
                    assignedSensorsInfo = enclosureDevice.GetAssignedSensorsForDevice();
                
                    GraphicalLinkColorAssociation tempGraphicalLinkColorAssociation = link.AssociatedGraphicalLinkColorAssociation;  // Needed to Retain the Link color association from GLCA

                    // The check reads only the first zone control UI, but the handlers of all of
                    // them are detached. They are attached again by the same check once the switch
                    // leg is back on the link.
                    if (AssociatedZone != null && AssociatedZone.GetAssignedZoneControlUIs().Count > 0 && AssociatedZone.GetAssignedZoneControlUIs()[0].ShouldSwitchLegBeAssignedOnLink(this))
                    {
                        //Unsubscribe ZoneControlUI event from Switchleg propertychange so that zone will not subscribed 2X
                        foreach (ZoneControlUI zoneControlUI in AssociatedZone.GetAssignedZoneControlUIs())
                        {
                            PropertyChanged -= zoneControlUI.AssignedSwitchLeg_PropertyChanged;
                        }
                    }
                    // Shade switch legs rebuild through their own UpdateSwitchlegs instead of the
                    // unassign and reassign steps below.
                    if (isShadeSwitchLeg)
                    {
                        ((ShadeSwitchLeg)this).UpdateSwitchlegs();
                    }
                    else
                    {
                        //Unassign from current link before re-associating
                        UnassignFromLink(clearBallastInterface);

                        // The load's list of compatible ballast link types drives both steps
                        // below. The first step may change the owner node's link type, and the
                        // second decides whether the switch leg goes back onto the link at all.
                        List<LinkType> compatibleBallastLinkTypes = LoadType.GetCompatibleBallastLinkTypes();
                        // Taken from the saved link object, because this switch leg's own node no
                        // longer exists at this point.
                        LinkNode ownerLinkNode = link.GetOwnerLinkNode();

                        //If the link is T4Base and Switchleg load supports Neon. Update link output to T4Neon node.
                        if (compatibleBallastLinkTypes.Contains(link.LinkInfo.LinkType))
                        {
                            // The order of the load's compatible types sets the preference. The
                            // first type that the owner node accepts is chosen.
                            LinkType linkType = compatibleBallastLinkTypes.FirstOrDefault(lt => ownerLinkNode.IsCompatibleWithLinkType(lt));

                            if (linkType != LinkType.None)
                            {
                                // Changing the owner node's link type can leave the node on a
                                // different link object. That is why the link is read again from
                                // the node afterwards.
                                if (linkType != ownerLinkNode.LinkType)
                                {
                                    ownerLinkNode.LinkType = linkType;
                                }
                                //Update Link Object to newly added link
                                link = ownerLinkNode.LinkAssignedTo;
                            }
                        }

                        //If the load supports the current link type then it already will have output LinkNode compatible to current link type.
                        //Associate to link by passing addressOnLink that we retain prior to unassociation
                        if (compatibleBallastLinkTypes.Contains(link.LinkInfo.LinkType))
                        {
                            // Reuses the address saved before unassigning, so the switch leg gets
                            // its old place on the link. If the link type is still incompatible,
                            // the switch leg stays off the link, and the restore steps below apply
                            // only to what exists.
                            AssignToLink(link, linkAddress);
                        }
                    }
                    
                    //UnAssociation and ReAssociation of Switchleg will recreate ZonableControllerAssignedTo (Due to CreateEnclosure), hence updating the EnclosureDevice
                    if (ZonableControllerAssignedTo == null) { return; }
                    // Read again because the reassignment created a new enclosure device. The
                    // earlier reference points to the deleted one.
                    enclosureDevice = this.ZonableControllerAssignedTo.BelridorParent as EnclosureDevice;
                    if (enclosureDevice == null) { return; }

                    //Reassign sensors on new device from saved sensor info
                    enclosureDevice.ReassignSensorsOnNewDevice(assignedSensorsInfo);

                    //Link Graphical color association should be retained as its lost during the Re-Association of the Ballast link via assignswitchlegtolink()
                    RetainLinkColorAssociationOnLinkUpdate(tempGraphicalLinkColorAssociation);

                    //Retain Serial number state if switchleg got associated to link before re-assigning it.
                    if (IsAssignedToLink && serialNumberState == SerialNumberState.Verified)
                    {
                        // Only a Verified state is restored, and only when the switch leg actually
                        // ended up on a link again.
                        enclosureDevice.SetProperty("SerialNumberState", serialNumberState);
                    }
                    
                    if (AssociatedZone != null && AssociatedZone.GetAssignedZoneControlUIs().Count > 0 && AssociatedZone.GetAssignedZoneControlUIs()[0].ShouldSwitchLegBeAssignedOnLink(this))
                    {
                        //Subscribe the Zonecontrol UI event for property change when switchleg gets associated
                        foreach (ZoneControlUI zoneControlUI in AssociatedZone.GetAssignedZoneControlUIs())
                        {
                            // Attached again only after the re-association, so handlers do not
                            // fire while the switch leg is being rebuilt.
                            PropertyChanged += zoneControlUI.AssignedSwitchLeg_PropertyChanged;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the name and colour from the saved association onto the one this switch leg now
        /// has. This only happens when both exist and are different objects. Afterwards it redraws
        /// the graphical object of the ballast link's connection owner. A null association on
        /// either side, or the same object on both, leaves everything as it is.
        /// </summary>
        internal void RetainLinkColorAssociationOnLinkUpdate(GraphicalLinkColorAssociation oldGraphicalLinkColorAssociation)
        {
            GraphicalLinkColorAssociation newGraphicalLinkColorAssociation = AssociatedGraphicalLinkColorAssociation;
            if (oldGraphicalLinkColorAssociation != null && newGraphicalLinkColorAssociation != null && oldGraphicalLinkColorAssociation != newGraphicalLinkColorAssociation)
            {
                newGraphicalLinkColorAssociation.Name = oldGraphicalLinkColorAssociation.Name;
                newGraphicalLinkColorAssociation.LinkColorInfo = oldGraphicalLinkColorAssociation.LinkColorInfo;
                //Update GDO data only for List of Loads
                GraphicalDomainObjectBase ballastgdo = this.AssociatedBallastLink.ConnectionOwner.GetAssignedGraphicalObject();
                if (ballastgdo != null) { ballastgdo.UpdateGraphicalData(true); }
            }
        }

        /// <summary>
        /// Creates the enclosure without a link, so any default ballast interface is chosen without
        /// a link type to guide it.
        /// </summary>
        protected void CreateEnclosureForSwitchLegs()
        {
            CreateEnclosureForSwitchLegs(null);
        }

        /// <summary>
        /// Chooses what to build from the first fixture. For lighting it tries, in order: the
        /// fixture's ballast interface with enclosure data; for smart loads, the fixture's ballast
        /// data; otherwise this switch leg's own ballast interface. The three shade load types
        /// build from the shade fixture's model data. Other load types create nothing. This switch
        /// leg then goes on the first controller of the first enclosure device, and group members
        /// may fill the spare controllers.
        /// </summary>
        protected void CreateEnclosureForSwitchLegs(Link link)
        {
            Fixture mainFixture = null;
            if (ChildFixtureAssignments.Count > 0)
            {
                mainFixture = ChildFixtureAssignments[0].AssignedFixture;
            }

            if (mainFixture != null)
            {
                if ((mainFixture.CurrentLoadTypePropertiesType.IsLighting()) ||
                    (mainFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.ShadeClass) ||
                    (mainFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.ELVIncandescentShade) ||
                    (mainFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.IncandescentConstantPowerShade))
                {
                    Enclosure newEnclosure = null;

                    if (mainFixture.CurrentLoadTypePropertiesType.IsLighting())
                    {                        
                        if (mainFixture.BallastInterface != null && mainFixture.BallastInterface.EnclosureInfo != null)
                        {
                            newEnclosure = ((Area)(GetAncestorObject(ObjectType.Area))).AddNewEnclosureForCalculatedInterface(mainFixture.BallastInterface);
                        }
                        else if (mainFixture.LoadType.IsSmartLoadType() && mainFixture.BallastInfo != null && mainFixture.BallastInfo.EnclosureInfo != null)
                        {
                            newEnclosure = ((Area)(GetAncestorObject(ObjectType.Area))).AddNewEnclosureForCalculatedInterface(mainFixture.BallastInfo);
                        }
                        else
                        {
                            // A default is filled in only when none is set, so an interface kept
                            // by UnassignFromLink(false) is reused here unchanged.
                            if (BallastInterface == null)
                            {
                                var interfaceData = GetDefaultBallastInterface(link);
                                this.BallastInterface = interfaceData;
                            }
                            newEnclosure = ((Area)(GetAncestorObject(ObjectType.Area))).AddNewEnclosureForCalculatedInterface(BallastInterface);
                        }

                    }
                    else if (mainFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.ShadeClass || mainFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.ELVIncandescentShade || mainFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.IncandescentConstantPowerShade)
                    {
                        newEnclosure = ((Area)(GetAncestorObject(ObjectType.Area))).AddNewEnclosure((mainFixture as ShadeFixture).GetModelInfo());
                    }


                    if (newEnclosure != null)
                    {
                        // Only the first enclosure device, and below it the first controller,
                        // receive this switch leg.
                        EnclosureDevice enclosureDevice = newEnclosure.GetEnclosureDevices()[0];
                        if (enclosureDevice != null)
                        {
                            SwitchLegController switchLegController = enclosureDevice.GetSwitchLegControllers()[0];
                            if (switchLegController != null)
                            {
                                //associating current SwitchLeg with the SwitchLegController
                                switchLegController.AssignSwitchLeg(this);

                                //checking whether the current SwitchLeg is associated to any switchleg group to auto-associate other switchlegs of the switchleg group (SwitchLegGroup) to the current enclosuredevice(EnclosureDevice).
                                if (GetAssociatedSwitchLegGroups().Any())
                                {
                                    // Spare controllers are filled in order. Each takes the first
                                    // group member that is not this switch leg, whose ballast data
                                    // contains the main fixture's, that has no controller yet, and
                                    // that the controller reports it can take.
                                    enclosureDevice.GetSwitchLegControllers().Where(swlController => swlController.AssignedSwitchLeg == null).ForEach(swlctlr =>
                                    {
                                        var matchingSwitchLeg = GetAssociatedSwitchLegGroups().SelectMany(swg => swg.GetAssociatedSwitchLegs()).Where(swl => 
                                        swl != this && swl.BallastInfo.Contains(mainFixture.BallastInfo) && swl.ZonableControllerAssignedTo == null &&
                                        swlctlr.CanAssignSwitchLeg(swl, true))
                                        .FirstOrDefault();

                                        if (matchingSwitchLeg != null)
                                        {
                                            swlctlr.AssignSwitchLeg(matchingSwitchLeg);
                                        }                                        
                                    });
                                }
                                // Shade assignments change the area's mix of shade items, so the
                                // area checks them against its shade item types.
                                if (this is ShadeSwitchLeg)
                                {
                                    // To validate ElectricWindShade Requirement no. 4_2.2.1
                                    // To validate NLO Requirement no. 3.4
                                    ((Area)(GetAncestorObject(ObjectType.Area))).ValidateAreaItemType(true, AreaItemType.Shades, AreaItemType.ManualShades, AreaItemType.AlenaDrapery, AreaItemType.NLOShade);
                                }

                                // Raised after all controllers are filled, so listeners see the
                                // finished enclosure at once.
                                enclosureDevice.RaisePropertyChangeAndMarkDirty("ModelInfo");
                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when the controller's parent is an enclosure device of one of the listed
        /// types. Those are the types that DeleteAssociatedEnclosure deletes as a whole enclosure.
        /// No controller, another parent type, or any other device type gives false.
        /// </summary>
        private bool IsEnclosureCreated()
        {
            bool isEnclosureCreated = false;
            if (this.ZonableControllerAssignedTo?.BelridorParent is EnclosureDevice enclosureDevice)
            {
                switch (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
                {
                    case EnclosureDeviceType.EL104WH:
                    case EnclosureDeviceType.PL102W:
                    case EnclosureDeviceType.EL10UVW:
                    case EnclosureDeviceType.EL216Ballast:
                    case EnclosureDeviceType.T5PlusBallast:
                    case EnclosureDeviceType.T8PlusBallast:
                    case EnclosureDeviceType.EcoSystemBallast:
                        isEnclosureCreated = true;
                        break;
                    default:
                        break;
                }
            }
            return isEnclosureCreated;
        }

        /// <summary>
        /// The public form always clears the ballast interface. The private overload lets
        /// UpdateSwitchLegLinks keep it for the reassignment that follows.
        /// </summary>
        public void UnassignFromLink()
        {
            UnassignFromLink(true);
        }

        /// <summary>
        /// Uses the same first-fixture rule as assignment. With no fixtures it does nothing, and
        /// with a load that is neither lighting nor ShadeClass it throws before deleting anything.
        /// </summary>
        private void UnassignFromLink(bool clearBallastInterface)
        {
            Fixture mainFixture = null;
            if (ChildFixtureAssignments.Count > 0)
            {
                mainFixture = ChildFixtureAssignments[0].AssignedFixture;
            }

            if (mainFixture != null)
            {
                if ((mainFixture.CurrentLoadTypePropertiesType.IsLighting()) ||
                    (mainFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.ShadeClass))
                {                    
                    DeleteAssociatedEnclosure();
                    if (clearBallastInterface)
                    {
                        BallastInterface = null;
                    }
                }
                else
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.MessageString_Workbench_NotLightingLoadType);
                }
            }
        }

        /// <summary>
        /// For the listed enclosure types it deletes the enclosure holding the controller's device,
        /// but only when the controller, device and enclosure all exist and none is already
        /// deleted. For any other device only this switch leg is unassigned, and the device
        /// remains.
        /// </summary>
        protected void DeleteAssociatedEnclosure()
        {
            if (IsEnclosureCreated())
            {
                if (ZonableControllerAssignedTo != null &&
                    ZonableControllerAssignedTo.IsDeleted == false &&
                    ZonableControllerAssignedTo.BelridorParent != null &&
                    ZonableControllerAssignedTo.BelridorParent.IsDeleted == false &&
                   ZonableControllerAssignedTo.BelridorParent.BelridorParent != null &&
                   ZonableControllerAssignedTo.BelridorParent.BelridorParent.IsDeleted == false)
                {
                    // The controller's grandparent is the enclosure, so deleting it removes the
                    // device and its link nodes together.
                    ZonableControllerAssignedTo.BelridorParent.BelridorParent.Delete();
                }
            }
            else
            {
                this.ZonableControllerAssignedTo?.UnassignZonable(this);
            }
        }

        /// <summary>
        /// Derived only from the load type through the load type reference, not stored on the
        /// switch leg.
        /// </summary>
        public override ControlType ControlType
        {
            get
            {
                return LoadTypeReference.Instance.GetControlTypeForGivenLoadType(LoadType);
            }
        }

        /// <summary>
        /// This and the following fixture settings read from the first fixture assignment, so they
        /// need at least one assignment. The setters write through SetProperty under the property
        /// name and do not write to the fixture the getters read.
        /// </summary>
        public VoltageTypes Voltage
        {
            get
            {
                return ChildFixtureAssignments[0].AssignedFixture.Voltage;
            }
            set
            {
                this.SetProperty("Voltage", value);
            }
        }

        public PhaseControl PhaseControl
        {
            get
            {
                return ChildFixtureAssignments[0].AssignedFixture.PhaseControl;
            }
            set
            {
                this.SetProperty("PhaseControl", value);
            }
        }

        public bool VoltageCompensationAlgorithm
        {
            get
            {
                return ChildFixtureAssignments[0].AssignedFixture.VoltageCompensationAlgorithm;
            }
            set
            {
                this.SetProperty("VoltageCompensationAlgorithm", value);
            }
        }

        public bool SoftStart
        {
            get
            {
                return ChildFixtureAssignments[0].AssignedFixture.SoftStart;
            }
            set
            {
                this.SetProperty("SoftStart", value);
            }
        }

        public Slushing Slushing
        {
            get
            {
                return ChildFixtureAssignments[0].AssignedFixture.Slushing;
            }
            set
            {
                this.SetProperty("Slushing", value);
            }
        }

        public SoftwarePll SoftwarePll
        {
            get
            {
                return ChildFixtureAssignments[0].AssignedFixture.SoftwarePll;
            }
            set
            {
                this.SetProperty("SoftwarePll", value);
            }
        }

        public byte JogTime
        {
            get
            {
                return ChildFixtureAssignments[0].AssignedFixture.JogTime;
            }
            set
            {
                this.SetProperty("JogTime", value);
            }
        }

        public byte TimeToOff
        {
            get
            {
                return ChildFixtureAssignments[0].AssignedFixture.TimeToOff;
            }
            set
            {
                this.SetProperty("TimeToOff", value);
            }
        }

        public InterlockDelay InterlockDelay
        {
            get
            {
                return ChildFixtureAssignments[0].AssignedFixture.InterlockDelay;
            }
            set
            {
                this.SetProperty("InterlockDelay", value);
            }
        }

        public JogToLatchTime JogToLatchTime
        {
            get
            {
                return ChildFixtureAssignments[0].AssignedFixture.JogToLatchTime;
            }
            set
            {
                this.SetProperty("JogToLatchTime", value);
            }
        }

        /// <summary>
        /// Distinct lamp types in first-seen order, counting only fixtures with a lighting load.
        /// Shade fixtures add nothing, so a shade-only switch leg gives an empty list.
        /// </summary>
        public ReadOnlyCollection<LampType> FixtureLampType
        {
            get
            {
                List<LampType> lampTypes = new List<LampType>();
                foreach (var fixtureAssignment in ChildFixtureAssignments)
                {
                    if ((fixtureAssignment.AssignedFixture.CurrentLoadTypePropertiesType.IsLighting()) && (!lampTypes.Contains(fixtureAssignment.AssignedFixture.FixtureLampType)))
                    {
                        lampTypes.Add(fixtureAssignment.AssignedFixture.FixtureLampType);
                    }
                }
                return lampTypes.AsReadOnly();
            }
        }

        /// <summary>
        /// Distinct fixture names over all assignments, in first-seen order. Two assignments of the
        /// same fixture name count once.
        /// </summary>
        public ReadOnlyCollection<string> AssignedFixtureNames
        {
            get
            {
                List<string> assignedFixtureNames = new List<string>();
                foreach (var fixtureAssignment in ChildFixtureAssignments)
                {
                    if (!assignedFixtureNames.Contains(fixtureAssignment.AssignedFixture.Name))
                    {
                        assignedFixtureNames.Add(fixtureAssignment.AssignedFixture.Name);
                    }
                }
                return assignedFixtureNames.AsReadOnly();
            }
        }

        /// <summary>
        /// Distinct per-fixture wattages, not totals. Assignments of 50 W, 50 W and 75 W fixtures
        /// give [50, 75].
        /// </summary>
        public ReadOnlyCollection<uint> Wattage
        {
            get
            {
                List<uint> fixtureWattage = new List<uint>();
                foreach (var fixtureAssignment in ChildFixtureAssignments)
                {
                    if (!fixtureWattage.Contains(fixtureAssignment.AssignedFixture.FixtureWattage))
                    {
                        fixtureWattage.Add(fixtureAssignment.AssignedFixture.FixtureWattage);
                    }
                }                
                return fixtureWattage.AsReadOnly();
            }
        }

        /// <summary>
        /// Sums each assignment's total wattage. With assignments totalling 100 and 150 the result
        /// is 250, and with no assignments it is 0.
        /// </summary>
        public uint TotalWattage
        {
            get
            {
                uint totalWatts = 0;
                foreach (var fixtureAssignment in ChildFixtureAssignments)
                {
                    totalWatts += fixtureAssignment.TotalWattage;
                }
                return totalWatts;
            }
        }

        /// <summary>
        /// Sums the fixture counts of all assignments. Assignments of 4 and 6 fixtures give 10.
        /// </summary>
        public uint TotalFixtureQuantity
        {
            get
            {
                uint totalFixtures = 0;
                foreach (var fixtureAssignment in ChildFixtureAssignments)
                {
                    totalFixtures += fixtureAssignment.NumberOfFixtures;
                }
                return totalFixtures;
            }
        }
        #endregion


        #region Public Methods

        /// <summary>
        /// Forwards to the controller's parent device when that parent is a DomainDeviceBase. With
        /// no controller, or any other parent type, nothing happens.
        /// </summary>
        internal void UpdateLoadInterface()
        {
            var domainDevice = this.ZonableControllerAssignedTo?.BelridorParent as DomainDeviceBase;
            domainDevice?.UpdateLoadInterface();
        }

        /// <summary>
        /// Forwards only when the controller's parent is an enclosure device. With no controller,
        /// or any other parent type, nothing happens.
        /// </summary>
        internal void UpdateSelectedFeed()
        {
            if (this.ZonableControllerAssignedTo?.BelridorParent is EnclosureDevice enclosureDevice)
            {
                enclosureDevice.UpdateSelectedFeed();
            }
        }

        /// <summary>
        /// Keeps the previous emergency device id (0 when none) and resets it to 0. So it ends as 0
        /// whenever no emergency device is needed. The controller used is the communications master
        /// while the switch leg is on a link, otherwise the enclosure device. A standalone
        /// EcoSystem load is calculated as the zero EcoSystem type. Graphical objects refresh only
        /// on a forced update or a changed id. A previous id of 12 that becomes 0 triggers the
        /// refresh, and 12 staying 12 does not.
        /// </summary>
        internal void UpdateELCDInfo(bool forceUpdateGDO = false)
        {
            uint lastAssignedELCD = lazyLoadedELCDModelInfoID.HasValue ? lazyLoadedELCDModelInfoID.Value : 0;
            lazyLoadedELCDModelInfoID = 0;
            if (ShouldGenerateALCR())
            {
                // ShouldGenerateALCR returned true only with a communications master present, so
                // the controller is known to exist here.
                DomainDeviceBase controller = this.IsAssignedToLink ? (DomainDeviceBase)this.ZonableControllerAssignedTo.CommunicationsMasterDevice : (DomainDeviceBase)this.ZonableControllerAssignedTo.BelridorParent;
                if (controller.IsELCDRequired())
                {
                    ZoneParameters zoneParameters = GetZoneParameters();
                    // FB-92842 - ECO should not be considered as network load for ELCD calculation, hence setting loadtype to zero if the ECO is standalone.
                    if (LoadType == LoadType.EcoSystem && !this.IsAssignedToLink)
                    {
                        zoneParameters.LoadType = LoadType.EcoSystem_Zero_;
                    }
                    ModelInfo resultingELCD = ELCDCalculator.GetELCDDeviceModelInfo(zoneParameters, controller.IsEmergencyController);
                    lazyLoadedELCDModelInfoID = resultingELCD?.Id ?? 0;
                }
            }
            // The field was set at the start of this method, so it always has a value here.
            if (forceUpdateGDO || lastAssignedELCD != this.lazyLoadedELCDModelInfoID.Value)
            {
                //This is a proper ELCD change. Update applicable GDOs
                UpdateDefaultGraphicalObjectELCD(isNotificationRequired: true);
                return;
            }

        }

        /// <summary>
        /// Gathers the graphical objects whose default emergency marking may change. For an
        /// EcoSystem switch leg on a ballast link, these are the objects of every EcoSystem switch
        /// leg on that link, so they are handled together. Objects passed in are cleared and
        /// redrawn first. Then each current default is cleared, redrawn if it is not marked
        /// emergency or the connection representative changed, or only cleared if it is emergency
        /// but no device is generated any more. Last, every gathered object works out its default
        /// again.
        /// </summary>
        internal void UpdateDefaultGraphicalObjectELCD(IEnumerable<GraphicalDomainObjectBase> resetDefaultELCDForGDOs = null, bool isConnectionRepresentativeUpdated = false, bool isNotificationRequired = false)
        {
            IEnumerable<GraphicalDomainObjectBase> sourceGraphicalObjects;
            if (this.LoadType.IsEcoSystem() == false || this.AssociatedBallastLink == null)
            {
                sourceGraphicalObjects = GetAssignedGraphicalObjects();
            }
            else
            {
                //ECO switchleg, if assigned to ballast then collect all GDO of ECO switchlegs on ballastlink
                sourceGraphicalObjects = this.AssociatedBallastLink.GetAssignedSwitchLegsOnLink(true).Where
                                                        (swl => swl.LoadType.IsEcoSystem()).
                                                        SelectMany(swl => swl.GetAssignedGraphicalObjects());
            }

            // Built into a list once, so the query is not run again for both passes below.
            List<GraphicalDomainObjectBase> updateGraphicalObjects = sourceGraphicalObjects.ToList();

            if (resetDefaultELCDForGDOs != null)
            {
                //Reset those GDO which ae no longer ELC supporting.
                resetDefaultELCDForGDOs.Where(gdo => gdo.IsDefaultGraphicalObjectForELCD()).ForEach(gdo =>
                {
                    gdo.ResetDefaultGDOForELCD();
                    gdo.UpdateGraphicalData(true);
                });
            }

            //Reset Default Emergency GDOs
            updateGraphicalObjects.Where(gdo => gdo.IsDefaultGraphicalObjectForELCD()).ForEach(gdo =>
            {
                if (gdo.IsSetAsEmergengy() == false || isConnectionRepresentativeUpdated)
                {
                    gdo.ResetDefaultGDOForELCD();
                    gdo.UpdateGraphicalData(true);
                }
                else
                {
                    if (!this.ShouldGenerateALCR())
                    {
                        gdo.ResetDefaultGDOForELCD();
                    }
                }
            });

            updateGraphicalObjects.ForEach(gdo => gdo.UpdateDefaultGDOForELCD(isNotificationRequired));
        }

        /// <summary>
        /// False whenever there is no communications master. When this switch leg has graphical
        /// objects, only fixtures that support ALCR and have a graphical object marked emergency
        /// count. Without any graphical objects, it needs a fixture that supports ALCR and an
        /// emergency mode type.
        /// </summary>
        private bool ShouldGenerateALCR()
        {
            bool shouldGenerateALCR = false;
            if (this.ZonableControllerAssignedTo?.CommunicationsMasterDevice != null)
            {
                shouldGenerateALCR = GetAssignedGraphicalObjects().Any() ?
                //have emergency GDOs only emergency fixture count matters
                this.ObservableFixtureAssignments.Any(fa => fa.AssignedFixture.SupportsALCR && fa.GetAssignedGraphicalObjects().Any(gdo => gdo.IsSetAsEmergengy())) :
                //Switchleg GDO loads don't have GDO.
                DoesLoadSupportsALCR() && this.EmergencyModeType.IsEmergencyModeType();
            }

            return shouldGenerateALCR;
        }

        /// <summary>
        /// True when any assigned fixture supports ALCR; with no fixtures it is false.
        /// </summary>
        private bool DoesLoadSupportsALCR()
        {
            return this.AssignedFixture.Any(fix => fix.SupportsALCR);
        }

        /// <summary>
        /// Rebuilds the link association when the chosen ballast interface is no longer among the
        /// calculated results. That rebuild clears the interface, so a default is chosen again. A
        /// null interface causes no rebuild.
        /// </summary>
        internal void UpdateBallastInterface()
        {
            if (this.BallastInterface != null && !GetBallastInterfaceResults().Any(result => result.LoadInterfaceModelInfo.Equals(this.BallastInterface)))
            {
                UpdateSwitchLegLinks();
            }
        }

        /// <summary>
        /// Multiplies voltage by breaker amperage by the country's load circuit percentage. The
        /// alternate amperage is used when the voltage equals the project's alternate voltage and
        /// that amperage is not the default value; otherwise the location's most common breaker
        /// size is used. For example, values of 120, 20 and 80 give 120 × 20 × 0.8 = 1920.
        /// </summary>
        public double LoadCircuitBreakerRating
        {
            get
            {
                Project project = Project.Fetch();
                LocationCountryInfo country = project.LocationCityInfo.LocationStateInfo.LocationCountryInfo;
                if ((Voltage == project.AlternateVoltage) && (project.AlternateAmperage != default(BreakerSizeTypes)))
                {
                    return Voltage.GetValue() * project.AlternateAmperage.GetValue() * (Convert.ToDouble(country.LoadCircuitRating) / 100);
                }
                else
                {
                    return Voltage.GetValue() * project.SelectedLocationMostCommonBreakerSize.GetValue() * (Convert.ToDouble(country.LoadCircuitRating) / 100);
                }
            }
        }

        /// <summary>
        /// True only when feed rules apply to this switch leg, it has a controller, and more than
        /// one controller that needs the same feed holds a switch leg that feed rules also apply
        /// to. A null controller list makes the lifted comparison false.
        /// </summary>
        public bool IsFeedUpdationRequired()
        {
            bool status = false;
            if (this.AreFeedCircuitRulesApplicable && this.ZonableControllerAssignedTo != null)
            {
                var assignedSwitchLegControllers = GetSwitchLegControllersForWhichSameFeedIsRequired();
                status = assignedSwitchLegControllers?.Count(swlc => swlc.AssignedSwitchLeg != null && swlc.AssignedSwitchLeg.AreFeedCircuitRulesApplicable) > 1;
            }
            return status;
        }

        /// <summary>
        /// Allowed by default. The controller's device decides only when feed rules apply and that
        /// device is a DomainDeviceBase.
        /// </summary>
        public bool CanSetEmptyFeed()
        {
            bool canSetEmptyFeed = true;
            if (this.AreFeedCircuitRulesApplicable)
            {
                if (this.ZonableControllerAssignedTo?.BelridorParent is DomainDeviceBase domainDevice)
                {
                    canSetEmptyFeed = domainDevice.IsEmptyFeedAllowed;
                }
            }
            return canSetEmptyFeed;
        }
        #endregion
    }
}
