/*
 * Holds one object's cloud sync state: its cloud object id and an access code kept as a nullable
 * Guid, where null means not synced, Guid.Empty means synced with no code, and any other value
 * means synced with a code. Changes made through the setters, BackupAccessCode and
 * RestoreAccessCode mark the owning domain object dirty, and that object is looked up by id and
 * type only on first use. Write saves a row only once a cloud id exists. Fetch builds an instance
 * from the stored row and logs errors instead of throwing, and Delete and DeleteAll remove one row
 * or all rows.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.TelsaTra;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Contains cloud data for a sync-able object such as the required GUids and sync status.
    ///
    /// </summary>
    [BelridorLogging]
    public class CloudSyncableObjectDetails
    {
        /// <summary>
        /// not free lance for inexistent passcodes.
        /// but instead reuse by design and make all properties non-nullable.
        /// </summary>
        private static readonly ShareClaimCodeDTO emptyAccessCode = new() { Passcode = null };

        /// <summary>
        /// Null means not not synced.
        /// The empty GUid means Synced but no access code required.
        /// Else contains a non-empty Guid - Synced but access code required to join.
        /// </summary>
        private Guid? accessCodeGuid;

        /// <summary>
        /// Stays null until a sync assigns an id, and Write skips any object whose id is still
        /// null.
        /// </summary>
        private Guid? cloudObjectId;
        /// <summary>
        /// Resolved only on first use, so creating details for an object does not load that object.
        /// </summary>
        private readonly Lazy<DomainObjectBase> ownerDomainObject;

        /// <summary>

        /// Returns the Owner Domain object.
        /// This is lazy loaded only when the access code is called. It doesn't
        /// seem good idea to instantiate in Constructor.
        ///
        /// I've chosen that the AccessCode need not be in the cache, hence it is referrable all the way.
        ///
        /// </summary>
        private DomainObjectBase OwnerDomainObject
        {
            get
            {
                return this.ownerDomainObject.Value;
            }
        }
        /// <summary>
        /// This is used only on retrieving from Cache or DB.
        /// </summary>
        public uint ObjectID { get; private set; }

        /// <summary>
        /// This is used only on retrieving from Cache or DB.
        /// </summary>
        public ushort ObjectType { get; private set; }

        /// <summary>
        /// Gets object id from cloud. fetched during sync
        /// 1. if Sync successful with no link required - this has value
        /// 2. if Sync successful with link required - this wont have value
        /// 3. if Not Synced yet - this wont have value
        /// </summary>
        public Guid? CloudObjectId
        {
            get { return this.cloudObjectId; }
            private set
            {
                // A changed id resets the access code: assigning emptyAccessCode turns a real code
                // into Guid.Empty, while a null or empty code already equals the empty DTO and
                // stays as it is. The owner may then be notified twice.
                if (cloudObjectId != value)
                {
                    cloudObjectId = value;
                    this.AccessCode = emptyAccessCode;
                    this.OwnerDomainObject.RaisePropertyChangeAndMarkDirty(nameof(CloudObjectId));
                }
            }
        }

        /// <summary>
        /// Will be invoked when getting the Update.
        /// </summary>
        public ShareClaimCodeDTO AccessCode
        {
            get
            {
                // A real code comes back as a new DTO holding the Guid's text on every call, while
                // null and Guid.Empty both return the shared empty DTO, so callers cannot tell
                // "not synced" from "no code" here.
                if (accessCodeGuid.HasValue && accessCodeGuid != Guid.Empty)
                {
                    return new() { Passcode = accessCodeGuid.ToString() };
                }

                return emptyAccessCode;
            }
            set
            {
                // A value equal to the current code is ignored; for example, giving the shared
                // empty DTO to an object with no code changes nothing.
                if (value != AccessCode)
                {
                    // When the code is null (not synced), assigning a value only adds a log entry
                    // and then still stores the value.
                    if (!accessCodeGuid.HasValue)
                    {
                        Log.LogInformation("Entity id {EntityId}, Type {EntityType} does not support access code, but one was assigned. This is a logical bug and must be fixed", ObjectID, ObjectType);
                    }

                    // A null or empty passcode is stored as Guid.Empty, a Guid string is stored
                    // parsed, and anything else throws with the stored code unchanged.
                    if (string.IsNullOrEmpty(value.Passcode))
                    {
                        accessCodeGuid = Guid.Empty;
                    }
                    else if (Guid.TryParse(value.Passcode, out Guid gAccessCode))
                    {
                        accessCodeGuid = gAccessCode;
                    }
                    else
                    {
                        Log.LogInformation("CloudSyncableObjectDetails set on AccessCode was invalid guid format. PassCode:{PassCode}", value.Passcode);
                        throw new BelridorException("Invalid AccessCode");// All the services are caught by control layer and return BelridorEx
                    }

                    // Access code changes are also reported to the owner under the CloudObjectId
                    // name.
                    OwnerDomainObject.RaisePropertyChangeAndMarkDirty(nameof(CloudObjectId));
                }
            }
        }

        /// <summary>
        /// Remove and returns the access code guid. Useful when using from API that does not support
        /// access code.
        /// </summary>
        public Guid? BackupAccessCode()
        {
            // The code is cleared to null, the not-synced state, so a later AccessCode assignment
            // logs and Write stores a null code; the old value is returned for RestoreAccessCode.
            var passcode = this.accessCodeGuid;
            this.accessCodeGuid = null;
            OwnerDomainObject.RaisePropertyChangeAndMarkDirty(nameof(CloudObjectId));
            return passcode;
        }

        /// <summary>
        /// Used to restore the back access code by control service
        /// </summary>
        public void RestoreAccessCode(Guid? accessCode)
        {
            // Puts the value back as given, skipping the parsing and equality check of the
            // AccessCode setter, and marks the owner dirty even when nothing changed.
            this.accessCodeGuid = accessCode;
            this.OwnerDomainObject.RaisePropertyChangeAndMarkDirty(nameof(CloudObjectId));
        }
        public string Href { get; set; }

        public CloudSyncableObjectDetails(uint objectID, ushort objectType, Guid? cloudObjectId = default, Guid? accessCode = default)
        {
            this.ObjectID = objectID;
            this.ObjectType = objectType;
            this.cloudObjectId = cloudObjectId;
            this.accessCodeGuid = accessCode;
            // Only the id and type are captured here; the domain object lookup waits until the
            // owner is first notified.
            this.ownerDomainObject = new Lazy<DomainObjectBase>(() => DomainObjectUtilities.GetDomainObject(objectID, (ObjectType)objectType));
        }

        /// <summary>
        /// Inserts Object into DB if no Object exists for the Object ID.
        /// If existing object for the object ID, updates the object
        /// </summary>
        internal void Write()
        {
            // An object that has never been synced has nothing to store, so no row is written
            // until a cloud id exists.
            if (cloudObjectId is null)
            {
                return;
            }

            using IDBProvider dbProvider = DataAccessManager.NewProjectProvider("insertUpdate_DTDTObjectDetails");
            dbProvider.Add("@ObjectID", ObjectID);
            dbProvider.Add("@ObjectType", ObjectType);
            dbProvider.Add("@DTDTObjectId", CloudObjectId.Value);
            // A null code is stored as null and Guid.Empty as the empty Guid, so the stored row
            // keeps the difference between the code states.
            dbProvider.Add("@AccessCode", accessCodeGuid.HasValue ? accessCodeGuid.Value : (Guid?)null);
            dbProvider.ExecuteNonQuery();
        }

        [SuppressMessage("Style", "IDE0018", Justification = "Reader is used within using")]
        public static CloudSyncableObjectDetails Fetch(uint id)
        {
            CloudSyncableObjectDetails objectDetails = null;
            // Any exception is logged and swallowed, so a null result means either no stored row
            // or a failed read.
            try
            {
                using IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_TblDTDTObjectDetails");
                dbProvider.Add("@InpObjectID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    // A null AccessCode column gives a null code, which restores the not-synced
                    // state for code handling.
                    objectDetails = new CloudSyncableObjectDetails(reader.GetNotNullUInt32("ObjectId"), reader.GetNotNullUInt16("ObjectType"), reader.GetGuid("DTDTObjectId"), reader.GetNullableGuid("AccessCode", isGuidByteArray: false));
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception while fetching object from sel_TblDTDTObjectDetails");
            }
            return objectDetails;
        }

        /// <summary>
        /// Remove all data of synchronisation for this objectid
        /// </summary>
        public void Delete()
        {
            using IDBProvider dbProvider = DataAccessManager.NewProjectProvider("del_DTDTObjectDetails");
            dbProvider.Add("@ObjectID", ObjectID);
            dbProvider.ExecuteNonQuery();
        }

        /// <summary>

        /// Remove all data of synchronisation for all objects. This is typically used after refreshing projects.
        /// </summary>
        public static void DeleteAll()
        {
            using IDBProvider dbProvider = DataAccessManager.NewProjectProvider("del_AllDTDTObjectDetails");
            // Removes the rows for every object; instances already in memory keep their values.
            dbProvider.ExecuteNonQuery();
        }

        /// <summary>
        /// Updates the cloud object id of this object. When the id changes,
        /// the access code is reset to the empty access code.
        /// </summary>
        public void UpdateCloudObjectDetails(Guid cloudObjectId)
        {
            // Goes through the private setter, so a new id also resets the access code and marks
            // the owner dirty, while the same id does nothing.
            this.CloudObjectId = cloudObjectId;
        }

        private static ILogger<CloudSyncableObjectDetails> Log
        {
            get { return BelridorLogging<CloudSyncableObjectDetails>.Log; }
        }
    }
}
