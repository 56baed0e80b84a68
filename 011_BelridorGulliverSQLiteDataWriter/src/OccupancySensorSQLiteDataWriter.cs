/*
 * Turns an occupancy sensor record into column/value pairs for the OccupancySensor table. Instance
 * creates one shared writer under a lock the first time it is read. SQLiteTable fixes the target
 * table. GetDataDictionary fills 21 entries when it is handed an OccupancySensorData and none
 * otherwise.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

public class OccupancySensorSQLiteDataWriter : SQLiteDataWriterBase
{
    /// <summary>
    /// Static lock object that every thread reading Instance shares.
    /// </summary>
    private static readonly object objectLock = new();

    private static OccupancySensorSQLiteDataWriter? instance = default;

    public static OccupancySensorSQLiteDataWriter Instance
    {
        get
        {
            // Double-checked locking: the outer test avoids locking once the writer exists, and
            // the inner test makes sure that concurrent first callers still end up with a single
            // object.
            if (instance is null)
            {
                lock (objectLock)
                {
                    if (instance is null)
                    {
                        instance = new OccupancySensorSQLiteDataWriter();
                    }
                }
            }

            return instance;
        }
    }

    public override SQLiteTables SQLiteTable => SQLiteTables.OccupancySensor;

    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        Dictionary<string, object> dictionary = [];
        // Null, or a record of another type, fails the pattern, so the caller gets an empty
        // dictionary instead of an exception.
        if (dataObject is OccupancySensorData occupancySensorData)
        {
            dictionary.Add(OccupancySensorTableColumns.ObjectID.ToString(), occupancySensorData.ObjectID);
            dictionary.Add(OccupancySensorTableColumns.ParentID.ToString(), occupancySensorData.ParentID);
            dictionary.Add(OccupancySensorTableColumns.ParentType.ToString(), occupancySensorData.ParentType);
            dictionary.Add(OccupancySensorTableColumns.Etag.ToString(), occupancySensorData.Etag);
            dictionary.Add(OccupancySensorTableColumns.SortOrder.ToString(), occupancySensorData.SortOrder);
            dictionary.Add(OccupancySensorTableColumns.CustomSortOrder.ToString(), occupancySensorData.CustomSortOrder);
            // The key comes from the IrControlGroupID column member, while the value comes from
            // the IRControlGroupID property; the two are paired here explicitly, not matched by
            // name.
            dictionary.Add(OccupancySensorTableColumns.IRControlGroupID.ToString(), occupancySensorData.IRControlGroupID);
            dictionary.Add(OccupancySensorTableColumns.ModelInfoID.ToString(), occupancySensorData.ModelInfoId);
            dictionary.Add(OccupancySensorTableColumns.RefSensorConnection.ToString(), occupancySensorData.RefSensorConnection);
            dictionary.Add(OccupancySensorTableColumns.SensorNumber.ToString(), occupancySensorData.SensorNumber);
            dictionary.Add(OccupancySensorTableColumns.Name.ToString(), occupancySensorData.Name);
            dictionary.Add(OccupancySensorTableColumns.SerialNumber.ToString(), occupancySensorData.SerialNumber);
            dictionary.Add(OccupancySensorTableColumns.SerialNumberState.ToString(), occupancySensorData.SerialNumberState);
            dictionary.Add(OccupancySensorTableColumns.RefAreaObjectID.ToString(), occupancySensorData.RefAreaObjectId);
            dictionary.Add(OccupancySensorTableColumns.UseRecessedMountingBracket.ToString(), occupancySensorData.UseRecessedMountingBracket);
            dictionary.Add(OccupancySensorTableColumns.UseLensMaskingKit.ToString(), occupancySensorData.UseLensMaskingKit);
            dictionary.Add(OccupancySensorTableColumns.PowerSupplyOutputAssignedToID.ToString(), occupancySensorData.PowerSupplyOutputAssignedToId);
            dictionary.Add(OccupancySensorTableColumns.BACnetID.ToString(), occupancySensorData.BACnetID);
            dictionary.Add(OccupancySensorTableColumns.AssociatedTemplateID.ToString(), occupancySensorData.AssociatedTemplateId);
            dictionary.Add(OccupancySensorTableColumns.ColorInfo.ToString(), occupancySensorData.ColorInfo);
            dictionary.Add(OccupancySensorTableColumns.AssociatedOccupancyGroupID.ToString(), occupancySensorData.AssociatedOccupancyGroupId);
        }
        // The returned map is created anew on each call and belongs to the caller.
        return dictionary;
    }
}
