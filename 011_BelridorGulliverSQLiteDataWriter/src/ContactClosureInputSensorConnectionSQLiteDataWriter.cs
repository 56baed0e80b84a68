/*
 * Extends the sensor-connection writer for contact-closure input connections and targets the
 * ContactClosureInputSensorConnection table. GetDataDictionary starts from the dictionary the base
 * writer's GetDataDictionary produces and appends the contact-closure columns to it, so one call
 * yields the shared and the specific columns together. Instance lazily creates one shared writer
 * of this subtype.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
	public class ContactClosureInputSensorConnectionSQLiteDataWriter : SensorConnectionSQLiteDataWriter
    {
		private static ContactClosureInputSensorConnectionSQLiteDataWriter instance;
		public static ContactClosureInputSensorConnectionSQLiteDataWriter Instance
		{
			get
			{
				if(instance == null)
				{
					lock(objectLock)
					{
						if(instance == null)
						{
							instance = new ContactClosureInputSensorConnectionSQLiteDataWriter();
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
				return SQLiteDBInfo.SQLiteTables.CciSensorConnection;
			}
		}
		protected override Dictionary<string, object>? GetDataDictionary(IDataObject dataObject)
		{
			ContactClosureInputSensorConnectionData? contactClosureInputSensorConnectionObject = dataObject as ContactClosureInputSensorConnectionData;
			// The base call runs first so its columns are present before these are added. If the
			// base already used one of the names below, Add throws ArgumentException.
			Dictionary<string, object> dataDictionary = base.GetDataDictionary(dataObject);

			// When the record is not a contact-closure connection, the method returns whatever the
			// base produced, unchanged.
			if(contactClosureInputSensorConnectionObject != null)
			{
				dataDictionary.Add(SQLiteDBInfo.ContactClosureInputSensorConnectionTableColumns.ContactClosureInputNormalState.ToString(), contactClosureInputSensorConnectionObject.ContactClosureInputNormalState);
				// The timeout is stored exactly as the record holds it, with no conversion to
				// seconds.
				dataDictionary.Add(SQLiteDBInfo.ContactClosureInputSensorConnectionTableColumns.OccSensorTimeoutInTensOfSeconds.ToString(), contactClosureInputSensorConnectionObject.OccSensorTimeoutInTensOfSeconds);
				dataDictionary.Add(SQLiteDBInfo.ContactClosureInputSensorConnectionTableColumns.RefProgrammingModelId.ToString(), contactClosureInputSensorConnectionObject.RefProgrammingModelId);
				dataDictionary.Add(SQLiteDBInfo.ContactClosureInputSensorConnectionTableColumns.SensorType.ToString(), contactClosureInputSensorConnectionObject.SensorType);
				dataDictionary.Add(SQLiteDBInfo.ContactClosureInputSensorConnectionTableColumns.Name.ToString(), contactClosureInputSensorConnectionObject.Name);
			}
			return dataDictionary;
		}

		private static readonly object objectLock = new object();
	}
}
