/*
 * Keeps the link between BACnet-assignable objects and their BACnet IDs, with lookups, validity
 * and in-use checks, duplicate reports, report data and bulk regeneration. Objects are addressed
 * either directly or by a uint id together with its ObjectType. Area-wide entries add a nullable
 * reference id, which the matching lookup and in-use overloads accept. Changes sit inside
 * BeginEdit followed by EndEdit or CancelEdit, the same shape as IEditableObject. IsDirty shows
 * unsaved state and Save stores it.
 */
using System.Collections.Generic;
using System.Data;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IBACNetIdManager
    {
        bool IsDirty { get; }
        Mode Mode { get; }
        bool IsBACnetIDSupported { get; }
        /// <summary>
        /// All three overloads report success as a bool that callers need to check. They differ
        /// only in whether the object is passed itself or as an id with its ObjectType, optionally
        /// with a reference id.
        /// </summary>
        bool AddBACNetId(IBACNetAssignableObject bACNetAssignableObject, uint bacNetId);
        bool AddBACNetId(uint bACNetAssignableObjectId, uint bacNetId, ObjectType objectType);
        bool AddBACNetId(uint bACNetAssignableObjectId, uint bacNetId, ObjectType objectType, uint? bacNetIdReference);
        bool AreBACNetIdValuesSame(uint? value1, uint? value2);
        bool AssignBACNetId(IBACNetAssignableObject bACNetAssignableObject, uint? value);
        void BeginEdit();
        void CancelEdit();
        void Clear();
        void EndEdit();
        uint GenerateBACNetId(IBACNetAssignableObject bACNetAssignableObject);
        /// <summary>
        /// Returns a collection because one BACnet ID can be held by several objects, the case
        /// GetDuplicateBACNetIds groups per ObjectType.
        /// </summary>
        ReadOnlyCollection<uint?> GetBACNetAssignableObjectId(uint bacNetId, ObjectType objectType);
        ReadOnlyCollection<uint?> GetBACNetAssignableObjectId(uint bacNetId, ObjectType objectType, uint? bacNetIdReference);
        /// <summary>
        /// The result is nullable because an object may lack a BACnet ID; AreBACNetIdValuesSame and
        /// IsBACNetIdValid also take nullable values.
        /// </summary>
        uint? GetBACNetId(IBACNetAssignableObject bACNetAssiganleObject);
        uint? GetBACNetId(uint bACNetAssignableObjectId, ObjectType objectType);
        /// <summary>
        /// The base address is an int here but a long from GetFullBaseAddress, so the full form has
        /// room for values an int cannot hold.
        /// </summary>
        int GetBaseAddress();
        Dictionary<uint, ObjectType> GetDomainObjectList();
        Dictionary<uint, IList<uint>> GetDuplicateBACNetIds(ObjectType objectType);
        uint GetFullBACnetID(uint partialBACnetId);
        long GetFullBaseAddress();
        /// <summary>
        /// Limits come back through out parameters; the supply air temperature sensor has its own
        /// range method with no ObjectType argument.
        /// </summary>
        void GetMinMaxBacNetId(ObjectType objectType, out uint minBacNetId, out uint maxBacNetId);
        void GetMinMaxBacNetIdForSupplyAirTemperatureSensor(out uint minBacNetId, out uint maxBacNetId);
        DataSet GetReportData();
        bool IsBACNetAssignableObjectInUse(IBACNetAssignableObject bACNetAssiganleObject);
        bool IsBACNetAssignableObjectInUse(uint bACNetAssignableObjectId);
        bool IsBACNetIdInUse(uint bacNetId, ObjectType objectType);
        bool IsBACNetIdInUse(uint bacNetId, ObjectType objectType, uint? bacNetIdReference);
        bool IsBACNetIdInUse(uint bacNetId, uint? bacNetIdReference);
        bool IsBACNetIdValid(uint? bacNetId);
        void LoadLastValidBacNetIds();
        void ReGenerateAllBACnetIDs();
        void RemoveBACNetAssignableObject(IBACNetAssignableObject bACNetAssignableObject);
        void RemoveBACNetAssignableObject(uint bACNetAssignableObjectId);
        void RemoveBACNetIdForHVACZonesInArea(IBACNetAssignableObject BACNetIdReference);
        void Reset();
        void Save();
        void SetBACNetId(IBACNetAssignableObject BACNetAssignableObject, bool hasBACNetId);
        void SetBACNetIdReference(IBACNetAssignableObject BACNetAssignableObject);
        bool UpdateBACNetId(IBACNetAssignableObject bACNetAssignableObject, uint newBACNetId);
        bool UpdateBACNetId(uint bACNetAssignableObjectId, uint newBACNetId, ObjectType objectType);
        bool UpdateBACNetIdForAreaWideObjects(uint bACNetAssignableObjectId, uint newBACNetId, ObjectType objectType, uint bacNetIdReference);
        void UpdateBACNetIdForDevicesInArea(IBACNetAssignableObject BACNetIdReference, bool hasBACNetId);
        void UpdateBACnetIDForOldDatabases(uint baseAddress);
        void UpdateBACNetIdForPartitionWallsInArea(IBACNetAssignableObject BACNetIdReference, bool hasBACnetId);
        void UpdateBACNetIdForPhotoSensorsInArea(IBACNetAssignableObject BACNetIdReference, bool hasBACNetId);
        bool UpdateBACNetIdInternally(uint bACNetAssignableObjectId, uint newBACNetId, ObjectType objectType);
        void UpdateBACNetIDs(Dictionary<uint, uint> BACNetIdsToUpdate);
        void UpdateBACnetIDsOnBaseAddressChange();
        
        /// <summary>
        /// This is the only setter for IsBACnetIDSupported, which is read-only on the interface.
        /// </summary>
        void SetIsBACnetIDSupported(bool supported);
    }
}
