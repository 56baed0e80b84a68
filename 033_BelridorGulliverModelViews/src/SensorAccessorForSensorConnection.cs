/*
 * Counts and lists the wireless occupancy, daylight/shadow and Pico sensor connections of a device
 * group, and keeps a numbered list of assignment rows for them. The row list is built lazily on
 * first read and rebuilt whenever a device's ModelInfo changes. sensorConnection_CollectionChanged
 * inserts or removes rows as sensors come and go, and renumbers each row's 1-based Index so it
 * follows the row's position. The count properties read allSensorConnections, which every rebuild
 * replaces with a fresh empty dictionary, and the assigned counts are re-announced after each
 * collection change.
 */
#region USING NAMESPACES

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;

#endregion

namespace Belridor.Gulliver.ModelViews
{
  public partial class SensorAccessorForSensorConnection : InputOutputAccessor
  {
    #region private fields

    /// <summary>
    /// Rows shown for assignment, each with a 1-based Index; null means the next read of
    /// WirelessSensorAssignmentCollection rebuilds it.
    /// </summary>
    private ObservableCollection<WirelessSensorConnectionAssignment> wirelessSensorAssignmentCollection;

    /// <summary>
    /// Sensor/connection pairs grouped under the Pico, Daylight/Shadow and Occupancy keys; a
    /// missing key counts as zero in every count property.
    /// </summary>
    private Dictionary<string, ObservableCollection<KeyValuePair<SensorModelView, SensorConnectionModelViewBase>>>
      allSensorConnections =
        new Dictionary<string, ObservableCollection<KeyValuePair<SensorModelView, SensorConnectionModelViewBase>>>();

    /// <summary>
    /// Key strings for allSensorConnections; GetAssignedSensorsCountOfType takes one of them
    /// together with the matching SensorTypes flags.
    /// </summary>
    private const string PicoKey = "Pico";

    private const string RFdaylightKey = "Daylight/Shadow";

    private const string RFoccupancyKey = "Occupancy";

    #endregion

    #region public constructors

    /// <summary>
    /// Stores the group as Data and listens to each of its devices, so a later ModelInfo change
    /// rebuilds the rows; only devices present at construction are subscribed.
    /// </summary>
    public SensorAccessorForSensorConnection(DeviceGroupModelViewBase deviceGroupModelView,
      InputOutputOptionType optionType): base(optionType)
    {
      this.Data = deviceGroupModelView;

      //Attaching events handler
      foreach (DeviceModelViewBase newDevice in ((DeviceGroupModelViewBase)Data).DeviceModelViewCollection)
      {
        newDevice.Device.PropertyChanged += device_PropertyChanged;
      }
    }

    private void device_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Any other property change leaves the rows as they are; for ModelInfo the rows are rebuilt
      // at once and bound views are told to re-read the collection.
      if (e.PropertyName.Equals("ModelInfo"))
      {
        this.wirelessSensorAssignmentCollection = null;
        this.BuildWirelessSensorAssignmentCollection();
        this.OnPropertyChanged("WirelessSensorAssignmentCollection");
      }
    }
    #endregion

    #region public properties

    public ObservableCollection<WirelessSensorConnectionAssignment> WirelessSensorAssignmentCollection
    {
      get
      {
        // Built on first read, or on the first read after the field was cleared.
        if (this.wirelessSensorAssignmentCollection == null)
        {
          this.BuildWirelessSensorAssignmentCollection();
        }

        return this.wirelessSensorAssignmentCollection;
      }
    }

    public bool IsStandaloneWirelessDevice
    {
      get
      {
        // Only a control station can report true, and only when any of its devices, each cast to
        // ControlStationDeviceModelView, is a standalone wireless device; every other group type
        // gives false.
        if (Data is ControlStationModelView)
        {
          return ((ControlStationModelView)Data).DeviceModelViewCollection.Any(device => ((ControlStationDeviceModelView)device).IsStandaloneWirelessDevice);
        }

        return false;
      }
    }

