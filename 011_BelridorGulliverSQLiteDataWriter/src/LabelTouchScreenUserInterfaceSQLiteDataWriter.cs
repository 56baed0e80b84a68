/*
 * Builds the column map for a label element of a touchscreen user interface, keyed for the
 * LabelTouchScreenUserInterface table, using one writer created on first use. It has the same
 * identity and component columns as the keypad writer, but ends with the label text and its
 * position in the template, ten entries in all. It returns an empty map for any other type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters { public class LabelTouchScreenUserInterfaceSQLiteDataWriter : SQLiteDataWriterBase { private static LabelTouchScreenUserInterfaceSQLiteDataWriter instance;
	
	/// <summary>
	/// Static lock that is held only while the first instance is being built.
	/// </summary>
	private static readonly object objectLock = new object();
	
	/// <summary>
	/// Singleton instance
	/// </summary>
	public static LabelTouchScreenUserInterfaceSQLiteDataWriter Instance
	{
		// The first null test skips locking after creation, and the second, under the lock,
		// prevents a duplicate instance when two first callers race.
		get
		{
			if (instance == null)
			{
				lock(objectLock)
				{
					if (instance == null)
					{
						instance = new LabelTouchScreenUserInterfaceSQLiteDataWriter();
					}
				}
			}
			return instance;
		}
	}


	public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.LabelTouchscreenUi;

	protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
	{
		// A null or non-label argument leaves data null, so only the empty dictionary is returned.
		LabelTouchScreenUserInterfaceData data = dataObject as LabelTouchScreenUserInterfaceData;
		
		Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
		
		if (data != null)
		{			
			dataDictionary.Add(LabelTouchScreenUserInterfaceTableColumns.Id.ToString(), data.ObjectID);
			dataDictionary.Add(LabelTouchScreenUserInterfaceTableColumns.ParentID.ToString(), data.ParentID);
			dataDictionary.Add(LabelTouchScreenUserInterfaceTableColumns.ParentType.ToString(), data.ParentType);
			dataDictionary.Add(LabelTouchScreenUserInterfaceTableColumns.Etag.ToString(), data.Etag);
			dataDictionary.Add(LabelTouchScreenUserInterfaceTableColumns.SortOrder.ToString(), data.SortOrder);
			// The component number, the communication master component number and the master
			// device ID are copied as they are, and nothing in this method checks them against
			// other rows.
			dataDictionary.Add(LabelTouchScreenUserInterfaceTableColumns.DeviceComponentNumber.ToString(), data.DeviceComponentNumber);
			dataDictionary.Add(LabelTouchScreenUserInterfaceTableColumns.CommMasterComponentNumber.ToString(), data.CommMasterComponentNumber);
			dataDictionary.Add(LabelTouchScreenUserInterfaceTableColumns.CommMasterDeviceID.ToString(), data.CommMasterDeviceID);
			dataDictionary.Add(LabelTouchScreenUserInterfaceTableColumns.LabelText.ToString(), data.LabelText);
			// PositionInTemplate is the last entry, and any new column must use a member name that
			// is not already in the map, or Add throws.
			dataDictionary.Add(LabelTouchScreenUserInterfaceTableColumns.PositionInTemplate.ToString(), data.PositionInTemplate);
		}

		return dataDictionary;
	}
}
}
