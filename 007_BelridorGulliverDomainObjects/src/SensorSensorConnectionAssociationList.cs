/*
 * Holds the connection associations of one sensor or sensor group and fills itself on demand.
 * Fetch builds the list from memory when the cache knows this parent's associations. Otherwise it
 * reads them from the database, reusing any cached instance for each row. Owner list-changed
 * events are suppressed during either path.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System.Collections.Generic;

    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// container class for SensorSensorConnectionAssociation
    /// </summary>
    public class SensorSensorConnectionAssociationList : DomainObjectListBase<SensorSensorConnectionAssociation, SensorBase>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SensorSensorConnectionAssociationList"/> class.
        /// </summary>
        /// <param name="parent">the belridor parent of this list</param>
        /// <param name="listName">List name</param>
        public SensorSensorConnectionAssociationList(SensorBase parent, string listName)
            : base(parent, listName)
        {
            // Localised base name used when the list generates names for new items.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SENSOR_CONNECTION_1_BASE_NAME, null);
        }

        #endregion

        public SensorSensorConnectionAssociation AddNew(SensorConnection associatedSensorConnection)
        {
            SensorSensorConnectionAssociation sensorSensorConnectionAssociation = null;
            // The name comes from GetNextObjectName with argument 3, and the association is
            // parented to the list owner; it starts with no connection linked.
            sensorSensorConnectionAssociation = SensorSensorConnectionAssociation.Create(this.GetNextObjectName(3), this.OwnerOfTheList);

            // Adds the new association to this list, which is owned by the list's owner.
            base.Add(sensorSensorConnectionAssociation);

            return sensorSensorConnectionAssociation;
        }

        /// <summary>
        /// Method implementation using GetAllChildren and Cache.
        /// will create all the SensorSensorConnectionAssociation Objects if necessary. Also Adds all the 
        /// Objects loaded to the cache and to the list.
        /// </summary>
        public override void Fetch()
        {
            // List-changed events are silenced during loading and switched back on in both
            // branches.
            this.OwnerOfTheList.SuppressListChangedEvent = true;
            CacheGetAllChildrenResult allChildrenIds = Cache.GetCache().GetAllChildren(this.OwnerOfTheList.Id, ObjectType.SensorSensorConnectionAssociation);
            // Any status other than does-not-exist means the cache can build the list without a
            // database query.
            if (allChildrenIds.ChildrenCacheStatus != ObjectTypeLoadStatus.ObjectsDoNotExist)
            {
                this.CreateListFromMemory(allChildrenIds, new ObjectType[] { ObjectType.SensorSensorConnectionAssociation }, false);
                this.OwnerOfTheList.SuppressListChangedEvent = false;
                return;
            }
            else
            {
                using (IDBProvider sqlProvider = DataAccessManager.NewProjectProvider(@"sel_SensorSensorCnnAssn"))
                {
                    // Associations are selected by the owner's id.
                    sqlProvider.Add("@InpParentID", this.OwnerOfTheList.Id);
                    IBelridorDataReader temporaryReader = sqlProvider.ExecuteReader();
                    while (temporaryReader.Read())
                    {
                        // Each row goes through the cache-aware factory, so an association already
                        // loaded is reused rather than duplicated.
                        SensorSensorConnectionAssociation assemblySensorSensorConnectionAssociation = SensorSensorConnectionAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(temporaryReader);
                        base.Add(assemblySensorSensorConnectionAssociation);
                    }
                }
            }

            this.OwnerOfTheList.SuppressListChangedEvent = false;
        }
    }
}
