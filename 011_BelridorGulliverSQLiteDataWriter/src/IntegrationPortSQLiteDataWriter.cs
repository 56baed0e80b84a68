/*
 * Extends the port writer for integration ports. It keeps whatever columns the port base class
 * puts in the map and appends the login, password, assigned device serial number, port info ID and
 * controller ID, all keyed for the IntegrationPort table.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters { public class IntegrationPortSQLiteDataWriter : PortSQLiteDataWriter { private static IntegrationPortSQLiteDataWriter instance;
	
	private static readonly object objectLock = new object();
	/// <summary>
	/// Singleton instance
	/// </summary>
	public static IntegrationPortSQLiteDataWriter Instance
	{
		get
		{
			if (instance == null)
			{
				lock(objectLock)
				{
					if (instance == null)
					{
						instance = new IntegrationPortSQLiteDataWriter();
					}
				}
			}
			return instance;
		}
	}

	public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.IntegrationPort; } }

	
	protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
	{
		// Starts from the base writer's map rather than a new one. Because Dictionary.Add throws
		// on a repeated key, none of the columns added below may share a name with a column the
		// base already added.
		Dictionary<string, object> dataDictionary = base.GetDataDictionary(dataObject);

		// For anything other than IntegrationPortData, the base map is returned unchanged.
		IntegrationPortData data = dataObject as IntegrationPortData;
		if (data != null)
		{			
			dataDictionary.Add(IntegrationPortTableColumns.Login.ToString(), data.Login);
			dataDictionary.Add(IntegrationPortTableColumns.Password.ToString(), data.Password);
			dataDictionary.Add(IntegrationPortTableColumns.AssignedDeviceSerialnumber.ToString(), data.AssignedDeviceSerialnumber);

			dataDictionary.Add(IntegrationPortTableColumns.IntegrationPortInfoID.ToString(), data.IntegrationPortInfoID);

			// The ProcessorObjectId column is filled from IntegrationPortControllerAssignedToID.
			dataDictionary.Add(IntegrationPortTableColumns.ProcessorObjectId.ToString(), data.IntegrationPortControllerAssignedToID);
		}

		return dataDictionary;
	}
	
}
}