    public int TotalSensorsCountForWirelessSensors
    {
      get
      {
        int totalCount;
        // When IsQuantumResiOrRadioRa3 is true, daylight/shadow connections are left out, so 2
        // occupancy, 1 Pico and 3 daylight give 3 rather than 6; the assigned total below always
        // adds all three categories.
        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
        {
          totalCount = this.TotalOccupancySensorsCount + this.TotalPicoSensorsCount;
        }
        else
        {
          totalCount = this.TotalDaylightAndShadowSensorsCount + this.TotalOccupancySensorsCount +
                       this.TotalPicoSensorsCount;
        }

        return totalCount;
      }
    }

    public int AssignedSensorsCountForWirelessSensors
    {
      get
      {
        return AssignedDaylightAndShadowSensorsCount + this.AssignedOccupancySensorsCount +
               this.AssignedPicoSensorsCount;
      }
    }

    public int TotalOccupancySensorsCount
    {
      get
      {
        // Counts every connection under the key, whether or not a sensor is assigned to it.
        if (this.allSensorConnections.ContainsKey(SensorAccessorForSensorConnection.RFoccupancyKey))
        {
          return this.allSensorConnections[SensorAccessorForSensorConnection.RFoccupancyKey].Count;
        }

        return 0;
      }
    }

    public int TotalPicoSensorsCount
    {
      get
      {
        if (this.allSensorConnections.ContainsKey(SensorAccessorForSensorConnection.PicoKey))
        {
          return this.allSensorConnections[SensorAccessorForSensorConnection.PicoKey].Count;
        }

        return 0;
      }
    }

    [ValidProductTypesAttribute(ProductTypes = new ProductType[]
    {
      ProductType.StandaloneControlStation,
      ProductType.MainRepeater,
      ProductType.Processor,
      ProductType.GreenMountainCentraLites,
      ProductType.QsForMyHome
    })]
    public int TotalDaylightAndShadowSensorsCount
    {
      get
      {
        if (this.allSensorConnections.ContainsKey(SensorAccessorForSensorConnection.RFdaylightKey))
        {
          return this.allSensorConnections[SensorAccessorForSensorConnection.RFdaylightKey].Count;
        }

        return 0;
      }
    }

    public int AssignedOccupancySensorsCount
    {
      get
      {
        return this.GetAssignedSensorsCountOfType(SensorAccessorForSensorConnection.RFoccupancyKey,
          SensorTypes.RFOccupancy);
      }
    }

    public int AssignedPicoSensorsCount
    {
      get
      {
        return this.GetAssignedSensorsCountOfType(SensorAccessorForSensorConnection.PicoKey, SensorTypes.Pico);
      }
    }

    public int AssignedDaylightAndShadowSensorsCount
    {
      get
      {
        // The daylight and shadow flags are combined, so a connection carrying either flag is
        // counted once.
        return this.GetAssignedSensorsCountOfType(SensorAccessorForSensorConnection.RFdaylightKey,
          SensorTypes.RFDaylight | SensorTypes.RFShadowSensor);
      }
    }

    public bool CanAssignShadowSensor
    {
      get
      {
        // True when any association on any device of the group carries the RFShadowSensor flag; a
        // group without devices gives false.
        return (((DeviceGroupModelViewBase)Data).DeviceModelViewCollection.SelectMany(
                  device => device.DeviceSensorAssociationModelViewCollection)
                .Any(association => (association.DeviceSensorAssociationInfo.SensorTypes & SensorTypes.RFShadowSensor) > 0));
      }
    }

    #endregion

    #region protected methods
    /// <summary>
    /// Counts connections under sensorKey whose type flags share at least one bit with sensorType
    /// and that hold at least one sensor. For example, if one assigned connection is a daylight
    /// sensor and another is a shadow sensor, RFShadowSensor gives 1 and RFDaylight |
    /// RFShadowSensor gives 2. An absent key gives 0.
    /// </summary>
    protected int GetAssignedSensorsCountOfType(string sensorKey, SensorTypes sensorType)
    {
      int count = 0;

      if (this.allSensorConnections.ContainsKey(sensorKey))
      {
        foreach (var sensorConnection in this.allSensorConnections[sensorKey])
        {
          if ((sensorConnection.Value.SensorConnectionDetailInfo.SensorTypes & sensorType) != 0 &&
              sensorConnection.Value.SensorModelViewCollection.Count > 0)
          {
            count += 1;
          }
        }
      }

      return count;
    }
    #endregion

