/*
 * Maps an occupied-level parameter record to the OccupiedLevelParameters table as four pairs:
 * ObjectID, Intensity, Fade and Delay. The shared writer comes from Instance, which builds it once
 * under a lock.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

public class OccupiedLevelParameterSQLiteDataWriter : SQLiteDataWriterBase
{
    private static readonly object objectLock = new();

    private static OccupiedLevelParameterSQLiteDataWriter? instance = default;

    public static OccupiedLevelParameterSQLiteDataWriter Instance
    {
        get
        {
            // The outer null test keeps later reads lock-free; the inner test inside the lock
            // prevents a second writer from being built.
            if (instance is null)
            {
                lock (objectLock)
                {
                    if (instance is null)
                    {
                        instance = new OccupiedLevelParameterSQLiteDataWriter();
                    }
                }
            }
            return instance;
        }
    }

    public override SQLiteTables SQLiteTable => SQLiteTables.AssignmentCommandOccupiedLevelParameter;

    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        Dictionary<string, object> dictionary = [];

        // Anything other than an OccupiedLevelParameterData, null included, leaves the dictionary
        // empty.
        if (dataObject is OccupiedLevelParameterData occupiedLevelParameterData)
        {
            // Unlike the group and sensor maps, this record writes no ParentID, ParentType, Etag
            // or SortOrder entries.
            dictionary.Add(OccupiedLevelParameterTableColumns.ObjectID.ToString(), occupiedLevelParameterData.ObjectID);
            dictionary.Add(OccupiedLevelParameterTableColumns.Intensity.ToString(), occupiedLevelParameterData.Intensity);
            dictionary.Add(OccupiedLevelParameterTableColumns.Fade.ToString(), occupiedLevelParameterData.Fade);
            dictionary.Add(OccupiedLevelParameterTableColumns.Delay.ToString(), occupiedLevelParameterData.Delay);
        }

        return dictionary;
    }
}
