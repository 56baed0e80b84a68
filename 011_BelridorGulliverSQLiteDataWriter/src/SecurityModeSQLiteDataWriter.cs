/*
 * Builds the column-value set for a security mode row under the SECURITYMODE table. The inherited
 * sequence columns come first, then the two startup columns. One lazily created instance serves
 * every caller.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
  public class SecurityModeSQLiteDataWriter : SequenceSQLiteDataWriter
  {
    private static readonly object objectLock = new object();
    private static SecurityModeSQLiteDataWriter instance;
    /// <summary>
    /// Uses double-checked locking. The outer null test skips the lock once the writer exists, and
    /// the inner test stops two threads that both saw null from each creating one.
    /// </summary>
    public static SecurityModeSQLiteDataWriter Instance
    {
      get
      {
        if (instance == null)
        {
          lock (objectLock)
          {
            if (instance == null)
            {
              instance = new SecurityModeSQLiteDataWriter();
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
        return SQLiteDBInfo.SQLiteTables.SecurityMode;
      }
    }

    protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
    {
      Dictionary<string, object> dictionary = new Dictionary<string, object>();
      SecurityModeData securityModeData = dataObject as SecurityModeData;

      if (securityModeData != null)
      {
        // The base set replaces the empty dictionary, so the two Adds below throw
        // ArgumentException if the base already holds either column name.
        dictionary = base.GetDataDictionary(securityModeData);
        dictionary.Add(SQLiteDBInfo.SecurityModeTableColumns.SequenceStateStartup.ToString(), securityModeData.SequenceStateStartup);
        dictionary.Add(SQLiteDBInfo.SecurityModeTableColumns.StartupStepID.ToString(), securityModeData.StartupStepID);
      }

      return dictionary;
    }
  }
}