    #region private methods
    /// <summary>
    /// Replaces both the rows and the connection dictionary with new empty ones, so the counts read
    /// zero until they are filled. Rows are filled only when the group has a non-null first device;
    /// otherwise the collection stays empty.
    /// </summary>
    private void BuildWirelessSensorAssignmentCollection()
    {
      this.wirelessSensorAssignmentCollection = new ObservableCollection<WirelessSensorConnectionAssignment>();
      this.allSensorConnections =
        new Dictionary<string,
          ObservableCollection<KeyValuePair<SensorModelView, SensorConnectionModelViewBase>>>();

      DeviceModelViewCollection devices = this.Data != null ? ((DeviceGroupModelViewBase)this.Data).DeviceModelViewCollection : null;
      
      if ((devices != null) && (devices.Any() == true) && (devices[0] != null))
      {
        this.CreateWirelessSensorAssignmentCollectionForWirelessWithAnEmptyRow();
      }
    }
    private void sensorConnection_CollectionChanged(object sender,
      NotifyCollectionChangedEventArgs e)
    {
      // The first row's device is taken as the device this accessor stands for, so at least one
      // row must exist when this runs.
      DeviceModelViewBase currentDevice = this.wirelessSensorAssignmentCollection[0].Device;

      if (e.Action == NotifyCollectionChangedAction.Add)
      {
        foreach (SensorModelView sensor in e.NewItems)
        {
          // Pick sensor connection for current device(this model view).
          SensorConnectionModelViewBase connection = sensor.SensorSensorConnectionAssociationCollection
            .FirstOrDefault(
              sc => (!sc.AssociatedSensorConnection.ParentModelView.Equals(sensor.ParentModelView)) &&
                    ((currentDevice != null) && currentDevice.Equals(sc.AssociatedSensorConnection.ParentModelView))).
            AssociatedSensorConnection;
          // The chosen association must point to a connection owned by the current device and not
          // by the sensor's own parent; the row shows that connection's first sensor, or none when
          // it has no sensors.
          DeviceModelViewBase parentDevice = (DeviceModelViewBase)connection.ParentModelView;
          WirelessSensorConnectionAssignment assignment = new WirelessSensorConnectionAssignment(parentDevice,
            connection.SensorModelViewCollection.Count != 0 ? connection.SensorModelViewCollection[0] : null,
            connection);

          // A row with the same Key and Value is never added twice.
          if (this.WirelessSensorAssignmentCollection.FirstOrDefault(
                pair =>
                  (pair.Key == assignment.Key) && (pair.Value == assignment.Value)) == null)
          {
            // Inserting before the last row keeps the trailing empty row at the end. For rows
            // indexed 1, 2, 3, where 3 is the empty row, the new row goes to position 2 with Index
            // 3, and the loop below moves the empty row to 4.
            this.WirelessSensorAssignmentCollection.Insert(
              this.WirelessSensorAssignmentCollection.IndexOf(this.WirelessSensorAssignmentCollection.Last()),
              assignment);
            int index = this.WirelessSensorAssignmentCollection.IndexOf(assignment) + 1;
            assignment.Index = index;

            // ToList forces the lazy Select to run; without it no Index would change.
            this.WirelessSensorAssignmentCollection.Where(p => p != assignment && p.Index >= index)
              .Select(p => p.Index = p.Index + 1).ToList();
          }

          // Once the parent device has no wireless connection left without sensor associations,
          // its empty row is dropped.
          if (!parentDevice.SensorConnectionModelViewCollection.Any(sc => sc.SensorConnectionDetailInfo.SensorTypes.IsWireless() && (sc.SensorSensorConnectionAssociationModelViewCollection.Count == 0)))
          {
            WirelessSensorConnectionAssignment dummyWirelessConnectionAssignment =
              this.WirelessSensorAssignmentCollection.FirstOrDefault(
                assignment =>
                  (assignment.Device == parentDevice) && (assignment.Value.DomainModelView == null));

            if (dummyWirelessConnectionAssignment != null)
            {
              int indexOfDummyAssignment = dummyWirelessConnectionAssignment.Index;
              this.WirelessSensorAssignmentCollection.Remove(dummyWirelessConnectionAssignment);
              // Later rows are renumbered from the removed row's Index upward, so removing Index 4
              // turns 5 and 6 into 4 and 5; the post-increment hands each row the next number in
              // collection order.
              this.WirelessSensorAssignmentCollection.Where(p => p.Index > indexOfDummyAssignment).Select(p => p.Index = indexOfDummyAssignment++).ToList();
            }
          }
        }
      }

      else if (e.Action == NotifyCollectionChangedAction.Remove)
      {
        // Removal always works against the first device of the group.
        DeviceModelViewBase parentDevice = ((DeviceGroupModelViewBase)this.Data).DeviceModelViewCollection[0];

        foreach (SensorModelView sensorDeleted in e.OldItems)
        {
          WirelessSensorConnectionAssignment sensorAssignmentRemoved =
            this.WirelessSensorAssignmentCollection.FirstOrDefault(
              assignment =>
                (assignment.Key == sensorDeleted));

          if (sensorAssignmentRemoved != null)
          {
            int assignmentIndexRemoved = sensorAssignmentRemoved.Index;
            // Rows after the removed one are shifted down before the row itself is removed, so the
            // indexes stay contiguous: removing Index 2 from 1, 2, 3 leaves 1, 2.
            this.WirelessSensorAssignmentCollection.Where(p => p.Index > assignmentIndexRemoved).Select(p => p.Index = p.Index - 1)
              .ToList();

            this.WirelessSensorAssignmentCollection.Remove(sensorAssignmentRemoved);
          }

          // When exactly one wireless connection on that device has no sensors, a new empty row is
          // appended with an Index one above the current highest.
          if (parentDevice.SensorConnectionModelViewCollection
                .Where(association => association.SensorConnectionDetailInfo.SensorTypes.IsWireless()).Count(
                  association => association.SensorModelViewCollection.Count == 0) == 1)
          {
            sensorAssignmentRemoved = new WirelessSensorConnectionAssignment(parentDevice, null,
              new SensorConnectionModelViewBase());

            int index = this.WirelessSensorAssignmentCollection.Max(x=>x.Index);
            sensorAssignmentRemoved.Index = ++index;
            this.WirelessSensorAssignmentCollection.Add(sensorAssignmentRemoved);
          }
        }
      }

      // Either action may change the assigned counts, so all four are re-announced.
      this.OnPropertyChanged("AssignedOccupancySensorsCount");
      this.OnPropertyChanged("AssignedDaylightAndShadowSensorsCount");
      this.OnPropertyChanged("AssignedPicoSensorsCount");
      this.OnPropertyChanged("AssignedSensorsCountForWirelessSensors");
    }
    #endregion

    #region InputOutputAccessor Implementations

    /// <summary>
    /// Holds the device group passed to the constructor; the casts throughout this class assume it
    /// is a DeviceGroupModelViewBase.
    /// </summary>
    public override object Data
    {
      get;
      protected set;
    }

    /// <summary>
    /// Creates the option list only once and keeps any existing options; no options are added here.
    /// </summary>
    protected override void InitializeInputOutputOptions()
    {
      if (this.dataOptions == null)
      {
        this.dataOptions = new List<DeviceDataOptions>();
      }
    }
    #endregion
    /// <summary>
    /// Appends a row and numbers it with the new count, so on an append-only build each Index
    /// equals position plus one.
    /// </summary>
    private void AddWirelessSensorAssignment(WirelessSensorConnectionAssignment assignment)
    {
      wirelessSensorAssignmentCollection.Add(assignment);
      assignment.Index = wirelessSensorAssignmentCollection.Count;
    }
  }
}
