/*
 * Writes a sensor link association to the SENSORLINKASSOCIATION table as seven columns: the
 * identity and ordering columns, then the linked sensor's ID and address. A single lazily created
 * writer is shared by all callers.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
  public class SensorLinkAssociationSQLiteDataWriter : SQLiteDataWriterBase
  {
    private static readonly object objectLock = new object();
    private static SensorLinkAssociationSQLiteDataWriter instance;
    /// <summary>
    /// Double-checked locking on objectLock: creation happens once, and later reads skip the lock
    /// entirely.
    /// </summary>
    public static SensorLinkAssociationSQLiteDataWriter Instance
    {
      get
      {
        if (instance == null)
        {
          lock (objectLock)
          {
            if (instance == null)
            {
              instance = new SensorLinkAssociationSQLiteDataWriter();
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
        return SQLiteDBInfo.SQLiteTables.SensorLinkAssociation;
      }
    }

    protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
    {
        // When the cast fails, including for null, nothing is added and the empty dictionary is
        // returned.
        SensorLinkAssociationData sensorLinkAssociationData = dataObject as SensorLinkAssociationData;

        Dictionary<string, object> dictionary = new Dictionary<string, object>();
      if (sensorLinkAssociationData != null)
      {
        dictionary.Add(SQLiteDBInfo.SensorLinkAssociationTableColumns.ID.ToString(), sensorLinkAssociationData.ObjectID);
        dictionary.Add(SQLiteDBInfo.SensorLinkAssociationTableColumns.ParentID.ToString(), sensorLinkAssociationData.ParentID);
        dictionary.Add(SQLiteDBInfo.SensorLinkAssociationTableColumns.ParentType.ToString(), sensorLinkAssociationData.ParentType);
        dictionary.Add(SQLiteDBInfo.SensorLinkAssociationTableColumns.Etag.ToString(), sensorLinkAssociationData.Etag);
        dictionary.Add(SQLiteDBInfo.SensorLinkAssociationTableColumns.SortOrder.ToString(), sensorLinkAssociationData.SortOrder);
        // SensorID and SensorAddress are stored side by side exactly as given. This method neither
        // checks that they refer to the same sensor nor converts either value.
        dictionary.Add(SQLiteDBInfo.SensorLinkAssociationTableColumns.SensorID.ToString(), sensorLinkAssociationData.SensorID);
        dictionary.Add(SQLiteDBInfo.SensorLinkAssociationTableColumns.SensorAddress.ToString(), sensorLinkAssociationData.SensorAddress);
      }

      return dictionary;
    }
  }
}
