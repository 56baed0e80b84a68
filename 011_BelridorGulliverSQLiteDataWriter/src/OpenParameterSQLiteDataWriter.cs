/*
 * Maps an open parameter record to the OpenParameters table as ObjectID and Delay. It works
 * through one shared writer that is built the first time Instance is read.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

public class OpenParameterSQLiteDataWriter : SQLiteDataWriterBase
{
    private static readonly object objectLock = new();

    private static OpenParameterSQLiteDataWriter? instance = default;

    public static OpenParameterSQLiteDataWriter Instance
    {
        get
        {
            // Locks only on the earliest reads; the inner null check makes sure a single writer is
            // stored even if threads arrive together.
            if (instance is null)
            {
                lock (objectLock)
                {
                    if (instance is null)
                    {
                        instance = new OpenParameterSQLiteDataWriter();
                    }
                }
            }
            return instance;
        }
    }

    public override SQLiteTables SQLiteTable => SQLiteTables.AssignmentCommandOpenParameter;

    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        Dictionary<string, object> dictionary = [];

        // A null or non-OpenParameterData argument gives back an empty dictionary.
        if (dataObject is OpenParameterData openParameterData)
        {
            dictionary.Add(OpenParameterTableColumns.ObjectID.ToString(), openParameterData.ObjectID);
            dictionary.Add(OpenParameterTableColumns.Delay.ToString(), openParameterData.Delay);
        }

        return dictionary;
    }
}
