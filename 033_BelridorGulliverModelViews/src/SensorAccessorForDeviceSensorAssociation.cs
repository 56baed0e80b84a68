/*
 * Builds and maintains a flat, 1-based numbered list of wireless sensor rows for every device in a
 * device group, and counts total and assigned sensors by category.
 * BuildWirelessSensorAssignmentCollection walks each device's wireless associations. It adds one
 * row per assigned sensor, ordered by SensorSortOrder, plus a single empty-slot row when any slot
 * is unassigned, and it fills the category dictionary that the count properties read. Afterwards,
 * association PropertyChanged events edit the list in place, insert or remove rows and renumber
 * Index. A device ModelInfo change discards everything and rebuilds it. The count properties read
 * the dictionary, which stays empty until a build fills it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.ModelViews
{
    #region SensorAccessorForDeviceSensorAssociation

    public class SensorAccessorForDeviceSensorAssociation : InputOutputAccessor
    {
        private ObservableCollection<WirelessSensorAssignment> wirelessSensorAssignmentCollection;
        public ObservableCollection<WirelessSensorAssignment> WirelessSensorAssignmentCollection
        {
            get
            {
                // Built lazily on first read; the build also creates allDeviceSensorAssociations
                // and subscribes to the associations.
                if (wirelessSensorAssignmentCollection == null)
                {
                    BuildWirelessSensorAssignmentCollection();
                }

                return wirelessSensorAssignmentCollection;
            }
        }

        public bool IsStandaloneWirelessDevice
        {
            get
            {
                if (Data is ControlStationModelView)
                {
                    // True if any device in a control-station group reports itself as standalone
                    // wireless; every device is cast to ControlStationDeviceModelView.
                    return ((ControlStationModelView)Data).DeviceModelViewCollection.Any(device => ((ControlStationDeviceModelView)device).IsStandaloneWirelessDevice);
                }

                return false;
            }
        }

        public int TotalSensorsCountForWirelessSensors
        {
            get
            {
                // For product types that pass this configuration check, the daylight/shadow list
                // is left out of the total.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    return TotalOccupancySensorsCount + TotalPicoSensorsCount;
                }
                return TotalDaylightAndShadowSensorsCount + TotalOccupancySensorsCount + TotalPicoSensorsCount;
            }
        }

        public int AssignedSensorsCountForWirelessSensors
        {
            get { return AssignedDaylightAndShadowSensorsCount + AssignedOccupancySensorsCount + AssignedPicoSensorsCount; }
        }

        public int TotalOccupancySensorsCount
        {
            // Counts every association filed under the key, assigned or empty, so this is the
            // number of slots, not of sensors.
            get { return allDeviceSensorAssociations.ContainsKey(RFoccupancyKey) ? allDeviceSensorAssociations[RFoccupancyKey].Count : 0; }
        }
        public int TotalPicoSensorsCount
        {
            get { return allDeviceSensorAssociations.ContainsKey(PicoKey) ? allDeviceSensorAssociations[PicoKey].Count : 0; }
        }
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QsWirelessOcm, ProductType.QsWirelessPowpakOcm, ProductType.QuantumPremium, ProductType.QuantumStandard, ProductType.RadioRA2 })]
        public int TotalDaylightAndShadowSensorsCount
        {
            get { return allDeviceSensorAssociations.ContainsKey(RFdaylightKey) ? allDeviceSensorAssociations[RFdaylightKey].Count : 0; }
        }

        public int AssignedOccupancySensorsCount
        {
            get { return GetAssignedSensorsCountOfType(RFoccupancyKey, SensorTypes.RFOccupancy); }
        }

        public int AssignedPicoSensorsCount
        {
            get { return GetAssignedSensorsCountOfType(PicoKey, SensorTypes.Pico); }
        }

        public int AssignedDaylightAndShadowSensorsCount
        {
            // Both flags are passed as one mask, so an association of either type counts.
            get { return GetAssignedSensorsCountOfType(RFdaylightKey, SensorTypes.RFDaylight | SensorTypes.RFShadowSensor); }
        }

        public bool CanAssignShadowSensor
        {
            get
            {
                // True when any device in the group has an association whose SensorTypes includes
                // the RFShadowSensor flag.
                var shadowSensorAssociation =
                    ((DeviceGroupModelViewBase)Data).DeviceModelViewCollection.SelectMany(device => device.DeviceSensorAssociationModelViewCollection)
                    .Any(association => (association.DeviceSensorAssociationInfo.SensorTypes & SensorTypes.RFShadowSensor) > 0);
                return shadowSensorAssociation;
            }
        }

        public SensorAccessorForDeviceSensorAssociation(DeviceGroupModelViewBase deviceGroupModelView, InputOutputOptionType optionType)
            : base(optionType)
        {
            // Data must be set before the loop, which reads the devices back through it.
            Data = deviceGroupModelView;
            foreach (DeviceModelViewBase device in (Data as DeviceGroupModelViewBase).DeviceModelViewCollection)
            {
                // Listens to each device's domain object so that a ModelInfo change can trigger a
                // full rebuild.
                device.Device.PropertyChanged += device_PropertyChanged;
            }
            if (Type.Equals(InputOutputOptionType.WirelessSensors))
            {
                // Type is the option type passed to the base constructor.
                CanShowCustomizeColumnLink = false;
            }
        }

        void device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ModelInfo"))
            {
                // The rebuild replaces both the list and the dictionary; the change event then
                // makes bindings re-read the new list instance.
                wirelessSensorAssignmentCollection = null;
                BuildWirelessSensorAssignmentCollection();
                OnPropertyChanged("WirelessSensorAssignmentCollection");
            }
        }

        #region Implementation

        /// <summary>
        /// Counts associations under sensorKey whose SensorTypes shares at least one flag with
        /// sensorType and that have a sensor attached. A key that was never filled gives 0.
        /// </summary>
        protected int GetAssignedSensorsCountOfType(string sensorKey, SensorTypes sensorType)
        {
            int assignedSensorsCount = 0;
            if (allDeviceSensorAssociations.ContainsKey(sensorKey))
            {
                foreach (KeyValuePair<SensorModelView, DeviceSensorAssociationModelView> deviceSensorAssociation in allDeviceSensorAssociations[sensorKey])
                {
                    if ((deviceSensorAssociation.Value.DeviceSensorAssociationInfo.SensorTypes & sensorType) != 0)
                    {
                        if (deviceSensorAssociation.Value.AssociatedSensor != null)
                        {
                            assignedSensorsCount++;
                        }
                    }
                }
            }
            return assignedSensorsCount;
        }
        private void BuildWirelessSensorAssignmentCollection()
        {
            // Starts from empty containers, so a rebuild never keeps stale rows or counts.
            wirelessSensorAssignmentCollection = new ObservableCollection<WirelessSensorAssignment>();
            allDeviceSensorAssociations = new Dictionary<string, ObservableCollection<KeyValuePair<SensorModelView, DeviceSensorAssociationModelView>>>();
            // With no Data the list stays empty and every count reads 0.
            if (Data != null) CreateWirelessSensorAssignmentCollectionForWirelessWithAnEmptyRow();
        }
        private void CreateWirelessSensorAssignmentCollectionForWirelessWithAnEmptyRow()
        {
            foreach (DeviceModelViewBase device in ((DeviceGroupModelViewBase)Data).DeviceModelViewCollection)
            {
                List<WirelessSensorAssignment> wirelessSensorAssignments = new List<WirelessSensorAssignment>();
                for (int index = 0; index < device.DeviceSensorAssociationModelViewCollection.Count; index++)
                {
                    DeviceSensorAssociationModelView deviceSensorAssociation = device.DeviceSensorAssociationModelViewCollection[index];
                    if (deviceSensorAssociation.DeviceSensorAssociationInfo.SensorTypes.IsWireless())
                    {
                        var sensorAssignment = new WirelessSensorAssignment(device, deviceSensorAssociation.AssociatedSensor, deviceSensorAssociation);
                        // Every wireless slot, empty or not, is recorded as a sensor/association
                        // pair; only assigned slots become rows.
                        KeyValuePair<SensorModelView, DeviceSensorAssociationModelView> deviceSensorAssociationCouple = new KeyValuePair<SensorModelView, DeviceSensorAssociationModelView>(deviceSensorAssociation.AssociatedSensor, deviceSensorAssociation);
                        if (deviceSensorAssociation.AssociatedSensor != null)
                        {
                            wirelessSensorAssignments.Add(sensorAssignment);
                        }
                        // The pair is handed on with its sensor types; the count properties read
                        // the lists stored under the Pico, Daylight/Shadow and Occupancy keys.
                        SensorAccessorUtilityMethods.InitializeDictionary(ref allDeviceSensorAssociations, deviceSensorAssociation.DeviceSensorAssociationInfo.SensorTypes, deviceSensorAssociationCouple);
                        // Detaching first keeps a rebuild from attaching the same handler twice,
                        // which would apply each change twice.
                        deviceSensorAssociation.PropertyChanged -= deviceSensorAssociation_PropertyChanged;
                        deviceSensorAssociation.PropertyChanged += deviceSensorAssociation_PropertyChanged;
                    }
                }

                // Adding wirelessSensorAssignments to collection in order (sorted by sensor param SensorSortOrder)
                wirelessSensorAssignments
                    .OrderBy(assignment => assignment.Value.SensorSortOrder)
                    .ToList()
                    .ForEach(assignment =>
                    {
                        wirelessSensorAssignmentCollection.Add(assignment);
                        // Index is the 1-based position in the whole list, not per device. For
                        // example, if device A has two sensors and an empty slot, its rows are 1,
                        // 2, 3, and device B starts at 4.
                        assignment.Index = wirelessSensorAssignmentCollection.Count;
                    });

                // Add a row with empty sensor slot only if device has an empty sensor slot
                if(device.DeviceSensorAssociationModelViewCollection.Where(association => association.DeviceSensorAssociationInfo.SensorTypes.IsWireless()).Any(association => association.AssociatedSensor == null))  
                {
                    // The placeholder gets a fresh association, which is not the device's own;
                    // later code tells it apart by its DomainModelView being null.
                    WirelessSensorAssignment sensorAssignment = new WirelessSensorAssignment(device, null, new DeviceSensorAssociationModelView());
                    wirelessSensorAssignmentCollection.Add(sensorAssignment);
                    sensorAssignment.Index = wirelessSensorAssignmentCollection.Count;
                }
            }

            // The counts are computed properties with no notification of their own, so every one
            // is announced after a rebuild.
            OnPropertyChanged("AssignedOccupancySensorsCount");
            OnPropertyChanged("AssignedDaylightAndShadowSensorsCount");
            OnPropertyChanged("AssignedPicoSensorsCount");
            OnPropertyChanged("AssignedSensorsCountForWirelessSensors");
            OnPropertyChanged("TotalDaylightAndShadowSensorsCount");
            OnPropertyChanged("TotalOccupancySensorsCount");
            OnPropertyChanged("TotalPicoSensorsCount");
            OnPropertyChanged("TotalSensorsCountForWirelessSensors");
        }

        private void deviceSensorAssociation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DeviceSensorAssociationModelView deviceSensorAssociation = (DeviceSensorAssociationModelView)sender;
            // Changes on deleted associations are ignored, so a deletion does not reshuffle the
            // rows.
            if (e.PropertyName == "AssociatedSensor" && !deviceSensorAssociation.IsDeleted)
            {
                WirelessSensorAssignment wirelessSensorAssignment;

                DeviceModelViewBase parentDevice = (DeviceModelViewBase)deviceSensorAssociation.ParentModelView;

                // When a sensor is assigned to a wireless sensor slot in the table UI
                if (deviceSensorAssociation.AssociatedSensor != null)
                {
                    wirelessSensorAssignment = new WirelessSensorAssignment(parentDevice, deviceSensorAssociation.AssociatedSensor, deviceSensorAssociation);
                    // A row of this association that shows another sensor is replaced in place.
                    var replacedAssignment = WirelessSensorAssignmentCollection.FirstOrDefault(pair => pair.Value == deviceSensorAssociation);
                    if (replacedAssignment != null && replacedAssignment.Key != wirelessSensorAssignment.Key)
                    {
                        wirelessSensorAssignment.Index = replacedAssignment.Index;
                        WirelessSensorAssignmentCollection[WirelessSensorAssignmentCollection.IndexOf(replacedAssignment)] = wirelessSensorAssignment;
                    }
                    // Skips insertion if a row with the same sensor and association is already
                    // listed.
                    if (WirelessSensorAssignmentCollection.FirstOrDefault(pair => pair.Key == wirelessSensorAssignment.Key && pair.Value == wirelessSensorAssignment.Value) == null)
                    {
                        // The default insertion point is the device's first row. If an assigned
                        // row of this device has a lower sort order, the new row goes right after
                        // the last such row. For example, with rows at positions 3 (order 1), 4
                        // (order 5) and 5 (empty), a sensor with order 3 goes in at position 4.
                        int index = WirelessSensorAssignmentCollection.IndexOf(WirelessSensorAssignmentCollection.Where(assignment => assignment.Device == parentDevice).First());
                        var lastAssignmentOfDevice = WirelessSensorAssignmentCollection.Where(assignment => assignment.Device == parentDevice).LastOrDefault(pair => pair.Key != null && pair.Value.SensorSortOrder < deviceSensorAssociation.SensorSortOrder);
                        if (lastAssignmentOfDevice != null)
                        {
                            index = WirelessSensorAssignmentCollection.IndexOf(lastAssignmentOfDevice) + 1;
                        }
                        // ToList forces the Select to run; its side effect shifts every later row
                        // up by one. For example, with Index 1 to 4 and insertion at position 2,
                        // rows 3 and 4 become 4 and 5, and the new row takes 3.
                        WirelessSensorAssignmentCollection.Where(p => p.Index >= index + 1).Select(p => p.Index = p.Index + 1).ToList();
                        WirelessSensorAssignmentCollection.Insert(index, wirelessSensorAssignment);
                        wirelessSensorAssignment.Index = index + 1;
                    }
                    // If this was the last sensor to be assigned, then remove the 'empty sensor slot info' row from the collection.
                    if (parentDevice.DeviceSensorAssociationModelViewCollection.Where(association => association.DeviceSensorAssociationInfo.SensorTypes.IsWireless()).All(association => association.AssociatedSensor != null)
                        && WirelessSensorAssignmentCollection.Any(assignment => assignment.Device == parentDevice && assignment.Value.DomainModelView == null))
                    {
                        var wirelessSensorAssignmentWithEmptyRow = WirelessSensorAssignmentCollection.First(assignment => assignment.Device == parentDevice &&
                            assignment.Value.DomainModelView == null);
                        // The placeholder's Index is kept so that the rows after it can close the
                        // gap.
                        var indexOfDummyAssignment = wirelessSensorAssignmentWithEmptyRow.Index;
                        WirelessSensorAssignmentCollection.Remove(wirelessSensorAssignmentWithEmptyRow);
                        // The post-increment renumbers the following rows consecutively from the
                        // removed row's number. For example, removing 3 turns 4, 5, 6 into 3, 4,
                        // 5.
                        WirelessSensorAssignmentCollection.Where(p => p.Index > indexOfDummyAssignment).Select(p => p.Index = indexOfDummyAssignment++).ToList();
                    }
                }
                // When a sensor is removed from a wireless sensor slot in the table UI
                else
                {
                    wirelessSensorAssignment = WirelessSensorAssignmentCollection.First(assignment => assignment.Value == deviceSensorAssociation);
                    var assignmentIndexRemoved = wirelessSensorAssignment.Index;
                    int positionRemoved = WirelessSensorAssignmentCollection.IndexOf(wirelessSensorAssignment);
                    // Renumbering happens before removal; it only touches rows numbered above the
                    // removed one, so the order of these two steps does not change the numbers.
                    WirelessSensorAssignmentCollection.Where(p => p.Index > assignmentIndexRemoved).Select(p => p.Index = assignmentIndexRemoved++).ToList();
                    WirelessSensorAssignmentCollection.Remove(wirelessSensorAssignment);
                    // If there is no empty sensor slot info row for the device, it means device has all wireless sensor slot(s) assigned. Now, since a sensor was removed from one of the slot, we need to add the 'empty sensor slot info' row for the device.
                    if (parentDevice.DeviceSensorAssociationModelViewCollection.Where(association => association.DeviceSensorAssociationInfo.SensorTypes.IsWireless()).Count(association => association.AssociatedSensor == null) == 1)  
                    {
                        wirelessSensorAssignment = new WirelessSensorAssignment(parentDevice, null, new DeviceSensorAssociationModelView());
                        // The new placeholder goes right after the device's row with the highest
                        // sort order, or where the removed row was if the device has no row left.
                        var indexPair = WirelessSensorAssignmentCollection.Where(assignment => assignment.Device == parentDevice).OrderBy(assignment => assignment.Value.SensorSortOrder).LastOrDefault();
                        int indexOfLastSensorAssignment = indexPair != null ? WirelessSensorAssignmentCollection.IndexOf(indexPair) : positionRemoved - 1;

                        WirelessSensorAssignmentCollection.Where(p => p.Index > indexOfLastSensorAssignment + 1).Select(p => p.Index = p.Index + 1).ToList();
                        WirelessSensorAssignmentCollection.Insert(indexOfLastSensorAssignment + 1, wirelessSensorAssignment);
                        int index = indexOfLastSensorAssignment + 2;
                        if (indexPair != null)
                        {
                            index = indexPair.Index + 1;
                        }
                        wirelessSensorAssignment.Index = index;
                    }
                }
                // Only the assigned counts can change here, since the set of slots stays the same.
                OnPropertyChanged("AssignedOccupancySensorsCount");
                OnPropertyChanged("AssignedDaylightAndShadowSensorsCount");
                OnPropertyChanged("AssignedPicoSensorsCount");
                OnPropertyChanged("AssignedSensorsCountForWirelessSensors");
            }
        }

        #endregion

        /// <summary>
        /// Set only by the constructor, which stores the device group.
        /// </summary>
        public override object Data { get; protected set; }

        /// <summary>
        /// Maps each sensor category key to every wireless slot in that category, as
        /// sensor/association pairs. The sensor in a pair is null for an empty slot.
        /// </summary>
        private Dictionary<string, ObservableCollection<KeyValuePair<SensorModelView, DeviceSensorAssociationModelView>>> allDeviceSensorAssociations =
            new Dictionary<string, ObservableCollection<KeyValuePair<SensorModelView, DeviceSensorAssociationModelView>>>();

        private const string PicoKey = "Pico";
        private const string RFdaylightKey = "Daylight/Shadow";
        private const string RFoccupancyKey = "Occupancy";

        protected override void InitializeInputOutputOptions()
        {
            // The call that creates the list leaves it empty; the wireless input option is added
            // only by a call made when the list already exists.
            if (dataOptions == null)
            {
                dataOptions = new List<DeviceDataOptions>();
            }
            else
            {
                if (Type.Equals(InputOutputOptionType.WirelessSensors))
                {
                    dataOptions.Add(DeviceDataOptions.WirelessInputType);
                }
            }
        }
    }

    #endregion
    #region WirelessSensorAssignmentBase

    /// <summary>
    /// Base for one numbered row: the device it belongs to, the sensor shown in it, and its
    /// position.
    /// </summary>
    public abstract class WirelessSensorAssignmentBase : ModelViewBase
    {
        private int deviceIndex;
        private DeviceModelViewBase device;
        protected SensorModelView associatedSensor;
        private int index;

        public int DeviceIndex
        {
            get { return deviceIndex; }
        }

        public DeviceModelViewBase Device
        {
            get { return device; }
        }

        public virtual SensorModelView Key
        {
            get { return associatedSensor; }
        }

        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                // Change notification is raised only when the value really changes, so renumbering
                // leaves unchanged rows quiet.
                if (value != index)
                {
                    index = value;
                    OnPropertyChanged("Index");
                }
            }
        }

        public WirelessSensorAssignmentBase(DeviceModelViewBase deviceModelView, SensorModelView sensor)
        {
            InitializeMyself();
            // The device's Index is copied once at construction, so DeviceIndex does not follow
            // later changes to the device's number.
            deviceIndex = deviceModelView.Index;
            device = deviceModelView;
            associatedSensor = sensor;
        }
    }

    #endregion

    #region WirelessSensorAssignment

    /// <summary>
    /// A row tied to a device sensor association; a null sensor with a fresh association marks the
    /// device's empty-slot row.
    /// </summary>
    public class WirelessSensorAssignment : WirelessSensorAssignmentBase
    {
        private DeviceSensorAssociationModelView deviceSensorAssociationModelView;

        public DeviceSensorAssociationModelView Value
        {
            get { return deviceSensorAssociationModelView; }
        }

        public WirelessSensorAssignment(DeviceModelViewBase deviceModelView, SensorModelView sensor, DeviceSensorAssociationModelView deviceSensorAssociation)
            : base(deviceModelView, sensor)
        {
            deviceSensorAssociationModelView = deviceSensorAssociation;
        }
    }

    #endregion

    #region WirelessSensorConnectionAssignment

    /// <summary>
    /// A row tied to a sensor connection rather than a device sensor association.
    /// </summary>
    public class WirelessSensorConnectionAssignment : WirelessSensorAssignmentBase
    {
        private SensorConnectionModelViewBase sensorSensorConnectionAssociationModelView;

        public SensorConnectionModelViewBase Value
        {
            get { return sensorSensorConnectionAssociationModelView; }
        }
        
        public override SensorModelView Key
        {
            get
            {
                // When no sensor was given and the connection exists, the first sensor in its
                // collection is taken and cached. Later reads return that cached sensor even if
                // the collection changes.
                if (associatedSensor == null && Value.SensorConnection != null)
                {
                    associatedSensor = Value.SensorModelViewCollection.FirstOrDefault();
                }

                return associatedSensor;
            }
        }

        public WirelessSensorConnectionAssignment(DeviceModelViewBase deviceModelView, SensorModelView sensor, SensorConnectionModelViewBase sensorSensorConnectionAssociation)
            : base(deviceModelView, sensor)
        {
            sensorSensorConnectionAssociationModelView = sensorSensorConnectionAssociation;
        }
    }

    #endregion
}
