/*
 * Builds the seventeen-entry column map for an LED controller, keyed for the LedController table,
 * using one writer created on first use. After the shared identity, parent and ordering columns
 * come the component and communication master links and the default nightlight and status-on
 * intensities. These are followed by the fake feedback time, two flash on/off timing pairs, the
 * model info ID and the XId. Any argument that is not LedControllerData yields an empty map.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters { public class LedControllerSQLiteDataWriter : SQLiteDataWriterBase { private static LedControllerSQLiteDataWriter instance;
	
	/// <summary>
	/// Static readonly lock that is used only while the first writer is created.
	/// </summary>
	private static readonly object objectLock = new object();
	
	/// <summary>
	/// Singleton instance
	/// </summary>
	public static LedControllerSQLiteDataWriter Instance
	{
		// The outer check returns the existing writer without locking, and the inner check, under
		// the lock, makes sure only one thread ever constructs it.
		get
		{
			if (instance == null)
			{
				lock(objectLock)
				{
					if (instance == null)
					{
						instance = new LedControllerSQLiteDataWriter();
					}
				}
			}
			return instance;
		}
	}

	/// <inheritdoc/>
	public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.LedController; } }

	/// <inheritdoc/>
	protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
	{
		
		Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

		// The as cast gives null for a null argument or another data type, which leaves the new
		// dictionary empty.
		LedControllerData data = dataObject as LedControllerData;
		
		if (data != null)
		{
			dataDictionary.Add(LedControllerTableColumns.Id.ToString(), data.ObjectID);
			dataDictionary.Add(LedControllerTableColumns.ParentID.ToString(), data.ParentID);
			dataDictionary.Add(LedControllerTableColumns.ParentType.ToString(), data.ParentType);
			dataDictionary.Add(LedControllerTableColumns.Etag.ToString(), data.Etag);
			dataDictionary.Add(LedControllerTableColumns.SortOrder.ToString(), data.SortOrder);
			dataDictionary.Add(LedControllerTableColumns.DeviceComponentNumber.ToString(), data.DeviceComponentNumber);
			dataDictionary.Add(LedControllerTableColumns.CommMasterComponentNumber.ToString(), data.CommMasterComponentNumber);
			// Reads CommMasterDeviceId, spelled differently from the CommMasterDeviceID used by
			// the keypad and label writers, and the key still comes from the column member.
			dataDictionary.Add(LedControllerTableColumns.CommMasterDeviceID.ToString(), data.CommMasterDeviceId);
			dataDictionary.Add(LedControllerTableColumns.DefaultNightlightIntensity.ToString(), data.DefaultNightlightIntensity);
			dataDictionary.Add(LedControllerTableColumns.DefaultStatusOnIntensity.ToString(), data.DefaultStatusOnIntensity);
			dataDictionary.Add(LedControllerTableColumns.FakeFeedbackTime.ToString(), data.FakeFeedbackTime);
			// Each flash pair is written off-time first, then on-time. The order of entries does
			// not decide which column a value lands in, because every value is keyed by name.
			dataDictionary.Add(LedControllerTableColumns.FlashOneOffTime.ToString(), data.FlashOneOffTime);
			dataDictionary.Add(LedControllerTableColumns.FlashOneOnTime.ToString(), data.FlashOneOnTime);
			dataDictionary.Add(LedControllerTableColumns.FlashTwoOffTime.ToString(), data.FlashTwoOffTime);
			dataDictionary.Add(LedControllerTableColumns.FlashTwoOnTime.ToString(), data.FlashTwoOnTime);
			dataDictionary.Add(LedControllerTableColumns.ModelInfoID.ToString(), data.ModelInfoID);
			// The XId column takes the Xid property.
			dataDictionary.Add(LedControllerTableColumns.XId.ToString(), data.Xid);
		}
		return dataDictionary;
	}
}
}
