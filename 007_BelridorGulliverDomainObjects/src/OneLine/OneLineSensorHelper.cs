/*
 * Collects the sensors tied to a device and turns them into one-line report entries: a list of
 * lists where each outer item is one distinct sensor and the inner list holds its ganged members.
 * GetSensorConnectedToDevice gathers domain sensors from sensor connections and device-sensor
 * associations. GetDistinctSensorList converts them, merges repeated sensor groups and
 * control-station sensors, and hands out wire indexes from a running counter.
 * AppendGenericInputDevices adds contact-closure inputs at the end. AddPowerSuppliesForSensors
 * must run after the list exists, because it finds entries by sensor ID and attaches power packs
 * to them.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.OneLine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// Stateless helper: every method works only on its parameters, and the wire counter is passed
    /// by value or by ref.
    /// </summary>
    public static class OneLineSensorHelper
    {
        /// <summary>
        /// Returns connection sensors first, then association sensors. Callers number wires in this
        /// input order, so changing the order changes the wire indexes in the report.
        /// </summary>
        public static ReadOnlyCollection<SensorBase> GetSensorConnectedToDevice(DomainDeviceBase device)
        {
            List<SensorBase> sensorConnected = new List<SensorBase>();
            // Ascending connection number gives a stable order, so input 1's sensors always come
            // before input 2's.
            foreach (SensorConnection sensorConnection in device.GetSensorConnections().OrderBy(sc => sc.SensorConnectionNumber))
            {
                // Sensors whose types report IsFCJSensor are dropped here and never reach the
                // report.
                ReadOnlyCollection<SensorBase> sensors = sensorConnection.GetAssignedSensorsBase().Where(sensor => !sensor.SensorTypes.IsFCJSensor()).ToList().AsReadOnly();
                sensorConnected.AddRange(sensors);
            }

            // By design, the non-key sensor that is mapped on the transmitter is not supposed to be used in design
            // given that the switching is already read from keys and hence those are removed from the list.
            ControlStationDevice controlStationDevice = device as ControlStationDevice;
            if (controlStationDevice != null && controlStationDevice.ModelInfo.IsWirelessTransmitter())
            {
                // List.Remove drops only the first matching entry and does nothing if the
                // transmitter's own sensor is not in the list.
                sensorConnected.Remove(controlStationDevice.Sensor);
            }

            // Association sensors are appended after all connection sensors. Sensor groups come
            // through here as the group object rather than as their children.
            sensorConnected.AddRange(GetSensorsFromDeviceSensorAssociation(device));

            return sensorConnected.AsReadOnly();
        }

        /// <summary>
        /// Maps each device-sensor association to a sensor and replaces a sensor group's child with
        /// the parent group, adding each group only once. Associations with no sensor are skipped.
        /// </summary>
        internal static ReadOnlyCollection<SensorBase> GetSensorsFromDeviceSensorAssociation(DomainDeviceBase device)
        {
            List<SensorBase> sensorFromAssociation = new List<SensorBase>();
            foreach (DeviceSensorAssociation deviceSensorAssociation in device.GetDeviceSensorAssociations())
            {
                if (deviceSensorAssociation.AssociatedSensor != null)
                {
                    if (deviceSensorAssociation.AssociatedSensor.BelridorParent.ObjectType == ObjectType.SensorGroup)
                    {
                        uint parentSensorGroupId = deviceSensorAssociation.AssociatedSensor.BelridorParent.Id;
                        // A group is added once however many of its children are associated; for
                        // example, two children of group 7 give one entry for group 7. Plain
                        // sensors are added without this ID check.
                        if (!sensorFromAssociation.Any(sensor => sensor.Id == parentSensorGroupId))
                        {
                            // The parent is cast to SensorBase because the group itself becomes
                            // the list entry.
                            sensorFromAssociation.Add((SensorBase)deviceSensorAssociation.AssociatedSensor.BelridorParent);
                        }
                    }
                    else
                    {
                        sensorFromAssociation.Add(deviceSensorAssociation.AssociatedSensor);
                    }
                }
            }

            return sensorFromAssociation.AsReadOnly();
        }

        /// <summary>
        /// Create unique sensor list if more than one device are connected on same sensor because one line diagram displays single sensor without multiple ganged sensor.
        /// Content in result wired sensors , wireless sensors
        /// </summary>
        /// <param name="sensorBase">all sensor connected on devices, connected key lines and assigned device</param>
        /// <param name="connectedDevice">The IOneLineItem that will contain this collection of sensors and should
        /// be the current device.</param>
        /// <param name="isAutoIncrementRequired">is true for load to device connection in other case it is false</param>
        /// <returns>A list of list of sensors. Each item in outer collection represents a distinct sensor.
        /// Inner list is to handle sensor ganging.</returns>
        /// <param name="connectedToLoadWire">Sets the ConnectedToLoadWire property of OneLineSensors</param>
        public static ReadOnlyCollection<List<IOneLineSensor>> GetDistinctSensorList(IEnumerable<SensorBase> sensorBase, IOneLineItem connectedDevice, int connectedToLoadWire, bool isAutoIncrementRequired)
        {
            // Same as the five-argument overload with isBallastSensor false; generic inputs are
            // not appended.
            return GetDistinctSensorList(sensorBase, connectedDevice, connectedToLoadWire, isAutoIncrementRequired, false);
        }

        /// <summary>
        /// The sensors of a device itself, with its generic inputs: on no load wire (-1) and without
        /// auto increment, which only a load-to-device connection needs.
        /// </summary>
        public static ReadOnlyCollection<List<IOneLineSensor>> GetDistinctSensorList(IEnumerable<SensorBase> sensorBase, IOneLineItem connectedDevice, DomainDeviceBase device)
        {
            return GetDistinctSensorList(sensorBase, connectedDevice, device, -1, false);
        }

        public static ReadOnlyCollection<List<IOneLineSensor>> GetDistinctSensorList(IEnumerable<SensorBase> sensorBase, IOneLineItem connectedDevice, DomainDeviceBase device, int connectedToLoadWire, bool isAutoIncrementRequired)
        {
            // The device overload builds the distinct list first and then appends the device's
            // generic contact-closure inputs, so those always come after the sensors.
            return AppendGenericInputDevices(
                GetDistinctSensorList(sensorBase, connectedDevice, connectedToLoadWire, isAutoIncrementRequired, false),
                device, 
                connectedDevice);
        }

        /// <summary>
        /// Walks the sensors in input order. Each visible sensor that is not yet handled adds one
        /// gang list. A repeated group only changes the label of its first entry. Hidden wireless
        /// sensors add to HiddenRFSensorCount instead. connectedToLoadWire is a local copy, so
        /// advancing it here does not reach the caller.
        /// </summary>
        public static ReadOnlyCollection<List<IOneLineSensor>> GetDistinctSensorList(IEnumerable<SensorBase> sensors, IOneLineItem connectedDevice, int connectedToLoadWire, bool isAutoIncrementRequired, bool isBallastSensor)
        {
            // Maps each sensor group already handled to its one-line entry. The value is null for
            // hidden wireless groups, which only ever reach the counting branch.
            IDictionary<SensorGroup, IOneLineSensor> processedSensorList = new Dictionary<SensorGroup, IOneLineSensor>();
            List<List<IOneLineSensor>> sensorList = new List<List<IOneLineSensor>>();

            // Holds the domain sensors already placed through the control-station path, so a later
            // occurrence of the same sensor is skipped rather than added twice.
            IList<SensorBase> addedSensors = new List<SensorBase>();
            // Read once, so every sensor in this call uses the same visibility rule.
            bool isWirelessSensorsVisibleInReport = OneLineUtils.IsWirelessSensorsVisibleInReport();
            foreach (SensorBase sensorBase in sensors)
            {
                // Wired sensors are always shown. Wireless ones are shown only when the report
                // setting allows it.
                if (!sensorBase.SensorTypes.IsWireless() || isWirelessSensorsVisibleInReport) 
                {
                    SensorGroup sensorGroup = sensorBase as SensorGroup;
                    // A group seen for the second time is never added again. If it has a secondary
                    // sensor, its input is appended to the label of the entry made the first time.
                    if (sensorGroup != null && processedSensorList.ContainsKey(sensorGroup))
                    {
                        if (sensorGroup.HasSecondarySensor)
                        {
                            IOneLineSensor secondarySensor = null;
                            processedSensorList.TryGetValue(sensorGroup, out secondarySensor);

                            OneLineSensor oneLineSensor = secondarySensor as OneLineSensor;
                            SensorGroup addedSensorGroup = sensorBase as SensorGroup;
                            if (oneLineSensor != null)
                            {
                                // The first entry now stands for both the daylight and IR parts of
                                // the group.
                                oneLineSensor.AreBothDayLightIRAssigned = true;
                                EnclosureDeviceType enclosureDeviceType = DeviceTypeOfDeviceSensorAssignedOn(sensorBase);
                                // On Hqsr8 and Hwqsr8 enclosures the extra text uses the IR-slave
                                // label; other enclosures use the switch label. Either way the
                                // number is the group number of the last child sensor's
                                // connection, giving the form "<existing label>, <text> <number>".
                                if (enclosureDeviceType == EnclosureDeviceType.Hqsr8 || enclosureDeviceType == EnclosureDeviceType.Hwqsr8)
                                {
                                    oneLineSensor.InputNumber = string.Format(
                                        "{0}, {1} {2}",
                                        oneLineSensor.InputNumber,
                                        VisualIdManager.GetManager().GetString(I18NStringKey.DOM_SUPPORTS_IR_SLAVE, ReportUtilities.ReportCultureInfo, Array.Empty<object>()),
                                        (addedSensorGroup == null) ? ((Sensor)sensorBase).SensorConnectionAssignedTo.SensorConnectionDetailInfo.GroupNumber : addedSensorGroup.GetChildSensors().Last<Sensor>().SensorConnectionAssignedTo.SensorConnectionDetailInfo.GroupNumber);
                                }
                                else
                                {
                                    oneLineSensor.InputNumber = string.Format(
                                        "{0}, {1} {2}",
                                        oneLineSensor.InputNumber,
                                        VisualIdManager.GetManager().GetString(I18NStringKey.DOM_IP_INPUT_SWITCH, ReportUtilities.ReportCultureInfo, Array.Empty<object>()),
                                        (addedSensorGroup == null) ? ((Sensor)sensorBase).SensorConnectionAssignedTo.SensorConnectionDetailInfo.GroupNumber : addedSensorGroup.GetChildSensors().Last<Sensor>().SensorConnectionAssignedTo.SensorConnectionDetailInfo.GroupNumber);
                                }
                            }
                        }
                        // Skips the rest of the loop so a repeated group never gets a gang list or
                        // a wire index of its own.
                        continue;
                    }

                    // Sensors already used by AddEachPicoByConnectionType for an earlier
                    // control-station gang are skipped here.
                    if (addedSensors.Contains(sensorBase))
                    {
                        continue;
                    }
                    // A new gang list for this distinct sensor. It may stay empty if no branch
                    // below adds to it, and it is still added to the result.
                    List<IOneLineSensor> gangedSensors = new List<IOneLineSensor>();

                    ControlStation parentControlStation = sensorBase.GetAncestorObject(ObjectType.ControlStation) as ControlStation;
                    // Sensors under a control station, except occupancy, vacancy and
                    // daylight/momentary-switch types, are gathered per station. The wired pass
                    // runs before the wireless pass, so wired members come first in the gang and
                    // get their wire indexes first.
                    if (parentControlStation != null && !sensorBase.SensorTypes.IsOccVacDaylightAndMomentarySwitchType()) //filters all occ and vac sensor that are connected device on keylines
                    {
                        AddEachPicoByConnectionType(true, connectedDevice, sensors, sensorBase, ref connectedToLoadWire, isAutoIncrementRequired, isBallastSensor, ref addedSensors, ref gangedSensors);
                        AddEachPicoByConnectionType(false, connectedDevice, sensors, sensorBase, ref connectedToLoadWire, isAutoIncrementRequired, isBallastSensor, ref addedSensors, ref gangedSensors);
                    }
                    else //for occ and vac (connected directly on device)
                    {
                        // A sensor on a wireless-transmitter control station is shown through that
                        // station's first one-line device. This branch assigns no wire index and
                        // does not advance the counter.
                        if (parentControlStation != null && parentControlStation.ObservableControlStationDevices.FirstOrDefault()?.DeviceClassType.IsWirelessTransmitter() == true)
                        {
                            // create OneLineControlStation for this transmitter and add its sensor.
                            IOneLineControlStation oneLineCs = OneLineControlStation.Create(parentControlStation, null);
                            IOneLineControlStationDevice? oneLineCsDevice = oneLineCs.ControlStationDevices.FirstOrDefault();
                            if (oneLineCsDevice != null)
                            {
                                oneLineCsDevice.IsActive = true;
                                // Here the sensor is bound to the control-station device, not to
                                // connectedDevice.
                                oneLineCsDevice.OneLineSensor.SetDeviceConnectedTo(oneLineCs.ControlStationDevices.First(), false, sensorBase);
                                gangedSensors.Add(oneLineCsDevice.OneLineSensor);
                            }
                        }
                        else
                        {
                            // Works only for Sensor, GenericInputSensor and SensorGroup, because
                            // CreateNewOneLineSensor returns null for any other object type.
                            IOneLineSensor newOLSensor = CreateNewOneLineSensor(sensorBase, connectedDevice);
                            newOLSensor.SetDeviceConnectedTo(connectedDevice, isBallastSensor, sensorBase);

                            // The counter advances only after a sensor that needs no supply, or
                            // the last sensor on its input. Example: with the counter at 3,
                            // powered sensors A (not last) and B (last) both get 3 and the counter
                            // moves to 4. An unpowered sensor would get 3 and leave 4 for the next
                            // sensor.
                            if (isAutoIncrementRequired && (!newOLSensor.RequiresPowerSupply || newOLSensor.IsLastSensorOnThisInput))
                            {
                                newOLSensor.ConnectedToLoadWire = connectedToLoadWire++;
                                newOLSensor.ConnectionOwnerWireIndex = newOLSensor.ConnectedToLoadWire;
                            }
                            else
                            {
                                newOLSensor.ConnectedToLoadWire = connectedToLoadWire;
                                newOLSensor.ConnectionOwnerWireIndex = connectedToLoadWire;
                            }

                            // Recording the group lets a later occurrence of it merge into this
                            // entry at the check above.
                            if (sensorGroup != null)
                            {
                                processedSensorList.Add(sensorGroup, newOLSensor);
                            }

                            gangedSensors.Add(newOLSensor);
                        }
                    }

                    sensorList.Add(gangedSensors);
                }
                else
                {
                    // Hidden wireless sensors produce no entry and are only counted on the
                    // connected device.
                    var sensorGroup = sensorBase as SensorGroup;
                    if (sensorGroup != null)
                    {
                        // Each hidden group is counted once. The null value marks it as handled.
                        if (!processedSensorList.ContainsKey(sensorGroup))
                        {
                            processedSensorList.Add(sensorGroup, null);
                            // Counts only the children that are associated with, or connected to,
                            // the connected device by ID. For example, a group of three children
                            // where two are tied to this device adds 2.
                            connectedDevice.HiddenRFSensorCount += sensorGroup.GetChildSensors()
                                .Where(sensorToCheck =>
                                    sensorToCheck.ObservableAssignedDeviceSensorAssociation.Any(
                                        deviceSensorAssociation => deviceSensorAssociation.BelridorParent.Id == connectedDevice.ID) ||
                                    (sensorToCheck.SensorConnectionAssignedTo != null &&
                                     sensorToCheck.SensorConnectionAssignedTo.BelridorParent.Id == connectedDevice.ID))
                                .Count();
                        }
                    }
                    else
                    {
                        // A hidden single sensor counts as one.
                        connectedDevice.HiddenRFSensorCount++;
                    }
                }
            }

            return sensorList.AsReadOnly();
        }

        /// <summary>
        /// Adds by connection type pico of sensor are added 
        /// </summary>
        /// <param name="isWired">connection type is wired or wirelss </param>
        /// <param name="connectedDevice">The IOneLineItem that will contain this collection of sensors and should
        /// be the current device.</param>
        /// <param name="sensors">all sensor </param>
        /// <param name="sensor">curent sensor </param>
        /// <param name="connectedToLoadWire">Sets the ConnectedToLoadWire property of OneLineSensors</param>
        /// <param name="isAutoIncrementRequired">is true for load to device connection in other case it is false</param>
        /// <param name="addedSensors">added sensors</param>
        /// <param name="gangedSensors">mutiple connected sensors</param>
        private static void AddEachPicoByConnectionType(bool isWired, IOneLineItem connectedDevice, IEnumerable<SensorBase> sensors, SensorBase sensor, ref int connectedToLoadWire, bool isAutoIncrementRequired, bool isBallastSensor, ref IList<SensorBase> addedSensors, ref List<IOneLineSensor> gangedSensors)
        {
            // Finds the root area for connectedDevice and builds the one-line control station for
            // the sensor's parent station. For each station device whose sensor is in the input
            // list and whose wiredness matches isWired, it binds that sensor to connectedDevice
            // and, when asked, advances the ref counter. Nothing happens if connectedDevice is
            // neither a processor nor reaches a link. The caller guarantees the sensor has a
            // control-station ancestor.
            IOneLineControlStation oneLineControlStation = null;
            OneLineRootAreaParent oneLineRootAreaParent;
            IOneLineLink oneLineLink = null;
            // connectedDevice is either a device with its own Link or a control-station device
            // whose Parent device supplies the link.
            IOneLineDevice oneLineDevice = connectedDevice as IOneLineDevice;
            IOneLineDevice tempDevice = null;
            IOneLineControlStationDevice oneLineQtDevice = connectedDevice as IOneLineControlStationDevice;
            ControlStation parentControlStation = sensor.GetAncestorObject(ObjectType.ControlStation) as ControlStation;

            if (oneLineDevice != null)
            {
                oneLineLink = oneLineDevice.Link;
            }
            else if (oneLineQtDevice != null)
            {
                tempDevice = oneLineQtDevice.Parent;
                oneLineLink = tempDevice.Link;
            }

            // A processor can be used directly. Anything else needs a link to reach a root area.
            if ((connectedDevice is IOneLineProcessor) || oneLineLink != null)
            {
                if (connectedDevice is IOneLineProcessor)
                {
                    oneLineRootAreaParent = (connectedDevice as IOneLineProcessor).ProcessorSystem;
                }
                else
                {
                    //Parent is IOneLineProcessor
                    //When Device is not directly connected on processor, it may be connected on link(IOneLineLink) which is connected on processor
                    //at that time  parentprocessorSystem will be used as IOneneLineRoot which also derived from IOneLineRootArea
                    if (oneLineLink.Parent is OneLineRootAreaParent)
                    {
                        // Uses whichever of the two device forms was resolved above to reach the
                        // link's parent.
                        if (oneLineDevice != null)
                        {
                           oneLineRootAreaParent = (OneLineRootAreaParent)oneLineDevice.Link.Parent;
                        }
                        else
                        {
                            oneLineRootAreaParent = (OneLineRootAreaParent)tempDevice.Link.Parent;
                        }
                    }
                    else
                    {
                        // When the link's parent is not a root area, it is treated as a processor,
                        // and that processor's system is the root area.
                        if (oneLineDevice != null)
                        {
                            oneLineRootAreaParent = ((IOneLineProcessor)oneLineDevice.Link.Parent).ProcessorSystem;
                        }
                        else
                        {
                            oneLineRootAreaParent = ((IOneLineProcessor)tempDevice.Link.Parent).ProcessorSystem;
                        }
                    }
                }
                oneLineControlStation = oneLineRootAreaParent.OneLineControlStationList.Where(oneLineCS => oneLineCS.ID.Equals(parentControlStation.Id)).FirstOrDefault();
                oneLineControlStation = OneLineControlStation.Create(parentControlStation, null);

                var observableControlStationDevice = parentControlStation.ObservableControlStationDevices;

                // The station takes the current wire index before any of its devices advance the
                // counter.
                oneLineControlStation.ConnectedToLoadWire = connectedToLoadWire;
                oneLineControlStation.ConnectionOwnerWireIndex = connectedToLoadWire;

                foreach (IOneLineControlStationDevice oneLineControlStationDevie in oneLineControlStation.ControlStationDevices)
                {
                    // Matches the one-line device to its domain device by ID. First throws if
                    // there is no matching domain device.
                    var controlStationDevice = observableControlStationDevice.Where(csdTemp => csdTemp.Id == oneLineControlStationDevie.ID).First();

                    // All three checks must pass: the device's sensor is in the caller's list, and
                    // both it and the current sensor match this pass. For example, the wired pass
                    // keeps only wired station sensors, and only while the current sensor is
                    // wired.
                    if (sensors.Contains(controlStationDevice.Sensor) && controlStationDevice.Sensor.IsWiredSensor() == isWired && (sensor as Sensor).IsWiredSensor() == isWired)
                    {
                        (oneLineControlStationDevie.OneLineSensor as OneLineSensor).SetDeviceConnectedTo(connectedDevice, isBallastSensor, controlStationDevice.Sensor);
                        // Lets GetDistinctSensorList skip this sensor when it comes up later in
                        // the list.
                        addedSensors.Add(controlStationDevice.Sensor);

                        // -1 means no wire index is set, so the sensor keeps its own values.
                        if (connectedToLoadWire != -1)
                        {
                            (oneLineControlStationDevie.OneLineSensor as OneLineSensor).ConnectionOwnerWireIndex = connectedToLoadWire;
                            (oneLineControlStationDevie.OneLineSensor as OneLineSensor).ConnectedToLoadWire = connectedToLoadWire;
                        }

                        // Station devices get wire indexes, and the shared counter advances, only
                        // if auto-increment is on and no active device in the station has a
                        // wireless sensor. Example: counter 2 with two matching wired devices
                        // gives them 2 and 3 and leaves the caller's counter at 4.
                        if (isAutoIncrementRequired && !oneLineControlStation.ControlStationDevices.Any(dev => dev.IsActive && dev.OneLineSensor != null && dev.OneLineSensor.IsWireLess))
                        {
                            oneLineControlStationDevie.ConnectionOwnerWireIndex = connectedToLoadWire;
                            oneLineControlStationDevie.ConnectedToLoadWire = connectedToLoadWire;
                            connectedToLoadWire = connectedToLoadWire+1;
                        }

                        // The station device's sensor joins the gang being built for the current
                        // sensor.
                        gangedSensors.Add(oneLineControlStationDevie.OneLineSensor);
                    }
                }
            }
        }

        /// <summary>
        /// Mthod to add power supplies in each sensorList. 
        /// </summary>
        /// <param name="sensorConnections">Sensor connections to verify if power supply is assigned.</param>
        /// <param name="sensors">List of sensor</param>
        public static void AddPowerSuppliesForSensors(ReadOnlyCollection<SensorConnection> sensorConnections, ReadOnlyCollection<List<IOneLineSensor>> sensors)
        {
            // Walks the connections in order. The first assigned sensor decides whether the
            // connection has a supply. Every sensor on a powered connection points to one power
            // pack, through the first member of its gang. Partition connections share a pack
            // across up to five connections. Each assigned sensor needs a gang whose first member
            // has the same ID, or First throws.
            bool isPsNeeded = true;
            int count = 0;
            int totalNumberOfSensors = 5;
            IOneLineStandalonePowerPack firstOneLinePowerPack1 = null;
            IOneLineStandalonePowerPack oneLinePowerPack = null;
            
            foreach (SensorConnection sensorConnection in sensorConnections)
            {
                if (sensorConnection.ObservableAssignedSensors.Count > 0)
                {
                    // Only the first sensor is checked for a supply output and a sensor type; the
                    // others follow its result.
                    Sensor sensor = sensorConnection.ObservableAssignedSensors[0];

                    // We need to show power supply on a sensor connection if it has power supply output assigned.
                    if (sensor.PowerSupplyOutputAssignedTo != null)
                    {
                        // If sensor connection is "Partition" type, then power supply will be added based on the "TotalNumberOfSensors" count i.e. 5 (for NOW, OPP).
                        if (sensor.SensorInfo.SensorTypes == SensorTypes.Partition)
                        {
                            // count counts only partition connections that have a supply. Counts
                            // 0, 5, 10 create a pack and counts 1 to 4 reuse the one before; for
                            // example, the sixth such connection starts a second pack.
                            if (count % totalNumberOfSensors != 0)
                            {
                                isPsNeeded = false;
                            }
                            else
                            {
                                isPsNeeded = true;
                            }

                            if (isPsNeeded)
                            {
                                firstOneLinePowerPack1 = new OneLineStandalonePowerPack((DomainDeviceBase)sensor.PowerSupplyOutputAssignedTo.BelridorParent,
                                OneLineItemType.PowerSupplyForPartitionSensors,
                                null);
                            }

                            // Between resets, partition connections keep pointing to the last pack
                            // created.
                            oneLinePowerPack = firstOneLinePowerPack1;
                            count++;
                        }
                        else
                        {
                            // Each non-partition connection gets its own pack.
                            oneLinePowerPack = new OneLineStandalonePowerPack((DomainDeviceBase)sensor.PowerSupplyOutputAssignedTo.BelridorParent,
                                OneLineItemType.PowerSupplyForSensors,
                                null);
                        }

                        foreach (Sensor assignedSensor in sensorConnection.ObservableAssignedSensors)
                        {
                            // Only the gang's first member gets the supply; other ganged members
                            // are not changed.
                            sensors.First(sensorHavingpowerSupply => sensorHavingpowerSupply[0].ID == assignedSensor.Id)[0].PowerSupplyingDevice = oneLinePowerPack;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only the gang members whose ID appears among item's sensors on assigned devices.
        /// The outer list keeps the same length and order, so a gang can become an empty list while
        /// its position is kept.
        /// </summary>
        internal static List<List<IOneLineSensor>> GetOnlyAssignedSensors(List<List<IOneLineSensor>> distinctSensor, DomainDeviceBase item)
        {
            List<List<IOneLineSensor>> onlyAssignedOneLineSensor = new List<List<IOneLineSensor>>();

            foreach (List<IOneLineSensor> sensorGang in distinctSensor)
            {
                List<IOneLineSensor> relevantSensor = new List<IOneLineSensor>();

                foreach (IOneLineSensor sensor in sensorGang)
                {
                    // GetSensorsOnAssignedDevice is called again for each sensor checked.
                    if (item.GetSensorsOnAssignedDevice().Any(sensorAssigned => sensorAssigned.Id == sensor.ID))
                    {
                        relevantSensor.Add(sensor);
                    }
                }

                onlyAssignedOneLineSensor.Add(relevantSensor);
            }

            return onlyAssignedOneLineSensor;
        }

        /// <summary>
        /// Appends generic input devices (contact closure inputs from PS9000 backpanel) as virtual sensor 
        /// lists at the end of the OneLine display list for the given device.
        /// These devices are standalone input contacts that get merged into the ordered display list.
        /// </summary>
        /// <param name="sensors">The existing sensor list collection.</param>
        /// <param name="device">The device containing potential generic input devices.</param>
        /// <param name="connectedDevice">The connected device for one-line tracking.</param>
        /// <returns>The sensor collection with generic input virtual sensor lists appended.</returns>
        public static ReadOnlyCollection<List<IOneLineSensor>> AppendGenericInputDevices(
            ReadOnlyCollection<List<IOneLineSensor>> sensors,
            DomainDeviceBase device,
            IOneLineItem connectedDevice)
        {
            // A null list or null device gives back the input unchanged; the null list itself is
            // returned when sensors is null.
            if (sensors == null || device == null)
            {
                return sensors;
            }

            // Only contact-closure connections that have a generic input device are used, in
            // ascending connection number, so inputs appear in the same order as on the device.
            var genericInputConnections = device.GetSensorConnections()
                .OfType<ContactClosureInputSensorConnection>()
                .Where(connection => connection.HasGenericInputDevice)
                .OrderBy(connection => connection.SensorConnectionNumber)
                .ToList();

            // With no generic inputs, the original collection is returned without copying.
            if (genericInputConnections.Count == 0)
            {
                return sensors;
            }

            // A copy is made, so the caller's collection is not modified.
            var expandedSensors = sensors.ToList();

            foreach (ContactClosureInputSensorConnection connection in genericInputConnections)
            {
                // Pass connection directly to OneLineSensor like other sensors do
                OneLineSensor oneLineSensor = new OneLineSensor(connection, connectedDevice);
                // Generic inputs are never bound as ballast sensors and have no domain sensor to
                // pass.
                oneLineSensor.SetDeviceConnectedTo(connectedDevice, false, null);

                // Add as a new sensor list (collection of 1 for generic inputs)
                expandedSensors.Add(new List<IOneLineSensor>() { oneLineSensor });
            }

            return expandedSensors.AsReadOnly();
        }

        /// <summary>
        /// Sensor and GenericInputSensor become plain OneLineSensors. A group with a secondary
        /// sensor is shown through its primary child. Any other group becomes a OneLineSensorGroup.
        /// All other object types give null.
        /// </summary>
        internal static IOneLineSensor CreateNewOneLineSensor(SensorBase sensorBase, IOneLineItem connectedDevice)
        {
            switch (sensorBase.ObjectType)
            {
                case ObjectType.Sensor:
                case ObjectType.GenericInputSensor:
                    return new OneLineSensor((Sensor)sensorBase, null);

                case ObjectType.SensorGroup:
                    SensorGroup sensorGroup = sensorBase as SensorGroup;

                    if (sensorGroup != null && sensorGroup.HasSecondarySensor)
                    {
                        // FirstOrDefault gives null when no child is marked primary, so the entry
                        // is then built from a null sensor.
                        return new OneLineSensor(sensorGroup.GetChildSensors().FirstOrDefault((childSensor) => childSensor.IsPrimarySensor), null);
                    }
                    else
                    {
                        return GetSensorGroup(sensorGroup, connectedDevice);
                    }
            }

            return null;
        }

        /// <summary>
        /// Builds a group entry that records which child belongs to connectedDevice, but only when
        /// exactly one child does.
        /// </summary>
        private static OneLineSensorGroup GetSensorGroup(SensorGroup sensorGroup, IOneLineItem connectedDevice)
        {
            IEnumerable<Sensor> child = sensorGroup.GetChildSensors().Where(sensorToCheck =>
                                                                    sensorToCheck.ObservableAssignedDeviceSensorAssociation.Any(deviceSensorAssociation => deviceSensorAssociation.BelridorParent.Id == connectedDevice.ID) ||
                                                                    (sensorToCheck.SensorConnectionAssignedTo != null && sensorToCheck.SensorConnectionAssignedTo.BelridorParent.Id == connectedDevice.ID));
            // -1 means no single child could be picked: none, or more than one child, is tied to
            // this device.
            int childPosition = -1;

            if (child.Count() == 1)
            {
                // Example: children [A, B, C] with only B tied to the device give position 1.
                childPosition = sensorGroup.GetChildSensors().IndexOf(child.First());
            }

            return new OneLineSensorGroup(sensorGroup, null, childPosition);
        }

        /// <summary>
        /// Builds the input label from the type of enclosure the sensor is on. It returns an empty
        /// string for unlisted enclosure types, and for most cases when the sensor has no
        /// connection.
        /// </summary>
        public static string GetInputNumber(Sensor sensor)
        {
            // The filter info is used only for the daylight/switch choice below and may be null.
            SensorFilterInfo sensorFilterInfo = SensorFilterInfo.Fetch(sensor.ModelInfo.Id);
            string inputGroupString = string.Empty;
            string inputNumber = string.Empty;
            switch (DeviceTypeOfDeviceSensorAssignedOn(sensor))
            {
                // These enclosures label by input and connection number, not by group number.
                case EnclosureDeviceType.Hqr3Wpi:
                case EnclosureDeviceType.Hqpthwpi:
                    inputGroupString = VisualIdManager.GetManager().GetString(I18NStringKey.DOM_IP_INPUT, ReportUtilities.ReportCultureInfo);
                    if (sensor.SensorConnectionAssignedTo != null)
                    {
                        inputNumber = string.Format(
                            "{0} {1}",
                            inputGroupString,
                            sensor.SensorConnectionAssignedTo.SensorConnectionDetailInfo.SensorConnectionNumber);
                    }
                    break;
                // This enclosure gets the bare input label with no number, even when the sensor
                // has no connection.
                case EnclosureDeviceType.Hqsr8En8Path40WNWsrs:
                    inputNumber = VisualIdManager.GetManager().GetString(I18NStringKey.DOM_IP_INPUT, ReportUtilities.ReportCultureInfo);
                    break;
                // These enclosures show the send-group label with the connection's group number.
                case EnclosureDeviceType.Hqsr8:
                case EnclosureDeviceType.Hwqsr8:
                    inputGroupString = VisualIdManager.GetManager().GetString(I18NStringKey.DOM_SEND_GROUP_NUMBER, ReportUtilities.ReportCultureInfo);

                    if (sensor.SensorConnectionAssignedTo != null)
                    {
                        inputNumber = string.Format(
                            "{0} {1}",
                            inputGroupString,
                            sensor.SensorConnectionAssignedTo.SensorConnectionDetailInfo.GroupNumber);
                    }
                    break;
                case EnclosureDeviceType.Hqr4wrplsr:
                case EnclosureDeviceType.HwSr8:
                case EnclosureDeviceType.Hqsr8Fccj:
                case EnclosureDeviceType.Hqsr8Bg:
                case EnclosureDeviceType.Hqsr8Lc:
                case EnclosureDeviceType.Hqpbsr8:
                case EnclosureDeviceType.Hqsr8XlcW:
                case EnclosureDeviceType.Hqsr8Lci:
                case EnclosureDeviceType.Hqerc6Bg:
                case EnclosureDeviceType.Com16:
                case EnclosureDeviceType.Com11:
                case EnclosureDeviceType.Com7:
                case EnclosureDeviceType.Hqfmg:
                case EnclosureDeviceType.Hqsr8Bds:
                case EnclosureDeviceType.Hqscsr4:
                case EnclosureDeviceType.Hqpbsr8Hl:
                    // The label depends on the sensor type and is followed by the group number.
                    // Types not listed here leave the label empty, so the result is empty.
                    switch(sensor.SensorTypes)
                    {
                        case SensorTypes.Motion:
                            inputGroupString = VisualIdManager.GetManager().GetString(I18NStringKey.DOM_IP_INPUT_OCCUPANCY, ReportUtilities.ReportCultureInfo);
                            break;
                        case SensorTypes.Vacancy:
                            inputGroupString = VisualIdManager.GetManager().GetString(I18NStringKey.DOM_IP_INPUT_VACANCY, ReportUtilities.ReportCultureInfo);
                            break;
                        case SensorTypes.DaylightAndMomentarySwitch:
                            // Only OPP-family ballast sensors are labelled daylight; every other
                            // daylight/switch sensor is labelled as a switch.
                            if (sensorFilterInfo != null && sensorFilterInfo.Family == FamilyType.OPP && sensorFilterInfo.FamilyGroup == FamilyGroupType.Ballast)
                            {
                                inputGroupString = VisualIdManager.GetManager().GetString(I18NStringKey.DOM_IP_INPUT_DAYLIGHT, ReportUtilities.ReportCultureInfo);
                            }
                            else
                            {
                                inputGroupString = VisualIdManager.GetManager().GetString(I18NStringKey.DOM_IP_INPUT_SWITCH, ReportUtilities.ReportCultureInfo);
                            }
                            break;
                        case SensorTypes.CloudAccessDevice:
                            // Cloud access devices get a fixed label without a number; the label
                            // string stays empty, so the step below does not replace it.
                            inputNumber = VisualIdManager.GetManager().GetString(I18NStringKey.DOM_IP_INPUT_REQ_POWER, ReportUtilities.ReportCultureInfo);
                            break;
                        case SensorTypes.ContactClosure:
                            break;
                    }

                    // The label and group number are combined only when there is a label and the
                    // sensor has a connection.
                    if (!string.IsNullOrEmpty(inputGroupString) && sensor.SensorConnectionAssignedTo != null)
                    {
                        inputNumber = string.Format(
                            "{0} {1}",
                            inputGroupString,
                            sensor.SensorConnectionAssignedTo.SensorConnectionDetailInfo.GroupNumber);
                    }
                    break;
                default:
                    break;
            }

            return inputNumber;
        }

        /// <summary>
        /// Finds the enclosure type a sensor or sensor group is attached to. A group uses its first
        /// child, so it must have at least one child. The sensor's connection is tried before its
        /// first device association.
        /// </summary>
        private static EnclosureDeviceType DeviceTypeOfDeviceSensorAssignedOn(SensorBase sensorBase)
        {
            Sensor tempSensor = sensorBase as Sensor;
            if (sensorBase is SensorGroup)
            {
                tempSensor = (sensorBase as SensorGroup).GetChildSensors().First();
            }

            // Unknown is returned when neither path leads to an EnclosureDevice.
            EnclosureDeviceType enclosureDeviceType = EnclosureDeviceType.Unknown;
            EnclosureDevice device = null;

            if (tempSensor.SensorConnectionAssignedTo != null)
            {
                device = tempSensor.SensorConnectionAssignedTo.BelridorParent as EnclosureDevice;
            }
            else if (tempSensor.ObservableAssignedDeviceSensorAssociation.Count > 0)
            {
                // Only the first association is checked; later ones are ignored.
                device = tempSensor.ObservableAssignedDeviceSensorAssociation[0].BelridorParent as EnclosureDevice;
            }

            if (device != null)
            {
                enclosureDeviceType = device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;
            }

            return enclosureDeviceType;
        }

        /// <summary>
        /// True only when the sensor's connection belongs to an Hqsr8 enclosure. Associations are
        /// not checked, and Hwqsr8 does not count.
        /// </summary>
        private static bool IsSensorAssignedOnQSM(Sensor sensor)
        {
            bool isQSMDevice = false;
            if (sensor.SensorConnectionAssignedTo != null)
            {
                EnclosureDevice device = sensor.SensorConnectionAssignedTo.BelridorParent as EnclosureDevice;

                if (device != null)
                {
                    isQSMDevice = (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Hqsr8);
                }
            }

            return isQSMDevice;
        }
    }
}
