/*
 * Renames every keypad station, enclosure, sensor, sensor group and switch leg in an area by
 * appending a suffix built from where the device sits on its controller links: hub name, link
 * description and address on link. Rename opens a log writer held in a shared field, walks the
 * four device kinds in a fixed order, and closes the writer in a finally block. Every rename goes
 * through SetName, which prepends the old name, enforces the length limit and writes one log
 * entry. Devices that contain several addressed children get one combined name, formed by a shared
 * dash-separated prefix followed by the differing tails joined with "/".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class is used to rename devices.
    /// We can pass Area and this class will rename everything 
    /// in the area according to its assignemnt and networking structure
    /// </summary>
    public class NamesUsingAssignment
    {
        /// <summary>
        /// Writer shared by all rename helpers. It is created by StartWritingNameUpdateLog and
        /// closed by EndWritingNameUpdateLog, so SetName may only run between those two calls,
        /// which Rename guarantees.
        /// </summary>
        StreamWriter log;
        /// <summary>
        /// Upper bound on the combined name length that SetName keeps; longer names are cut from
        /// the front.
        /// </summary>
        const int maxLength = 50;

        /// <summary>
        /// Rename the devices as per naming convention
        /// </summary>
        public void Rename(Area rootArea, string logFileName)
        {
            // The log is opened before the try, so a failure to create the file propagates
            // directly and the finally block never tries to close a writer that was not opened.
            StartWritingNameUpdateLog(logFileName);
            try
            {
                #region ControlStation Renaming

                // Each control station gets one name, assembled from all of its devices; see
                // RenameControlStation.
                foreach (ControlStation cs in rootArea.GetAllControlStations())
                {
                    RenameControlStation(cs);
                }
                #endregion

                #region Enclosure Renaming
                // Power panels are named from their processors' addresses; other enclosures are
                // renamed only when RenameEnclosureRequired allows it for their type.
                foreach (Enclosure enc in rootArea.GetAllEnclosures())
                {
                    if (enc.ModelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel())
                    {
                        RenamePanels(enc);
                    }
                    else if (RenameEnclosureRequired(enc))
                    {
                        RenameEnclosure(enc);
                    }
                }
                #endregion Enclosure Renaming

                #region Sensors Renaming 
                // Sensors and sensor groups come through one collection, so the type test picks
                // the naming path; a SensorBase of any other kind is left unchanged.
                foreach (SensorBase sb in rootArea.GetAllSensorBases(true))
                {
                    if (sb is Sensor)
                    {
                        RenameSensors(sb as Sensor);
                    }
                    else if (sb is SensorGroup)
                    {
                        RenameSensorGroups(sb as SensorGroup);
                    }
                }
                #endregion Sensors Renaming

                #region Switchleg Renaming

                // Switch legs are handled last; RenameBallasts skips legs assigned neither to a
                // link nor to a switch-leg controller.
                foreach (SwitchLeg switchLeg in rootArea.GetAllSwitchLegs())
                {
                    RenameBallasts(switchLeg);
                }
                #endregion SwitchLeg Renaming

            }
            catch (Exception ex)
            {
                // The exception is reported through ExceptionProcessor and then rethrown
                // unchanged, so the caller still sees the failure with its original stack trace
                // while the finally block still closes the log.
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.High);
                throw; //dont remove this - this is very important
            }
            finally
            {
                // Closing here flushes every entry written so far, on both the success and the
                // failure path.
                this.EndWritingNameUpdateLog();
            }
        }

        /// <summary>
        /// Collects one name per device of the station: sensor devices use GetSensorName, others
        /// use hub-link-address; devices with no usable placement add nothing. The collected names
        /// are merged into one, e.g. "P1-L1-05" and "P1-L1-06" become "P1-L1-05/06".
        /// </summary>
        private void RenameControlStation(ControlStation cs)
        {
            var caseBetas = new List<string>();
            IList<ControlStationDevice> csDevices = cs.GetControlStationDevices();
            foreach (ControlStationDevice csDevice in csDevices)
            {
                if (csDevice.Sensor != null)
                {
                    string newName = GetSensorName(csDevice.Sensor);
                    if (!string.IsNullOrEmpty(newName))
                    {
                        caseBetas.Add(newName);
                    }
                }
                else
                {
                    // Only the device's first non-owner link node is used, i.e. where the device
                    // itself is attached, not a link it owns.
                    LinkNode ln = csDevice.GetFirstNonOwnerLinkNode();

                    if (IsAssignedOnProcessorLink(ln))
                    {
                        caseBetas.Add(String.Format("{0}-{1}-{2:D2}",
                            GetAssignedHub(ln).Name, GetLinkName(ln.LinkAssignedTo), ln.AddressOnLink));
                    }
                }
            }
            // A station whose devices yielded no names keeps its current name.
            if (caseBetas.Count > 0)
            {
                string newId = this.GetParentDeviceNameFromChildNames(caseBetas);
                SetName(cs, newId);
            }
        }


        /// <summary>
        /// Same merge as RenameControlStation, but each child sensor is named through
        /// GetSensorNameForSensorGroup; empty child names are skipped and a group with no named
        /// children is not renamed.
        /// </summary>
        private void RenameSensorGroups(SensorGroup sensorGrp)
        {
            var caseBetas = new List<string>();
            IList<Sensor> sensors = sensorGrp.GetChildSensors();
            foreach (Sensor csDevice in sensors)
            {
                string newName = GetSensorNameForSensorGroup(csDevice);
                if (!string.IsNullOrEmpty(newName))
                {
                    caseBetas.Add(newName);
                }
            }
            if (caseBetas.Count > 0)
            {
                string newId = this.GetParentDeviceNameFromChildNames(caseBetas);
                SetName(sensorGrp, newId);
            }
        }
        /// <summary>
        /// Merges child names into one. Example: "P1-L1-05", "P1-L1-06", "P1-L1-07" give prefix
        /// "P1-L1-" and tails "05","06","07", so the result is "P1-L1-05/06/07". A single child
        /// returns itself, because its tail is empty and filtered out. Callers must pass at least
        /// one name, since GetPrefix aggregates the list.
        /// </summary>
        private string GetParentDeviceNameFromChildNames(List<string> childNames)
        {
            var uniqueNames = RemovePrefix(childNames);
            string prefix = GetPrefix(childNames);
            if (uniqueNames.Count() > 0)
                prefix = String.Format("{0}{1}", prefix, String.Join("/", uniqueNames.ToArray()));
            return prefix;
        }

        /// <summary>
        /// Addresses of all assigned processors of the two listed types are joined with "/", while
        /// the hub and link come from the last processor found. With no such processor lnToUse
        /// stays null and the panel is not renamed.
        /// </summary>
        private void RenamePanels(Enclosure enc)
        {
            LinkNode lnToUse = null;
            string qPointName = "";

            foreach (var proc in enc.GetEnclosureDevices().Where(eD => eD.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.M_P208 || eD.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.M_P120))
            {
                lnToUse = proc.GetFirstNonOwnerLinkNode();
                if (IsAssignedOnProcessorLink(lnToUse))
                {
                    // Each address is prefixed with "/", e.g. addresses 5 and 6 build "/05/06";
                    // Substring(1) below drops the leading slash to give "05/06".
                    qPointName = String.Format("{0}/{1:D2}", qPointName, lnToUse.AddressOnLink);
                }
            }
            // The check uses the last processor's node, so when it is assigned qPointName holds at
            // least its address and Substring(1) has a character to remove.
            if (IsAssignedOnProcessorLink(lnToUse))
            {
                string name = String.Format("{0}-{1}-{2:D2}",
                       GetAssignedHub(lnToUse).Name, GetLinkName(lnToUse.LinkAssignedTo),
                       qPointName.Substring(1));
                SetName(enc, name);
            }
        }

        /// <summary>
        /// Names a switch leg from the position of the device driving it. A link-assigned leg is
        /// named through two levels: the load device's address on a downstream link and the
        /// address, on a controller link, of the device that owns that downstream link. A leg on a
        /// switch-leg controller is named from the controller device's address plus a three-digit
        /// output number.
        /// </summary>
        private void RenameBallasts(SwitchLeg switchleg)
        {
            if (switchleg.IsAssignedToLink)
            {
                // deviceLnIndex is where the load device sits on the downstream link; the owner of
                // that link (called link) is the intermediate device, and deviceLn is that
                // device's own node on its upstream link.
                var deviceLnIndex = ((switchleg.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase).GetFirstNonOwnerLinkNode());
                var link = deviceLnIndex.LinkAssignedTo.GetOwnerLinkNode().BelridorParent as DomainDeviceBase;
                LinkNode deviceLn = link.GetFirstNonOwnerLinkNode();
                if (IsAssignedOnProcessorLink(deviceLn))
                {
                    var device = link as EnclosureDevice;
                    var name = "";
                    if (device != null)
                    {
                        if (((Enclosure)device.BelridorParent).ModelInfo.EnclosureInfo.EnclosureType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.RadioPowr)
                        {
                            // 1-based position of the intermediate device among the non-processor
                            // devices of its enclosure, so the second such device yields "2" and
                            // the name reads e.g. "P1-2-12".
                            var switchIndex = string.Format("{0}", ((Enclosure)device.BelridorParent).ObservableEnclosureDevices.Where(ed => !ed.IsProcessor).ToList().IndexOf(device) + 1);
                            name = String.Format("{0}-{1}-{2}",
                                   GetAssignedHub(deviceLn).Name, switchIndex,
                                   deviceLnIndex.AddressOnLink);
                        }
                        else
                        {
                            // 1-based position of the downstream link's owner node among the
                            // device's link-owner nodes, e.g. a device owning two links gives "2"
                            // for the second, producing "P1-L1-03-2-12".
                            var linkNumber = string.Format("{0}", device.ObservableLinkNodes.Where(ln => ln.LinkNodeInfo.IsLinkOwner).ToList().IndexOf(deviceLnIndex.LinkAssignedTo.GetOwnerLinkNode()) + 1);
                            name = String.Format("{0}-{1}-{2:D2}-{3}-{4}",
                                GetAssignedHub(deviceLn).Name, GetLinkName(deviceLn.LinkAssignedTo),
                                deviceLn.AddressOnLink, linkNumber, deviceLnIndex.AddressOnLink);
                        }
                    }
                    else
                    {
                        // An intermediate device that is not an enclosure device has no link
                        // number, giving e.g. "P1-L1-03-12".
                        name = String.Format("{0}-{1}-{2:D2}-{3}",
                            GetAssignedHub(deviceLn).Name, GetLinkName(deviceLn.LinkAssignedTo),
                            deviceLn.AddressOnLink, deviceLnIndex.AddressOnLink);
                    }
                    SetName(switchleg, name);
                }
            }
            else if (switchleg.IsAssignedToSwitchLegController)
            {
                // The controller's parent device may sit in a power panel; then the link position
                // comes from the panel's processor and outputs are numbered across the panel's
                // switching devices.
                DomainDeviceBase device = switchleg.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase;
                Enclosure enc = device.BelridorParent as Enclosure;
                LinkNode ln = null;
                int outputIndex = 0;
                if (enc != null && enc.ModelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel())
                {
                    // In a power panel the address is the first processor's, so every leg of the
                    // panel shares one hub-link-address base.
                    ln = enc.GetEnclosureDevices().Where(eD => eD.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.M_P208 || eD.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.M_P120).
                        First().GetFirstNonOwnerLinkNode();
                    // Offset of this device's outputs across the panel: its index among the listed
                    // switching devices, ordered by Position, times its controller count. Example:
                    // second device (index 1) with 4 controllers and output 2 gives 1*4+2 = 6,
                    // formatted "-006" below.
                    outputIndex = enc.GetEnclosureDevices().OrderBy(eD => eD.Position).Where(eD => eD.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.M_VCSWITCH || eD.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.M_P208).ToList().IndexOf(device as EnclosureDevice) * device.GetSwitchLegControllers().Count;
                }
                else
                    ln = device.GetFirstNonOwnerLinkNode();

                if (IsAssignedOnProcessorLink(ln))
                {
                    string name = String.Format("{0}-{1}-{2:D2}",
                        GetAssignedHub(ln).Name, GetLinkName(ln.LinkAssignedTo),
                        ln.AddressOnLink);

                    // Shade switch legs keep only the hub-link-address part with no output suffix.
                    if (!(switchleg is ShadeSwitchLeg))
                    {
                        name = String.Format("{0}-{1:D3}", name, outputIndex + switchleg.SwitchLegControllerAssignedTo.OutputNumber);
                    }
                    SetName(switchleg, name);
                }
            }

        }

        /// <summary>
        /// Names each device on its own; a device for which no name can be built keeps its old
        /// name.
        /// </summary>
        private void RenameEnclosureDevices(IList<EnclosureDevice> devices)
        {
            foreach (EnclosureDevice d in devices)
            {
                string newName = GetNameForEnclosure(d);
                if (!string.IsNullOrEmpty(newName))
                {
                    SetName(d, newName);
                }
            }
        }

        /// <summary>
        /// Ordinary enclosures take the name of their first device. Device-container enclosures, or
        /// enclosures with no devices, fall to the else branch, which renames each contained device
        /// individually and does nothing when the list is empty.
        /// </summary>
        private void RenameEnclosure(Enclosure enc)
        {
            IList<EnclosureDevice> devices = enc.GetEnclosureDevices();
            if (devices.Count > 0 && !enc.ModelInfo.EnclosureInfo.EnclosureType.IsDeviceContainer())
            {
                string newName = "";
                newName = GetNameForEnclosure(devices[0]);
                if (!string.IsNullOrEmpty(newName))
                {
                    SetName(enc, newName);
                }
            }
            else //radiopower case, the name should be based on containing devices
            {
                RenameEnclosureDevices(devices);
            }
        }

        /// <summary>
        /// Tries three sources in order: the device's own link position, then the link positions of
        /// devices associated with its sensor, then the link of its first power supply association.
        /// An empty string means no name could be built and callers then leave the device
        /// unchanged.
        /// </summary>
        private string GetNameForEnclosure(EnclosureDevice enclosureDevice)
        {
            LinkNode ln = null;
            string name = string.Empty;
            ln = enclosureDevice.GetFirstNonOwnerLinkNode();

            if (IsAssignedOnProcessorLink(ln))
            {
                string addressString = null;
                // FCI devices, and devices whose address has no value, get only hub and link, e.g.
                // "P1-L1" instead of "P1-L1-07".
                if (enclosureDevice.ModelInfo.EnclosureDeviceInfo == null || enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.FCI)
                    addressString = ln.AddressOnLink.HasValue ? String.Format("-{0:D2}", ln.AddressOnLink): null;

                name = String.Format("{0}-{1}{2}",
                    GetAssignedHub(ln).Name, GetLinkName(ln.LinkAssignedTo), addressString);
            }
            else if (enclosureDevice.Sensor != null)
            {
                List<string> childNames = new List<string>();
                Sensor s = enclosureDevice.Sensor;
                // Each associated device on a link adds one child name; the list is then merged
                // like a station's, e.g. "P1-L1-05" and "P1-L1-09" become "P1-L1-05/09".
                if (s.ObservableAssignedDeviceSensorAssociation != null && s.ObservableAssignedDeviceSensorAssociation.Count > 0)
                {
                    foreach (DeviceSensorAssociation asso in s.ObservableAssignedDeviceSensorAssociation)
                    {
                        ln = (asso.BelridorParent as DomainDeviceBase).GetFirstNonOwnerLinkNode();
                        if (IsAssignedOnProcessorLink(ln))
                        {
                            // When the associated device sits in an enclosure of the
                            // QuantumOrPhoenixProc kind, only the hub name is added, without link
                            // and address.
                            var parentEnclosureType = (asso.BelridorParent.BelridorParent as Enclosure);
                            if (parentEnclosureType == null || !parentEnclosureType.ModelInfo.EnclosureInfo.EnclosureType.IsQuantumOrPhoenixProc())
                            {
                                childNames.Add(String.Format("{0}-{1}-{2:D2}",
                                        GetAssignedHub(ln).Name, GetLinkName(ln.LinkAssignedTo), ln.AddressOnLink));
                            }
                            else
                            {
                                childNames.Add(String.Format("{0}",
                                        GetAssignedHub(ln).Name));
                            }
                        }
                    }
                }

                if (childNames.Count > 0)
                {
                    name = this.GetParentDeviceNameFromChildNames(childNames);
                }
            }
            else
            {
                // Only the first power supply association is used, and it must reach a link with
                // an owner node; the name is then the owner's grandparent name and the link
                // description.
                PowerSupplyLinkAssociation pwrAssociation = enclosureDevice.ObservablePowerSupplyLinkAssociations.FirstOrDefault();
                if (pwrAssociation != null && pwrAssociation.LinkAssignedTo != null && pwrAssociation.LinkAssignedTo.GetOwnerLinkNode() != null)
                {
                    name = String.Format("{0}-{1}",
                        pwrAssociation.LinkAssignedTo.GetOwnerLinkNode().BelridorParent.BelridorParent.Name,
                        GetLinkName(pwrAssociation.LinkAssignedTo));
                }
            }
            return name;
        }

        /// <summary>
        /// A sensor whose name comes out empty is left unchanged.
        /// </summary>
        private void RenameSensors(Sensor sensor)
        {
            string newName = GetSensorName(sensor);

            if (!string.IsNullOrEmpty(newName))
            {
                SetName(sensor, newName);
            }
        }

        /// <summary>
        /// Finds the device the sensor hangs on, either through its assigned connection or through
        /// its first device-sensor association, and names the sensor from that device's link
        /// position. A sensor with no such device, or whose device is not on a link, gets an empty
        /// name.
        /// </summary>
        private string GetSensorName(Sensor sensor)
        {
            string connName = "";
            DomainDeviceBase sensorDevice = null;
            string name = "";

            if (sensor.SensorConnectionAssignedTo != null)
            {
                sensorDevice = sensor.SensorConnectionAssignedTo.BelridorParent as DomainDeviceBase;
                // connName ends the name for ordinary devices: "RF" for wireless sensors and for
                // association-only sensors, otherwise the adjusted connection number from
                // GetSensorConnectionNumber, e.g. "P1-L1-05-3".
                connName = ((sensor.IsWirelessSensor()) ? "RF" : GetSensorConnectionNumber(sensor).ToString());
            }
            else if (sensor.ObservableAssignedDeviceSensorAssociation != null && sensor.ObservableAssignedDeviceSensorAssociation.Count > 0)
            {
                sensorDevice = sensor.ObservableAssignedDeviceSensorAssociation[0].BelridorParent as DomainDeviceBase;
                connName = "RF";
            }

            if (sensorDevice != null)
            {
                LinkNode ln = sensorDevice.GetFirstNonOwnerLinkNode();
                if (IsAssignedOnProcessorLink(ln))
                {
                    // singleLink is the device owning the link the sensor device sits on; lnDevice
                    // is that owner's own position on its upstream link.
                    DomainDeviceBase singleLink = ln.LinkAssignedTo.GetOwnerLinkNode().BelridorParent as DomainDeviceBase;
                    LinkNode lnDevice = singleLink.GetFirstNonOwnerLinkNode();
                    // A sensor device carrying BallastInfo is named through both levels like a
                    // link-assigned switch leg; it gets a name only when the owning device is
                    // itself on a link.
                    if (sensorDevice.ModelInfo.BallastInfo != null)
                    {
                        if (IsAssignedOnProcessorLink(lnDevice))
                        {
                            var device = singleLink as EnclosureDevice;
                            if (device != null)
                            {
                                // Zero-based index of the downstream link's owner node among all
                                // link nodes of the owning enclosure device.
                                var switchIndex = string.Format("{0}", (ln.LinkAssignedTo.GetOwnerLinkNode().BelridorParent as EnclosureDevice).ObservableLinkNodes.IndexOf(sensorDevice.GetFirstNonOwnerLinkNode().LinkAssignedTo.GetOwnerLinkNode()));
                                if (((Enclosure)device.BelridorParent).ModelInfo.EnclosureInfo.EnclosureType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.RadioPowr)
                                {
                                    name = String.Format("{0}-{1}-{2}",
                                            GetAssignedHub(ln).Name, switchIndex,
                                            ln.AddressOnLink);
                                }
                                else
                                {
                                    name = String.Format("{0}-{1}-{2:D2}-{3}-{4}",
                                   GetAssignedHub(lnDevice).Name, GetLinkName(lnDevice.LinkAssignedTo),
                                   lnDevice.AddressOnLink, switchIndex,
                                   ln.AddressOnLink);
                                }

                            }
                            else
                            {
                                name = String.Format("{0}-{1}-{2:D2}-{3}",
                                   GetAssignedHub(lnDevice).Name, GetLinkName(lnDevice.LinkAssignedTo),
                                   lnDevice.AddressOnLink,
                                   ln.AddressOnLink);
                            }
                        }
                    }
                    else
                    {
                        // Device without BallastInfo: its own hub, link and address plus connName,
                        // e.g. "P1-L1-05-RF".
                        name = String.Format("{0}-{1}-{2:D2}-{3}",
                          GetAssignedHub(ln).Name, GetLinkName(ln.LinkAssignedTo),
                          ln.AddressOnLink, connName);
                    }
                }
            }
            return name;
        }

        /// <summary>
        /// Builds a group member's name by the same steps as GetSensorName; RenameSensorGroups
        /// merges the results into the group name.
        /// </summary>
        private string GetSensorNameForSensorGroup(Sensor sensor)
        {
            string connName = "";
            DomainDeviceBase sensorDevice = null;
            string name = "";

            if (sensor.SensorConnectionAssignedTo != null)
            {
                sensorDevice = sensor.SensorConnectionAssignedTo.BelridorParent as DomainDeviceBase;
                connName = ((sensor.IsWirelessSensor()) ? "RF" : GetSensorConnectionNumber(sensor).ToString());
            }
            else if (sensor.ObservableAssignedDeviceSensorAssociation != null && sensor.ObservableAssignedDeviceSensorAssociation.Count > 0)
            {
                sensorDevice = sensor.ObservableAssignedDeviceSensorAssociation[0].BelridorParent as DomainDeviceBase;
                connName = "RF";
            }

            if (sensorDevice != null)
            {
                LinkNode ln = sensorDevice.GetFirstNonOwnerLinkNode();
                if (IsAssignedOnProcessorLink(ln))
                {
                    DomainDeviceBase singleLink = ln.LinkAssignedTo.GetOwnerLinkNode().BelridorParent as DomainDeviceBase;
                    LinkNode lnDevice = singleLink.GetFirstNonOwnerLinkNode();
                    if (sensorDevice.ModelInfo.BallastInfo != null)
                    {
                        if (IsAssignedOnProcessorLink(lnDevice))
                        {
                            var device = singleLink as EnclosureDevice;
                            if (device != null)
                            {
                                var switchIndex = string.Format("{0}", (ln.LinkAssignedTo.GetOwnerLinkNode().BelridorParent as EnclosureDevice).ObservableLinkNodes.IndexOf(sensorDevice.GetFirstNonOwnerLinkNode().LinkAssignedTo.GetOwnerLinkNode()));
                                if (((Enclosure)device.BelridorParent).ModelInfo.EnclosureInfo.EnclosureType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.RadioPowr)
                                {
                                    name = String.Format("{0}-{1}-{2}",
                                           GetAssignedHub(ln).Name, switchIndex,
                                           ln.AddressOnLink);
                                }
                                else
                                {
                                    name = String.Format("{0}-{1}-{2:D2}-{3}-{4}",
                                       GetAssignedHub(lnDevice).Name, GetLinkName(lnDevice.LinkAssignedTo),
                                       lnDevice.AddressOnLink, switchIndex,
                                       ln.AddressOnLink);
                                }

                            }
                            else
                            {
                                name = String.Format("{0}-{1}-{2:D2}-{3}",
                                   GetAssignedHub(lnDevice).Name, GetLinkName(lnDevice.LinkAssignedTo),
                                   lnDevice.AddressOnLink,
                                   ln.AddressOnLink);
                            }
                        }
                    }
                    else
                    {
                        name = String.Format("{0}-{1}-{2:D2}-{3}",
                          GetAssignedHub(ln).Name, GetLinkName(ln.LinkAssignedTo),
                          ln.AddressOnLink, connName);
                    }
                }
            }
            return name;
        }

        /// <summary>
        /// Starts from the raw connection number and adjusts it only for parents whose enclosure
        /// device type is an ESN device; all other parents return the raw number.
        /// </summary>
        private uint GetSensorConnectionNumber(Sensor sensor)
        {
            uint conn = sensor.SensorConnectionAssignedTo.SensorConnectionNumber;

            DomainDeviceBase parent = sensor.SensorConnectionAssignedTo.BelridorParent as DomainDeviceBase;
            if (parent.ModelInfo.EnclosureDeviceInfo != null && parent.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNDevice())
            {
                EnclosureDeviceType encType = parent.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;
                if (encType == EnclosureDeviceType.T10K || encType == EnclosureDeviceType.T20K || encType == EnclosureDeviceType.T0X10
                    || encType == EnclosureDeviceType.T0X20)
                {
                    // Removes one from every four using integer division, e.g. 7 gives 7 - 1 = 6
                    // and 3 gives 3 - 0 = 3.
                    conn = sensor.SensorConnectionAssignedTo.SensorConnectionNumber 
                        - (sensor.SensorConnectionAssignedTo.SensorConnectionNumber/4);
                }
                // After the type adjustment, High sensors count one lower and VeryHigh sensors one
                // higher, e.g. 6 becomes 5 or 7.
                if (sensor.SensorTypes == SensorTypes.High)
                {
                    conn--;
                }
                else if (sensor.SensorTypes == SensorTypes.VeryHigh)
                {
                    conn++;
                }
            }
            return conn;
        }

        /// <summary>
        /// Returns the object two levels above the node that owns the node's link. It dereferences
        /// without checks, so callers first test IsAssignedOnProcessorLink.
        /// </summary>
        private DomainObjectBase GetAssignedHub(LinkNode linknode)
        {
            return linknode.LinkAssignedTo.GetOwnerLinkNode().BelridorParent.BelridorParent;
        }

        /// <summary>
        /// The link's display name is the description in its owner node's info, so the owner node
        /// must exist.
        /// </summary>
        private string GetLinkName(Link link)
        {
            return link.GetOwnerLinkNode().LinkNodeInfo.Description;
        }

        /// <summary>
        /// Every rename passes through here, so the length limit and the log entry apply to all
        /// device kinds.
        /// </summary>
        private void SetName(ProjectDomainObjectBase device, string name)
        {
            string oldName = device.Name;
            // The generated part is appended to the current name after "_", so running the rename
            // again appends another suffix.
            name = String.Format("{0}_{1}", device.Name, name);
            if (name.Length > maxLength)
            {
                // The tail is kept so the generated part survives: a 54-character result loses its
                // first 4 characters.
                name = name.Substring(name.Length - maxLength, maxLength);//device names cannot be more than 50 characters
            }
            name = name.Trim(); //trim space at the beginning and end
            try
            {
                device.Name = name;
            }
            catch (PreValidationException)
            {
                // When the setter rejects the name with PreValidationException, the last 44
                // characters are kept, trimmed and set again without a further catch.
                name = name.Substring(name.Length - 44, 44).Trim();
                device.Name = name;
            }
            finally
            {
                // In finally, so one entry is written with the name that was last attempted,
                // whichever path was taken.
                LogNameUpdate(device.ObjectType, oldName, name);
            }
        }

        #region NameUpdateLogging

        /// <summary>
        /// The log goes next to the given file with the same base name and a ".log" extension, e.g.
        /// "C:\proj\site.xml" gives "C:\proj\site.log"; StreamWriter replaces any existing file of
        /// that name.
        /// </summary>
        void StartWritingNameUpdateLog(string logFileName)
        {
            string newLogFileName = Path.Combine(Path.GetDirectoryName(logFileName)
                                        , Path.GetFileNameWithoutExtension(logFileName) + ".log");
            log = new StreamWriter(newLogFileName);
            log.WriteLine("Name Update Log.");
            log.WriteLine("Following names have been updated.");
            log.WriteLine("");
        }

        void EndWritingNameUpdateLog()
        {
            log.Close();
        }

        /// <summary>
        /// Writes one entry with the object type and the old and new names, followed by a blank
        /// line separating entries.
        /// </summary>
        void LogNameUpdate(ObjectType deviceObjectType, string oldName, string newName)
        {
            log.WriteLine(String.Format(" - Name of {0} '{1}' has been updated to '{2}'",
                                deviceObjectType, oldName, newName
                                ));
            log.WriteLine("");
        }

        #endregion NameUpdateLogging

        /// <summary>
        /// True when the node exists, is assigned to a link and that link has an owner node, which
        /// is what GetAssignedHub and GetLinkName need to dereference.
        /// </summary>
        bool IsAssignedOnProcessorLink(LinkNode linknode)
        {
            return (linknode != null && linknode.LinkAssignedTo != null && linknode.LinkAssignedTo.GetOwnerLinkNode() != null);
        }

        /// <summary>
        /// Enclosures of the QuantumOrPhoenixProc kind and QD enclosures are never renamed here. QS
        /// DIN rail panels are renamed only if they contain no QSPS_P3UL device; all other types
        /// are always renamed.
        /// </summary>
        static bool RenameEnclosureRequired(Enclosure enc)
        {
            if (!enc.ModelInfo.EnclosureInfo.EnclosureType.IsQuantumOrPhoenixProc() && enc.ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.QD)
            {
                return (enc.ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel()) ? (!enc.ObservableEnclosureDevices.Any(enclosureDevice => enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.QSPS_P3UL)) : true;
            }
            return false;
        }

        /// <summary>
        /// Shared leading dash-separated parts, each counted with its dash. Example: "P1-L1-05" and
        /// "P1-L1-06" match on "P1" and "L1", giving length 6 and "P1-L1-". Identical inputs would
        /// count one dash too many, so the length is capped at the shorter input and the whole
        /// string is returned.
        /// </summary>
        private string GetPrefix(string first, string second)
        {
            int prefixLength = 0;
            string[] firstparts = first.Split('-');
            string[] secondparts = second.Split('-');
            int minlen = Math.Min(first.Length, second.Length);
            for (int index = 0; index < Math.Min(firstparts.Length, secondparts.Length); index++)
            {
                if (firstparts[index] != secondparts[index])
                    break;
                prefixLength += firstparts[index].Length + 1;
            }
            prefixLength = Math.Min(prefixLength, minlen);
            return first.Substring(0, prefixLength);
        }
        /// <summary>
        /// Folds the pairwise prefix over all names from the left; a single name is returned
        /// unchanged, and an empty sequence makes Aggregate throw.
        /// </summary>
        string GetPrefix(IEnumerable<string> strings)
        {
            return strings.Aggregate(GetPrefix);
        }

        /// <summary>
        /// Strips the common prefix from each name and drops names that become empty, so a name
        /// equal to the prefix contributes no tail.
        /// </summary>
        private IEnumerable<string> RemovePrefix(IEnumerable<string> strings)
        {
            var prefix = GetPrefix(strings);

            return strings.Select(s => s.Substring(prefix.Length, s.Length - prefix.Length)).Where(name => !string.IsNullOrEmpty(name));
        }

    }
}
