/*
 * Manages the single Sensor child of a device. Fetch first asks the cache whether the device's
 * sensor children are already known; only when they are not loaded does it query the database by
 * parent id and type. SetNew and ReplaceNew both build a sensor from a ModelInfo with the holder's
 * default name, and differ only in whether it is attached with Set or with Replace.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using Infrastructure.CachingFramework;
    using Infrastructure.DatabaseFramework;
    using Infrastructure.DomainObjectFramework;
    using Infrastructure.ExceptionFramework;
    using InfoObjects.ModelInfo;
    using PCDesigner.DatabaseAccessServices;


    /// <summary>
    /// Concrete implementation of the CLass that holds a reference to a Sensor as a SingleChild of a DomainDevice
    /// Overrides the Fetch method of the base class and adds SetNew and ReplaceNew methods to customize this behavior.
    /// </summary>
    internal class SensorSingleChild : DomainObjectSingleChildBase<Sensor, DomainDeviceBase>
    {
        #region Constructor

        /// <summary>
        /// parameterized constructor
        /// </summary>
        public SensorSingleChild(DomainDeviceBase parent, string defaultName)
            : base(parent, defaultName)
        {
        }


        #endregion Constructor

        #region Fetch Methods

        /// <summary>
        /// Overridden to fetch the Sensor from the DB.
        /// </summary>
        public override void Fetch()
        {
            // check if cache has the only child if yes, then cache know all the child so just return it. 
            CacheGetAllChildrenResult children = Cache.GetCache().GetAllChildren(Owner.Id, ObjectType.Sensor);
            // Any status other than AllObjectsNotLoaded means the cache holds the full child list, so the
            // database is not queried even if that list is empty.
            if (children.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                if (children.ChildIdCollection != null && children.ChildIdCollection.Count > 0)
                {
                    // Only the first child id is used, since a device carries a single sensor.
                    IDomainObject objSensor = Cache.GetCache().Get(ObjectType.Sensor, children.ChildIdCollection[0]);
                    // A sensor that is marked deleted is not attached, so the holder stays empty.
                    if (!objSensor.IsDeleted)
                    {
                        Set((Sensor)objSensor);
                    }
                }
            }
            else
            {
                // New owners have nothing in the database yet, so nothing is loaded for them.
                if (!Owner.IsNew)
                {
                    using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_SensorInDevice"))
                    {
                        db.Add("@InpParentID", new uint?(Owner.Id));
                        // The query is filtered by both parent id and parent type.
                        db.Add("@InpParentType", new ushort?((ushort)Owner.ObjectType));
                        // fetch from the db...
                        bool previousSuppress = Owner.SuppressListChangedEvent;
                        try
                        {
                            IBelridorDataReader reader = db.ExecuteReader();
                            Owner.SuppressListChangedEvent = true;
                            // Only the first row is used; a cached sensor with the same id takes
                            // priority over the row.
                            if (reader.Read())
                            {
                                Sensor objSensor = Sensor.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                                this.Set(objSensor);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception from the query is caught here, and Fetch returns
                            // without attaching a sensor.
                            string d = ex.Message;
                        }
                        finally
                        {
                            // The flag is restored to its earlier value.
                            Owner.SuppressListChangedEvent = previousSuppress;
                        }
                    }
                }
            } // no more child in cache just exit

        }

        #endregion Fetch Methods

        #region SetNew Method

        /// <summary>
        /// Overridden to Create New Sensor.
        /// </summary>
        /// <param name="modelInfo">ModelInfo for sensor</param>       
        /// <returns>Newly added Sensor</returns>
        public Sensor SetNew(ModelInfo modelInfo)
        {
            // A newly created sensor is built and attached, with the owner as its parent.
            Sensor objSensor = Sensor.Create(this.DefaultName, modelInfo, 0, Owner);
            this.Set(objSensor);

            return objSensor;
        }

        #endregion SetNew Method

        #region ReplaceNew Method
        /// <summary>
        /// Replace the sensor's model info with new sensor's model info
        /// </summary>
        public Sensor ReplaceNew(ModelInfo modelInfo)
        {
            Sensor objSensor = Sensor.Create(this.DefaultName, modelInfo, 0, Owner);
            // Replace is used in place of Set, handing the exchange of the existing sensor to the
            // base class.
            this.Replace(objSensor);

            return objSensor;
        }
        #endregion
    }
}
