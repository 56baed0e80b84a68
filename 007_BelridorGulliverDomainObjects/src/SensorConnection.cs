/*
 * Defines the shared behaviour of every sensor input kind, with concrete subclasses chosen by
 * ObjectType. An input is built in one of two ways. FetchSensorConnection picks the subclass for a
 * database row, and InitializeFromDatabase fills its fields and registers it in the cache. The
 * protected constructor is the other way. Assigned sensors are held as
 * SensorSensorConnectionAssociation objects in a lazily created AssociationList, and nearly every
 * query reads that list: GetAssignedSensors, the limit checks, component numbering and compile
 * registration. User-facing assign, unassign and reconnect calls are wrapped in command objects,
 * while AssignItemInternal and UnassignItemInternal do the list work, keeping sort order and the
 * parent device's button-group template in step. At compile time CompileProcessorsToTransferTo
 * decides whether and where the input is sent, and WriteProperties emits its fields, computing
 * component numbers and filling DeviceLookup as it goes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
  /// <summary>
  /// SensorConnection is base abstract class that is used
  /// for all Sensor Connections. SensorConnection class is a base
  /// which stores the the properties common to each type of SensorConnection
  /// object. An object of Sensor Connection cannot exist but only can its
  /// derived classes like:
  /// 1. ContactClosureInputSensorConnection
  /// 2. DaylightingSensorConnection
  /// 3. FourChannelInfraredSensorConnection
  /// </summary> 
  public abstract class SensorConnection : ConditionDomainObjectBase, IComponent, IConnection
  {

    /// <summary>
    /// SensorSensorConnectionAssociation list
    /// </summary>
    private AssociationList<SensorSensorConnectionAssociation, SensorConnection>
      assignedSensorSensorConnectionAssociations;
    /// <summary>
    /// member variable sensorConnectionDetailInfo
    /// </summary>
    private SensorConnectionDetailInfo sensorConnectionDetailInfo=null;
    /// <summary>
    /// SensorConnectionNumber member variable
    /// </summary>
    private uint sensorConnectionNumber;
    /// <summary>
    /// The runtime sensorConnection
    /// </summary>
    private SensorConnectionRuntimeDomainObject runtimeSensorConnection = null;
    /// <summary>
    /// Holds i18n for displaying the SensorConnection Component Number
    /// </summary>
    private const int i18nComponentNumberDisplay = 8881;

    /// <summary>
    /// Id handed to StandAloneQSTemplateButtonGroupInfo.Fetch when an occupancy/vacancy sensor is
    /// assigned in AssignItemInternal. It is also compared with the first button group's current
    /// template id, so a device already on this template keeps it when a photo sensor is added.
    /// </summary>
    private const int standAloneQSTemplateButtonGroupInfoIdForPartitioning = 70;

    /// <summary>
    /// Id handed to StandAloneQSTemplateButtonGroupInfo.Fetch when a photo sensor is assigned in
    /// AssignItemInternal. It is also compared against the current template, so a device already on
    /// it keeps it when an occupancy/vacancy sensor joins.
    /// </summary>
    private const int standAloneQSTemplateButtonGroupInfoIdForZoneToggle = 2;

    /// <summary>
    /// Written only by the ProcessorSystemID getter. It is cleared at the start of each call and set
    /// when a processor system is found.
    /// </summary>
    private uint? processorSystemID;
    /// <summary>
    /// Protected default constructor
    /// needed for FramworkNew
    /// </summary>
    protected SensorConnection()
      : base()
    {
    }

    /// <summary>
    /// Protected constructor
    /// </summary>
    /// <param name="objectType">ObjectType of SensorConnection</param>
    /// <param name="name">name used in the tree view for SensorConnection</param>
    /// <param name="sensorConnectionDetailInfo">SensorConnectionDetailInfo</param>
    /// <param name="belridorParent">parent DomainDeviceBase</param>
    protected SensorConnection(ObjectType objectType, String name,
      SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
      : base(objectType, name, belridorParent)
    {
      this.sensorConnectionDetailInfo = sensorConnectionDetailInfo;
      // With a null detail info the number keeps the uint default of 0, and IsProgrammable may
      // later dereference the null info for some enclosure types.
      if (sensorConnectionDetailInfo != null)
      {
        this.sensorConnectionNumber =
          this.sensorConnectionDetailInfo.SensorConnectionNumber;
      }
      
      // IsProgrammable reads BelridorParent and ObjectType, so it is checked only after the base
      // constructor has run. Inputs that are not programmable keep whatever name the base
      // constructor set.
      if (IsProgrammable)
      {
        // Example: connection number 3 gives the localized SensorConnection_Name string, a space,
        // then 3.
        Name = string.Format("{0} {1}",
          BelridorI18NReader.GetReader().GetInstance().GetString(
           I18NStringKey.SensorConnection_Name), this.SensorConnectionNumber); //HWI 52761
      }
    }
    
    /// <summary>
    /// Property to check if a slab sensor has completely been 
    /// assigned or not.
    /// </summary>
    public bool HasSlabSensor
    {
      get
      {
        // Exact equality with the first sensor's type, so a type value that combines SlabSensor02
        // with other flags gives false here.
        return this.AssignedSensorType == SensorTypes.SlabSensor02;
      }
    }

    /// <summary>
    /// Property to check if device is programmable or not
    /// </summary>
    public bool IsProgrammable
    {
      get
      {
        bool isProgrammable = false;
        EnclosureDevice enclosureDevice = this.BelridorParent as EnclosureDevice;
        
        if (enclosureDevice != null)
        {
          // Enclosure types in the first case group are always programmable. Those in the second
          // group qualify only for contact closure inputs in Quantum or MyRoom products whose
          // detail info type is exactly PCOOL. Any enclosure type not listed falls through and
          // stays false.
          switch (enclosureDevice.EnclosureDeviceType)
          {
            case EnclosureDeviceType.LCX1:
            case EnclosureDeviceType.GUNISON:
            case EnclosureDeviceType.EPQ:
            case EnclosureDeviceType.LCX2:
            case EnclosureDeviceType.LCX3:
            case EnclosureDeviceType.GULLIVERAOSO:
              isProgrammable = true;
              break;
            case EnclosureDeviceType.QSWS6:
            case EnclosureDeviceType.HQU:
            case EnclosureDeviceType.CCI_DEVICE:
            case EnclosureDeviceType.QSN6:
            case EnclosureDeviceType.QSWS6FIGHTECDIP:
            case EnclosureDeviceType.EPJunctionBox1:
            case EnclosureDeviceType.EPJunctionBox2:
            case EnclosureDeviceType.ECOSYStem:
            case EnclosureDeviceType.EQTINTBOX1:
            case EnclosureDeviceType.QSEIO:
              // This branch dereferences SensorConnectionDetailInfo, so a contact closure input on
              // these enclosures needs its detail info set before the property is read.
              if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct()
                && this is ContactClosureInputSensorConnection)
              {
                isProgrammable = 
                  (this.SensorConnectionDetailInfo.SensorTypes == SensorTypes.PCOOL);
              }
              break;
          }
        }
        else
        {
          // Any parent that is not an EnclosureDevice, such as a control station or processor,
          // makes only contact closure inputs programmable.
          isProgrammable = (this.ObjectType == ObjectType.ContactClosureInputSensorConnection);
        }
        return isProgrammable;
      }
    }

    /// <summary>
    /// Returns the runtime device
    /// </summary>
    public override IRuntimeDomainObject RuntimeDomainObject
    {
      get
      {
        // Created on first access and reused afterwards. LoadAllObjectsFromDB reads this property
        // only to force that creation.
        if (runtimeSensorConnection == null)
        {
          runtimeSensorConnection = new SensorConnectionRuntimeDomainObject(this);
        }
        return runtimeSensorConnection;
      }
    }
    /// <summary>
    /// Property to get the first sensor's type
    /// </summary>
    public virtual SensorTypes AssignedSensorType
    {
      get
      {
        // Each GetAssignedSensors call rebuilds a list from the associations, so this getter can
        // scan them three times. Only the first sensor decides the result. With no sensors, or a
        // first sensor without ModelInfo, the default SensorTypes value of zero is returned.
        if (GetAssignedSensors().Count > 0)
        {
          if (GetAssignedSensors()[0].ModelInfo != null)
          {
            return GetAssignedSensors()[0].SensorInfo.SensorTypes;
          }
        }
        return new SensorTypes();
      }
    }

    /// <summary>
    /// Sensor Sensor Connection Association list holding all the associations
    /// with this Sensor Connection
    /// </summary>
    private AssociationList<SensorSensorConnectionAssociation, SensorConnection> AssignedSensorSensorConnections
    {
      get
      {
        if (assignedSensorSensorConnectionAssociations == null)
        {
          // The list is built on first use, so callers never see null even before
          // InitializeFromDatabase or the constructor has created it.
          CreateAssignedSensorsList();
        }
        return assignedSensorSensorConnectionAssociations;
      }
    }
    
    /// <summary>
    /// Gets the sensor connection number.
    /// </summary>
    public uint SensorConnectionNumber
    {
      get { return this.sensorConnectionNumber; }
      private set
      {
        // Only a real change raises the notification and marks the object dirty, so writing the
        // same number keeps a clean object clean.
        if (this.sensorConnectionNumber != value)
        {
          this.sensorConnectionNumber = value;
          RaisePropertyChangeAndMarkDirty("SensorConnectionNumber");
        }
      }
    }

    /// <summary>
    /// Change of SensorConnectionDetailInfo only for internal use.
    /// It will be used when creating sensor connection and the 
    /// setting the sensorConnectionDetailInfo through the 
    /// constructor is not possible
    /// </summary>
    /// <param name="sensorConnectionDetailInfo">The SensorConnectionDetailInfo.</param>
    internal void ChangeSensorConnectionDetailInfo(
      SensorConnectionDetailInfo sensorConnectionDetailInfo)
    {
      // Equals is called on the current field, so a detail info must already be set. An equal info
      // leaves everything untouched and the object stays clean. Both the info and the number go
      // through their private setters, so each change raises its own notification and marks the
      // object dirty.
      if (!this.sensorConnectionDetailInfo.Equals(sensorConnectionDetailInfo))
      {
        this.SensorConnectionDetailInfo = sensorConnectionDetailInfo;
        // Passing null clears the info but leaves the old connection number in place.
        if (sensorConnectionDetailInfo != null)
        {
          this.SensorConnectionNumber =
            this.sensorConnectionDetailInfo.SensorConnectionNumber;
        }
      }
    }

    /// <summary>
    /// Gets the sensor connection detail info.
    /// </summary>
    public SensorConnectionDetailInfo SensorConnectionDetailInfo
    {
      get { return sensorConnectionDetailInfo; }
      private set
      {
        // Same pattern as SensorConnectionNumber: an identical reference causes no notification
        // and no dirty mark.
        if (sensorConnectionDetailInfo != value)
        {
          sensorConnectionDetailInfo = value;
          RaisePropertyChangeAndMarkDirty("SensorConnectionDetailInfo");
        }
      }
    }
    

    /// <summary>
    /// Gets the sensor connection component number
    /// </summary>
    public ushort ComponentNumber
    {
      get
      {
        // The model's first component number is reduced by one and the detail offset is added. A
        // model whose first sensor connection is component 5, with an offset of 2, gives (5 - 1) +
        // 2 = 6. The sum is cast to ushort. This value feeds only the display name;
        // WriteProperties uses CalculateComponentNumber.
        return (ushort)((SensorConnectionDetailInfo.ModelInfo.SensorConnectionInfo.
          ComponentNumberOfFirstSensorConnection - 1) + 
          this.SensorConnectionDetailInfo.ComponentNumberOffset);
      }
    }


    /// <summary>
    /// Gets the SensorConnection display name with Component number
    /// </summary>
    internal string DisplayNameWithComponentNumber
    {
      get
      {
        // The constant is cast to an I18NStringKey, and the string found under it is formatted
        // with ComponentNumber as its single argument.
        return
            BelridorI18NReader.GetReader().GetInstance().
              GetString((I18NStringKey)i18nComponentNumberDisplay, this.ComponentNumber);
      }
    }
    private uint? ProcessorSystemID
    {
      get
      {
        // Walks from the parent to its processor system. Control station and enclosure parents go
        // through ControllingProcessor, and a processor parent is used directly. Every link in a
        // branch must be non-null, and other parent types match no branch.
        processorSystemID = null;
        if (this.BelridorParent is ControlStationDevice &&
                 (this.BelridorParent as ControlStationDevice).ControllingProcessor != null &&
                 (this.BelridorParent as ControlStationDevice).ControllingProcessor.ProcessorSystemAssignedTo != null)
        {
          processorSystemID = (this.BelridorParent as ControlStationDevice).ControllingProcessor.ProcessorSystemAssignedTo.Id;
        }
        else if (this.BelridorParent is EnclosureDevice &&
          (this.BelridorParent as EnclosureDevice).ControllingProcessor != null &&
          (this.BelridorParent as EnclosureDevice).ControllingProcessor.ProcessorSystemAssignedTo != null)
        {
          processorSystemID = (this.BelridorParent as EnclosureDevice).ControllingProcessor.ProcessorSystemAssignedTo.Id;
        }
        else if (this.BelridorParent is Processor && (this.BelridorParent as Processor).ProcessorSystemAssignedTo != null)
        {
          processorSystemID = (this.BelridorParent as Processor).ProcessorSystemAssignedTo.Id;
        }
        // A call that matches no branch returns null.
        // CalculateComponentNumberInCommunicationsMaster uses this to choose between
        // DeviceLookup.Add overloads.
        return processorSystemID;
      }
    }
    /// <summary>
    /// The device that communicates for this connection (IComponent): the communications master of
    /// the parent device, as for the other components of a device; null unless the parent is a device.
    /// </summary>
    public virtual DomainDeviceBase CommunicationsMasterDevice
    {
      get { return (this.BelridorParent as DomainDeviceBase)?.CommunicationsMasterDevice; }
    }

    /// <summary>
    /// List of available sensor connection types
    /// </summary>
    private static List<ObjectType> sensorConnectionTypes;

    /// <summary>
    /// Gets the list of available sensor connection types
    /// </summary>
    public static ReadOnlyCollection<ObjectType> AvailableSensorConnectionTypes
    {
      get
      {
        // The static list is filled on first access and then reused. Each call wraps it in a new
        // read-only view. FetchInternal passes all these types to DeleteManager and the cache, and
        // FetchSensorConnection has a case for each of the same eleven types.
        if (sensorConnectionTypes == null)
        {
          sensorConnectionTypes = new List<ObjectType>();
          sensorConnectionTypes.Add(
            ObjectType.InfraredSensorConnection);
          sensorConnectionTypes.Add(
            ObjectType.ContactClosureInputSensorConnection);
          sensorConnectionTypes.Add(
            ObjectType.DaylightingSensorConnection);
          sensorConnectionTypes.Add(
            ObjectType.RFShadowSensorConnection);
          sensorConnectionTypes.Add(
            ObjectType.RFDaylightingSensorConnection);
          sensorConnectionTypes.Add(
            ObjectType.RFOccupancyVacancySensorConnection);
          sensorConnectionTypes.Add(
            ObjectType.PhidgetSensorConnection);
          sensorConnectionTypes.Add(
            ObjectType.RFTemperatureSensorConnection);
          sensorConnectionTypes.Add(
            ObjectType.HumiditySensorConnection);
          sensorConnectionTypes.Add(
            ObjectType.OccupancyVacancySensorConnection);
          sensorConnectionTypes.Add(
            ObjectType.QSTemperatureSensorConnection);
        }
        return sensorConnectionTypes.AsReadOnly();
      }
    }

    /// <summary>
    /// Gets the value indicating whether this instance can assign sensor.
    /// </summary>
    /// <value><c>true</c> if this instance can assign; otherwise, <c>false</c>.</value>
    public bool HasAssignMoreSensorLimitExceed
    {
      get
      {
        // true means another sensor may still be assigned. It stays true when nothing is assigned
        // yet, and when the first sensor's type carries none of the Relay, PhotoSensor or
        // WirelessOnlyPhotosensor flags. The rule is chosen from the first sensor alone. Relay is
        // tested before PhotoSensor, so a type carrying both flags follows the relay rules.
        bool isValid = true;
        //Check whether there is any instance of this sensor connection exists.if not, no need to check
        //the assigning sensor limit
        if (GetAssignedSensors().Count > 0)
        {
          if ((GetAssignedSensors()[0].SensorInfo.SensorTypes & SensorTypes.Relay) != 0)
          {
            // Inside the Relay flag, the sensor info's IsRelay decides between the relay limit and
            // the non-relay limit; the non-relay rule can change with a feature flag.
            if (GetAssignedSensors()[0].SensorInfo.IsRelay)
            {
              isValid = CanAssignMoreRelaySensors();
            }
            else
            {
              isValid = CanAssignMoreNonRelaySensors();
            }
          }
          else if ((GetAssignedSensors()[0].SensorInfo.SensorTypes & SensorTypes.PhotoSensor) != 0)
          {
            isValid = CanAssignMorePhotoSensors();
          }
          else if ((GetAssignedSensors()[0].SensorInfo.SensorTypes & SensorTypes.WirelessOnlyPhotosensor) != 0)
          {
            // Wireless-only photosensors use the per-connection maximum from the detail info
            // rather than the SensorConnectionInfo limits. With a maximum of 2 and one sensor
            // assigned, 2 > 1 gives true; with two assigned it gives false.
            isValid = ((uint)this.SensorConnectionDetailInfo.MaximumNumberOfSensorsOnConnection) >
              this.ObservableAssignedSensors.Count;
          }
        }

        return isValid;
      }
    }   

    /// <summary>
    /// Property to get Sensor Reading Number 
    /// </summary>
    public RuntimePropertyNumberEnum SensorReadingNumber 
    {
      get
      {
        // Shade inputs report through SensorStatus, and every other connection type through
        // SensorReadingType.
        if (this.ObjectType == ObjectType.RFShadowSensorConnection)
        {
          return (RuntimePropertyNumberEnum.SensorStatus);
        }
        return (RuntimePropertyNumberEnum.SensorReadingType);
      }
    }

    /// <summary>
    /// Property to check if this sensor connection is wireless or not?
    /// </summary>
    public bool IsWireless
    {
      get
      {
        bool isWireless = false;
        // Only the four RF connection types count as wireless; every other ObjectType returns
        // false.
        switch (this.ObjectType)
        {
          case ObjectType.RFDaylightingSensorConnection:
          case ObjectType.RFOccupancyVacancySensorConnection:
          case ObjectType.RFTemperatureSensorConnection:
          case ObjectType.RFShadowSensorConnection:
            isWireless = true;
            break;
        }
        return isWireless;
      }
    }

    /// <summary>
    /// Gets the value indicating whether [is photo cell sensor supported] or not
    /// </summary>
    public bool IsPhotoCellSensorSupported
    {
      // Support depends only on the parent device model, never on which sensors are assigned.
      get { return IsEnclosureDevicePhotoCellSupported() || IsControlStationDevicePhotoCellSupported(); }
    }
    ///<summary>
    /// Returns sensor connection object identified by the Id, if sensor connection is not found null is returned.
    /// 1. First meso cache is searched for the sensor connection object.
    /// 2. If found from meso cache, sensor connection object is returned.
    /// 3. If not found in meso cache, database is searched for sensor connection object.
    /// 4. If sensor connection object is found in database, a new sensor connection object is created
    ///    and added to meso cache.
    /// 5. If sensor connection object is not found in database, null is returned.
    /// </summary>
    /// <param name="id">Id of the sensor connection that needs to be fetched</param>
    /// <param name="reader">IBelridorDataReader to be read</param>
    /// <returns>SensorConnection</returns>
    private static SensorConnection FetchInternal(uint id, IBelridorDataReader reader)
    {
      // An id that DeleteManager holds as deleted returns null before the cache is consulted, so a
      // deleted object still in the cache is not handed out. Both checks get every connection type
      // because only the id is known here.
      ObjectType[] allTypes = AvailableSensorConnectionTypes.ToArray();
      if (DeleteManager.IsContained(allTypes, id))
      {
        return null;
      }
      SensorConnection sensorConnection = Cache.GetCache().Get(allTypes, id) as SensorConnection;

      if (sensorConnection == null)
      {
        // Without a reader, the row is loaded with the sel_SensorConnection procedure, and if no
        // row comes back the null result reaches ValidateAndReturn. With a reader, the caller's
        // current row is used, so that reader must already sit on this connection's row.
        if (reader == null)
        {
          // The provider is disposed when this block ends, after the row has been turned into an
          // object.
          using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_SensorConnection"))
          {
            provider.Add("@InpSensorConnectionID", id);
            reader = provider.ExecuteReader();
            if (reader.Read()) //If presesnt in meso cache , CreateNewIfNotInCacheElseReturnCachedVersion() will pick from meso
            {
              sensorConnection = FetchSensorConnection(reader);
            }
          }
        }
        else
        {
          sensorConnection = FetchSensorConnection(reader);
        }
      }
      return ValidateAndReturn(sensorConnection);
    }

    /// <summary>
    /// Fetch Sensor Connection Object based on the ObjecType of 
    /// sensorConnection derived class. 
    /// </summary>
    private static SensorConnection FetchSensorConnection(IBelridorDataReader reader)
    {
      SensorConnection sensorConnection = null;
      if (reader != null)
      {
        // The ObjectType column selects the concrete class, and PhidgetSensorConnection rows
        // become PicoSensorConnection instances. Any other type throws
        // BelridorInvalidArgumentException instead of returning null.
        ObjectType loadObjectType = (ObjectType)reader.GetUInt16("ObjectType");
        switch (loadObjectType)
        {
          case ObjectType.InfraredSensorConnection:
            sensorConnection = new InfraredSensorConnection();
            break;
          case ObjectType.DaylightingSensorConnection:
            sensorConnection = new DaylightingSensorConnection();
            break;
          case ObjectType.ContactClosureInputSensorConnection:
            sensorConnection = new ContactClosureInputSensorConnection();
            break;
          case ObjectType.RFDaylightingSensorConnection:
            sensorConnection = new RFDaylightingSensorConnection();
            break;
          case ObjectType.RFShadowSensorConnection:
            sensorConnection = new RFShadowSensorConnection();
            break;
          case ObjectType.RFOccupancyVacancySensorConnection:
            sensorConnection = new RFOccupancyVacancySensorConnection();
            break;
          case ObjectType.PhidgetSensorConnection:
            sensorConnection = new PicoSensorConnection();
            break;
          case ObjectType.RFTemperatureSensorConnection:
            sensorConnection = new RFTemperatureSensorConnection();
            break;
          case ObjectType.HumiditySensorConnection:
            sensorConnection = new HumiditySensorConnection();
            break;
          case ObjectType.QSTemperatureSensorConnection:
            sensorConnection = new QSTemperatureSensorConnection();
            break;
          case ObjectType.OccupancyVacancySensorConnection:
            sensorConnection = new OccVacSensorConnection();
            break;
          default:
            throw new BelridorInvalidArgumentException(
              I18NStringKey.Invalid_Domain_Object_Type, loadObjectType);
        }//~end of switch
        if (sensorConnection != null)
        {
          // The object is created with its parameterless constructor and filled entirely from the
          // row. InitializeFromDatabase also puts it into the cache.
          sensorConnection.InitializeFromDatabase(reader);
        }
      }
      return sensorConnection;
    }

    /// <summary>
    /// Factory for returning cached instance 
    /// 1. First meso cache is searched for the sensor connection object.
    /// 2. If found from meso cache, sensor connection object is returned.
    /// 3. If not found in meso cache, a new sensor connection object is created.
    /// </summary>
    /// <param name="reader">the database reader</param>
    /// <returns>SensorConnection</returns>
    internal static SensorConnection CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
      // The id comes from the reader's current row and the same reader is passed on. A connection
      // already cached is returned without reading its other columns, and a new one is built from
      // this row.
      return FetchInternal(GetSensorConnectionIdFromReader(reader), reader);
    }

    /// <summary>
    /// Factory for fetching the sensor connection.
    /// 1. First meso cache is searched for the sensor connection object.
    /// 2. If found from meso cache, sensor connection object is returned.
    /// 3. If not found in meso cache, database is searched for sensor connection object.
    /// 4. If sensor connection object is found in database, a new sensor connection object is created
    ///    and added to meso cache.
    /// 5. If sensor connection object is not found in database, null is returned.
    /// </summary>
    /// <param name="id">sensor connection Id</param>
    /// <returns>SensorConnection</returns>
    public static SensorConnection Fetch(uint id)
    {
      // A null reader makes FetchInternal run its own database query on a cache miss.
      return FetchInternal(id, null);
    }

    /// <summary>
    /// Returns the sensor connection unique Id after 
    /// processing the reader
    /// </summary>
    /// <param name="reader">the Sensor database reader</param>
    /// <returns>unique id of sensor connection</returns>
    public static uint GetSensorConnectionIdFromReader(IBelridorDataReader reader)
    {
      return reader.GetUInt32("SensorConnectionID").Value;      
    }

    /// <summary>
    /// Sets the parent
    /// </summary>
    /// <param name="parentObjectType">Type of the parent object.</param>
    /// <param name="parentID">Id of the parent.</param>
    protected override void SetParent(ObjectType parentObjectType, uint? parentID)
    {
      // Each supported parent type gets a lazy reference whose delegate loads that parent on
      // demand. All four control-station-like types load through ControlStationDevice.Fetch. An
      // unsupported parent type throws, naming both the parent type and this connection's type.
      switch (parentObjectType)
      {
        case ObjectType.ControlStationDevice:
        case ObjectType.AccessPointZigbeeDevice:
        case ObjectType.FBT:
        case ObjectType.WirelessControlStationDevice:
          SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
          break;
        case ObjectType.EnclosureDevice:
          SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
          break;
        case ObjectType.ThirdPartyDevice:
          SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ThirdPartyDevice.FetchThirdPartyDevice));
          break;
        case ObjectType.Processor:
          SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Processor.FetchProcessor));
          break;
        default:
          throw new BelridorInvalidArgumentException(
            I18NStringKey.Invalid_Domain_Parent_Type, parentObjectType, ObjectType);
      }
    }

    /// <summary>
    /// Initializes from data base.
    /// The InitializeFromDatabase method is not invoked from Fetch of the current class. This could result in a improperly initated 
    /// object values if message arrives early for the current class instance in that case.
    /// The assignment must be done in this function eventually the function root :  InitializeFromDatabase is invoked from Fetch of 
    /// associated subclass .
    /// </summary>
    /// <param name="reader">The reader.</param>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      // Events stay suppressed from here until after the subclass properties are set, so the
      // loading steps run with SuppressEvent on.
      SuppressEvent = true;

      // derived class needs the id
      this.id = GetSensorConnectionIdFromReader(reader);

      uint whereUsed = reader.GetNotNullUInt32("WhereUsedId");

      // The four template values are read with GetUInt32 rather than the GetNotNull readers used
      // for the fields around them.
      this.templateID = reader.GetUInt32("TemplateID");
      this.templateUsedID = reader.GetUInt32("TemplateUsedID");
      this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
      this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

      SetWhereUsed(whereUsed);
      this.name = reader.GetNotNullString("Name");
      this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
      this.sortOrder = reader.GetNotNullInt32("SortOrder");
      // The detail info is not stored in the row. It is found by matching this stored number
      // against the model's SensorConnectionDetailInfoList, and the first match wins. With no
      // match, sensorConnectionDetailInfo stays null.
      this.sensorConnectionNumber = reader.GetNotNullUInt32("SensorConnectionNumber");
      foreach (SensorConnectionDetailInfo sensorConnectionDetail in
        ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("ModelInfoID")).
        SensorConnectionInfo.SensorConnectionDetailInfoList)
      {
        if (sensorConnectionDetail.SensorConnectionNumber == this.SensorConnectionNumber)
        {
          this.sensorConnectionDetailInfo = sensorConnectionDetail;
          break;
        }
      }
      // The parent is not loaded here; SetParent stores a lazy reference built from the
      // ParentDeviceType and ParentDeviceID columns.
      this.SetParent((ObjectType)(reader.GetUInt16("ParentDeviceType")),
         reader.GetUInt32("ParentDeviceID"));

      // The object is marked old and cached before the subclass step. A fetch of this id during
      // SetSensorConnectionSpecificProperties therefore finds this instance in the cache instead
      // of building a second one.
      MarkOld();
      Cache.GetCache().Add(this);

      SetSensorConnectionSpecificProperties(reader);
      // Marking old again means the object leaves the load in the old state, whatever the subclass
      // step changed.
      MarkOld();
      // Events are re-enabled before the association list is created. The id is already set by
      // then, and FetchSensorsForThisSensorConnection needs it for its query.
      SuppressEvent = false;

      //create the channel domain object list
      //Fetch channels at the time of creation
      CreateAssignedSensorsList();
    }

    /// <summary>
    /// Updates the sensor connection.
    /// </summary>
    internal void UpdateSensorConnection()
    {
      // Where state of sensor connection is updated only during loading
      if (GetAssignedSensors().Count == 0)
      {
        ((DomainDeviceBase)this.BelridorParent).ModifySensorConnection(this);
      }
    }

    /// <summary>
    /// Initializes the fields that are specific to the Sensor Connection object.
    /// </summary>
    /// <param name="reader">Reader to read database</param>
    protected virtual void SetSensorConnectionSpecificProperties(
      IBelridorDataReader reader)
    {
    }

    /// <summary>
    /// DeleteDescendants is empty since
    /// SensorConnection does not have any children in the 
    /// Tree, though it does have association and hence 
    /// DeleteInternal() has been overridden further down
    /// </summary>
    protected override void DeleteDescendants()
    {
    }

    /// <summary>
    /// All Sensor Sensor Connection Associations are 
    /// deleted from the DataBase but are not disassociated from 
    /// the Sensor Connection object's list.
    /// </summary>
    internal void DeleteAllSensorSensorConnectionAssociation()
    {
      //Remove all Sensor Sensor Connection Associations from DB
      //but do not Unassign them
      List<SensorSensorConnectionAssociation> associations =
        new List<SensorSensorConnectionAssociation>();
      // Iterating over a copy means the loop does not depend on whether Delete changes the
      // association list while it runs.
      associations.AddRange(AssignedSensorSensorConnections.GetContents());
      foreach (SensorSensorConnectionAssociation sssa in associations)
      {
        sssa.Delete();
      }
    }

    /// <summary>
    /// Call to delete this Sensor Connection object completely
    /// since, first sensor sensor connection association needs to be
    /// deleted from the database then this Sensor Connection can be deleted.
    /// </summary>
    protected override void DeleteInternal()
    {
      // Associations are removed from the database first, and only then is the connection itself
      // deleted by the base class.
      DeleteAllSensorSensorConnectionAssociation();
      //No SensorConnection under sensorConnection, So simple.
      base.DeleteInternal();
    }

    /// <summary>
    /// Cloning of sensor connection does not clone all the properties of the sensor connection as compared to usual
    /// domain object therefore this function must effectively validate is the sensor connection is clone or not using the properties that
    /// are being cloned . a ~ char is appended to name of the sensor connection during the cloning and hence cant be used for cloning validation .
    /// </summary>
    /// <param name="cloneDomainObject">The DomainObjectBase.</param>
    /// <returns>True/False</returns>
    protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
    {
      // Only the detail info is compared, with ==, so two connections sharing it match regardless
      // of name or assigned sensors.
      if ((cloneDomainObject as SensorConnection).SensorConnectionDetailInfo == this.SensorConnectionDetailInfo)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Clones the Sensor Connection
    /// </summary>
    internal override void CloneAssociations()
    {
      // Nothing happens unless this connection itself was copied. The clipboard cache maps each
      // original object to its clone.
      if (ClipboardContext.Instance.Cache.ContainsKey(this))
      {
        SensorConnection clonedSensorConnection =
          (SensorConnection)(ClipboardContext.Instance.Cache[this]); //Clone's Id will be set in meso cache
        foreach (Sensor childSensor in this.GetAssignedSensors())
        {
          if (ClipboardContext.Instance.Cache.ContainsKey(childSensor)) //Sensor cloned?
          {
            Sensor newSensor = ClipboardContext.Instance.Cache[childSensor] as Sensor;
            // A cloned sensor is wired to the cloned connection only when it is not already on an
            // input or allows several input connections. It must also not be held by that
            // connection already, so a paste never adds the same clone twice.
            bool assignSensor = newSensor.SensorConnectionAssignedTo == null ||//If still not assigned OR..
              newSensor.CanAllowMultipleConnections(ConnectionType.Input);//Sensor can have more inputs
            if (!clonedSensorConnection.AssignedSensorSensorConnections.Any(
                  sensorSensorConnectionAssociation =>
                    (Sensor)sensorSensorConnectionAssociation.BelridorParent == newSensor) &&
              assignSensor)
            {
              // A prevalidation failure for one sensor is reported through
              // HandleCopyPasteException with that sensor's graphical object, and the loop goes on
              // with the next sensor.
              try
              {
                clonedSensorConnection.AssignSensor(newSensor);
              }
              catch (PreValidationException prevalidationEx)
              {
                this.HandleCopyPasteException(prevalidationEx, newSensor.GetAssignedGraphicalObject());
              }
            }
          }
        }//~end of loop
      }//~check if there are any clone sensor connection in meso cache
    }

    /// <summary>
    /// Overridden from DomainObjectBase, since, this is the only way
    /// to find out if a sensor is assigned to the Sensor Connection
    /// or not.
    /// </summary>
    /// <param name="child">Child Domain Object</param>
    /// <exception cref="BelridorInvalidParameterException">
    /// Throws exception as Sensor Sensor Connection list can only include Sensor
    /// as a child object and not any other Object
    /// </exception>
    internal override void AssignItemInternal(ProjectDomainObjectBase child)
    {
      Sensor sensor;
      switch (child.ObjectType)
      {
        case ObjectType.Sensor:
        case ObjectType.SensorGroup:
        case ObjectType.ThirdPartySensor:
          DomainDeviceBase device = BelridorParent as DomainDeviceBase;
          // Template switching applies only to control station and enclosure parents that have
          // button groups. For all other parents, and for every sensor kind, the association steps
          // below still run.
          if ((BelridorParent.ObjectType == ObjectType.ControlStationDevice)
            || (BelridorParent.ObjectType == ObjectType.EnclosureDevice))
          
          {
            if (device.ChildButtonGroups.Count > 0)
            {

              SensorTypes type = (child as Sensor).SensorInfo.SensorTypes;
              // Occupancy example: the device's first group uses the zone-toggle template and a
              // photo sensor is already assigned, so (false || 2 != 2) is false and the template
              // stays. Without that photo sensor, (true && 2 != 70) holds, and the group moves to
              // the partitioning template.
              if ((type & SensorTypes.OccupancyVacancy) == SensorTypes.OccupancyVacancy &&
                ((device.ChildButtonGroups[0].StandAloneQSTemplateButtonGroupInfo == null) ||
                  ((
                  !device.ChildSensorConnections.Any(
                    item =>
                      item.GetAssignedSensors().Any(
                        sensor =>
                          sensor.SensorInfo.SensorTypes == SensorTypes.PhotoSensor)) ||
                  device.ChildButtonGroups[0].StandAloneQSTemplateButtonGroupInfo.Id !=
                  standAloneQSTemplateButtonGroupInfoIdForZoneToggle) &&
                  (device.ChildButtonGroups[0].StandAloneQSTemplateButtonGroupInfo.Id !=
                  standAloneQSTemplateButtonGroupInfoIdForPartitioning))))
              {
                //Given priority to assigned device's feature
                ControlStationDevice assignedDevice = (this.BelridorParent as ControlStationDevice);
                // A control station parent assigned to a Quantum or Athena processor keeps its
                // template. Enclosure parents, where assignedDevice is null, always switch.
                if ((assignedDevice == null) || (!assignedDevice.IsAssignedToQuantumOrAthenaProc()))
                {
                  device.ChildButtonGroups[0].StandAloneQSTemplateButtonGroupInfo =
                    StandAloneQSTemplateButtonGroupInfo.Fetch(standAloneQSTemplateButtonGroupInfoIdForPartitioning);
                }
              }
              else if ((type & SensorTypes.PhotoSensor) == SensorTypes.PhotoSensor && !((child as Sensor).ModelInfo.ModelAppearance is ModelAppearanceType.CCODaylightPackageType) &&
                ((device.ChildButtonGroups[0].StandAloneQSTemplateButtonGroupInfo == null) ||
                 ((!device.ChildSensorConnections.Any(
                    item =>
                      item.GetAssignedSensors().Any(
                        sensor =>
                          sensor.SensorInfo.SensorTypes == SensorTypes.OccupancyVacancy)) ||
                  device.ChildButtonGroups[0].StandAloneQSTemplateButtonGroupInfo.Id !=
                  standAloneQSTemplateButtonGroupInfoIdForPartitioning) &&
                  device.ChildButtonGroups[0].StandAloneQSTemplateButtonGroupInfo.Id !=
                  standAloneQSTemplateButtonGroupInfoIdForZoneToggle)))
              {
                device.ChildButtonGroups[0].StandAloneQSTemplateButtonGroupInfo =
                  StandAloneQSTemplateButtonGroupInfo.Fetch(standAloneQSTemplateButtonGroupInfoIdForZoneToggle);
              }
            }
          }
          // Add the sensor to Sensor Sensor Connection Association List
          SensorSensorConnectionAssociation association =
            (child as SensorBase).AddNewSensorSensorConnectionAssociationInternal(this);

          //Add the sensor sensor connection association to the sensor connection
          this.AssignedSensorSensorConnections.AddItem(association);

          // Update the sensor sortorder
          association.UpdateSensorSortOrder();

          // When a sensor is assigned to a sensor connection, it is unassigned from all daylighting regions that it participates in
          sensor = child as Sensor;
          // Only sensors flagged IsDaylightSensorNotParticipatingInDaylighting are affected. A
          // child that is not a Sensor skips this step.
          if (sensor != null && sensor.IsDaylightSensorNotParticipatingInDaylighting)
          {
            sensor.UnassignFromAllDaylightingRegions();
          }
          break;
        default:
          throw new BelridorInvalidArgumentException(
            I18NStringKey.Invalid_Parameter_Of_Type,
            typeof(Zone).ToString()); //Should not be raised.
      }
    }

    /// <summary>
    /// Unassigns the internal.
    /// </summary>
    /// <param name="child">The child.</param>
    internal override void UnassignItemInternal(ProjectDomainObjectBase child)
    {
      switch (child.ObjectType)
      {
        case ObjectType.Sensor:
        case ObjectType.SensorGroup:
        case ObjectType.ThirdPartySensor:
          {
            Sensor sensor = (Sensor)child;
            // The association must match both this connection and the sensor. If none matches,
            // nothing is removed, but the power draw refresh below still runs.
            SensorSensorConnectionAssociation association =
              AssignedSensorSensorConnections.Where(
                assn => ((assn.AssociatedSensorConnection == this) && (assn.BelridorParent == sensor)))
                                         .FirstOrDefault();
            if (association != null)
            {
              // Remove the sensor sensor connection association from
              //Sensor sensor connection list
              AssignedSensorSensorConnections.RemoveItem(association);

              // Reassign sortorder so as to make the linear association
              foreach (SensorSensorConnectionAssociation ssca in
                AssignedSensorSensorConnections)
              {
                // Later sort orders move down by one so the remaining orders stay contiguous:
                // removing order 2 from 1, 2, 3 leaves 1 and 2.
                if (ssca.SensorSortOrder > association.SensorSortOrder)
                {
                  ssca.SensorSortOrder--;
                }
              }
              // The association is deleted only after it has been removed from the list and the
              // others renumbered.
              association.Delete();
            }
            RefreshDevicePowerDrawDataOnSensorChanged(sensor);
          }
          break;
        default:
          throw new BelridorInvalidArgumentException(
            I18NStringKey.Invalid_Parameter_Of_Type,
            typeof(Zone).ToString()); //Should not be raised.
      }    
    }

    /// <summary>
    /// Creates the list of Sensors (Sensor Sensor Connection Association)
    /// that are assigned to the Sensor Connection
    /// </summary>
    private void CreateAssignedSensorsList()
    {
      // The list is registered under the name AssignedSensors, with
      // FetchSensorsForThisSensorConnection as its loader. The association rows are read by that
      // method, not here.
      assignedSensorSensorConnectionAssociations =
        new AssociationList<SensorSensorConnectionAssociation, SensorConnection>(
          this, "AssignedSensors", new AssociationBase<
            SensorSensorConnectionAssociation, SensorConnection>.FetchItemsMethod(
              this.FetchSensorsForThisSensorConnection));
    }

    /// <summary>
    /// Fetch the sensors For the Sensor Connection and populate the list.
    /// </summary>
    private void FetchSensorsForThisSensorConnection()
    {
      // The dirty state is captured before loading. A connection that was already dirty stays
      // dirty, while one that was clean is marked clean again even if loading dirtied it.
      bool wasDirty = false;

      // Check to see that the Sensor Connection is dirty.
      wasDirty = this.IsDirty;

      // Call Fetch Sensors For Sensor Connection only if this
      // Sensor Connection object exists in the database.Otherwise 
      // don't even bother.
      if (!this.IsNew)
      {
        // A new connection has no rows yet, so the query is skipped and the list stays empty.
        using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_SnsrSnsrCnnAssnsOfSnsrCnn"))
        {
          provider.Add("@InpSensorConnectionID", this.Id);
          IBelridorDataReader reader = provider.ExecuteReader();
          while (reader.Read())
          {
            // Associations already in the cache are reused. Rows that yield null are skipped.
            SensorSensorConnectionAssociation association =
              SensorSensorConnectionAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            if (association != null)
            {
              //Since this is list load and association type of method is use
              //there is no need to perform assignment in Store database and also no need to change
              //my where state , therefore loadItem is used instead of AssignItem method , unlike 
              //other domain object  
              assignedSensorSensorConnectionAssociations.LoadItem(association);
            }
          }
        }
      }

      // Mark clean since this fetch has okay'ed
      // Sensors for the Sensor Connection
      // If the SensorConnection is dirty after
      // load it means its moved to dirty by sensor prevalidation 
      if (!wasDirty)
      {
        this.MarkClean();
      }
    }

    /// <summary>
    /// Assigns the sensor to Sensor Connection
    /// </summary>
    /// <param name="targetSensor">sensor instance</param>
    public virtual void AssignSensor(SensorBase targetSensor)
    {
      // The group check comes first. A sensor whose group has AllSensorsAssignedOnSameDevice is
      // assigned as the whole group, even if it is wireless. Wireless sensors outside such groups
      // use the wireless command, and all others use AssignSensorCommand.
      if ((targetSensor.BelridorParent as SensorGroup) != null && (targetSensor.BelridorParent as SensorGroup).AllSensorsAssignedOnSameDevice)
      {
        AssignSensorCommand assignSensorCommand =
          new AssignSensorCommand(this, (SensorBase)targetSensor.BelridorParent);
        assignSensorCommand.Execute();
      }
      else if ((targetSensor as Sensor) != null && (targetSensor as Sensor).IsWirelessSensor())
      {
        AssignWirelessSensorToDeviceCommand assignWirelessSensorToDeviceCommand =
          new AssignWirelessSensorToDeviceCommand(this, (Sensor)targetSensor);
        assignWirelessSensorToDeviceCommand.Execute();
      }
      else
      {
        AssignSensorCommand assignSensorCommand =
          new AssignSensorCommand(this, targetSensor);
        assignSensorCommand.Execute();
      }
    }

    /// <summary>
    /// Unassigns the sensor from Sensor Connection
    /// </summary>
    /// <param name="targetSensor">Sensor instance</param>
    public virtual void UnassignSensor(SensorBase targetSensor)
    {
      SensorGroup sensorGroup = targetSensor.BelridorParent as SensorGroup;
      // Same group rule as AssignSensor. No separate wireless path exists here.
      if (sensorGroup != null && sensorGroup.AllSensorsAssignedOnSameDevice)
      {
        UnassignSensorCommand unassignSensorCommand =
          new UnassignSensorCommand(this, (SensorBase)targetSensor.BelridorParent);
        unassignSensorCommand.Execute();
      }
      else
      {
        UnassignSensorCommand unassignSensorCommand =
          new UnassignSensorCommand(this, targetSensor);
        unassignSensorCommand.Execute();
      }

      // The target sensor is deactivated after the command even when its whole group was
      // unassigned. A SensorBase that is not a Sensor skips this.
      Sensor sensor = targetSensor as Sensor;
      if (sensor != null)
      {
        sensor.DeactivateSensor();
      }
    }


    /// <summary> Gets all the Sensors associated with this sensor connection.</summary>
    /// <returns> Readonly Collection of all the Sensors assigned to this sensor connection. </returns>
    public ReadOnlyCollection<Sensor> GetAssignedSensors()
    {
      List<Sensor> assignedSensors;
      // Associations whose AssociatedSensorConnection is null are skipped, and each remaining
      // parent is cast to Sensor. A new list is built on every call, so repeated calls rescan the
      // associations.
      assignedSensors =
        new List<Sensor>(AssignedSensorSensorConnections.GetContents().
                           Where(ssc => ssc.AssociatedSensorConnection != null).
                           Select(ssc => (Sensor)ssc.BelridorParent));
      return
        new ReadOnlyCollection<Sensor>(
          assignedSensors);
    }
    /// <summary>
    /// Gets all the Sensors and SensorGroups associated with this sensor connection.
    /// </summary>
    /// <returns></returns>
    public ReadOnlyCollection<SensorBase> GetAssignedSensorsBase()
    {
      List<SensorBase> sensors = new List<SensorBase>();
      // The first sensor that belongs to a group is replaced by its group, and the loop stops
      // there. Example: A (ungrouped), B (in group G), C gives A, G.
      foreach (Sensor sensor in GetAssignedSensors())
      {
        if (sensor.BelridorParent.ObjectType == ObjectType.SensorGroup)
        {
          sensors.Add((SensorBase) (SensorGroup) (sensor.BelridorParent));
          break;
        }
        else
          sensors.Add((SensorBase) sensor);
      }
      return sensors.AsReadOnly();
    }
    /// <summary>
    /// Gets the observable assigned sensors.
    /// </summary>
    public BelridorObservableReadOnlyCollection<Sensor> ObservableAssignedSensors
    {
      get
      {
        // Unlike GetAssignedSensors, no association is filtered out here, and a new wrapper is
        // built on every access. The limit checks count this collection.
        return new BelridorObservableReadOnlyCollection<Sensor>(
          this.AssignedSensorSensorConnections.GetContents().Select(sc => (Sensor)sc.BelridorParent).ToList(), this, "ObservableAssignedSensors");
      }
    }
    /// <summary>
    /// Gets the observable SensorSensor connection associations.
    /// </summary>
    public BelridorObservableReadOnlyCollection<SensorSensorConnectionAssociation>
      ObservableSensorSensorConnectionAssociations
    {
      get
      {
        return this.AssignedSensorSensorConnections.GetObservableContents();
      }
    }

    /// <summary>
    /// Sensor connection cannot be deleted externally.
    /// </summary>
    /// <returns>False</returns>
    public override bool CanBeDeletedExternally()
    {
      return false;
    }

    /// <summary>
    /// Compiles the processor(s) this Sensor Connection needs to the map for during compile.
    /// Based on the type of sensor assigned. Whether ghe particular ghe sensor connection is transferred or not.
    /// </summary>
    public override void CompileProcessorsToTransferTo()
    {
      bool isAncestorQSSEI = false;
      // Connections whose detail info does not set TransferToProcessor are never added to
      // ObjectToProcessorMap.
      if (this.SensorConnectionDetailInfo.TransferToProcessor)
      {
        // On an eco-system enclosure, a connection without sensors is added by Id only. Otherwise
        // the parent's processor ids and master processor id are used when both exist, and the
        // Id-only form is the fallback.
        isAncestorQSSEI = IsAncestorEcoBallast();

        if (GetAssignedSensors().Count > 0 || !isAncestorQSSEI)
        {
          ReadOnlyCollection<uint> processorsToTransferToIds = ((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds;
          uint? masterProcessorId = ((ProjectDomainObjectBase)BelridorParent).MasterProcessorId;
          if (processorsToTransferToIds.Count > 0 && masterProcessorId != null)
          {
            ObjectToProcessorMap.Add(
                    this,
                    processorsToTransferToIds,
                    masterProcessorId);
          }
          else
          {
            ObjectToProcessorMap.Add(Id);
          }
        }
        else
        {
          ObjectToProcessorMap.Add(Id);
        }
      }
    }

    /// <summary>
    /// Determines whether [is ancestor quantum saturn sei] [the specified sensor connection].
    /// </summary>
    /// <returns></returns>
    private bool IsAncestorEcoBallast()
    {
      bool isQSSEI = false;
      EnclosureDevice enclosureDevice = BelridorParent as EnclosureDevice;
      if (enclosureDevice != null)
      {
        // Only an enclosure device whose own parent is an Enclosure with IsEcoSystem set counts;
        // every other parent gives false.
        Enclosure enclosure = enclosureDevice.BelridorParent as Enclosure;
        if (enclosure != null)
        {
          isQSSEI = enclosure.IsEcoSystem;
        }
      }
      return isQSSEI;
    }

    /// <summary>
    /// writes Sensor Connection specific parameters for compiling.
    /// </summary>
    /// <param name="writer">IWriter instance to write</param>
    internal override void WriteProperties(IWriter writer)
    {
      // Id is written even for a deleted connection; every other field is written only while it is
      // not deleted.
      writer.Write("Id", Id);
      if (IsDeleted == false)
      {
        writer.Write("WhereUsedId", GetWhereUsedId());
        // Template ids are refreshed from the parent before they are written.
        SetTemplateIDBasedOnParent();
        writer.Write("TemplateID", TemplateID);
        writer.Write("TemplateUsedID", TemplateUsedID);
        writer.Write("TemplateReferenceID", TemplateReferenceID);
        writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
        writer.Write("ObjectType", (ushort)ObjectType);
        writer.Write("ParentId", BelridorParent.Id);
        writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
        // DesignRevision is always written as 1.
        ushort designRevision = (ushort)1;
        writer.Write("DesignRevision", designRevision);        
        writer.Write("DatabaseRevision", DatabaseRevision);
        writer.Write("SortOrder", SortOrder);
        // ComponentNumber comes from CalculateComponentNumber. The following call can also
        // register this connection in DeviceLookup, so writing has that side effect.
        writer.Write("ComponentNumber", CalculateComponentNumber()); ;
        writer.Write("ComponentNumberInCommunicationsMaster",
          this.CalculateComponentNumberInCommunicationsMaster());

        if (CommunicationsMasterDevice != null)
        {
          writer.Write("CommunicationsMasterDeviceID", CommunicationsMasterDevice.Id);
        }
        else
        {
          // A null CommunicationsMasterDeviceID is written explicitly rather than the field being
          // left out.
          writer.Write("CommunicationsMasterDeviceID", (uint?)null);
        }
        writer.Write("ProcessorSensorConnectionNumber",
          this.SensorConnectionDetailInfo.ProcessorSensorConnectionNumber);
        writer.Write("SensorConnectionNumber", this.SensorConnectionNumber);
        writer.Write("ModelInfoID", SensorConnectionDetailInfo.ModelInfo.Id);

        // Subclass fields are written between the shared fields and Name, which is always written
        // last.
        WriteSensorConnectionSpecificProperties(writer);

        writer.Write("Name", Name);
      }
    }

    /// <summary>
    /// Writes the properties that are specific to a particular sensor connection.
    /// The base class for sensor connection implements this, so that deriving classes need to
    /// implement only those specific that are specific to them.
    /// </summary>
    /// <param name="writer">The writer to write</param>
    protected abstract void WriteSensorConnectionSpecificProperties(IWriter writer);


    /// <summary>
    /// Loads all the SensorConnection objects of a particular ObjectType from the DB.
    /// This data is normally to populate a UI or specific object type(s) in the memory are
    /// required for all other DomainObjects to work.
    /// OtherObject type: Database has other objects within the same query.,
    /// </summary>
    /// <param name="reader">Database reader instance</param>
    /// <param name="objectType">Object type of SensorConnection</param>
    public static void LoadAllObjectsFromDB(
      IBelridorDataReader reader, ObjectType objectType)
    {
      // A null reader throws before anything is read.
      if (reader == null)
      {
        throw new BelridorInvalidArgumentException(
          I18NStringKey.Parameter_Cannot_Be_Null, "reader");
      }
      while (reader.Read())
      {
        // Rows of other object types in the same result set are skipped. Matching rows go through
        // the cache, so an already loaded object is reused.
        if (reader.GetUInt16("ObjectType").Value == (int)objectType)
        {
          SensorConnection sensorConnection =
            CreateNewIfNotInCacheElseReturnCachedVersion(reader);
          if (sensorConnection != null && Cache.GetCache().LoadRuntimeDomainObjects)
          {
            // The discard only forces the runtime object to be created when the cache is set to
            // load runtime domain objects.
            _ = sensorConnection.RuntimeDomainObject;
          }
        }
      }
      // Each further result set is read by a recursive call with the same filter, adding one level
      // of recursion per result set.
      if (reader.NextResult())
      {
        LoadAllObjectsFromDB(reader, objectType);
      }
    }

    /// <summary>
    /// Calculates the sensor connection component number based on the Connection options
    /// and property of SensorConnection
    /// </summary>
    /// <returns>
    /// SensorConnection Component number for the 
    /// Quantum SSEI Master
    /// </returns>
    public ushort CalculateComponentNumber()
    {
      EnclosureDevice enclDevice = BelridorParent as EnclosureDevice;
      if(enclDevice != null)
        {
          // For SEI, QSN6, ESI and QSN2401 enclosures, the number depends on the type of the
          // sensor in the first association. With no sensors, or any other parent, the detail
          // info's parameterless GetComponentNumber is used.
          if (enclDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.SEI ||
              enclDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSN6 ||
              enclDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ESI ||
              enclDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSN2401)
          {
          if (AssignedSensorSensorConnections.GetContents().Count > 0)
            return sensorConnectionDetailInfo.GetComponentNumber(((Sensor)this.AssignedSensorSensorConnections.GetContents()[0].BelridorParent).SensorInfo.SensorTypes);
        }
      }
      return SensorConnectionDetailInfo.GetComponentNumber();
    }

    /// <summary>
    /// Calculates the sensor connection component number based on Processor connection 
    /// and communications master 
    /// Id of SensorConnection
    /// Object Type of SensorConnection
    /// Communication master device Id
    /// </summary>
    /// <returns>
    /// Component number for the Quantum Indoor Switched vCircuit
    /// </returns>
    public ushort CalculateComponentNumberInCommunicationsMaster()
    {
      // A deleted connection always reports 0 and adds nothing to DeviceLookup.
      if (IsDeleted)
      {
        return (ushort)0;
      }
      DomainDeviceBase device = (DomainDeviceBase)BelridorParent;
      // SQU enclosures get a number computed from link position. Every other parent takes the else
      // branch, which uses CalculateComponentNumber.
      if (device.ObjectType == ObjectType.EnclosureDevice &&
        device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
        EnclosureDeviceType.SQU)
      {
        if (device.ChildLinkNodes[0].LinkAssignedTo == null)
        {
          return (ushort)0;
        }
        ushort switchLegControllerOffset;
        ushort switchLegOffset;
        // On an SQU, only these three connection types get a number; any other type returns 0.
        switch (this.ObjectType)
        {
          case ObjectType.ContactClosureInputSensorConnection:
            switchLegControllerOffset = 1; //3-CCI
            break;
          case ObjectType.DaylightingSensorConnection:
            switchLegControllerOffset = 2; //2-PCOOL
            break;
          case ObjectType.InfraredSensorConnection:
            switchLegControllerOffset = 3; //1-OCC
            break;
          default:
            return (ushort)0;
        }
        // The offset stays 0 unless the master is a wired-wall control station (262), or a QSWS6
        // enclosure, which sets it to 8 below.
        switchLegOffset = (ushort)0;
        DomainDeviceBase comMasterDevice = this.CommunicationsMasterDevice;
        if (comMasterDevice != null)
        {
          switch (comMasterDevice.ObjectType)
          {
            case ObjectType.EnclosureDevice:
              if (comMasterDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
                EnclosureDeviceType.SIVOYAPWIRETAP)
              {
                switchLegOffset = 0;
              }
              break;
            case ObjectType.ControlStationDevice:
              if (comMasterDevice.ModelInfo.ControlStationDeviceInfo.DeviceClassType ==
                 DeviceClassType.ControlStationDevice_Type_WiredWall)
              {
                switchLegOffset = 262;
              }
              break;
            default:
              break;
          }

          // The result needs both a stack position and an assigned link on the first link node;
          // otherwise it is 0.
          uint? stackNumber = device.ChildLinkNodes[0].AddressOnLink;

          if (stackNumber.HasValue && device.ChildLinkNodes[0].LinkAssignedTo != null)
          {
            ushort calculatedComponentNumber = 0;
            if (comMasterDevice.ObjectType == ObjectType.EnclosureDevice &&
              (comMasterDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
              EnclosureDeviceType.QSWS6 || comMasterDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
              EnclosureDeviceType.QSWS6FIGHTECDIP))
            {
              // QSWS6 masters build on the first switch-leg controller's own number. A controller
              // numbered 10 with a daylighting input (offset 2) gives 10 + (2 * 132 + 8) - 1 =
              // 281.
              switchLegOffset = 8;
              calculatedComponentNumber = (ushort)(
                device.ChildSwitchLegControllers[0].CalculateComponentNumberInCommunicationsMaster() +
                (switchLegControllerOffset * (132) + switchLegOffset) - 1);
            }
            else
            {
              // Example: stack 3, daylighting offset 2, a link allowing 64 nodes and a wired-wall
              // master give (3 - 1) + 2 * 64 + 262 = 392. The arithmetic runs in nullable uint and
              // is cast to ushort, so results above 65535 wrap.
              calculatedComponentNumber = (ushort)(
                0 + (((stackNumber - 1)
                    + (switchLegControllerOffset *
                      device.ChildLinkNodes[0].LinkAssignedTo.
                        GetMaximumNumberOfLinkNodes())
                      ) + switchLegOffset));
            }

            // DeviceLookup gets an entry only when there is a communications master and at least
            // one association. The processor system id is added when one is known.
            if (CommunicationsMasterDevice != null &&
              (this.AssignedSensorSensorConnections.GetContents().Count > 0))
            {
              if (this.ProcessorSystemID != null)
              {
                DeviceLookup.Add(
                  this.Id,
                  this.ObjectType,
                  CommunicationsMasterDevice.Id,
                  calculatedComponentNumber,
                  (uint)this.ProcessorSystemID);
              }
              else
              {
                DeviceLookup.Add(
                  this.Id,
                  this.ObjectType,
                  CommunicationsMasterDevice.Id,
                  calculatedComponentNumber);
              }
            }
            return calculatedComponentNumber;
          }
          else
          {
            return (ushort)0;
          }
        }
        else
        {
          return (ushort)0;
        }
      }
      else
      {
        // Same DeviceLookup rule as the SQU branch, but the number registered and returned is
        // CalculateComponentNumber.
        if (CommunicationsMasterDevice != null &&
          (this.AssignedSensorSensorConnections.GetContents().Count > 0))
        {
          if (this.ProcessorSystemID != null)
          {
            DeviceLookup.Add(this.Id, this.ObjectType,
            CommunicationsMasterDevice.Id, CalculateComponentNumber(), (uint)this.ProcessorSystemID);
          }
          else
          {
            DeviceLookup.Add(this.Id, this.ObjectType,
            CommunicationsMasterDevice.Id, CalculateComponentNumber());
          }
        }
        return CalculateComponentNumber();
      }
    }

    #region IComponent Members

    /// <summary>
    /// Gets the object id.
    /// </summary>
    public uint ObjectId
    {
      get { return Id; }
    }

    /// <summary>
    /// Device iPAddress
    /// </summary>
    public IPAddress DeviceIPAddress
    {
      get { throw new Exception(stringManager.GetExceptionString(I18NStringKey.Failed_To_Send_Message));  }
    }

    /// <summary>
    /// Gets the domain object.
    /// </summary>
    public IDomainObject DomainObject
    {
      get { throw new Exception(stringManager.GetExceptionString(I18NStringKey.Failed_To_Send_Message)); }
    }

    /// <summary>
    /// Called when [command completed].
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    /// <param name="result">The result.</param>
    public void OnCommandCompleted(string propertyName, MessageResult result)
    {
      throw new Exception(stringManager.GetExceptionString(I18NStringKey.Failed_To_Send_Message));
    }

    /// <summary>
    /// Called when [runtime property changed].
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    public void OnRuntimePropertyChanged(string propertyName)
    {   
      throw new Exception(stringManager.GetExceptionString(I18NStringKey.Failed_To_Send_Message)); 
    }

    /// <summary>
    /// Updates the specified value.
    /// </summary>
    /// <param name="value">The value.</param>
    public void Update(MonitorValue value)
    {
      throw new Exception(DomainObjectBase.stringManager.GetExceptionString(I18NStringKey.Failed_To_Send_Message)); 
    }

    #endregion

    #region ICommand Members

    /// <summary>
    /// Occurs when [command completed].
    /// </summary>
    public event Infrastructure.RuntimeDomainObjectFramework.
      CommandCompletedEventHandler CommandCompleted;

    /// <summary>
    /// Called when [async execute completed].
    /// </summary>
    /// <param name="asynchResult">The asynchronous result.</param>
    public void OnAsyncExecuteCompleted(IAsyncResult asynchResult)
    {
      if (asynchResult == null)
      {        
          CommandCompleted(null, null);        
      }
      throw new Exception(stringManager.GetExceptionString(I18NStringKey.Failed_To_Send_Message));
    }

    #endregion

    /// <summary>
    /// Refreshes the device power draw data on sensor changed.
    /// </summary>
    internal void RefreshDevicePowerDrawDataOnSensorChanged(Sensor sensorAffected)
    {
      (this.BelridorParent as DomainDeviceBase).RefreshPowerDrawData();
      // Power data is refreshed on the parent device first. When a communications master has a
      // link, that link is also told which sensor types changed.
      Link link = CommunicationsMasterDevice == null ? null : CommunicationsMasterDevice.LinkToCommunicationsMasterDevice;
      if (link != null)
      {
        link.RaisePropertyChangeForSensorType(sensorAffected.SensorInfo.SensorTypes);
      }
    }
    /// <summary>
    /// Adds a child to list without store/where used assignment , this execute the association as per the need.
    /// The function must also not placed where state of the child .
    /// Use this functioon to fetch assciation where suitable , the call from BelridorNurbs.DB happens for all  associaation that exist 
    /// </summary>
    /// <param name="child">The child.</param>
    internal override void LoadItemInternal(DomainObjectBase child)
    {
      // Only association objects can be loaded here. Any other child type throws.
      if (child.ObjectType == ObjectType.SensorSensorConnectionAssociation)
      {
        this.AssignedSensorSensorConnections.LoadItem(
          (SensorSensorConnectionAssociation)child);
      }
      else
      {
        throw new BelridorInvalidArgumentException(
          I18NStringKey.Invalid_Parameter_Of_Type,
          typeof(Domain).ToString()); //Should not be raised.
      }
    }

    /// <summary>
    /// Determines whether this instance can assign more RELAY sensor.
    /// </summary>
    /// <returns>
    /// 	<c>true</c> if this instance can assign more relay sensors; otherwise, <c>false</c>.
    /// </returns>
    private bool CanAssignMoreRelaySensors()
    {
      // Example: a relay limit of 4 with 3 sensors assigned gives true; a fourth sensor makes it
      // false.
      return SensorConnectionDetailInfo.SensorConnectionInfo.MaximumRelaySensorLimit > ObservableAssignedSensors.Count;
    }

    /// <summary>
    /// Determines whether this instance can assign more NON Relay sensor.
    /// </summary>
    /// <returns>
    /// 	<c>true</c> if this instance can assign more NON Relay sensors; otherwise, <c>false</c>.
    /// </returns>
    private bool CanAssignMoreNonRelaySensors()
    {
      // With the EnhanceLowVoltageDimmerFunctionality flag on, the combined rule replaces the
      // plain limit comparison below.
      if (FeatureFlagType.EnhanceLowVoltageDimmerFunctionality.IsFeatureFlagEnabled())
      {
        return CanAssignMoreNonRelaySensorsBasedOnNewRule();
      }

      return SensorConnectionDetailInfo.SensorConnectionInfo.MaximumNonRelaySensorLimit > ObservableAssignedSensors.Count;
    }

    /// <summary>
    /// Determines whether this instance can assign more NON Relay sensor. Based on new Combined Rules for << 200 >> flag.
    /// </summary>
    /// <returns>
    /// 	<c>true</c> if this instance can assign more NON Relay sensors; otherwise, <c>false</c>.
    /// </returns>
    private bool CanAssignMoreNonRelaySensorsBasedOnNewRule()
    {
      int maximumNonRelaySensorLimit = SensorConnectionDetailInfo.SensorConnectionInfo.MaximumNonRelaySensorLimit;
      // If any assigned LOS2 CDT-family sensor has specific power supplies but no
      // voltage-compatible supplying device, the limit drops to 2. Example: limit 4, two sensors
      // assigned, one of them such an LOS2 sensor: 2 >= 2, so false.
      if (ObservableAssignedSensors.Any(sensor => sensor.ModelInfo.IsLos2CdtFamily() && sensor.SensorSpecificPowerSupplies.Any() && sensor.VoltageCompatiblePowerSupplyingDevice == null))
      {
        maximumNonRelaySensorLimit = 2;
      }

      if (ObservableAssignedSensors.Count >= maximumNonRelaySensorLimit)
      {
        return false;
      }

      DomainDeviceBase deviceInstance = this.BelridorParent as DomainDeviceBase;
      if (deviceInstance != null)
      {
        List<Sensor> lOS2SensorsInDevice = deviceInstance.ObservableSensorConnections.SelectMany(
          sc => sc.GetAssignedSensors().Where(s => s.ModelInfo.IsLos2CdtFamily())).ToList();
        // Device-wide check: with 7 or more LOS2 CDT-family sensors across all of the parent's
        // inputs, one of them lacking a voltage-compatible supplier blocks further assignment.
        if (lOS2SensorsInDevice.Count >= 7)
        {
          if (lOS2SensorsInDevice.Any(sensor => sensor.VoltageCompatiblePowerSupplyingDevice == null))
          {
            return false;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Determines whether this instance can assign more photo sensors.
    /// </summary>
    /// <returns>
    /// 	<c>true</c> if this instance can assign more photo sensors; otherwise, <c>false</c>.
    /// </returns>
    private bool CanAssignMorePhotoSensors()
    {
      return SensorConnectionDetailInfo.SensorConnectionInfo.MaximumPhotoSensorLimit > ObservableAssignedSensors.Count; 
    }

    #region IConnection Members

    /// <summary>
    /// Connects the specified connection parameters.
    /// </summary>
    /// <param name="connectionParameters">The connection parameters.</param>
    public void Connect(IConnectionParameters connectionParameters)
    {
      // The connectable must be a SensorBase, since the cast throws otherwise. All assignment
      // rules of AssignSensor apply.
      this.AssignSensor((SensorBase)connectionParameters.Connectable);
    }

    /// <summary>
    /// Disconnects the specified connectable.
    /// </summary>
    /// <param name="item">The connectable.</param>
    public void Disconnect(IConnectable item)
    {
      this.UnassignSensor((SensorBase)item);
    }

    /// <summary>
    /// Gets the connection owner.
    /// </summary>
    public IConnectionOwner ConnectionOwner
    {
      get
      {
        // SQU and EQJBX enclosures whose first switch-leg controller has an assigned switch leg
        // report that leg's default fixture assignment, or its first fixture assignment if there
        // is no default.
        DomainDeviceBase device = (DomainDeviceBase)this.BelridorParent;
        if (device.ModelInfo.EnclosureDeviceInfo != null)
        {
          if (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.SQU ||
              device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.EQJBX)
          {
            if (device.ObservableSwitchLegControllers[0].AssignedSwitchLeg != null)
            {
              SwitchLeg switchLeg = device.ObservableSwitchLegControllers[0].AssignedSwitchLeg;
              FixtureAssignment fixtureAssignment = switchLeg.GetDefaultFixtureAssignment();
              if (fixtureAssignment != null)
              {
                return fixtureAssignment;
              }
              return switchLeg.GetFixtureAssignments()[0];
            }
          }
        }
        // All other cases fall back to the communications master. The as cast yields null when
        // that device is not an IConnectionOwner.
        return this.CommunicationsMasterDevice as IConnectionOwner;
      }
    }

    /// <summary>
    /// Gets the connection types.
    /// </summary>
    public IEnumerable<ConnectionType> ConnectionTypes
    {
      get
      {
        // Allowed connection types come from the detail info's sensor types, not from the sensors
        // currently assigned.
        return
          SensorConnectionDetailInfo.SensorTypes.GetInputConnectionType().OfType<ConnectionType>();
      }
    }

    /// <summary>
    /// Updates the connected connectables.
    /// </summary>
    public void UpdateConnectedConnectables()
    {
      this.OnPropertyChanged("Connectables");
    }

    /// <summary>
    /// Gets whether [connection can allow multiple connection].
    /// </summary>
    public bool AllowMoreConnectable
    {
      // Always true; the actual capacity rules are in HasAssignMoreSensorLimitExceed.
      get { return true; }
    }

    /// <summary>
    /// Gets the order in which connection is to be displayed.
    /// </summary>
    public int Order
    {
      get
      {
        // Display order follows the detail info's connection number.
        return (int)SensorConnectionDetailInfo.SensorConnectionNumber;
      }
    }

    /// <summary>
    /// Unassigns the sensor sensor connection association.
    /// </summary>
    /// <param name="association">The association.</param>
    public void UnassignSensorSensorConnectionAssociation(SensorSensorConnectionAssociation association)
    {
        // The association's parent is cast to Sensor and unassigned through a command rather than
        // directly.
        UnassignItemCommand command = new UnassignItemCommand(this, (Sensor)association.BelridorParent);
        command.Execute();
    }
    #endregion IConnection

    #region IReconnect Members
    
    /// <summary>
    /// Reconnects the specified target.
    /// </summary>
    /// <param name="targetConnection">The target connection.</param>
    public ReConnectResult ReConnect(IConnection targetConnection)
    {
      // A target that is not a SensorConnection gets a default result, and no command runs.
      if (targetConnection is SensorConnection)
      {
        ReconnectSensorCommand command = new ReconnectSensorCommand(this, (SensorConnection)targetConnection);
        command.Execute();
        return command.ReConnectResult;
      }
      else
      {
        return new ReConnectResult();
      }
    }

    /// <summary>
    /// Reconnects the internal.
    /// </summary>
    /// <param name="targetSensorConnection">The target sensor connection.</param>
    internal ReConnectResult ReconnectInternal(SensorConnection targetSensorConnection)
    {
      // Swaps the first sensors of the two inputs. Source input 1 with A and target input 3 with B
      // end up as input 3 with A and input 1 with B. If the target is empty, A moves and the
      // source is left empty.
      SensorConnection sourceConnection = this;
      ReConnectResult result;

      Sensor sourceSensor = sourceConnection.GetAssignedSensors().FirstOrDefault();
      sourceSensor.ConnectionTypes.First();
      DomainDeviceBase sourceDevice = this.ConnectionOwner as DomainDeviceBase;
      DomainDeviceBase targetDevice = targetSensorConnection.ConnectionOwner as DomainDeviceBase;

      Sensor targetSensor = null;
      targetSensor = targetSensorConnection.GetAssignedSensors().FirstOrDefault();
      // Auto-save is disabled across the whole swap, so no save happens while a sensor is
      // unassigned.
      using (AutoSaveManager.Instance.DisableBlock())
      {
        UnassignSensorFromSensorConnection(sourceDevice, sourceConnection, sourceSensor);
        // After the unassign, the source connection is looked up again on its device by connection
        // number instead of reusing this instance.
        SensorConnection newSourceConnection = sourceDevice.GetSensorConnections().First(sc => sc.SensorConnectionNumber == this.SensorConnectionNumber);
        SensorConnection newTargetConnection = targetSensorConnection;

        if (targetSensor != null)
        {
          UnassignSensorFromSensorConnection(targetDevice, targetSensorConnection, targetSensor);
          // The target connection is looked up again by number after its sensor is removed. If the
          // target had no sensor, the original object is used.
          newTargetConnection = targetDevice.GetSensorConnections().First(sc => sc.SensorConnectionNumber == targetSensorConnection.SensorConnectionNumber);
        }
        // The source sensor is assigned to the target first, then the target's former sensor to
        // the source.
        targetDevice.AssignSensor(newTargetConnection, sourceSensor);
        if (targetSensor != null)
        {
          sourceDevice.AssignSensor(newSourceConnection, targetSensor);
        }
      }
      // The result reports the original source and target objects, not the connections found again
      // during the swap.
      result.SourceConnection = sourceConnection;
      result.TargetConnection = targetSensorConnection;
      return result;
    }

    /// <summary>
    /// Unassigns the sensor from sensor connection.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <param name="sensorConnection">The sensor connection.</param>
    /// <param name="sensor">The sensor.</param>
    private static void UnassignSensorFromSensorConnection(DomainDeviceBase device, SensorConnection sensorConnection, Sensor sensor)
    {
      SensorGroup sensorGroup = sensor.BelridorParent as SensorGroup;
      // For a group with secondary sensors, each secondary already assigned to an input on this
      // same device is unassigned first. The given sensor is unassigned last in every case.
      if (sensorGroup != null && sensorGroup.HasSecondarySensor)
      {//If its a sensor group, unassign associate sensors
        foreach (Sensor s in sensorGroup.GetChildSensors().
          Where(s => sensorGroup.IsSecondarySensor(s)
            && s.SensorConnectionAssignedTo != null
            && device == s.SensorConnectionAssignedTo.CommunicationsMasterDevice))
        {
          device.UnassignSensor(s.SensorConnectionAssignedTo, s);
        }
      }
      device.UnassignSensor(sensorConnection, sensor);
    }
    #endregion
    /// <summary>
    /// Determines whether EnclosureDevice photocell sensor is suppoted or not
    /// </summary>
    /// <remarks>
    /// For Pilula envelope, only "LCX" series enclosures has photocells. Other envelopes of same family device (LCJBX) doesn't have
    /// photocell associated with it.
    /// </remarks>
    /// <returns> TRUE if photocell is supported, otherwise false </returns>
    private bool IsEnclosureDevicePhotoCellSupported()
    {
      EnclosureDevice enclosureDevice = BelridorParent as EnclosureDevice;
      // The null-conditional reads make a model without EnclosureDeviceInfo count as unsupported
      // instead of throwing.
      return enclosureDevice != null &&
             (enclosureDevice.ModelInfo.EnclosureDeviceInfo?.EnclosureDeviceType == EnclosureDeviceType.LCX1 ||
             enclosureDevice.ModelInfo.EnclosureDeviceInfo?.EnclosureDeviceType == EnclosureDeviceType.LCX3);
    }
    /// <summary>
    /// Determines whether ControlStationDevice photocell sensor is supported or not
    /// </summary>
    /// <returns>TRUE if photocell is supported, otherwise false</returns>
    private bool IsControlStationDevicePhotoCellSupported()
    {
      var controlStationDevice = BelridorParent as ControlStationDevice;
     // For a control station parent, support follows only from whether its control station device
     // type is a wireless transmitter.
     return  controlStationDevice != null && controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsWirelessTransmitter();
    }
  } 
}
