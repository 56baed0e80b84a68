/*
 * Wraps a SensorGroup as one sensor entry. The constructor converts each child sensor of the group
 * into a one-line sensor and keeps them together in a single inner list. It then copies model and
 * third-party data from the group, stores the index and a translated description, and fills the
 * area fields from the nearest Area ancestor. Nearly every IOneLineSensor member forwards to the
 * first converted child, so the group reports that child's name, type, connections and power data
 * as its own. The display name is rewritten by index into translated ceiling or wall text. Because
 * the forwarding members call First() on the inner list, they throw InvalidOperationException when
 * the group had no child sensors.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Belridor.Gulliver.InfoObjects.ModelInfo;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OneLineSensorGroup : OneLineItem, IOneLineSensor
    {
        #region Constants

        private const short defaultChildElementPosition = 0;
        #endregion Constants

        /// <summary>
        /// Holds the converted sensors; the constructor always adds exactly one inner list, so the
        /// outer list has one element and the inner list keeps the order returned by
        /// GetChildSensors.
        /// </summary>
        private List<List<IOneLineSensor>> oneLineSensors;

        /// <summary>
        /// Gets the child sensors.
        /// </summary>
        /// <value>The child sensors.</value>
        public ReadOnlyCollection<List<IOneLineSensor>> ChildSensors
        {
            get
            {
                // AsReadOnly stops callers from adding or removing outer entries, but each inner
                // List stays a mutable list reachable through this collection.
                return oneLineSensors.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the sensor's name.
        /// </summary>
        /// <value>The sensor's name.</value>
        public string Name
        {
            get
            {
                // Takes the name of the first sensor in the first inner list; the other forwarding
                // members below use the same pattern, so the group speaks for its first child
                // only.
                return ChildSensors.First().First().Name;
            }
        }

        /// <summary>
        /// Gets the sensor's sensor type.
        /// </summary>
        /// <value>The sensor's sensor type.</value>
        public SensorTypes SensorType
        {
            get
            {
                return ChildSensors.First().First().SensorType;
            }
        }

        /// <summary>
        /// Gets the area name.
        /// </summary>
        /// <value>The name of the area.</value>
        public string AreaName
        {
            get
            {
                return ChildSensors.First().First().AreaName;
            }
        }

        /// <summary>
        /// Gets the sensor sequence number.
        /// </summary>
        /// <value>The sensor sequence number.</value>
        public uint SensorSequenceNumber
        {
            get
            {
                return this.ChildSensors.First().First().SensorSequenceNumber;
            }
        }

        /// <summary>
        /// Gets the list of devices that this sensor is connected to.
        /// </summary>
        /// <value>The devices that this sensor is connected to.</value>
        public List<IOneLineItem> DevicesConnectedTo
        {
            get
            {
                // Returns whatever the first child exposes, so connections made through
                // SetDeviceConnectedTo show up here.
                return this.ChildSensors.First().First().DevicesConnectedTo;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is a EcoWallControl IR sensor.
        /// </summary>
        /// <value><c>true</c> if this instance is eco wall control IR sensor; otherwise, <c>false</c>.</value>
        public bool IsEcoWallControlIRSensor
        {
            get
            {
                return ChildSensors.First().First().IsEcoWallControlIRSensor;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this sensor is wire less.
        /// </summary>
        /// <value><c>true</c> if this instance is wire less; otherwise, <c>false</c>.</value>
        public bool IsWireLess
        {
            get
            {
                return ChildSensors.First().First().IsWireLess;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is already assigned.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is already assigned; otherwise, <c>false</c>.
        /// </value>
        public bool IsAlreadyAssigned { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is third party sensor.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is third party sensor; otherwise, <c>false</c>.
        /// </value>
        public bool IsThirdPartySensor { get; set; }

        /// <summary>
        /// Gets the one line control station device.
        /// </summary>
        /// <value>The one line control station device.</value>
        public IOneLineControlStationDevice OneLineControlStationDevice
        {
            get
            {
                return ChildSensors.First().First().OneLineControlStationDevice;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is ballast zone sensor.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is ballast zone sensor; otherwise, <c>false</c>.
        /// </value>
        public bool IsBallastZoneSensor
        {
            get
            {
                return ChildSensors.First().First().IsBallastZoneSensor;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is a generic input.
        /// </summary>
        /// <value>
        /// Always false.
        /// </value>
        public bool IsGenericInput
        {
            get
            {
                // Constant false, whatever the child sensors report.
                return false;
            }
        }

        public string ModelNumberDisplay
        {
            get
            {
                return ChildSensors.First().First().ModelNumberDisplay;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has pico filter information.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has pico filter information; otherwise, <c>false</c>.
        /// </value>
        public bool HasPicoFilterInfo
        {
            get
            {
                return ChildSensors.First().First().HasPicoFilterInfo;
            }
        }

        /// <summary>
        /// Gets the pico button kit.
        /// </summary>
        /// <value>
        /// The pico button kit.
        /// </value>
        public PicoButtonKit? PicoButtonKit
        {
            get
            {
                return ChildSensors.First().First().PicoButtonKit;
            }
        }

        /// <summary>
        /// Filled in the constructor from the group's ModelInfo.ModelAppearance, and also writable
        /// from outside.
        /// </summary>
        public object ModelAppearance { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is pico wall mount.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is pico wall mount; otherwise, <c>false</c>.
        /// </value>
        public bool IsPicoWallMount
        {
            get
            {
                return ChildSensors.First().First().IsPicoWallMount;
            }
        }
        public bool AreBothDayLightIRAssigned
        {
            get
            {
                return ChildSensors.First().First().AreBothDayLightIRAssigned;
            }
        }
        /// <summary>
        /// Set once in the constructor to the translated dual-tech occupancy sensor text; unlike
        /// most members it is not read from a child.
        /// </summary>
        public string Description { get; private set; }
        public FamilyCategoryType FamilyCategoryType
        {
            get
            {
                return ChildSensors.First().First().FamilyCategoryType;
            }
        }
        public int SequenceOnSensorConnection
        {
            get
            {
                return ChildSensors.First().First().SequenceOnSensorConnection;
            }
        }
        public int SiblingSensorsCount
        {
            get
            {
                return ChildSensors.First().First().SiblingSensorsCount;
            }
        }
        public bool IsLastSensorOnThisInput
        {
            get
            {
                return ChildSensors.First().First().IsLastSensorOnThisInput;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is last sibling without power supply.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is last sibling without power supply; otherwise, <c>false</c>.
        /// </value>
        public bool IsLastSiblingWithoutPowerSupply
        {
            get
            {
                return ChildSensors.First().First().IsLastSiblingWithoutPowerSupply;
            }
        }

        /// <summary>
        /// Gets the power supplying device; setting has no effect.
        /// </summary>
        /// <value>
        /// The power supplying device.
        /// </value>
        public IOneLineStandalonePowerPack PowerSupplyingDevice
        {
            get
            {
                // The empty setter below discards any assigned value, so this getter always
                // reflects the first child.
                return ChildSensors.First().First().PowerSupplyingDevice;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets a value indicating whether [requires power supply].
        /// </summary>
        /// <value><c>true</c> if [requires power supply]; otherwise, <c>false</c>.</value>
        public bool RequiresPowerSupply
        {
            get
            {
                return ChildSensors.First().First().RequiresPowerSupply;
            }
        }

        public string AssociatedLoadText { get; private set; }
        public bool IsPedestalPico
        {
            get
            {
                return false;
            }
        }
        public string InputNumber { get; private set; }
        /// <summary>
        /// Gets the index of assigned sensor.
        /// </summary>
        /// <value>
        /// The index of assigned sensor.
        /// </value>
        public int IndexOfAssignedSensor { get; private set; }

        public int ConnectionOwnerWireIndex { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is momentary switch.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is momentary switch; otherwise, <c>false</c>.
        /// </value>
        public bool IsMomentarySwitch { get; set; }
        /// <summary>
        /// AreaMultiplier, AreaId and AreaLabel are set only when the constructor finds an Area
        /// ancestor; otherwise they stay 0, 0 and null.
        /// </summary>
        public int AreaMultiplier { get; protected set; }
        public uint AreaId { get; protected set; }
        public string AreaLabel { get; protected set; }
        /// <summary>
        /// Gets the type of the link.
        /// </summary>
        /// <value>
        /// The type of the link.
        /// </value>
        public IReadOnlyCollection<LinkType> LinkTypes { get; protected set; }

        /// <summary>
        /// Constructor that takes a sensor group.
        /// </summary>
        /// <param name="sensorGroup"></param>
        public OneLineSensorGroup(SensorGroup sensorGroup, IOneLineItem parent, int index)
            : base(OneLineItemType.Sensor, parent)
        {
            // The outer list is created before the children are converted, because the forwarding
            // members and SetDeviceConnectedTo depend on it existing.
            oneLineSensors = new List<List<IOneLineSensor>>();
            List<IOneLineSensor> sensorsInGroup = new List<IOneLineSensor>();
            // Every child sensor of the group is converted; a group with no children leaves the
            // inner list empty, and later First() calls then throw.
            foreach (var sensor in sensorGroup.GetChildSensors())
            {
                // Each child is converted through OneLineSensorHelper with null as the second
                // argument, rather than this group.
                sensorsInGroup.Add(OneLineSensorHelper.CreateNewOneLineSensor(sensor, null));
            }
            // Only one inner list is ever added, so ChildSensors.First() always finds this list.
            oneLineSensors.Add(sensorsInGroup);
            // Model data comes from the group's own ModelInfo, not from the child sensors.
            this.ModelNumber = sensorGroup.ModelInfo.BelridorModelNumberBase;
            this.ModelAppearanceValue = sensorGroup.ModelInfo.ModelAppearanceEnumerationValue;
            this.ModelAppearance = sensorGroup.ModelInfo.ModelAppearance;
            this.IsThirdPartySensor = sensorGroup.IsThirdPartyOccSensor;
            // The index must be stored before SetDisplayName runs, because that method picks its
            // text from IndexOfAssignedSensor.
            IndexOfAssignedSensor = index;
            // The group's display name is assigned first because SetDisplayName passes the current
            // DisplayName into the translated text as its argument.
            this.DisplayName = sensorGroup.DisplayName;
            SetDisplayName();
            // Uses the report culture, so the description follows the report language rather than
            // the current thread culture.
            Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SDflt_DualTechOccupancySensor, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo);

            //make sure area is populated.
            Area? area = sensorGroup.GetAncestorObject(ObjectType.Area) as Area;
            // Area fields are filled only when an Area ancestor exists; with no ancestor they keep
            // their defaults and the constructor finishes normally.
            if (area != null)
            {
                AreaId = area.Id;
                AreaMultiplier = area.MultiplierCount;
                // The label is the area's full path without the root area, turned into a string.
                AreaLabel = area.Path.FullPathWithoutRootArea.ToString();
            }
        }

        /// <summary>
        /// Sets the device connected to.
        /// </summary>
        /// <value>The device connected to.</value>
        public void SetDeviceConnectedTo(IOneLineItem deviceConnectedTo, bool isBallastZoneSensor, SensorBase sensor)
        {
            // Only the first child sensor is connected; any other children in the group keep their
            // earlier connection state.
            ChildSensors.First().First().SetDeviceConnectedTo(deviceConnectedTo, isBallastZoneSensor, sensor);
        }

        /// <summary>
        /// Replaces DisplayName with translated text that wraps the existing name, using the report
        /// culture.
        /// </summary>
        private void SetDisplayName()
        {
            // Index 0 gives the ceiling text and index 1 the wall text. For example, index 1 with
            // group name "S1" passes "S1" into the wall text. Any other index, such as 2, leaves
            // DisplayName as the group's own name.
            if (IndexOfAssignedSensor == 0)
                DisplayName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SCtrl_CeilingButton, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, DisplayName);
            else if (IndexOfAssignedSensor == 1)
                DisplayName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SCtrl_Wallbutton, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, DisplayName);
        }
    }
}
