/*
 * Turns a wall keypad controller device into a one-line diagram item. It copies the model number,
 * faceplate, description, shade group count and box size from the device and its parent control
 * station. The constructor then gathers the connected sensors, keeping emergency lighting
 * interface sensors apart, and builds zone items from the zones assigned to the device. It also
 * registers each remotely assigned zone with the link, keyed by the communications master of the
 * controller that owns the zone's loads. Ballast zones share one connection owner wire index
 * derived from the child zone count. Sensors on assigned outputs and the power supplies for the
 * sensors are collected last, after Sensors has been filled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OneLineGrafikEye : OneLineDevice, IOneLineGrafikEye
    {
        public ReadOnlyCollection<IOneLineZone> Zones { get; private set; }

        /// <summary>
        /// Excludes emergency lighting interface sensors; each entry is one list as produced by
        /// OneLineSensorHelper.GetDistinctSensorList.
        /// </summary>
        public ReadOnlyCollection<List<IOneLineSensor>> Sensors { get; private set; }

        /// <summary>
        /// Stays null when no emergency lighting interface sensor is connected; the null-forgiving
        /// initializer only silences the nullable warning.
        /// </summary>
        public IOneLineEmergencyLightingInterface EmergencyLightingInterfaceSensor { get; private set; } = null!;

        public int NumberOfShadeGroups { get; private set; }

        public bool HasRF { get; private set; }

        public bool IsQSTimeClock { get; private set; }

        /// <summary>
        /// Repural field that holds the value entered in the remark to be displayed on Onelines for the entire grafikeye device
        /// </summary>
        public string Function { get; set; }


        /// <summary>
        /// Holds sensors found on the devices assigned to this controller's outputs, not the
        /// sensors wired to the controller itself.
        /// </summary>
        public ReadOnlyCollection<List<IOneLineSensor>> BallastZoneSensors { get; private set; }

        public DeviceClass DeviceClassType { get; private set; }

        ///<summary>
        /// Property is to store index of virtual control lines loop as connection owner.
        /// </summary>
        public int ConnectionOwnerWireIndexOfFirstLoop { get; private set; }

        /// <param name="grafikEye">GrafikEye model object</param>
        /// <param name="oneLinePositionOnLink">Position of the Device on the Link</param>
        /// <param name="link">Link Item which is queried for parent</param>
        /// <exception cref="ArgumentNullException">Raised when ControlStation is null</exception>
        public OneLineGrafikEye
                (ControlStationDevice grafikEye, int positionOnLink, DevicePositionOnLink oneLinePositionOnLink, IOneLineLink link)
            : base
                (OneLineItemType.GRAFIKEye, positionOnLink, oneLinePositionOnLink, grafikEye, link)
        {
            // The device must be hosted by a ControlStation, because faceplate, shade groups, name
            // and box size are read from it; any other parent makes the cast yield null and the
            // next line throw.
            ControlStation controlStation = grafikEye.BelridorParent as ControlStation;
            ArgumentNullException.ThrowIfNull(controlStation, nameof(controlStation));

            this.ModelNumber = grafikEye.BelridorModelNumber;
            // Faceplate is the parent station's model number, not the device's own.
            this.Faceplate = controlStation.BelridorModelNumber;
            // Localized in the report culture so the diagram text matches the report language.
            this.Description = grafikEye.ModelInfo.GetModelInfoDescription(Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo);
            this.NumberOfShadeGroups = controlStation.ShadeGroupCount;
            this.DisplayName = controlStation.DisplayName;
            this.DeviceClassType = grafikEye.DeviceClassType;
            this.BackboxSize = controlStation.BoxSize;

            // HasRF is true only when the RF bit is set in the SystemTypes mask; other bits in the
            // mask have no effect.
            if ((grafikEye.ModelInfo.SystemTypes & SystemTypes.RF) == SystemTypes.RF)
            {
                this.HasRF = true;
            }
            else
            {
                this.HasRF = false;
            }

            //Check if info is set as QSTimeclock
            if (grafikEye.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.TIMECLOCK)
            {
                this.IsQSTimeClock = true;
            }
            else
            {
                this.IsQSTimeClock = false;
            }

            ReadOnlyCollection<SensorBase> sensors = OneLineSensorHelper.GetSensorConnectedToDevice(grafikEye);

            //Separate Emergency Lighting Interface sensors from the other sensors.
            IEnumerable<SensorBase> emergencylLShightingSensorList = sensors.Where(sensor => sensor.SensorTypes == SensorTypes.EmergencyLightningInterface);
            // Both queries are deferred, so each use of Count, First or the helper enumerates the
            // sensor collection again.
            IEnumerable<SensorBase> allSensorList = sensors.Where(sensor => sensor.SensorTypes != SensorTypes.EmergencyLightningInterface);
            this.Sensors = OneLineSensorHelper.GetDistinctSensorList(allSensorList, this, grafikEye);

            if (emergencylLShightingSensorList.Count() > 0)
            {
                //Create Emergency Lighting Interface for the first Emergency Lighting Interface Sensor connected to the Designer item.
                EmergencyLightingInterfaceSensor = OneLineEmergencyLightingInterface.GetEmergencyLightingInterface(emergencylLShightingSensorList.First(), this);
            }

            ReadOnlyCollection<ZoneControlUI> zoneControlUIList = grafikEye.GetZoneControlUIs();
            List<IOneLineZone> transcientZones = new List<IOneLineZone>();
            // Eco loads with an ELCD are gathered across the whole device, so they become a single
            // zone built before the per-zone loop and therefore sit first in Zones; the ballast
            // link of the first such load is used for that zone.
            List<SwitchLeg> ecoLoadswithELCD = OneLineUtils.GetEcoLoadsWithELCD(grafikEye);
            if (ecoLoadswithELCD.Any())
            {
                //If GEYE contains a ecoload with an ELCD connected, create one ElivZone with the GEYEs loads and the GEYEs links ballast.
                var ecoZone = OneLineZoneBase.CreateOneLineZone(ecoLoadswithELCD, ecoLoadswithELCD[0].AssociatedBallastLink!, this);
                transcientZones.Add(ecoZone);
            }
            foreach (ZoneControlUI zoneControlUI in zoneControlUIList)
            {
                if (zoneControlUI.AssignedZone != null)
                {
                    Zone zone = zoneControlUI.AssignedZone;

                    IEnumerable<SwitchLeg> nonEcoOrNonELCDLoads = OneLineUtils.GetNonEcoOrNonELCDLoads(zone);
                    // A zone adds nothing when this filter leaves no loads for it.
                    if (nonEcoOrNonELCDLoads.Count() > 0)
                    {
                        // Only the first remaining load is passed; CreateOneLineZoneList builds
                        // the zone items from that one load.
                        IEnumerable<IOneLineZone> listOfZone = OneLineZoneBase.CreateOneLineZoneList(nonEcoOrNonELCDLoads.First(), this).AsEnumerable();
                        transcientZones.AddRange(listOfZone);

                        if (zoneControlUI.IsRemoteZone)
                        {
                            // Stays 0 when the zone's first assigned load has no controller or
                            // that controller's parent has no communications master, so the remote
                            // zone is then registered with master id 0.
                            uint masterIdOfDevice = 0;
                            // Only the first assigned switch leg is checked; its controller stands
                            // for the whole zone.
                            if(zone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo != null)
                            {
                                DomainDeviceBase? deviceInControllerZone = zone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo?.BelridorParent as DomainDeviceBase;
                                deviceInControllerZone = deviceInControllerZone?.CommunicationsMasterDevice;
                                if (deviceInControllerZone != null)
                                {
                                    masterIdOfDevice = deviceInControllerZone.Id;
                                }
                            }
                          
                            // Only the first item marked as remotely assigned is registered with
                            // the link.
                            IOneLineZone? rZone = listOfZone.FirstOrDefault(rZone => rZone.IsZoneRemotelyAssigned);
                            if (rZone != null)
                            {
                                link.AddRemoteZoneToAssociationList(rZone, masterIdOfDevice);
                            }
                        }
                    }
                }
            }
            //Based on the Child line Count set the connection owner wire index for all the ballast loops lines shown on the link of the GEYE, 9 is the maximum value.
            ConnectionOwnerWireIndexOfFirstLoop = Math.Min(grafikEye.ChildZoneControlUIs.Count(child => child.AssignedZone != null && (child.IsRemoteZone || !child.AssignedZone.IsSmartLoadZone())) + 1, 9);
            // Example: with three child zone UIs that have a zone and are either remote or not
            // smart-load zones, the index is min(3 + 1, 9) = 4; ten such children give min(11, 9)
            // = 9. The count uses ChildZoneControlUIs, not the list iterated above, and every
            // ballast zone of this device gets the same value.
            foreach(OneLineBallastZone ballastZone in (transcientZones.Where(zone => zone is OneLineBallastZone)))
            {
                ballastZone.ConnectionOwnerWireIndex = this.ConnectionOwnerWireIndexOfFirstLoop;
            }

            this.Zones = transcientZones.AsReadOnly();

            //Based on grafik eye model, set IsEmergency flag on the device.
            this.IsEmergencyMode = grafikEye.IsEmergencyController;
            ReadOnlyCollection<SensorBase> sensorsFromOutput = grafikEye.GetSensorsOnAssignedDevice();
            this.BallastZoneSensors = OneLineSensorHelper.GetDistinctSensorList(sensorsFromOutput, this, -1, false, true);
            // Must run after Sensors is set, since the power supplies are added against that list
            // using the device's sensor connections.
            OneLineSensorHelper.AddPowerSuppliesForSensors(grafikEye.ObservableSensorConnections, this.Sensors);
        }

        /// <summary>
        /// Counts only triac zones whose PowerBoosters list is non-null and non-empty. Example:
        /// triac zones with 2 boosters, 0 boosters and a null list give 1.
        /// </summary>
        public int GetTriacZonesWithPowerBoosterCount()
        {
            return this.Zones.Where(tZone => tZone is IOneLineTriacZone && ((IOneLineTriacZone)tZone).PowerBoosters != null && ((IOneLineTriacZone)tZone).PowerBoosters!.Count > 0).Count();
        }
    }
}
