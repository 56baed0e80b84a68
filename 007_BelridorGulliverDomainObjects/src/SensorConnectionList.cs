/*
 * Holds the sensor connections owned by one device and loads them either from the in-memory cache
 * or from a stored procedure, after re-fetching the owning device by its kind. Fetch first
 * replaces OwnerOfTheList with a freshly fetched device of the matching kind. When that owner is
 * not new, FetchSensorConnectionList checks the cache for child connections before it queries the
 * database. AddNew and InsertNew both go through CreateSensorConnection, which maps a sensor type
 * to a connection object type and calls that type's factory. The extension methods classify a
 * Sensor from its type flags and its parent, and IsInFixtureSensor feeds both the RF occupancy
 * check and the thermostat check.
 */
using Autofac;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Utils = Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Windows;


namespace Belridor.Gulliver.DomainObjects
{
    /* Summary Description:
     * This file contains all of the methods that a sensorconnectionlist should have.
     */



    [BelridorLogging]
    class SensorConnectionList : DomainObjectListBase<SensorConnection, DomainDeviceBase>
    {
        /// <summary>
        /// Expression-bodied, so it reads the shared logger from BelridorLogging on every access
        /// rather than holding its own copy.
        /// </summary>
        private static ILogger<SensorConnectionList> Log => BelridorLogging<SensorConnectionList>.Log;

        private const string SensorConnectionString = "SensorConnection";
        /// <summary>
        /// Passed as an argument to the log message written when the owning device cannot be
        /// fetched.
        /// </summary>
        private const string OwnerOfTheListString = "OwnerOfTheList";


        /// <summary>
        /// Constructor for SensorConnectionList
        /// </summary>
        /// <param name="parent">The parent node of the originating device</param>
        /// <param name="listName">The name of the list</param>
        public SensorConnectionList(DomainDeviceBase parent, string listName) :
            base(parent, listName)
        {
            // The localized base name for new items; it is also passed into the unexpected-type
            // exceptions thrown while fetching.
            DefaultItemBaseName = stringManager.GetString(I18NStringKey.DYNAMIC_SENSORCONNECTION);
        }



        /**********************************************************************************************
         * public overridden methods
         *********************************************************************************************/
        #region public overridden methods


        /// <summary>
        /// Overrides the default implementation to fetch all sensorconnections related
        /// to the parent device.
        /// </summary>
        public override void Fetch()
        {
            // Reloads the owner through the fetch method for its own kind, so loading works
            // against a current instance; the five control-station-like kinds share
            // ControlStationDevice.Fetch, e.g. an owner of kind HYBRID_HOMEWORKS_RA3_PROCESSOR is
            // reloaded by ControlStationDevice.Fetch(Id).
            switch (OwnerOfTheList.ObjectType)
            {
                case ObjectType.ControlStationDevice:
                case ObjectType.MASTER_CONTROL_DEVICE:
                case ObjectType.HYBRID_HOMEWORKS_RA3_PROCESSOR:
                case ObjectType.HYBRID_HOMEWORKS_HW_PROCESSOR:
                case ObjectType.CCONTROL_STATION_DEVICE:

                    OwnerOfTheList = ControlStationDevice.Fetch(OwnerOfTheList.Id);
                    break;

                case ObjectType.EnclosureDevice:

                    OwnerOfTheList = EnclosureDevice.Fetch(OwnerOfTheList.Id);
                    break;

                case ObjectType.ThirdPartyDevice:

                    OwnerOfTheList = ThirdPartyDevice.FetchThirdPartyDevice(OwnerOfTheList.Id);
                    break;

                case ObjectType.BelridorConnectBridge:
                    {
                        OwnerOfTheList = BelridorConnectBridge.FetchBelridorConnectBridge(OwnerOfTheList.Id);
                    }
                    break;

                case ObjectType.Processor:

                    OwnerOfTheList = Processor.FetchProcessor(OwnerOfTheList.Id);
                    break;

                default:   
                    // Any other owner kind throws before anything is loaded, so the list keeps
                    // whatever it already held.
                    throw new BelridorInvalidArgumentException(I18NStringKey.EXCEPTION_ERSE_UNEXPECTED_OBJECT_TYPE, OwnerOfTheList.ObjectType, DefaultItemBaseName);
            }


            // A new owner has not been stored yet, so there is nothing to load; the check reads
            // IsNew on the re-fetched owner, not the one the list started with.
            if (!OwnerOfTheList.IsNew)
            {        
                FetchSensorConnectionList(OwnerOfTheList.Id, OwnerOfTheList.ObjectType);
            }
        }

