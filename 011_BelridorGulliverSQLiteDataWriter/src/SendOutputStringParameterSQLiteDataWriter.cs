/*
 * Turns a send-output-string parameter into three columns (identifier, command and delay) for the
 * SENDOUTPUTTRIGGERSTRING table, through one shared, lazily created writer.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
  public class SendOutputStringParameterSQLiteDataWriter : SQLiteDataWriterBase
  {
    private static readonly object objectLock = new object();
    private static SendOutputStringParameterSQLiteDataWriter instance;
    /// <summary>
    /// The writer is created on first read under objectLock. The second null check inside the lock
    /// keeps threads that raced past the first check from making a second writer.
    /// </summary>
    public static SendOutputStringParameterSQLiteDataWriter Instance
    {
      get
      {
        if (instance == null)
        {
          lock (objectLock)
          {
            if (instance == null)
            {
              instance = new SendOutputStringParameterSQLiteDataWriter();
            }
          }
        }

        return instance;
      }
    }
    public override SQLiteDBInfo.SQLiteTables SQLiteTable
    {
      get
      {
        return SQLiteDBInfo.SQLiteTables.AssignmentCommandSendOutputStringParameter;
      }
    }

    protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
    {
        // A null argument or any other IDataObject type leaves this null, and the method returns
        // an empty dictionary rather than throwing.
        SendOutputStringParameterData sendOutputStringParameterData = dataObject as SendOutputStringParameterData;
        
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        if (sendOutputStringParameterData != null)
        {
            // This row has no parent, etag or sort-order columns. Each key is the enum member's
            // name, so ID.ToString() gives "ID".
            dictionary.Add(SQLiteDBInfo.SendOutputStringParameterTableColumns.ID.ToString(), sendOutputStringParameterData.ObjectID);
            dictionary.Add(SQLiteDBInfo.SendOutputStringParameterTableColumns.COMMAND.ToString(), sendOutputStringParameterData.CommandID);
            dictionary.Add(SQLiteDBInfo.SendOutputStringParameterTableColumns.Delay.ToString(), sendOutputStringParameterData.Delay);
        }

      return dictionary;
    }
  }
}
