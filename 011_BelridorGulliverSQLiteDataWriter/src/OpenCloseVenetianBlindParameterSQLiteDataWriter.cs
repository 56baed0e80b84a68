/*
 * Maps an open/close venetian blind parameter record to the OpenCloseVenetianBlindParameters table
 * as two pairs, ObjectID and AffectedProperty. It uses a single writer that is created on demand.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

public class OpenCloseVenetianBlindParameterSQLiteDataWriter : SQLiteDataWriterBase
{
    private static readonly object objectLock = new();

    private static OpenCloseVenetianBlindParameterSQLiteDataWriter? instance = default;

    /// <summary>
    /// The private constructor makes Instance the only way to get this writer, so exactly one
    /// object exists.
    /// </summary>
    private OpenCloseVenetianBlindParameterSQLiteDataWriter() { }

    public static OpenCloseVenetianBlindParameterSQLiteDataWriter Instance
    {
        get
        {
            // The lock is taken only while instance is still null; the repeated test inside it
            // keeps first callers that arrive together from each building a writer.
            if (instance is null)
            {
                lock (objectLock)
                {
                    if (instance is null)
                    {
                        instance = new OpenCloseVenetianBlindParameterSQLiteDataWriter();
                    }
                }
            }
            return instance;
        }
    }

    public override SQLiteTables SQLiteTable => SQLiteTables.AssignmentCommandOpenCloseVenetianBlindParameter;

    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        Dictionary<string, object> dictionary = [];

        // Null or other record types skip both Add calls and return an empty map.
        if (dataObject is OpenCloseVenetianBlindParameterData data)
        {
            dictionary.Add(OpenCloseVenetianBlindParameterTableColumns.ObjectID.ToString(), data.ObjectID);
            dictionary.Add(OpenCloseVenetianBlindParameterTableColumns.AffectedProperty.ToString(), data.AffectedProperty);
        }

        return dictionary;
    }
}
