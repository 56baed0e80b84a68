/*
 * Builds the column/value dictionary for one touchscreen button record, destined for the
 * ButtonTouchScreenUserInterface table. A lazily created shared writer is reached through
 * Instance, and SQLiteTable names the target table. GetDataDictionary copies thirteen properties
 * under keys taken from ButtonTouchScreenUserInterfaceTableColumns. A null or wrongly typed
 * argument gives back an empty dictionary.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ButtonTouchScreenUserInterfaceSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new();
        private static ButtonTouchScreenUserInterfaceSQLiteDataWriter instance;
        public static ButtonTouchScreenUserInterfaceSQLiteDataWriter Instance
        {
            get
            {
                // Checked once without the lock for speed after creation, and once inside it so
                // that two racing first callers still end up with one writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ButtonTouchScreenUserInterfaceSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.ButtonTouchscreenUi; } }

		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
		{
			// If the cast fails, the dictionary stays empty, so the result alone cannot tell a
			// null argument from an object of the wrong type.
			ButtonTouchScreenUserInterfaceData buttonTouchScreenUserInterfaceData = dataObject as ButtonTouchScreenUserInterfaceData;
			Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
			if (buttonTouchScreenUserInterfaceData != null)
			{
				dataDictionary.Add(ButtonTouchScreenUserInterfaceTableColumns.ObjectID.ToString(), buttonTouchScreenUserInterfaceData.ObjectID);
				dataDictionary.Add(ButtonTouchScreenUserInterfaceTableColumns.ParentID.ToString(), buttonTouchScreenUserInterfaceData.ParentID);
				dataDictionary.Add(ButtonTouchScreenUserInterfaceTableColumns.ParentType.ToString(), buttonTouchScreenUserInterfaceData.ParentType);
				dataDictionary.Add(ButtonTouchScreenUserInterfaceTableColumns.Etag.ToString(), buttonTouchScreenUserInterfaceData.Etag);
				dataDictionary.Add(ButtonTouchScreenUserInterfaceTableColumns.SortOrder.ToString(), buttonTouchScreenUserInterfaceData.SortOrder);
				dataDictionary.Add(ButtonTouchScreenUserInterfaceTableColumns.DeviceComponentNumber.ToString(), buttonTouchScreenUserInterfaceData.DeviceComponentNumber);
				// Here the property names match the column names. In the keypad button writer, by
				// contrast, the source properties are spelled out in full.
				dataDictionary.Add(ButtonTouchScreenUserInterfaceTableColumns.CommMasterComponentNumber.ToString(), buttonTouchScreenUserInterfaceData.CommMasterComponentNumber);
				dataDictionary.Add(ButtonTouchScreenUserInterfaceTableColumns.CommMasterDeviceID.ToString(), buttonTouchScreenUserInterfaceData.CommMasterDeviceID);
				dataDictionary.Add(ButtonTouchScreenUserInterfaceTableColumns.Name.ToString(), buttonTouchScreenUserInterfaceData.Name);
				// ButtonText, NavigateToComponentNum and ButtonIconIndex appear only in this
				// writer. The identity and placement columns above them also occur in the keypad
				// button writer.
				dataDictionary.Add(ButtonTouchScreenUserInterfaceTableColumns.ButtonText.ToString(), buttonTouchScreenUserInterfaceData.ButtonText);
				dataDictionary.Add(ButtonTouchScreenUserInterfaceTableColumns.PositionInTemplate.ToString(), buttonTouchScreenUserInterfaceData.PositionInTemplate);
				dataDictionary.Add(ButtonTouchScreenUserInterfaceTableColumns.NavigateToComponentNum.ToString(), buttonTouchScreenUserInterfaceData.NavigateToComponentNum);
				dataDictionary.Add(ButtonTouchScreenUserInterfaceTableColumns.ButtonIconIndex.ToString(), buttonTouchScreenUserInterfaceData.ButtonIconIndex);
			}
			return dataDictionary;
		}
	}
}
