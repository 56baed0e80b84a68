/*
 * Builds the one-line diagram view of a wall control station from a model ControlStation and
 * answers questions about it. Create is the entry point: the constructor fills area details,
 * Create copies model, faceplate and finish data, and wraps each model device. It then pools the
 * devices' sensor connections so OneLineSensorHelper can attach power supplies to the wrapped
 * sensors, and it numbers each device from its T-link node. The device list is filled only in
 * Create, so the device-based properties and UpdateControlStation rely on an instance built by
 * Create.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// Provides One Line information about a device placed on the One Line diagram.
    /// </summary>
    public class OneLineControlStation : OneLineDevice, IOneLineControlStation
    {
        /// <summary>
        /// Holds one wrapper per model device, in the order GetControlStationDevices returns them.
        /// </summary>
        private List<IOneLineControlStationDevice> controlStationDevices;
        private FaceplateSystemInfo faceplateInfo;
        private ColorFinish colorFinish;
        private ColorInfo colorInfo;
        /// <summary>
        /// Rebuilt on every read of ActiveControlStationDevices, so it only reflects the latest
        /// call.
        /// </summary>
        private IList<IOneLineControlStationDevice> activeControlStationDevices;
        private bool usePicoPedestal;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OneLineControlStation"/> class.
        /// </summary>
        /// <param name="controlStation">The control station.</param>
        /// <param name="link">The link.</param>
        /// <param name="devicePositionOnLink">The device position on link.</param>
        public OneLineControlStation(ControlStation controlStation, IOneLineLink link, DevicePositionOnLink devicePositionOnLink) : base(OneLineItemType.ControlStation, -1, devicePositionOnLink, false, false, link)
        {
            // Walks up the model's ancestors to the owning Area. The cast yields null for anything
            // else, and then the area fields keep their defaults.
            Area area = controlStation.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Area) as Area;

            if (area != null)
            {
                this.AreaId = area.Id;
                this.AreaMultiplier = area.MultiplierCount;
                // The label is the area's full path with the root area left out.
                this.AreaLabel = area.Path.FullPathWithoutRootArea.ToString();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the IOneLine devices.
        /// </summary>
        /// <value>The devices.</value>
        [JsonProperty("Devices")]
        public ReadOnlyCollection<IOneLineControlStationDevice> ControlStationDevices
        {
            // Each call returns a new read-only wrapper over the same list. Callers cannot add to
            // it, but they see later changes.
            get { return this.controlStationDevices.AsReadOnly(); }
        }

        /// <summary>
        /// Gets if control station uses pico pedestal for original design.
        /// </summary>
        [JsonProperty("usePicoPedestal")]
        public bool UsePicoPedestal
        {
            get
            {
                return this.usePicoPedestal;
            }
            set
            {
                this.usePicoPedestal = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use pico cord mount].
        /// </summary>
        /// <value><c>true</c> if [use pico cord mount]; otherwise, <c>false</c>.</value>
        [JsonProperty("usePicoCordMount")]
        public bool UsePicoCordMount { get; set; }

        /// <summary>
        /// Gets the face plate info.
        /// </summary>
        /// <value>The face plate info.</value>
        [JsonProperty("FaceplateSystemInfo")]
        public FaceplateSystemInfo FaceplateSystemInfo
        {
            get { return faceplateInfo; }
        }

        /// <summary>
        /// Gets the color finish.
        /// </summary>
        /// <value>The color finish.</value>
        [JsonProperty("ColorFinish")]
        public ColorFinish ColorFinish
        {
            get { return colorFinish; }
        }

        /// <summary>
        /// Gets the color info.
        /// </summary>
        /// <value>The color info.</value>
        [JsonProperty("ColorInfo")]
        public ColorInfo ColorInfo
        {
            get { return colorInfo; }
        }

        /// <summary>
        /// Gets a value indicating whether the station is a pico or shade 4 button device on international wall plates.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the station uses pico international wall plates; otherwise, <c>false</c>.
        /// </value>
        public bool IsPicoInternationalWallPlates
        {
            get
            {
                // True only when faceplate info exists, the station has at least one device, the
                // first device is a pico or shade 4 button, and the faceplate system is Pilot or
                // PilotSlim. The Count check makes an empty station give false instead of indexing
                // past the end.
                return FaceplateSystemInfo != null && (controlStationDevices.Count > 0 && controlStationDevices[0].ControlStationDeviceType.IsPicoOrShade4Button()) &&
                            (FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Pilot || FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.PilotSlim);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [active face plate is pico].
        /// </summary>
        /// <value>
        /// <c>true</c> if [active face plate is pico]; otherwise, <c>false</c>.
        /// </value>
        public bool IsPico
        {
            get
            {
                // Only active devices count. A pico or shade 4 button device qualifies only when a
                // sensor is attached, while a WPS device qualifies with or without a sensor.
                return ActiveControlStationDevices.Any(csd => (csd.ControlStationDeviceType.IsPicoOrShade4Button() && csd.OneLineSensor != null) || csd.ControlStationDeviceType == ControlStationDeviceType.WPS);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is pedestal pico.
        /// </summary>
        public bool IsPedestalPico
        {
            // Unlike IsPico, this checks every device, active or not.
            get { return ControlStationDevices.Any(csd => csd.OneLineSensor != null && csd.OneLineSensor.IsPedestalPico); }
        }

        /// <summary>
        /// Gets the active control station device.
        /// </summary>
        /// <value>The active control station device.</value>
        [JsonProperty("ActiveControlStationDevice")]
        public IList<IOneLineControlStationDevice> ActiveControlStationDevices
        {
            get
            {
                if (activeControlStationDevices != null)
                {
                    // The previously returned list is dropped rather than cleared, so a caller
                    // still holding it from an earlier read keeps its contents.
                    activeControlStationDevices = null;
                }

                activeControlStationDevices = ControlStationDevices.Where(dev => dev.IsActive).ToList();

                return activeControlStationDevices;
            }
        }

        /// <summary>
        /// This wire connection index is set by the DesignProject during OneLine Wire connection process.
        /// This is used to associate ControlStationDevice change in the OneLine control station object.
        /// If the control station on the link is stale (Checked the control station type in the diagram vs control station in the object model)
        /// the diagram control station needs to be updated to point to the new control station.
        /// Also, it has issue that if there are other devices that are being powered by it should be updated to show them as dangling.
        /// </summary>
        /// <value>The connection wire index.</value>
        [JsonProperty("ConnectionOwnerWireIndex")]
        public int ConnectionOwnerWireIndex { get; set; }

        /// <summary>
        /// Gets a value indicating whether this control station can be placed on link the same way as physical one.
        /// </summary>
        /// <value>
        /// <c>true</c> if this control station can be placed indirectly on link; otherwise, <c>false</c>.
        /// </value>
        public bool CanBePlacedIndirectlyOnLink
        {
            // A station without active devices gives false. Otherwise the first active device
            // alone decides whether the station can be placed over a device.
            get
            {
                // For Wired Sensor
                if (ActiveControlStationDevices.FirstOrDefault()?.CanPlaceOverDevice == true)
                {
                    // Every device, including inactive ones, must be indirectly placed for the
                    // station to qualify.
                    return ControlStationDevices.All(csd => csd.IsIndirectlyPlacedOnLink);
                }

                return false;
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Creates a OneLineDevice given an device.
        /// </summary>
        /// <param name="controlStation">The device.</param>
        /// <param name="link">The link.</param>
        /// <returns><see cref="IOneLineDevice"/></returns>
        internal static IOneLineControlStation Create(ControlStation controlStation, IOneLineLink link)
        {
            // Defaults the position to the middle of the link.
            return Create(controlStation, link, DevicePositionOnLink.InMiddleOnLink);
        }

        /// <summary>
        /// Creates a OneLineDevice given an device.
        /// </summary>
        /// <param name="controlStation">The device.</param>
        /// <param name="link">The link.</param>
        /// <param name="devicePositionOnLink">The device position on link.</param>
        /// <returns><see cref="IOneLineDevice"/></returns>
        internal static IOneLineControlStation Create(ControlStation controlStation, IOneLineLink link, DevicePositionOnLink devicePositionOnLink)
        {
            // The constructor runs first so the area fields are set before the rest is copied.
            OneLineControlStation oneLineControlStation = new OneLineControlStation(controlStation, link, devicePositionOnLink);

            oneLineControlStation.ID = controlStation.Id;

            // Stations whose first device is unidentified or a wireless transmitter have no
            // faceplate, so they take their model number and description from that device's model
            // info. All other stations use the station's own model number and faceplate
            // description.
            if (ControlStationDoesNotHaveFaceplate(controlStation))
            {
                oneLineControlStation.ModelNumber = controlStation.ObservableControlStationDevices[0].ModelInfo.BelridorModelNumberBase;
                oneLineControlStation.Description = controlStation.ObservableControlStationDevices[0].ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);
            }
            else
            {
                oneLineControlStation.ModelNumber = controlStation.BelridorModelNumber;
                oneLineControlStation.Description = controlStation.GetDescriptionForFaceplate(ReportUtilities.ReportCultureInfo);
            }

            oneLineControlStation.AreaName = OneLineItem.AreaNameField(controlStation);
            oneLineControlStation.DisplayName = controlStation.DisplayName;
            // Uses 1 when ReportUtilities allows a Palladiom to be added as a full unit; otherwise
            // it uses the station's box size.
            oneLineControlStation.BackboxSize = ReportUtilities.CanAddPalladiomAsFullUnit(controlStation) ? 1 : controlStation.BoxSize;
            // Faceplate always gets the station's model number, even when ModelNumber came from
            // the first device.
            oneLineControlStation.Faceplate = controlStation.BelridorModelNumber;
            oneLineControlStation.UsePicoPedestal = controlStation.UsePicoPedestal;
            oneLineControlStation.UsePicoCordMount = controlStation.UsePicoCordMount;
            oneLineControlStation.faceplateInfo = controlStation.FaceplateSystemInfo;
            oneLineControlStation.colorFinish = controlStation.ColorFinish;
            oneLineControlStation.colorInfo = controlStation.ColorInfo;

            // Created here, before the loop adds wrappers, so every other member that reads it
            // depends on this step.
            oneLineControlStation.controlStationDevices = new List<IOneLineControlStationDevice>();
            List<SensorConnection> sensorConnections = new List<SensorConnection>();
            List<List<IOneLineSensor>> sensorsInDevice;

            foreach (ControlStationDevice csd in controlStation.GetControlStationDevices())
            {
                // Slider devices get the slider-specific wrapper, and every other device gets the
                // general one.
                var csd1 = csd as SliderControlStationDevice;
                if (csd1 != null)
                {
                    oneLineControlStation.controlStationDevices.Add(new OneLineSliderControlStationDevice(csd1, oneLineControlStation, link));
                }
                else
                {
                    oneLineControlStation.controlStationDevices.Add(new OneLineControlStationDevice(csd, oneLineControlStation, link));
                }

                // Last() is the wrapper just added for csd. The flag is true only when the device
                // has an assigned power supply output whose parent is a Processor; an unassigned
                // device gets false.
                oneLineControlStation.controlStationDevices.Last().IsTakingpowerFromProcessor = csd.PowerSupplyOutputAssignedTo != null && csd.PowerSupplyOutputAssignedTo.BelridorParent is Processor;
                // Connections from all devices are pooled so the helper can match them against
                // sensors anywhere in the station.
                sensorConnections.AddRange(csd.ObservableSensorConnections);
            }

            // Each device exposes its sensors as a list of groups, and AddRange appends those
            // groups as they are, so the result holds one inner list per group across all devices.
            sensorsInDevice = new List<List<IOneLineSensor>>();
            foreach (var controlStationDevice in oneLineControlStation.controlStationDevices)
            {
                sensorsInDevice.AddRange(controlStationDevice.Sensors);
            }

            if (sensorConnections != null && sensorsInDevice != null)
            {
                // The helper gets read-only views of the pooled connections and the sensor groups.
                OneLineSensorHelper.AddPowerSuppliesForSensors(sensorConnections.AsReadOnly(), sensorsInDevice.AsReadOnly());
            }

            // Runs last because it walks the finished device list.
            AssignDeviceNumberToControlStationDevices(oneLineControlStation);

            return oneLineControlStation;
        }

        /// <summary>
        /// Assigns the device number to control station devices.
        /// </summary>
        /// <param name="oneLineControlStation">The one line control station.</param>
        private static void AssignDeviceNumberToControlStationDevices(OneLineControlStation oneLineControlStation)
        {
            foreach (IOneLineControlStationDevice oneLineControlStationDevice in oneLineControlStation.controlStationDevices)
            {
                // Looks up the model device by the wrapper's ID, then finds the T-link node that
                // holds it. Devices without a node keep whatever DeviceNumber they already had.
                TLinkNode linkNode = TLinkNode.GetTLinkNodeOfDevice(ControlStationDevice.Fetch(oneLineControlStationDevice.ID), null);

                if (linkNode != null)
                {
                    // For example, a node with device number 3 gives "#3".
                    oneLineControlStationDevice.DeviceNumber = $"{"#"}{linkNode.DeviceNumber}";
                }
            }
        }

        /// <summary>
        /// Determines whether the control station does not have a faceplate.
        /// </summary>
        /// <param name="controlStation">The control station.</param>
        /// <returns>bool</returns>
        private static bool ControlStationDoesNotHaveFaceplate(ControlStation controlStation)
        {
            // Only the first device is checked, so the station needs at least one device.
            var controlStationType = controlStation.ObservableControlStationDevices[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
            return controlStationType == ControlStationDeviceType.Unidentified || controlStationType.IsWirelessTransmitter();
        }

        #endregion

        /// <summary>
        /// Updates the control station.
        /// </summary>
        internal void UpdateControlStation()
        {
            // Both flags are recomputed from active devices only. A station with no active devices
            // gets false for both.
            IsAssignedToPowerSupply = ControlStationDevices.Any(device => device.IsActive && device.IsAssignedToPowerSupply);
            DoesComeBeforePowerSupply = ControlStationDevices.Any(device => device.IsActive && device.DoesComeBeforePowerSupply);
        }
    }
}
