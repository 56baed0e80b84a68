/*
 * Maps one design object, identified by its 4-byte object ID and object type, to one or more
 * MyProjects items. Each item is a MyProjectItemDetail with its own detail Guid, a meta data
 * string and an optional MyProjects object Guid. The map keeps a list of details and resolves its
 * owner domain object lazily, only when a write or update first needs it. Fetch rebuilds a map
 * from all rows stored for an object ID, Write stores each detail against the owner, and the
 * Update methods change a detail in memory and mark the owner dirty. Lookups by meta data treat a
 * single-detail map specially: its one detail answers every meta data value.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The object that binds the system to the MyProjects. The system has a 4 byte Id, wich is much smaller than the Guid that My Projects uses.
    /// The binding uses both the 4 byte object ID and the ObjectType.
    /// </summary>

    public class MyProjectItemDetail
    {
        /// <summary>
        /// Gets the myprojects meta data.
        /// </summary>
        /// <value>
        /// The meta data.
        /// </value>
        public string MetaData { get; internal set; }

        /// <summary>
        /// Gets the my project item identifier.
        /// </summary>
        /// <value>
        /// My Project item identifier.
        /// </value>
        public Guid MyProjectItemDetailId { get; private set; }

        /// <summary>
        /// Gets or sets the certified object identifier.
        /// </summary>
        /// <value>
        /// The certified object identifier.
        /// </value>
        public Guid? MyProjectObjectId { get; internal set; }

        /// <summary>
        /// Gets the line item number in MyProjects.
        /// </summary>
        /// <value>
        /// The line item number.
        /// </value>
        public int LineItemNumber { get; private set; }

        /// <summary>
        /// Gets the device type in MyProjects.
        /// </summary>
        /// <value>
        /// The device type.
        /// </value>
        public string DeviceType { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MyProjectItemDetail"/> class.
        /// </summary>
        /// <param name="metaData">The myprojects meta data.</param>
        /// <param name="myProjectObjectId">myProject object identifier.</param>
        public MyProjectItemDetail(string metaData, Guid? myProjectObjectId)
            : this(Guid.NewGuid(), metaData, myProjectObjectId)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MyProjectItemDetail"/> class.
        /// </summary>
        /// <param name="myProjectItemId">My Project item identifier.</param>
        /// <param name="metaData">The myprojects meta data.</param>
        /// <param name="myProjectObjectId">myProject object identifier.</param>
        public MyProjectItemDetail(Guid myProjectItemId, string metaData, Guid? myProjectObjectId)
        {
            // The detail Guid identifies this entry; the two-argument constructor creates a fresh
            // one with Guid.NewGuid, while Fetch passes the stored one back in.
            MyProjectItemDetailId = myProjectItemId;
            MetaData = metaData;
            MyProjectObjectId = myProjectObjectId;
        }

        /// <summary>
        /// Writes this instance to the database.
        /// </summary>
        /// <param name="domainObject">The domain object.</param>
        internal void Write(DomainObjectBase domainObject)
        {
            // Nothing is written when the owner is null or no MyProjects object Guid is set yet,
            // so a detail that carries only meta data stays in memory until a Guid is assigned.
            if (domainObject != null && MyProjectObjectId != null)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("insertUpdate_MyProjectObjectsMap"))
                {
                    dbProvider.Add("@ObjectID", domainObject.Id);
                    // The object type is stored as its ushort value, the same form the map keeps
                    // in its ObjectType property.
                    dbProvider.Add("@ObjectType", (ushort)domainObject.ObjectType);
                    dbProvider.Add("@MyProjectItemDetailId", MyProjectItemDetailId);
                    dbProvider.Add("@MetaData", MetaData);
                    dbProvider.Add("@MyProjectObjectId", MyProjectObjectId.Value);
                    dbProvider.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Fetches the objectId, object type and myprojects object id.
        /// </summary>
        /// <param name="dataReader">The BelridorDataReader.</param>
        /// <returns>MyProjects object.</returns>
        public static MyProjectItemDetail Fetch(PCDesigner.DatabaseAccessServices.IBelridorDataReader dataReader)
        {
            MyProjectItemDetail externalDatabaseItem = null;

            // A null reader gives null instead of throwing.
            if (dataReader != null)
            {
                // Reads only the current row; the caller owns the Read loop. MetaData comes back
                // as a non-null string, and the meta data lookups call Equals on it.
                externalDatabaseItem = new MyProjectItemDetail(
                                                dataReader.GetGuid("MyProjectItemDetailId"),
                                                dataReader.GetNotNullString("MetaData"),
                                                dataReader.GetGuid("MyProjectObjectId"));
            }

            return externalDatabaseItem;
        }

        /// <summary>
        /// Sets the LineItemNumber in MyProjects.
        /// </summary>
        /// <param name="lineItemNumber">The LineItemNumber.</param>
        public void SetLineItemNumber(int lineItemNumber)
        {
            // LineItemNumber and DeviceType are held in memory only; neither Write nor Fetch reads
            // or stores them.
            this.LineItemNumber = lineItemNumber;
        }

        /// <summary>
        /// Sets the Device Type in MyProjects.
        /// </summary>
        /// <param name="deviceType">The Device Type.</param>
        public void SetDeviceType(string deviceType)
        {
            this.DeviceType = deviceType;
        }
    }

    public class MyProjectItemsToDomainObjectMap
    {
        /// <summary>
        /// Local storage for the object that the MyProjects identifier matches
        /// </summary>
        private readonly Lazy<DomainObjectBase> ownerDomainObject;
        /// <summary>
        /// Null until first needed: the constructor fills it only when a Guid or meta data is
        /// given, and the MyProjectItemDetails property creates an empty list otherwise.
        /// </summary>
        private List<MyProjectItemDetail> myProjectItemDetails;

        /// <summary>
        /// Gets the owner domain object that the ObjectId and ObjectType point to.
        /// </summary>
        /// <value>
        /// The owner domain object.
        /// </value>
        DomainObjectBase OwnerDomainObject
        {
            get
            {
                // The first access runs DomainObjectUtilities.GetDomainObject, and Lazy returns
                // that same result, including null, on every later access.
                return this.ownerDomainObject.Value;
            }
        }

        /// <summary>
        /// Gets the object ID (4 byte).
        /// </summary>
        /// <value>
        /// The object ID.
        /// </value>
        public uint ObjectID { get; private set; }

        /// <summary>
        /// Gets the type of the object under My Projects.
        /// </summary>
        /// <value>
        /// The type of the object.
        /// </value>
        public ushort ObjectType { get; private set; }

        /// <summary>
        /// Gets or sets the certified object identifier. For default product, this will map to Certified Id in My Projects.
        /// For other easy jobs, this will map to LineItemID.
        /// </summary>
        /// <value>
        /// The certified object identifier.
        /// </value>
        public Guid? MyProjectObjectId
        {
            get
            {
                // Reports only the first detail's Guid; it is null when there are no details or
                // the first one has none, even if a later detail has a Guid.
                return this.MyProjectItemDetails.FirstOrDefault()?.MyProjectObjectId;
            }
        }

        public List<MyProjectItemDetail> MyProjectItemDetails
        {
            get
            {
                // Created on demand so callers always get a list and never null; the list itself
                // is returned, so additions by callers change the map.
                if (this.myProjectItemDetails == null)
                {
                    this.myProjectItemDetails = new List<MyProjectItemDetail>();
                }

                return this.myProjectItemDetails;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MyProjectItemsToDomainObjectMap"/> class.
        /// </summary>
        /// <param name="objectID">The object ID.</param>
        /// <param name="objectType">Type of the object.</param>
        public MyProjectItemsToDomainObjectMap(uint objectID, ushort objectType)
           : this(objectID, objectType, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MyProjectItemsToDomainObjectMap"/> class.
        /// </summary>
        /// <param name="objectID">The object ID.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="myProjectObjectId">My Project object identifier.</param>
        public MyProjectItemsToDomainObjectMap(uint objectID, ushort objectType, Guid? myProjectObjectId)
            : this(objectID, objectType, string.Empty, myProjectObjectId)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="MyProjectItemsToDomainObjectMap"/> class.
        /// </summary>
        /// <param name="objectID">The object ID.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="metaData">The My Projects meta data.</param>
        /// <param name="myProjectObjectId">My Project object identifier.</param>
        public MyProjectItemsToDomainObjectMap(uint objectID, ushort objectType, string metaData, Guid? myProjectObjectId)
        {
            ObjectID = objectID;
            ObjectType = objectType;

            // The lambda captures objectID and reads the ObjectType property, so the owner is
            // looked up only on the first use of OwnerDomainObject.
            this.ownerDomainObject = new Lazy<DomainObjectBase>(() => DomainObjectUtilities.GetDomainObject(objectID, (ObjectType)this.ObjectType));

            // A detail is created only when there is something to store. Example: (5, type, null)
            // leaves the list empty, while (5, type, "A", null) holds one detail with meta data A
            // and no Guid.
            if (myProjectObjectId != null || !string.IsNullOrEmpty(metaData))
            {
                this.myProjectItemDetails = new List<MyProjectItemDetail> { new MyProjectItemDetail(metaData, myProjectObjectId) };
            }
        }

        /// <summary>
        /// Writes this instance.
        /// </summary>
        internal void Write()
        {
            // Resolves the owner once through the Lazy and writes every detail against it; each
            // detail skips itself when the owner is null or it has no Guid.
            this.MyProjectItemDetails.ForEach(item => item.Write(this.OwnerDomainObject));
        }

        /// <summary>
        /// Fetches the system object with the specified id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public static MyProjectItemsToDomainObjectMap Fetch(uint id)
        {
            MyProjectItemsToDomainObjectMap externalDatabaseMap = null;
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_MyProjectObjectsMap"))
            {
                dbProvider.Add("@InpObjectID", id);

                IBelridorDataReader dataReader = dbProvider.ExecuteReader();
                // Every row for the ID becomes one detail, and the map is created from the first
                // row's ObjectId and ObjectType, so with no rows the result is null. Example:
                // three stored rows for ID 42 give one map holding three details.
                while (dataReader.Read())
                {
                    externalDatabaseMap ??= new MyProjectItemsToDomainObjectMap(dataReader.GetNotNullUInt32("ObjectId"),
                                                                                dataReader.GetNotNullUInt16("ObjectType"));

                    externalDatabaseMap.MyProjectItemDetails.Add(MyProjectItemDetail.Fetch(dataReader));
                }
            }
            return externalDatabaseMap;
        }

        /// <summary>
        /// Deletes the relationship between the specified 4 byte object ID.
        /// </summary>
        public void Delete()
        {
            // Removes all stored rows for this ObjectID; the details held in memory stay
            // unchanged.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("del_MyProjectObjectsMap"))
            {
                dbProvider.Add("@ObjectID", ObjectID);
                dbProvider.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes all mapping data from the database.
        /// </summary>
        public static void DeleteAll()
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("del_AllMyProjectObjectsMap"))
            {
                dbProvider.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds My Project object identifier.
        /// </summary>
        /// <param name="myProjectObjectId">The certified object identifier.</param>
        /// <param name="metaData">The meta data.</param>
        public void AddMyProjectObjectId(Guid? myProjectObjectId = null, string metaData = "")
        {
            // Appends without checking for an existing detail with the same meta data or Guid, so
            // duplicates can occur and meta data lookups return the first match; unlike the Update
            // methods, it does not mark the owner dirty.
            this.MyProjectItemDetails.Add(new MyProjectItemDetail(metaData, myProjectObjectId));
        }

        /// <summary>
        /// Updates mapping entry with empty My Project object identifier.
        /// </summary>
        /// <param name="myProjectObjectId">The certified object identifier.</param>
        /// <param name="metaData">The myprojects meta data.</param>
        public void UpdateEmptyMyProjectObjectId(Guid? myProjectObjectId = null, string metaData = "")
        {
            // Fills only a detail whose meta data matches and whose Guid is still empty; when none
            // matches, nothing changes and the owner is not marked dirty.
            var detailItem = this.MyProjectItemDetails.FirstOrDefault(item => item.MetaData.Equals(metaData) && !item.MyProjectObjectId.HasValue);
            if (detailItem != null)
            {
                detailItem.MyProjectObjectId = myProjectObjectId;
                this.OwnerDomainObject.RaisePropertyChangeAndMarkDirty(nameof(MyProjectItemDetails));
            }
        }

        /// <summary>
        /// Updates mapping entry with My Project object identifier.
        /// </summary>
        /// <param name="myProjectObjectId">The certified object identifier.</param>
        /// <param name="metaData">The myprojects meta data.</param>
        public void UpdateMyProjectObjectId(Guid? myProjectObjectId, string metaData)
        {
            // Uses the same lookup as GetMyProjectObjectId, so a single-detail map updates its
            // only detail whatever meta data is passed, and an existing Guid is overwritten,
            // unlike in UpdateEmptyMyProjectObjectId.
            var detailItem = this.GetMyProjectItemDetail(metaData);
            if (detailItem != null)
            {
                detailItem.MyProjectObjectId = myProjectObjectId;
                this.OwnerDomainObject.RaisePropertyChangeAndMarkDirty(nameof(MyProjectItemDetails));
            }
        }

        /// <summary>
        /// Gets My Project Object ID based on the metaData.
        /// </summary>
        /// <param name="metaData">The myprojects meta data.</param>
        /// <returns>Certified ID</returns>
        public Guid? GetMyProjectObjectId(string metaData = "")
        {
            // The default empty meta data finds the only detail of a single-detail map; with
            // several details it matches only a detail whose meta data is empty.
            var detailItem = this.GetMyProjectItemDetail(metaData);
            return detailItem?.MyProjectObjectId;
        }

        /// <summary>
        /// Gets all associated My Project Object ID.
        /// </summary>
        /// <returns>Certified ID</returns>
        public IEnumerable<Guid> GetAllMyProjectObjectIds()
        {
            // Skips details without a Guid; the query is deferred, so it reflects the list as it
            // stands when it is enumerated.
            return this.MyProjectItemDetails.Where(myProjectItemDetail => myProjectItemDetail.MyProjectObjectId.HasValue).Select(myProjectItemDetail => myProjectItemDetail.MyProjectObjectId.Value);
        }

        /// <summary>
        /// Gets My Project item detail based on the metaData.
        /// </summary>
        /// <param name="metaData">The myprojects meta data.</param>
        /// <returns>My Project item detail</returns>
        public MyProjectItemDetail GetMyProjectItemDetail(string metaData)
        {
            MyProjectItemDetail myProjectItemDetail;
            // With exactly one detail the meta data argument is ignored. Example: details [A] with
            // "B" return the A detail, details [A, B] with "C" return null, and an empty list also
            // returns null.
            if (MyProjectItemDetails.Count == 1)
            {
                myProjectItemDetail = MyProjectItemDetails.First();
            }
            else
            {
                myProjectItemDetail = MyProjectItemDetails.FirstOrDefault(item => item.MetaData.Equals(metaData));
            }
            return myProjectItemDetail;
        }

        /// <summary>
        /// Clears the obsolete my project item details from the collection based on the given in guid.
        /// </summary>
        public void ClearObsoleteMyProjectItemDetails(string uid)
        {
            // Only the empty string is excluded. Guid.Parse runs inside the predicate for each
            // detail checked, so once the list has a detail, a non-GUID string throws
            // FormatException and null throws as well. Only the first detail with that Guid is
            // removed.
            if (uid != string.Empty)
            {
                var myProjectItemDetail = this.MyProjectItemDetails.FirstOrDefault(item => item.MyProjectObjectId == Guid.Parse(uid));
                if (myProjectItemDetail != null)
                {
                    this.MyProjectItemDetails.Remove(myProjectItemDetail);
                }
            }
        }

        public void UpdateMetaData(Guid guid, string metaData)
        {
            // Updates only the first detail with that Guid whose meta data differs, so repeating
            // the same call finds nothing and does not mark the owner dirty again.
            var detailItem = this.MyProjectItemDetails.FirstOrDefault(detail => detail.MyProjectObjectId == guid && detail.MetaData != metaData);
            if (detailItem != null)
            {
                detailItem.MetaData = metaData;
                this.OwnerDomainObject.RaisePropertyChangeAndMarkDirty(nameof(MyProjectItemDetails));
            }
        }
    }
}
