/*
 * Maps an occupancy group record onto its table. The Instance property hands out one shared
 * writer, built the first time it is read. SQLiteTable names the target table. GetDataDictionary
 * turns an OccupancyGroupData object into pairs keyed by the text of each
 * OccupancyGroupTableColumns member. Anything that is not an OccupancyGroupData, null included,
 * yields an empty map rather than an error.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

public class OccupancyGroupSQLiteDataWriter : SQLiteDataWriterBase
{
    /// <summary>
    /// Guards creation of the single instance; being static, it is the one object that every caller
    /// of Instance locks on.
    /// </summary>
    private static readonly object objectLock = new();

    /// <summary>
    /// Holds the shared writer once it is built; it stays null until Instance is first read.
    /// </summary>
    private static OccupancyGroupSQLiteDataWriter? instance = default;

    public static OccupancyGroupSQLiteDataWriter Instance
    {
        get
        {
            // This first check skips the lock on every read after the writer exists, so only the
            // earliest callers pay for locking.
            if (instance is null)
            {
                lock (objectLock)
                {
                    // This second check inside the lock stops a thread that waited on the lock
                    // from building another writer after a different thread has already set
                    // instance.
                    if (instance is null)
                    {
                        instance = new OccupancyGroupSQLiteDataWriter();
                    }
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Fixed for this writer type: it tells which table these column/value pairs belong to.
    /// </summary>
    public override SQLiteTables SQLiteTable => SQLiteTables.OccupancyGroup;

    /// <summary>
    /// Builds a fresh dictionary on each call, so no two records ever share a map.
    /// </summary>
    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        Dictionary<string, object> dictionary = [];
        // The type pattern fails for null and for any other record type, which leaves the
        // dictionary empty.
        if (dataObject is OccupancyGroupData occupancyGroupData)
        {
            // Each key is the column member's ToString() text and each value is the record
            // property taken as is. Add throws on a repeated key, so each column may appear only
            // once in this list. A matched record gets 27 entries.
            dictionary.Add(OccupancyGroupTableColumns.ObjectID.ToString(), occupancyGroupData.ObjectID);
            dictionary.Add(OccupancyGroupTableColumns.ParentID.ToString(), occupancyGroupData.ParentID);
            dictionary.Add(OccupancyGroupTableColumns.ParentType.ToString(), occupancyGroupData.ParentType);
            dictionary.Add(OccupancyGroupTableColumns.Etag.ToString(), occupancyGroupData.Etag);
            dictionary.Add(OccupancyGroupTableColumns.SortOrder.ToString(), occupancyGroupData.SortOrder);
            dictionary.Add(OccupancyGroupTableColumns.IntegrationID.ToString(), occupancyGroupData.IntegrationId);
            dictionary.Add(OccupancyGroupTableColumns.Name.ToString(), occupancyGroupData.Name);
            dictionary.Add(OccupancyGroupTableColumns.IsDefaultGroup.ToString(), occupancyGroupData.IsDefaultGroup);
            dictionary.Add(OccupancyGroupTableColumns.MasterProcID.ToString(), occupancyGroupData.MasterProcId);
            dictionary.Add(OccupancyGroupTableColumns.OccupiedLevel.ToString(), occupancyGroupData.OccupiedLevel);
            dictionary.Add(OccupancyGroupTableColumns.Timeout.ToString(), occupancyGroupData.Timeout);
            dictionary.Add(OccupancyGroupTableColumns.UnoccupiedLevel.ToString(), occupancyGroupData.UnoccupiedLevel);
            dictionary.Add(OccupancyGroupTableColumns.WarningLevel.ToString(), occupancyGroupData.WarningLevel);
            dictionary.Add(OccupancyGroupTableColumns.AfterHoursTimeout.ToString(), occupancyGroupData.AfterHoursTimeout);
            dictionary.Add(OccupancyGroupTableColumns.WarningLevelTimeout.ToString(), occupancyGroupData.WarningLevelTimeout);
            dictionary.Add(OccupancyGroupTableColumns.RollbackEnable.ToString(), occupancyGroupData.RollbackEnable);
            dictionary.Add(OccupancyGroupTableColumns.HasGracePeriod.ToString(), occupancyGroupData.HasGracePeriod);
            dictionary.Add(OccupancyGroupTableColumns.PreCondition.ToString(), occupancyGroupData.PreCondition);
            dictionary.Add(OccupancyGroupTableColumns.OccupancyFlagPreCondition.ToString(), occupancyGroupData.OccupancyFlagPreCondition);
            dictionary.Add(OccupancyGroupTableColumns.OccupancyFlagReTripVacancy.ToString(), occupancyGroupData.OccupancyFlagReTripVacancy);
            dictionary.Add(OccupancyGroupTableColumns.GracePeriodInSeconds.ToString(), occupancyGroupData.GracePeriodInSeconds);
            dictionary.Add(OccupancyGroupTableColumns.RefOccProgrammingModelId.ToString(), occupancyGroupData.RefOccProgrammingModelId);
            dictionary.Add(OccupancyGroupTableColumns.ProgrammingModelObjectType.ToString(), occupancyGroupData.ProgrammingModelObjectType);
            dictionary.Add(OccupancyGroupTableColumns.OccupancyProgrammingType.ToString(), occupancyGroupData.OccupancyProgrammingType);
            dictionary.Add(OccupancyGroupTableColumns.SensorManualTimeout.ToString(), occupancyGroupData.SensorManualTimeout);
            dictionary.Add(OccupancyGroupTableColumns.WarningLevelProgrammingModelID.ToString(), occupancyGroupData.WarningLevelProgrammingModelID);
            dictionary.Add(OccupancyGroupTableColumns.WarningLevelProgrammingModelObjectType.ToString(), occupancyGroupData.WarningLevelProgrammingModelObjectType);
        }
        return dictionary;
    }
}
