/*
 * Turns one ESN enclosure device into its one-line diagram item. It copies the device's identity,
 * builds its sensor groups, places an emergency lighting interface and a setup kit on the wires
 * after those sensors, and builds the zone loops the device feeds. The constructor works in a
 * fixed order because each wire index comes from the item placed before it: sensors start on wire
 * 1, the interface follows the last sensor, and the setup kit follows the interface or, without
 * one, the last sensor. How loops are built depends on ESNType, and AddNewZone gives each zone its
 * wires by loop position.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// All properties are filled once in the constructor and have private setters, so the item does
    /// not change after construction.
    /// </summary>
    public class OneLineESN : OneLineDevice, IOneLineESN
    {
        #region ......Variables
        private const int FirstLoadWire = 3;
        #endregion ......Variables

        #region ......Constructor

        public OneLineESN(EnclosureDevice enclosureDevice, int positionOnLink,DevicePositionOnLink devicePositionOnLink, IOneLineLink link)
            : base(OneLineItemType.ESN, positionOnLink, devicePositionOnLink, enclosureDevice, link)
        {
            IsEmergencyMode = enclosureDevice.IsEmergencyController;
            ModelNumber = enclosureDevice.BelridorModelNumber;
            DisplayName = enclosureDevice.DisplayName;
            ESNType = enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;

            // Sensor wire numbering starts at 1, and this variable is reused later for the
            // interface and setup kit positions.
            int connectedToLoadWireIndex = 1;

            // ESN MLMAR/ESN MLPAR are having both CCO and SCCR type sensor.
            var observerableSensors = OneLineSensorHelper.GetSensorConnectedToDevice(enclosureDevice);
            // Switch-closure-unit sensors are kept apart from the rest: only the first of them
            // becomes the emergency lighting interface, and all others go into the primary sensor
            // groups.
            var emissaryConnectioSensors = observerableSensors.Where(sensor => sensor.SensorTypes == SensorTypes.SwitchClosureUnit);
            var primarySensors = observerableSensors.Where(sensor => sensor.SensorTypes!= SensorTypes.SwitchClosureUnit);

            // Sensors is a list of groups; the next steps take the last sensor of the last group
            // as the one whose wire they follow.
            Sensors = OneLineSensorHelper.GetDistinctSensorList(primarySensors, this, enclosureDevice, connectedToLoadWireIndex, true);

            if (emissaryConnectioSensors.Count() > 0)
            {
                EmergencyLightingInterfaceSensor = OneLineEmergencyLightingInterface.GetEmergencyLightingInterface(emissaryConnectioSensors.First(), this);

                //EmergencyInterfaceFixture need to connected link 3 in on ESN
                if(Sensors.Count > 0)
                {
                    var lastSensor = Sensors.Last().Last();

                    // The interface goes on the wire after the last sensor, so a last sensor on
                    // wire 2 gives wire 3; with no sensors it keeps wire 1.
                    connectedToLoadWireIndex = lastSensor.ConnectedToLoadWire + 1;
                }
                EmergencyLightingInterfaceSensor.ConnectedToLoadWire = connectedToLoadWireIndex;
            }

            var onAssignedStringSensors = enclosureDevice.GetSensorsOnAssignedDevice();
            // Sensors on devices assigned to this ESN are grouped separately, with -1 passed where
            // Sensors gets its starting wire.
            BallastZoneSensors = OneLineSensorHelper.GetDistinctSensorList(onAssignedStringSensors, this, -1, false, true);

            // The setup kit is the device that owns the link the first control-link child node is
            // assigned to; without such a node, assignment or owner, OneLineSetupKit stays null.
            LinkNode linkNode = enclosureDevice.ChildLinkNodes.FirstOrDefault(node => node.LinkType == LinkType.ControlLink);
            if (linkNode != null)
            {
                if (linkNode.LinkAssignedTo != null)
                {
                    var enclosure = linkNode.LinkAssignedTo.GetAssignedLinkNodes().FirstOrDefault(node => node.LinkNodeInfo.IsLinkOwner)?.BelridorParent as DomainDeviceBase;

                    if (enclosure != null)
                    {
                        OneLineSetupKit = new OnelineESNSetupKit(OneLineItemType.ESNSetupKit, enclosure, this);

                        // Kit wire: after the interface if there is one, else after the last
                        // sensor, else 1; sensors ending on wire 2 plus an interface on 3 put the
                        // kit on wire 4.
                        connectedToLoadWireIndex = 1;

                        if (EmergencyLightingInterfaceSensor!=null)
                        {
                            connectedToLoadWireIndex = EmergencyLightingInterfaceSensor.ConnectedToLoadWire + 1;
                        }
                        else if(Sensors.Count > 0)
                        {
                            connectedToLoadWireIndex = Sensors.Last().Last().ConnectedToLoadWire + 1;

                        }

                        OneLineSetupKit.ConnectedToLoadWire = connectedToLoadWireIndex;
                        OneLineSetupKit.ConnectionOwnerWireIndex = connectedToLoadWireIndex;
                    }
                }
            }

            List<IOneLineLoop> esnOneLineLoops = new List<IOneLineLoop>();

            // Each child node that owns its link yields one loop, and its position in this list is
            // the linkNodeIndex that AddNewZone turns into the owner wire.
            var loopNodes = enclosureDevice.ChildLinkNodes.Where(item => item.LinkNodeInfo.IsLinkOwner).ToList();

            // Load wire given only to zones on the first loop; see AddNewZone.
            var wireValue = 3;

            List<IOneLineZone> esnOneLineZoneLoop = null;
            List<SwitchLeg> ecoAndELCDLoads = null;
            // Types not named in any case build no loop, and EnclosureLoops stays null for them.
            switch (ESNType)
            {
                case EnclosureDeviceType.ESNECOMLI:
                case EnclosureDeviceType.ESNCCO:
                case EnclosureDeviceType.ESNCOMLPA:
                case EnclosureDeviceType.ECOMLCT:
                    // Zones are added per loop in a fixed order, which is the order they appear
                    // in: unzoned switch legs per area, then ECO loads with ELCD, then zones with
                    // other loads, then chroma zones with emitters.
                    foreach (LinkNode linkNode1 in loopNodes)
                    {
                        esnOneLineZoneLoop = new List<IOneLineZone>();
                        var linkNodeIndex = loopNodes.IndexOf(linkNode1);

                        // The loop exists before its zones because each zone is created with the
                        // loop passed in; Zones is assigned again once the list is filled.
                        var oneLineLoop = new OneLineLoop(esnOneLineZoneLoop.AsReadOnly(), OneLineItemType.ESN,this);
                        // Assigned to enclosure object Level
                        var switchLegsAssignedOnPanel = linkNode1.LinkAssignedTo.GetAssignedSwitchLegsOnLink(true).Where(swl => swl.AssociatedZone == null);
                        if (switchLegsAssignedOnPanel != null && switchLegsAssignedOnPanel.Any())
                        {
                            // Switch legs with no zone are grouped by their ancestor Area, so each
                            // area yields one zone on this loop.
                            var switchLegsGroupedByArea = switchLegsAssignedOnPanel.GroupBy(swl => swl.GetAncestorObject(ObjectType.Area));

                            foreach (var areaSwitchLegPair in switchLegsGroupedByArea)
                            {
                                var newZone = OneLineZoneBase.CreateOneLineZone(areaSwitchLegPair, linkNode1.LinkAssignedTo, this, oneLineLoop);
                                AddNewZone(newZone, esnOneLineZoneLoop, wireValue, linkNodeIndex);
                            }
                        }

                        ecoAndELCDLoads = OneLineUtils.GetEcoLoadsWithELCD(linkNode1);
                        if (ecoAndELCDLoads.Any())
                        {
                            var newZone = OneLineZoneBase.CreateOneLineZone(ecoAndELCDLoads,linkNode1.LinkAssignedTo, this, oneLineLoop);
                            AddNewZone(newZone, esnOneLineZoneLoop, wireValue, linkNodeIndex);
                        }

                        // Assigned to zone object Level
                        var zones = linkNode1.LinkAssignedTo.GetAssignedZones().Where(zone => OneLineUtils.GetNonEcoOrNonELCDLoadsAssignedOnLink(zone, linkNode1.LinkAssignedTo).Any());
                        foreach (var zone in zones)
                        {

                            var newZone = OneLineZoneBase.CreateOneLineZone(zone, linkNode1.LinkAssignedTo, oneLineLoop);
                            AddNewZone(newZone, esnOneLineZoneLoop, wireValue, linkNodeIndex);
                        }

                        // ChromaZone

                        var chromaZones = linkNode1.LinkAssignedTo.GetAssignedZones().OfType<ChromaZone>().Where(zone => OneLineUtils.GetEmittersAssignedOnLink(zone, linkNode1.LinkAssignedTo).Any());
                        // Chroma zones are kept only when they have emitters on this link.
                        foreach (var zone in chromaZones)
                        {
                            var newZone = OneLineZoneBase.CreateOneLineZone(zone, linkNode1.LinkAssignedTo, oneLineLoop);
                            AddNewZone(newZone, esnOneLineZoneLoop, wireValue, linkNodeIndex);
                        }

                        oneLineLoop.Zones = esnOneLineZoneLoop.AsReadOnly();
                        esnOneLineLoops.Add(oneLineLoop);
                    }

                    EnclosureLoops = esnOneLineLoops.AsReadOnly();
                    break;
                // Zones here come from the devices on the link: non-owner nodes in address order
                // give distinct devices, and each device's assigned zones form one group unless an
                // equal group is already collected. Devices with zones {Z1,Z2}, {Z1,Z2} and {Z3}
                // give two group zones.
                case EnclosureDeviceType.ESSAIR2: //ESSAIR2 panel...
                    foreach (LinkNode linkNode1 in loopNodes)
                    {
                        esnOneLineZoneLoop = new List<IOneLineZone>();
                        var linkNodeIndex = loopNodes.IndexOf(linkNode1);

                        var oneLineLoop = new OneLineLoop(esnOneLineZoneLoop.AsReadOnly(), OneLineItemType.ESN,this);
                        List<IEnumerable<Zone>> zonePairs = new List<IEnumerable<Zone>>();
                        // Links whose type does not allow zone assignment still give a loop, but
                        // it has no zones.
                        if (linkNode1.LinkAssignedTo.LinkInfo.LinkType.IsApplicableForZoneAssignment())
                        {
                            linkNode1.LinkAssignedTo.GetAssignedLinkNodes().Where(ln => !ln.LinkNodeInfo.IsLinkOwner).OrderBy(ln => ln.AddressOnLink).Select(ln => ln.BelridorParent).OfType<DomainDeviceBase>().Distinct().ForEach((d) =>
                            {
                                var zones = d.GetAssignedZones();
                                if (!zonePairs.Any(pair => DomainObjectUtilities.CollectionEquals(pair, zones)))
                                {
                                    zonePairs.Add(zones);
                                }
                            });
                        }

                        foreach (var zonePair in zonePairs)
                        {
                            var newZone = OneLineZoneBase.CreateOneLineGroupZone(zonePair, linkNode1.LinkAssignedTo, oneLineLoop);
                            AddNewZone(newZone, esnOneLineZoneLoop, wireValue, linkNodeIndex);
                        }

                        oneLineLoop.Zones = esnOneLineZoneLoop.AsReadOnly();
                        esnOneLineLoops.Add(oneLineLoop);
                    }
                    EnclosureLoops = esnOneLineLoops.AsReadOnly();
                    break;
                // One loop is built from the switch legs of the switch-leg controllers;
                // controllers without an assigned leg and null zone lists are skipped, and no
                // wires are set on these zones.
                case EnclosureDeviceType.ESN5S:
                case EnclosureDeviceType.ESNMLI:
                case EnclosureDeviceType.ESNMLMAR:
                case EnclosureDeviceType.ESNMLPAR:
                    esnOneLineZoneLoop = new List<IOneLineZone>();

                        foreach (var switchLegController in enclosureDevice.ChildSwitchLegControllers)
                        {
                            if (switchLegController.AssignedSwitchLeg != null)
                            {
                                var switchLegs = OneLineZoneBase.CreateOneLineZoneList(switchLegController.AssignedSwitchLeg, this);
                                if (switchLegs != null)
                                {
                                    esnOneLineZoneLoop.AddRange(switchLegs);

                                }
                            }
                        }

                    var oneLineLoopForESNZeroToTenSwitched = new OneLineLoop(esnOneLineZoneLoop.AsReadOnly(), OneLineItemType.ESN, this);
                    esnOneLineLoops.Add(oneLineLoopForESNZeroToTenSwitched);
                    EnclosureLoops = esnOneLineLoops.AsReadOnly();
                    break;
            }

            // Runs last because the power supplies are attached to the Sensors groups.
            OneLineSensorHelper.AddPowerSuppliesForSensors(enclosureDevice.ObservableSensorConnections, Sensors);
        }

        /// <summary>
        /// Ignores a null zone. Every zone's owner wire is linkNodeIndex * 3 + 3, so loops 0, 1 and
        /// 2 own wires 3, 6 and 9. Only zones on loop 0 get ConnectedToLoadWire set, to the passed
        /// value (3 from the constructor); zones on later loops keep the value they were created
        /// with.
        /// </summary>
        private static void AddNewZone(IOneLineZone newZone, List<IOneLineZone> esnOneLineZoneLoop, int connectedToLoadWire, int linkNodeIndex)
        {
            if (newZone != null)
            {
                if(linkNodeIndex==0)
                {
                    newZone.ConnectedToLoadWire = connectedToLoadWire;
                }
                newZone.ConnectionOwnerWireIndex = (linkNodeIndex * 3) + 3;
                esnOneLineZoneLoop.Add(newZone);
            }
        }

        #endregion ......Constructor

        #region ......Properties

        /// <summary>
        /// Gets the ESN type.
        /// </summary>
        public EnclosureDeviceType ESNType { get; private set; }

        /// <summary>
        /// Gets the loop of zones which are connected to a ESN.
        /// </summary>
        public ReadOnlyCollection<IOneLineLoop> EnclosureLoops { get; private set; }

        /// <summary>
        /// Gets the Sensors list.
        /// </summary>
        public ReadOnlyCollection<List<IOneLineSensor>> Sensors { get; private set; }

        /// <summary>
        /// Gets the Sensors list.
        /// </summary>
        public ReadOnlyCollection<List<IOneLineSensor>> BallastZoneSensors { get; private set; }

        /// <summary>
        /// Null unless a switch-closure-unit sensor is connected.
        /// </summary>
        public IOneLineEmergencyLightingInterface EmergencyLightingInterfaceSensor { get; private set; }

        /// <summary>
        /// Null unless a control-link owner was found; its wire follows the interface or the
        /// sensors.
        /// </summary>
        public IOnelineESNSetupKit OneLineSetupKit { get; private set; }
        #endregion ......Properties
    }
}