        #endregion

        /**********************************************************************************************
         * private methods
         *********************************************************************************************/
        #region private methods

        private void FetchSensorConnectionList(uint parentDeviceId, ObjectType parentDeviceType)
        {
            //Determines if the children sensorconnections are cached
            var getAllChildren = Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, SensorConnection.AvailableSensorConnectionTypes);

            //child sensorConnections are Cached, create this list instance using cached items  
            if (getAllChildren.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {                
                // Any status other than NOT_LOADED means the children are known to the cache, so
                // the list is built from the cached items with their attributes and the database
                // is never queried; the cache lookup uses OwnerOfTheList.Id, which equals
                // parentDeviceId when called from Fetch.
                CreateListFromMemory(getAllChildren, 
                    SensorConnection.AvailableSensorConnectionTypes.ToArray());
            }
            //child sensorconnections aren't cached, create this list instance from the database.
            else if (!OwnerOfTheList.IsNew)
            {
                // The stored procedure is keyed by both the device id and its type; the using
                // block disposes the provider on every exit, including the early return when the
                // owner is missing.
                using (IDBProvider aSPAdapter = DataAccessManager.NewProjectProvider("sel_SensorConnectionsInDevice"))
                {
                    aSPAdapter.Add("@InpParentDeviceID", parentDeviceId);
                    // The type is sent as its ushort value, so the stored procedure sees the
                    // numeric enum value rather than its name.
                    aSPAdapter.Add("@InpParentDeviceType", (ushort)parentDeviceType);
                    IBelridorDataReader aReader = aSPAdapter.ExecuteReader();
                    
                    // The owner is fetched a second time by id and kind; this switch has no case
                    // for kinds outside the five groups, and its default reports the type of the
                    // owner held before this fetch.
                    switch (parentDeviceType)
                    {
                        case ObjectType.ControlStationDevice:
                        case ObjectType.MASTER_CONTROL_DEVICE:
                        case ObjectType.HYBRID_HOMEWORKS_RA3_PROCESSOR:
                        case ObjectType.HYBRID_HOMEWORKS_HW_PROCESSOR:
                        case ObjectType.CCONTROL_STATION_DEVICE:

                            OwnerOfTheList = ControlStationDevice.Fetch(parentDeviceId);
                            break;

                        case ObjectType.ThirdPartyDevice:

                            OwnerOfTheList = ThirdPartyDevice.FetchThirdPartyDevice(parentDeviceId);
                            break;

                        case ObjectType.EnclosureDevice:

                            OwnerOfTheList = EnclosureDevice.Fetch(parentDeviceId);
                            break;

                        case ObjectType.Processor:

                            OwnerOfTheList = Processor.FetchProcessor(parentDeviceId);
                            break;

                        case ObjectType.BelridorConnectBridge:
                            OwnerOfTheList = BelridorConnectBridge.FetchBelridorConnectBridge(parentDeviceId);
                            break;

                        default:
                            throw new BelridorInvalidArgumentException(I18NStringKey.EXCEPTION_ERSE_UNEXPECTED_OBJECT_TYPE, OwnerOfTheList.ObjectType, DefaultItemBaseName);
                     }

                    // A fetch that finds no device leaves OwnerOfTheList null; the miss is logged
                    // at information level and no rows are read, so the list is left unchanged.
                    if (OwnerOfTheList == null)
                    {
                        Log.LogInformation(stringManager.GetString(I18NStringKey.EXCEPTION_LIST_OWNER_NOT_FOUND, 
                            "148", parentDeviceId, parentDeviceType, OwnerOfTheListString));
                        return;
                    }

                    // Change notifications on the owner are held off while rows are added one at a
                    // time, and turned back on once the reader is exhausted, so listeners are not
                    // notified for each row.
                    OwnerOfTheList.SuppressListChangedEvent = true;

                    //loop through sensorconnections
                    while (aReader.Read())
                    {
                        //Create sensorconnection from a record                    
                        SensorConnection aSensorConnection = SensorConnection.CreateNewIfNotInCacheElseReturnCachedVersion( aReader );

                        // Each row becomes either a new connection or the instance already in the
                        // cache, and is appended in the order the reader returns rows.
                        base.Add(aSensorConnection);
                    }

                    OwnerOfTheList.SuppressListChangedEvent = false;
                } 
            }
        }

