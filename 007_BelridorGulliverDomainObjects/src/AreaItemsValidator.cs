/*
 * Decides which area item types a room (Area) can support from its loads, sensors, devices, links
 * and project licences, then compares those capabilities with an area template to produce
 * translated error and warning text. ValidateAreaItem computes capability states as
 * AreaItemValidationState entries, each pairing a base item type with a child item type and a
 * valid flag. The template half never recomputes capabilities. It reads them back from
 * area.AreaValidationResult, so its answers reflect whatever states are stored there when it runs.
 * An error means the template asks for something the room lacks; a warning means the room has
 * something the template leaves unselected.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Holds no instance fields, so each call depends only on the Area and template passed in and
    /// on the project-wide licence, processor and translation singletons it reads; results change
    /// whenever those objects change.
    /// </summary>
    public class AreaItemsValidator : IAreaItemsValidator
    {
        /// <summary>
        /// The internal constructor keeps instances from being created outside this assembly; other
        /// callers go through Instance or GetValidator.
        /// </summary>
        internal AreaItemsValidator() { }
        /// <summary>
        /// Replacing this resolver changes what every later Instance or GetValidator call returns,
        /// because nothing here caches the resolved validator.
        /// </summary>
        public static IAreaItemsValidatorResolver AreaItemsValidatorResolver { get; set; } = new SingletonAreaItemsValidatorResolver();
        /// <summary>
        /// Evaluated on every access, so a caller that stored an earlier result keeps that object
        /// even after the resolver is swapped.
        /// </summary>
        public static IAreaItemsValidator Instance => GetValidator();
        public static IAreaItemsValidator GetValidator()
        {
            return AreaItemsValidatorResolver.ResolveAreaItemsValidator();
        }

        #region Area Validator
        /// <summary>
        /// Returns one or more states for the requested type, and some types fill in sibling states
        /// as well: any load type yields the full Loads state with five children, and time clock
        /// yields both auto-on and auto-off entries. Types with custom settings are recorded as
        /// invalid, paired with themselves, without looking at the area.
        /// </summary>
        public List<AreaItemValidationState> ValidateAreaItem(Area area, AreaItemType areaItemType)
        {
            var validationState = new List<AreaItemValidationState>();

            if (AreaItemTypeHelperMethods.IsAreaItemTypeHavingCustomSettings(areaItemType))
            {
                validationState.Add(new AreaItemValidationState(areaItemType, areaItemType, false));
            }
            else
            {
                // Every load-related type runs the same full loads check, so asking for one load
                // kind still returns all five child flags. AfterHours and OccVacAdvancedSettings
                // share one check, and both get the same two entries back.
                switch (areaItemType)
                {
                    case AreaItemType.Loads:
                    case AreaItemType.SwitchedLoads:
                    case AreaItemType.DimmedLoads:
                    case AreaItemType.WhiteTuningLoads:
                    case AreaItemType.OblaniaLoads:
                    case AreaItemType.ColorTuningLoads:
                        validationState.Add(ValidateLoads(area));
                        break;
                    case AreaItemType.OccVacAdvancedSettings:
                    case AreaItemType.AfterHours:
                        validationState.AddRange(ValidateOccVacAdvancedSettings(area));
                        break;
                    case AreaItemType.GuestPresenceDetection:
                        validationState.AddRange(ValidateGuestPresenceDetection(area));
                        break;
                    case AreaItemType.Occupancy:
                        validationState.Add(ValidateOccupancy(area));
                        break;
                    case AreaItemType.Vacancy:
                        validationState.Add(ValidateVacancy(area));
                        break;
                    case AreaItemType.TimeClock:
                        validationState.AddRange(ValidateTimeClock(area));
                        break;
                    case AreaItemType.NaturalShow:
                        validationState.Add(ValidateOblaniaNaturalSummary(area));
                        break;
                    // Everything else, including quantum and additional functions, goes through
                    // ValidateSingleChild and yields exactly one state.
                    default:
                        validationState.Add(ValidateSingleChild(area, areaItemType));
                        break;
                }
            }

            return validationState;
        }
        /// <summary>
        /// Builds one Loads state with a child flag for each of the five load kinds. Each flag is
        /// true when at least one matching load exists, so an area with no zonables, switch legs or
        /// lamps ends with all five flags false.
        /// </summary>
        private AreaItemValidationState ValidateLoads(Area area)
        {
            var loadsValidationState = new AreaItemValidationState(AreaItemType.Loads);
            loadsValidationState.AddOrUpdateChildState(AreaItemType.DimmedLoads, IsDimmedLoad(area));
            // Switched loads are judged from the area's switch legs, while dimmed, white-tunable
            // and color-tunable loads come from the fixtures of its zonables.
            loadsValidationState.AddOrUpdateChildState(AreaItemType.SwitchedLoads, area.ObservableSwitchLegs.Any(switchLeg => switchLeg.LoadType.IsLoadTypeSwitchedForAreaFunctions()));
            loadsValidationState.AddOrUpdateChildState(AreaItemType.WhiteTuningLoads, IsWhiteTunableLoad(area));
            loadsValidationState.AddOrUpdateChildState(AreaItemType.OblaniaLoads, IsOblaniaLoad(area));
            loadsValidationState.AddOrUpdateChildState(AreaItemType.ColorTuningLoads, IsColorTuningLoad(area));
            return loadsValidationState;
        }

        /// <summary>
        /// Reports NaturalShow as both its own base and child, valid exactly when IsOblaniaLoad finds
        /// a matching switch leg or smart lamp.
        /// </summary>
        private AreaItemValidationState ValidateOblaniaNaturalSummary(Area area)
        {
            AreaItemValidationState validationState = new AreaItemValidationState(AreaItemType.NaturalShow);
            validationState.AddOrUpdateChildState(AreaItemType.NaturalShow, IsOblaniaLoad(area));
            return validationState;
        }

        /// <summary>
        /// True when any fixture of any zonable has a load type that is dimmable for area
        /// functions; a zonable without fixtures contributes nothing.
        /// </summary>
        private bool IsDimmedLoad(Area area)
        {
            return area.GetZonables().Any(z => z.GetAssociatedFixtures().Any(f => f.LoadType.IsLoadTypeDimmableForAreaFunctions()));
        }

        private bool IsWhiteTunableLoad(Area area)
        {
            return area.GetZonables().Any(z => z.GetAssociatedFixtures().Any(f => f.LoadType.IsLoadTypeWhiteTunableForAreaFunctions()));
        }

        /// <summary>
        /// Checks switch-leg load types first, then smart lamps. A lamp counts only if both the
        /// lamp and its assigned fixture are non-null, so unassigned lamps never make this true.
        /// </summary>
        private bool IsOblaniaLoad(Area area)
        {
            return area.ObservableSwitchLegs.Any(switchLeg => switchLeg.LoadType.IsOblaniaLinearOrSmartLamp()) || area.ObservableSmartLamps.Any(smartlamp => smartlamp != null && smartlamp.AssignedFixture != null && smartlamp.AssignedFixture.LoadType.IsOblaniaLinearOrOblania());
        }

        private bool IsColorTuningLoad(Area area)
        {
            return area.GetZonables().Any(z => z.GetAssociatedFixtures().Any(f => f.LoadType.IsLoadTypeColorTunableForAreaFunctions()));
        }

        /// <summary>
        /// The same flag is returned under two pairs, LightsAutoOff with AfterHours and
        /// OccVacAdvancedSettings with itself, so a request for either records both. Shade switch
        /// legs are ignored, as are legs whose assigned controller has no communications master
        /// device.
        /// </summary>
        private List<AreaItemValidationState> ValidateOccVacAdvancedSettings(Area area)
        {
            // A qualifying master device is either in the HomeControl family or linked to its own
            // master over one of the four listed link types. Failing that, any smart lamp with a
            // link node and a controlling processor is enough.
            bool isValid = area.GetSwitchLegs()
                .Where(swl => !swl.LoadType.IsShadeLoadType() && swl.ZonableControllerAssignedTo?.CommunicationsMasterDevice != null)
                .Select(swl => swl.ZonableControllerAssignedTo.CommunicationsMasterDevice)
                .Any(d => d.DeviceFamilyType == DeviceFamily.HomeControl || (d.LinkToCommunicationsMasterDevice != null && (d.LinkToCommunicationsMasterDevice.LinkInfo.LinkType == LinkType.HomeworksQS || d.LinkToCommunicationsMasterDevice.LinkInfo.LinkType == LinkType.QS_Zone_Link || d.LinkToCommunicationsMasterDevice.LinkInfo.LinkType == LinkType.QSWirelessLink || d.LinkToCommunicationsMasterDevice.LinkInfo.LinkType == LinkType.ThreeDQSWLink))) || IsAnySmartLampConnectedToProcessor(area);
            return new List<AreaItemValidationState>()
            {
                new AreaItemValidationState(AreaItemType.LightsAutoOff, AreaItemType.AfterHours, isValid),
                new AreaItemValidationState(AreaItemType.OccVacAdvancedSettings, AreaItemType.OccVacAdvancedSettings, isValid)
            };
        }

        /// <summary>
        /// All three results share the sensor and licence precondition computed first. Auto-on and
        /// auto-off lights also need a MyRoom link in the root area that carries a lighting zone
        /// whose parent is this area, so both always carry the same flag. Auto temperature control
        /// instead needs a root-area link accepted by IsThermostatAssignedToLink.
        /// </summary>
        private List<AreaItemValidationState> ValidateGuestPresenceDetection(Area area)
        {
            bool isDoorSensorOrOccSensorOnMyRoomLink = IsDoorSensorAndOccSensorOnMyRoomLinkOrDoorLicensePresent(area);
            bool isValidGPDTemplateForLightsAutoOn = isDoorSensorOrOccSensorOnMyRoomLink && area.RootAreaParent.ObservableLinks.Any(link => link.LinkInfo.LinkType.IsMyRoomLink() && link.GetAssignedZones().Any(zone => zone.BelridorParent == area && zone.LoadType.RequiredLoadTypePropertiesType().IsLighting()));
            bool isValidGPDTemplateForAutoControlTemparature = isDoorSensorOrOccSensorOnMyRoomLink && area.RootAreaParent.ObservableLinks.Any(link => IsThermostatAssignedToLink(area, link));
            return new List<AreaItemValidationState>() {
                new AreaItemValidationState(AreaItemType.LightsAutoOn, AreaItemType.GuestPresenceDetection, isValidGPDTemplateForLightsAutoOn),
                new AreaItemValidationState(AreaItemType.LightsAutoOff, AreaItemType.GuestPresenceDetection, isValidGPDTemplateForLightsAutoOn),
                new AreaItemValidationState(AreaItemType.AutoControlTemperature, AreaItemType.GuestPresenceDetection, isValidGPDTemplateForAutoControlTemparature)};
        }

        /// <summary>
        /// Returns true when an occupancy source exists together with either a door sensor or an
        /// enabled door lock licence. Example: a MyRoom link carrying only an occupancy sensor,
        /// with the door lock licence enabled and its type not None, gives true. The same setup
        /// without the licence gives false.
        /// </summary>
        private bool IsDoorSensorAndOccSensorOnMyRoomLinkOrDoorLicensePresent(Area area)
        {
            // Gathers each distinct link that any sensor of the area is assigned to, so a link
            // shared by several sensors is processed once.
            List<Link> allLinks = new List<Link>();
            bool isOccupancyPartOfOccVacSensor = false, isDoorSensorPartOfOccVacSensor = false, isDoorLicensePresent = false;

            foreach (Sensor sensor in area.GetSensors())
            {
                foreach (Link link in sensor.GetLinksAssignedTo())
                {
                    if (!allLinks.Contains(link))
                    {
                        allLinks.Add(link);
                    }
                }
            }

            foreach (Link link in allLinks)
            {
                if (link.LinkInfo.LinkType.IsMyRoomLink())
                {
                    // Sensors are searched only on MyRoom links. A candidate must either belong to
                    // this area or be an RF occupancy/vacancy sensor whose parent has ObjectType
                    // Andrea.
                    List<Sensor> allOccVacSensors = link.GetAssignedSensorsOnLink(SensorTypes.Occupancy | SensorTypes.Outdoor | SensorTypes.CCI, true).Where(s => s.BelridorParent == area || (s.IsRFOccVacSensor() && s.BelridorParent.ObjectType == ObjectType.Andrea)).ToList();

                    foreach (Sensor occVacSensor in allOccVacSensors)
                    {
                        // Because of the else-if, an occupancy sensor is never also tested for
                        // door mounting, so one sensor cannot satisfy both flags.
                        if (occVacSensor.SensorTypes.IsOccupancySensor())
                        {
                            isOccupancyPartOfOccVacSensor = true;
                        }
                        else if (occVacSensor.SensorInfo.SensorMountingType == SensorMountingType.DoorSensor)
                        {
                            isDoorSensorPartOfOccVacSensor = true;
                        }
                        // Returns as soon as both flags are set, which skips the remaining links
                        // and the licence lookup.
                        if (isOccupancyPartOfOccVacSensor && isDoorSensorPartOfOccVacSensor)
                        {
                            return true;
                        }
                    }
                }
                // Runs for every collected link, MyRoom or not. While no occupancy sensor has been
                // found, a thermostat on the link stands in as the occupancy source. The guard
                // keeps a true value from being reset by later links.
                if (!isOccupancyPartOfOccVacSensor)
                {
                    isOccupancyPartOfOccVacSensor = IsThermostatAssignedToLink(area, link);
                }
            }

            // The licence only matters once an occupancy source is found: it can replace a missing
            // door sensor but never a missing occupancy source.
            if (QuantumLicenseManager.Instance.IsDoorLockLicenseEnabled && QuantumLicenseManager.Instance.SelectedDoorLockLicenseType != RentaTiawareLicenseType.None)
            {
                isDoorLicensePresent = true;
            }

            if (isOccupancyPartOfOccVacSensor)
            {
                return isDoorSensorPartOfOccVacSensor || isDoorLicensePresent;
            }
            return false;
        }

        /// <summary>
        /// Accepts only MyRoom or QS_Zone_Link links that are ownerless or whose owner node's
        /// parent is a Processor. Short-circuit evaluation fetches the owner node only for links
        /// that are not ownerless.
        /// </summary>
        private bool IsThermostatAssignedToLink(Area area, Link link)
        {
            if ((link.LinkInfo.LinkType.IsOwnerLess() || link.GetOwnerLinkNode().BelridorParent is Processor) && (link.LinkInfo.LinkType.IsMyRoomLink() || link.LinkInfo.LinkType == LinkType.QS_Zone_Link))
            {
                // Only devices whose Area ancestor is this exact area are examined. A device
                // counts when it is itself a thermostat, or when it is an EnclosureDevice with a
                // child controller driving a DeviceSwitchLeg whose parent, cast to
                // ControlStationDevice, is a thermostat.
                foreach (ILinkAssignable device in link.DevicesOnLink)
                {
                    if (device.GetAncestorObject(ObjectType.Area) == area)
                    {
                        if (device.ModelInfo.ControlStationDeviceInfo != null && device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThermostat())
                        {
                            return true;
                        }
                        else if (device is EnclosureDevice)
                        {
                            if (((EnclosureDevice)device).ChildSwitchLegControllers.Any(swlc => swlc.AssignedSwitchLeg is DeviceSwitchLeg && swlc.AssignedSwitchLeg.BelridorParent != null && ((ControlStationDevice)swlc.AssignedSwitchLeg.BelridorParent).ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThermostat()))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Valid when any of three sources exists. The first is an occupancy or CCI sensor not
        /// wired to a power pack with a manual switch. The second is an enclosure device whose
        /// child sensor is one of the CCO occupancy/vacancy types. The third is a control station
        /// whose first device is an occupancy dimmer or passes the occupancy-mode device check. The
        /// result is stored as the Occupancy child of LightsAutoOn.
        /// </summary>
        private AreaItemValidationState ValidateOccupancy(Area area)
        {
            // The as-cast gives null for sensors that are not Sensor instances, and the power pack
            // check then treats them as unassigned, so such sensors pass on their type alone.
            bool isValidGPDTemplateForAutoOn = area.ObservableSensors.Any(sensor => IsSensorValidForOccupancy(sensor) && IsSensorNotAssignedToPowerPackWithManualSwitch(sensor as Sensor));
            bool isValidEnclosureDeviceChildSensorType = area.GetAllEnclosureDevices().Any(enclDevice => IsEnclosureDeviceChildSensorValidForOccupancyVaccancy(enclDevice));
            // Only the first device of each control station is examined; a station with no devices
            // yields null and is skipped.
            bool isValidControlStationDeviceForOccVac = area.GetAllControlStations().Select(cs => cs.ObservableControlStationDevices.FirstOrDefault()).Any(csd => csd != null && (csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMaestroOccDimmerSwitch() || csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMaestroWirelessOccDimmerSwitch() || IsControlStationDeviceValidForOccVac(csd)));
            return new AreaItemValidationState(AreaItemType.LightsAutoOn, AreaItemType.Occupancy, isValidGPDTemplateForAutoOn || isValidEnclosureDeviceChildSensorType || isValidControlStationDeviceForOccVac);
        }

        /// <summary>
        /// Looser than ValidateOccupancy: Vacancy and CCO sensors also count, and there is no power
        /// pack exclusion. The device check runs in vacancy mode, where an RF occupancy/vacancy
        /// child sensor qualifies instead of a CCI one. The result is stored as the Vacancy child
        /// of LightsAutoOff.
        /// </summary>
        private AreaItemValidationState ValidateVacancy(Area area)
        {
            bool isValidGPDTemplateForAutoOff = area.ObservableSensors.Any(sensor => sensor.SensorTypes == SensorTypes.Vacancy || sensor.SensorTypes == SensorTypes.CCO || IsSensorValidForOccupancy(sensor));
            bool isValidEnclosureDeviceChildSensorType = area.GetAllEnclosureDevices().Any(enclDevice => IsEnclosureDeviceChildSensorValidForOccupancyVaccancy(enclDevice));
            bool isValidControlStationDeviceForOccVac = area.GetAllControlStations().Select(cs => cs.ObservableControlStationDevices.FirstOrDefault()).Any(csd => csd != null && (csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMaestroOccVacDimmerSwitch() || csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMaestroWirelessDimmerSwitchSensor() || IsControlStationDeviceValidForOccVac(csd, true)));
            return new AreaItemValidationState(AreaItemType.LightsAutoOff, AreaItemType.Vacancy, isValidGPDTemplateForAutoOff || isValidEnclosureDeviceChildSensorType || isValidControlStationDeviceForOccVac);
        }

        /// <summary>
        /// Supported when any smart lamp is connected to a processor, or when a non-shade zone of
        /// the area is assigned to a link that reports time clock support. The same flag goes into
        /// both the LightsAutoOn and LightsAutoOff entries.
        /// </summary>
        private List<AreaItemValidationState> ValidateTimeClock(Area area)
        {
            bool isTimeClockAreaFunctionSupported = false;
            if (IsAnySmartLampConnectedToProcessor(area))
            {
                isTimeClockAreaFunctionSupported = true;
            }
            else
            {
                foreach (Zone zone in area.GetZones())
                {
                    // The inner break only leaves the link loop, so this check ends the zone loop
                    // on the next pass once a supporting link has been found.
                    if (isTimeClockAreaFunctionSupported)
                    {
                        break;
                    }
                    // Shade zones are skipped entirely, so shade-only areas get time clock support
                    // only through smart lamps.
                    if (!zone.LoadType.IsShadeLoadType())
                    {
                        foreach (Link link in zone.GetLinksAssignedTo())
                        {
                            if (link.IsTimeClockAreaFuncitonSupported())
                            {
                                isTimeClockAreaFunctionSupported = true;
                                break;
                            }
                        }
                    }
                }
            }
            return new List<AreaItemValidationState>() {
                new AreaItemValidationState(AreaItemType.LightsAutoOn, AreaItemType.TimeClock, isTimeClockAreaFunctionSupported),
                new AreaItemValidationState(AreaItemType.LightsAutoOff, AreaItemType.TimeClock, isTimeClockAreaFunctionSupported)};
        }

        /// <summary>
        /// Defaults to true. A null sensor, a sensor with no connection, or a connection whose
        /// parent is not a ControlStationDevice all count as not assigned. Only a
        /// ControlStationDevice model flagged IsPowerPackWithManualSwitch makes the result false.
        /// </summary>
        private bool IsSensorNotAssignedToPowerPackWithManualSwitch(Sensor sensor)
        {
            bool isNotAssignedPowerPackWithManualSwitch = true;

            if (sensor != null && sensor.SensorConnectionAssignedTo != null)
            {
                var powerPackVt = sensor.SensorConnectionAssignedTo.BelridorParent as ControlStationDevice;
                if (powerPackVt != null && powerPackVt.ModelInfo.ControlStationDeviceInfo.IsPowerPackWithManualSwitch)
                    isNotAssignedPowerPackWithManualSwitch = false;
            }
            return isNotAssignedPowerPackWithManualSwitch;
        }

        /// <summary>
        /// Compares SensorTypes by exact equality, so a sensor whose flags combine Occupancy with
        /// other bits does not match here.
        /// </summary>
        private bool IsSensorValidForOccupancy(SensorBase sensor)
        {
            return sensor.SensorTypes == SensorTypes.Occupancy || sensor.SensorTypes == SensorTypes.CCI;
        }
        /// <summary>
        /// A missing child sensor gives false; only the three CCO occupancy/vacancy values,
        /// compared exactly, qualify.
        /// </summary>
        private bool IsEnclosureDeviceChildSensorValidForOccupancyVaccancy(EnclosureDevice device)
        {
            return device.Sensor != null && (device.Sensor.SensorTypes == SensorTypes.CCOOccupancy ||
                device.Sensor.SensorTypes == SensorTypes.CCOVacancy || device.Sensor.SensorTypes == SensorTypes.CCOOccupancyVacancy);
        }
        /// <summary>
        /// In vacancy mode an RF occupancy/vacancy child sensor qualifies; otherwise a child sensor
        /// whose types equal CCI does. In both modes the device model must not be a wireless
        /// transmitter. Separately, a device of class ControlStation_DD_SENSOR qualifies even
        /// without a child sensor. A null device gives false.
        /// </summary>
        private bool IsControlStationDeviceValidForOccVac(ControlStationDevice device, bool validateVaccancy = false)
        {
            bool isValid = false;
            if (device != null)
            {
                var childSensor = device.Sensor;
                if ((childSensor != null && ((validateVaccancy && childSensor.IsRFOccVacSensor()) || (!validateVaccancy && childSensor.SensorTypes == SensorTypes.CCI))
                    && !device.ModelInfo.IsWirelessTransmitter()) || device.DeviceClassType == DeviceClassType.ControlStation_DD_SENSOR)
                {
                    isValid = true;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Quantum functions and additional functions are classified and checked first, before the
        /// type-specific switch. baseAreaItemType starts equal to the requested type and changes
        /// only in the shade automation cases, so their results are stored under AutoControlShade.
        /// </summary>
        private AreaItemValidationState ValidateSingleChild(Area area, AreaItemType areaItemType)
        {
            bool isValid = false;
            AreaItemType baseAreaItemType = areaItemType;
            if (AreaItemTypeHelperMethods.IsQuantumFunction(areaItemType))
            {
                isValid = ValidateQuantumFunctions(area, areaItemType);
            }
            else if (AreaItemTypeHelperMethods.IsAdditionalFunctions(areaItemType))
            {
                isValid = ValidateAdditionalFunctions(area, areaItemType);
            }
            else
            {
                switch (areaItemType)
                {
                    // These types get a false state when they are routed here; this method does
                    // not evaluate them.
                    case AreaItemType.Shadow:
                    case AreaItemType.OccVacAdvancedSettings:
                    case AreaItemType.Receptacles:
                    case AreaItemType.AutoControlTemperature:
                    case AreaItemType.AutoControlShade:
                    case AreaItemType.GuestPresenceDetection:
                        break;
                    case AreaItemType.Temperature:
                        // Either an HVAC controller enclosure or a thermostat among the area's
                        // control station devices is enough.
                        isValid = area.ObservableEnclosures.Any(enclosure => enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsHVACController())
                            || area.GetAllControlStationDevices().Any(csd => csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThermostat());
                        break;
                    case AreaItemType.Daylight:
                        // Existing devices count when the area has a daylight sensor, or an
                        // enclosure whose first model sensor is a daylight type or whose first
                        // enclosure device class supports local daylighting, or a control station
                        // device that is a daylighting sensor.
                        bool isLocalDaylightingSupportedByExistingDevices = area.ObservableSensors.Any(sensor => sensor.SensorTypes.IsDayLightSensor()) ||
                            area.ObservableEnclosures.Any(e =>
                            {
                                // Only the first entry of SensorInfoList is considered. An
                                // enclosure whose first sensor is not a daylight type still goes
                                // on to the enclosure device check below.
                                if (e.ModelInfo.SensorInfoList.Any() && e.ModelInfo.SensorInfoList[0].SensorTypes.IsDayLightSensor())
                                {
                                    return true;
                                }
                                var enclosureDevice = e.ObservableEnclosureDevices.FirstOrDefault();
                                if (enclosureDevice != null)
                                {
                                    return enclosureDevice.DeviceClassType.IsLocalDaylightingSupported();
                                }
                                return false;
                            }) ||
                            area.ObservableControlStations.SelectMany(cs => cs.GetControlStationDevices()).Any(csd => csd.IsDaylightingSensor);

                        // Modes count when a switch leg that supports daylighting, or a smart
                        // lamp's emitter, is already assigned to a gain group.
                        bool isLocalDaylightingSupportedByModes = area.ObservableSwitchLegs.Any(swl => swl.SupportsDaylighting() && swl.GainGroupAssignedTo != null) ||
                            area.ObservableSmartLamps.OfType<SmartLamp>().Any(sl => sl.Emitter.GainGroupAssignedTo != null);

                        isValid = isLocalDaylightingSupportedByExistingDevices || isLocalDaylightingSupportedByModes;
                        break;
                    case AreaItemType.GPDDayNightWelcomScene:
                        // Both guest presence sub-items need an enclosure with a MyRoom processor;
                        // property management also needs the PMS licence.
                        isValid = area.ObservableEnclosures.Any(enclosure => enclosure.HasMyRoomProcessor);
                        break;
                    case AreaItemType.GPDPropertyManagement:
                        isValid = QuantumLicenseManager.Instance.IsPMSLicensePresent && area.ObservableEnclosures.Any(enclosure => enclosure.HasMyRoomProcessor);
                        break;
                    case AreaItemType.ManualShades:
                        // The three shade cases test the same collected shade switch legs, by
                        // communication type or by shade group type.
                        isValid = GetAllShadeSwitchLegs(area).Any(shadeSWL => shadeSWL.ShadeCommunicationType.IsManualShade());
                        break;
                    case AreaItemType.AlenaDrapery:
                        isValid = GetAllShadeSwitchLegs(area).Any(shadeSWL => shadeSWL.ShadeType.GetShadeGroupTypeForShadeType() == ShadeGroupType.AlenaDrapery);
                        break;
                    case AreaItemType.Shades:
                        isValid = GetAllShadeSwitchLegs(area).Any(shadeSWL => shadeSWL.ShadeCommunicationType.IsMotorizedShade());
                        break;
                    case AreaItemType.NaturalLightOptimizer:
                        // Both processor cases look only at the first enclosure device of each QS
                        // shade enclosure and require it to have a controlling processor. They
                        // differ only in whether that processor's parent enclosure type passes
                        // IsAthenaProcessor or IsQuantumProcessor.
                        isValid = area.ObservableEnclosures.Any(enclosure => enclosure.IsQsShade && (enclosure.ObservableEnclosureDevices[0].ControllingProcessor != null && enclosure.ObservableEnclosureDevices[0].ControllingProcessor.ParentEnclosureType.IsAthenaProcessor()));
                        baseAreaItemType = AreaItemType.AutoControlShade;
                        break;
                    case AreaItemType.Hyperion:
                        isValid = area.ObservableEnclosures.Any(enclosure => enclosure.IsQsShade && (enclosure.ObservableEnclosureDevices[0].ControllingProcessor != null && enclosure.ObservableEnclosureDevices[0].ControllingProcessor.ParentEnclosureType.IsQuantumProcessor()));
                        baseAreaItemType = AreaItemType.AutoControlShade;
                        break;
                    case AreaItemType.HyperionOverride:
                        // Requires a shade group on a QS link whose first sensor association
                        // points at a shadow sensor that is also on a QS link, plus the licence
                        // manager's project-level processor check. The Count test comes first, so
                        // the index is only read when an association exists.
                        isValid = area.ObservableShadeGroups.Any(shadeGroup => shadeGroup.ObservableChildShadeGroupSensorAssociations.Count > 0 && shadeGroup.IsShadeGroupAssignedOnQSLink && shadeGroup.ObservableChildShadeGroupSensorAssociations[0].SensorAssignedTo.IsShadowSensorAssignedOnQSLink) && QuantumLicenseManager.Instance.IsProjectContainsQuantumProcessor;
                        break;
                    case AreaItemType.NLOShade:
                        // A shade leg qualifies when its shade type supports NLO programming and
                        // none of its links is owned by an enclosure device with either no
                        // controlling processor or an IsQuantumProcessor-type one. A leg with an
                        // empty link list passes, since Any over nothing is false, while a null
                        // list fails.
                        isValid = GetAllShadeSwitchLegs(area).Any((shadeSWL) =>
                        {
                            if (shadeSWL.ShadeType.IsNLOProgrammingSupported())
                            {
                                IEnumerable<Link> Links = shadeSWL.GetLinksAssignedTo();
                                if (Links == null)
                                {
                                    return false;
                                }
                                return !Links.Any(Link =>
                                {
                                    EnclosureDevice enclosureDevice = Link.ConnectionOwner as EnclosureDevice;
                                    return enclosureDevice != null && (enclosureDevice.ControllingProcessor == null || enclosureDevice.ControllingProcessor.ParentEnclosureType.IsQuantumProcessor());
                                });
                            }
                            return false;
                        });
                        baseAreaItemType = AreaItemType.AutoControlShade;
                        break;
                    default:
                        isValid = false;
                        break;
                }
            }
            return new AreaItemValidationState(baseAreaItemType, areaItemType, isValid);
        }
        /// <summary>
        /// Collects at most one leg per QS shade enclosure: the leg assigned to the first switch
        /// leg controller of its first enclosure device. That leg is cast to ShadeSwitchLeg, and
        /// enclosures whose first controller has no leg are skipped.
        /// </summary>
        private IList<ShadeSwitchLeg> GetAllShadeSwitchLegs(Area area)
        {
            var shadeSWLs = new List<ShadeSwitchLeg>();
            foreach (Enclosure enclosure in area.ObservableEnclosures.Where(enclosure => enclosure.IsQsShade))
            {
                if (enclosure.ObservableEnclosureDevices[0].ObservableSwitchLegControllers[0].AssignedSwitchLeg != null)
                {
                    shadeSWLs.Add((ShadeSwitchLeg)enclosure.ObservableEnclosureDevices[0].ObservableSwitchLegControllers[0].AssignedSwitchLeg);
                }
            }
            return shadeSWLs;
        }

        /// <summary>
        /// The licence bits come from the helper mapping for the type and are tested against the
        /// project's selected licences. GreenGlance accepts any overlapping bit (!= 0), while
        /// MobileControl and HotSOSIntegration require the masked value to equal one specific flag.
        /// </summary>
        private bool ValidateQuantumFunctions(Area area, AreaItemType areaItemType)
        {
            RentaTiawareLicenseType rentaTiawareLicenseType = AreaItemTypeHelperMethods.GetRentaTiawareLicenseTypeForAreaItemType(areaItemType);
            switch (areaItemType)
            {
                case AreaItemType.FloorPlan:
                    // Any of three routes is enough: the dashboard service; the ExtendedMyRoom
                    // licence together with a MyRoom processor in this area; or the QuantumVue
                    // licence, either reported directly or selected while the project contains a
                    // lighting hub.
                    var isAthenaDashboardServiceSelected = QuantumLicenseManager.Instance.IsAthenaDashboardServiceSelected;
                    var isMyRoomLicenseSelected = (QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.ExtendedMyRoom) == RentaTiawareLicenseType.ExtendedMyRoom && area.ContainsMyRoomProcessor;
                    var isQuantumVueLicenseSelected = QuantumLicenseManager.Instance.IsQuantumVueLicenseSelected ||
                    ((QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.QuantumVue) == RentaTiawareLicenseType.QuantumVue && QuantumLicenseManager.Instance.IsProjectContainsLightingHub);
                    return isAthenaDashboardServiceSelected || isMyRoomLicenseSelected || isQuantumVueLicenseSelected;
                case AreaItemType.GreenGlance:
                    bool isValidForGreenGlance = (QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & rentaTiawareLicenseType) != 0;
                    if (isValidForGreenGlance)
                    {
                        // After the licence test, searches all links of the root area, not only
                        // this room, for an owned link whose owner node's parent is a Processor.
                        return area.RootAreaParent.ObservableLinks.Where(link => !link.LinkInfo.LinkType.IsOwnerLess()).Any(link => link.GetOwnerLinkNode().BelridorParent is Processor);
                    }
                    return false;
                case AreaItemType.BACnetIntegration:
                    // Project-wide: true when any processor value object has BACnet enabled,
                    // whatever area is passed in.
                    return ProcessorValueObjectProvider.GetInstance.ValueObjectDictionary.Values.Any(v => v.IsBACNetEnabled);
                case AreaItemType.MobileControl:
                    // Example: if the helper maps this type to MobileControl and that
                    // bit is selected, the masked value equals the flag, and then any QS_Zone_Link
                    // in the root area makes the function valid.
                    bool isValidForMobileControlIntegration = (QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & rentaTiawareLicenseType) == RentaTiawareLicenseType.MobileControl;
                    if (isValidForMobileControlIntegration)
                    {
                        return area.RootAreaParent.ObservableLinks.Any(link => link.LinkInfo.LinkType == LinkType.QS_Zone_Link);
                    }
                    return false;
                case AreaItemType.HotSOSIntegration:
                    // Needs the service licence bit, a PMS server in the project and an enclosure
                    // in this area with a MyRoom processor.
                    if ((QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & rentaTiawareLicenseType) == RentaTiawareLicenseType.HotSOS && QuantumLicenseManager.Instance.IsProjectContainsPMSServer)
                    {
                        return area.ObservableEnclosures.Any(enclosure => enclosure.HasMyRoomProcessor);
                    }
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Each case sets isValid from device, link or licence checks. The default falls back to
        /// IsButtonGroupInfoExistForAreaItemType, so a type without its own case is valid only
        /// through template button groups or the stored area state.
        /// </summary>
        private bool ValidateAdditionalFunctions(Area area, AreaItemType areaItemType)
        {
            bool isValid = false;
            switch (areaItemType)
            {
                case AreaItemType.Partitioning:
                    // isValid is still false at this point, and ValidatePartitioning returns it
                    // unchanged when no association list exists.
                    isValid = ValidatePartitioning(area, areaItemType, isValid);
                    break;
                case AreaItemType.Ethernet:
                    isValid = area.GetAllEnclosureDevices().Any(enclosureDevice => enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.EthernetShutter);
                    break;
                case AreaItemType.PersonnaPC:
                    RentaTiawareLicenseType rentaTiawareLicenseType = AreaItemTypeHelperMethods.GetRentaTiawareLicenseTypeForAreaItemType(areaItemType);
                    bool isValidForPersonnaApp = (QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & rentaTiawareLicenseType) != 0;
                    if (isValidForPersonnaApp)
                    {
                        // Requires an owned link in the root area that is neither a
                        // Homeworks_QS_Zone_Link nor a MyRoom link and whose owner node's parent
                        // is a Processor.
                        bool isValidLink = area.RootAreaParent.ObservableLinks.Where(link => !link.LinkInfo.LinkType.IsOwnerLess() && link.LinkInfo.LinkType != LinkType.HomeworksQS && !link.LinkInfo.LinkType.IsMyRoomLink()).Any(link => link.GetOwnerLinkNode().BelridorParent is Processor);
                        if (isValidLink)
                        {
                            isValid = true;
                        }
                    }
                    break;
                case AreaItemType.CCI:
                    // Enclosure devices that are ESN modules of a DIN rail panel are excluded even
                    // when their type matches. A control station device qualifies by HomeControl
                    // family alone, or by the HomeControl system type bit combined with the
                    // KeypadControlDesignStation device type.
                    bool isValidDeviceExistForCCI = area.GetAllEnclosureDevices().Any(enclosureDevice => !enclosureDevice.IsESNModuleOfDinRailPanel && (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.TwoWireIndependentSwitchedConnector || enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.FourWireIndependentSwitchedIOConnector || enclosureDevice.ModelInfo.EnclosureDeviceInfo.DeviceFamilyType == DeviceFamily.PanelInterfaceDevice)) || area.GetAllControlStationDevices().Any(csd => csd.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.HomeControl || ((csd.ModelInfo.SystemTypes & SystemTypes.HomeControl) != 0 && csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.KeypadControlDesignStation));
                    if (isValidDeviceExistForCCI)
                    {
                        isValid = true;
                    }
                    break;
                case AreaItemType.CCO:
                    // Either a switch leg with a CCO load type or a CCO switch leg controller on
                    // any enclosure device is enough.
                    bool isValidDeviceExistForCCO = area.ObservableSwitchLegs.Any(switchLeg => switchLeg.LoadType.IsCCOLoadType()) || area.GetAllEnclosureDevices().Any(enclosureDevice => enclosureDevice.GetSwitchLegControllers().Any(switchlgController => switchlgController.IsCCOSwitchLegController));
                    if (isValidDeviceExistForCCO)
                        isValid = true;
                    break;
                case AreaItemType.LockOut:
                    // LockOut, Sequences and TimeClockEnableDisable share the button group and
                    // HomeControl-family checks. The latter two also accept any QS_Zone_Link in
                    // the root area carrying a device whose Area ancestor is this area.
                    bool isValidForLockOut = IsButtonGroupInfoExistForAreaItemType(area, areaItemType) ||
                        area.GetAllControlStationDevices().Any(csd => csd.ModelInfo.ControlStationDeviceInfo != null &&
                        csd.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.HomeControl);
                    if (isValidForLockOut)
                        isValid = true;
                    break;
                case AreaItemType.Sequences:
                    bool isValidForSequences = IsButtonGroupInfoExistForAreaItemType(area, areaItemType) ||
                        area.GetAllControlStationDevices().Any(csd => csd.ModelInfo.ControlStationDeviceInfo != null &&
                        csd.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.HomeControl) ||
                        area.RootAreaParent.ObservableLinks.Any(link => link.LinkInfo.LinkType == LinkType.QS_Zone_Link && link.DevicesOnLink.Any(device => device.GetAncestorObject(ObjectType.Area) == area));
                    if (isValidForSequences)
                        isValid = true;
                    break;
                case AreaItemType.TimeClockEnableDisable:
                    bool isValidForTimeClockEnableDisable = IsButtonGroupInfoExistForAreaItemType(area, areaItemType) ||
                        area.GetAllControlStationDevices().Any(csd => csd.ModelInfo.ControlStationDeviceInfo != null &&
                        csd.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.HomeControl) ||
                        area.RootAreaParent.ObservableLinks.Any(link => link.LinkInfo.LinkType == LinkType.QS_Zone_Link && link.DevicesOnLink.Any(device => device.GetAncestorObject(ObjectType.Area) == area));

                    if (isValidForTimeClockEnableDisable)
                        isValid = true;
                    break;
                case AreaItemType.Receptacles:
                    // True when any switch leg of the area has a receptacle load type.
                    isValid = area.ObservableSwitchLegs.Any(switchLeg => switchLeg.LoadType.IsReceptacleLoad());
                    break;
                case AreaItemType.OutdoorDaylightHarvesting:
                    // Counts outdoor sensors that are not MyRoom door sensors and have a sensor
                    // connection whose parent, cast to DomainDeviceBase, has a QSIO model.
                    var isQSIOSensorExist = area.GetAllControlSensors().Any(sensor => sensor.SensorTypes == SensorTypes.Outdoor && !sensor.IsMyRoomDoorSensor && sensor.ObservableChildSensorSensorConnectionAssociation.Any(ssc => ssc.AssociatedSensorConnection != null && ((DomainDeviceBase)ssc.AssociatedSensorConnection.BelridorParent).ModelInfo.IsQSIODevice()));
                    if (isQSIOSensorExist)
                    {
                        isValid = true;
                    }
                    break;
                case AreaItemType.EmergencyLights:
                    // Uses all emergency loads of the area, valid when any of them has a mode that
                    // IsEmergencyModeType accepts.
                    isValid = area.GetAllEmergencyLoads().Any(load => load.EmergencyModeType.IsEmergencyModeType());
                    break;
                default:
                    isValid = IsButtonGroupInfoExistForAreaItemType(area, areaItemType);
                    break;
            }
            return isValid;
        }
        /// <summary>
        /// Returns true when this area or any neighbour across one of its partition walls supports
        /// partitioning. Example: area A has a wall with AdjacentArea1 = A and AdjacentArea2 = B,
        /// so B is the area checked. A wall missing either adjacent area counts as false for that
        /// wall.
        /// </summary>
        private bool ValidatePartitioning(Area area, AreaItemType areaItemType, bool isValid)
        {
            //check in both the adjacent area with current area, if the partition is not in current then it is not missing item (false)
            if (IsPartitioningAvailableInArea(area, areaItemType))
            {
                isValid = true;
            }
            else
            {
                IEnumerable<PartitionWallAreaAssociation> assignedPartitionWallAreaAssociations = area.GetAssignedPartitionWallAreaAssociations();
                if (assignedPartitionWallAreaAssociations != null)
                {
                    foreach (var areaAssoc in assignedPartitionWallAreaAssociations)
                    {
                        bool isPartitionExists = false;
                        // Each association's parent is cast to PartitionWall, which is how the
                        // wall's two adjacent areas are reached.
                        PartitionWall partition = (PartitionWall)areaAssoc.BelridorParent;
                        if (partition.AdjacentArea1 != null && partition.AdjacentArea2 != null)
                        {
                            if (partition.AdjacentArea1 != area)
                            {
                                isPartitionExists = IsPartitioningAvailableInArea(partition.AdjacentArea1, areaItemType);
                            }
                            else
                            {
                                isPartitionExists = IsPartitioningAvailableInArea(partition.AdjacentArea2, areaItemType);
                            }
                        }
                        // The flag is overwritten for each wall, not accumulated; the break keeps
                        // a true result from being replaced by a later wall.
                        isValid = isPartitionExists;
                        if (isValid)
                            break;
                    }

                }
            }

            return isValid;
        }

        /// <summary>
        /// True when the area's button groups already provide the type; otherwise true when any
        /// sensor returned by GetAllSensors has SensorTypes exactly equal to Partition.
        /// </summary>
        private bool IsPartitioningAvailableInArea(Area area, AreaItemType areaItemType)
        {
            bool isValidPartitioning = false;
            if (!IsButtonGroupInfoExistForAreaItemType(area, areaItemType))
            {
                var sensors = area.GetAllSensors();
                var partition = sensors.Any(sensor => sensor.SensorTypes == SensorTypes.Partition);

                isValidPartitioning = partition;
            }
            else
                isValidPartitioning = true;
            return isValidPartitioning;
        }

        /// <summary>
        /// The range tests depend on the numeric order of AreaItemType. Types between
        /// LightFunctions and ShadeFunctions, CCI, and types between ShadePosition and
        /// ColorTuneAllLights are looked up on button groups, so reordering the enum changes which
        /// types take this path.
        /// </summary>
        private bool IsButtonGroupInfoExistForAreaItemType(Area area, AreaItemType areaItemType)
        {
            bool isPowDeviceExists = false;
            if ((areaItemType >= AreaItemType.LightFunctions && areaItemType <= AreaItemType.ShadeFunctions) || areaItemType == AreaItemType.CCI || (areaItemType >= AreaItemType.ShadePosition && areaItemType <= AreaItemType.ColorTuneAllLights))
            {
                // Scans every button group of every control device in the area and stops at the
                // first whose stand-alone template info lists this item type; groups without that
                // info are skipped.
                foreach (ButtonGroup bg in area.GetAllControlDevices().SelectMany((DomainDeviceBase device) => device.ObservableButtonGroups))
                {
                    if (bg.StandAloneQSTemplateButtonGroupInfo != null && area.GetAreaItemsForStandAloneQSTmpltBtnGrpInfo(bg.StandAloneQSTemplateButtonGroupInfo.Id).Contains(areaItemType))
                    {
                        isPowDeviceExists = true;
                        break;
                    }
                }
            }
            else
            {
                // All other types read the stored result for the type paired with itself, so the
                // answer depends on what AreaValidationResult already holds for that pair.
                isPowDeviceExists = area.AreaValidationResult.IsAreaItemStateValid(areaItemType, areaItemType);
            }
            return isPowDeviceExists;
        }
        #endregion

        #region Template Validator
        /// <summary>
        /// Produces one message per base item type, in enum order, against the area's applied
        /// template; child types are covered through their base. Types that need no validation
        /// still get an entry, holding an empty AreaItemValidationMessage.
        /// </summary>
        public Dictionary<AreaItemType, AreaItemValidationMessage> ValidateAreaForTemplate(Area area)
        {
            var validationStateToAreaItemMsg = new Dictionary<AreaItemType, AreaItemValidationMessage>();
            AreaItemValidationMessage validationResult;

            //Validate base item types only because child would be validated along with it's parent item
            var areaItems = Enum.GetValues(typeof(AreaItemType)).Cast<AreaItemType>().Where(item => AreaItemTypeHelperMethods.IsAreaItemBaseType(item));

            foreach (AreaItemType areaItem in areaItems)
            {
                validationResult = ValidateForTemplate(areaItem, area.AppliedAreaTemplate, area);
                validationStateToAreaItemMsg.Add(areaItem, validationResult);
            }
            return validationStateToAreaItemMsg;
        }

        /// <summary>
        /// Always validates against area.AppliedAreaTemplate; the private overload is used when
        /// another template must be compared.
        /// </summary>
        public AreaItemValidationMessage ValidateForTemplate(AreaItemType baseItemType, Area area)
        {
            return ValidateForTemplate(baseItemType, area.AppliedAreaTemplate, area);
        }

        /// <summary>
        /// An unapplied, empty template is compatible with any area. Otherwise the template's
        /// selected base types are checked first and the remaining base types afterwards, stopping
        /// at the first failure, so the result is true only if every base type passes.
        /// </summary>
        public bool IsAreaCompatibleForTemplate(Area area, AreaTemplate template)
        {
            bool isAreaCompatibleForTemplate = true;

            if (!template.IsUnappliedAndEmptyAreaTemplate)
            {
                //Validate selected items first
                IList<AreaItemType> selectedItems = template.GetSelectedBaseAreaItemTypes();
                foreach (AreaItemType selectedItem in selectedItems)
                {
                    isAreaCompatibleForTemplate = IsAreaItemTypeCompatible(area, template, selectedItem);
                    if (!isAreaCompatibleForTemplate)
                    {
                        break;
                    }
                }

                //Validate other area items only if selected ones are valid
                if (isAreaCompatibleForTemplate)
                {
                    // Except removes the already-checked selected types, so no base type is
                    // validated twice.
                    var notSelectedItems = Enum.GetValues(typeof(AreaItemType)).Cast<AreaItemType>().Where(item => AreaItemTypeHelperMethods.IsAreaItemBaseType(item)).Except(selectedItems);
                    foreach (AreaItemType notSelectedItem in notSelectedItems)
                    {
                        isAreaCompatibleForTemplate = IsAreaItemTypeCompatible(area, template, notSelectedItem);
                        if (!isAreaCompatibleForTemplate)
                        {
                            break;
                        }
                    }
                }
            }
            return isAreaCompatibleForTemplate;
        }

        private bool IsAreaItemTypeCompatible(Area area, AreaTemplate template, AreaItemType itemToValidate)
        {
            AreaItemValidationMessage validationResult = ValidateForTemplate(itemToValidate, template, area);
            // Any error makes the type incompatible. A warning does so only for types the helper
            // does not mark as project dependent, so a project-dependent type with only a warning
            // still counts as compatible. Null and empty strings both count as no message.
            if (!string.IsNullOrEmpty(validationResult.ErrorMessage) || (!AreaItemTypeHelperMethods.IsAreaItemTypeProjectDependent(itemToValidate) && !string.IsNullOrEmpty(validationResult.WarningMessage)))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Returns an empty message when IsValidationRequiredFor says the template does not use the
        /// type's group. Otherwise most types go to dedicated comparers, and the rest compare the
        /// stored state of the type paired with itself against whether the template selects it.
        /// </summary>
        private AreaItemValidationMessage ValidateForTemplate(AreaItemType baseItemType, AreaTemplate targetTemplate, Area area)
        {
            if (IsValidationRequiredFor(baseItemType, targetTemplate))
            {
                switch (baseItemType)
                {
                    case AreaItemType.Loads:
                    case AreaItemType.WhiteTuningLoads:
                    case AreaItemType.ColorTuningLoads:
                        // White and color tuning base types get the same combined five-kind loads
                        // comparison as Loads.
                        return ValidateLoadsForTemplate(targetTemplate, area.AreaValidationResult);
                    case AreaItemType.LightsAutoOn:
                    case AreaItemType.LightsAutoOff:
                        return ValidateAutoOnOffForTemplate(baseItemType, targetTemplate, area.AreaValidationResult);
                    case AreaItemType.AutoControlShade:
                        return ValidateAutoControlShadeForTemplate(targetTemplate, area.AreaValidationResult);
                    case AreaItemType.AutoControlTemperature:
                        return ValidateAutoControlTemperatureForTemplate(targetTemplate, area.AreaValidationResult);
                    case AreaItemType.LightFunctions:
                    case AreaItemType.ShadeFunctions:
                        return ValidateManualControlFunctionsForTemplate(baseItemType, targetTemplate, area);
                    case AreaItemType.SecuredAccessOptions:
                        return ValidateSecuredAccessOptionsForTemplate(targetTemplate, area);
                    default:
                        return ValidateSelectedItemForSingleChild(baseItemType, IsItemTypeSelected(baseItemType, targetTemplate, area), area.AreaValidationResult);
                }
            }
            return new AreaItemValidationMessage();
        }

        /// <summary>
        /// Uses the first matching dependency group in this fixed order and returns that group's
        /// template switch; a base type that depends on none of them is always validated. Example:
        /// a type depending on Shades is validated only when ShadesType is above None, even if it
        /// also depends on a group listed later.
        /// </summary>
        private bool IsValidationRequiredFor(AreaItemType baseItemType, AreaTemplate areaTemplate)
        {
            if (AreaItemTypeHelperMethods.IsAreaItemBaseTypeDependsOn(baseItemType, AreaItemType.Loads))
            {
                return areaTemplate.LightsType > LightsType.None;
            }
            else if (AreaItemTypeHelperMethods.IsAreaItemBaseTypeDependsOn(baseItemType, AreaItemType.Shades))
            {
                return areaTemplate.ShadesType > ShadesType.None;
            }
            else if (AreaItemTypeHelperMethods.IsAreaItemBaseTypeDependsOn(baseItemType, AreaItemType.ManualShades))
            {
                return areaTemplate.IsManualShadesEnabled;
            }
            else if (AreaItemTypeHelperMethods.IsAreaItemBaseTypeDependsOn(baseItemType, AreaItemType.AlenaDrapery))
            {
                return areaTemplate.IsDraperyShadesEnabled;
            }
            else if (AreaItemTypeHelperMethods.IsAreaItemBaseTypeDependsOn(baseItemType, AreaItemType.NLOShade))
            {
                return areaTemplate.AutoControlShadeTemplateType == AreaTemplateType.NaturalLightOptimizer;
            }
            else if (AreaItemTypeHelperMethods.IsAreaItemBaseTypeDependsOn(baseItemType, AreaItemType.Temperature))
            {
                return areaTemplate.IsTemperatureEnabled;
            }
            else if (AreaItemTypeHelperMethods.IsAreaItemBaseTypeDependsOn(baseItemType, AreaItemType.GuestPresenceDetection))
            {
                // Validated when any of auto-on, auto-off or temperature automation uses guest
                // presence detection.
                return areaTemplate.AutoOnTemplateType == AreaTemplateType.GuestPresenceDetection
                     || areaTemplate.AutoOffTemplateType == AreaTemplateType.GuestPresenceDetection
                     || areaTemplate.AutoControlTemperatureTemplateType == AreaTemplateType.GuestPresenceDetection;
            }
            else if (AreaItemTypeHelperMethods.IsAreaItemBaseTypeDependsOn(baseItemType, AreaItemType.Hyperion))
            {
                return areaTemplate.AutoControlShadeTemplateType == AreaTemplateType.Hyperion;
            }
            else if (AreaItemTypeHelperMethods.IsAreaItemBaseTypeDependsOn(baseItemType, AreaItemType.Occupancy))
            {
                return areaTemplate.AutoOnTemplateType == AreaTemplateType.OccVac || areaTemplate.AutoOffTemplateType == AreaTemplateType.OccVac;
            }
            return true;
        }

        /// <summary>
        /// Gives an error when the template selects an item the area cannot support, and a warning
        /// when the area supports an unselected item, unless the helper excludes warnings for that
        /// type. When selection and support agree, the message stays empty.
        /// </summary>
        private AreaItemValidationMessage ValidateSelectedItemForSingleChild(AreaItemType areaItemType, bool isSelected, AreaValidationResult areaValidationState)
        {
            AreaItemValidationMessage validationMessage = new AreaItemValidationMessage();

            bool isValid = areaValidationState.IsAreaItemStateValid(areaItemType, areaItemType);
            if (isSelected && !isValid)
            {
                validationMessage.ErrorMessage = GetValidationFailureMessage(areaItemType);
            }
            else if (!isSelected && isValid && !AreaItemTypeHelperMethods.IsAreaItemTypeExcludesWarningMessage(areaItemType))
            {
                validationMessage.WarningMessage = GetExcessItemInAreaMessage(areaItemType);
            }

            return validationMessage;
        }

        private AreaItemValidationMessage ValidateLoadsForTemplate(AreaTemplate targetTemplate, AreaValidationResult areaValidationState)
        {
            AreaItemValidationMessage validationMessage = new AreaItemValidationMessage();

            // Stored states are read as children under the Loads base, the same pairs that
            // ValidateLoads records.
            bool isDimmedLoadsExistInArea = areaValidationState.IsAreaItemStateValid(AreaItemType.DimmedLoads, AreaItemType.Loads);
            bool isSwitchedLoadsExistInArea = areaValidationState.IsAreaItemStateValid(AreaItemType.SwitchedLoads, AreaItemType.Loads);
            bool isWhiteTuningLoadsExistInArea = areaValidationState.IsAreaItemStateValid(AreaItemType.WhiteTuningLoads, AreaItemType.Loads);
            bool isOblaniaLoadsExistinArea = areaValidationState.IsAreaItemStateValid(AreaItemType.OblaniaLoads, AreaItemType.Loads);
            bool isColorTuningLoadsExistInArea = areaValidationState.IsAreaItemStateValid(AreaItemType.ColorTuningLoads, AreaItemType.Loads);

            // HasFlag tests each template bit separately, so a template may ask for any
            // combination of the five load kinds.
            bool isDimmedLoadsSelectedInMapTemplate = targetTemplate.LightsType.HasFlag(LightsType.Dimmed);
            bool isSwitchedLoadsSelectedInMapTemplate = targetTemplate.LightsType.HasFlag(LightsType.Switched);
            bool isWhiteTuningLoadsSelectedInMapTemplate = targetTemplate.LightsType.HasFlag(LightsType.WhiteTune);
            bool isOblaniaLoadsSelectedInMapTemplate = targetTemplate.LightsType.HasFlag(LightsType.Oblania);
            bool isColorTuningLoadsSelectedInMapTemplate = targetTemplate.LightsType.HasFlag(LightsType.ColorTune);

            bool isDimmedLoadsSelectedButNotExistsInArea = isDimmedLoadsSelectedInMapTemplate && !isDimmedLoadsExistInArea;
            bool isSwitchedLoadsSelectedButNotExistsInArea = isSwitchedLoadsSelectedInMapTemplate && !isSwitchedLoadsExistInArea;
            bool isWhiteTuningLoadsSelectedButNotExistsInArea = isWhiteTuningLoadsSelectedInMapTemplate && !isWhiteTuningLoadsExistInArea;
            bool isOblaniaLoadsSelectedButNotExistsInArea = isOblaniaLoadsSelectedInMapTemplate && !isOblaniaLoadsExistinArea;
            bool isColorTuningLoadsSelectedButNotExistsInArea = isColorTuningLoadsSelectedInMapTemplate && !isColorTuningLoadsExistInArea;


            // The error and the warning below are computed independently, so one result can carry
            // both. Example: a template with Dimmed|Switched on an area with dimmed and
            // LightsType.Oblania loads reports switched as missing and Oblania as unused.
            if (isDimmedLoadsSelectedButNotExistsInArea || isSwitchedLoadsSelectedButNotExistsInArea || isWhiteTuningLoadsSelectedButNotExistsInArea || isOblaniaLoadsSelectedButNotExistsInArea || isColorTuningLoadsSelectedButNotExistsInArea)
            {
                validationMessage.ErrorMessage = GetMissingLoadsMessage(isDimmedLoadsSelectedButNotExistsInArea, isSwitchedLoadsSelectedButNotExistsInArea, isWhiteTuningLoadsSelectedButNotExistsInArea, isOblaniaLoadsSelectedButNotExistsInArea, isColorTuningLoadsSelectedButNotExistsInArea);
            }

            bool isDimmedLoadsExistsInAreaButNotChecked = !isDimmedLoadsSelectedInMapTemplate && isDimmedLoadsExistInArea;
            bool isSwitchedLoadsExistsInAreaButNotChecked = !isSwitchedLoadsSelectedInMapTemplate && isSwitchedLoadsExistInArea;
            bool isColorTemperatureLoadsExistsInAreaButNotChecked = !isWhiteTuningLoadsSelectedInMapTemplate && isWhiteTuningLoadsExistInArea;
            bool isOblaniaLoadsExistinAreaButNotChecked = !isOblaniaLoadsSelectedInMapTemplate && isOblaniaLoadsExistinArea;
            bool isColorTuneLoadsExistsInAreaButNotChecked = !isColorTuningLoadsSelectedInMapTemplate && isColorTuningLoadsExistInArea;

            if (isDimmedLoadsExistsInAreaButNotChecked || isSwitchedLoadsExistsInAreaButNotChecked || isColorTemperatureLoadsExistsInAreaButNotChecked || isOblaniaLoadsExistinAreaButNotChecked || isColorTuneLoadsExistsInAreaButNotChecked)
            {
                validationMessage.WarningMessage = GetUnusedLoadsMessage(isDimmedLoadsExistsInAreaButNotChecked, isSwitchedLoadsExistsInAreaButNotChecked, isColorTemperatureLoadsExistsInAreaButNotChecked, isOblaniaLoadsExistinAreaButNotChecked, isColorTuneLoadsExistsInAreaButNotChecked);
            }
            return validationMessage;
        }

        /// <summary>
        /// Encodes unused load kinds inversely: starting from all five bits, each unused kind
        /// clears its bit. Example: dimmed and LightsType.Oblania unused leaves
        /// Switched|WhiteTune|ColorTune, which differs from the full mask, so
        /// GetExcessItemInAreaMessage lists the two cleared kinds. With nothing unused the mask
        /// stays full, and an empty string is returned.
        /// </summary>
        private string GetUnusedLoadsMessage(bool isDimmedLoadsExistsInAreaButNotChecked, bool isSwitchedLoadsExistsInAreaButNotChecked, bool isColorTemperatureLoadsExistsInAreaButNotChecked, bool isOblaniaLoadsExistsinAreaButNotChecked, bool isColorTuneLoadsExistsInAreaButNotChecked)
        {
            string unusedLoadsMessage = string.Empty;
            LightsType unUsedLoadsType = LightsType.Dimmed | LightsType.Switched | LightsType.WhiteTune | LightsType.Oblania | LightsType.ColorTune;

            if (isDimmedLoadsExistsInAreaButNotChecked)
            {
                unUsedLoadsType &= ~LightsType.Dimmed;
            }
            if (isSwitchedLoadsExistsInAreaButNotChecked)
            {
                unUsedLoadsType &= ~LightsType.Switched;
            }
            if (isColorTemperatureLoadsExistsInAreaButNotChecked)
            {
                unUsedLoadsType &= ~LightsType.WhiteTune;
            }
            if (isOblaniaLoadsExistsinAreaButNotChecked)
            {
                unUsedLoadsType &= ~LightsType.Oblania;
            }
            if (isColorTuneLoadsExistsInAreaButNotChecked)
            {
                unUsedLoadsType &= ~LightsType.ColorTune;
            }

            if (unUsedLoadsType != (LightsType.Dimmed | LightsType.Switched | LightsType.WhiteTune | LightsType.Oblania | LightsType.ColorTune))
            {
                unusedLoadsMessage = GetExcessItemInAreaMessage(AreaItemType.Loads, unUsedLoadsType);
            }
            return unusedLoadsMessage;
        }

        /// <summary>
        /// Unlike the unused message, missing kinds are set bits: each missing kind is OR-ed into a
        /// mask that starts at None, and a non-None mask becomes the parameter of
        /// GetValidationFailureMessage for Loads.
        /// </summary>
        private string GetMissingLoadsMessage(bool isDimmedSelectedButNotExistsInArea, bool isSwitchedSelectedButNotExistsInArea, bool isColorTemperatureSelectedButNotExistsInArea, bool isOblaniaSelectedButNotExistsInArea, bool isColorTuneSelectedButNotExistsInArea)
        {
            string missingLoadsMessage = string.Empty;
            LightsType missingLoadType = LightsType.None;

            if (isDimmedSelectedButNotExistsInArea)
            {
                missingLoadType |= LightsType.Dimmed;
            }
            if (isSwitchedSelectedButNotExistsInArea)
            {
                missingLoadType |= LightsType.Switched;
            }
            if (isColorTemperatureSelectedButNotExistsInArea)
            {
                missingLoadType |= LightsType.WhiteTune;
            }
            if (isOblaniaSelectedButNotExistsInArea)
            {
                missingLoadType |= LightsType.Oblania;
            }
            if (isColorTuneSelectedButNotExistsInArea)
            {
                missingLoadType |= LightsType.ColorTune;
            }

            if (missingLoadType != LightsType.None)
            {
                missingLoadsMessage = GetValidationFailureMessage(AreaItemType.Loads, missingLoadType);
            }
            return missingLoadsMessage;
        }

        /// <summary>
        /// Takes the template's auto-on or auto-off choice for the base type, then either reports
        /// it as unsupported or warns about a higher-priority capability the area has. For auto-on,
        /// Occupancy is dropped from the priority list when auto-off uses Vacancy; for auto-off,
        /// Vacancy is dropped when auto-on uses Occupancy, so that pairing raises no warning about
        /// the dropped type.
        /// </summary>
        private AreaItemValidationMessage ValidateAutoOnOffForTemplate(AreaItemType baseItemType, AreaTemplate targetTemplate, AreaValidationResult areaValidationState)
        {
            AreaItemValidationMessage validationMessage = new AreaItemValidationMessage();
            AreaItemType selectedAreaItemType = AreaItemType.None;

            AreaItemType autoOnItemType = AreaTemplateTypeExtensionMethods.GetAreaItemType(targetTemplate.AutoOnTemplateType, AreaItemType.LightsAutoOn);
            AreaItemType autoOffItemType = AreaTemplateTypeExtensionMethods.GetAreaItemType(targetTemplate.AutoOffTemplateType, AreaItemType.LightsAutoOff);
            List<AreaItemType> priorityAreaItemTypes = new List<AreaItemType>();

            if (baseItemType == AreaItemType.LightsAutoOn)
            {
                selectedAreaItemType = autoOnItemType;
                priorityAreaItemTypes.AddRange(AreaItemTypeHelperMethods.GetAreaItemTypesForWarningInLightsAutoOn());
                if (autoOffItemType == AreaItemType.Vacancy)
                {
                    priorityAreaItemTypes.Remove(AreaItemType.Occupancy);
                }
            }
            else if (baseItemType == AreaItemType.LightsAutoOff)
            {
                selectedAreaItemType = autoOffItemType;
                priorityAreaItemTypes.AddRange(AreaItemTypeHelperMethods.GetAreaItemTypesForWarningInLightsAutoOff());
                if (autoOnItemType == AreaItemType.Occupancy)
                {
                    priorityAreaItemTypes.Remove(AreaItemType.Vacancy);
                }
            }

            // The selected type is looked up as a child of the base type. When the selection is
            // None, no error is possible and only warnings are considered.
            bool isValid = areaValidationState.IsAreaItemStateValid(selectedAreaItemType, baseItemType);
            if (selectedAreaItemType != AreaItemType.None && !isValid)
            {
                validationMessage.ErrorMessage = GetValidationFailureMessage(selectedAreaItemType, baseItemType);
            }
            else if (priorityAreaItemTypes.Any())
            {
                // TakeWhile keeps only the items ahead of the selected type, so only
                // higher-priority capabilities can warn; when the selection is absent from the
                // list or is None, the whole list is scanned. Example: with list [A, B, C] and C
                // selected, A then B are checked, and only the first valid one is reported.
                IEnumerable<AreaItemType> lowerPriorityItems = priorityAreaItemTypes.TakeWhile(item => item != selectedAreaItemType);
                foreach (var item in lowerPriorityItems)
                {
                    if (areaValidationState.IsAreaItemStateValid(item, baseItemType))
                    {
                        validationMessage.WarningMessage = GetExcessItemInAreaMessage(item, baseItemType);
                        break;
                    }
                }
            }
            return validationMessage;
        }

        private AreaItemValidationMessage ValidateAutoControlShadeForTemplate(AreaTemplate targetTemplate, AreaValidationResult areaValidationState)
        {
            AreaItemValidationMessage validationMessage = new AreaItemValidationMessage();
            // The helper maps the template's shade automation choice to an item type, giving None
            // when no automation is chosen.
            AreaItemType selectedShadeTemplateItemType = AreaTemplateTypeExtensionMethods.GetAreaItemType(targetTemplate.AutoControlShadeTemplateType);
            if (selectedShadeTemplateItemType != AreaItemType.None && !areaValidationState.IsAreaItemStateValid(selectedShadeTemplateItemType, AreaItemType.AutoControlShade))
            {
                validationMessage.ErrorMessage = GetValidationFailureMessage(selectedShadeTemplateItemType);
            }
            // Warnings are collected for every other non-None shade auto-control template type the
            // area supports and joined with line breaks. One message can therefore name several
            // types and can sit beside the error.
            foreach (var templateType in Enum.GetValues(typeof(AreaTemplateType)).Cast<AreaTemplateType>().Where(template => template.IsShadeAutoControlType() && template != AreaTemplateType.None))
            {
                AreaItemType areaItemType = AreaTemplateTypeExtensionMethods.GetAreaItemType(templateType);
                if (selectedShadeTemplateItemType != areaItemType && areaValidationState.IsAreaItemStateValid(areaItemType, AreaItemType.AutoControlShade))
                {
                    var newline = validationMessage.WarningMessage.Length > 0 ? Environment.NewLine : string.Empty;
                    var warningMsg = GetExcessItemInAreaMessage(areaItemType);
                    validationMessage.WarningMessage = validationMessage.WarningMessage + newline + warningMsg;
                }
            }

            return validationMessage;
        }

        /// <summary>
        /// Error and warning exclude each other here: an unsupported selection gives an error,
        /// while no selection combined with guest presence detection being supported for
        /// temperature gives a warning.
        /// </summary>
        private AreaItemValidationMessage ValidateAutoControlTemperatureForTemplate(AreaTemplate targetTemplate, AreaValidationResult areaValidationState)
        {
            AreaItemValidationMessage validationMessage = new AreaItemValidationMessage();
            AreaItemType selectedGpdTemplateItemType = AreaTemplateTypeExtensionMethods.GetAreaItemType(targetTemplate.AutoControlTemperatureTemplateType);

            if (selectedGpdTemplateItemType != AreaItemType.None && !areaValidationState.IsAreaItemStateValid(selectedGpdTemplateItemType, AreaItemType.AutoControlTemperature))
            {
                validationMessage.ErrorMessage = GetValidationFailureMessage(selectedGpdTemplateItemType, AreaItemType.AutoControlTemperature);
            }
            else if (selectedGpdTemplateItemType == AreaItemType.None && areaValidationState.IsAreaItemStateValid(AreaItemType.GuestPresenceDetection, AreaItemType.AutoControlTemperature))
            {
                validationMessage.WarningMessage = GetExcessItemInAreaMessage(AreaItemType.GuestPresenceDetection, AreaItemType.AutoControlTemperature);
            }

            return validationMessage;
        }

        /// <summary>
        /// Collects the functions that eligible control station devices in the area already provide
        /// on physical button groups and compares them with the template's functions of the same
        /// control type. Missing template functions give an error, and only when none are missing
        /// are extra keypad functions reported as a warning.
        /// </summary>
        private AreaItemValidationMessage ValidateManualControlFunctionsForTemplate(AreaItemType baseItemType, AreaTemplate targetTemplate, Area area)
        {
            AreaItemValidationMessage validationMessage = new AreaItemValidationMessage();

            AreaControlFunctionType targetMapAreaFunctionType = AreaItemTypeHelperMethods.GetManualControlFunctionTypeForAreaItemType(baseItemType);
            List<StandAloneQSTemplateButtonGroupInfo> keypadFunctions = new List<StandAloneQSTemplateButtonGroupInfo>();

            foreach (ControlStationDevice device in area.GetAllControlDevices().OfType<ControlStationDevice>())
            {
                // Devices qualify by wall control capability or by a model carrying the Homeworks
                // system type bit. A button group's function type must contain every bit of the
                // target type.
                if (IsDeviceHavingWallControlFunction(device) || (device.ModelInfo.SystemTypes & SystemTypes.Homeworks) != 0)
                {
                    var deviceKeypadFunctions = device.ObservableButtonGroups.Where(buttonGroup =>
                    buttonGroup.StandAloneQSTemplateButtonGroupInfo != null &&
                    (buttonGroup.StandAloneQSTemplateButtonGroupInfo.FunctionType & targetMapAreaFunctionType) == targetMapAreaFunctionType
                    && IsValidButtonGroupForFunction(buttonGroup, device)).Select(buttonGroup => buttonGroup.StandAloneQSTemplateButtonGroupInfo);

                    keypadFunctions.AddRange(deviceKeypadFunctions);
                }
                // With the FDMDelta7 feature flag on, each alarm panel keypad screen contributes
                // the touchscreen light or shade function for the target type, whatever its button
                // groups hold.
                if (device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.AlarmPanel_AIO_KeypadScreen && FeatureFlagType.FDMDelta7.IsFeatureFlagEnabled())
                {
                    keypadFunctions.Add(GetTemplateButtonGroupInfoForTouchscreen(targetMapAreaFunctionType));
                }
            }

            var mapTemplateFunctions = targetTemplate.ObservableManualControlTemplateSettings.Where((manualCtrlTempSetting) => (manualCtrlTempSetting.StandAloneQSTemplateButtonGroupInfo.FunctionType & targetMapAreaFunctionType) == targetMapAreaFunctionType).Select(manualCtrlTempSetting => manualCtrlTempSetting.StandAloneQSTemplateButtonGroupInfo);

            // Except uses the default equality of StandAloneQSTemplateButtonGroupInfo and yields
            // distinct items, so duplicate keypad functions are listed once.
            var missingFunctions = mapTemplateFunctions.Except(keypadFunctions);
            if (missingFunctions.Any())
            {
                validationMessage.ErrorMessage = GetValidationFailureMessage(baseItemType, missingFunctions);
            }
            else
            {
                missingFunctions = keypadFunctions.Except(mapTemplateFunctions);
                if (missingFunctions.Any())
                {
                    validationMessage.WarningMessage = GetExcessItemInAreaMessage(baseItemType, missingFunctions);
                }
            }

            return validationMessage;
        }
        /// <summary>
        /// Only ControlStation_CCD_ENTRY devices supply secured access options. When the template
        /// selects the item, missing options and the device-requirement messages are combined into
        /// the error, which stays empty when neither produces text. When the item is not selected,
        /// any option found on those devices gives a warning.
        /// </summary>
        private AreaItemValidationMessage ValidateSecuredAccessOptionsForTemplate(AreaTemplate targetTemplate, Area area)
        {
            AreaItemValidationMessage validationMessage = new AreaItemValidationMessage();

            List<StandAloneQSTemplateButtonGroupInfo> keypadSecuredAccessOptions = new List<StandAloneQSTemplateButtonGroupInfo>();

            foreach (DomainDeviceBase device in area.GetAllControlDevices().Where((DomainDeviceBase device) => device.DeviceClassType == DeviceClassType.ControlStation_CCD_ENTRY))
            {
                var keypadSecureAccessOps = device.ObservableButtonGroups.Where(buttonGroup =>
                buttonGroup.StandAloneQSTemplateButtonGroupInfo != null &&
                (buttonGroup.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.SecuredAccessKeyFunction) == AreaControlFunctionType.SecuredAccessKeyFunction).Select(buttonGroup => buttonGroup.StandAloneQSTemplateButtonGroupInfo);

                keypadSecuredAccessOptions.AddRange(keypadSecureAccessOps);
            }

            if (IsItemTypeSelected(AreaItemType.SecuredAccessOptions, targetTemplate, area))
            {
                var targetSecuredAccessOptions = targetTemplate.ObservableSecuredAccessTemplateSettings.Select(securedTempSetting => securedTempSetting.StandAloneQSTemplateButtonGroupInfo).ToList();

                var missingSecuredAccessOptions = targetSecuredAccessOptions.Except(keypadSecuredAccessOptions);

                // Runs in reporting mode (no removal), so the template's list is only read here.
                string validationMessageBasedOnFilterResult = ValidateSecuredAccessOptionAndFilterButtonGroup(targetTemplate, area, targetSecuredAccessOptions);

                if (missingSecuredAccessOptions.Any())
                {
                    // The interpolation puts a space between the two parts even when the filter
                    // message is empty.
                    validationMessage.ErrorMessage = $"{GetValidationFailureMessage(AreaItemType.SecuredAccessOptions, missingSecuredAccessOptions)} {validationMessageBasedOnFilterResult}";
                }
                else
                {
                    validationMessage.ErrorMessage = validationMessageBasedOnFilterResult;
                }
            }
            else if (keypadSecuredAccessOptions.Any())
            {
                validationMessage.WarningMessage = GetExcessItemInAreaMessage(AreaItemType.SecuredAccessOptions, keypadSecuredAccessOptions);
            }

            return validationMessage;
        }

        /// <summary>
        /// Checks template functions by Id against device, template and stored-area requirements.
        /// In reporting mode each failed rule appends a translated message followed by a space.
        /// With removeInvalidFunctions true, failing items are queued instead and removed from
        /// templateButtonGroupInfos at the end, so the caller's list must be modifiable. Removal
        /// waits until every rule has seen the original list.
        /// </summary>
        public string ValidateSecuredAccessOptionAndFilterButtonGroup(AreaTemplate targetTemplate, Area area, IList<StandAloneQSTemplateButtonGroupInfo> templateButtonGroupInfos, bool removeInvalidFunctions = false)
        {
            StringBuilder failureMessage = new StringBuilder();
            List<StandAloneQSTemplateButtonGroupInfo> invalidFunctions = new List<StandAloneQSTemplateButtonGroupInfo>();

            var dualHubFunctions = templateButtonGroupInfos.Where((StandAloneQSTemplateButtonGroupInfo function) => function.Id == AreaItemTypeHelperMethods.DualHubControlButtonId);
            if (dualHubFunctions.Any())
            {
                // Dual hub functions need a dual hub touch editor control station device in the
                // area; when none exists, the time clock failure text is used.
                bool isDualhubDeviceExists = area.GetAllControlDevices().Any((csd) => csd.ModelInfo.ControlStationDeviceInfo != null && (csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GRAFIKEye_6000dualhubtoucheditor));
                if (!isDualhubDeviceExists)
                {
                    UpdateFailureItems(I18NStringKey.TimeClockValidationFailureMessage, removeInvalidFunctions, failureMessage, invalidFunctions, dualHubFunctions);
                }
            }

            dualHubFunctions = templateButtonGroupInfos.Where((StandAloneQSTemplateButtonGroupInfo function) => function.Id == AreaItemTypeHelperMethods.CalendarEventButtonId);
            // The calendar event function is valid only with an AfterHours auto-off template.
            if (dualHubFunctions.Any() && targetTemplate.AutoOffTemplateType != AreaTemplateType.AfterHours)
            {
                UpdateFailureItems(I18NStringKey.SecuredAccessOptionsLightsAutoOffAfterHoursIsInvalidForLightsAutoOff, removeInvalidFunctions, failureMessage, invalidFunctions, dualHubFunctions);
            }

            dualHubFunctions = templateButtonGroupInfos.Where((StandAloneQSTemplateButtonGroupInfo function) => function.Id == AreaItemTypeHelperMethods.OccupancyButtonId);
            // The occupancy and daylight functions fail only when neither the stored area state
            // nor a template button group provides the matching capability; the drapery shade
            // function checks Shades the same way.
            if (dualHubFunctions.Any() && !area.AreaValidationResult.IsAreaItemStateValid(AreaItemType.Occupancy, AreaItemType.LightsAutoOn) && !IsButtonGroupInfoExistForAreaItemType(area, AreaItemType.Occupancy))
            {
                UpdateFailureItems(I18NStringKey.OccupancyValidationFailureMessage, removeInvalidFunctions, failureMessage, invalidFunctions, dualHubFunctions);
            }

            dualHubFunctions = templateButtonGroupInfos.Where((StandAloneQSTemplateButtonGroupInfo function) => function.Id == AreaItemTypeHelperMethods.DaylightControlButtonId);
            if (dualHubFunctions.Any() && !area.AreaValidationResult.IsAreaItemStateValid(AreaItemType.Daylight, AreaItemType.Daylight) && !IsButtonGroupInfoExistForAreaItemType(area, AreaItemType.Daylight))
            {
                UpdateFailureItems(I18NStringKey.SecuredAccessOptionsDaylightIsInvalidForNoLocalDaylightingModePresent, removeInvalidFunctions, failureMessage, invalidFunctions, dualHubFunctions);
            }

            dualHubFunctions = templateButtonGroupInfos.Where((StandAloneQSTemplateButtonGroupInfo function) => function.Id == AreaItemTypeHelperMethods.DraperyShadeButtonId);
            if (dualHubFunctions.Any() && !area.AreaValidationResult.IsAreaItemStateValid(AreaItemType.Shades, AreaItemType.Shades) && !IsButtonGroupInfoExistForAreaItemType(area, AreaItemType.Shades))
            {
                UpdateFailureItems(I18NStringKey.SecuredAccessOptionsShadesIsInvalidForNoShadesDevicePresent, removeInvalidFunctions, failureMessage, invalidFunctions, dualHubFunctions);
            }

            dualHubFunctions = templateButtonGroupInfos.Where((StandAloneQSTemplateButtonGroupInfo function) => function.Id == AreaItemTypeHelperMethods.SecuredAccessOptionsDate);
            // Date functions need KeypadControlDesignStation devices. When such devices exist but
            // none links to its master over a QS or MyRoom-plus-QS link, the message is appended
            // directly, even with removeInvalidFunctions true, and the date items are not queued
            // for removal.
            if (templateButtonGroupInfos.Any((StandAloneQSTemplateButtonGroupInfo function) => function.Id == AreaItemTypeHelperMethods.SecuredAccessOptionsDate))
            {
                IEnumerable<DomainDeviceBase> dualHubDevices = area.GetAllControlDevices().Where((DomainDeviceBase csd) => csd.ModelInfo.ControlStationDeviceInfo != null && csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.KeypadControlDesignStation);
                if (dualHubDevices.Any())
                {
                    if (!dualHubDevices.Any((DomainDeviceBase keypad) => keypad.LinkToCommunicationsMasterDevice != null && keypad.LinkToCommunicationsMasterDevice.LinkInfo.LinkType.IsQSOrMyRoomPlusQSLink()))
                    {
                        failureMessage.Append($"{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SecuredAccessOptionsDateIsInvalidForHomeWorksProcessor)} ");
                    }
                }
                else
                {
                    UpdateFailureItems(I18NStringKey.SecuredAccessOptionsDateIsInvalidForNoDualHubKeypads, removeInvalidFunctions, failureMessage, invalidFunctions, dualHubFunctions);
                }
            }

            if (removeInvalidFunctions)
            {
                // List Remove drops the first matching entry for each queued item, so an item
                // queued by two rules is removed once per queue entry.
                invalidFunctions.ForEach(item => templateButtonGroupInfos.Remove(item));
            }

            return failureMessage.ToString();
        }

        /// <summary>
        /// Has exactly one effect: in removal mode it queues the items for later removal, otherwise
        /// it appends the translated message with a trailing space.
        /// </summary>
        private void UpdateFailureItems(I18NStringKey failureStringKey, bool removeInvalidFunctions, StringBuilder failureMessage, List<StandAloneQSTemplateButtonGroupInfo> invalidItems, IEnumerable<StandAloneQSTemplateButtonGroupInfo> items)
        {
            if (removeInvalidFunctions)
            {
                invalidItems.AddRange(items);
            }
            else
            {
                failureMessage.Append($"{BelridorI18NReader.GetReader().GetInstance().GetString(failureStringKey)} ");
            }
        }

        /// <summary>
        /// ControlStation_CCD_ENTRY devices never qualify. Otherwise a model with the HomeControl
        /// system type bit qualifies, and failing that, a fixed list of control station device
        /// types does.
        /// </summary>
        public bool IsDeviceHavingWallControlFunction(DomainDeviceBase device)
        {
            bool isHavingWallControlFunction = false;
            if (device.DeviceClassType != DeviceClassType.ControlStation_CCD_ENTRY)
            {
                isHavingWallControlFunction = (device.ModelInfo.SystemTypes & SystemTypes.HomeControl) != 0;
                if (!isHavingWallControlFunction && device.ModelInfo.ControlStationDeviceInfo != null)
                {
                    switch (device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType)
                    {
                        case ControlStationDeviceType.SeeTouchKeypadPalladiomFull:
                        case ControlStationDeviceType.S08NGKVGwithFSwitchPalladiomFull:
                        case ControlStationDeviceType.S04KVGThermostatPalladiomFull:
                        case ControlStationDeviceType.MS04NGKVThermostatPalladiomFull:
                        case ControlStationDeviceType.MS08NGVG_2BTFSTPalladiomFull:
                        case ControlStationDeviceType.WallboxGrafikTminiDimmer:
                        case ControlStationDeviceType.GRAFIK_t_miniTwentyButton2:
                        case ControlStationDeviceType.GrafikEye_miniDimmer:
                        case ControlStationDeviceType.TouchScreenHomePageLC15:
                        case ControlStationDeviceType.GRAFIKEyeminiDimmerTEST:
                        case ControlStationDeviceType.ShortGrafikEyeCustomizableLowerStation:
                        case ControlStationDeviceType.P5_6Button_Vert:
                        case ControlStationDeviceType.P5_4Button_Vert:
                        case ControlStationDeviceType.P5_6Button_KEYPAD:
                        case ControlStationDeviceType.P5_6Button_ANT_CTRL_KEYPAD:
                        case ControlStationDeviceType.P5_Only:
                        case ControlStationDeviceType.P5_ANT_ONLY:
                            isHavingWallControlFunction = true;
                            break;
                        case ControlStationDeviceType.MS_115D:
                        case ControlStationDeviceType.MS_115S:
                            // The two MS_115 types qualify only when the faceplate style is known
                            // or the faceplate system is Homeworks.
                            if (device.ModelInfo.ControlStationDeviceInfo.FaceplateStyle != FaceplateStyle.Unknown || device.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Homeworks)
                            {
                                isHavingWallControlFunction = true;
                            }
                            break;
                    }
                }
            }
            return isHavingWallControlFunction;
        }

        public StandAloneQSTemplateButtonGroupInfo GetTemplateButtonGroupInfoForTouchscreen(AreaControlFunctionType areaControlFunctionType)
        {
            // Any function type other than exactly ManualLightFunction, including combined flags, maps
            // to the shade touchscreen info.
            return areaControlFunctionType == AreaControlFunctionType.ManualLightFunction ? StandAloneQSTemplateButtonGroupInfo.Fetch(FeedbackInfoObject.FntTouchCtrlbtnLight) : StandAloneQSTemplateButtonGroupInfo.Fetch(FeedbackInfoObject.FntTouchCtrlbtnShade);
        }

        /// <summary>
        /// Only physical buttons count. Enclosure devices and non-HomeControl devices accept any
        /// physical group. For a HomeControl device, a shade column counts only up to the parent
        /// ControlStation's ShadeGroupCount: with a count of 2, shade column groups 1 and 2 are
        /// accepted and group 3 is not.
        /// </summary>
        public bool IsValidButtonGroupForFunction(ButtonGroup buttonGroup, DomainDeviceBase parentDevice)
        {
            return (buttonGroup.LogicalButtonTypes == LogicalButtonTypes.Physical
                && (parentDevice is EnclosureDevice || (parentDevice.DeviceFamilyType != DeviceFamily.HomeControl || !buttonGroup.IsShadeColumn
                        || buttonGroup.ButtonGroupNumber <= ((ControlStation)parentDevice.BelridorParent).ShadeGroupCount)));
        }

        /// <summary>
        /// Quantum and additional functions are read from template bit fields. Other types map to
        /// single template switches or settings objects, and unlisted types are not selected. Only
        /// the quantum branch checks for a null template.
        /// </summary>
        private bool IsItemTypeSelected(AreaItemType areaItemType, AreaTemplate targetTemplate, Area area)
        {
            bool isSelected = false;
            if (AreaItemTypeHelperMethods.IsQuantumFunction(areaItemType) && targetTemplate != null)
            {
                isSelected = (targetTemplate.QuantumFunctions & AreaItemTypeHelperMethods.GetQuantumFunctionTypeForAreaItemType(areaItemType)) != 0;
                //Deselect BACnetIntegration when the area holds a device of an Athena processor
                if (areaItemType == AreaItemType.BACnetIntegration)
                {
                    // The null-conditional comparisons with true treat a missing EnclosureInfo or
                    // ControllingProcessor as not matching.
                    isSelected = !area.GetAllDevices().Any(device => device.ModelInfo.EnclosureInfo?.EnclosureType.IsAthenaProcessor() == true || device.ControllingProcessor?.EnclosureType.IsAthenaProcessor() == true) && isSelected;
                }
            }
            else if (AreaItemTypeHelperMethods.IsAdditionalFunctions(areaItemType))
            {
                // Any overlapping bit between the template's additional functions and the type's
                // mapped flag counts as selected.
                isSelected = (targetTemplate.AdditionalFunctions & AreaItemTypeHelperMethods.GetAdditionalFunctionTypeForAreaItemType(areaItemType)) != 0;
            }
            else
            {
                switch (areaItemType)
                {
                    case AreaItemType.FloorPlan:
                    case AreaItemType.BACnetIntegration:
                    case AreaItemType.GreenGlance:
                    case AreaItemType.MobileControl:
                    case AreaItemType.HotSOSIntegration:
                        //Area models doesn't decide here
                        break;
                    case AreaItemType.ManualShades:
                        isSelected = targetTemplate.IsManualShadesEnabled;
                        break;
                    case AreaItemType.AlenaDrapery:
                        isSelected = targetTemplate.IsDraperyShadesEnabled;
                        break;
                    case AreaItemType.Temperature:
                        isSelected = targetTemplate.IsTemperatureEnabled;
                        break;
                    case AreaItemType.AutoControlTemperature:
                        // Only guest presence detection counts as selecting auto temperature
                        // control.
                        isSelected = targetTemplate.AutoControlTemperatureTemplateType == AreaTemplateType.GuestPresenceDetection;
                        break;
                    case AreaItemType.GPDDayNightWelcomScene:
                        isSelected = targetTemplate.GuestPresenceDetectionTemplateSetting != null && targetTemplate.GuestPresenceDetectionTemplateSetting.IsDayNightWelcomeEnabled;
                        break;
                    case AreaItemType.GPDPropertyManagement:
                        isSelected = targetTemplate.GuestPresenceDetectionTemplateSetting != null && targetTemplate.GuestPresenceDetectionTemplateSetting.IsPropertyManagementEnabled;
                        break;
                    case AreaItemType.Shades:
                        isSelected = targetTemplate.ShadesType != ShadesType.None;
                        break;
                    case AreaItemType.Daylight:
                        isSelected = targetTemplate.IsDaylightHarvestingEnabled;
                        break;
                    case AreaItemType.HyperionOverride:
                        isSelected = targetTemplate.IsHyperionOverrideEnabled;
                        break;
                    case AreaItemType.NLOShade:
                        // Selection is inferred from whether a settings object exists, so a null
                        // settings object means not selected.
                        isSelected = targetTemplate.NaturalLightOptimizerTemplateSettings != null;
                        break;
                    case AreaItemType.OccVacAdvancedSettings:
                        isSelected = targetTemplate.OccupancyTemplateSettings != null && targetTemplate.OccupancyTemplateSettings.IsOccupancyEnabled;
                        break;
                }
            }
            return isSelected;
        }

        /// <summary>
        /// The parameter's runtime type depends on the case: a LightsType mask for Loads, a
        /// sequence of StandAloneQSTemplateButtonGroupInfo for light, shade and secured access
        /// functions, and an AreaItemType for guest presence detection. Types without a case return
        /// an empty string, which IsAreaItemTypeCompatible treats as no error.
        /// </summary>
        private string GetValidationFailureMessage(AreaItemType areaItemType, object parameter = null)
        {
            var i18nCommonInstance = BelridorI18NReader.GetReader().GetInstance();
            var i18nValidationInstance = BelridorI18NReader.GetReader().GetInstance();

            switch (areaItemType)
            {
                case AreaItemType.Loads:
                    LightsType missingLoadType = (LightsType)parameter;
                    return GetMissingLoadsValidationFailuremessages(missingLoadType);
                case AreaItemType.Receptacles:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FailedToMatchASelectTemplateInReceptacles);
                case AreaItemType.LightFunctions:
                case AreaItemType.ShadeFunctions:
                    IEnumerable<StandAloneQSTemplateButtonGroupInfo> missingFunctions = (IEnumerable<StandAloneQSTemplateButtonGroupInfo>)parameter;
                    List<string> failureMessages = new List<string>();

                    // The touchscreen light function gets its own sentence, and every other
                    // missing function is listed by description. Example: descriptions Scene and
                    // Off become 'Scene', 'Off' in the second message, and the two messages are
                    // joined with a line break.
                    if (missingFunctions.Any(StandAloneQSTemplateButtonGroupInfo => StandAloneQSTemplateButtonGroupInfo.Id == FeedbackInfoObject.FntTouchCtrlbtnLight))
                    {
                        failureMessages.Add($"{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TouchscreenLightFunctionValidationFailureMessage)} '{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FntTouchCtrlbtnLight)}'.");
                    }

                    if (missingFunctions.Any(StandAloneQSTemplateButtonGroupInfo => StandAloneQSTemplateButtonGroupInfo.Id != FeedbackInfoObject.FntTouchCtrlbtnLight))
                    {
                        string controlFunctions = string.Join("', '", missingFunctions.Where(ctrlFunction => ctrlFunction.Id != FeedbackInfoObject.FntTouchCtrlbtnLight).Select(ctrlFunction => ctrlFunction.Description));
                        controlFunctions = "'" + controlFunctions + "'";
                        failureMessages.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MissingLightsOrShadesFunctionValidationFailureMessage, controlFunctions));
                    }

                    return string.Join(Environment.NewLine, failureMessages);
                case AreaItemType.SecuredAccessOptions:
                    IEnumerable<StandAloneQSTemplateButtonGroupInfo> securedFunc = (IEnumerable<StandAloneQSTemplateButtonGroupInfo>)parameter;
                    // Every secured access function is listed by description, quoted and
                    // comma-separated, inside one translated sentence.
                    string ctrlFunctions = string.Join("', '", securedFunc.Select(ctrlFunction => ctrlFunction.Description).ToArray());
                    ctrlFunctions = "'" + ctrlFunctions + "'";
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SecuredAccessOptionsFailureMessage, ctrlFunctions);
                case AreaItemType.TimeClock:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockValidationFailureMessage);
                case AreaItemType.GuestPresenceDetection:
                    // The boxed parameter is the base item the guest presence check failed for.
                    return GetValidationFailureMessageForGuestPresenceDetection((AreaItemType)parameter);
                case AreaItemType.Temperature:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TemperatureValidationFailureMessage);
                case AreaItemType.ManualShades:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ManualShadesValidationFailureMessage);
                case AreaItemType.AlenaDrapery:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AlenaDraperyShadesValidationFailureMessage);
                case AreaItemType.NLOShade:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NLOShadeValidationFailureMessage);
                case AreaItemType.Occupancy:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OccupancyValidationFailureMessage);
                case AreaItemType.Vacancy:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VacancyValidationFailureMessage);
                case AreaItemType.Daylight:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DaylightValidationFailureMessage);
                case AreaItemType.Shades:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShadeValidationFailureMessage);
                case AreaItemType.NaturalLightOptimizer:
                    // These three cases fill a shared requirement template with a second
                    // translated string naming the required processor kind.
                    return i18nCommonInstance.GetString(I18NStringKey.RequirementMatchFailureMessage, i18nValidationInstance.GetString(I18NStringKey.HyperionAthenaOnly));
                case AreaItemType.Hyperion:
                    return i18nCommonInstance.GetString(I18NStringKey.RequirementMatchFailureMessage, i18nCommonInstance.GetString(I18NStringKey.HyperionQuantum));
                case AreaItemType.HyperionOverride:
                    return i18nCommonInstance.GetString(I18NStringKey.RequirementFailureMessge, i18nCommonInstance.GetString(I18NStringKey.HyperionQuantum));
                case AreaItemType.Sequences:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SequencesValidationFailureMessage);
                case AreaItemType.PanicMode:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PanicModeValidationFailureMessage);
                case AreaItemType.LockOut:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LockOutValidationFailureMessage);
                case AreaItemType.TimeClockEnableDisable:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClockEnableDisableValidationFailureMessage);
                case AreaItemType.Partitioning:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PartitioningValidationFailureMessage);
                case AreaItemType.Ethernet:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EthernetValidationFailureMessage);
                case AreaItemType.CCI:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CCIValidationFailureMessage);
                case AreaItemType.CCO:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CCOValidationFailureMessage);
                case AreaItemType.GreenGlance:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GreenGlance60ValidationFailureMessage);
                case AreaItemType.FloorPlan:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LightingDashboardValidationFailureMessage);
                case AreaItemType.BACnetIntegration:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BACnetLinkServerValidationFailureMessage);
                case AreaItemType.PersonnaPC:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PersonaAppValidationFailureMessage);
                case AreaItemType.MobileControl:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MobileControlIntegrationValidationFailureMessage);
                case AreaItemType.OccVacAdvancedSettings:
                case AreaItemType.AfterHours:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LightsAutoOffAfterHoursValidationFailureMessage);
                case AreaItemType.OutdoorDaylightHarvesting:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OutdoorDaylightHarvestingValidationFailureMessage);
                case AreaItemType.GPDDayNightWelcomScene:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DayNightWelcomeValidationFailureMessage);
                case AreaItemType.GPDPropertyManagement:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PropertyManagementValidationFailureMessage);
                case AreaItemType.HotSOSIntegration:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HotelHostIntegrationHotSOSValidationFailureMessage);
                case AreaItemType.EmergencyLights:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EmergencyLightsValidationFailureMessage);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Adds a translated name for each set bit in a fixed order (dimmed, switched, white tune,
        /// LightsType.Oblania, color tune). It passes that list to the shared formatter together with
        /// the opening text, a ", " separator, the translated conjunction and the closing text.
        /// WhiteTune uses the ColorTemperatureLoads text.
        /// </summary>
        private string GetMissingLoadsValidationFailuremessages(LightsType missingLoadType)
        {
            List<string> missingLoadTypes = new List<string>();

            string missingLoadsCommonSuffix = " " + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MissingLoadsValidationFailureMessage) + ".";
            string lastStrSuffix = " " + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.And);
            string initialStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MissingLoadsValidationFailureMessageInit) + " ";

            if ((missingLoadType & LightsType.Dimmed) == LightsType.Dimmed)
            {
                missingLoadTypes.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DimmedLoads));
            }
            if ((missingLoadType & LightsType.Switched) == LightsType.Switched)
            {
                missingLoadTypes.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SwitchedLoads));
            }
            if ((missingLoadType & LightsType.WhiteTune) == LightsType.WhiteTune)
            {
                missingLoadTypes.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ColorTemperatureLoads));
            }
            if ((missingLoadType & LightsType.Oblania) == LightsType.Oblania)
            {
                missingLoadTypes.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OblaniaLoads));
            }
            if ((missingLoadType & LightsType.ColorTune) == LightsType.ColorTune)
            {
                missingLoadTypes.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ColorTuneLoads));
            }

            return DomainUtilityFunctions.GetFormattedStringUsingSeparatorAndConjunction(missingLoadTypes, initialStr, missingLoadsCommonSuffix, ", ", lastStrSuffix);
        }

        /// <summary>
        /// Chooses the text by the base item that guest presence detection was required for; any
        /// other base gives an empty string.
        /// </summary>
        private string GetValidationFailureMessageForGuestPresenceDetection(AreaItemType areaItemType)
        {
            switch (areaItemType)
            {
                case AreaItemType.LightsAutoOn:
                case AreaItemType.LightsAutoOff:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LightsAutoOnAutoOffGuestPresenceDetectionValidationFailureMessage);
                case AreaItemType.AutoControlTemperature:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AutoControlTemperatureGuestPresenceDetectionValidationFailureMessage);
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds the warning by item kind. For Loads the mask is inverted: kinds whose bit is
        /// cleared are listed, matching GetUnusedLoadsMessage. Lights, emergency and shade types
        /// share one generic message built from the enum's value string lowercased in the current
        /// culture. Guest presence detection picks a "the" or "a" variant depending on the base
        /// item. Custom-setting types list button group functions, and all others use the default
        /// message.
        /// </summary>
        private string GetExcessItemInAreaMessage(AreaItemType areaItemType, object parameter = null)
        {
            if (areaItemType == AreaItemType.Loads)
            {
                LightsType excessLights = (LightsType)parameter;
                List<string> selectedItemTypes = new List<string>();

                string unusedLoadsCommonSuffix = " " + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MissingLoadsValidationFailureMessage) + ".";
                string lastStrSuffix = " " + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.And);
                string initialStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UnusedLoadsWarningMessageInit) + " ";

                // Tests for a cleared bit, the opposite of the test in the missing-loads message.
                if ((excessLights & LightsType.Dimmed) != LightsType.Dimmed)
                {
                    selectedItemTypes.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DimmedLoads));
                }
                if ((excessLights & LightsType.Switched) != LightsType.Switched)
                {
                    selectedItemTypes.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SwitchedLoads));
                }
                if ((excessLights & LightsType.WhiteTune) != LightsType.WhiteTune)
                {
                    selectedItemTypes.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ColorTemperatureLoads));
                }
                if ((excessLights & LightsType.Oblania) != LightsType.Oblania)
                {
                    selectedItemTypes.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OblaniaLoads));
                }
                if ((excessLights & LightsType.ColorTune) != LightsType.ColorTune)
                {
                    selectedItemTypes.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ColorTuneLoads));
                }

                return DomainUtilityFunctions.GetFormattedStringUsingSeparatorAndConjunction(selectedItemTypes, initialStr, unusedLoadsCommonSuffix, ", ", lastStrSuffix);
            }
            else if (AreaItemTypeHelperMethods.IsLightsType(areaItemType) || areaItemType == AreaItemType.EmergencyLights || areaItemType == AreaItemType.Shades || areaItemType == AreaItemType.ManualShades || areaItemType == AreaItemType.AlenaDrapery)
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExcessItemInAreaMessage, BelridorEnum.GetValueString(areaItemType).ToLower(I18NManager.CurrentCulture));
            }
            else if (areaItemType == AreaItemType.GuestPresenceDetection)
            {
                if ((AreaItemType)parameter == AreaItemType.AutoControlTemperature)
                {
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExcessItemInAreaMessageStartingWithThe, BelridorEnum.GetValueString(areaItemType).ToLower(I18NManager.CurrentCulture));
                }
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExcessItemInAreaMessageStartingWithA, BelridorEnum.GetValueString(areaItemType).ToLower(I18NManager.CurrentCulture));
            }
            else if (AreaItemTypeHelperMethods.IsAreaItemTypeHavingCustomSettings(areaItemType))
            {
                // The parameter must be a sequence of StandAloneQSTemplateButtonGroupInfo; the
                // touchscreen light entry and the other functions produce separate lines.
                IEnumerable<StandAloneQSTemplateButtonGroupInfo> templateButtonGroupInfos = (IEnumerable<StandAloneQSTemplateButtonGroupInfo>)parameter;
                List<string> excessButtonGroupInfomessagesinEachDevice = new List<string>();
                if (templateButtonGroupInfos.Any((StandAloneQSTemplateButtonGroupInfo StandAloneQSTemplateButtonGroupInfo) => StandAloneQSTemplateButtonGroupInfo.Id == FeedbackInfoObject.FntTouchCtrlbtnLight))
                {
                    excessButtonGroupInfomessagesinEachDevice.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExcessItemInAreaMessageStartingWithATouchscreen) + " '" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FntTouchCtrlbtnLight) + "'.");
                }

                if (templateButtonGroupInfos.Any((StandAloneQSTemplateButtonGroupInfo StandAloneQSTemplateButtonGroupInfo) => StandAloneQSTemplateButtonGroupInfo.Id != FeedbackInfoObject.FntTouchCtrlbtnLight))
                {
                    string controlFunctions = string.Join("', '", templateButtonGroupInfos.Where(ctrlFunction => ctrlFunction.Id != FeedbackInfoObject.FntTouchCtrlbtnLight).Select(ctrlFunction => ctrlFunction.Description));
                    controlFunctions = "'" + controlFunctions + "'";
                    // Secured access options and light or shade functions differ only in the
                    // message key used for the listed functions.
                    if (areaItemType == AreaItemType.SecuredAccessOptions)
                    {
                        excessButtonGroupInfomessagesinEachDevice.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExcessItemInAreaMessageSecuredAccessOptions, controlFunctions));
                    }
                    else
                    {
                        excessButtonGroupInfomessagesinEachDevice.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExcessItemInAreaMessageShadesOrLights, controlFunctions));
                    }
                }
                return string.Join(Environment.NewLine, excessButtonGroupInfomessagesinEachDevice);
            }

            // Default wording for every remaining type, again using the enum's value string
            // lowercased in the current culture.
            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExcessItemInAreaMessageDefault, BelridorEnum.GetValueString(areaItemType).ToLower(I18NManager.CurrentCulture));
        }
        #endregion

        /// <summary>
        /// A smart lamp counts as connected only with both a link node and a controlling processor,
        /// and only SmartLamp instances are considered.
        /// </summary>
        private bool IsAnySmartLampConnectedToProcessor(Area area)
        {
            return area.GetSmartLamps().OfType<SmartLamp>().Any(smartLamp => smartLamp.LinkNode != null && smartLamp.ControllingProcessor != null);
        }
    }
}
