/*
 * Builds the column map for a keypad element of a touchscreen user interface, stored in the
 * KeypadTouchScreenUserInterface table, using one shared writer created on first use. The fourteen
 * entries fall into three groups. The first is the identity, parent and ordering columns shared
 * with the other writers. The second is the component numbers and master device ID that tie the
 * keypad to its device and communication master. The third is the keypad info ID, name, page
 * index, template, image and text. Any argument that is not keypad data gives an empty map.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters { public class KeypadTouchScreenUserInterfaceSQLiteDataWriter : SQLiteDataWriterBase { private static KeypadTouchScreenUserInterfaceSQLiteDataWriter instance;
	
	/// <summary>
	/// Guards only the first creation of the singleton.
	/// </summary>
	private static readonly object objectLock = new object();
	
	/// <summary>
	/// Singleton instance
	/// </summary>
	public static KeypadTouchScreenUserInterfaceSQLiteDataWriter Instance
	{
		// The unlocked check keeps later reads cheap, and the second check inside the lock makes
		// sure only the first thread to get the lock creates the writer.
		get
		{
			if (instance == null)
			{
				lock(objectLock)
				{
					if (instance == null)
					{
						instance = new KeypadTouchScreenUserInterfaceSQLiteDataWriter();
					}
				}
			}
			return instance;
		}
	}

	public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.KeypadTouchscreenUi;

	protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
	{
		// The cast happens before the map is created, so a failed cast still returns a new, empty
		// dictionary.
		KeypadTouchScreenUserInterfaceData data = dataObject as KeypadTouchScreenUserInterfaceData;
		
		Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
		
		if (data != null)
		{			
			dataDictionary.Add(KeypadTouchScreenUserInterfaceTableColumns.Id.ToString(), data.ObjectID);
			dataDictionary.Add(KeypadTouchScreenUserInterfaceTableColumns.ParentID.ToString(), data.ParentID);
			dataDictionary.Add(KeypadTouchScreenUserInterfaceTableColumns.ParentType.ToString(), data.ParentType);
			dataDictionary.Add(KeypadTouchScreenUserInterfaceTableColumns.Etag.ToString(), data.Etag);
			dataDictionary.Add(KeypadTouchScreenUserInterfaceTableColumns.SortOrder.ToString(), data.SortOrder);

			dataDictionary.Add(KeypadTouchScreenUserInterfaceTableColumns.DeviceComponentNumber.ToString(), data.DeviceComponentNumber);
			dataDictionary.Add(KeypadTouchScreenUserInterfaceTableColumns.CommMasterComponentNumber.ToString(), data.CommMasterComponentNumber);
			dataDictionary.Add(KeypadTouchScreenUserInterfaceTableColumns.CommMasterDeviceID.ToString(), data.CommMasterDeviceID);

			// The TouchScreenKeypadInfoId column takes TouchscreenKeypadInfoID, and the key text
			// comes from the column member, not from the property.
			dataDictionary.Add(KeypadTouchScreenUserInterfaceTableColumns.TouchscreenKeypadInfoID.ToString(), data.TouchscreenKeypadInfoID);
			dataDictionary.Add(KeypadTouchScreenUserInterfaceTableColumns.Name.ToString(), data.Name);			

			dataDictionary.Add(KeypadTouchScreenUserInterfaceTableColumns.PageIndex.ToString(), data.PageIndex);
			dataDictionary.Add(KeypadTouchScreenUserInterfaceTableColumns.PageTemplateID.ToString(), data.PageTemplateID);
			// KeypadImage and KeypadText are stored as whatever objects the properties hold, with
			// no conversion in this method.
			dataDictionary.Add(KeypadTouchScreenUserInterfaceTableColumns.KeypadImage.ToString(), data.KeypadImage);
			dataDictionary.Add(KeypadTouchScreenUserInterfaceTableColumns.KeypadText.ToString(), data.KeypadText);
		}

		return dataDictionary;
	}
}
}