        /// <summary>
        /// Creates a new sensorconnection and adds to the end of the sensorconnection list
        /// </summary>
        public SensorConnection AddNew(SensorConnectionDetailInfo detailInfo)
        {
            // The name comes from GetNextObjectName and the sensor type from the detail info's
            // default, so callers only supply the detail info.
            SensorConnection aSensorConnection =
                CreateSensorConnection(GetNextObjectName(3), detailInfo.DefaultSensorType, detailInfo,
                    OwnerOfTheList);

            // When the factory gives back null the list is left unchanged and the caller receives
            // null; unknown types never get this far because CreateSensorConnection throws for
            // them.
            if (aSensorConnection != null)
            {
                base.Add(aSensorConnection);
            }

            return aSensorConnection;
        }

        /// <summary>
        /// Creates a new sensorconnection and adds it at the passed the location in the list
        /// </summary>
        /// <param name="index">The index at which the new sensorconnection is to be inserted</param>
        /// <param name="name">The name of the sensorconnection to be inserted</param>
        /// <param name="sensorType">The sensorconnection type to be inserted</param>
        /// <param name="detailInfo">Detail information on the new Sensor Connection</param>
        public SensorConnection InsertNew(int index, string name, SensorTypes sensorType, SensorConnectionDetailInfo detailInfo)
        {
            // Unlike AddNew, the caller picks the name and sensor type, which need not match
            // detailInfo.DefaultSensorType; the index is passed straight to base.Insert.
            SensorConnection aSensorConnection = CreateSensorConnection(name, sensorType, detailInfo, OwnerOfTheList);
            
	        if (aSensorConnection != null)
            {
                base.Insert(index, aSensorConnection);
            }

            return aSensorConnection;
        }

        /// <summary>
        /// Create an instancce of a specific sensor connection type based on information 
        /// derived from the passed sensor type.
        /// </summary>
        /// <param name="name">The name of the sensorconnection to be created</param>
        /// <param name="sensorType">The sensorconnection type to be created</param>
        /// <param name="detailInfo">Detail information of the sensor connection</param>
        /// <param name="ownerOfTheList">The owner of the list</param>
        /// <returns>SensorConnection</returns>
        public SensorConnection CreateSensorConnection(string name, SensorTypes sensorType, 
            SensorConnectionDetailInfo detailInfo, DomainDeviceBase ownerOfTheList)
        {
            // Two steps pick the concrete class: the sensor type is first mapped to a connection
            // object type, then the switch calls that type's factory, e.g. a sensor type that maps
            // to PICO_SENSOR_CONNECTION is built by PicoSensorConnection.Create with the same
            // name, detail info and owner.
            ObjectType anObjectType = Sensor.GetSensorConnectionObjectType(sensorType);
            
            switch (anObjectType)
            {
                case ObjectType.InfraredSensorConnection:
                
                    return InfraredSensorConnection.Create(name, detailInfo, ownerOfTheList);

                case ObjectType.DaylightingSensorConnection:

                    return DaylightingSensorConnection.Create(name, detailInfo, ownerOfTheList);

                case ObjectType.ContactClosureInputSensorConnection:

                    return ContactClosureInputSensorConnection.Create(name, detailInfo, ownerOfTheList);

                case ObjectType.RFDaylightingSensorConnection:

                    return RFDaylightingSensorConnection.Create(name, detailInfo, ownerOfTheList);

                case ObjectType.RFShadowSensorConnection:

                    return RFShadowSensorConnection.Create(name, detailInfo, ownerOfTheList);

                case ObjectType.RFOccupancyVacancySensorConnection:

                    return RFOccupancyVacancySensorConnection.Create(name, detailInfo, ownerOfTheList);

                case ObjectType.PicoSensorConnection:

                    return PicoSensorConnection.Create(name, detailInfo, ownerOfTheList);

                case ObjectType.RFTemperatureSensorConnection:

                    return RFTemperatureSensorConnection.Create(name, detailInfo, ownerOfTheList);

                case ObjectType.HumiditySensorConnection:

                    return HumiditySensorConnection.Create(name, detailInfo, ownerOfTheList);
 
                case ObjectType.QSTemperatureSensorConnection:

                    return QSTemperatureSensorConnection.Create(name, detailInfo, ownerOfTheList);

                case ObjectType.OccupancyVacancySensorConnection:

                    return OccVacSensorConnection.Create(name, detailInfo, ownerOfTheList);

                default:
                    // An object type with no case here throws, so AddNew and InsertNew add nothing
                    // for it.
                    throw new BelridorInvalidArgumentException(I18NStringKey.EXCEPTION_LSEC_INVALID_OBJECT_TYPE, anObjectType);
            }
        }

