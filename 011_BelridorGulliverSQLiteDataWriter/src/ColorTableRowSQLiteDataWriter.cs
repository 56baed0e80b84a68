/*
 * Maps a colour table row record into a column-name/value dictionary for the colour reference
 * table-row table. The record carries device and comm-master component references, a name, a row
 * number and colour channel values. Instance creates a single writer on first access and shares it
 * afterwards.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
	public class ColorTableRowSQLiteDataWriter : SQLiteDataWriterBase
	{
		private static ColorTableRowSQLiteDataWriter instance;
		public static ColorTableRowSQLiteDataWriter Instance
		{
			get
			{
				if(instance == null)
				{
					// The lock object is a private static field of this class, so each writer type
					// locks independently of the others.
					lock(objectLock)
					{
						if(instance == null)
						{
							instance = new ColorTableRowSQLiteDataWriter();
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
				return SQLiteDBInfo.SQLiteTables.ColorTableRow;
			}
		}

		protected override Dictionary<string, object>? GetDataDictionary(IDataObject dataObject)
		{
			// The as cast gives null instead of throwing when another record type is passed, and
			// the check below turns that into an empty dictionary.
			ColorTableRowData? colorTableRowObject = dataObject as ColorTableRowData;
			Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

			if(colorTableRowObject != null)
			{
				// Each key is the column enum member's name from ToString, so ObjectID is stored
				// under the text "ObjectID". Values are taken from the record without conversion.
				dataDictionary.Add(SQLiteDBInfo.ColorTableRowTableColumns.ObjectID.ToString(), colorTableRowObject.ObjectID);
				dataDictionary.Add(SQLiteDBInfo.ColorTableRowTableColumns.ParentID.ToString(), colorTableRowObject.ParentID);
				dataDictionary.Add(SQLiteDBInfo.ColorTableRowTableColumns.ParentType.ToString(), colorTableRowObject.ParentType);
				dataDictionary.Add(SQLiteDBInfo.ColorTableRowTableColumns.Etag.ToString(), colorTableRowObject.Etag);
				dataDictionary.Add(SQLiteDBInfo.ColorTableRowTableColumns.SortOrder.ToString(), colorTableRowObject.SortOrder);
				dataDictionary.Add(SQLiteDBInfo.ColorTableRowTableColumns.DeviceComponentNumber.ToString(), colorTableRowObject.DeviceComponentNumber);
				dataDictionary.Add(SQLiteDBInfo.ColorTableRowTableColumns.CommMasterComponentNumber.ToString(), colorTableRowObject.CommMasterComponentNumber);
				dataDictionary.Add(SQLiteDBInfo.ColorTableRowTableColumns.CommMasterDeviceID.ToString(), colorTableRowObject.CommMasterDeviceID);
				dataDictionary.Add(SQLiteDBInfo.ColorTableRowTableColumns.Name.ToString(), colorTableRowObject.Name);
				dataDictionary.Add(SQLiteDBInfo.ColorTableRowTableColumns.RowNumber.ToString(), colorTableRowObject.RowNumber);
				// Red, Green, Blue and CmykKeyValue are copied as they are, with no range check or
				// colour conversion here.
				dataDictionary.Add(SQLiteDBInfo.ColorTableRowTableColumns.Red.ToString(), colorTableRowObject.Red);
				dataDictionary.Add(SQLiteDBInfo.ColorTableRowTableColumns.Green.ToString(), colorTableRowObject.Green);
				dataDictionary.Add(SQLiteDBInfo.ColorTableRowTableColumns.Blue.ToString(), colorTableRowObject.Blue);
				dataDictionary.Add(SQLiteDBInfo.ColorTableRowTableColumns.CmykKeyValue.ToString(), colorTableRowObject.CmykKeyValue);

			}
			return dataDictionary;
		}

		private static readonly object objectLock = new object();
	}
}
