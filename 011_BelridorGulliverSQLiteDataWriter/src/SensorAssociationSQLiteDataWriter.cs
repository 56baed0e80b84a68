/*
 * Flattens a sensor association into eleven columns of the SENSORASSOCIATION table. These are the
 * identity and ordering columns (ID, parent, etag, sort order), the name, the
 * communications-master and device numbers, and the two linked identifiers. A single lazily built
 * instance is handed out through Instance, and the override returns an empty set for input of the
 * wrong type.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
  public class SensorAssociationSQLiteDataWriter : SQLiteDataWriterBase
  {
    private static readonly object objectLock = new object();
    private static SensorAssociationSQLiteDataWriter instance;
    /// <summary>
    /// Double-checked lock on objectLock, so only the first caller builds the writer; later reads
    /// return the stored instance without locking.
    /// </summary>
    public static SensorAssociationSQLiteDataWriter Instance
    {
      get
      {
        if (instance == null)
        {
          lock (objectLock)
          {
            if (instance == null)
            {
              instance = new SensorAssociationSQLiteDataWriter();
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
        return SQLiteDBInfo.SQLiteTables.SensorAssociation;
      }
    }

    protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
    {
        // The as cast yields null for a null or mismatched object, which skips every Add below.
        SensorAssociationData sensorAssociationData = dataObject as SensorAssociationData;
        Dictionary<string, object> dictionary = new Dictionary<string, object>();

      if (sensorAssociationData != null)
      {
        // Each key is the enum member's name, so a SensorAssociationData with ObjectID 7 adds the
        // pair "ID" → 7. Each column may appear only once, since Dictionary.Add throws on a
        // repeated key.
        dictionary.Add(SQLiteDBInfo.SensorAssociationTableColumns.ID.ToString(), sensorAssociationData.ObjectID);
        dictionary.Add(SQLiteDBInfo.SensorAssociationTableColumns.ParentID.ToString(), sensorAssociationData.ParentID);
        dictionary.Add(SQLiteDBInfo.SensorAssociationTableColumns.ParentType.ToString(), sensorAssociationData.ParentType);
        dictionary.Add(SQLiteDBInfo.SensorAssociationTableColumns.Etag.ToString(), sensorAssociationData.Etag);
        dictionary.Add(SQLiteDBInfo.SensorAssociationTableColumns.SortOrder.ToString(), sensorAssociationData.SortOrder);
        dictionary.Add(SQLiteDBInfo.SensorAssociationTableColumns.Name.ToString(), sensorAssociationData.Name);
        dictionary.Add(SQLiteDBInfo.SensorAssociationTableColumns.COMMUNICATIONSMASTERCOMPONENTNUMBER.ToString(), sensorAssociationData.CommunicationsMasterComponentNumber);
        dictionary.Add(SQLiteDBInfo.SensorAssociationTableColumns.DeviceComponentNumber.ToString(), sensorAssociationData.DeviceComponentNumber);
        dictionary.Add(SQLiteDBInfo.SensorAssociationTableColumns.COMMUNICATIONSMASTERDEVICEID.ToString(), sensorAssociationData.CommunicationsMasterDeviceID);
        dictionary.Add(SQLiteDBInfo.SensorAssociationTableColumns.SensorAssociationInfoID.ToString(), sensorAssociationData.SensorAssociationInfoID);
            dictionary.Add(SQLiteDBInfo.SensorAssociationTableColumns.ASSOCIATEDSENSOROBJECTID.ToString(), sensorAssociationData.AssociatedSensorObjectID);


        }

      return dictionary;
    }
  }
}