        #endregion

    }//end of class sensorconnectionlist


    // ===========================================================
    // Sensor connection extension methods
    // ===========================================================
    /// <summary>
    /// Methods to help determine sensor type
    /// </summary>
    public static class SensorExtensionMethods
    {
        /// <summary>
        /// Indicates if this sensor type is an RF Occupancy Vacancy Sensor
        /// </summary>
        /// <param name="sensor">The sensor of interest</param>
        /// <returns>Returns true if the sensor is an RF Occupancy Vacancy sensor</returns>
        public static bool IsRFOccVacSensor(this Sensor sensor)
        {
            // A sensor inside a fixture counts as RF occupancy/vacancy even when its type flags do
            // not say so.
            return sensor.SensorInfo.SensorTypes.IsRFOccVacSensorType() || IsInFixtureSensor(sensor);
        }

        /// <summary>
        /// Indicates if this sensor is a Wired Occupancy Vacancy sensor type
        /// </summary>
        /// <param name="sensor">The sensor of interest</param>
        /// <returns>Returns true if the sensor is a wired Occupany Vacancy sensor</returns>
        public static bool IsWiredOccVacSensor(this Sensor sensor)
        {
            // Either flag is enough, and combined flag values count as well; in-fixture sensors
            // are not excluded, so a sensor can test true both here and in IsRFOccVacSensor.
            return sensor.SensorInfo.SensorTypes.HasFlag(SensorTypes.Infrared) || sensor.SensorInfo.SensorTypes.HasFlag(SensorTypes.OccupancyVacancy);
        }

        /// <summary>
        /// Indicates if this sensor is of a Wired Temperature Sensor type
        /// </summary>
        /// <param name="sensor">The sensor of interest</param>
        /// <returns>Returns true if the sensor is a wired temperature sensor</returns>
        public static bool IsThermostatSensor(this Sensor sensor)
        {
            // Needs the TEMPERATURE flag and a parent that is not a fixture, e.g. a temperature
            // sensor whose parent is an enclosure supporting local occupancy returns false.
            return sensor.SensorInfo.SensorTypes.HasFlag(SensorTypes.Temperature) && !IsInFixtureSensor(sensor);
        }

        /// <summary>
        /// Indicates if this sensor is an integrated sensor
        /// </summary>
        /// <param name="sensor">The sensor of interest</param>
        /// <returns>Returns true if the sensor is integrated</returns>
        public static bool IsInFixtureSensor(this Sensor sensor)
        {
            // The pattern match fails for any parent that is not an EnclosureDevice, null
            // included, so only enclosures whose device class type supports local occupancy return
            // true.
            return sensor.BelridorParent is EnclosureDevice device && device.DeviceClassType.IsLocalOccupancySupported();
        }
    }
}
