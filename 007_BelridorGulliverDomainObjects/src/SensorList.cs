/*
 * Holds the sensors that belong to a device or group, loads them from the cache or the project
 * database, and creates new sensors with names drawn from their model. Fetch first replaces the
 * owner with a freshly fetched object of the right kind, then FetchSensorList prefers the cache's
 * child list and only queries the database when the cache has nothing and the owner is saved. The
 * AddNew and InsertNew overloads differ in how the name and sensor number are chosen, and
 * CreateSensor picks the occupancy sensor type when the sensor info calls for it. Every insert
 * passes through InsertItem, which drops null items.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.PCDesigner.DatabaseAccessServices.BelridorDBSchema;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// SensorList is a collection of Sensor objects.
    /// </summary>
    internal class SensorList : DomainObjectListBase<Sensor, ProjectDomainObjectBase>
    {
        /// <summary>
        /// Constructor for the Sensor List.
        /// </summary>
        /// <param name="parent">owner of the list.</param>
        /// <param name="listName">name of the list.</param>
        public SensorList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            // The base name is a localized string, so generated sensor names follow the current
            // language.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Sensor, null);
        }

        /// <summary>
        /// Loads all sensors acting as children for their containers.
        /// </summary>
        public override void Fetch()
        {
            // Only the owner types listed below load sensors; for any other type the owner is left
            // as is and nothing is loaded.
            bool fetchSensorList = false;
                // Each case replaces the owner with the object returned by that type's fetch for
                // the same id, so the later steps use it rather than the original reference.
                switch (this.OwnerOfTheList.ObjectType)
            {
                case ObjectType.SensorGroup:
                    this.OwnerOfTheList = SensorGroup.Fetch(this.OwnerOfTheList.Id);
                    fetchSensorList = true;
                    break;
                case ObjectType.ThirdPartyDevice:
                    this.OwnerOfTheList = ThirdPartyDevice.FetchThirdPartyDevice(this.OwnerOfTheList.Id);
                    fetchSensorList = true;
                    break;
                case ObjectType.EnclosureDevice:
                    this.OwnerOfTheList = EnclosureDevice.Fetch(this.OwnerOfTheList.Id);
                    fetchSensorList = true;
                    break;
                // These four owner types all go through ControlStationDevice.Fetch.
                case ObjectType.ControlStationDevice:
                case ObjectType.ControlStationGroup:
                case ObjectType.EnclosureGroup:
                case ObjectType.UscmGroup:
                    this.OwnerOfTheList = ControlStationDevice.Fetch(this.OwnerOfTheList.Id);
                    fetchSensorList = true;
                    break;
            }

            if (fetchSensorList)
            {
                // The id and type are read from the replaced owner, and both are passed on to the
                // query.
                this.FetchSensorList(this.OwnerOfTheList.Id, this.OwnerOfTheList.ObjectType);
            }
        }

        /// <summary>
        /// Calls necessary methods to retrieve sensors either from cache or from database.
        /// </summary>
        /// <param name="parentId">Id of parent representing the list.</param>
        /// <param name="parentType">Object type for the container owning the list.</param>
        private void FetchSensorList(uint parentId, ObjectType parentType)
        {
            // Events stay suppressed on both the cache and the database path and are turned back
            // on after either finishes.
            this.OwnerOfTheList.SuppressListChangedEvent = true;
            // The cache is asked for the owner's children of every sensor object type at once.
            CacheGetAllChildrenResult cacheGetAllChildrenResult = Cache.GetCache().GetAllChildren(this.OwnerOfTheList.Id, Sensor.AvailableSensorObjectTypes);

            //
            // If we have the list cached, create objects from the cached version of the list.
            //
            if (cacheGetAllChildrenResult.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                // Any status other than AllObjectsNotLoaded means the cache holds these children, so
                // the list is built from memory and the database is not queried.
                this.CreateListFromMemory(cacheGetAllChildrenResult, Sensor.AvailableSensorObjectTypes.ToArray(), false);
            }
            else if (!this.OwnerOfTheList.IsNew)    // If the list is not cached and the parent exists in the database.
            {
                // Reached only when the cache has nothing and the owner is saved; for a new owner
                // with nothing cached the list is left untouched.
                using (IDBProvider provider = DataAccessManager.NewProjectProvider(ProcedureTable.SelectSensorInDeviceProcedure))
                {
                    provider.Add(SensorTable.InpParentIDKey, parentId);
                    // The parent type is sent as a short alongside the parent id.
                    provider.Add(SensorTable.InpParentTypeKey, (short)parentType);

                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        //
                        // CreateNewIfNotInCacheElseReturnCachedVersion reads all the child objects of the sensors 
                        // in the list and cache them.
                        //
                        Sensor outObject = Sensor.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Null results and sensors whose parent is not this owner are skipped, so
                        // only direct children are added.
                        if (outObject != null && outObject.BelridorParent.Equals(this.OwnerOfTheList))
                        {
                            this.Add(outObject);
                        }
                    }
                }
            }

            this.OwnerOfTheList.SuppressListChangedEvent = false;
        }

        /// <summary>
        /// This method creates a new item of type Sensor, and adds the
        /// newly created item to this list. The default name of this object will be 
        /// retrieved from and must be set in the constructor.
        /// </summary>
        /// <param name="modelInfo">instance of the modelInfo to be used when creating a sensor.</param>
        /// <returns>returns the newly created item.</returns>
        public Sensor AddNew(ModelInfo modelInfo)
        {
            // Without model info the sensor number is 0; with it, the number comes from the first
            // sensor info, so a given model must list at least one.
            uint sensorNumber = 0;
            if (modelInfo != null)
            {
                sensorNumber = modelInfo.SensorInfoList[0].SensorNumber;
            }

            // The generated name uses the same model and sensor number as the sensor, with 3 as
            // the number length.
            Sensor item = Sensor.Create(this.GetNextObjectName(3, modelInfo, sensorNumber), modelInfo, sensorNumber, this.OwnerOfTheList);
            this.Add(item);
            return item;
        }

        /// <summary>
        /// This method creates a new item of type Sensor with provided modelInfo,
        /// and adds the newly created item to this list. 
        /// </summary>  
        /// <param name="modelInfo">instance of the modelInfo to be used when creating a sensor.</param>
        /// <param name="sensorNumber">Sensor number of particular model Info.</param>
        /// <returns>returns the newly created item.</returns>
        public Sensor AddNew(ModelInfo modelInfo, uint sensorNumber)
        {
            // Unlike the other overload, the caller picks the sensor number, so any of a model's
            // sensors can be created.
            Sensor item = Sensor.Create(this.GetNextObjectName(3, modelInfo, sensorNumber), modelInfo, sensorNumber, this.OwnerOfTheList);
            this.Add(item);
            return item;
        }

        /// <summary>
        /// Inserts a new Sensor with given modelInfo at the given index.
        /// </summary>
        /// <param name="index">The index at which the new object is to be inserted.</param>
        /// <param name="modelInfo">instance of the modelInfo to be used when creating a sensor.</param>
        /// <returns>returns the newly created item.</returns>
        public Sensor InsertNew(int index, ModelInfo modelInfo)
        {
            uint sensorNumber = 0;
            if (modelInfo != null)
            {
                sensorNumber = modelInfo.SensorInfoList[0].SensorNumber;
            }

            // Same number and name rules as AddNew(ModelInfo), but the item goes in at the given
            // index instead of the end.
            Sensor item = Sensor.Create(this.GetNextObjectName(3, modelInfo, sensorNumber), modelInfo, sensorNumber, this.OwnerOfTheList);
            this.Insert(index, item);
            return item;
        }

        /// <summary>
        /// This method creates a new item of type Sensor, and adds the
        /// newly created item to this list.
        /// </summary>
        /// <param name="name">Name of the object to be created.</param>
        /// <param name="modelInfo">instance of the modelInfo to be used when creating a sensor.</param>
        /// <param name="sensorInfo">instance of the sensorInfo to be used when creating a sensor.</param>
        /// <returns>returns the newly created item.</returns>
        public Sensor AddNew(string name, ModelInfo modelInfo, SensorInfo sensorInfo)
        {
            // The name comes from the caller, and the sensor number and sensor type come from
            // sensorInfo.
            Sensor item = this.CreateSensor(name, modelInfo, sensorInfo);
            this.Add(item);
            return item;
        }

        /// <summary>
        /// This method creates a new item of type Sensor, and adds the
        /// newly created item to this list.
        /// </summary>
        /// <param name="name">Name of the object to be created.</param>
        /// <param name="modelInfo">instance of the modelInfo to be used when creating a sensor.</param>
        /// <returns>returns the newly created item.</returns>
        public Sensor AddNew(string name, ModelInfo modelInfo)
        {
            uint sensorNumber = 0;
            if (modelInfo != null)
            {
                sensorNumber = modelInfo.SensorInfoList[0].SensorNumber;
            }

            // The caller's name is used unchanged; only the sensor number is derived from the
            // model.
            Sensor item = Sensor.Create(name, modelInfo, sensorNumber, this.OwnerOfTheList);
            this.Add(item);
            return item;
        }

        /// <summary>
        /// Inserts a new Sensor with given modelInfo at the given index.
        /// </summary>
        /// <param name="index">The index at which the new object is to be inserted.</param>
        /// <param name="name">Name for the object to be inserted.</param>
        /// <param name="modelInfo">instance of the modelInfo to be used when creating a sensor.</param>
        /// <returns>returns the newly created item.</returns>
        public Sensor InsertNew(int index, string name, ModelInfo modelInfo)
        {
            uint sensorNumber = 0;
            if (modelInfo != null)
            {
                sensorNumber = modelInfo.SensorInfoList[0].SensorNumber;
            }

            // Same as AddNew(string, ModelInfo), but placed at the given index.
            Sensor item = Sensor.Create(name, modelInfo, sensorNumber, this.OwnerOfTheList);
            this.Insert(index, item);
            return item;
        }

        /// <summary>
        /// Gets the next object name for a given model info.
        /// </summary>
        /// <param name="numberLength">Length of the number in the name.</param>
        /// <param name="modelInfo">Model info of the object.</param>
        /// <param name="sensorNumber">Sensor number of the object.</param>
        /// <returns>Name of the object.</returns>
        private string GetNextObjectName(int numberLength, ModelInfo modelInfo, uint sensorNumber)
        {
            // The base name depends on the model, the localized default name and the sensor
            // number; the inherited overload then appends a number of the given length.
            string baseName = SensorBase.GetBaseName(modelInfo, this.DefaultItemBaseName, sensorNumber);
            return this.GetNextObjectName(baseName, numberLength);
        }

        /// <summary>
        /// Inserts a new item into the list at the specified index.
        /// Overriden to handle object type and collection.
        /// </summary>
        /// <param name="index">Index where the item is to be inserted.</param>
        /// <param name="sensor">Object to be inserted.</param>
        protected override void InsertItem(int index, Sensor sensor)
        {
            // A null sensor is dropped without being added or reported.
            if (sensor == null)
            {
                return;
            }

            List<DaylightingRegion> daylitRegionsForElimination = new List<DaylightingRegion>();
            Sensor laDaylightingSensor = null;
            if (sensor.ObjectType == ObjectType.DaylightingSensor)
            {
                laDaylightingSensor = sensor;
                if (laDaylightingSensor.BelridorParent.ObjectType == ObjectType.Link)
                {
                    foreach (DaylightingRegion daylitRegion in laDaylightingSensor.DaylightingRegionsAssignedTo)
                    {
                        if (daylitRegion.BelridorParent.Id == sensor.BelridorParent.Id)
                        {
                            daylitRegionsForElimination.Add(daylitRegion);
                        }
                    }
                }
            }

            // The base insertion runs for every non-null sensor, whatever its type or parent.
            base.InsertItem(index, sensor);
        }

        #region CreateSensor
        /// <summary>
        /// Creates the sensor.
        /// </summary>
        /// <param name="name">Name of the object to be created.</param>
        /// <param name="modelInfo">instance of the modelInfo to be used when creating a sensor.</param>
        /// <param name="sensorInfo">instance of the sensorInfo to be used when creating a sensor.</param>
        /// <returns>Created sensor object.</returns>
        private Sensor CreateSensor(string name, ModelInfo modelInfo, SensorInfo sensorInfo)
        {
            Sensor sensor;
            // Sensor info whose types count as occupancy or vacancy gets an OccupancySensor, and
            // all others get a plain Sensor; sensorInfo must not be null, since its types are read
            // first.
            if (sensorInfo.SensorTypes.IsOccVacSensor())
            {
                sensor = OccupancySensor.Create(name, modelInfo, sensorInfo.SensorNumber, this.OwnerOfTheList);
            }
            else
            {
                sensor = Sensor.Create(name, modelInfo, sensorInfo.SensorNumber, this.OwnerOfTheList);
            }

            return sensor;
        }
        #endregion
    }
}
