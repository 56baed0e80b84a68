/*
 * Builds the column/value map for one UnoccupiedLevelParameterData record for the
 * UnoccupiedLevelParameter table. Unlike most writers here, it maps only the object id, an
 * intensity and a delay, with no parent, etag or sort-order columns. Callers reach the single
 * writer through Instance.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

public class UnoccupiedLevelParameterSQLiteDataWriter : SQLiteDataWriterBase
{
    #region properties
    /// <summary>
    /// Same double-checked creation. Two threads racing on first use still end up with one
    /// instance.
    /// </summary>
    public static UnoccupiedLevelParameterSQLiteDataWriter Instance
    {
        get
        {
            if (instance == null)
            {
                lock (objectLock)
                {
                    if (instance == null)
                    {
                        instance = new UnoccupiedLevelParameterSQLiteDataWriter();
                    }
                }
            }

            return instance;
        }
    }


    public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.AssignmentCommandUnoccupiedLevelParameter;
    #endregion properties

    #region methods
    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        // Anything other than an UnoccupiedLevelParameterData, null included, produces an empty
        // dictionary.
        UnoccupiedLevelParameterData? unoccupiedLevelParameterData = dataObject as UnoccupiedLevelParameterData;

        Dictionary<string, object> unoccupiedLevelParameterDataCollection = new();

        if (unoccupiedLevelParameterData != null)
        {
            // Only three keys are ever added. A matching record yields a map with Count 3, and a
            // non-matching one yields Count 0.
            unoccupiedLevelParameterDataCollection.Add(UnoccupiedLevelParameterTableColumns.ObjectID.ToString(), unoccupiedLevelParameterData.ObjectID);
            unoccupiedLevelParameterDataCollection.Add(UnoccupiedLevelParameterTableColumns.Intensity.ToString(), unoccupiedLevelParameterData.Intensity);
            unoccupiedLevelParameterDataCollection.Add(UnoccupiedLevelParameterTableColumns.Delay.ToString(), unoccupiedLevelParameterData.Delay);
        }

        return unoccupiedLevelParameterDataCollection;
    }
    #endregion methods

    #region fields
    private static readonly object objectLock = new();
    private static UnoccupiedLevelParameterSQLiteDataWriter? instance;
    #endregion fields
}
